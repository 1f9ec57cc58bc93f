/*
 * On start, switches on LocalizationManager's culture-info changing; nothing here turns it off.
 */
using UnityEngine;

namespace I2.Loc
{
	public class AutoChangeCultureInfo : MonoBehaviour {
		
		public void Start()
		{
			LocalizationManager.EnableChangingCultureInfo (true);
		}

	}

}
