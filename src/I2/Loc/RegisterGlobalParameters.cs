/*
 * Adds itself to LocalizationManager.ParamManagers while enabled and re-translates everything when
 * it registers. The Contains check stops duplicate entries, and the base GetParameterValue always
 * returns null.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

namespace I2.Loc
{
	public class RegisterGlobalParameters : MonoBehaviour, ILocalizationParamsManager
	{
		public virtual void OnEnable()
		{
			if (!LocalizationManager.ParamManagers.Contains(this))
			{
				LocalizationManager.ParamManagers.Add (this);
				LocalizationManager.LocalizeAll(true);
			}
		}

		public virtual void OnDisable()
		{
			LocalizationManager.ParamManagers.Remove(this);
		}

		public virtual string GetParameterValue(string ParamName)
		{
			return null;
		}
	}
}
