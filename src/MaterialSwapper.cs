/*
 * Records each renderer's shared material slots and swaps them: by recorded original, all at once,
 * or back to the originals. It can also toggle renderer visibility. A static cache builds rotated
 * and offset copies of a material on demand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MaterialSwapper : MonoBehaviour
{
    [Serializable]
    private struct MaterialInfo
    {
        public Renderer renderer;
        public int index;
        public Material material;
    }

    [SerializeField] private MaterialInfo[] info = null;

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, so the slot list is
    /// captured then, including inactive children.
    /// </summary>
    private void Reset()
    {
        var renderers = this.GetComponentsInChildren<Renderer>(true);
        var infoList = new List<MaterialInfo>();

        foreach (var r in renderers)
        {
            Material[] materials = r.sharedMaterials;
            for (int i = 0; i < materials.Length; ++i)
            {
                // Empty slots are not recorded, so they are never replaced or restored.
                if (materials[i] != null)
                {
                    infoList.Add(
                        new MaterialInfo()
                        {
                            renderer = r,
                            index = i,
                            material = materials[i],
                        });
                }
            }
        }

        this.info = infoList.ToArray();
    }

    public void Replace(Material original, Material replacement)
    {
        for (var i = 0; i < this.info.Length; ++i)
        {
            // Matches against the recorded original, not the current material, so later calls with
            // the same original still find the slot.
            if (this.info[i].material == original)
            {
                // sharedMaterials returns a copy of the array, so the edited array must be
                // assigned back.
                Material[] materials = this.info[i].renderer.sharedMaterials;
                materials[this.info[i].index] = replacement;
                this.info[i].renderer.sharedMaterials = materials;
            }
        }
    }

    public void ReplaceAll(Material replacement)
    {
        for (var i = 0; i < this.info.Length; ++i)
        {
            Material[] materials = this.info[i].renderer.sharedMaterials;
            materials[this.info[i].index] = replacement;
            this.info[i].renderer.sharedMaterials = materials;
        }
    }

    public void ResetAll()
    {
        for (var i = 0; i < this.info.Length; ++i)
        {
            Material[] materials = this.info[i].renderer.sharedMaterials;
            materials[this.info[i].index] = this.info[i].material;
            this.info[i].renderer.sharedMaterials = materials;
        }
    }

    public void SetRenderersEnabled(bool value)
    {
        for (var i = 0; i < this.info.Length; ++i)
        {
            this.info[i].renderer.enabled = value;
        }
    }
    
    /// <summary>
    /// Four 2x2 matrices packed into Vector4, stepping by quarter turns from the identity, indexed
    /// by rotation.
    /// </summary>
    private static readonly Vector4[] rotations = new Vector4[]
    {
        new Vector4(+1f, +0f, +0f, +1f),
        new Vector4(+0f, -1f, +1f, +0f),
        new Vector4(-1f, +0f, +0f, -1f),
        new Vector4(+0f, +1f, -1f, +0f),
    };
    private static Dictionary<Material, Material[,]> materials = new Dictionary<Material, Material[,]>();
    
    public static Material GetMaterial(Material original, int rotation, int offset)
    {
        Material[,] variants;

        if (!materials.TryGetValue(original, out variants))
        {
            // Slot [0,0] reuses the original itself instead of creating a copy.
            materials[original] = variants = new Material[4, 4];
            variants[0, 0] = original;
        }

        var material = variants[rotation, offset];

        if (material != null)
        {
            return material;
        }

        material = new Material(original);
        material.SetVector("_RotationMatrix", rotations[rotation]);
        // Bit 0 of offset shifts u by half and bit 1 shifts v by half, so offset 3 gives (0.5,
        // 0.5).
        material.mainTextureOffset = new Vector2((offset & 1) * 0.5f, ((offset >> 1) & 1) * 0.5f);
        variants[rotation, offset] = material;

        return material;
    }
}
