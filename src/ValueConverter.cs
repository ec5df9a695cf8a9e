using System;
using System.Globalization;

/// <summary>
/// Reads text, numbers, flags and dates from any cell or node value. Null, DBNull and text that
/// does not parse give the empty string, 0, false or DateTime.MinValue.
/// </summary>
internal static class ValueConverter
{
    public static bool IsNull(object value)
    {
        return value == null || value is DBNull;
    }

    public static string bew(object value)
    {
        return IsNull(value) ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public static string ToText(object value)
    {
        return bew(value);
    }

    public static bool beo(object value)
    {
        return bew(value).Trim().Length == 0;
    }

    public static bool IsBlank(object value)
    {
        return beo(value);
    }

    public static decimal beq(object value)
    {
        decimal result;
        if (value is IConvertible && !(value is string) && !IsNull(value))
        {
            try
            {
                return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return 0m;
            }
        }
        return decimal.TryParse(bew(value).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0m;
    }

    public static decimal ToDecimal(object value)
    {
        return beq(value);
    }

    public static double ber(object value)
    {
        return (double)beq(value);
    }

    public static int bet(object value)
    {
        return (int)Math.Truncate(beq(value));
    }

    public static int ToInt(object value)
    {
        return bet(value);
    }

    public static bool bep(object value)
    {
        bool result;
        if (value is bool)
        {
            return (bool)value;
        }
        return bool.TryParse(bew(value).Trim(), out result) ? result : beq(value) != 0m;
    }

    public static DateTime bfc(object value)
    {
        DateTime result;
        if (value is DateTime)
        {
            return (DateTime)value;
        }
        return DateTime.TryParse(bew(value).Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.MinValue;
    }

    public static DateTime ToDate(object value)
    {
        return bfc(value);
    }
}
