using System;

/// <summary>
/// A wall pattern: the road-neighbour bits it needs (mask bit 0 up, then clockwise), the bits it
/// ignores, its prefab per GridCellGroup and the Y rotation in degrees to spawn it with.
/// </summary>
[Serializable]
public class CellMask
{
    public Poolable[] prefabs;
    public float rotation;
    public uint mask;
    public uint ignore;

    public bool Matches(uint m)
    {
        return ((m ^ mask) & ~ignore & 0xFF) == 0;
    }
}
