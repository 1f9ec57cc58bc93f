/*
 * A screen kept by PanelManager. Show activates it, puts it on the manager's list and plays the
 * Animator's "Show" trigger; Hide sets the "IsClosing" bool and the "Hide" trigger, and the hide
 * ends in DidHide, called by PanelHideBehaviour or at once when there is no Animator. OnShow and
 * OnHide come in pairs, once per presentation.
 */
using UnityEngine;

public class Panel : MonoBehaviour {

	public enum PanelShowType { Normal, AlwaysShow, EnabledButHidden, Modal, LeaveOut }

	public PanelShowType panelShowType;
	public bool PauseTime;

	protected bool isBeingPresented;
	bool isHiding;
	Animator panelAnimator;

	protected virtual void Awake() {
		panelAnimator = GetComponent<Animator>();
	}

	public void Show() {
		gameObject.SetActive(true);
		PanelManager.Instance.AddActivePanel(this);
		if (isBeingPresented) {
			return;
		}
		isBeingPresented = true;
		isHiding = false;
		if (panelAnimator != null) {
			panelAnimator.SetTrigger("Show");
		}
		OnShow();
	}

	public void Hide(bool closing) {
		if (closing) {
			PanelManager.Instance.RemoveActivePanel(this);
		}
		if (isBeingPresented) {
			isBeingPresented = false;
			isHiding = true;
			OnHide();
			if (panelAnimator != null) {
				panelAnimator.SetBool("IsClosing", closing);
				panelAnimator.SetTrigger("Hide");
			} else {
				DidHide(closing);
			}
		}
		if (closing) {
			OnClose();
		}
	}

	// The end of the hide; later calls while the hide state lingers do nothing.
	public void DidHide(bool closing) {
		if (!isHiding) {
			return;
		}
		isHiding = false;
		gameObject.SetActive(panelShowType == PanelShowType.EnabledButHidden);
		PanelManager.Instance.PanelDidHide(this);
	}

	public void Close() {
		Hide(true);
	}

	public void ForceHide() {
		PanelManager.Instance.RemoveActivePanel(this);
		isHiding = false;
		if (isBeingPresented) {
			isBeingPresented = false;
			OnHide();
		}
		gameObject.SetActive(false);
	}

	protected virtual void OnShow() {
	}

	protected virtual void OnHide() {
	}

	protected virtual void OnClose() {
	}

	public virtual void OnBackButtonPressed() {
		Close();
	}
}
