using System;
using System.Data;
using System.Linq;
using System.Reflection;
using Telerik.WinControls.UI;
using Xunit;

// Windows Forms under Mono fails (the test host may crash) when forms are made on several threads
// at once, so the test classes, which open forms, run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The column trees and the grid editing of ColumnTreeForm, opened as the start opens it, and the
/// rules they rest on. With the hidden-string stand-in, BuildRelatedData stops at its root-row
/// lookup (a filter made of tokens), so the form opens with no trees built and no rows bound;
/// where a test needs rows it hands the form what that step makes.
/// </summary>
public class ColumnTreeTests
{
    private const string Column = "Years~2024";
    private readonly ColumnKinds database = new ColumnKinds();

    // Report 1 of project P: a root row with an amount, a date, a clone tuple and a tag tuple
    // under it, and ahead of them a clone row under another parent and a minus row of another
    // tuple; the page "Sheet" with one level.
    private ExportController Start()
    {
        foreach (string table in new string[] { "report", "report_row", "page", "column_layout", "comet", "cell_value", "report_setting", "tuple_value", "clone_value", "scale_factor" })
        {
            database.Execute("delete from " + table);
        }
        database.Execute("insert into report values (1, 'Report', 'Consolidated', 'owner', 'Debit', 0)");
        database.Execute("insert into report_setting values (1, 'iconic')");
        database.Execute("insert into scale_factor values (1), (1000)");
        database.Execute("insert into page values (1, null, 'Sheet', 'Balance sheet', null, 1, 0), (2, 1, 'Years', 'Year', 'Years', 1, 0)");
        database.Execute("insert into column_layout values ('l1', 'owner', 'Sheet', 1, 'en', 'P', null, @p0, null, 0)", Column);
        object[][] rows =
        {
            new object[] { 1, null, null, null, "NUMBER" }, new object[] { 2, 1, null, null, "AMOUNT" }, new object[] { 3, 1, null, null, "DATE" },
            new object[] { 8, 2, "-904", "clone", "NUMBER" }, new object[] { 9, 1, "-905", "minus", "NUMBER" },
            new object[] { 10, 1, "-904", "plus", "NUMBER" }, new object[] { 11, 1, "-904", "minus", "NUMBER" }, new object[] { 12, 1, "-904", "clone", "NUMBER" },
            new object[] { 30, 1, "-700", "tag", "TAG" }, new object[] { 31, 1, "-700", "tag_direction", "TAG" }, new object[] { 32, 1, "-700", "tag_address_company", "TAG" }
        };
        foreach (object[] row in rows)
        {
            database.Execute("insert into report_row values (1, @p0, @p1, @p2, @p3, @p4, 'c', @p0, 0, 'concept', 'label', null, null, @p5, null, 'Sheet', 'en')", row[0], row[1], "Row " + row[0], row[2], row[3], row[4]);
        }
        ExportController editor = new ExportController(ConfigurationOptions.Columns);
        editor.LoadReport(1);
        return editor;
    }

