using System.Collections;
using System.Collections.Generic;
using System.Data;

/// <summary>
/// Fixed element-name lists that the validator's rules exempt or total, kept in the database's
/// reference_name table under the list's name.
/// </summary>
internal static class ReferenceData
{
    public static string[] SpecialNames
    {
        get { return Names("special").ToArray(); }
    }

    public static List<string> ExcludedNames
    {
        get { return Names("excluded"); }
    }

    public static ArrayList GetEnumeratedNames()
    {
        return new ArrayList(Names("enumerated"));
    }

    private static List<string> Names(string list)
    {
        List<string> names = new List<string>();
        foreach (DataRow row in new ColumnKinds().ReadTable("select element_key from reference_name where list_name = @p0", list).Rows)
        {
            names.Add(ValueConverter.ToText(row[0]));
        }
        return names;
    }
}
