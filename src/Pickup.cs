/*
 * Defines what a cell can hold as a pickup and collects the Unity tag names the game compares
 * against in one place.
 */
using System;
using UnityEngine;
using TorvaRa;
using Random = UnityEngine.Random;

/// <summary>
/// Pellet is the zero value, so default(PickupType) means a pellet, not None.
/// </summary>
public enum PickupType {
    Pellet,
    None,
    Powerup
}

/// <summary>
/// Each constant must match a tag set up in the Unity project exactly, including case, or tag
/// comparisons will not match.
/// </summary>
public static class Tag {
    public const string Untagged = "Untagged";
    public const string Player = "Player";
    public const string Enemy = "Enemy";
    public const string Clouds = "Clouds";
    public const string Weapon = "Weapon";
    public const string Pellet = "Pellet";
    public const string PowerPellet = "PowerPellet";
    public const string Coin = "Coin";
    public const string ScoreMultiplier = "ScoreMultiplier";
    public const string BigCoin = "BigCoin";
    public const string BigPellet = "BigPellet";
}
