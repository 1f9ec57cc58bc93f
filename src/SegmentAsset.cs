/*
 * Level segment asset. It stores cells in a flat row-major array Grid.Columns wide, with
 * transition types for its lower and upper edges. It keeps cached totals of road, pellet, powerup
 * and enemy cells, and each write through the indexer flags them for a recount. Counts recounts on
 * read when the flag is set.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Cutie Cars/Segment Asset")]
public class SegmentAsset : ScriptableObject
{
    [SerializeField]
    private SegmentCell[] grid;
    [SerializeField]
    private SegmentTransitionType lowerTransitionType;
    [SerializeField]
    private SegmentTransitionType upperTransitionType;
    [SerializeField]
    private SegmentCounts counts;
    private string segmentName;

    /// <summary>
    /// Vertical period used only by Wrap.
    /// </summary>
    private const int height = 32;

    /// <summary>
    /// Unity calls Reset when the asset is created or reset, giving a fresh 864-cell grid.
    /// </summary>
    private void Reset()
    {
        grid = new SegmentCell[864];
        InvalidateCounts();
    }

    /// <summary>
    /// Covers assets loaded without a grid. The asset's name is captured once into segmentName.
    /// </summary>
    private void OnEnable()
    {
        if (grid == null)
        {
            Reset();
        }
        if (segmentName == null)
        {
            segmentName = name;
        }
    }

    public int Rows
    {
        // Derived from the array length, so the row count depends on Grid.Columns.
        get { return grid.Length / Grid.Columns; }
    }

    public SegmentTransitionType LowerTransitionType
    {
        get { return lowerTransitionType; }
    }

    public SegmentTransitionType UpperTransitionType
    {
        get { return upperTransitionType; }
    }

    public string Name
    {
        get { return segmentName; }
    }

    public SegmentCell this[Point p]
    {
        // Row-major index: with C columns, the point (x 2, z 1) maps to C + 2.
        get { return grid[p.z * Grid.Columns + p.x]; }
        set
        {
            grid[p.z * Grid.Columns + p.x] = value;
            InvalidateCounts();
        }
    }

    public Point Wrap(Point p)
    {
        // Adding the modulus before the second % handles negatives, since C# % keeps the sign. For
        // example, z -1 becomes (-1 % 32 + 32) % 32 = 31, and x wraps the same way over
        // Grid.Columns.
        return new Point((p.x % Grid.Columns + Grid.Columns) % Grid.Columns, (p.z % height + height) % height);
    }

    public SegmentCounts Counts
    {
        get
        {
            ValidateCounts();
            return counts;
        }
    }

    public void InvalidateCounts()
    {
        counts.invalidated = true;
    }

    private void ValidateCounts()
    {
        if (!counts.invalidated)
        {
            return;
        }
        // The recount starts from zero over every cell.
        counts.roadCount = 0;
        counts.pelletCount = 0;
        counts.powerupCount = 0;
        counts.enemyCount = 0;
        foreach (SegmentCell cell in grid)
        {
            // Pickups are counted only on road cells; enemies are counted on any cell.
            if (cell.isRoad)
            {
                counts.roadCount += 1;
                if (cell.pickup == PickupType.Pellet)
                {
                    counts.pelletCount += 1;
                }
                else if (cell.pickup == PickupType.Powerup)
                {
                    counts.powerupCount += 1;
                }
            }
            if (cell.enemy != EnemyType.None)
            {
                counts.enemyCount += 1;
            }
        }
    }
}


[System.Serializable]
public class SegmentCounts
{
    /// <summary>
    /// NonSerialized, so a freshly loaded asset starts with false and uses the stored totals until
    /// something flags them.
    /// </summary>
    [System.NonSerialized]
    public bool invalidated;
    public int roadCount;
    public int pelletCount;
    public int powerupCount;
    public int enemyCount;
}
