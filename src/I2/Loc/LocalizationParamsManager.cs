/*
 * Stores named parameter values on one object and feeds them to that object's Localize component.
 * SetParameterValue adds or overwrites a value and, by default, makes the sibling Localize
 * re-translate so the new value shows at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	public class LocalizationParamsManager :  MonoBehaviour, ILocalizationParamsManager
	{
		#region Variables

		[System.Serializable]
		public struct ParamValue
		{
			public string Name;
			public string Value;
		}

		[UnityEngine.SerializeField]
		public List<ParamValue> _Params = new List<ParamValue>();

		#endregion

		#region I2 Interface

		/// <summary>
		/// Scans the list in order and returns the value of the first entry whose name matches
		/// exactly. Returns null when nothing matches or _Params is null, and a duplicate name
		/// after the first is never read.
		/// </summary>
		public string GetParameterValue(string ParamName)
		{
			if (_Params != null)
				for (int i=0, imax=_Params.Count; i<imax; ++i)
			{
				if (_Params[i].Name == ParamName)
					return _Params[i].Value;
			}
			return null;
		}

		public void SetParameterValue ( string ParamName, string ParamValue, bool localize = true )
		{
			bool found = false;
			for (int i=0, imax=_Params.Count; i<imax; ++i)
			{
				if (_Params[i].Name == ParamName)
				{
					// ParamValue is a struct, so the indexer hands back a copy, and the edited
					// copy must be written back into the list for the change to stick.
					ParamValue item = _Params[i];
					item.Value = ParamValue;
					_Params[i] = item;	// Cant apply value in foreach, so need to do it this way
					found = true;
					break;
				}
			}

			if (!found)
				_Params.Add (new ParamValue{ Name=ParamName, Value=ParamValue } );

			if (localize)
				OnLocalize();
		}

		public void OnLocalize()
		{
			Localize local = GetComponent<Localize>();
			if (local != null)
				local.OnLocalize(true);
		}

		#endregion
	}
}
