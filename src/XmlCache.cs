/// <summary>
/// The table set that XmlDocumentContext reads through.
/// </summary>
internal sealed class XmlCache : ColumnKinds
{
}
