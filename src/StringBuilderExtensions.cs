/*
 * Appends integers to a StringBuilder one digit at a time, without making a string from the
 * number, with optional left padding. The int overload writes a minus sign and then formats the
 * magnitude through the uint overload.
 */
using System;
using System.Text;

public static class StringBuilderExtensions
{
    private const char defaultPadChar = '0';
    private const uint defaultBaseVal = 10u;

    /// <summary>
    /// The size is 6 + 10 = 16, one symbol per digit, so baseVal must be between 2 and 16.
    /// </summary>
    private static readonly char[] digits = new char['F' - 'A' + 1 + '9' - '0' + 1]
    {
        '0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
        'A', 'B', 'C', 'D', 'E', 'F'
    };

    public static StringBuilder Concat(this StringBuilder sb, uint uintVal, int padAmount = 0,
        char padChar = defaultPadChar, uint baseVal = defaultBaseVal)
    {
        // Counts digits first: 0 has 1 digit, and 255 in base 16 has 2.
        var len = 0;
        uint val = uintVal;
        do
        {
            val /= baseVal;
            ++len;
        } while (val > 0u);

        // Appends max(padAmount, len) pad characters, then overwrites the last len from the right.
        // Example: 42 with padAmount 5 becomes "00042".
        sb.Append(padChar, Math.Max(padAmount, len));

        int sbIdx = sb.Length;
        for (; len > 0; --len)
        {
            --sbIdx;
            sb[sbIdx] = digits[uintVal % baseVal];
            uintVal /= baseVal;
        }

        return sb;
    }

    public static StringBuilder Concat(this StringBuilder sb, int intVal, int padAmount = 0,
        char padChar = defaultPadChar, uint baseVal = defaultBaseVal)
    {
        if (intVal < 0)
        {
            sb.Append('-');
            unchecked
            {
                // Computed this way to avoid overflowing negation: for int.MinValue, -1 - intVal
                // is 2147483647, adding 1 wraps to int.MinValue, and the cast gives 2147483648.
                // The padding width does not count the minus sign.
                var absVal = (uint) ((-1 - intVal) + 1);
                sb.Concat(absVal, padAmount, padChar, baseVal);
            }
        }
        else
        {
            sb.Concat((uint) intVal, padAmount, padChar, baseVal);
        }

        return sb;
    }
}
