/*
 * Drives the review panel of an export editor end to end. Each test loads a three-fact instance
 * into a shown editor, opens the panel over the facts table, and then checks what the panel does
 * back to the editor. The actions checked are double-clicks, the label cell's buttons, and the
 * Filter, Close and Save buttons. Double-clicks go through the grid host's protected handler by
 * reflection. The editor's selection is read from its single DataGridView.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Xunit;

public class ReviewPanelTests
{
    /// <summary>
    /// Built with the Review options. xUnit makes a new class instance for each test, so each test
    /// starts from its own editor and its own temporary file.
    /// </summary>
    private readonly ExportController editor = new ExportController(ConfigurationOptions.Review);
    private readonly DataTable facts;
    /// <summary>
    /// Of the three facts, only Revenue has an id, which its value link uses. Borrowings points to
    /// a context 'Gone' that PeriodContexts does not define.
    /// </summary>
    private readonly string instance = ValidationTests.WriteInstance(ValidationTests.PeriodContexts,
        "<in:Revenue id='f1' contextRef='FY' unitRef='INR' decimals='0'>150000</in:Revenue><in:Cash contextRef='AsOf' unitRef='INR' decimals='0'>42000</in:Cash><in:Borrowings contextRef='Gone' unitRef='INR' decimals='0'>1000</in:Borrowings>");

    public ReviewPanelTests()
    {
        // Loading comes before any panel opens, because OpenPanel compares tables against this one
        // by reference.
        facts = editor.LoadInstance(instance);
        editor.Show();
    }

    // Opens the panel as the review start does, once the editor shows.
    private RadGridView OpenPanel(DataTable table, out ExportPreviewForm panel)
    {
        // Only the editor's own table goes through OpenReview. A changed copy, such as one without
        // Row_Num, is opened directly on a new form tied to the same editor, which is how the
        // tests vary the columns.
        panel = table == facts ? editor.OpenReview(facts) : new ExportPreviewForm(table, true, editor, ConfigurationOptions.Review);
        panel.Show();
        // Pumps pending messages so the shown panel lays out and binds its grid before the grid is
        // searched for.
        Application.DoEvents();
        return (RadGridView)panel.Controls.Find("DListGrid", true)[0];
    }

    private static void DoubleClick(RadGridView grid, int row, int column)
    {
        // Calls the protected OnCellDoubleClick on the grid's host by reflection.
        // DataGridViewCellEventArgs takes the column first, so DoubleClick(grid, 2, 1) means row
        // 2, column 1.
        typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid.Host, new object[] { new DataGridViewCellEventArgs(column, row) });
    }

    private string SelectedInEditor(string column)
    {
        DataGridView list = editor.Controls.OfType<DataGridView>().Single();
        return list.CurrentRow == null ? null : ValueConverter.ToText(((DataRowView)list.CurrentRow.DataBoundItem)[column]);
    }

    [Fact]
    public void DoubleClickingAFactInTheReviewSelectsItInTheEditor()
    {
        ExportPreviewForm panel;
        RadGridView grid = OpenPanel(facts, out panel);

        // Rows are shown by period: the fact whose context is missing comes first.
        Assert.Equal(new[] { "Borrowings", "Revenue", "Cash" }, grid.Rows.Select(row => ValueConverter.ToText(row.Cells["Label"].Value)).ToArray());
        // Grid row 2 is Cash, the second fact in the instance, so the editor should land on
        // Row_Num 2.
        DoubleClick(grid, 2, 1);

        Assert.Equal("2", SelectedInEditor("Row_Num"));
    }

    [Fact]
    public void DoubleClickNavigationFollowsTheTablesColumns()
    {
        ExportPreviewForm panel;
        RadGridView grid = OpenPanel(facts, out panel);
        // Selects Revenue, Row_Num 1, so the check below shows that the later fifth-column
        // double-click left the selection unchanged.
        DoubleClick(grid, 1, 1);
        // The fifth column never navigates.
        DoubleClick(grid, 2, 4);
        Assert.Equal("1", SelectedInEditor("Row_Num"));

        // Without Row_Num the fact is found by its element and value.
        DataTable results = facts.Copy();
        // The copy is not the editor's table, so OpenPanel builds a new form for it, and grid row
        // 2 is still Cash.
        results.Columns.Remove("Row_Num");
        RadGridView resultGrid = OpenPanel(results, out panel);
        DoubleClick(resultGrid, 2, 1);
        Assert.Equal("in:Cash", SelectedInEditor("ElementName"));
    }

    [Fact]
    public void TheLabelCellsButtonsCopyTheValueLinkAndTheXPath()
    {
        ExportPreviewForm panel;
        RadGridView grid = OpenPanel(facts, out panel);
        GridViewRowInfo revenue = grid.Rows[1];
        // Revenue is grid row 1 because rows are ordered by period, with Borrowings first.
        GridDataCellElement label = revenue.CellElement(grid.Columns["Label"]);

        Assert.Equal(2, label.Children.Count);
        label.Children[0].RaiseClick();
        // The first button copies the instance file's URI with the fact's id f1 as the fragment.
        Assert.Equal(new Uri(instance).AbsoluteUri + "#f1", Clipboard.GetText());
        label.Children[1].RaiseClick();
        Assert.Equal("/xbrli:xbrl[1]/in:Revenue[1]", Clipboard.GetText());
        Assert.Equal("Revenue", grid.AskToolTip(label));

        // A fact with no value link gets the XPath link alone.
        DataTable unlinked = facts.Copy();
        // This table row is Revenue, Row_Num 1, which is why it is found again below by Row_Num
        // rather than by grid position.
        unlinked.Rows[0]["ValueLink"] = string.Empty;
        RadGridView unlinkedGrid = OpenPanel(unlinked, out panel);
        GridDataCellElement xpathOnly = unlinkedGrid.Rows.Single(row => ValueConverter.ToText(row.Cells["Row_Num"].Value) == "1").CellElement(unlinkedGrid.Columns["Label"]);
        Assert.Equal("Copy XPath", xpathOnly.Children.Cast<RadButtonElement>().Single().Text);
    }

    [Fact]
    public void FilterCloseAndSaveReportToTheEditor()
    {
        ExportPreviewForm panel;
        RadGridView grid = OpenPanel(facts, out panel);
        DoubleClick(grid, 2, 1);
        ((Button)panel.Controls.Find("btnFilter", true)[0]).PerformClick();
        Assert.Equal(new[] { "Cash" }, editor.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().Select(row => ValueConverter.ToText(((DataRowView)row.DataBoundItem)["Label"])).ToArray());

        // Minimizing first lets the test show that Close puts the editor back to Normal.
        editor.WindowState = FormWindowState.Minimized;
        ((Button)panel.Controls.Find("btnClose", true)[0]).PerformClick();
        Assert.False(panel.Visible);
        Assert.Equal(FormWindowState.Normal, editor.WindowState);

        // Close only hid the previous panel, so a fresh one is opened for Save, which disposes it.
        OpenPanel(facts, out panel);
        editor.WindowState = FormWindowState.Minimized;
        ((Button)panel.Controls.Find("btnSave", true)[0]).PerformClick();
        Assert.True(panel.IsDisposed);
        Assert.Equal(FormWindowState.Normal, editor.WindowState);
    }
}
