/*
 * Stores an enum as its integer value under a key, and converts the value back through Enum.Parse
 * when loading.
 */
using System;
using TorvaRa;

/// <summary>
/// Represents an enum value stored in player prefs as an integer.
/// </summary>
public class ObservablePrefEnum<T> : ObservablePref<T> where T : struct, IConvertible
{
    public ObservablePrefEnum()
        : base()
    {

    }

    public ObservablePrefEnum(string key, T defaultValue = default(T)) 
        : base(key, defaultValue)
    {
    }

    protected override void LoadPref()
    {
        try
        {
            // The stored integer is parsed as a numeric string. For example, 2 becomes "2", which
            // becomes the member valued 2. Any exception, such as a T that is not an enum, falls
            // back to the default.
            value = (T)Enum.Parse(typeof(T), MKPlayerPrefs.GetInt(key, defaultValue.ToInt32(null)).ToString());
        }
        catch
        {
            value = defaultValue;
        }
    }

    protected override void SavePref()
    {
        MKPlayerPrefs.SetInt(key, value.ToInt32(null));
        MKPlayerPrefs.Save(true);
    }
}
