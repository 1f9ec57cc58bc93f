using UnityEngine;

/// <summary>
/// Despawns itself lifetime seconds after it is spawned.
/// </summary>
public class PoolableWithLifetime : Poolable
{
    [SerializeField] float lifetime = 1f;

    float timeLeft;

    public override void OnSpawn()
    {
        base.OnSpawn();
        timeLeft = lifetime;
    }

    protected virtual void Update()
    {
        if ((timeLeft -= Time.deltaTime) <= 0)
        {
            ObjectPool.Despawn(this);
        }
    }
}
