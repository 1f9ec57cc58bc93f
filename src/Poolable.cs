using UnityEngine;

/// <summary>
/// An object that ObjectPool spawns and despawns. Prefab is the original a pooled instance was
/// made from (null on the original itself).
/// </summary>
public class Poolable : MonoBehaviour
{
    public int PrewarmAmount;

    public Poolable Prefab { get; set; }

    public virtual void OnSpawn()
    {
    }

    public virtual void OnDespawn()
    {
    }
}
