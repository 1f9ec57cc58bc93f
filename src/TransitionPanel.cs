/*
 * Closes the doors over the screen, runs the waiting callbacks while they are shut, then opens
 * them. The Animator's "Show" state carries TransitionPanelBehaviour, which reports both moments;
 * without an Animator both happen at once.
 */
using System;
using UnityEngine;

public class TransitionPanel : Singleton<TransitionPanel> {

	Animator animator;
	Action onDoorsClosed;

	protected override void Initialize() {
		animator = GetComponent<Animator>();
	}

	public void Show(Action callback) {
		onDoorsClosed += callback;
		if (animator != null) {
			animator.SetTrigger("Show");
		} else {
			DoorsClosedInAnim();
			TransitionCompleteInAnim();
		}
	}

	public void DoorsClosedInAnim() {
		Action callback = onDoorsClosed;
		onDoorsClosed = null;
		if (callback != null) {
			callback();
		}
	}

	public void TransitionCompleteInAnim() {
	}
}
