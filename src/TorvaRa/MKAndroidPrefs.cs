/*
 * Wraps Unity's PlayerPrefs for keyed int, float and string settings and can move values from an
 * older text save file into them. Init guards a one-time Load, which migrates only when the last
 * recorded code version is below 1.0. The migration parses the file into key-value pairs, stores
 * each under the first type it parses as, then deletes the file and saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
namespace TorvaRa
{
    public static class MKAndroidPrefs
    {
        private const string hasSignedIn = "MKAndroidPrefs/hasSignedIn";

        static string filePath
        {
            get
            {
                return Application.persistentDataPath + "/savefile";
            }
        }

        static bool configured;
        /// <summary>
        /// The configured flag makes repeat calls no-ops, so migration is attempted at most once
        /// per process.
        /// </summary>
        public static void Init()
        {
            if (configured)
                return;
            else
                configured = true;

            Load();
        }

        public static void LoginToCloudSave()
        {
            MKLog.Log("Login Button", null);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }

        private static void Load()
        {
            // For example, a last version of 0.9 migrates, while 1.0 or later skips migration.
            if (MKPlayerPrefs.GetLastCodeVersion() < new System.Version(1, 0))
                Migrate();
        }

        public static void LoadSnapshot()
        {
        }

        public static void SaveSnapshot()
        {
        }

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public static int GetInt(string key, int defValue = 0)
        {
            return PlayerPrefs.GetInt(key, defValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static float GetFloat(string key, float defValue = 0)
        {
            return PlayerPrefs.GetFloat(key, defValue);
        }

        public static void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
        }

        public static string GetString(string key, string defValue = "")
        {
            return PlayerPrefs.GetString(key, defValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        private static void Migrate()
        {
            if (!File.Exists(filePath))
                return;

            byte[] fileData = File.ReadAllBytes(filePath);

            var fileDict = GetLegacyDict(fileData);

            foreach (var keyValue in fileDict)
            {
                string sValue = keyValue.Value.ToString();
                int intVal = 0;
                float floatVal = 0;
                // Tries int before float: "42" becomes an int, "3.5" a float and "abc" a string. A
                // value with no fraction, such as "7", is stored as an int even if it was once a
                // float.
                if (Int32.TryParse(sValue, out intVal))
                    SetInt(keyValue.Key, intVal);
                else if (Single.TryParse(sValue, out floatVal))
                    SetFloat(keyValue.Key, floatVal);
                else
                    SetString(keyValue.Key, sValue);
            }
            // The file is removed only after every key is written, so an exception mid-loop leaves
            // it in place for the next run to retry.
            File.Delete(filePath);
            MKPlayerPrefs.Save(false);
        }

        static Dictionary<string, object> GetLegacyDict(byte[] data)
        {
            char divider = '|';
            // Files from version 0.0 or earlier separate key and value with a comma, and later
            // ones use a pipe.
            if (MKPlayerPrefs.GetLastCodeVersion() <= new System.Version(0, 0))
                divider = ',';

            string fileDecoded = System.Text.Encoding.Default.GetString(data);
            Dictionary<string, object> colDict = new Dictionary<string, object>();

            var seperatedData = fileDecoded.Split(new char[] { '\n' });
            foreach (var s in seperatedData)
            {
                if (String.IsNullOrEmpty(s))
                    continue;
                // Splitting into at most two parts keeps any further dividers in the value:
                // "name|a|b" gives key "name" and value "a|b". Lines without a divider are
                // dropped, and a repeated key makes Add throw, ending the migration before the
                // file is deleted.
                var section = s.Split(new char[] { divider }, 2);

                if (section.Length == 2)
                    colDict.Add(section[0], section[1]);
            }


            return colDict;
        }

        public static void ClearPlayerPrefs()
        {
            PlayerPrefs.DeleteAll();
        }
    }
}
