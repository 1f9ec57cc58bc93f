/*
 * Base for horizontal carousels that centre one item in the viewport. OnEnable pads the layout so
 * the first item sits in the centre. ScrollToItem tweens the content and SnapToItem jumps it, so
 * the chosen child lands on that same spot. Subclasses create and refresh the children through
 * PopulateItems and UpdateItems.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScrollController : MonoBehaviour {
	[SerializeField]
	protected RectTransform viewPort;
	[SerializeField]
	protected HorizontalLayoutGroup content;
	protected RectTransform contentRectTransform;
	[SerializeField]
	protected RectTransform contentItem;

	protected virtual void Awake() {
		contentRectTransform = content.transform as RectTransform;
	}

	protected virtual void Start() {
		PopulateItems();
	}

	protected virtual void OnEnable() {
		float padding = viewPort.rect.width;
		padding -= contentItem.sizeDelta.x;
		padding /= 2;
		// For example, a viewport width of 1080 and an item width of 800 give (1080 - 800) / 2 =
		// 140 on each side, and the int cast drops any fraction.
		content.padding.left = (int)padding;
		content.padding.right = (int)padding;

		if (IsPopulated()) {
			UpdateItems();
		}
	}

	public virtual void ScrollToItem(int position, TweenCallback onComplete = null) {
		Vector3 localPosition = contentRectTransform.localPosition;

		Transform item = content.transform.GetChild(position);
		// Moves the content left by how far the item sits past the left padding, which puts it
		// where the first item rests.
		localPosition.x = content.padding.left - (item.transform as RectTransform).anchoredPosition.x;

		// Stops any running scroll tween so it cannot keep moving the content against the new
		// target.
		contentRectTransform.DOKill();
		contentRectTransform.DOAnchorPosX(localPosition.x, 1.0f).onComplete += onComplete;
	}

	public virtual void SnapToItem(int position) {
		Vector3 localPosition = contentRectTransform.localPosition;

		Transform item = content.transform.GetChild(position);
		localPosition.x = content.padding.left - (item.transform as RectTransform).anchoredPosition.x;

		contentRectTransform.DOKill();
		contentRectTransform.localPosition = localPosition;
	}

	protected virtual bool IsPopulated() {
		// The strip counts as populated only when there is exactly one child per character.
		return (content.transform.childCount == CharacterManager.Instance.Characters.Count);
	}

	protected virtual void PopulateItems() {

	}

	protected virtual void UpdateItems() {

	}

	protected virtual void AddItem() {

	}
}
