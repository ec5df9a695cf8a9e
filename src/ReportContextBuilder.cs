using System;

/// <summary>
/// One XBRL context: its id, the kind of its period and, for an instant, its date.
/// </summary>
internal sealed class ReportContextBuilder
{
    private string id = string.Empty;
    private PeriodKind kind = PeriodKind.Duration;
    private DateTime instant = DateTime.MinValue;

    public string GetId()
    {
        return id;
    }

    public void SetId(string contextId)
    {
        id = contextId;
    }

    public void SetPeriodKind(PeriodKind periodKind)
    {
        kind = periodKind;
    }

    public void SetInstant(DateTime date)
    {
        instant = date;
    }
}
