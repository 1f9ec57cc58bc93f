/*
 * Follows the run itself through three tests. The first is a first launch through the terms and
 * the notification prompt into the tutorial run. The second is a run steered by DriveUp that
 * builds the maze ahead, drops rows behind, scores and then ends on an enemy. The third is a run
 * where the car stops and the clouds end it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : Play
{
    [Fact]
    public void LaunchGoesThroughTermsAndPromptToTheTutorialRun()
    {
        // A bare Host with no saved progress shows the terms panel, and accepting it writes the
        // TOS pref at once.
        host = new Host();
        Assert.Contains("[TOS]", Screen);
        Tap("Canvas/TOS/Accept");
        Assert.Equal(1, PlayerPrefs.GetInt("TOS"));
        host.Wait(1.5f);
        Assert.Contains("[NotificationsPrompt]", Screen);
        Tap("Canvas/NotificationsPrompt/Yes");
        host.Wait(1);
        string screen = Screen;
        Assert.Contains("scene Main", screen);
        Assert.Contains("[HUD]", screen);
        Assert.True(Game.Instance.IsInputEnabled);
    }

    [Fact]
    public void ARunStreamsTheMazeCollectsAndEndsInThePostGame()
    {
        LaunchPastTutorial();
        StartRun();
        DriveUp(45);
        Assert.True(PlayerPoint.z >= 45, "reached row " + PlayerPoint.z);
        var grid = Game.Instance.Grid;
        // Fifteen rows above the car already have road, while row 2 near the start no longer holds
        // a road prefab.
        Assert.NotNull(grid[PlayerPoint + Point.up * 15].road.Prefab);
        Assert.Null(grid[new Point(0, 2)].road.Prefab);
        Assert.NotEqual("Start", Game.Instance.SegmentTracker.CurrentSegment);
        int score = Game.Instance.Score;
        Assert.True(score > 10, "score " + score);
        Assert.Contains("score " + score, Screen);

        // A power pellet on the way may still protect the car.
        for (int i = 0; i < 600 && CharacterManager.Instance.ActiveBoostPowerup.Timer.Counting; i++) host.Frame();
        // The enemy is spawned on the car's own cell after any boost has run out, so the run ends
        // within a tenth of a second; the final score is then both the post-game best and the
        // saved high score.
        var enemy = (Enemy)ObjectPool.Spawn(Resources.Load<Poolable>("Prefabs/Enemies/TeethEnemy"), PlayerPoint, Game.Instance.transform);
        enemy.SetRig(Resources.Load<Poolable>("Prefabs/Rigs/Taco"));
        host.Wait(0.1f);
        Assert.False(Game.Instance.IsPlaying);
        WaitForPostGame();
        score = Game.Instance.Score;
        Assert.Contains("[PostGame] " + score + " | BEST " + score, Screen);
        Assert.Equal(score, PlayerPrefs.GetInt("Player_HighScore"));
    }

    [Fact]
    public void TheCloudsCatchACarThatStops()
    {
        LaunchPastTutorial();
        StartRun();
        // With one up swipe and no more steering, the run is still going after ten seconds and
        // ends within thirty more, with sounds in the dump.
        host.Swipe("up");
        host.Wait(10);
        Assert.True(Game.Instance.IsPlaying);
        WaitForPostGame(30);
        Assert.Contains("sounds", Screen);
    }
}
