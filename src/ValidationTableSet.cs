using System;
using System.Data;

/// <summary>
/// The validator's tables with the tests that steer its rules: which document type a structure
/// belongs to, and which facts the report's entity scope allows.
/// </summary>
internal class ValidationTableSet : ColumnKinds
{
    public bool IsPrimaryStructure(string structure)
    {
        return IsOfDocumentType(structure, 0);
    }

    public bool IsAlternateStructure(string structure)
    {
        return IsOfDocumentType(structure, 1);
    }

    /// <summary>
    /// A fact is allowed when element_scope lists its element or structure for the report's scope;
    /// outside the expected period context only rows marked any_period allow it.
    /// </summary>
    public bool IsAllowedInScope(string element, string structure, bool inPeriodContext)
    {
        DataTable rows = ReadTable("select count(*) from element_scope where (element_key = @p0 or structure_name = @p1) and entity_scope = @p2 and (@p3 = 1 or any_period = 1)", element, structure, Scope.ToString(), inPeriodContext ? 1 : 0);
        return ValueConverter.ToInt(rows.Rows[0][0]) > 0;
    }

    private bool IsOfDocumentType(string structure, int documentType)
    {
        foreach (DataRow row in GetStructures().Rows)
        {
            if (string.Equals(ValueConverter.ToText(row["structure_name"]), structure, StringComparison.OrdinalIgnoreCase) && ValueConverter.ToInt(row["document_type"]) == documentType)
            {
                return true;
            }
        }
        return false;
    }
}
