/*
 * Caches layer indices looked up by name once, at static initialisation; LayerMask.NameToLayer
 * returns -1 for any name not defined in the project.
 */
using UnityEngine;
public static class Layer
{
    public static readonly int Default = LayerMask.NameToLayer("Default"), IgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast"), UI = LayerMask.NameToLayer("UI"), Player = LayerMask.NameToLayer("Player"), Enemy = LayerMask.NameToLayer("Enemy"), Pickup = LayerMask.NameToLayer("Pickup"), Clouds = LayerMask.NameToLayer("Clouds"), PlayerIgnoreEnemy = LayerMask.NameToLayer("PlayerIgnoreEnemy"), EnemyIgnorePlayer = LayerMask.NameToLayer("EnemyIgnorePlayer");
}
