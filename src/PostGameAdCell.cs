/*
 * Offers a rewarded video in the post-game screen and pays out coins when it finishes.
 * ShouldHideCompletely is asked each round and spaces offers out using a countdown stored in prefs
 * and a one-shot force-hide flag. When shown, the base class's OnEnable calls PrepareCell, which
 * shows the AdAvailable group. The button calls MKAdManager.ShowAd, which reports back through
 * OnAdComplete or OnAdFailed. On success, coins are credited, a coin storm runs, and its callback
 * animates to the AdWatched group.
 */
using TorvaRa;
using System;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class PostGameAdCell : PostGameCell
{
    /// <summary>
    /// Number of upcoming rounds in which the offer stays hidden, persisted under a prefs key so it
    /// carries across sessions.
    /// </summary>
    private Observable<int> gamesUntilNextAd;
    [SerializeField]
    private TextMeshProUGUI rewardText;
    [SerializeField]
    private BetterButton watchButton;

    private const int baseRewardAmount = 70;

    /// <summary>
    /// One-shot flag set by ForceHideNextRound and cleared by the next ShouldHideCompletely call,
    /// whichever branch that call returns from.
    /// </summary>
    private bool forceHideNextRound;

    protected enum GroupNames
    {
        AdAvailable,
        AdWatched
    }

    protected override void Init()
    {
        gamesUntilNextAd = new ObservablePrefInt("PostGame_GamesUntilNextAd", 0);

        // Ensure ads aren't show in a users second or third session!
        if (MKAnalytics.Session.SessionCount <= 3)
        {
            // Clearing the stored countdown in the first three sessions makes the cell eligible on
            // its next check, provided an ad is available.
            gamesUntilNextAd.Value = 0;
        }
    }

    /// <summary>
    /// The order of the checks matters. A missing ad hides the cell and also drops any pending
    /// force-hide, and a force-hide hides one round without touching the countdown. Only then is
    /// the countdown spent: starting from 2, the next calls hide, hide, then show.
    /// </summary>
    public override bool ShouldHideCompletely()
    {
        // If no ad is available then don't show
        if (!MKAdManager.AdAvailable())
        {
            forceHideNextRound = false;
            return true;
        }

        if (forceHideNextRound)
        {
            forceHideNextRound = false;
            return true;
        }

        if (gamesUntilNextAd.Value > 0)
        {
            gamesUntilNextAd.Value--;
            return true;
        }
        else
        {
            return false;
        }
    }

    protected override void PrepareCell()
    {
        watchButton.Interactable = true;
        // Re-enabled on every preparation because pressing the button turns it off.
        watchButton.Pulsing = true;

        CutieCarsAnalytics.AdOffer();

        SelectContentGroup((int)GroupNames.AdAvailable, true);
    }

    public void AdWatchButtonPressed()
    {
        // Disabled at once so a second tap can't start another ad while this one plays.
        watchButton.Interactable = false;

        CutieCarsAnalytics.AdStart();

        MKAdManager.ShowAd("FreeGift", OnAdComplete, OnAdFailed);
    }

    /// <summary>
    /// Credits 70 coins, plus 30 with the doubler, so 100. It then sets the countdown with the
    /// integer Random.Range(1, 4), whose upper bound is exclusive, so the next 1 to 3 eligible
    /// rounds are hidden.
    /// </summary>
    public void OnAdComplete()
    {
        CutieCarsAnalytics.AdComplete();

        int coinAmount = baseRewardAmount + CoinDoublerBonus;

        PlayerManager.Instance.AddCoins(coinAmount);

        // Set reward text
        rewardText.text = "You got " + coinAmount + " <sprite name=\"Coin\">";

        // Set ads to go away or wait
        gamesUntilNextAd.Value = Random.Range(1, 4);

        // Run coin storm and callback
        CoinStorm.Instance.RunCoinStorm(coinAmount, watchButton.GetComponent<RectTransform>(), coinStormTarget, ClaimCoinStormComplete);
    }

    /// <summary>
    /// Shows a localized OK message and keeps the countdown and content group unchanged. The raw
    /// error is logged only in debug mode.
    /// </summary>
    public void OnAdFailed(string error)
    {
        // Error with video show message and continue as normal
        PanelManager.Instance.GetPanel<MessagePanel>().Show(
            I2.Loc.ScriptLocalization.Ads.Unavailable,
            null,
            MessagePanel.MessageType.OK);

        if (Game.DebugMode)
        {
            Debug.Log("Ad failed with the following error: " + error);
        }
    }

    /// <summary>
    /// Runs after the coin storm finishes, so the reward state appears once the coins have flown to
    /// their target.
    /// </summary>
    private void ClaimCoinStormComplete()
    {
        // Animate to rewarded state
        SelectContentGroup((int)GroupNames.AdWatched, false);
    }

    private void VideoFailed(string error)
    {
        Debug.Log("Video Failed: " + error);

        // Animate to rewarded state
        SelectContentGroup((int)GroupNames.AdWatched, false);
    }

    /// <summary>
    /// Hides exactly one future round, on top of whatever the countdown does.
    /// </summary>
    public void ForceHideNextRound()
    {
        forceHideNextRound = true;
    }
}
