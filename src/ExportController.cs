using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Telerik.WinControls.UI;

/// <summary>
/// The instance editor, the program's main window. It lists the facts of an instance or the rows
/// of a report, opens the fact review panel and the column trees, and keeps the report's data
/// that the column trees edit.
/// </summary>
public sealed class ExportController : RadForm
{
    private readonly ConfigurationOptions option;
    private readonly ColumnKinds database = new ColumnKinds();
    private readonly DataGridView itemGrid = new DataGridView();
    private readonly DataView items = new DataView();
    private bool filterOn;

    // The report details and the names the review's export uses.
    public DataTable ReportDetails = new DataTable();
    public string ExportFolder = string.Empty;
    public string ReportName = string.Empty;
    public EntityScope ReportScope = EntityScope.Consolidated;

    // The report's data that the column trees and the grid edit.
    public DataTable ReportRows = new DataTable();
    public DataTable ColumnLayouts = new DataTable();
    public DataTable SettingsTable = new DataTable();
    public DataTable TupleValues = new DataTable();
    public DataTable CloneValues = new DataTable();
    public RadDropDownList ScaleList = new RadDropDownList();
    public string OwnerId = string.Empty;
    public bool HasChanges;
    public int ReportId;
    public string SignDirection = string.Empty;
    public int Mode;

    public ExportController(ConfigurationOptions _option)
    {
        option = _option;
        itemGrid.Dock = DockStyle.Fill;
        itemGrid.ReadOnly = true;
        itemGrid.AllowUserToAddRows = false;
        itemGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        itemGrid.DataSource = items;
        ScaleList.Dock = DockStyle.Top;
        ScaleList.Visible = false;
        Controls.Add(itemGrid);
        Controls.Add(ScaleList);
        ClientSize = new System.Drawing.Size(900, 600);
        Text = "Instance Editor";
    }

    /// <summary>
    /// Reads every fact of the instance into the table the review panel shows and lists it. The
    /// value link, the XPath and the instance's path stand at ItemArray 1, 3 and 11.
    /// </summary>
    internal DataTable LoadInstance(string path)
    {
        path = Path.GetFullPath(path);
        XmlDocument document = new XmlDocument();
        document.Load(path);
        XmlNamespaceManager names = new XmlNamespaceManager(document.NameTable);
        names.AddNamespace("xbrli", "http://www.xbrl.org/2003/instance");
        DataTable facts = new DataTable("Facts");
        facts.Columns.Add("Row_Num", typeof(int));
        foreach (string column in new string[] { "ValueLink", "Label", "XPath", "Value", "ElementName", "_Unit_ID", "Period", "_RootNode", "_StatementShortName", "_ConceptRelation_ID", "InstancePath", "FinanceReport" })
        {
            facts.Columns.Add(column);
        }
        foreach (XmlElement fact in document.SelectNodes("//*[@contextRef]"))
        {
            string xpath = XPathOf(fact);
            string link = new Uri(path).AbsoluteUri + "#" + (fact.GetAttribute("id") != string.Empty ? fact.GetAttribute("id") : "xpointer(" + xpath + ")");
            // A fact whose context is not in the instance is listed with no period.
            XmlNode context = document.SelectSingleNode("//xbrli:context[@id='" + fact.GetAttribute("contextRef").Replace("'", string.Empty) + "']/xbrli:period", names);
            string period = context == null ? string.Empty : string.Join(" to ", context.SelectNodes("*").Cast<XmlNode>().Select(date => date.InnerText.Trim()));
            facts.Rows.Add(facts.Rows.Count + 1, link, fact.LocalName, xpath, fact.InnerText.Trim(), fact.Name, fact.GetAttribute("unitRef"), period, string.Empty, string.Empty, string.Empty, path, string.Empty);
        }
        ExportFolder = Path.GetDirectoryName(path);
        ReportName = Path.GetFileNameWithoutExtension(path);
        XmlNode identifier = document.SelectSingleNode("//xbrli:identifier", names);
        ReportDetails = new DataTable("Report");
        ReportDetails.Columns.Add("report_name");
        ReportDetails.Columns.Add("entity_identifier");
        ReportDetails.Columns.Add("instance_path");
        ReportDetails.Rows.Add(ReportName, identifier == null ? string.Empty : identifier.InnerText.Trim(), path);
        List(facts, "Instance Editor - " + ReportName);
        return facts;
    }

    /// <summary>
    /// Opens the fact review panel on the facts, with this editor behind it.
    /// </summary>
    internal ExportPreviewForm OpenReview(DataTable facts)
    {
        ExportPreviewForm panel = new ExportPreviewForm(facts, true, this, option);
        panel.Show(this);
        return panel;
    }

