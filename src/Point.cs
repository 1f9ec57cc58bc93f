using System;
using UnityEngine;

/// <summary>
/// A cell position or step on the grid. Direction indices run clockwise: 0 up, 1 right, 2 down,
/// 3 left, the order of the mask bits 0, 2, 4, 6 that Game.SetRoadMask sets.
/// </summary>
[Serializable]
public struct Point
{
    public int x;
    public int z;

    public Point(int x, int z)
    {
        this.x = x;
        this.z = z;
    }

    public static readonly Point up = new Point(0, 1);
    public static readonly Point right = new Point(1, 0);
    public static readonly Point down = new Point(0, -1);
    public static readonly Point left = new Point(-1, 0);
    public static readonly Point zero = new Point(0, 0);
    public static readonly Point one = new Point(1, 1);

    static readonly Point[] directions = { up, right, down, left };

    public static Point operator +(Point a, Point b) { return new Point(a.x + b.x, a.z + b.z); }
    public static Point operator -(Point a, Point b) { return new Point(a.x - b.x, a.z - b.z); }
    public static Point operator *(Point a, int s) { return new Point(a.x * s, a.z * s); }
    public static bool operator ==(Point a, Point b) { return a.x == b.x && a.z == b.z; }
    public static bool operator !=(Point a, Point b) { return !(a == b); }
    public static implicit operator Vector3(Point p) { return new Vector3(p.x, 0, p.z); }

    public override bool Equals(object obj) { return obj is Point && this == (Point)obj; }
    public override int GetHashCode() { return x * 397 ^ z; }

    public Point Sign { get { return new Point(Math.Sign(x), Math.Sign(z)); } }
    public int Sum { get { return x + z; } }
    public int Product { get { return x * z; } }

    /// <summary>
    /// Any index is wrapped, so Direction(5) is right and Direction(-1) is left.
    /// </summary>
    public static Point Direction(int index) { return directions[index & 3]; }

    /// <summary>
    /// The index of a unit step; zero gives 0.
    /// </summary>
    public int DirectionIndex { get { return x > 0 ? 1 : x < 0 ? 3 : z < 0 ? 2 : 0; } }

    /// <summary>
    /// The index of the step along this point's larger axis (z on a tie), for any point.
    /// </summary>
    public int SlowDirectionIndex { get { return (Math.Abs(x) > Math.Abs(z) ? new Point(x, 0) : new Point(0, z)).DirectionIndex; } }

    public int DirectionMask { get { return 1 << (2 * DirectionIndex); } }

    /// <summary>
    /// This direction turned n quarter turns clockwise.
    /// </summary>
    public Point OffsetDirection(int n) { return Direction(DirectionIndex + n); }

    /// <summary>
    /// Wraps a turn in quarter turns to -1 (left), 0 (ahead), 1 (right) or 2 (back).
    /// </summary>
    public static int NormalizeRotationIndex(int turn) { return ((turn + 1) & 3) - 1; }

    public static float Distance(Point a, Point b)
    {
        Point d = a - b;
        return Mathf.Sqrt(d.x * d.x + d.z * d.z);
    }

    public static Point Scale(Point a, Point b) { return new Point(a.x * b.x, a.z * b.z); }
}
