/*
 * Lists what unlocking a puzzle piece can lead to and how many pieces each puzzle size needs.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TorvaRa;
using TorvaRa.Analytics;
using TorvaRa.Audio;

public enum GachaPieceUnlockType {
    DuplicatePiece,
    IncompletePuzzle,
    LevelUpCar,
    UnlockCar
}

/// <summary>
/// The values are piece counts; Small, Medium and Large are the squares of 2, 3 and 4, while FTU
/// needs only 2.
/// </summary>
public enum PiecesRequired {
    Small = 4,
    Medium = 9,
    Large = 16,
    FTU = 2
}
