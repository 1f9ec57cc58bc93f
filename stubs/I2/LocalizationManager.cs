// Stands in for the I2 Localization core (I2.Loc): LocalizationManager translating terms from the
// language source shipped as game data (Resources/I2Languages.csv: a Key column, then one column
// per language), and the Localize component showing a term's translation in its object's text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    /// <summary>
    /// One source is built from a CSV text asset, with quoted fields and doubled quotes. The
    /// manager picks the saved language, else the system language, else the first one, and pushes
    /// translations to the enabled Localize components.
    /// </summary>
    public class LanguageSource
    {
        public List<string> mLanguages = new List<string>();
        public Dictionary<string, string[]> mTerms = new Dictionary<string, string[]>();

        public LanguageSource(string csv)
        {
            var rows = ParseCsv(csv);
            mLanguages.AddRange(rows[0].Skip(1));
            foreach (var row in rows.Skip(1))
                if (row.Count > 0 && row[0] != "")
                    mTerms[row[0]] = row.Skip(1).ToArray();
        }

        static List<List<string>> ParseCsv(string csv)
        {
            var rows = new List<List<string>> { new List<string>() };
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < csv.Length; i++)
            {
                char c = csv[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < csv.Length && csv[i + 1] == '"') field.Append(csv[++i]);
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { rows[^1].Add(field.ToString()); field.Clear(); }
                else if (c == '\n')
                {
                    rows[^1].Add(field.ToString()); field.Clear();
                    rows.Add(new List<string>());
                }
                else if (c != '\r') field.Append(c);
            }
            if (field.Length > 0 || rows[^1].Count > 0) rows[^1].Add(field.ToString());
            return rows;
        }
    }

    public static class LocalizationManager
    {
        public static List<LanguageSource> Sources = new List<LanguageSource>();
        public static List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();
        public static event Action OnLocalizeEvent;
        public static bool IsRight2Left { get; private set; }

        internal static readonly List<Localize> Localizers = new List<Localize>();
        static string currentLanguage;
        static bool changeCultureInfo;

        public static string CurrentLanguage
        {
            get { InitializeIfNeeded(); return currentLanguage; }
            set
            {
                InitializeIfNeeded();
                value = FindLanguage(value, true);
                if (value == null || value == currentLanguage) return;
                PlayerPrefs.SetString("I2 Language", value);
                SelectLanguage(value);
                LocalizeAll(true);
            }
        }

        public static void InitializeIfNeeded()
        {
            if (Sources.Count == 0) UpdateSources();
        }

        /// <summary>
        /// Only the I2Languages asset is loaded, while real I2 also gathers language sources from
        /// other assets and from the scene.
        /// </summary>
        public static void UpdateSources()
        {
            Sources.Clear();
            Sources.Add(new LanguageSource(Resources.Load<TextAsset>("I2Languages").text));
            if (currentLanguage != null && HasLanguage(currentLanguage)) return;
            var ui = CultureInfo.CurrentUICulture;
            string system = (ui.IsNeutralCulture ? ui : ui.Parent).EnglishName;
            string saved = PlayerPrefs.GetString("I2 Language", "");
            SelectLanguage(HasLanguage(saved) ? saved : HasLanguage(system) ? system : GetAllLanguages()[0]);
        }

        /// <summary>
        /// SkipDisabled is ignored here and in GetAllLanguages, since this stub has no disabled
        /// languages.
        /// </summary>
        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            if (Initialize) InitializeIfNeeded();
            return FindLanguage(Language, AllowDiscartingRegion) != null;
        }

        static string FindLanguage(string language, bool allowDiscardingRegion)
        {
            if (string.IsNullOrEmpty(language)) return null;
            var all = GetAllLanguages();
            if (all.Contains(language)) return language;
            int region = language.IndexOf(" (", StringComparison.Ordinal);
            return allowDiscardingRegion && region > 0 && all.Contains(language.Substring(0, region)) ? language.Substring(0, region) : null;
        }

        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            InitializeIfNeeded();
            return Sources.SelectMany(s => s.mLanguages).Distinct().ToList();
        }

        static void SelectLanguage(string language)
        {
            currentLanguage = FindLanguage(language, true);
            var culture = CultureInfo.GetCultures(CultureTypes.AllCultures).FirstOrDefault(c => c.EnglishName == currentLanguage);
            IsRight2Left = culture != null && culture.TextInfo.IsRightToLeft;
            if (changeCultureInfo && culture != null)
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(culture.Name);
        }

        public static void EnableChangingCultureInfo(bool bEnable)
        {
            changeCultureInfo = bEnable;
            if (bEnable) SelectLanguage(CurrentLanguage);
        }

        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true)
        {
            InitializeIfNeeded();
            foreach (var source in Sources)
            {
                int index = source.mLanguages.IndexOf(currentLanguage);
                if (Term == null || index < 0 || !source.mTerms.TryGetValue(Term, out var translations)) continue;
                string text = index < translations.Length ? translations[index] : "";
                if (text == "") return null;
                return FixForRTL && IsRight2Left ? FixRTL(text, maxLineLengthForRTL, ignoreRTLnumbers) : text;
            }
            return null;
        }

        // Right-to-left text for a left-to-right renderer: wraps to the line length, then reverses
        // each line keeping runs of digits in reading order; numbers become Arabic-Indic digits
        // unless ignored.
        static string FixRTL(string text, int maxLineLength, bool ignoreNumbers)
        {
            var lines = new List<string>();
            foreach (string line in text.Split('\n'))
            {
                var current = new StringBuilder();
                foreach (string word in line.Split(' '))
                {
                    if (maxLineLength > 0 && current.Length > 0 && current.Length + 1 + word.Length > maxLineLength)
                    {
                        lines.Add(current.ToString());
                        current.Clear();
                    }
                    current.Append(current.Length > 0 ? " " : "").Append(word);
                }
                lines.Add(current.ToString());
            }
            return string.Join("\n", lines.Select(line =>
            {
                string reversed = string.Concat(Regex.Matches(line, @"\d+|.").Select(m => m.Value).Reverse());
                return ignoreNumbers ? reversed : new string(reversed.Select(c => c >= '0' && c <= '9' ? (char)('\u0660' + c - '0') : c).ToArray());
            }));
        }

        public static void ApplyLocalizationParams(ref string translation, GameObject root)
        {
            if (translation == null) return;
            var managers = (root != null ? root.GetComponents<ILocalizationParamsManager>() : new ILocalizationParamsManager[0]).Concat(ParamManagers).ToList();
            translation = Regex.Replace(translation, @"\{\[(.*?)\]\}", m =>
                managers.Select(p => p.GetParameterValue(m.Groups[1].Value)).FirstOrDefault(v => v != null) ?? m.Value);
        }

        public static void LocalizeAll(bool Force = false)
        {
            foreach (var localize in Localizers.ToArray())
                localize.OnLocalize(Force);
            OnLocalizeEvent?.Invoke();
        }
    }

    public class Localize : MonoBehaviour
    {
        public string mTerm;

        void OnEnable()
        {
            LocalizationManager.Localizers.Add(this);
            OnLocalize();
        }

        void OnDisable()
        {
            LocalizationManager.Localizers.Remove(this);
        }

        /// <summary>
        /// Force has no effect in this stub, since every call fetches and applies the translation
        /// again. Only a TMP_Text or a UI Text is written, while real I2 has many more kinds of
        /// target.
        /// </summary>
        public void OnLocalize(bool Force = false)
        {
            string translation = LocalizationManager.GetTermTranslation(mTerm);
            if (translation == null) return;
            LocalizationManager.ApplyLocalizationParams(ref translation, gameObject);
            var tmp = GetComponent<TMP_Text>();
            var text = GetComponent<Text>();
            if (tmp != null) tmp.text = translation;
            else if (text != null) text.text = translation;
        }
    }
}
