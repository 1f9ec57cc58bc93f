/*
 * Reads a bool under its key through MKPlayerPrefs, falling back to the default when no value is
 * stored. The base class saves it whenever the value changes.
 */
using TorvaRa;

/// <summary>
/// Represents a boolean stored in player prefs.
/// </summary>
public class ObservablePrefBool : ObservablePref<bool>
{
    /// <summary>
    /// Leaves the key unset until Initialize is called, as ObservablePrefDictionary does after
    /// new().
    /// </summary>
    public ObservablePrefBool()
    {

    }

    public ObservablePrefBool(string key, bool defaultValue = false)
        : base(key, defaultValue)
    {

    }

    protected override void LoadPref()
    {
        value = MKPlayerPrefs.GetBool(key, defaultValue);
    }

    protected override void SavePref()
    {
        MKPlayerPrefs.SetBool(key, value);
        MKPlayerPrefs.Save(true);
    }
}
