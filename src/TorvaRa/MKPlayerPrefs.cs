using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace TorvaRa
{
    /// <summary>
    /// Typed saved settings over MKAndroidPrefs. Its first use starts MKAndroidPrefs, which
    /// migrates a legacy save file when the code version that last ran is below 1.0, and then
    /// records this launch's code version (Application.version), so the migration runs once.
    /// </summary>
    public static class MKPlayerPrefs
    {
        const string CodeVersionKey = "MKPlayerPrefs/codeVersion";

        static bool initialised;
        static Version lastCodeVersion;
        static List<string> changedKeys = new List<string>();
        static Action<string[]> keyChangeListeners;

        static void Init()
        {
            if (initialised)
                return;
            initialised = true;
            if (!Version.TryParse(PlayerPrefs.GetString(CodeVersionKey, "0.0"), out lastCodeVersion))
                lastCodeVersion = new Version(0, 0);
            MKAndroidPrefs.Init();
            PlayerPrefs.SetString(CodeVersionKey, Application.version);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The code version of the previous launch; 0.0 if none was recorded.
        /// </summary>
        public static Version GetLastCodeVersion()
        {
            Init();
            return lastCodeVersion;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            Init();
            return MKAndroidPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Init();
            MKAndroidPrefs.SetInt(key, value);
            changedKeys.Add(key);
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            Init();
            return MKAndroidPrefs.GetFloat(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            Init();
            MKAndroidPrefs.SetFloat(key, value);
            changedKeys.Add(key);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            Init();
            return MKAndroidPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Init();
            MKAndroidPrefs.SetString(key, value);
            changedKeys.Add(key);
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            return GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        public static void SetBool(string key, bool value)
        {
            SetInt(key, value ? 1 : 0);
        }

        /// <summary>
        /// Dates are kept as round-trip strings.
        /// </summary>
        public static DateTime GetDate(string key, DateTime defaultValue)
        {
            DateTime date;
            return DateTime.TryParse(GetString(key, null), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date) ? date : defaultValue;
        }

        public static void SetDate(string key, DateTime value)
        {
            SetString(key, value.ToString("o", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Writes the settings to disk. With notify, the key change listeners are told which keys
        /// were set since the last save.
        /// </summary>
        public static void Save(bool notify)
        {
            Init();
            MKAndroidPrefs.Save();
            string[] keys = changedKeys.ToArray();
            changedKeys.Clear();
            if (notify && keyChangeListeners != null)
                keyChangeListeners(keys);
        }

        public static void AddKeyChangeListener(Action<string[]> listener)
        {
            keyChangeListeners += listener;
        }
    }
}
