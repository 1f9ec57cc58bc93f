/*
 * A full-screen Touchable over the UI that takes every tap while it is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBlocker : Singleton<UIBlocker> {

	[SerializeField]
	private Touchable blocker;

	protected override void Initialize() {
		Enable(false);
	}

	public void Enable(bool enable) {
		blocker.gameObject.SetActive(enable);
	}
}
