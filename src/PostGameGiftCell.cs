/*
 * Timed free gift: the gift is claimable once a stored time has passed. Claiming grants random
 * coins, and each claim pushes the next gift further out. It then schedules a matching local
 * notification. While waiting, Update re-evaluates the timer every 0.2 unscaled seconds to refresh
 * the countdown text and switch to the available state when time is up. A coin storm callback
 * moves the cell to the received state.
 */
using TorvaRa;
using System;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class PostGameGiftCell : PostGameCell
{
    protected enum GroupNames
    {
        GiftAvailable,
        WaitingOnGift,
        ReceivedGift
    }

    /// <summary>
    /// Persisted in prefs. The DateTime.MinValue default is already past, so the very first gift is
    /// available at once.
    /// </summary>
    private Observable<DateTime> nextGiftTime;
    /// <summary>
    /// Persisted count of claims; it selects the wait that follows each claim.
    /// </summary>
    private Observable<int> giftsCollected;

    [SerializeField]
    private TextMeshProUGUI waitTimeText;
    [SerializeField]
    private TextMeshProUGUI rewardText;
    [SerializeField]
    private BetterButton claimButton;

    private const int minCoinReward = 40;
    private const int maxCoinReward = 90;

    /// <summary>
    /// Wait in seconds after each claim, indexed by gifts already collected. Once the table runs
    /// out, the last entry repeats.
    /// </summary>
    private int[] nextGiftWaitTimeSeconds = { 120, 300, 600, 7200, 7200, 7200, 21600 };

    private bool shouldUpdateWaitTimer = true;
    private float timeSinceUIUpdate;
    private float timeBetweenUIUpdate = 0.2f;
    private TimeSpan timeUntilGift;

    /// <summary>
    /// -1 means no debug override is pending.
    /// </summary>
    private int forcedGiftAmount = -1;

    protected override void Init()
    {
        nextGiftTime = new ObservablePrefDateTime("PostGame_NextGiftTime", DateTime.MinValue);
        giftsCollected = new ObservablePrefInt("PostGame_GiftsCollected", 0);
    }

    protected override void PrepareCell()
    {
        claimButton.Interactable = true;
        claimButton.Pulsing = true;

        // The first check is instant, so the cell opens directly in the right group.
        CalculateWaitTimer(true);
    }

    public override bool ShouldHideCompletely()
    {
        return false;
    }

    public void ClaimGiftButtonPressed()
    {
        claimButton.Interactable = false;

        // The integer Random.Range excludes its upper bound, so the +1 gives 40 to 90 inclusive.
        // With the doubler the range is 70 to 120. A forced debug amount replaces the whole total,
        // bonus included, and is used only once.
        int coinAmount = Random.Range(minCoinReward, maxCoinReward + 1) + CoinDoublerBonus;

        // This is the debug menu forcing the next coin amount
        if (forcedGiftAmount != -1)
        {
            coinAmount = forcedGiftAmount;
            forcedGiftAmount = -1;
        }

        PlayerManager.Instance.AddCoins(coinAmount);
        CoinStorm.Instance.RunCoinStorm(coinAmount, claimButton.GetComponent<RectTransform>(), coinStormTarget, ClaimCoinStormComplete);

        // Set reward text
        rewardText.text = "You got " + coinAmount + " <sprite name=\"Coin\">";

        // Set next gift
        int currentGiftWaitIndex = Mathf.Clamp(giftsCollected, 0, nextGiftWaitTimeSeconds.Length - 1);
        // The claim count is clamped to the table's last index before lookup. For example, 0
        // claims gives 120 seconds, 3 gives 7200, and 10 clamps to index 6, giving 21600.
        int timeBeforeNextGift = nextGiftWaitTimeSeconds[currentGiftWaitIndex];
        nextGiftTime.Value = DateTime.Now.AddSeconds(timeBeforeNextGift);

        // Incremented after the lookup, so the first claim uses index 0.
        giftsCollected.Value++;

        // Set local notification
        MKNotificationManager.ScheduleNotification(new MKNotification("Beep Beep! A new gift is ready for you!", NotificationID.FreeGift, timeBeforeNextGift));

        FTUManager.Instance.FTUTriggerOccured(FTUManager.FTUTriggers.ClaimGift);
    }

    private void ClaimCoinStormComplete()
    {
        // Animate to rewarded state
        SelectContentGroup((int)GroupNames.ReceivedGift, false);
    }

    /// <summary>
    /// Time is accumulated unscaled, so the countdown keeps moving when the game's time scale is
    /// changed.
    /// </summary>
    void Update()
    {
        if (shouldUpdateWaitTimer)
        {
            timeSinceUIUpdate += Time.unscaledDeltaTime;

            if (timeSinceUIUpdate >= timeBetweenUIUpdate)
            {
                CalculateWaitTimer();

                claimButton.Interactable = true;

                timeSinceUIUpdate = 0;
            }
        }
    }

    /// <summary>
    /// Compares the stored time with local clock time. Changing the device clock therefore shifts
    /// when the gift appears.
    /// </summary>
    private void CalculateWaitTimer(bool initialCheck = false)
    {
        timeUntilGift = nextGiftTime.Value - DateTime.Now;

        if (timeUntilGift.TotalSeconds <= 0)
        {
            // Polling stops once the gift is available; PrepareCell restarts it on the next
            // enable.
            shouldUpdateWaitTimer = false;
            SelectContentGroup((int)GroupNames.GiftAvailable, initialCheck);
        }
        else
        {
            shouldUpdateWaitTimer = true;
            // Avoids re-triggering the waiting group on each 0.2 second tick.
            if (currentContentGroupIndex != (int)GroupNames.WaitingOnGift)
            {
                SelectContentGroup((int)GroupNames.WaitingOnGift, initialCheck);
            }

            waitTimeText.text = GetFormattedTimeString();
        }
    }

    private string GetFormattedTimeString()
    {
        return "Next gift in " + TimeFormatter.GetString(timeUntilGift, 1);
    }

    public void ForceGiftAmountNextRound(int amount)
    {
        forcedGiftAmount = amount;
    }
}
