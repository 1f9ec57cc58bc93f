using System;
using System.Collections.Generic;

/// <summary>
/// This prevents having to make a new ObservablePref for keyed values, for example sound volumes
/// where you have a key for each sound type and need to treat the values separately while still 
/// being able to observe changes for the whole dictionary.
/// </summary>
/// <typeparam name="TObservable">Type of ObservablePref</typeparam>
/// <typeparam name="TValue">Type of the values in the observable</typeparam>
public class ObservablePrefDictionary<TObservable, TValue> where TObservable : ObservablePref<TValue>, new()
{
    protected Dictionary<string, TObservable> values;
    /// <summary>
    /// A string prepended to the key to avoid conflicts with other 
    /// non - ObservablePrefDictionary observable preferences.
    /// </summary>
    protected string keyPrefix;
    protected TValue defaultValue;

    public ObservablePrefDictionary(string keyPrefix, TValue defaultValue = default(TValue))
    {
        values = new Dictionary<string, TObservable>();
        this.keyPrefix = keyPrefix;
        this.defaultValue = defaultValue;
    }

    public TObservable this[string key]
    {
        get
        {
            var playerPrefKey = keyPrefix + key;
            TObservable value;
            if (!values.TryGetValue(playerPrefKey, out value))
            {
                value = new TObservable();
                value.Initialize(playerPrefKey, defaultValue);
                values.Add(playerPrefKey, value);
            }
            return value;
        }
    }
}
