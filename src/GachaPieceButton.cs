/*
 * Runs one puzzle-piece button in the gacha purchase panel and its reveal animation. A click
 * disables the button and gets the unlock info from GachaPurchasePanel. Finish, HideAndSlidePiece
 * and SlidePieceToPuzzle then use that info. Finish and HideAndSlidePiece end by setting state to
 * Revealed or Hidden and calling the panel's PieceButtonStateChanged. The piece image is
 * reparented while it animates, and OnEnable moves it back using pieceTransformCopy as the
 * reference layout.
 */
using DG.Tweening;
using TorvaRa;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GachaPieceButton : BetterButton
{
    [SerializeField] private AudioClip puzzlePieceSlam;

    [SerializeField] private GameObject disabledPiece;
    [SerializeField] private GameObject enabledPiece;

    [SerializeField] private GameObject duplicateObject;
    [SerializeField] private TMP_Text characterText;

    [SerializeField] private Image pieceImage;

    [SerializeField] private RectTransform pieceTransformCopy;
    [SerializeField] private RectTransform slideOutTransform;
    [SerializeField] private RectTransform coinStormTarget;

    [SerializeField] private ParticleSystem unlockEffect;

    private RectTransform pieceTransform;
    private GachaPieceUnlockInfo info;

    private GachaButtonState state;

    protected override void Awake()
    {
        base.Awake();
        // The transform is cached because the piece moves between parents during the animations.
        pieceTransform = (RectTransform)pieceImage.transform;
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();

        // Each enable starts a fresh round: no state, piece face-down, clickable, no duplicate
        // badge, and the piece back in its original place.
        state = GachaButtonState.None;

        SetPieceEnabled(false);
        SetInteractableSilently(true);

        duplicateObject.SetActive(false);

        Hidden = false;

        ResetPiece();
    }

    private void SetPieceEnabled(bool enabled)
    {
        enabledPiece.SetActive(enabled);
        disabledPiece.SetActive(!enabled);
    }

    public override void OnClick()
    {
        base.OnClick();

        FTUManager.Instance.FTUTriggerOccured(FTUManager.FTUTriggers.GachaPieceButtonPressed);

        // The button stays disabled after one press until it is enabled again.
        SetInteractableSilently(false);
        info = PanelManager.Instance.GetPanel<GachaPurchasePanel>().GetInfoForPieceButtonPressed(this);
        characterText.text = info.character.CharacterName;
        
        pieceImage.sprite = info.PieceSprite;
    }

    //Flip from disabled to enabled
    public void Reveal()
    {
        SetPieceEnabled(true);
    }

    public void PlayUnlockEffect() {
        unlockEffect.Play();
    }

    public void Finish()
    {
        Sequence sequence = DOTween.Sequence();

        // A duplicate shows its badge and, after 0.2 s, runs a coin storm whose completion calls
        // FinishReveal. Any other piece calls FinishReveal directly after 0.2 s.
        if (info.IsDuplicate)
        {
            ShowDuplicate();

            sequence.AppendInterval(0.2f);
            sequence.AppendCallback(RunDuplicateCoinStorm);
        }
        else
        {
            sequence.AppendInterval(0.2f);
            sequence.AppendCallback(FinishReveal);
        }
    }

    private void SetPieceSlideOutParent()
    {
        pieceTransform.SetParent(slideOutTransform);
    }

    //Reset the piece transform values so it can animate again this puzzling session
    private void ResetPiece()
    {
        // The piece goes back under the copy's parent as first sibling, so it draws behind its
        // siblings, and then takes the copy's layout values.
        pieceTransform.SetParent(pieceTransformCopy.parent);
        pieceTransform.SetAsFirstSibling();

        pieceTransform.anchoredPosition = pieceTransformCopy.anchoredPosition;
        pieceTransform.localRotation = pieceTransformCopy.localRotation;
        pieceTransform.sizeDelta = pieceTransformCopy.sizeDelta;
        pieceTransform.localScale = pieceTransformCopy.localScale;

        pieceImage.enabled = true;
    }

    private void RunDuplicateCoinStorm()
    {
        PanelManager.Instance.GetPanel<GachaPurchasePanel>().SetCoinsText(info.afterCoins);
        // 25 coins becomes 25 / 3 = 8 flying coins in CoinStorm, and passing false rules out
        // purple coins.
        CoinStorm.Instance.RunCoinStorm(25, (RectTransform)transform, coinStormTarget, FinishReveal, false);
    }

    private void ShowDuplicate()
    {
        duplicateObject.SetActive(true);
    }

    private void FinishReveal()
    {
        state = GachaButtonState.Revealed;
        PanelManager.Instance.GetPanel<GachaPurchasePanel>().PieceButtonStateChanged();
    }

    public void HideAndSlidePiece()
    {
        Hidden = true;

        Sequence sequence = DOTween.Sequence();
        // Duplicate pieces do not slide; they only wait 0.5 s before reporting Hidden.
        if (info.IsDuplicate)
        {
            sequence.AppendInterval(0.5f);
            sequence.AppendCallback(FinishHideAndSlidePiece);
        }
        else
        {
            // The piece moves under slideOutTransform and, over 0.36 s, tweens to anchored
            // position zero, its sprite's native size and no rotation. It then waits 0.25 s.
            SetPieceSlideOutParent();

            const float slideDuration = 0.36f;
            sequence.Append(pieceTransform.DOAnchorPos(Vector2.zero, slideDuration));
            sequence.Join(pieceTransform.DOSizeDelta(pieceImage.GetNativeSize(), slideDuration));
            sequence.Join(pieceTransform.DOLocalRotateQuaternion(Quaternion.identity, slideDuration));
            sequence.AppendInterval(0.25f);
            sequence.AppendCallback(FinishHideAndSlidePiece);
        }
    }

    private void FinishHideAndSlidePiece()
    {
        state = GachaButtonState.Hidden;
        PanelManager.Instance.GetPanel<GachaPurchasePanel>().PieceButtonStateChanged();
    }

    public void SlidePieceToPuzzle(RectTransform target, float duration)
    {
        // Reparenting to the target's parent puts both anchored positions in the same space. Last
        // sibling draws the piece on top, and Ease.InBack pulls it back slightly before it moves.
        pieceTransform.SetParent(target.parent);
        pieceTransform.SetAsLastSibling();
        Tweener tweener = pieceTransform.DOAnchorPos(target.anchoredPosition, duration).SetEase(Ease.InBack);
        tweener.OnComplete(FinishSlidePieceToPuzzle);
    }

    private void FinishSlidePieceToPuzzle()
    {
        PlayUnlockEffect();
        MKAudioManager.Play(puzzlePieceSlam);
        // Only the image is hidden; ResetPiece turns it back on for the next round.
        pieceImage.enabled = false;
    }

    public GachaButtonState State
    {
        get { return state; }
    }

    public GachaPieceUnlockInfo Info
    {
        get { return info; }
    }
}
