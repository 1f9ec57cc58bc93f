/*
 * Lists every boost kind the game can apply during a run.
 */
using UnityEngine;
using TorvaRa;
using TorvaRa.Audio;
using Random = UnityEngine.Random;

/// <summary>
/// Unity saves enum fields as integers, so adding or reordering entries changes the meaning of
/// stored values.
/// </summary>
public enum BoostType {
    Score,
    NumberCoins,
    BoostDuration,
    BigCoins,
    BoostNumber,
    BigPellets,
    Ghost,
    ClearBoard,
    JumpOver,
    Magnet,
    RunAway,
    ActiveScoreMultiplier,
    Snowfall,
    Soundwave
}
