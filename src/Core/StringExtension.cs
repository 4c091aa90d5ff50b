using System;

public static class StringExtension
{
    private static readonly string[] units = { "", "K", "M", "B", "T", "aa", "ab", "ac", "ad", "ae", "af" };

    /// <summary>
    /// Whole numbers below a thousand as they are; larger ones with two decimals and a unit per
    /// thousand (1.50K, 2.25M).
    /// </summary>
    public static string ToCurrency(this double value)
    {
        int unit = 0;
        while (Math.Abs(value) >= 1000 && unit < units.Length - 1)
        {
            value /= 1000;
            unit++;
        }
        return unit == 0 ? Math.Floor(value).ToString("0") : value.ToString("0.##") + units[unit];
    }

    /// <summary>
    /// Seconds as the largest two units: 1h 05m, 2m 30s, 45s.
    /// </summary>
    public static string TimeToString(this double seconds)
    {
        TimeSpan t = TimeSpan.FromSeconds(Math.Max(0, seconds));
        if (t.TotalHours >= 1)
        {
            return string.Format("{0}h {1:00}m", (int)t.TotalHours, t.Minutes);
        }
        if (t.TotalMinutes >= 1)
        {
            return string.Format("{0}m {1:00}s", t.Minutes, t.Seconds);
        }
        return string.Format("{0}s", t.Seconds);
    }
}
