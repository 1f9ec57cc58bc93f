/*
 * Data asset listing the spawnable enemies, each with alternate rig prefabs and spawn chance
 * adjustments, along with spawn chance settings for enemies, powerups and coins.
 */
using UnityEngine;
using System;

[Serializable]
public class EnemyInfo {
  public Enemy prefab;
  public Poolable[] alternateRigPrefabs;
  public float spawnChanceOffset;

  /// <summary>
  /// Not saved with the asset, so it starts at 0 each time the asset loads.
  /// </summary>
  [NonSerialized] public int rigPrefabIndex;
  public float spawnChanceMultiplier = 1f;
}

[CreateAssetMenu(menuName = "Cutie Cars/Enemy Info Asset")]
public class EnemyInfoAsset : ScriptableObject {
  [SerializeField] private EntitySpawnChance enemySpawnChance = default(EntitySpawnChance);
  [SerializeField] private EntitySpawnChance powerupSpawnChance = default(EntitySpawnChance);
  [SerializeField] private EntitySpawnChance coinSpawnChance = default(EntitySpawnChance);
  [SerializeField] private EnemyInfo[] enemies = null;

  public EnemyInfo[] Enemies { get { return enemies; } }

  public EntitySpawnChance EnemySpawnChance { get { return enemySpawnChance; } }
  public EntitySpawnChance PowerupSpawnChance { get { return powerupSpawnChance; } }
  public EntitySpawnChance CoinSpawnChance { get { return coinSpawnChance; } }
}
