/*
 * Places props on grid cells as rows are built. Awake loads the prop mask assets, sorts them and
 * groups them by footprint size and cell group into bins. Each bin keeps its weighted props and
 * one combined spawn chance. ChoosePropsForRows then slides every bin over the given rows and
 * rolls at each origin cell whose group matches. It rejects footprints that touch an existing
 * prop, marks the covered cells, and stores the picked prop and its offset on the origin cell.
 * Awake must run first, because propBins is built there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameProps : MonoBehaviour
{
	private Grid grid;
	private PropMaskBin[] propBins;

    void Awake()
    {
        this.grid = Game.Instance.Grid;
        PropMaskAsset[] masks = Resources.LoadAll<PropMaskAsset>("PropMasks/");
        Array.Sort(masks);
        this.propBins = (from p in masks
            select new PropAndWeight
            {
                // This bin is only a grouping key; its chance and props stay default, so the
                // grouping below depends on size and group alone.
                bin = new PropMaskBin
                {
                    size = p.size,
                    @group = p.@group
                },
                prop = new PropWeight
                {
                    prop = p.prop,
                    weight = p.chance
                }
            } into p
        group p by p.bin into g
        select new PropMaskBin
        {
            size = g.Key.size,
            @group = g.Key.@group,
            props = (from p in g
                select p.prop).ToArray(),
            chance = this.BinChance(from p in g
                select p.prop.weight)
        }).ToArray();
    }

    /// <summary>
    /// Gives the chance that at least one prop hits when each is rolled in turn, which equals one
    /// minus the product of the misses. For chances 0.5 and 0.5, hit becomes 0.5, miss 0.5, then
    /// hit becomes 0.5 + 0.25 = 0.75.
    /// </summary>
    private float BinChance(IEnumerable<float> chances)
    {
        float missChance = 1f;
        float hitChance = 0f;
        foreach (float chance in chances)
        {
            hitChance += chance * missChance;
            missChance *= 1f - chance;
        }
        return hitChance;
    }
	
    public void ChoosePropsForRows(int zStart, int zEnd)
    {
        foreach (PropMaskBin bin in this.propBins)
        {
			// Origins run from the last column where the footprint still fits down to column 0,
			// and from zEnd minus the footprint depth down to zStart. The end point is exclusive,
			// which is why -1 and zStart - 1 are used.
			var start = new Point(Grid.Columns - bin.size.x, zEnd - bin.size.z);
			var end = new Point(-1, zStart - 1);

			foreach (var origin in Grid.rectangleEnumerator.Initialize(start, end))
			{
				// The bin chance decides whether anything spawns here, and the weighted pick below
				// decides which prop.
				if (grid[origin].group == bin.group && UnityEngine.Random.value <= bin.chance)
				{
					bool blocked = false;

					// A second static enumerator is needed because rectangleEnumerator is
					// mid-iteration in the outer loop and would be overwritten.
					foreach (var cell in Grid.innerRectangleEnumerator.Initialize(origin, origin + bin.size))
					{
						if (grid[cell].isProp)
						{
							blocked = true;
							break;
						}
					}

					if (blocked)
					{
						continue;
					}

					// Reuses the rectangle set up above without calling Initialize again, because
					// foreach resets it to the same origin and size.
					foreach (var cell in Grid.innerRectangleEnumerator)
					{
						grid[cell].isProp = true;
					}

					GridCell gridCell = grid[origin];

					gridCell.prop = bin.props.WeightedRandom(p => p.weight).prop;
					// Offset of the footprint centre from the origin cell, half of size minus one,
					// so a footprint 3 cells wide is centred 1 cell in along that axis.
					gridCell.propPosition = 0.5f * (Vector3)(bin.size - Point.one);
				}
			}
        }
    }

    private struct PropMaskBin
    {
        public Point size;
        public GridCellGroup group;
        public float chance;
        public PropWeight[] props;
    }

    private struct PropWeight
    {
        public Poolable prop;

        public float weight;
    }

    private struct PropAndWeight
    {
        public PropMaskBin bin;

        public PropWeight prop;
    }
}
