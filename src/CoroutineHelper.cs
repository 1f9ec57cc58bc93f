/*
 * Lazily creates one object, kept across scene loads, to run coroutines on, and offers a wait in
 * real time that still ends while Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections;

public class CoroutineHelper : MonoBehaviour {
	
	static CoroutineHelper _instance;

	public static CoroutineHelper Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject();
				_instance = go.AddComponent<CoroutineHelper>();
				go.name = "CoroutineHelper";
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	public static IEnumerator WaitForRealSeconds(float time) {
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time) {
			yield return null;
		}
	}
}
