/// <summary>
/// The period of an XBRL context: a single date or a span of dates.
/// </summary>
internal enum PeriodKind
{
    Instant,
    Duration
}
