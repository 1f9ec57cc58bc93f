using UnityEngine;
using TorvaRa;

/// <summary>
/// Base class for observables that save their values to player prefs.
/// </summary>
public abstract class ObservablePref<T> : Observable<T>
{
    // --------------------------------
    // ---------- Variables -----------
    // --------------------------------

    protected string key;
    protected T defaultValue;

    /// <summary>
    /// Sets the stored value to a value from player prefs.
    /// </summary>
    protected abstract void LoadPref();

    /// <summary>
    /// Saves the current stored value to player prefs.
    /// </summary>
    protected abstract void SavePref();

    // ---------------------------
    // ---------- Code -----------
    // ---------------------------

    public ObservablePref()
    {

    }

    /// <summary>
    /// The key should be unique for each observable.
    /// </summary>
    public ObservablePref(string key, T defaultValue = default(T))
    {
        Initialize(key, defaultValue);
    }

    public void Initialize(string key, T defaultValue = default(T))
    {
        this.key = key;
        this.defaultValue = defaultValue;
        LoadPref();
        // automatically save the player pref whenever the value is changed
        onValueChanged += SavePref;
        MKPlayerPrefs.AddKeyChangeListener(keys =>
        {
            LoadPref();
        });
    }

    public void Save()
    {
        SavePref();
    }
}
