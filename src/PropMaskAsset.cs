/*
 * Asset giving a prop's footprint, pooled object, group and spawn chance. Sorting puts the largest
 * footprint (size.Product) first, because the comparison is reversed.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Cutie Cars/Prop Mask Asset")]
public class PropMaskAsset : ScriptableObject, System.IComparable<PropMaskAsset>
{
    public Point size;
    public Poolable prop;
    public GridCellGroup group;
    public float chance = 0.05f;

    public int CompareTo(PropMaskAsset other)
    {
        return other.size.Product.CompareTo(size.Product);
    }
}
