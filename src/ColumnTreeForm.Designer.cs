using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI;

public sealed partial class ColumnTreeForm : RadForm
{
    internal RadGridView DataGrid;
    internal RadLabel titleLabel;
    internal RadTreeView dropDownTreeOne;
    internal RadTreeView dropDownTreeTwo;
    internal RadTreeView dropDownTreeThree;
    // Indexed by level number, 1 to 3; index 0 is unused.
    internal RadTreeView[] levelTrees;
    internal RadDropDownList[] levelDropDowns;
    internal RadLabel[] levelLabels;
    internal RadPanel[] levelPanels;
    internal RadButton[] levelButtons;

    private readonly ExportController activeStore;
    private readonly ColumnKinds columnKinds = new ColumnKinds();
    private DataTable pageTable;
    private readonly string PageName;
    private readonly string RootPageName;
    private readonly string LanguageCode;
    private readonly string AltLanguageCode;
    private readonly string ProjectKey;
    private int levelCount;
    private RadTreeView contextTree;
    private bool suppressEvents;
    private string validationMessage;
    private int FirstDataColumn;
    internal DataTable ClonedTable;
    internal DataSet dataSet;
    private object editorItems;
    private object previousCellValue;
    private bool isRefreshing;
    private int savedScrollPosition;
    private readonly Dictionary<string, string> changedValues = new Dictionary<string, string>();

    public ColumnTreeForm(ExportController store, string pageName, string rootPageName, string languageCode, string altLanguageCode, string projectKey)
    {
        activeStore = store;
        PageName = pageName;
        RootPageName = rootPageName;
        LanguageCode = languageCode;
        AltLanguageCode = altLanguageCode;
        ProjectKey = projectKey;
        InitializeComponent();
        pageTable = columnKinds.ReadTable("select * from page");
        // The related rows make the data set that the grid binds; the trees and then the data
        // columns follow. A failing step is logged and ends the building, so the form still opens
        // with what was built before it.
        try
        {
            BuildRelatedData();
            ConfigureGrid();
            foreach (GridViewRowInfo row in DataGrid.Rows)
            {
                SetRowExpanded(row, true);
            }
            BuildPageTrees();
            AfterColumnChange();
        }
        catch (Exception error)
        {
            Logger.WriteError(error);
        }
    }

