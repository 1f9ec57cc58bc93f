/*
 * Fills a UI Dropdown with every available language each time it is enabled and selects the
 * current one. When the player picks another entry, the current language changes to that entry.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.Events;
using UnityEngine.UI;


namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/SetLanguage Dropdown")]
	public class SetLanguageDropdown : MonoBehaviour
	{
		#region Unity

		private void OnEnable()
		{
            Dropdown dropdown = GetComponent<Dropdown>();
			if (dropdown == null)
				return;
			
			string currLanguage = LocalizationManager.CurrentLanguage;
			if (LocalizationManager.Sources.Count==0)
				LocalizationManager.UpdateSources();

            List<string> languages = LocalizationManager.GetAllLanguages(true);

            dropdown.ClearOptions();
            dropdown.AddOptions( languages );
			// IndexOf gives -1 when the current language is not in the list, and OnValueChanged
			// treats a negative index as the first entry.
			dropdown.value = languages.IndexOf(currLanguage);

			// Removing the listener before adding it keeps exactly one listener, however often the
			// object is re-enabled.
			dropdown.onValueChanged.RemoveListener(OnValueChanged);
			dropdown.onValueChanged.AddListener(OnValueChanged);
        }

		private void OnValueChanged( int index)
		{
            Dropdown dropdown = GetComponent<Dropdown>();
            if (index<0)
            {
                index = 0;
                dropdown.value = index;
            }
			// The option text is the language name itself, as added in OnEnable.
			LocalizationManager.CurrentLanguage = dropdown.options [index].text;
		}

		#endregion
    }

}
