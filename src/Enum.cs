/*
 * Caches, for each enum type T, its values in Enum.GetValues order, a comparer keyed on the
 * integer value and a lazily built value-to-index dictionary. IndexOf and ConvertTo map between
 * enums by position offset rather than by numeric value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class Enum<T> where T : struct, IConvertible
{
    /// <summary>
    /// Returns the cached array itself, so writing into it changes later results for every caller.
    /// </summary>
    public static T[] Values {
        get { return values; }
    }

    public static string[] Names {
        get { return Enum.GetNames(typeof(T)); }
    }

    public static int Count {
        get { return values.Length; }
    }

    // Used for faster index->value mapping
    private static readonly T[] values = Enum.GetValues(typeof(T)).Cast<T>().ToArray();

    /// <summary>
    /// Compares through ToInt32, so members that share an underlying number count as equal, and
    /// building the lookup for such an enum makes Dictionary.Add throw.
    /// </summary>
    private class EnumComparer<T2> : IEqualityComparer<T2>, IComparer<T2> where T2 : struct, IConvertible
    {
        public bool Equals(T2 x, T2 y)
        {
            return x.ToInt32(null) == y.ToInt32(null);
        }

        public int GetHashCode(T2 x)
        {
            return x.ToInt32(null);
        }

        public int Compare(T2 x, T2 y)
        {
            return x.ToInt32(null).CompareTo(y.ToInt32(null));
        }
    }

    public static IEqualityComparer<T> Comparer {
        get { return comparer ?? (comparer = new EnumComparer<T>()); }
    }

    private static IEqualityComparer<T> comparer;

    // Used for faster index conversion
    private static Dictionary<T, int> lookup;

    // Get value->index mapping
    public static int IndexOf(T value)
    {
        // Lazy initialize
        if (lookup == null)
        {
            // Configure lookup dictionary
            var length = Count;
            lookup = new Dictionary<T, int>(length, Comparer);

            // Populate lookup dictionary
            for (var index = 0; index < length; ++index)
            {
                lookup.Add(values[index], index);
            }
        }

        // Throws KeyNotFoundException for a value that is not a defined member.
        return lookup[value];
    }

    // Get shifted value from another enum
    public static TTo ConvertTo<TTo>(T value, T first, TTo toFirst) where TTo : struct, IConvertible
    {
        // Get indices
        var index = IndexOf(value);
        var firstIndex = IndexOf(first);
        var toFirstIndex = Enum<TTo>.IndexOf(toFirst);

        // Return shifted enum from index
        return Enum<TTo>.Values[index - firstIndex + toFirstIndex];
    }
}
