// The maze's rules through the real Game after launch: neighbour masks, wall groups and patterns,
// the chain of segments, their counts and the spawn chances rolled from them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MazeTests : Play
{
    static GridCell Cell(int x, int z) => Game.Instance.Grid[new Point(x, z)];

    static Poolable Prefab(GridCell cell) => cell.road.Prefab ?? cell.road;

    static Poolable Cells(string path) => Resources.Load<Poolable>("Prefabs/Cells/" + path);

    /// <summary>Puts the player's car at each row up to z in turn, as if it drove there; the maze streams along.</summary>
    void DriveTo(int z, Action<int> eachRow = null)
    {
        for (int row = Player.Instance.Point.z + 1; row <= z; row++)
        {
            ObjectPool.Spawn(Player.Instance, new Point(13, row), Game.Instance.transform);
            host.Frame();
            eachRow?.Invoke(row);
        }
    }

    [Fact]
    public void EveryMaskRecordsTheRoadsAroundItsCellAfterTheRowsWrapAround()
    {
        Launch();
        DriveTo(300);
        var around = new[] { Point.up, Point.up + Point.right, Point.right, Point.down + Point.right, Point.down, Point.down + Point.left, Point.left, Point.up + Point.left };
        for (int z = 0; z < Grid.Height; z++)
            for (int x = 0; x < Grid.Columns; x++)
            {
                var p = new Point(x, z);
                uint mask = 0;
                int count = 0;
                for (int bit = 0; bit < 8; bit++)
                    if (Game.Instance.Grid[p + around[bit]].isRoad)
                    {
                        mask |= 1u << bit;
                        if (bit % 2 == 0) count++;
                    }
                Assert.Equal(mask, Cell(x, z).mask);
                Assert.Equal(count, Cell(x, z).count);
            }
    }

    [Fact]
    public void WallsTakeTheirGroupFromTheMazeSidesAndTheirPatternFromTheRoadsAround()
    {
        Launch();
        // The start segment's rows: the bottom wall and the left side reach the maze's sides
        // (Grass); the block in row 2 and the shape spanning rows 4-9 are enclosed (Pavement).
        Assert.Equal(GridCellGroup.Grass, Cell(5, 0).group);
        Assert.Equal(GridCellGroup.Grass, Cell(0, 5).group);
        Assert.Equal(GridCellGroup.Pavement, Cell(3, 2).group);
        Assert.Equal(GridCellGroup.Pavement, Cell(12, 6).group);
        Assert.Equal(GridCellGroup.Pavement, Cell(8, 9).group);
        for (int z = 0; z < 25; z++)
            for (int x = 0; x < Grid.Columns; x++)
                foreach (var next in new[] { Cell(x + 1, z), Cell(x, z + 1) })
                    if (!Cell(x, z).isRoad && !next.isRoad) Assert.Equal(Cell(x, z).group, next.group);

        // Each wall takes its group's variant of its pattern. A wall with road on one side only
        // is an edge, turned clockwise from road above.
        Assert.Same(Cells("Edge/Grass"), Prefab(Cell(5, 0)));
        Assert.Equal(0, Cell(5, 0).roadRotation);
        Assert.Same(Cells("Edge/Grass"), Prefab(Cell(0, 5)));
        Assert.Equal(90, Cell(0, 5).roadRotation);
        Assert.Equal(270, Cell(26, 5).roadRotation);
        // One between roads above and below is a channel (turned 0 or 180 degrees, both match).
        Assert.Same(Cells("Channel/Pavement"), Prefab(Cell(3, 2)));
        Assert.Contains(Cell(3, 2).roadRotation, new[] { 0f, 180f });
        // A road whose diagonal road is flanked by exactly one road is invalid; a plain corner is not.
        Assert.Same(Cells("Road/Grass"), Prefab(Cell(1, 1)));
        Assert.Same(Cells("InvalidRoad/Grass"), Prefab(Cell(7, 2)));
    }

    [Fact]
    public void SegmentsChainByTheirTransitionsAndJoinWithoutDeadEnds()
    {
        Launch();
        var assets = Resources.LoadAll<SegmentAsset>("Segments/").ToDictionary(s => s.Name);
        var chain = new List<string> { Game.Instance.SegmentTracker.CurrentSegment };
        DriveTo(200, z =>
        {
            string name = Game.Instance.SegmentTracker.CurrentSegment;
            if (name != chain[^1]) chain.Add(name);
        });
        Assert.Equal("Start", chain[0]);
        Assert.True(chain.Distinct().Count() >= 5, string.Join(" ", chain));
        for (int i = 1; i < chain.Count; i++)
            Assert.Equal(assets[chain[i - 1]].UpperTransitionType, assets[chain[i]].LowerTransitionType);
        for (int z = 1; z < 200; z++)
            for (int x = 0; x < Grid.Columns; x++)
                if (Cell(x, z).isRoad)
                    Assert.True(new[] { Cell(x, z + 1), Cell(x + 1, z), Cell(x, z - 1), Cell(x - 1, z) }.Count(c => c.isRoad) >= 2, $"dead end at {x},{z}");
    }

    [Fact]
    public void SegmentCountsFollowTheirCells()
    {
        host = new Host();
        foreach (var segment in Resources.LoadAll<SegmentAsset>("Segments/"))
        {
            Assert.Equal(Recount(segment), Counts(segment));
            // Editing a cell recounts: road flipped, an enemy put on it.
            var cell = segment[new Point(1, 0)];
            cell.isRoad = !cell.isRoad;
            cell.enemy = EnemyType.TeethEnemy;
            segment[new Point(1, 0)] = cell;
            Assert.Equal(Recount(segment), Counts(segment));
        }
    }

    static (int, int, int, int) Counts(SegmentAsset s) => (s.Counts.roadCount, s.Counts.pelletCount, s.Counts.powerupCount, s.Counts.enemyCount);

    // Road cells, pellets and power pellets on them, and enemies.
    static (int, int, int, int) Recount(SegmentAsset s)
    {
        var cells = Enumerable.Range(0, s.Rows * Grid.Columns).Select(i => s[new Point(i % Grid.Columns, i / Grid.Columns)]).ToList();
        return (cells.Count(c => c.isRoad), cells.Count(c => c.isRoad && c.pickup == PickupType.Pellet),
            cells.Count(c => c.isRoad && c.pickup == PickupType.Powerup), cells.Count(c => c.enemy != EnemyType.None));
    }

    [Fact]
    public void SpawnChanceRisesEachSegmentToItsFinalValueAndSpawnsNoMoreThanExpected()
    {
        host = new Host();
        var info = Resources.Load<EnemyInfoAsset>("EnemyInfo");
        var enemies = new EntitySpawnChance();
        enemies.Set(info.EnemySpawnChance);
        // Ten enemy slots a segment: the expected count grows by the chance, which rises by 0.1
        // a segment up to 1, and each spawn uses up one expected enemy.
        float added = 0;
        int spawned = 0;
        foreach (float chance in new[] { 0.5f, 0.6f, 0.7f, 0.8f, 0.9f, 1f, 1f })
        {
            float before = enemies.ExpectedSpawnCount;
            enemies.IncrementSpawnChance(10);
            Assert.Equal(before + 10 * chance, enemies.ExpectedSpawnCount, 3);
            added += 10 * chance;
            spawned += Enumerable.Range(0, 10).Count(_ => enemies.NextBool());
        }
        Assert.Equal(added - spawned, enemies.ExpectedSpawnCount, 3);
        Assert.True(enemies.ExpectedSpawnCount > -1);
        // Big coins take a multiplier of 0 without the doubler: none at all.
        var bigCoins = new EntitySpawnChance();
        bigCoins.Set(info.CoinSpawnChance, 0);
        bigCoins.IncrementSpawnChance(1000);
        Assert.DoesNotContain(true, Enumerable.Range(0, 1000).Select(_ => bigCoins.NextBool()));
    }

    [Fact]
    public void TheMazeRollsCoinsButNoBigCoinsWithoutTheDoubler()
    {
        Launch();
        DriveTo(60);
        var tags = Enumerable.Range(0, 80 * Grid.Columns).Select(i => Cell(i % Grid.Columns, i / Grid.Columns).pickup)
            .Where(p => p != null).Select(p => p.tag).ToList();
        Assert.False(PlayerManager.Instance.HasDoubler);
        Assert.Contains(Tag.Coin, tags);
        Assert.DoesNotContain(Tag.BigCoin, tags);
        Assert.True(tags.Count(t => t == Tag.Pellet) > 10 * tags.Count(t => t == Tag.Coin));
    }
}
