/*
 * Shows the post-game score screen and animates its result cells in one after another. OnEnable
 * fills the score texts, then goes through the cells in order, activating those that are not fully
 * hidden and starting each shown cell's animator. The Configure methods set one-round flags on
 * cells: the free-coins mode forces a 120-coin gift and hides the ad cell, and the forced-garage
 * mode hides the ad cell and highlights the garage button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PostGamePanel : Panel
{
    #region Serialized Variables

    [SerializeField] private Animator scoreRowAnimator;
    [SerializeField] private PostGameCell[] cells;

    [SerializeField] private TextMeshProUGUI scoreText;
    [SerializeField] private TextMeshProUGUI bestScoreText;
    [SerializeField] private RectTransform coinBar;

    [SerializeField] private BetterButton playButton;
    #endregion

    private void OnEnable()
    {
        if (Game.Instance.Score != null)
        {
            scoreText.text = Game.Instance.Score.ToString();
            bestScoreText.text = "BEST " + PlayerManager.Instance.HighScore;
        }

        scoreRowAnimator.SetInteger("BarIndex", 0);
        scoreRowAnimator.SetTrigger("Show");

        //Show panels based on configuration/args
        int index = 1;

        Animator anim;

        // Once an IAP cell has been shown, every later cell is switched off.
        bool foundIAP = false;

        foreach (PostGameCell cell in cells)
        {
            if (foundIAP)
            {
                cell.gameObject.SetActive(false);
                continue;
            }

            cell.Initialize();

            var shouldActivate = !cell.ShouldHideCompletely();
            cell.gameObject.SetActive(shouldActivate);
            cell.CoinStormTarget = coinBar;

            // Hidden cells get no BarIndex, so the shown cells receive consecutive indices 1, 2, 3
            // after the score row's 0.
            if (!shouldActivate)
            {
                continue;
            }

            anim = cell.GetComponent<Animator>();
            anim.SetInteger("BarIndex", index);
            index++;
            anim.SetTrigger("Show");

            //Once we see the IAP cell everything after this should be disabled. Foreach loop is not the ideal structure here, but ok
            if (cell is PostGameIAPCell)
            {
                foundIAP = true;
            }
        }
    }

    public void PlayButtonPressed()
    {
        Close();
        Game.Instance.RestartAndPlay();
    }

    public void ConfigureForFreeCoins()
    {
        foreach (var cell in cells)
        {
            if (cell is PostGameGiftCell)
            {
                var giftCell = (PostGameGiftCell)cell;
                giftCell.ForceGiftAmountNextRound(120);
            }

            if (cell is PostGameAdCell)
            {
                PostGameAdCell adCell = (PostGameAdCell)cell;
                adCell.ForceHideNextRound();
            }
        }

        // Play is hidden in both forced modes; ConfigureForNormal shows it again.
        playButton.gameObject.SetActive(false);
    }

    public void ConfigureForForcedGarage()
    {
        foreach (var cell in cells)
        {
            if (cell is PostGameAdCell)
            {
                var adCell = (PostGameAdCell)cell;
                adCell.ForceHideNextRound();
            }

            if (cell is PostGameGarageCell)
            {
                PostGameGarageCell garageCell = (PostGameGarageCell)cell;
                garageCell.ForceHighlightGarageButton(true);
            }
        }

        playButton.gameObject.SetActive(false);
    }

    public void ConfigureForNormal()
    {
        playButton.gameObject.SetActive(true);
        foreach (var cell in cells)
        {
            if (cell is PostGameGarageCell)
            {
                PostGameGarageCell garageCell = (PostGameGarageCell)cell;
                garageCell.ForceHighlightGarageButton(false);
            }
        }
    }

    public override void OnBackButtonPressed()
    {
        // Back only restarts play when the play button is visible and fully interactable, so it
        // does nothing in the forced modes.
        if (playButton.gameObject.activeSelf && playButton.FullyInteractable)
        {
            PlayButtonPressed();
        }
    }
}
