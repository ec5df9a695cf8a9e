using System;
using System.Xml;

internal sealed partial class ValidationResult : DocumentBase
{

    private string _name = string.Empty;
    private string _path = string.Empty;
    private ReportDataSource _dataSource = DataSourceFactory.Create(true);

    public ValidationResult(string instancePath, string entryPath, DateTime start, DateTime end, ConfigurationOptions option)
        : base(instancePath, entryPath, start, end, option)
    {
        tables = new NamespaceTable();
        // The manager is built on Instance's name table, so it must be created after the base
        // constructor has run.
        lookupNamespaces = new XmlNamespaceManager(Instance.NameTable);

        // The "xbrli" and "link" prefixes map to the XBRL 2003 instance and linkbase namespaces,
        // so XPath queries through this manager can use them.
        lookupNamespaces.AddNamespace("xbrli", "http://www.xbrl.org/2003/instance");
        lookupNamespaces.AddNamespace("link", "http://www.xbrl.org/2003/linkbase");
    }

}
