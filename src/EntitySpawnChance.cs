/*
 * Keeps a running budget of expected spawns for one entity type and turns it into per-check spawn
 * decisions. Set copies tuning from a template and zeroes the budget. Each IncrementSpawnChance
 * call adds entityCount times the current stepping chance to the budget and derives a per-check
 * chance from it. NextBool spends one unit of budget on each success.
 */
using UnityEngine;

[System.Serializable]
public class EntitySpawnChance
{
    [SerializeField]
    private float baseSpawnChance;
    [SerializeField]
    private float finalSpawnChance;
    [SerializeField]
    private float spawnChanceIncrement;

    private float incrementingSpawnChance;
    private float entitySpawnChance;
    private float expectedSpawnCount;

    public float SpawnChanceIncrement {
        get { return spawnChanceIncrement; }
        set { spawnChanceIncrement = value; }
    }

    public float ExpectedSpawnCount {
        get { return expectedSpawnCount; }
    }

    /// <summary>
    /// Only the base chance is scaled by multiplier, and the stepping chance restarts from that
    /// scaled base.
    /// </summary>
    public void Set(EntitySpawnChance original, float multiplier = 1)
    {
        baseSpawnChance = original.baseSpawnChance * multiplier;
        finalSpawnChance = original.finalSpawnChance;
        spawnChanceIncrement = original.spawnChanceIncrement;
        incrementingSpawnChance = baseSpawnChance;
        expectedSpawnCount = 0;
    }

    public void Reset(float unsetChance)
    {
        // Decrementing an infinite budget in NextBool leaves it infinite, so every check succeeds
        // with probability unsetChance clamped to 0–1.
        entitySpawnChance = unsetChance;
        expectedSpawnCount = float.PositiveInfinity;
    }

    public void IncrementSpawnChance(float entityCount)
    {
        // Increment spawn count by the expected spawn count per entity
        expectedSpawnCount += entityCount * Mathf.Clamp01(incrementingSpawnChance);

        // Increment incremental spawn chance by the spawn chance rate
        incrementingSpawnChance += spawnChanceIncrement;

        // Cap the incremental spawn chance if it is incrementing or decrementing
        if (spawnChanceIncrement > 0)
        {
            incrementingSpawnChance = Mathf.Min(incrementingSpawnChance, finalSpawnChance);
        }
        else if (spawnChanceIncrement < 0)
        {
            incrementingSpawnChance = Mathf.Max(incrementingSpawnChance, finalSpawnChance);
        }

        // Example: base 0.2, increment 0.1, final 0.5 and entityCount 10 give a budget of 2 and a
        // chance of 0.2 on the first call. If nothing is spent, the second call adds 3, giving a
        // budget of 5 and a chance of 0.5.
        entitySpawnChance = expectedSpawnCount / entityCount;
    }

    public bool NextBool()
    {
        if (expectedSpawnCount > 0 && entitySpawnChance > 0 && Random.value <= Mathf.Clamp01(entitySpawnChance))
        {
            --expectedSpawnCount;
            return true;
        }

        return false;
    }
}
