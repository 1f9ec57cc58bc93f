// The gacha's rolls: which car a piece goes to, new pieces applied to the car's puzzle, duplicates
// paid in coins, and the tutorial's forced car.
using System.Linq;
using Xunit;

public class GachaRollTests : Play
{
    /// <summary>
    /// Looks a car up by its asset name; First throws if no car has that name.
    /// </summary>
    static CharacterObject Car(string name) => CharacterManager.Instance.Characters.First(c => c.name == name);

    [Fact]
    public void TheTutorialsGachaGivesBothPiecesOfItsForcedCar()
    {
        Launch();
        var lemonade = Car("Lemonade");
        // Forces the next rolls to this car. Two pieces give pieces 0 and 1 in either order; the
        // first is IncompletePuzzle and the second completes the puzzle with UnlockCar. Neither is
        // a duplicate, so no coins are paid.
        GachaManager.Instance.ConfigureForFTU(lemonade);
        var pieces = GachaManager.Instance.OpenGacha(2);
        Assert.All(pieces, p => Assert.Same(lemonade, p.character));
        Assert.Equal(new[] { 0, 1 }, pieces.Select(p => p.pieceNumber).OrderBy(n => n));
        Assert.Equal(new[] { GachaPieceUnlockType.IncompletePuzzle, GachaPieceUnlockType.UnlockCar }, pieces.Select(p => p.unlockType));
        Assert.True(lemonade.IsUnlocked);
        Assert.Equal(0, (int)PlayerManager.Instance.PlayerCoins);
    }

    [Fact]
    public void RollsApplyNewPiecesPayDuplicatesAndSkipCarsAtTheirTopLevel()
    {
        Launch();
        // Every car one piece short of its puzzle, the default car at its top level.
        foreach (var car in CharacterManager.Instance.Characters)
            for (int i = 0; i < car.PiecesRequired - 1; i++) car.SetPiece(i);
        // Cupcake is raised to its top level so that no roll may give it a piece.
        var cupcake = Car("Cupcake");
        while (!cupcake.IsMaxLevel) cupcake.LevelUp();
        int duplicates = 0, fresh = 0;
        for (int roll = 0; roll < 12; roll++)
        {
            var p = GachaManager.Instance.OpenGacha(1)[0];
            Assert.NotSame(cupcake, p.character);
            Assert.False(p.character.IAP);
            // A piece is a duplicate exactly when its bit was already in the previous mask, and
            // only duplicates pay 25 coins.
            Assert.Equal(p.IsDuplicate, p.previousPiecesMask.HasBit(p.pieceNumber));
            Assert.Equal(p.IsDuplicate ? 25 : 0, p.afterCoins - p.beforeCoins);
            if (p.IsDuplicate)
            {
                duplicates++;
                // A duplicate leaves the car's mask unchanged.
                Assert.Equal((int)p.previousPiecesMask, (int)p.character.CurrentPiecesMask);
            }
            else
            {
                fresh++;
                // A fresh piece either adds its bit to the mask or completes the puzzle, which
                // leaves the mask at 0.
                var expected = p.unlockType == GachaPieceUnlockType.IncompletePuzzle ? p.previousPiecesMask.SetBit(p.pieceNumber) : 0;
                Assert.Equal(expected, (int)p.character.CurrentPiecesMask);
            }
        }
        // Twelve rolls must produce both kinds; the message reports the counts if they don't.
        Assert.True(duplicates > 0 && fresh > 0, $"{duplicates} duplicates, {fresh} new");
        // The wallet equals 25 per duplicate, so the roll started with no coins.
        Assert.Equal(25 * duplicates, (int)PlayerManager.Instance.PlayerCoins);
    }
}
