// Each enemy kind's choice of way in the real maze: the start segment's rows (see the map) with
// the player's car parked and one enemy set going from a cell.
//   z=7  #.....###._______.###.....#
//   z=6  #.###.#######P#######.###.#      P: the player's car at (13, 6)
//   z=5  #.....#.............#.....#      a wall at (6, 5)
//   z=4  #.###.#.###########.#.###.#
//   z=3  #*.......................*#      (7, 3): a junction, left, up and right
//   z=2  #.#####.#####.#####.#####.#
//   z=1  #.........................#
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EnemyTests : Play
{
    static Point P(int x, int z) => new Point(x, z);

    /// <summary>
    /// Parks the player's car at a cell and spawns one enemy of the kind (the others are cleared),
    /// queued to drive that way out of its cell; the heading is protected state, set by reflection.
    /// </summary>
    Enemy Spawn(EnemyType type, Point at, Point heading, Point player)
    {
        if (host == null) Launch();
        foreach (var e in Game.Instance.Enemies.ToArray()) ObjectPool.Despawn(e);
        ObjectPool.Spawn(Player.Instance, player, Game.Instance.transform);
        var info = Resources.Load<EnemyInfoAsset>("EnemyInfo").Enemies[(int)type - 1];
        var enemy = (Enemy)ObjectPool.Spawn(info.prefab, at, Game.Instance.transform);
        enemy.SetRig(info.alternateRigPrefabs[0]);
        typeof(Vehicle).GetField("queuedDirection", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(enemy, heading);
        return enemy;
    }

    /// <summary>The cells the enemy drives through in that time, its own first.</summary>
    List<Point> Path(Enemy enemy, float seconds)
    {
        var path = new List<Point> { enemy.Point };
        for (float t = 0; t < seconds; t += Host.FrameTime)
        {
            host.Frame();
            if (enemy.Point != path[^1]) path.Add(enemy.Point);
        }
        return path;
    }

    [Fact]
    public void DumbEnemyTurnsLeftWheneverItCan()
    {
        var enemy = Spawn(EnemyType.DumbEnemy, P(7, 2), Point.up, P(13, 6));
        Assert.Equal(new[] { P(7, 2), P(7, 3), P(6, 3) }, Path(enemy, 0.7f));
    }

    [Fact]
    public void DownEnemyHeadsDownFirstThenToThePlayersSide()
    {
        var enemy = Spawn(EnemyType.DownEnemy, P(6, 3), Point.right, P(13, 6));
        Assert.Equal(new[] { P(6, 3), P(7, 3), P(7, 2) }, Path(enemy, 0.7f));
        enemy = Spawn(EnemyType.DownEnemy, P(7, 2), Point.up, P(13, 6));
        Assert.Equal(new[] { P(7, 2), P(7, 3), P(8, 3) }, Path(enemy, 0.7f));
        enemy = Spawn(EnemyType.DownEnemy, P(7, 2), Point.up, P(1, 5));
        Assert.Equal(new[] { P(7, 2), P(7, 3), P(6, 3) }, Path(enemy, 0.7f));
    }

    [Fact]
    public void TeethEnemyChasesThePlayer()
    {
        var enemy = Spawn(EnemyType.TeethEnemy, P(7, 2), Point.up, P(7, 5));
        Assert.Equal(new[] { P(7, 2), P(7, 3), P(7, 4) }, Path(enemy, 0.7f));
        enemy = Spawn(EnemyType.TeethEnemy, P(7, 2), Point.up, P(13, 6));
        Assert.Equal(new[] { P(7, 2), P(7, 3), P(8, 3) }, Path(enemy, 0.7f));
        enemy = Spawn(EnemyType.TeethEnemy, P(7, 2), Point.up, P(1, 5));
        Assert.Equal(new[] { P(7, 2), P(7, 3), P(6, 3) }, Path(enemy, 0.7f));
    }

    [Fact]
    public void ChargeEnemyWaitsUntilItSeesThePlayerDownAClearRoad()
    {
        var blind = Spawn(EnemyType.ChargeEnemy, P(3, 5), Point.zero, P(9, 5));
        Assert.Equal(new[] { P(3, 5) }, Path(blind, 1));
        var seeing = Spawn(EnemyType.ChargeEnemy, P(13, 1), Point.zero, P(19, 1));
        Assert.Equal(new[] { P(13, 1), P(14, 1), P(15, 1) }, Path(seeing, 0.6f));
    }

    [Fact]
    public void SleepEnemyWakesWhenThePlayerComesNearThenChases()
    {
        var enemy = Spawn(EnemyType.SleepEnemy, P(1, 1), Point.zero, P(13, 6));
        Assert.Equal(new[] { P(1, 1) }, Path(enemy, 1));
        var asleep = enemy.transform.Find("Asleep").gameObject;
        Assert.True(asleep.activeSelf);
        ObjectPool.Spawn(Player.Instance, P(1, 4), Game.Instance.transform);
        Assert.Equal(new[] { P(1, 1) }, Path(enemy, 0.6f));
        Assert.False(asleep.activeSelf);
        Assert.Equal(new[] { P(1, 1), P(1, 2), P(1, 3) }, Path(enemy, 0.9f));
    }
}
