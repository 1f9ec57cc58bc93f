/*
 * Runs the gacha purchase screen. PurchasePressed calls PurchaseGacha, opens two pieces, shows the
 * coin total from before the purchase, fires the "Purchase" animation and locks both buttons.
 * Piece buttons take their pieces in order from GetInfoForPieceButtonPressed and report each state
 * change. The panel follows the slowest button: at Revealed it hides the pieces, and at Hidden it
 * builds one tween sequence that carries each piece into the puzzle. The sequence ends with a
 * transition to Finish, which closes the panel.
 */
using TorvaRa;
using DG.Tweening;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class GachaPurchasePanel : Panel
{
    [SerializeField]
    private GachaPieceButton[] pieceButtons;
    [SerializeField]
    private BetterButton purchaseButton;
    [SerializeField]
    private BetterButton backButton;

    [SerializeField]
    private Animator animator;
    [SerializeField]
    private PuzzleBoard puzzle;
    [SerializeField]
    private ObserverText coinsText;

    List<GachaPieceUnlockInfo> pieces;
    int currentPieceIndex;

    private GachaButtonState state;

    private RectTransform puzzleTransform;
    private Observable<int> fakeCoins;


    protected override void Awake()
    {
        base.Awake();
        puzzleTransform = (RectTransform)puzzle.transform;
        fakeCoins = new Observable<int>();
        coinsText.SetFormatString(fakeCoins);
        // When no second button is assigned, the first is cloned and mirrored across x. For
        // example, an anchored x of 120 becomes -120, and the clone is placed right after the
        // original among its siblings.
        if (pieceButtons[1] == null)
        {
            pieceButtons[1] = Instantiate(pieceButtons[0], pieceButtons[0].transform.parent);
            var pos = ((RectTransform)pieceButtons[0].transform).anchoredPosition;
            pos.x *= -1f;

            ((RectTransform)pieceButtons[1].transform).anchoredPosition = pos;
            pieceButtons[1].transform.SetSiblingIndex(pieceButtons[0].transform.GetSiblingIndex() + 1);
            pieceButtons[1].name = "Piece2";
        }
    }

    protected override void OnShow()
    {
        // Resetting to None lets PieceButtonStateChanged advance again each time the panel is
        // shown.
        state = GachaButtonState.None;
        purchaseButton.SetInteractableSilently(true);
        backButton.SetInteractableSilently(true);
        ResetCoinsText();
        PanelManager.Instance.HidePanel<PuzzlePanel>();
        GarageScene.Instance.SetGaragePlayerVisible(false);
    }

    protected override void OnHide()
    {
        PanelManager.Instance.ShowPanel<PuzzlePanel>();
    }

    private void ResetCoinsText()
    {
        // The style is Instant only for this one assignment, then set back to TweenUnscaled, which
        // later SetCoinsText calls use.
        coinsText.ChangeStyle = TextChangeStyle.Instant;
        fakeCoins.Value = PlayerManager.Instance.PlayerCoins;
        coinsText.ChangeStyle = TextChangeStyle.TweenUnscaled;
    }

    public void SetCoinsText(int value)
    {
        fakeCoins.Value = value;
    }

    public GachaPieceUnlockInfo GetInfoForPieceButtonPressed(GachaPieceButton button)
    {
        // Post-increment hands out pieces in order: the first call gets pieces[0] and the next
        // gets pieces[1]. PurchasePressed must run first to fill the list and reset the index.
        return pieces[currentPieceIndex++];
    }

    public void PieceButtonStateChanged()
    {
        // Starts at Final and keeps the lowest state over all buttons. For example, buttons at
        // Revealed and Hidden give Revealed.
        GachaButtonState minState = GachaButtonState.Final;
        foreach(var button in pieceButtons)
        {
            if(button.State < minState)
            {
                minState = button.State;
            }
        }

        // The state only moves forward, so each stage runs once per showing even though every
        // button reports.
        if(minState > state)
        {
            state = minState;
            switch(state)
            {
                case GachaButtonState.Revealed:
                {
                    HidePieces();
                }
                break;
                case GachaButtonState.Hidden:
                {
                    SlidePiecesToPuzzzles();
                }
                break;
            }
        }
    }

    private void HidePieces()
    {
        foreach(var button in pieceButtons)
        {
            button.HideAndSlidePiece();
        }
    }


    private bool CanSharePuzzle(GachaPieceUnlockInfo previous, GachaPieceUnlockInfo next)
    {
        // Two consecutive pieces share one puzzle visit when they belong to the same character and
        // the second starts from the mask the first produced.
        return (next.character == previous.character) &&
                (next.previousPiecesMask == previous.appliedPiecesMask);
    }

    private void SlidePiecesToPuzzzles()
    {
        var sequence = DOTween.Sequence();

        // A pivot x of -1.5 puts the rect one and a half widths to the right of its position.
        // DOPivotX to 0.5 centres it, and 2.5 moves it out to the left.
        puzzleTransform.pivot = new Vector2(-1.5f, puzzleTransform.pivot.y);

        // Duplicates are dropped here, so indices i-1 and i+1 refer to neighbouring non-duplicate
        // pieces.
        var infos = pieces.Where(p=>!p.IsDuplicate).ToArray();

        for(int i=0; i<infos.Length; i++)
        {
            var info = infos[i];
            var button = System.Array.Find(pieceButtons, b=>b.Info == info);
            
            if(info.IsDuplicate) continue;

            const float jumpTime = 0.22f;
            // Example: A and B are the same character, and B's previous mask equals A's applied
            // mask. A jumps in but does not leave. B skips the jump and leaves afterwards.
            bool shouldSpawnInCurrentPuzzle = (i > 0) && CanSharePuzzle(infos[i-1], info);
            bool shouldMoveOffCurrentPuzzle = (i < infos.Length-1) && CanSharePuzzle(info, infos[i+1]);
            
            if(!shouldSpawnInCurrentPuzzle)
            {
                sequence.AppendCallback(()=>{
                    SetPreviousPuzzleState(info);
                });

                const float untilNextTime = 0.32f;
                var jump = puzzleTransform.DOPivotX(0.5f, untilNextTime)
                    .SetEase(Ease.OutBack);
                // ForceInit records the start value now, which is -1.5 from the pivot set above.
                // Each later jump then enters from the right again instead of starting from where
                // the previous exit left the pivot.
                jump.ForceInit();

                sequence.Append(jump);
                sequence.AppendInterval(0.25f);
            }
            // button and info are declared inside the loop, so each callback uses its own piece.
            sequence.AppendCallback(()=>{
                button.SlidePieceToPuzzle(puzzle.GetPuzzlePieceTransform(info.pieceNumber), jumpTime);
            });
            sequence.AppendInterval(jumpTime);
            sequence.AppendCallback(()=>{
                SetAppliedPuzzleState(info);
            });
            // Join attaches the squash to the callback before it, so the puzzle punches at the
            // moment the applied mask appears.
            sequence.Join(puzzleTransform.DOPunchScale(Vector3.one * -0.4f, jumpTime, 10));

            sequence.AppendInterval(0.25f);
            if(!shouldMoveOffCurrentPuzzle)
            {
                // The puzzle leaves only when the next piece needs a different puzzle.
                sequence.Append(puzzleTransform.DOPivotX(2.5f, 0.32f).SetEase(Ease.InBack));
            }
        }

        sequence.AppendInterval(0.35f);
        sequence.AppendCallback(MainMenu);
    }

    private void SetPreviousPuzzleState(GachaPieceUnlockInfo info)
    {
        puzzle.Initialise(info.character, info.previousPiecesMask);
    }

    private void SetAppliedPuzzleState(GachaPieceUnlockInfo info)
    {
        puzzle.Initialise(info.character, info.appliedPiecesMask);
    }

    public void MainMenu()
    {
        TransitionPanel.Instance.Show(Finish);
    }

    void Finish()
    {
        Close();
        GarageScene.Instance.SwitchCharacter();

        foreach(var info in pieces)
        {
            // Any piece whose unlock type is LevelUpCar or higher scrolls the main menu to its
            // character. When several pieces qualify, the last one scrolls last.
            if(info.unlockType >= GachaPieceUnlockType.LevelUpCar)
            {
                PanelManager.Instance.GetPanel<MainMenuPanel>().ScrollToCharacter(info.character);
            }
        }
    }
    
    public void PurchasePressed()
    {
        PlayerManager.Instance.PurchaseGacha();
        
        currentPieceIndex = 0;
        
        // The index is reset before the new list is read, so button requests start again at the
        // first piece.
        pieces = GachaManager.Instance.OpenGacha(2);

        FTUManager.Instance.FTUTriggerOccured(FTUManager.FTUTriggers.BuyGacha);
        
        // The display starts at the first piece's beforeCoins. Calls to SetCoinsText can move it
        // on from there.
        SetCoinsText(pieces[0].beforeCoins);

        animator.SetTrigger("Purchase");
        purchaseButton.SetInteractableSilently(false);
        // Both buttons stay locked until OnShow enables them again.
        backButton.SetInteractableSilently(false);
    }

    public void PlayDoorOpenSFX()
    {
        MKAudioManager.Play("DoorOpen", "Sounds");
    }

    /// <summary>
    /// The empty override ignores the back button while this panel is open.
    /// </summary>
    public override void OnBackButtonPressed() { }
}
