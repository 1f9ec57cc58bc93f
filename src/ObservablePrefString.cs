/*
 * Stores a string under its key through MKPlayerPrefs, and writes the value back on each save.
 */
using TorvaRa;

/// <summary>
/// Represents a string stored in player prefs.
/// </summary>
public class ObservablePrefString : ObservablePref<string>
{
    public ObservablePrefString()
    {

    }

    /// <summary>
    /// When no default is given, a missing key loads as null.
    /// </summary>
    public ObservablePrefString(string key, string defaultValue = null)
        : base(key, defaultValue)
    {

    }

    protected override void LoadPref()
    {
        value = MKPlayerPrefs.GetString(key, defaultValue);
    }

    protected override void SavePref()
    {
        MKPlayerPrefs.SetString(key, value);
        MKPlayerPrefs.Save(true);
    }
}
