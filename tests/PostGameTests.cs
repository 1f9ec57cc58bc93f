/*
 * Checks the post-game screen's offer cells after runs that end quickly. EndRun starts a run from
 * the menu, swipes up once and waits for the post-game; PlayAgain does the same from the
 * post-game's Play button, so tests can chain runs to reach offers that depend on how many runs
 * have passed. The gift, the rewarded ad with its link to the gacha, and the store offer are read
 * through the screen dump and the player and notification managers. One test runs the built host
 * in its own process to see a release session's first post-game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PostGameTests : Play
{
    void EndRun()
    {
        StartRun();
        host.Swipe("up");
        WaitForPostGame();
    }

    /// <summary>From the post-game into the next run, which ends in the post-game again.</summary>
    void PlayAgain()
    {
        Tap("Canvas/PostGame/Play");
        host.Wait(1.5f);
        host.Swipe("up");
        WaitForPostGame();
    }

    [Fact]
    public void TheGiftPaysCoinsThenWaitsWithANotification()
    {
        LaunchPastTutorial();
        // Three notifications are already scheduled at launch; claiming the gift pays between 40
        // and 90 coins and schedules the free-gift notification 100 to 120 seconds from now.
        Assert.Equal(new[] { 1000, 1003, 1007 }, UTNotifications.Manager.Instance.Scheduled.Select(n => n.id).OrderBy(i => i));
        EndRun();
        Tap("Canvas/PostGame/Gift/Available/Content/Claim");
        int coins = PlayerManager.Instance.PlayerCoins;
        Assert.InRange(coins, 40, 90);
        host.Wait(2);
        Assert.Contains("You got " + coins, Screen);
        var gift = UTNotifications.Manager.Instance.Scheduled.Single(n => n.id == (int)TorvaRa.NotificationID.FreeGift);
        Assert.InRange((gift.dueTime - System.DateTime.Now).TotalSeconds, 100, 120);

        PlayAgain();
        // On the next post-game the gift cell shows a countdown and no longer offers a claim.
        Assert.Contains("Next gift in 1", Screen);
        Assert.DoesNotContain("You got", Screen);
        Assert.Null(Host.Find("Canvas/PostGame/Gift/Available/Content/Claim"));
    }

    [Fact]
    public void TheFirstPostGameOfAReleaseSessionOffersTheAd()
    {
        // The child process reads this saved progress through the GAME_DATA_PATH folder that Play
        // shares with it.
        SavePastTutorial();
        string screen = RunHostProcess("wait 1", "tap Canvas/MainMenu/Play", "wait 1.5", "swipe up", "wait 40", "show", "quit");
        Assert.Contains("[PostGame]", screen);
        Assert.Contains("| Watch Ad |", screen);
    }

    [Fact]
    public void TheRewardedAdPaysItsCoinsAndTheGarageCellOpensTheGacha()
    {
        LaunchPastTutorial(coins: 40);
        EndRun();
        // With 40 saved coins there are 60 to go before the 100-coin gacha; the second post-game's
        // ad pays 70, which brings the total to 110.
        Assert.Contains("60 to go!", Screen);
        PlayAgain();
        Tap("Canvas/PostGame/Ad/Available/Content/Watch");
        host.Wait(2);
        Assert.Equal(110, (int)PlayerManager.Instance.PlayerCoins);
        Assert.Contains("You got 70", Screen);
        Tap("Canvas/PostGame/Garage/Ready/Content/Garage");
        host.Wait(1);
        Assert.Contains("[Gacha] 110 | Buy (100 coins)", Screen);
    }

    [Fact]
    public void TheStoreOfferComesEveryFewRunsAndLeadsToThePurchase()
    {
        LaunchPastTutorial();
        EndRun();
        // The store offer stays absent on the post-games of runs one to four and appears after the
        // fifth; buying it with the store's paid flag off is declined.
        for (int run = 2; run <= 5; run++)
        {
            Assert.Null(Host.Find("Canvas/PostGame/Store"));
            PlayAgain();
        }
        Assert.Contains("$2.99", Screen);
        Tap("Canvas/PostGame/Store/Ready/Content/Buy");
        host.Wait(2);
        Assert.Equal(0, CharacterManager.Instance.SelectedIndex);
        Assert.Contains("[Message] OK | Your payment was declined.", Screen);
    }
}