    /// <summary>
    /// Reads the report, its rows, stored layouts, settings, value lists and scale factors.
    /// </summary>
    internal void LoadReport(int reportId)
    {
        DataTable report = database.ReadTable("select * from report where report_id = @p0", reportId);
        if (report.Rows.Count == 0)
        {
            throw new ArgumentException("Report " + reportId + " is not in the database.");
        }
        ReportId = reportId;
        ReportName = ValueConverter.ToText(report.Rows[0]["report_name"]);
        ReportScope = ValueConverter.ToText(report.Rows[0]["entity_scope"]) == EntityScope.Standalone.ToString() ? EntityScope.Standalone : EntityScope.Consolidated;
        OwnerId = ValueConverter.ToText(report.Rows[0]["owner_id"]);
        SignDirection = ValueConverter.ToText(report.Rows[0]["sign_direction"]);
        Mode = ValueConverter.ToInt(report.Rows[0]["mode"]);
        ReportDetails = report;
        ReportRows = database.ReadTable("select * from report_row where report_id = @p0", reportId);
        // The editor lists the rows, and the column form's grid binds their clone as DataMember "main".
        ReportRows.TableName = "main";
        ColumnLayouts = database.ReadTable("select * from column_layout where owner_id = @p0", OwnerId);
        SettingsTable = database.ReadTable("select * from report_setting where report_id = @p0", reportId);
        TupleValues = database.ReadTable("select tuple_value from tuple_value where report_id = @p0", reportId);
        CloneValues = database.ReadTable("select clone_value from clone_value where report_id = @p0", reportId);
        foreach (DataRow factor in database.ReadTable("select factor from scale_factor order by factor").Rows)
        {
            ScaleList.Items.Add(new RadListDataItem(ValueConverter.ToText(factor[0]), factor[0]));
        }
        if (ScaleList.Items.Count > 0)
        {
            ScaleList.SelectedIndex = 0;
        }
        ScaleList.Visible = true;
        List(ReportRows, "Instance Editor - " + ReportName);
    }

    /// <summary>
    /// Opens the column trees of a page over the report's rows, with this editor as their store.
    /// The stored layout is written back when the form closes after a change.
    /// </summary>
    internal ColumnTreeForm OpenColumns(string pageName, string rootPageName, string languageCode, string altLanguageCode, string projectKey)
    {
        ColumnTreeForm form = new ColumnTreeForm(this, pageName, rootPageName, languageCode, altLanguageCode, projectKey);
        form.FormClosed += delegate(object sender, FormClosedEventArgs e)
        {
            if (HasChanges)
            {
                SaveLayout();
            }
        };
        form.Show(this);
        return form;
    }

    internal void SaveLayout()
    {
        database.Execute("delete from column_layout where owner_id = @p0", OwnerId);
        string[] columns = ColumnLayouts.Columns.Cast<DataColumn>().Select(column => column.ColumnName).ToArray();
        string insert = "insert into column_layout (" + string.Join(", ", columns) + ") values (" + string.Join(", ", columns.Select((column, i) => "@p" + i)) + ")";
        foreach (DataRow row in ColumnLayouts.Rows)
        {
            if (row.RowState == DataRowState.Deleted)
            {
                continue;
            }
            database.Execute(insert, row.ItemArray);
        }
        HasChanges = false;
    }

    /// <summary>
    /// Takes the review panel back: it is hidden and the editor comes forward.
    /// </summary>
    public void TakeBackReview(ExportPreviewForm panel)
    {
        panel.Hide();
        BringForward();
    }

    public void GoToFact(ConfigurationOptions _option, string value, string elementName)
    {
        SelectItem(item => ValueConverter.ToText(item["ElementName"]) == elementName && ValueConverter.ToText(item["Value"]) == value);
    }

    public void GoToFact(ConfigurationOptions _option, string rowNumber, string value, string elementName)
    {
        SelectItem(item => ValueConverter.ToText(item["Row_Num"]) == rowNumber);
    }

    public void GoToFact(ConfigurationOptions _option, string financeReport, string statement, string label, string rowNumber, string elementName, string value, string detail)
    {
        SelectItem(item => ValueConverter.ToText(item["Row_Num"]) == rowNumber);
    }

    /// <summary>
    /// The review was saved and closed: the editor comes forward.
    /// </summary>
    public void ReviewSaved()
    {
        BringForward();
    }

    /// <summary>
    /// Switches the editor's filter: on, it lists only the facts of the selected fact's period.
    /// </summary>
    public void ToggleFilter(ConfigurationOptions _option)
    {
        DataRowView current = itemGrid.CurrentRow == null ? null : itemGrid.CurrentRow.DataBoundItem as DataRowView;
        filterOn = !filterOn && current != null;
        items.RowFilter = filterOn ? "Period = '" + ValueConverter.ToText(current["Period"]).Replace("'", "''") + "'" : string.Empty;
    }

    /// <summary>
    /// Opens a report row in the editor.
    /// </summary>
    public void OpenItem(int fgId)
    {
        SelectItem(item => ValueConverter.ToInt(item["fg_id"]) == fgId);
    }

    private void List(DataTable table, string title)
    {
        items.Table = table;
        Text = title;
    }

    private void SelectItem(Predicate<DataRowView> match)
    {
        foreach (DataGridViewRow row in itemGrid.Rows)
        {
            DataRowView item = row.DataBoundItem as DataRowView;
            if (item != null && match(item))
            {
                itemGrid.CurrentCell = row.Cells.Cast<DataGridViewCell>().First(cell => cell.Visible);
                break;
            }
        }
        BringForward();
    }

    private void BringForward()
    {
        WindowState = FormWindowState.Normal;
        Show();
        Activate();
    }

    private static string XPathOf(XmlElement element)
    {
        string path = string.Empty;
        for (XmlNode node = element; node is XmlElement; node = node.ParentNode)
        {
            int position = 1;
            for (XmlNode sibling = node.PreviousSibling; sibling != null; sibling = sibling.PreviousSibling)
            {
                if (sibling.Name == node.Name)
                {
                    position++;
                }
            }
            path = "/" + node.Name + "[" + position + "]" + path;
        }
        return path;
    }
}
