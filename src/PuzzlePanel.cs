/*
 * The puzzle boards of the cars, one per car in a scrolling row. Shown over the main menu, it
 * snaps to the selected car; while hidden it skips the scrolling, as the next show snaps anyway.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class PuzzlePanel : Panel {

	[SerializeField]
	private PuzzleScrollController puzzleScrollController;

	protected override void OnShow() {
		StartCoroutine(SnapToSelected(CharacterManager.Instance.SelectedIndex));
	}

	// Snaps now, and again at frame end once the layout has placed any boards made for new cars.
	IEnumerator SnapToSelected(int index) {
		puzzleScrollController.SnapToItem(index);
		yield return new WaitForEndOfFrame();
		puzzleScrollController.SnapToItem(index);
	}

	public void ScrollToItem(int index, TweenCallback onComplete = null) {
		if (gameObject.activeInHierarchy) {
			puzzleScrollController.ScrollToItem(index, onComplete);
		} else if (onComplete != null) {
			onComplete();
		}
	}

	public Transform GetPuzzleBoard(int index) {
		return puzzleScrollController.GetPuzzleBoard(index);
	}

	// The boards belong to the main menu, so the back key is the main menu's.
	public override void OnBackButtonPressed() {
		PanelManager.Instance.GetPanel<MainMenuPanel>().OnBackButtonPressed();
	}
}
