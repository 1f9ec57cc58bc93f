/*
 * Stores an int under its key through MKPlayerPrefs, falling back to the default when no value is
 * stored, and writes the value back on each save.
 */
using TorvaRa;

/// <summary>
/// Represents an integer stored in player prefs.
/// </summary>
public class ObservablePrefInt : ObservablePref<int>
{
    public ObservablePrefInt()
    {

    }

    public ObservablePrefInt(string key, int defaultValue = 0)
        : base(key, defaultValue)
    {

    }

    protected override void LoadPref()
    {
        value = MKPlayerPrefs.GetInt(key, defaultValue);
    }

    protected override void SavePref()
    {
        MKPlayerPrefs.SetInt(key, value);
        MKPlayerPrefs.Save(true);
    }
}
