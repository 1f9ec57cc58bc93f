/*
 * Defines the shared car model, status and category labels used to sort and describe collectible
 * prize-machine items.
 */
using I2.Loc;
using UnityEngine.Serialization;
using TorvaRa;
using TorvaRa.Analytics;
using TorvaRa.Audio;
using UnityEngine.UI;


/// <summary>
/// Values follow declaration order from zero, so inserting a model in the middle shifts every saved
/// value after it.
/// </summary>
public enum CarModel {
    BuddyBuggy,
    ConvertibleCuties,
    FunFoodVan,
    SpeedySUV,
}

/// <summary>
/// Normal is zero, so an unset status reads as Normal.
/// </summary>
public enum Status {
    Normal,
    Exclusive,
    Hero,
}

public enum Category {
    Bakery,
    Bling,
    Candy,
    Frozen,
    Fruit,
    HotFood,
    Soda,
}
