using System;
using System.Xml;

internal sealed partial class ValidationResult : DocumentBase
{

    private string _name = string.Empty;
    private string _path = string.Empty;
    private ReportDataSource _schema = DataSourceFactory.clc(true);

    public ValidationResult(string path, string str, DateTime time, DateTime end, ConfigurationOptions val)
        : base(path, str, time, end, val)
    {
        aqq = new NamespaceTable();
        // The manager is built on ard's name table, so it must be created after the base
        // constructor has run.
        are = new XmlNamespaceManager(ard.NameTable);

        // The "xbrli" and "link" prefixes map to the XBRL 2003 instance and linkbase namespaces,
        // so XPath queries through this manager can use them.
        are.AddNamespace("xbrli", "http://www.xbrl.org/2003/instance");
        are.AddNamespace("link", "http://www.xbrl.org/2003/linkbase");
    }

}
