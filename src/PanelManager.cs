/*
 * Keeps a list of open panels, taken from this object's children, whose last entry is the top.
 * Opening an ordinary panel (neither AlwaysShow nor Modal) hides every ordinary panel below it.
 * When a non-modal panel finishes hiding, the topmost ordinary panel left in the list is shown
 * again at frame end. Game time pauses when a panel from the top down to the first ordinary one
 * asks for it, and Escape goes to the top panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelManager : Singleton<PanelManager> {
	
	/// <summary>
	/// Every Panel under this object, inactive ones included; GetPanel searches only this array.
	/// </summary>
	Panel[] loadedPanels;
	List<Panel> activePanels;

	Camera uiCamera;
	
	public Camera UICamera {
		get { 
			return uiCamera;
		}
	}
	
	protected override void Initialize() {
		uiCamera = GetComponent<Canvas>().worldCamera;
		activePanels = new List<Panel>();
		ReloadAllPanels();
	}
	
	protected override void Deinitialize() {
		Time.timeScale = 1;
	}
	
	void OnApplicationQuit() {
		Time.timeScale = 1;
	}

	public void ReloadAllPanels() {
		List<Panel> allPanels = new List<Panel>();
		GetComponentsInChildren<Panel>(true, allPanels);
		loadedPanels = allPanels.ToArray();
		ResetActivePanels();
	}

	public void ResetActivePanels() {
		// Cancels pending delayed shows and re-shows so they cannot reopen panels after the reset.
		StopAllCoroutines();
		activePanels.Clear();
		foreach (Panel panel in loadedPanels) {
			panel.ForceHide();
			if (panel.panelShowType == Panel.PanelShowType.AlwaysShow) {
				panel.Show();
			} else if (panel.panelShowType == Panel.PanelShowType.EnabledButHidden) {
				panel.gameObject.SetActive(true);
			}
		}
	}
	
	public T GetPanel<T> () where T : Panel {
		
		foreach (Panel panel in loadedPanels) {
			// Returns the first loaded panel of type T or a subclass, in hierarchy order, or null
			// when none matches.
			if (panel is T) {
				return panel as T;
			}
		}
		return null;
	}
	
	public Panel GetActivePanel() {
		return activePanels.Count > 0 ? activePanels[activePanels.Count-1] : null;
	}
	
	Panel GetActiveNormalPanel() {
		for (int i = activePanels.Count - 1; i >= 0; --i) {
			Panel panel = activePanels[i];
			if (panel.panelShowType != Panel.PanelShowType.AlwaysShow && panel.panelShowType != Panel.PanelShowType.Modal) {
				return panel;
			}
		}
		return null;
	}

	public bool AddActivePanel(Panel panel) {
		if (panel.panelShowType == Panel.PanelShowType.LeaveOut) {
			return false;
		}
		bool didAdd = true;
		// A panel already in the list moves to the top instead of being added twice, and the
		// method then returns false.
		if (activePanels.Contains(panel)) {
			didAdd = false;
			activePanels.Remove(panel);
		}
		// hide current standard panel	
		if (panel.panelShowType != Panel.PanelShowType.AlwaysShow && panel.panelShowType != Panel.PanelShowType.Modal) {
			for (int i = activePanels.Count - 1; i >= 0; --i) {
				Panel currentPanel = activePanels[i];
				if (currentPanel.panelShowType != Panel.PanelShowType.AlwaysShow && currentPanel.panelShowType != Panel.PanelShowType.Modal) {
					currentPanel.Hide(false);
				}
			}
		}
		activePanels.Add(panel);
		UpdateTimeScale();
		return didAdd;
	}
	
	void UpdateTimeScale() {
		bool pauseGame = false;
		// Stops at the first ordinary panel from the top, so pause requests below it are ignored.
		// Example: with [A pausing, B ordinary, M modal], it checks M, then B, stops, and time
		// stays at 1.
		for (int i = activePanels.Count - 1; i >= 0; --i) {
			Panel panel = activePanels[i];
			if (panel.PauseTime) {
				pauseGame = true;
			}
			if (panel.panelShowType != Panel.PanelShowType.AlwaysShow && panel.panelShowType != Panel.PanelShowType.Modal) {
				break;
			}		
		}
		Time.timeScale = pauseGame ? 0 : 1;
	}
	
	public void ShowPanel<T>() where T : Panel {
		GetPanel<T>().Show();
	}
	
	public void ShowPanelDelayed<T>(float delay) where T : Panel {
		StartCoroutine(ShowPanelCoroutine(GetPanel<T>(), delay));
	}

	IEnumerator ShowPanelCoroutine(Panel panel, float delay) {
		yield return new WaitForSeconds(delay);
		panel.Show();
	}
	
	public void HidePanel<T>() where T : Panel {
		GetPanel<T>().Hide(true);
	}
	
	public bool RemoveActivePanel(Panel panel) {
		if (panel.panelShowType == Panel.PanelShowType.LeaveOut) {
			return false;
		}
		if (!activePanels.Contains(panel)) {
			return false;
		}
		activePanels.Remove(panel);
		UpdateTimeScale();
		return true;
	}
	
	public void PanelDidHide(Panel panel) {
		if (panel.panelShowType == Panel.PanelShowType.Modal) {
			// no not show a normal panel if panel is a modal panel.
			return;
		} 
		StartCoroutine(PanelDidHideIE());
	}
	
	IEnumerator PanelDidHideIE() {
		// The top ordinary panel is read only after the frame ends, so the list reflects every
		// change made earlier in that frame.
		yield return new WaitForEndOfFrame();
		Panel lastPanel = GetActiveNormalPanel();
		if (lastPanel != null) {
			lastPanel.Show();
		}
	}
	
	void Update() {
	
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Panel activePanel = GetActivePanel();
			if (activePanel != null) {
				activePanel.OnBackButtonPressed();
			}
		}		
	}
}