    // What BuildRelatedData and ConfigureGrid make: the report's rows as the "main" table keyed by
    // fg_id, bound to the grid, with one data column.
    private static ColumnTreeForm BindRows(ExportController editor, ColumnTreeForm form)
    {
        form.ClonedTable = editor.ReportRows.Copy();
        form.ClonedTable.PrimaryKey = new DataColumn[] { form.ClonedTable.Columns["fg_id"] };
        form.ClonedTable.Columns.Add(Column);
        form.dataSet = new DataSet();
        form.dataSet.Tables.Add(form.ClonedTable);
        typeof(ColumnTreeForm).GetMethod("ConfigureGrid", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
        form.DataGrid.Columns.Add(Column, "2024", Column);
        return form;
    }

    private static GridViewRowInfo Row(ColumnTreeForm form, int fgId)
    {
        return form.DataGrid.Rows.First(row => Convert.ToInt32(((DataRowView)row.DataBoundItem)["fg_id"]) == fgId);
    }

    private string Stored(int fgId, string project)
    {
        DataTable stored = database.ReadTable("select cell_value from cell_value where report_id = 1 and fg_id = @p0 and project_key = @p1", fgId, project);
        return stored.Rows.Count == 0 ? null : ValueConverter.ToText(stored.Rows[0][0]);
    }

    [Fact]
    public void ALevelTreeOpensBelowItsDropDownAndTakesNewUniquelyNamedNodes()
    {
        ExportController editor = Start();
        ColumnTreeForm form = editor.OpenColumns("Sheet", "Sheet", "en", "en", "P");
        RadTreeView tree = form.levelTrees[2];
        form.levelDropDowns[2].Visible = true;
        form.levelTrees[1].Visible = true;
        form.levelDropDowns[2].DropDownListElement.Popup.Open();
        Assert.True(tree.Visible);
        Assert.False(form.levelTrees[1].Visible);
        Assert.Equal(form.levelDropDowns[2].Left, tree.Left);
        Assert.Equal(form.levelDropDowns[2].Top + 20, tree.Top);
        Assert.Equal(form.levelDropDowns[2].Width, tree.Width);

        // A free-form level shows its add button; a new node's name is unique at any depth and in
        // any case, and the drop-down shows it.
        RadTreeNode other = new RadTreeNode("Other") { Name = "Other", Tag = true };
        tree.Nodes.Add(other);
        other.Nodes.Add(new RadTreeNode("COLUMN1 ") { Name = "x" });
        form.levelPanels[2].Visible = true;
        form.levelButtons[2].PerformClick();
        Assert.Equal("Column2", tree.Nodes[1].Name);
        Assert.Equal("Column2", form.levelDropDowns[2].Text);

        // Only a node whose Tag is true can be picked.
        other.Nodes[0].Selected = true;
        Assert.Null(tree.SelectedNode);
        other.Selected = true;
        Assert.Equal("Other", form.levelDropDowns[2].Text);
        form.Close();
        editor.Dispose();
    }

    [Fact]
    public void AnEditedCellIsRewrittenByItsKindStoredAndTakenBackIntoTheTable()
    {
        ExportController editor = Start();
        editor.ScaleList.SelectedIndex = 1;
        ColumnTreeForm form = BindRows(editor, editor.OpenColumns("Sheet", "Sheet", "en", "en", "P"));
        System.Windows.Forms.DataGridView host = form.DataGrid.Host;
        // The user edits a cell as the grid offers it: the editor that the row's kind asks for.
        Func<int, string, object> edit = (fgId, text) =>
        {
            host.CurrentCell = host.Rows[form.DataGrid.Rows.IndexOf(Row(form, fgId))].Cells[form.DataGrid.Columns[Column].Index];
            host.BeginEdit(false);
            object used = form.DataGrid.ActiveEditor;
            host.EditingControl.Text = text;
            host.EndEdit();
            return used;
        };

        // An amount is scaled once by the chosen factor, a date is kept as yyyy-MM-dd.
        Assert.IsType<GridSpinEditor>(edit(2, "5"));
        Assert.IsType<RadDateTimeEditor>(edit(3, "2024-03-05 10:30"));
        Assert.Equal("5000", Stored(2, "P"));
        Assert.Equal("5000", form.ClonedTable.Rows.Find(2)[Column]);
        Assert.Equal("2024-03-05", Stored(3, "P"));
        Assert.Equal("2024-03-05", form.ClonedTable.Rows.Find(3)[Column]);
        form.Close();
        editor.Dispose();
    }

    [Fact]
    public void EachColumnKindTakesOneEditingPath()
    {
        string[] kinds = { "AMOUNT", "COUNT", "FLAG", "YESNO", "DATE", "NUMBER", "LOCKED", "PLUSMINUS", "TAG", "CLONE", "other", "" };
        Func<Func<string, bool>, string> which = test => string.Join(",", kinds.Where(test));
        Assert.Equal("AMOUNT,COUNT,FLAG,YESNO,DATE,NUMBER", which(ColumnKinds.IsStandardKind));
        Assert.Equal("AMOUNT,COUNT,FLAG", which(ColumnKinds.IsNumericKind));
        Assert.Equal("AMOUNT", which(ColumnKinds.IsAmountKind));
        Assert.Equal("COUNT", which(ColumnKinds.IsCountKind));
        Assert.Equal("YESNO", which(ColumnKinds.IsYesNoKind));
        Assert.Equal("DATE", which(ColumnKinds.IsDateKind));
        Assert.Equal("LOCKED", which(ColumnKinds.IsLockedKind));
        Assert.Equal("PLUSMINUS", which(ColumnKinds.IsPlusMinusKind));
        Assert.Equal("TAG", which(ColumnKinds.IsTagKind));
        Assert.Equal("AMOUNT,PLUSMINUS", which(ColumnKinds.IsScalableKind));
        Assert.True(ColumnKinds.IsAmountKind("amount"));
        Assert.False(ColumnKinds.IsStandardKind(null));
    }

    [Fact]
    public void LinkedRowsShareParentAndTupleAndNameTheirPart()
    {
        ExportController editor = Start();
        ColumnTreeForm form = BindRows(editor, editor.OpenColumns("Sheet", "Sheet", "en", "en", "P"));
        GridViewRowInfo clone, minus, direction, description, scheme, address;
        form.FindCloneRows(Row(form, 10), out clone, out minus);
        Assert.Same(Row(form, 12), clone);
        Assert.Same(Row(form, 11), minus);
        form.FindTagRows(Row(form, 30), out direction, out description, out scheme, out address);
        Assert.Same(Row(form, 31), direction);
        Assert.Null(description);
        Assert.Null(scheme);
        Assert.Same(Row(form, 32), address);
        // A row is not its own linked row.
        form.FindPlusMinusRows(Row(form, 11), out clone, out minus);
        Assert.Null(minus);
        form.Close();
        editor.Dispose();
    }

    [Fact]
    public void SavedValuesAreKeptPerProjectAndTakenBackFromTheirOwnProject()
    {
        ExportController editor = Start();
        ColumnTreeForm form = BindRows(editor, editor.OpenColumns("Sheet", "Sheet", "en", "en", "P"));
        database.Execute("insert into cell_value (report_id, project_key, fg_id, column_name, cell_value) values (1, 'Q', 2, @p0, 'other project')", Column);
        form.SaveCellValue(2, 1, null, null, Column, "O'Brien'); drop table report; --", "concept", "label");
        form.SaveCellValue(2, 1, null, null, Column, "7", null, null);
        DataTable stored = database.ReadTable("select cell_value, fg_mem_concept_id from cell_value where project_key = 'P'");
        Assert.Equal("7", stored.Rows.Cast<DataRow>().Single()[0]);
        Assert.Equal("concept", stored.Rows[0][1]);
        Assert.Equal("other project", Stored(2, "Q"));

        form.UpdateClonedTable(2, form.ClonedTable, 1, "P", Column);
        Assert.Equal("7", form.ClonedTable.Rows.Find(2)[Column]);
        form.UpdateClonedTable(3, form.ClonedTable, 1, "P", Column);
        Assert.Equal(DBNull.Value, form.ClonedTable.Rows.Find(3)[Column]);
        form.Close();
        editor.Dispose();
    }
}
