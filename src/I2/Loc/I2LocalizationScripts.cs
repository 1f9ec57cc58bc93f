/*
 * Declares the localization library's term kinds, update and tag modes, flag values, request
 * record and the two extension points for parameter lookup and bundle loading.
 */
using System;
using System.Security;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace I2.Loc
{
    public enum eTermType { Text, Font, Texture, AudioClip, GameObject, Sprite, Material, TextMeshPFont, Object }
    public enum eSpreadsheetUpdateMode { None, Replace, Merge, AddNewTerms }
    public enum eTransTag_Input { Any, PC, Touch }
    public enum eTransTag_Plural { Any, Zero, One, Many }
    /// <summary>
    /// A flags value in which the only defined bit, 1, marks a language as disabled.
    /// </summary>
    public enum eLanguageDataFlags { DISABLED = 1 }

    public struct TranslationRequest
    {
        public string   Term;
        public string   Text;
        public string   LanguageCode;
        public string[] TargetLanguagesCode;
        public string[] Results;
    }

    /// <summary>
    /// Stored as a byte, so at most eight flag bits fit.
    /// </summary>
    public enum TranslationFlag : byte
    {
        AutoTranslated_Normal = 1,
        AutoTranslated_Touch  = 1 << 1,
        /// <summary>
        /// All is 255, which sets every bit, so it covers Normal (1) and Touch (2) as well as bits
        /// with no name.
        /// </summary>
        AutoTranslated_All    = 255
    }

    public interface ILocalizationParamsManager
    {
        /// <summary>
        /// Gets the text for a parameter name that appears in a translation.
        /// </summary>
        string GetParameterValue(string Param);
    }

    public interface IResourceManager_Bundles
    {
        /// <summary>
        /// The constraint limits loaded assets to UnityEngine.Object types such as Sprite or
        /// AudioClip.
        /// </summary>
        T LoadFromBundle<T>(string path) where T:UnityEngine.Object;
    }

}
