/// <summary>
/// Hands out the rule source.
/// </summary>
internal static class DataSourceFactory
{
    public static ReportDataSource Create(bool shared)
    {
        return new ReportDataSource();
    }
}
