/*
 * Checks boosts during a run. The first test places a power pellet in the cell above the player's
 * car and lets the car drive into it with a swipe up. It then checks the invisibility boost for
 * the life of its timer: the timer, the screen text, the player's tag and an enemy's detection.
 * The second test lets the car come to rest, spawns an enemy on it and checks the score after the
 * run ends.
 */
using UnityEngine;
using Xunit;

public class BoostTests : Play
{
    /// <summary>
    /// Spawns a DumbEnemy with the Taco rig on the player's cell, under the Game's transform, so it
    /// meets the car at once.
    /// </summary>
    static Enemy EnemyAtPlayer()
    {
        var enemy = (Enemy)ObjectPool.Spawn(Resources.Load<Poolable>("Prefabs/Enemies/DumbEnemy"), PlayerPoint, Game.Instance.transform);
        enemy.SetRig(Resources.Load<Poolable>("Prefabs/Rigs/Taco"));
        return enemy;
    }

    [Fact]
    public void APowerPelletStartsTheCarsActiveBoostUntilItsTimeRunsOut()
    {
        LaunchPastTutorial();
        StartRun();
        Point above = PlayerPoint + Point.up;
        // The pickup is stored in the grid cell above the car, so the car collects it by driving
        // into that cell.
        Game.Instance.Grid[above].pickup = ObjectPool.Spawn(Game.Instance.powerPelletPrefab, above, Game.Instance.transform);
        host.Swipe("up");
        host.Wait(0.3f);
        var timer = CharacterManager.Instance.ActiveBoostPowerup.Timer;
        Assert.True(timer.Counting);
        Assert.Contains("Invisibility", Screen);
        Assert.Equal(Tag.Untagged, Player.Instance.tag);
        var enemy = EnemyAtPlayer();
        host.Wait(0.5f);
        Assert.True(enemy.CantDetectPlayer);
        Assert.True(Game.Instance.IsPlaying);

        // Seven more seconds must outlast the boost, so the same timer stops and this enemy can
        // detect the player again.
        host.Wait(7);
        Assert.False(timer.Counting);
        Assert.False(enemy.CantDetectPlayer);
        Assert.DoesNotContain("Invisibility", Screen);
    }

    [Fact]
    public void TheScorePassiveAddsItsShareWhenTheRunEnds()
    {
        LaunchPastTutorial();
        StartRun();
        DriveUp(8);
        Vector3 at;
        // Samples the car's position every 0.2 seconds until two samples match, so the car has
        // stopped and the score no longer changes.
        do { at = Player.Instance.transform.position; host.Wait(0.2f); } while (at != Player.Instance.transform.position);
        int score = Game.Instance.Score;
        Assert.True(score > 0);
        EnemyAtPlayer();
        host.Wait(0.2f);
        // The run adds 10% of the score, rounded by Mathf.RoundToInt: 40 becomes 44, and 45
        // becomes 49 because halves round to even.
        Assert.Equal(score + Mathf.RoundToInt(score * 0.1f), (int)Game.Instance.Score);
    }
}
