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
        PropMaskAsset[] source = Resources.LoadAll<PropMaskAsset>("PropMasks/");
        Array.Sort<PropMaskAsset>(source);
        this.propBins = (from p in source
            select new PropAndWeight
            {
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
                select p.prop).ToArray<PropWeight>(),
            chance = this.BinChance(from p in g
                select p.prop.weight)
        }).ToArray();
    }

    private float BinChance(IEnumerable<float> chances)
    {
        float num = 1f;
        float num2 = 0f;
        foreach (float num3 in chances)
        {
            num2 += num3 * num;
            num *= 1f - num3;
        }
        return num2;
    }
	
    public void ChoosePropsForRows(int zStart, int zEnd)
    {
        PropMaskBin[] array = this.propBins;
        for (int i = 0; i < array.Length; i++)
        {
            PropMaskBin bin = array[i];

			var point = new Point(Grid.Columns - bin.size.x, zEnd - bin.size.z);
			var end = new Point(-1, zStart - 1);

			foreach (var point2 in Grid.rectangleEnumerator.Initialize(point, end))
			{
				if (grid[point2].group == bin.group && UnityEngine.Random.value <= bin.chance)
				{
					bool blocked = false;

					foreach (var point3 in Grid.rectangleEnumerator2.Initialize(point2, point2 + bin.size))
					{
						if (grid[point3].isProp)
						{
							blocked = true;
							break;
						}
					}

					if (blocked)
					{
						continue;
					}

					foreach (var point3 in Grid.rectangleEnumerator2)
					{
						grid[point3].isProp = true;
					}

					GridCell gridCell = grid[point2];

					gridCell.prop = MKExtensions.WeightedRandom(bin.props, (PropWeight p) => p.weight).prop;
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
