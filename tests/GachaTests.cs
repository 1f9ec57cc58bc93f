/*
 * Drives the gacha through the UI. A run is started, a swipe up leads to the post-game screen, and
 * the Garage button opens the gacha. There the test buys a roll and taps both pieces to reveal
 * them. The tests check the coins spent, the pieces added, the return to the main menu, and a
 * completed puzzle levelling a car up while input stays blocked during its unlock.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GachaTests : Play
{
    void OpenGacha()
    {
        StartRun();
        host.Swipe("up");
        WaitForPostGame();
        Tap("Canvas/PostGame/Garage/Ready/Content/Garage");
        host.Wait(1);
    }

    void BuyAndRevealBothPieces()
    {
        Tap("Canvas/Gacha/Buy");
        host.Wait(1.5f);
        Tap("Canvas/Gacha/Pieces/Piece1");
        Tap("Canvas/Gacha/Pieces/Piece2");
        host.Wait(0.4f);
    }

    void WaitWhile(System.Func<bool> condition)
    {
        // Runs at most 900 frames and does not assert, so a condition that never changes just
        // returns.
        for (int i = 0; i < 900 && condition(); i++) host.Frame();
    }

    [Fact]
    public void TheGachaTakesItsCoinsAndGivesTwoPieces()
    {
        LaunchPastTutorial(coins: 130);
        int piecesBefore = CharacterManager.Instance.Characters.Sum(c => c.CurrentPieceCount);
        OpenGacha();
        BuyAndRevealBothPieces();
        var shown = Host.Texts(Host.Find("Canvas/Gacha/Pieces")).ToArray();
        int duplicates = shown.Count(t => t == "Duplicate!");
        Assert.Equal(2, shown.Count(t => CharacterManager.Instance.Characters.Any(c => c.CharacterName == t)));
        // Coins go from 130 to 30, so the purchase costs 100, and each duplicate refunds 25: one
        // duplicate leaves 55.
        Assert.Equal(30 + 25 * duplicates, (int)PlayerManager.Instance.PlayerCoins);
        // The total piece count grows by 2 for each new piece and not at all for a duplicate.
        Assert.Equal(piecesBefore + 2 - duplicates, CharacterManager.Instance.Characters.Sum(c => c.CurrentPieceCount));
        // Six seconds later the gacha has closed back to the main menu.
        host.Wait(6);
        Assert.Contains("[MainMenu]", Screen);
        Assert.DoesNotContain("[Gacha]", Screen);
    }

    [Fact]
    public void ThePieceThatCompletesAPuzzleLevelsTheCarUp()
    {
        // Set before launch, so Cupcake starts with pieces 0–2. The forced roll's first piece
        // completes the puzzle and raises it to level 2; the second starts a new puzzle with one
        // piece.
        PlayerPrefs.SetInt("Character_Cupcake_CurrentPieces", 0b0111);
        LaunchPastTutorial(coins: 100);
        var cupcake = CharacterManager.Instance.SelectedCharacter;
        GachaManager.Instance.ConfigureForFTU(cupcake);
        OpenGacha();
        BuyAndRevealBothPieces();
        Assert.Equal(2, (int)cupcake.Level);
        Assert.Equal(1, cupcake.CurrentPieceCount);
        // Waits for input to become blocked, proves Play is ignored, then waits for the block to
        // lift before reading the screen.
        WaitWhile(() => !Host.Blocked);
        Assert.Equal("blocked", host.Tap("Canvas/MainMenu/Play"));
        WaitWhile(() => Host.Blocked);
        string screen = Screen;
        Assert.Contains("[MainMenu] 0 | * | * | 8s | 15% |", screen);
        Assert.Contains("CharacterUnlock", screen);
        Assert.False(Host.Blocked);
    }
}
