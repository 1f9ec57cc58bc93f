/*
 * Wraps an int as a bit mask with a population count, a uniformly random set-bit index, and bit
 * tests. SetBit returns a new int rather than changing the mask, and int converts in explicitly
 * and out implicitly.
 */
using System;
using UnityEngine;

public struct Mask
{
    private int value;

    public Mask(int value) { this.value = value; }

    public int BitCount
    {
        get
        {
            int value = this.value;
            // Parallel bit count: pairs, then nibbles, are summed, and the multiply gathers the
            // byte sums into the top byte. 0b1011 gives 3.
            value -= (value >> 1) & 0x55555555;
            value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
            return (((value + (value >> 4)) & 0x0f0f0f0f) * 0x01010101) >> 24;
        }
    }

    public int RandomIndex
    {
        get
        {
            // For 0b1010 the pick is 0 or 1, giving index 1 or 3. An empty mask finds no bit and
            // returns 0.
            int bitCount = this.BitCount, pick = UnityEngine.Random.Range(0, bitCount);
            for (int i = 0; i < 32; ++i)
            {
                if (this.HasBit(i))
                {
                    if (--pick < 0)
                        return i;
                }
            }
            return 0;
        }
    }

    public bool HasBit(int index) { return (value & (1 << index)) != 0; }
    public int SetBit(int index) { return value | (1 << index); }

    public bool HasAnyBits(int mask) { return (value & mask) != 0; }
    public bool HasAllBits(int mask) { return (value & mask) == mask; }

    /// <summary>
    /// Bits(3) is 0b111.
    /// </summary>
    public static Mask Bits(int amount) { return (Mask)((1 << amount) - 1); }

    public static explicit operator Mask(int i) { return new Mask(i); }
    public static implicit operator int(Mask m) { return m.value; }

    public override string ToString() { return Convert.ToString(value, 2); }
}
