/*
 * Lists how a grid segment transitions, and which cell contents a check covers.
 */
using System;
using UnityEngine;

public enum SegmentTransitionType
{
    Full,
    Start,
    Left,
    Middle,
    Right
}

/// <summary>
/// Bit values 1, 2 and 4 combine, so Road | Enemy is 5.
/// </summary>
[Flags]
public enum SegmentCellTypeMask
{
    Road = 1,
    Pickup = 2,
    Enemy = 4
}
