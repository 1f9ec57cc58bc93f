/*
 * Formats a TimeSpan as compact text such as "1d 3h". It starts at the largest nonzero unit, keeps
 * at most terms units and shows negative spans as zero. All calls share one static builder.
 */
using System;
using System.Text;

public static class TimeFormatter
{
    private static StringBuilder sb = new StringBuilder();

	public static string GetString(TimeSpan time, int terms = 2)
	{
        if(time < TimeSpan.Zero)
        {
            time = TimeSpan.Zero;
        }

        // Days come from TotalDays, so spans longer than a month still show as days.
        int days = (int)Math.Floor(time.TotalDays);
        int hours = time.Hours;
        int minutes = time.Minutes;
        int seconds = time.Seconds;

        sb.Length = 0;

        if(days > 0)
        {
            // Each unit shown uses up one term. With terms 2, 1d 3h 5m gives "1d 3h", 0d 0h 5m 7s
            // gives "5m 7s", and a zero span gives "0s".
            if(terms-- > 0)
            {
                sb.Append(days);
                sb.Append("d ");
            }
        }

        if (days > 0 || hours > 0)
        {
            if (terms-- > 0)
            {
                sb.Append(hours);
                sb.Append("h ");
            }
        }

        if (days > 0 || hours > 0 || minutes > 0)
        {
            if (terms-- > 0)
            {
                sb.Append(minutes);
                sb.Append("m ");
            }
        }

        // Seconds only check that a term is left; they are the last unit, so the count is not
        // decreased.
        if(terms > 0)
        {
            sb.Append(seconds);
            sb.Append("s ");
        }

        if (sb.Length > 0)
        {
            // Drops the trailing space. With terms 0 nothing is appended and the result is empty.
            sb.Remove(sb.Length - 1, 1);
        }

        return sb.ToString();
	}
}
