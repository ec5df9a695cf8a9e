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

    public static string ToText(object value)
    {
        return IsNull(value) ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public static bool IsBlank(object value)
    {
        return ToText(value).Trim().Length == 0;
    }

    public static decimal ToDecimal(object value)
    {
        decimal result;
        // Non-string values such as int or double convert directly, and a value that overflows or
        // cannot convert gives 0. Strings and other objects are parsed as text with
        // NumberStyles.Float, so "1.5e3" gives 1500 but "1,234" gives 0, because that style allows
        // no thousands separators.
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
        return decimal.TryParse(ToText(value).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0m;
    }

    public static double ToDouble(object value)
    {
        return (double)ToDecimal(value);
    }

    public static int ToInt(object value)
    {
        // The value is truncated toward zero, so -2.7 gives -2. A value outside the int range
        // throws OverflowException on the cast.
        return (int)Math.Truncate(ToDecimal(value));
    }

    public static bool ToBool(object value)
    {
        bool result;
        if (value is bool)
        {
            return (bool)value;
        }
        // "True" and "false" parse in any letter case. Any other text is read as a number, so "2"
        // is true, while "0" and "yes" are false.
        return bool.TryParse(ToText(value).Trim(), out result) ? result : ToDecimal(value) != 0m;
    }

    public static DateTime ToDate(object value)
    {
        DateTime result;
        if (value is DateTime)
        {
            return (DateTime)value;
        }
        return DateTime.TryParse(ToText(value).Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.MinValue;
    }
}
