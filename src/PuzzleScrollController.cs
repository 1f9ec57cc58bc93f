/*
 * Fills the scroll strip with one puzzle board per character. It clones the template item as
 * needed and keeps puzzleBoards in the same order as the content children. Scroll and snap
 * populate the strip first if the child count does not yet match the characters.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class PuzzleScrollController : ScrollController {

	private GameObject puzzleContent;
	private List<PuzzleBoard> puzzleBoards;

	protected override void Awake() {
		base.Awake();
		puzzleContent = contentItem.gameObject;
		puzzleBoards = new List<PuzzleBoard>();
		// The template item itself is the first entry, so board 0 is the existing child and clones
		// start at index 1.
		puzzleBoards.Add(contentItem.transform.GetChild(0).GetComponent<PuzzleBoard>());
	}

	protected override void OnEnable() {
		base.OnEnable();
		// Relies on base.OnEnable having just set the left padding, so the gap between boards
		// equals the side margin.
		content.spacing = content.padding.left;
	}

	protected override void PopulateItems() {
		for (int i = 0; i < CharacterManager.Instance.Characters.Count; i++) {
			if (i >= content.transform.childCount) {
				GameObject item = Instantiate(puzzleContent, content.transform);
				puzzleBoards.Add(item.transform.GetChild(0).GetComponent<PuzzleBoard>());
			}
			InitializeItem(i, CharacterManager.Instance.Characters[i]);
		}
	}

	protected override void UpdateItems() {
		foreach (var item in puzzleBoards) {
			item.Initialise();
		}
	}

	private void InitializeItem(int index, CharacterObject character) {
		puzzleBoards[index].Initialise(character);
	}

	private void ShowAsCompleted(int index) {
		puzzleBoards[index].ShowAsCompleted(CharacterManager.Instance.Characters[index]);
	}

	public override void ScrollToItem(int position, TweenCallback onComplete = null) {
		if (!IsPopulated()) {
			PopulateItems();
		}
		base.ScrollToItem(position, onComplete);
		// Passing a callback is what marks the target board as completed, and this happens at once
		// rather than when the tween ends.
		if (onComplete != null) {
			ShowAsCompleted(position);
		}
	}

	public override void SnapToItem(int position) {
		if (!IsPopulated()) {
			PopulateItems();
		}
		base.SnapToItem(position);
	}

	public Transform GetPuzzleBoard(int index) {
		return puzzleBoards[index].transform;
	}

}