    private void InitializeComponent()
    {
        DataGrid = new RadGridView();
        titleLabel = new RadLabel();
        dropDownTreeOne = new RadTreeView();
        dropDownTreeTwo = new RadTreeView();
        dropDownTreeThree = new RadTreeView();
        levelTrees = new RadTreeView[] { null, dropDownTreeOne, dropDownTreeTwo, dropDownTreeThree };
        levelDropDowns = new RadDropDownList[4];
        levelLabels = new RadLabel[4];
        levelPanels = new RadPanel[4];
        levelButtons = new RadButton[4];
        SuspendLayout();
        titleLabel.Location = new Point(12, 9);
        titleLabel.AutoSize = true;
        for (int level = 1; level <= 3; level++)
        {
            RadTreeView tree = levelTrees[level];
            RadDropDownList dropDown = levelDropDowns[level] = new RadDropDownList();
            levelLabels[level] = new RadLabel();
            levelPanels[level] = new RadPanel();
            levelButtons[level] = new RadButton();
            levelLabels[level].Location = new Point(12 + (level - 1) * 260, 36);
            levelLabels[level].AutoSize = true;
            levelLabels[level].Visible = false;
            dropDown.Location = new Point(12 + (level - 1) * 260, 56);
            dropDown.Width = 240;
            dropDown.Visible = false;
            dropDown.MouseDown += HandleMouseDown;
            dropDown.Click += HandleNoOpEvent;
            // The element carries the level number that selects its tree; opening its own popup
            // shows that level's tree below the drop-down instead.
            dropDown.DropDownListElement.AccessibleName = level.ToString();
            dropDown.DropDownListElement.PopupOpening += HideDropDownPopup;
            dropDown.DropDownListElement.PopupOpening += (sender, args) => ShowTreeBelow(tree, dropDown);
            dropDown.DropDownListElement.PopupClosing += HandlePopupClosing;
            tree.Name = ResourceStrings.ckz(-733966363) + level;
            tree.Visible = false;
            tree.Height = 250;
            tree.NodeFormatting += FormatNodeText;
            tree.SelectedNodeChanging += CancelUnselectableNode;
            tree.SelectedNodeChanged += HandleNodeSelected;
            tree.Leave += HidePopupTrees;
            // The add button sits on a panel at the top of its tree.
            levelButtons[level].Text = "Add";
            levelButtons[level].Tag = level;
            levelButtons[level].Dock = DockStyle.Right;
            levelButtons[level].Click += AddNewNode;
            levelPanels[level].Height = 28;
            levelPanels[level].Dock = DockStyle.Top;
            levelPanels[level].Visible = false;
            levelPanels[level].Controls.Add(levelButtons[level]);
            tree.Controls.Add(levelPanels[level]);
            Controls.Add(levelLabels[level]);
            Controls.Add(dropDown);
            Controls.Add(tree);
        }
        DataGrid.Location = new Point(12, 90);
        DataGrid.Size = new Size(876, 498);
        DataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        DataGrid.MouseMove += OnGridMouseMove;
        DataGrid.Columns.CollectionChanging += OnColumnsChanging;
        DataGrid.CellClick += OnCellClick;
        DataGrid.EditorRequired += OnEditorRequired;
        DataGrid.CellValidating += OnCellValidating;
        DataGrid.CellValueChanged += OnCellValueChanged;
        DataGrid.ToolTipTextNeeded += OnToolTipTextNeeded;
        Controls.Add(DataGrid);
        Controls.Add(titleLabel);
        Click += HidePopupTrees;
        ClientSize = new Size(900, 600);
        Text = "Columns";
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// The drop-down's location on the form, where the trees stand.
    /// </summary>
    internal Point DropDownLocation(RadDropDownList dropDown)
    {
        return PointToClient(dropDown.PointToScreen(Point.Empty));
    }

    /// <summary>
    /// A column name joins each level's tree tag and node name with the separator, so its header
    /// is the node names, the second piece of each pair; a name without the separator is its own
    /// header.
    /// </summary>
    internal string ColumnHeaderText(string columnName)
    {
        string[] pieces = columnName.Split(new string[] { ResourceStrings.ckz(-733877878) }, StringSplitOptions.None);
        return pieces.Length < 2 ? columnName : string.Join(" / ", pieces.Where((piece, index) => index % 2 == 1));
    }

    /// <summary>
    /// "Column" and the lowest number that no node of the tree bears as name or text, at any depth
    /// and in any case, since edited names are compared that way.
    /// </summary>
    internal string NewNodeName(RadTreeView tree)
    {
        List<string> used = AllNodes(tree.Nodes).SelectMany(node => new string[] { node.Name, node.Text }).Select(name => (name ?? string.Empty).ToLower().Trim()).ToList();
        int number = 1;
        while (used.Contains("column" + number))
        {
            number++;
        }
        return "Column" + number;
    }

    /// <summary>
    /// What follows a column change: the grid's data columns follow the stored column list of this
    /// page, project and language, and every checked node of the deepest level under the nodes
    /// picked above it (tree tag, separator and node name per level, joined by the separator). A
    /// column added from the trees is stored in the list too. A renamed column takes its field and
    /// its stored values along, and a new field gets its stored values.
    /// </summary>
    internal void AfterColumnChange()
    {
        DataRow settingsRow = columnKinds.FindRow(activeStore.ColumnLayouts, ResourceStrings.ckz(-733886543) + PageName + ResourceStrings.ckz(-733895576) + ProjectKey + ResourceStrings.ckz(-733942702) + LanguageCode + ResourceStrings.ckz(-733966773));
        List<string> names = settingsRow == null ? new List<string>() : ValueConverter.ToText(settingsRow[ResourceStrings.ckz(-733896963)]).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        string prefix = string.Empty;
        for (int level = 1; level < levelCount && prefix != null; level++)
        {
            prefix = levelTrees[level].SelectedNode == null ? null : prefix + ValueConverter.ToText(levelTrees[level].Tag) + ResourceStrings.ckz(-733877878) + levelTrees[level].SelectedNode.Name + ResourceStrings.ckz(-733877878);
        }
        if (prefix != null && levelCount > 0)
        {
            names.AddRange(AllNodes(levelTrees[levelCount].Nodes).Where(node => node.CheckState == ToggleState.On && ValueConverter.ToBool(node.Tag)).Select(node => prefix + ValueConverter.ToText(levelTrees[levelCount].Tag) + ResourceStrings.ckz(-733877878) + node.Name));
        }
        bool added = false;
        foreach (string name in names.Distinct())
        {
            if (!DataColumns().Any(column => column.Name == name))
            {
                DataGrid.Columns.Add(name, ResourceStrings.ckz(-733966782) + ColumnHeaderText(name), name);
                added = true;
            }
        }
        if (added && settingsRow != null)
        {
            settingsRow[ResourceStrings.ckz(-733896963)] = string.Join("|", DataColumns().Select(column => column.Name));
            activeStore.HasChanges = true;
        }
        foreach (GridViewDataColumn column in DataColumns())
        {
            if (column.FieldName != column.Name && ClonedTable.Columns.Contains(column.FieldName) && !ClonedTable.Columns.Contains(column.Name))
            {
                columnKinds.Execute("update cell_value set column_name = @p0 where report_id = @p1 and project_key = @p2 and column_name = @p3", column.Name, activeStore.ReportId, ProjectKey, column.FieldName);
                ClonedTable.Columns[column.FieldName].ColumnName = column.Name;
            }
            if (!ClonedTable.Columns.Contains(column.Name))
            {
                ClonedTable.Columns.Add(column.Name);
                foreach (DataRow stored in columnKinds.ReadTable("select fg_id, cell_value from cell_value where report_id = @p0 and project_key = @p1 and column_name = @p2", activeStore.ReportId, ProjectKey, column.Name).Rows)
                {
                    DataRow row = ClonedTable.Rows.Find(stored["fg_id"]);
                    if (row != null)
                    {
                        row[column.Name] = stored["cell_value"];
                    }
                }
            }
            column.FieldName = column.Name;
        }
    }

    /// <summary>
    /// Stores one value per report, project, row and column, replacing the one stored before; the
    /// concept and label ids stay as stored when none are given. A blank or DBNull value is stored
    /// as null.
    /// </summary>
    internal void SaveCellValue(int fgId, int reportId, string tupleId, string tupleCode, string columnName, object value, object conceptId, object labelId)
    {
        columnKinds.Execute("insert into cell_value (report_id, project_key, fg_id, fg_tuple_id, fg_tuple_code, column_name, cell_value, fg_mem_concept_id, fg_mem_label_id) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8) on conflict (report_id, project_key, fg_id, column_name) do update set fg_tuple_id = excluded.fg_tuple_id, fg_tuple_code = excluded.fg_tuple_code, cell_value = excluded.cell_value, fg_mem_concept_id = coalesce(excluded.fg_mem_concept_id, fg_mem_concept_id), fg_mem_label_id = coalesce(excluded.fg_mem_label_id, fg_mem_label_id)", reportId, ProjectKey, fgId, tupleId, tupleCode, columnName, ValueConverter.IsNull(value) ? null : ValueConverter.ToText(value), conceptId, labelId);
    }

    /// <summary>
    /// The row takes back the value stored for its report, project and column, as the database
    /// holds it (a scaled amount multiplied, a date as yyyy-MM-dd text, a blank as DBNull).
    /// </summary>
    internal void UpdateClonedTable(int fgId, DataTable table, int reportId, string projectKey, string columnName)
    {
        DataTable stored = columnKinds.ReadTable("select cell_value from cell_value where report_id = @p0 and project_key = @p1 and fg_id = @p2 and column_name = @p3", reportId, projectKey, fgId, columnName);
        DataRow row = table.Rows.Find(fgId);
        if (row != null && table.Columns.Contains(columnName))
        {
            row[columnName] = stored.Rows.Count > 0 ? stored.Rows[0][0] : DBNull.Value;
        }
    }

    // The rows linked to a row stand under the same parent in the same tuple (parent_of_fg_id and
    // fg_tuple_id as the row's) and name their part in fg_tuple_code with the dialog's key for it.
    internal void FindCloneRows(GridViewRowInfo row, out GridViewRowInfo cloneRow, out GridViewRowInfo minusRow)
    {
        cloneRow = FindLinkedRow(row, "clone");
        minusRow = FindLinkedRow(row, "minus");
    }

    internal void FindPlusMinusRows(GridViewRowInfo row, out GridViewRowInfo cloneRow, out GridViewRowInfo minusRow)
    {
        FindCloneRows(row, out cloneRow, out minusRow);
    }

    internal void FindTagRows(GridViewRowInfo row, out GridViewRowInfo directionRow, out GridViewRowInfo descriptionRow, out GridViewRowInfo schemeRow, out GridViewRowInfo addressRow)
    {
        directionRow = FindLinkedRow(row, "tag_direction");
        descriptionRow = FindLinkedRow(row, "tag_description");
        schemeRow = FindLinkedRow(row, "tag_entity_scheme");
        addressRow = FindLinkedRow(row, "tag_address_company");
    }

    private GridViewRowInfo FindLinkedRow(GridViewRowInfo row, string part)
    {
        DataRowView rowView = (DataRowView)row.DataBoundItem;
        foreach (GridViewRowInfo other in AllRows(DataGrid.Rows))
        {
            DataRowView otherView = other.DataBoundItem as DataRowView;
            if (otherView != null && otherView.Row != rowView.Row && ValueConverter.ToText(otherView["fg_tuple_code"]) == part && ValueConverter.ToText(otherView["parent_of_fg_id"]) == ValueConverter.ToText(rowView["parent_of_fg_id"]) && ValueConverter.ToText(otherView["fg_tuple_id"]) == ValueConverter.ToText(rowView["fg_tuple_id"]))
            {
                return other;
            }
        }
        return null;
    }

    private IEnumerable<GridViewDataColumn> DataColumns()
    {
        return Enumerable.Range(FirstDataColumn, Math.Max(0, DataGrid.ColumnCount - FirstDataColumn)).Select(index => DataGrid.Columns[index]).ToList();
    }

    private static IEnumerable<GridViewRowInfo> AllRows(IEnumerable<GridViewRowInfo> rows)
    {
        return rows.SelectMany(row => new GridViewRowInfo[] { row }.Concat(AllRows(row.ChildRows)));
    }

    private static IEnumerable<RadTreeNode> AllNodes(IEnumerable<RadTreeNode> nodes)
    {
        return nodes.SelectMany(node => new RadTreeNode[] { node }.Concat(AllNodes(node.Nodes)));
    }
}
