/*
 * Wraps a term together with its right-to-left options so it can be stored in fields. It converts
 * to its current translation wherever a string is expected.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Serialization;

namespace I2.Loc
{
    [System.Serializable]
	public struct LocalizedString
	{
		public string mTerm;
        public bool mRTL_IgnoreArabicFix;
		public int mRTL_MaxLineLength;
        public bool mRTL_ConvertNumbers;

		public static implicit operator string (LocalizedString s) { return s.ToString(); }
		public static implicit operator LocalizedString (string term) { return new LocalizedString{mTerm=term}; }

		public override string ToString()
		{
			// The flags are inverted on the way in. A default value, such as one made by the
			// string conversion, passes fix true, line length 0 and ignoreNumbers true.
			string translation = LocalizationManager.GetTermTranslation(mTerm, !mRTL_IgnoreArabicFix, mRTL_MaxLineLength, !mRTL_ConvertNumbers);
			LocalizationManager.ApplyLocalizationParams(ref translation, null);
			return translation;
        }
	}
}
