/*
 * Plays the first-time tutorial from launch to its end: a swipe, the first run until the post-game
 * screen, claiming the gift, opening the garage, then buying and placing gacha pieces. It then
 * checks the coin total, that the selected character is unlocked, every tutorial step flag in
 * PlayerPrefs and the completion analytics event.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : Play
{
    [Fact]
    public void TheTutorialLeadsFromTheFirstSwipeToTheFirstCar()
    {
        Launch();
        // A first launch goes straight into play, with no main menu shown.
        Assert.Null(Host.Find("Canvas/MainMenu"));
        host.Swipe("up");
        Assert.Equal(1, PlayerPrefs.GetInt("FTU_CompletedStep_FirstSwipe"));
        WaitForPostGame(40);
        Assert.Null(Host.Find("Canvas/PostGame/Play"));
        Tap("Canvas/PostGame/Gift/Available/Content/Claim");
        host.Wait(2);
        Assert.Equal(120, (int)PlayerManager.Instance.PlayerCoins);
        Tap("Canvas/PostGame/Garage/Ready/Content/Garage");
        host.Wait(1);
        Tap("Canvas/Gacha/Buy");
        host.Wait(1.5f);
        Tap("Canvas/Gacha/Pieces/Piece1");
        Tap("Canvas/Gacha/Pieces/Piece2");
        host.Wait(12);
        Assert.Contains("| Lemonade |", Screen);
        Assert.True(CharacterManager.Instance.SelectedCharacter.IsUnlocked);
        Assert.All(tutorialSteps, step => Assert.Equal(1, PlayerPrefs.GetInt("FTU_CompletedStep_" + step)));
        Assert.Contains(UnityEngine.Analytics.Analytics.Events, e => e.Key == "tutorial_complete");
    }
}
