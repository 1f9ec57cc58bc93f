/*
 * Keeps a UI Dropdown's option labels translated. _Terms lists one term per option, and the option
 * list is rebuilt from those terms in the current language whenever the language changes or the
 * component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.UI;


namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/Localize Dropdown")]
	public class LocalizeDropdown : MonoBehaviour
	{
        public List<string> _Terms = new List<string>();


		// Use this for initialization
		public void Start()
		{
			LocalizationManager.OnLocalizeEvent += OnLocalize;
			OnLocalize();
		}

        public void OnDestroy()
        {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
        }

        private void OnEnable()
        {
            OnLocalize ();
        } 

        public void OnLocalize()
        {
            // While the component is disabled or inactive it skips the rebuild. OnEnable calls
            // this again when the object returns, which catches up on any language change it
            // missed.
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy)
                return;
            if (string.IsNullOrEmpty(LocalizationManager.CurrentLanguage))
                return;

            UpdateLocalization();
        }


        public void UpdateLocalization()
        {
            Dropdown dropdown = GetComponent<Dropdown>();
            if (dropdown == null)
                return;

            // Options are rebuilt in _Terms order, so option i always shows _Terms[i]. The
            // selected index is left alone, and RefreshShownValue redraws the caption for it.
            dropdown.options.Clear();
            foreach (string key in _Terms)
            {
                string translation = LocalizationManager.GetTermTranslation(key);
                dropdown.options.Add(new Dropdown.OptionData(translation));
            }

            dropdown.RefreshShownValue();
        }
    }

}
