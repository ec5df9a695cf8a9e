/// <summary>
/// Whether a report covers the group (consolidated) or the company alone (standalone).
/// </summary>
public enum EntityScope
{
    Consolidated,
    Standalone
}
