/*
 * Defines the enemy kinds and ground groups a grid cell can have, and the per-cell content record
 * that combines road, pickup and enemy.
 */
using I2.Loc;
using TorvaRa;
using System;
using UnityEngine;

public enum EnemyType
{
    None,
    DumbEnemy,
    DownEnemy,
    ChargeEnemy,
    SleepEnemy,
    TeethEnemy
}

public enum GridCellGroup
{
    Grass,
    Pavement
}

/// <summary>
/// A zeroed SegmentCell is not road, has pickup Pellet and enemy None, because Pellet is the first
/// PickupType.
/// </summary>
[Serializable]
public struct SegmentCell
{
    public bool isRoad;
    public PickupType pickup;
    public EnemyType enemy;
}
