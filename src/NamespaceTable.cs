/// <summary>
/// The table set that ValidationResult reads through.
/// </summary>
internal sealed class NamespaceTable : ColumnKinds
{
}
