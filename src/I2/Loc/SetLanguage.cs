/*
 * Sets the current language to _Language on click or when ApplyLanguage is called. This happens
 * only if LocalizationManager.HasLanguage accepts that name; otherwise nothing changes.
 */
using UnityEngine;
using I2.Loc;

namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/SetLanguage Button")]
	public class SetLanguage : MonoBehaviour
	{
		public string _Language;


		void OnClick()
		{
			ApplyLanguage ();
		}


		public void ApplyLanguage ()
		{
            if (LocalizationManager.HasLanguage(_Language, true, true, true))
                LocalizationManager.CurrentLanguage = _Language;
		}
	}
}
