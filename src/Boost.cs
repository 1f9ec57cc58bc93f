using I2.Loc;
using UnityEngine;

/// <summary>
/// A car's boost: active ones last values[level] seconds from a power pellet, passive ones add
/// values[level] as a fraction.
/// </summary>
public class Boost : ScriptableObject
{
    [SerializeField] string boostName;
    [SerializeField] Sprite uiSprite;
    [SerializeField] Poolable gameSprite;
    [SerializeField] BoostType type;
    [SerializeField] float[] values;

    public string BoostName { get { return LocalizationManager.GetTermTranslation(boostName); } }
    public Sprite UISprite { get { return uiSprite; } }
    public Poolable GameSprite { get { return gameSprite; } }
    public BoostType Type { get { return type; } }

    public float CalculateBoostValue(int level)
    {
        return values[Mathf.Clamp(level, 0, values.Length - 1)];
    }
}
