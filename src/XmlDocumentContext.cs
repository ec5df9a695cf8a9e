/*
 * Wraps an XBRL instance document: the base constructor takes the paths, period bounds and
 * options, then this constructor adds a cache and registers the xbrli, xsi and link prefixes for
 * namespace lookups.
 */
using System;
using System.Windows.Forms;
using System.IO;

internal sealed partial class XmlDocumentContext : DocumentBase
{
    /// <summary>
    /// These string fields start empty rather than null.
    /// </summary>
    private string owner = string.Empty;
    private string cik = string.Empty;
    private string contextDateE = string.Empty;
    private string contextID = string.Empty;
    private string contextIDPrior = string.Empty;
    private string Year = string.Empty;
    private ReportDataSource dataSource = DataSourceFactory.Create(true);

    public XmlDocumentContext(string instancePath, string entryPath, DateTime startPeriod, DateTime endPeriod, ConfigurationOptions option)
        : base(instancePath, entryPath, startPeriod, endPeriod, option)
    {
        tables = new XmlCache();
        // Built on the instance's name table, which can be used here because the base constructor
        // has already run.
        lookupNamespaces = new System.Xml.XmlNamespaceManager(Instance.NameTable);
        lookupNamespaces.AddNamespace("xbrli", "http://www.xbrl.org/2003/instance");
        lookupNamespaces.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
        lookupNamespaces.AddNamespace("link", "http://www.xbrl.org/2003/linkbase");
    }
}
