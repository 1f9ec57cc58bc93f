/*
 * Drives the main menu and the panels reached from it through an in-process Host, each test
 * starting from saved past-tutorial progress. The tests cover browsing the cars by swipe and
 * arrows, the settings toggles and language, the more-games panel, buying and restoring the store
 * car, pausing a run, the development-only debug menu, and progress surviving a new Host. Checks
 * read both the text dump from Screen, which is rendered afresh on each read, and the game's
 * singletons such as CharacterManager and PlayerManager, so a change to either the panel text or
 * the managers' state shows up here.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void SwipesAndArrowsBrowseTheCarsWithTheirStatsAndPuzzles()
    {
        LaunchPastTutorial();
        // The main-menu line starts with the coin count, 0 because LaunchPastTutorial saves no
        // coins by default, followed by the shown car's boost values.
        Assert.Contains("[MainMenu] 0 | * | 7s | 10% |", Screen);
        Assert.Contains("| Cupcake |", Screen);
        // A left swipe moves to the next car, the same way the Right arrow does below; the
        // one-second wait comes before the selection is read.
        host.Swipe("left");
        host.Wait(1);
        Assert.Equal("Lemonade", CharacterManager.Instance.SelectedCharacter.CharacterName);
        // A single snapshot serves all three checks on the locked car, its lock label and its 0/2
        // puzzle count, because each read of Screen renders the dump again.
        string screen = Screen;
        Assert.Contains("| Locked |", screen);
        Assert.Contains("[Puzzle]", screen);
        Assert.Contains("0/2", screen);
        Tap("Canvas/MainMenu/Right");
        host.Wait(1);
        Assert.Equal("Popsicle", CharacterManager.Instance.SelectedCharacter.CharacterName);
        // From the car two places past the first one shown, three Left taps reach index 0, the
        // store car with its price, and the Left arrow is hidden there.
        Tap("Canvas/MainMenu/Left");
        Tap("Canvas/MainMenu/Left");
        Tap("Canvas/MainMenu/Left");
        host.Wait(1);
        Assert.Equal(0, CharacterManager.Instance.SelectedIndex);
        Assert.Contains("| 2.99 |", Screen);
        Assert.True(Host.Find("Canvas/MainMenu/Left").GetComponent<BetterButton>().Hidden);
        Tap("Canvas/MainMenu/Right");
        host.Wait(1);
        // Back on index 1 the puzzle view is hidden until Toggle switches to it, and BoostInfo
        // then lists that car's boosts with the same 7s and 10% shown on the menu line at launch.
        Assert.DoesNotContain("[Puzzle]", Screen);
        Tap("Canvas/MainMenu/Toggle");
        host.Wait(0.5f);
        Assert.Contains("[Puzzle]", Screen);
        Tap("Canvas/MainMenu/BoostInfo");
        host.Wait(0.5f);
        Assert.Contains("[PowerUps] Invisibility | 7s | Score Booster | 10%", Screen);
    }

    [Fact]
    public void SettingsToggleSoundsAndNotificationsAndChangeTheLanguage()
    {
        LaunchPastTutorial();
        Tap("Canvas/MainMenu/Settings");
        host.Wait(0.5f);
        Assert.Contains("[Settings] Settings | Music: on | Sound: on | Notifications: on", Screen);
        Assert.Contains("| Restore Purchases | X | English", Screen);
        Tap("Canvas/Settings/Music");
        Tap("Canvas/Settings/Sound");
        Tap("Canvas/Settings/Notifications");
        // Each toggle changes both its label and the manager behind it: music is switched off in
        // the audio manager and every scheduled notification is cancelled.
        Assert.Contains("Music: off | Sound: off | Notifications: off", Screen);
        Assert.False(TorvaRa.MKAudioManager.MusicEnabled);
        Assert.Empty(UTNotifications.Manager.Instance.Scheduled);
        Tap("Canvas/Settings/Close");
        Tap("Canvas/MainMenu/Right");
        Assert.DoesNotContain("ScrollWheel", Screen);

        Tap("Canvas/MainMenu/Settings");
        // Switching to Spanish relabels panels that are already open: the settings title, and the
        // main menu's settings label, found on the first dump line that starts with [MainMenu].
        Tap("Canvas/Settings/Spanish");
        Assert.Contains("[Settings] Ajustes", Screen);
        Assert.Contains("| Ajustes |", Screen.Split('\n').First(l => l.StartsWith("[MainMenu]")));
        // Turning the toggles back on restores music and schedules exactly three notifications
        // again.
        Tap("Canvas/Settings/Music");
        Tap("Canvas/Settings/Sound");
        Tap("Canvas/Settings/Notifications");
        Assert.True(TorvaRa.MKAudioManager.MusicEnabled);
        Assert.Equal(3, UTNotifications.Manager.Instance.Scheduled.Count());
    }

    [Fact]
    public void MoreGamesOpenTheGamesPage()
    {
        LaunchPastTutorial();
        // The more-games entry records an analytics event carrying the chosen game's name, and the
        // back key then closes the panel.
        Tap("Canvas/MainMenu/MoreGames");
        Tap("Canvas/MoreGames/ChefClub");
        Assert.Contains(UnityEngine.Analytics.Analytics.Events, e => e.Key == "more_games_clicked" && (string)e.Value["game"] == "ChefClub");
        host.Back();
        host.Wait(0.5f);
        Assert.DoesNotContain("[MoreGames]", Screen);
    }

    [Fact]
    public void TheStoreCarIsRefusedUnpaidAndARestoreFindsNothing()
    {
        LaunchPastTutorial();
        // One Left tap from the launch car reaches the store car, so Play there starts a purchase;
        // with the store's paid flag left false, the purchase is declined and grants nothing.
        Tap("Canvas/MainMenu/Left");
        host.Wait(1);
        Tap("Canvas/MainMenu/Play");
        Assert.Contains("[Message] OK | Your payment was declined.", Screen);
        Assert.False(PlayerManager.Instance.HasDoubler);
        Tap("Canvas/Message/Okay");
        Tap("Canvas/MainMenu/Settings");
        Tap("Canvas/Settings/Restore");
        Assert.Contains("[Message] OK | There were no purchases to restore.", Screen);
        Assert.False(PlayerManager.Instance.FlashyFashionista.IsUnlocked);
    }

    [Fact]
    public void AStoreCarLostWithTheSavedProgressComesBackThroughRestore()
    {
        // This flag is static and shared with every later test in the process, so the finally sets
        // it back for the tests that expect a declined payment.
        UnityEngine.Purchasing.Store.paid = true;
        try
        {
            LaunchPastTutorial(development: true);
            Tap("Canvas/MainMenu/Left");
            host.Wait(1);
            Tap("Canvas/MainMenu/Play");
            Assert.True(PlayerManager.Instance.HasDoubler);
            // The development build provides the debug menu, and Reset Progress wipes the saved
            // progress; the relaunch without the development flag shows the doubler gone until
            // Restore brings it back.
            host.Wait(8);
            Assert.Null(host.Gui("Reset Progress"));
            LaunchPastTutorial();
            Assert.False(PlayerManager.Instance.HasDoubler);
            Tap("Canvas/MainMenu/Settings");
            Tap("Canvas/Settings/Restore");
            Assert.Contains("[Message] OK | Your purchases have been restored.", Screen);
            Assert.True(PlayerManager.Instance.HasDoubler);
        }
        finally
        {
            UnityEngine.Purchasing.Store.paid = false;
        }
    }

    [Fact]
    public void ThePauseButtonTheBackKeyAndLeavingTheAppPauseTheRun()
    {
        LaunchPastTutorial();
        StartRun();
        // The up swipe starts the car moving; pausing by the button or by the back key sets the
        // time scale to 0, and Resume sets it back to 1 after a short wait.
        host.Swipe("up");
        Tap("Canvas/HUD/Pause");
        Assert.Contains("[Pause]", Screen);
        Assert.Equal(0, Time.timeScale);
        Tap("Canvas/Pause/Resume");
        host.Wait(0.5f);
        Assert.Equal(1, Time.timeScale);
        host.Back();
        Assert.Equal(0, Time.timeScale);
        Tap("Canvas/Pause/Resume");
        host.Wait(0.5f);
        // Sending the app to the background and back leaves the pause panel up, and the back key
        // from there leaves the run for the main menu with time running again.
        host.Pause();
        host.Resume();
        Assert.Contains("[Pause]", Screen);
        host.Back();
        host.Wait(1);
        Assert.Contains("[MainMenu]", Screen);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheDebugMenuComesWithADevelopmentBuildOnly()
    {
        LaunchPastTutorial();
        Assert.DoesNotContain("gui", Screen);
        LaunchPastTutorial(development: true);
        Assert.Contains("[Add 100 Coins]", Screen);
        // A null result from host.Gui is the success case here, as it is with Tap; the level-up
        // shows only after the wait.
        Assert.Null(host.Gui("Add 100 Coins"));
        Assert.Equal(100, (int)PlayerManager.Instance.PlayerCoins);
        Assert.Null(host.Gui("Level Up Current Character"));
        host.Wait(8);
        Assert.Equal(2, (int)CharacterManager.Instance.SelectedCharacter.Level);
        Assert.Null(host.Gui("Disable Debug Mode"));
        // Disabling debug mode removes every trace of the debug gui from the next frame's dump.
        host.Frame();
        Assert.DoesNotContain("gui", Screen);
    }

    [Fact]
    public void ProgressIsKeptAcrossARestart()
    {
        LaunchPastTutorial(coins: 150);
        StartRun();
        DriveUp(5);
        WaitForPostGame();
        Tap("Canvas/PostGame/Gift/Available/Content/Claim");
        // Both values are read after the gift has been claimed, so the coins exceed the saved 150.
        int best = PlayerManager.Instance.HighScore, coins = PlayerManager.Instance.PlayerCoins;
        Assert.True(best > 0 && coins > 150);
        // Quitting and then creating a plain new Host, without LaunchPastTutorial, means only what
        // the first host saved is loaded; the main-menu line begins with the coin count.
        host.Quit();
        host = new Host();
        host.Wait(1);
        Assert.Contains("[MainMenu] " + coins + " |", Screen);
        Assert.Equal(best, (int)PlayerManager.Instance.HighScore);
    }
}
