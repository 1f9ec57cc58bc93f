/*
 * Holds a value and invokes the observer delegate only when an assignment to Value actually
 * changes it under the default equality for T. Reading through Value, the implicit conversion or
 * ToString never notifies, and Find fetches an instance from SettingsController by reflection.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A value that tells its observers when it changes.
/// </summary>
public class Observable<T>
{
    protected T value;
    protected ValueChangedEvent onValueChanged;

    public Observable()
    {
    }

    public Observable(T value)
    {
        this.value = value;
    }

    public T Value
    {
        get { return value; }
        set
        {
            // An assignment equal to the current value returns here, so setting the same value
            // twice notifies nobody.
            if (EqualityComparer<T>.Default.Equals(this.value, value))
                return;
            this.value = value;
            // With no observers added, or all removed, the delegate is null, hence the check.
            if (onValueChanged != null)
                onValueChanged();
        }
    }

    public void AddObserver(ValueChangedEvent observer)
    {
        onValueChanged += observer;
    }

    public void RemoveObserver(ValueChangedEvent observer)
    {
        onValueChanged -= observer;
    }

    public static implicit operator T(Observable<T> observable)
    {
        return observable.value;
    }

    public override string ToString()
    {
        return Convert.ToString(value);
    }

    /// <summary>
    /// The Observable property of that name on SettingsController.Instance, e.g. "MusicEnabled".
    /// </summary>
    public static Observable<T> Find(string name)
    {
        // The named property must be of type Observable<T> for this same T, or the cast throws.
        return (Observable<T>)typeof(SettingsController).GetProperty(name).GetValue(SettingsController.Instance);
    }
}
