/*
 * Stores the level as a ring of 256 rows by 27 columns of cells, indexed by Point with both axes
 * wrapping. Cells carry road, prop, pickup and enemy state. Reset clears everything, while
 * SemiReset despawns pooled objects but keeps road data. Shared static enumerators walk rows,
 * lines and rectangles without allocating. Each Initialize returns the same instance, so nested
 * loops need separate instances.
 */
using System;
using UnityEngine;

[Serializable]
public class GridCell
{
    public Point point;
    public bool isRoad;
    public bool isProp;
    public bool isVisitable;
    public uint mask;
    public int count;
    public Poolable road;
    public float roadRotation;
    public GridCellGroup group;
    public Poolable pickup;
    public EnemyInfo enemy;
    public Poolable prop;
    public Vector3 propPosition;

    public void Reset()
    {
        this.isRoad = false;
        this.isProp = false;
        this.mask = 0u;
        this.count = 0;
        SemiReset();
    }

    public void SemiReset()
    {
        // Road cells stay blocked for prop placement; Reset clears isRoad first, so a full reset
        // leaves isProp false.
        this.isProp = isRoad;
        this.isVisitable = false;
        ObjectPool.Despawn(this.road);
        this.road = null;
        this.group = GridCellGroup.Grass;
        ObjectPool.Despawn(this.pickup);
        this.pickup = null;
        ObjectPool.Despawn(this.prop);
        this.prop = null;
        this.enemy = null;
    }
}

public class Grid
{
    public const int Columns = 27;
    /// <summary>
    /// Must stay a power of two, because the indexer wraps z with a bit mask of Height - 1.
    /// </summary>
    public const int Height = 256;

    private GridCell[,] grid;

    public Grid()
    {
        grid = new GridCell[Height, Columns];
        for (int z = 0; z < Height; ++z)
        {
            for (int i = 0; i < Columns; ++i)
            {
                grid[z, i] = new GridCell();
            }
        }
    }

    public GridCell this[Point p]
    {
        get
        {
            // z = -1 maps to row 255. The double modulo keeps x non-negative: x = -1 gives (-1 +
            // 27) % 27 = 26, and x = 28 gives 1.
            return grid[p.z & (Height - 1), (p.x % Columns + Columns) % Columns];
        }
    }

    public void Clear()
    {
        for (int z = 0; z < Height; ++z)
        {
            for (int i = 0; i < Columns; ++i)
            {
                grid[z, i].Reset();
            }
        }
    }

    public static RowEnumerator Rows(int start, int end)
    {
        return rowEnumerator.Initialize(start, end);
    }

    public static LineEnumerator Line(Point start, Point direction)
    {
        return lineEnumerator.Initialize(start, direction);
    }
    
    public static RectangleEnumerator Rectangle(Point start, Point end)
    {
        return rectangleEnumerator.Initialize(start, end);
    }

    private static RowEnumerator rowEnumerator = new RowEnumerator();
    private static LineEnumerator lineEnumerator = new LineEnumerator();
    /// <summary>
    /// Public so other classes can iterate rectangles; the second instance exists for iterating one
    /// rectangle inside another.
    /// </summary>
    public static RectangleEnumerator rectangleEnumerator = new RectangleEnumerator(), innerRectangleEnumerator = new RectangleEnumerator();

    public abstract class PointEnumerator : System.Collections.Generic.IEnumerable<Point>, System.Collections.Generic.IEnumerator<Point>
    {
        protected Point current;
        public Point Current { get { return this.current; } }
        object System.Collections.IEnumerator.Current { get { return this.current; } }

        public virtual bool MoveNext() { return false; }
        public virtual void Reset() { }
        void IDisposable.Dispose() { }
        /// <summary>
        /// Resets before returning itself, so every foreach starts over from the last Initialize
        /// values.
        /// </summary>
        System.Collections.Generic.IEnumerator<Point> System.Collections.Generic.IEnumerable<Point>.GetEnumerator()
        {
            Reset();
            return this;
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return ((System.Collections.Generic.IEnumerable<Point>)this).GetEnumerator(); }
    }

    public sealed class RowEnumerator : PointEnumerator
    {
        private int start, end, direction;

        public RowEnumerator Initialize(int start, int end)
        {
            this.start = start;
            this.end = end;
            this.direction = Math.Sign(end - start);
            return this;
        }

        public int Direction { get { return direction; } }

        /// <summary>
        /// Walks x from 0 to 26 in each row, then steps z by direction, stopping before end.
        /// Multiplying by direction makes the test work both ways: start 7, end 5 yields rows 7 and
        /// 6, while start equal to end gives direction 0 and yields nothing.
        /// </summary>
        public override bool MoveNext()
        {
            if (++current.x >= Grid.Columns)
            {
                current.x = 0;
                return (current.z += direction) * direction < end * direction;
            }

            return true;
        }

        public override void Reset()
        {
            this.current.x = Grid.Columns - 1;
            // Starts one step before the first point, so the first MoveNext wraps to x 0 in row
            // start.
            this.current.z = start - direction;
        }
    }

    public sealed class LineEnumerator : PointEnumerator
    {
        private Point start, direction;
        private int limit;

        public LineEnumerator Initialize(Point start, Point direction)
        {
            this.start = start;
            this.direction = direction;
            return this;
        }

        public override bool MoveNext()
        {
            // Limit caps a line at Height points, since the line itself has no end point.
            if (--limit < 0)
            {
                return false;
            }

            current += direction;
            return true;
        }

        public override void Reset()
        {
            current = start - direction;
            limit = Height;
        }
    }

    public sealed class RectangleEnumerator : PointEnumerator
    {
        private Point start, end, direction;

        public RectangleEnumerator Initialize(Point start, Point end)
        {
            this.start = start;
            this.end = end;
            this.direction = (end - start).Sign;
            return this;
        }

        /// <summary>
        /// Both axes are half-open and are compared after multiplying by direction. Start (0,0) and
        /// end (2,2) yield (0,0), (1,0), (0,1) and (1,1).
        /// </summary>
        public override bool MoveNext()
        {
            if ((current.x += direction.x) * direction.x >= end.x * direction.x)
            {
                current.x = start.x;
                return (current.z += direction.z) * direction.z < end.z * direction.z;
            }

            // Also ends the walk at once when the z range is empty.
            return current.z * direction.z < end.z * direction.z;
        }

        public override void Reset()
        {
            this.current = start;
            this.current.x -= direction.x;
        }
    }
}
