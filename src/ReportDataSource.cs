using System.Data;

/// <summary>
/// The validation rules kept in the database.
/// </summary>
internal sealed class ReportDataSource
{
    private readonly ColumnKinds database = new ColumnKinds();

    public DataTable GetRules(string description)
    {
        return database.ReadTable("select * from validation_rule where rule_description = @p0 order by rule_order", description);
    }
}
