using UnityEngine;

/// <summary>
/// A wall pattern asset; GetCellMasks gives it turned 0, 90, 180 and 270 degrees clockwise, each
/// quarter turn moving the neighbour bits two places on.
/// </summary>
public class CellMaskAsset : ScriptableObject
{
    [SerializeField] uint mask;
    [SerializeField] uint ignore;
    [SerializeField] Poolable[] prefabs;

    public CellMask[] GetCellMasks()
    {
        var masks = new CellMask[4];
        for (int i = 0; i < 4; i++)
        {
            masks[i] = new CellMask { prefabs = prefabs, rotation = 90 * i, mask = Turn(mask, i), ignore = Turn(ignore, i) };
        }
        return masks;
    }

    static uint Turn(uint bits, int quarterTurns)
    {
        bits &= 0xFF;
        return ((bits << (2 * quarterTurns)) | (bits >> (8 - 2 * quarterTurns))) & 0xFF;
    }
}
