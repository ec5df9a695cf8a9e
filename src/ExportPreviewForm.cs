/*
 * Shows a read-only grid of fact rows from a DataTable. From that grid it can send an
 * ExportController to a chosen fact, toggle the controller's filter, or write a spreadsheet report
 * to a file the user picks. The constructor stores the table, the menu flag, the controller and
 * the option. The Load handler then binds the table and, in menu mode, shows the status labels and
 * the Close and Filter buttons and wires cell double-click. CellFormatting rebuilds link buttons
 * inside the statement and label cells on every pass, and the hover handlers restyle those
 * buttons. The export handler reuses one FpSpread field and the sheetRow counter, resetting both
 * each run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI;
/// <summary>
/// A sealed Telerik form whose behaviour depends on the constructor arguments; without menu mode it
/// is a plain read-only list with Save and Go to Instance buttons.
/// </summary>
public sealed class ExportPreviewForm : RadForm
{
    private IContainer components;
    private RadPanel pnl;
    private RadGridView gridControl;
    private RadGridView DListGrid;
    private RadPanel panel_Status;
    private RadLabel lbl_XBRL_Loading_Status;
    private RadButton btnFilter;
    private RadButton btnClose;
    private RadButton btnSave;
    private RadButton button_Goto_Instance;
    private RadLabel W017GenericFactReview_Export_Label;
    /// <summary>
    /// Replaced by the constructor argument; Load binds it to the grid and the export loop reads
    /// its rows.
    /// </summary>
    private DataTable DetailsDataTable = new DataTable();
    /// <summary>
    /// One workbook object kept for the form's life; each export clears its sheets before adding a
    /// new one.
    /// </summary>
    private FpSpread spread = new FpSpread();
    private SaveFileDialog SaveFileDialog_InstanceReport = new SaveFileDialog();
    private bool withMenus;
    /// <summary>
    /// Null when the form passed in is not an ExportController; the Close, Filter, Save and
    /// double-click handlers check for that, the export handler does not.
    /// </summary>
    private ExportController InstanceEditor;
    private ConfigurationOptions option;
    /// <summary>
    /// Next sheet row the export loop writes to; only meaningful during button_Goto_Instance_Click.
    /// </summary>
    private int sheetRow;
    /// <summary>
    /// InitializeComponent must run first, because the tooltip hookup below needs btnClose to
    /// exist.
    /// </summary>
    public ExportPreviewForm(DataTable dataTable, bool _withMenus, Form _InstanceEditor, ConfigurationOptions _option)
    {
        InitializeComponent();
        DetailsDataTable = dataTable;
        withMenus = _withMenus;
        InstanceEditor = _InstanceEditor as ExportController;
        option = _option;
        // The tooltip text is fixed and does not depend on the hovered state.
        btnClose.ToolTipTextNeeded += delegate(object sender, ToolTipTextNeededEventArgs e)
        {
            e.ToolTipText = "Show Selected Fact at Instance";
        };
    }
    /// <summary>
    /// Disposes the designer container only on an explicit dispose, then lets the base form release
    /// its own resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    /// <summary>
    /// Builds the controls inside BeginInit/SuspendLayout and EndInit/ResumeLayout pairs, so
    /// property changes apply together. The grid blocks adding, deleting and editing rows, and only
    /// Row_Num, Label, Value and one more column are visible. The hidden columns keep element,
    /// report, period, statement and relation fields on each row for navigation and formatting.
    /// Both row formatting handlers set the same row padding. Save is also the CancelButton, and
    /// the Load handler binds the data and turns on menu mode.
    /// </summary>
    private void InitializeComponent()
    {
        GridViewTextBoxColumn gridViewTextBoxColumn_Row_Num = new GridViewTextBoxColumn();
        GridViewTextBoxColumn gridViewTextBoxColumn_Unit = new GridViewTextBoxColumn();
        GridViewTextBoxColumn gridViewTextBoxColumn_Attribute = new GridViewTextBoxColumn();
        GridViewTextBoxColumn gridViewTextBoxColumn_Value = new GridViewTextBoxColumn();
        GridViewTextBoxColumn gridViewTextBoxColumn_Label = new GridViewTextBoxColumn();
        GridViewTextBoxColumn gridViewTextBoxColumn_ElementName = new GridViewTextBoxColumn();
        GridViewTextBoxColumn gridViewTextBoxColumn_FinanceReport = new GridViewTextBoxColumn();
        GridViewTextBoxColumn gridViewTextBoxColumn_Period = new GridViewTextBoxColumn();
        GridViewTextBoxColumn gridViewTextBoxColumn_Statement = new GridViewTextBoxColumn();
        GridViewTextBoxColumn gridViewTextBoxColumn_CR_num = new GridViewTextBoxColumn();
        pnl = new RadPanel();
        gridControl = new RadGridView();
        panel_Status = new RadPanel();
        W017GenericFactReview_Export_Label = new RadLabel();
        button_Goto_Instance = new RadButton();
        lbl_XBRL_Loading_Status = new RadLabel();
        btnFilter = new RadButton();
        btnClose = new RadButton();
        btnSave = new RadButton();
        ((System.ComponentModel.ISupportInitialize)(pnl)).BeginInit();
        pnl.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(gridControl)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(gridControl.MasterTemplate)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(panel_Status)).BeginInit();
        panel_Status.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(W017GenericFactReview_Export_Label)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(button_Goto_Instance)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(lbl_XBRL_Loading_Status)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(btnFilter)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(btnClose)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(btnSave)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
        SuspendLayout();
        pnl.Controls.Add(gridControl);
        pnl.Dock = System.Windows.Forms.DockStyle.Fill;
        pnl.Location = new System.Drawing.Point(0, 0);
        pnl.Name = "pnl";
        pnl.Size = new System.Drawing.Size(842, 484);
        pnl.TabIndex = 0;
        pnl.Text = "pnl";
        gridControl.AutoSizeRows = true;
        gridControl.BackColor = System.Drawing.Color.FromArgb(191, 219, 255);
        gridControl.Cursor = System.Windows.Forms.Cursors.Default;
        gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
        gridControl.Font = new Font("Segoe UI", 8F);
        gridControl.ForeColor = System.Drawing.Color.Black;
        gridControl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        gridControl.Location = new System.Drawing.Point(0, 0);
        gridControl.MasterTemplate.AllowAddNewRow = false;
        gridControl.MasterTemplate.AllowCellContextMenu = false;
        gridControl.MasterTemplate.AllowDeleteRow = false;
        gridControl.MasterTemplate.AllowEditRow = false;
        gridControl.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
        gridViewTextBoxColumn_Row_Num.EnableExpressionEditor = false;
        gridViewTextBoxColumn_Row_Num.FieldName = "Row_Num";
        gridViewTextBoxColumn_Row_Num.FormatString = "";
        gridViewTextBoxColumn_Row_Num.HeaderText = "#";
        gridViewTextBoxColumn_Row_Num.MaxWidth = 35;
        gridViewTextBoxColumn_Row_Num.MinWidth = 35;
        gridViewTextBoxColumn_Row_Num.Name = "Row_Num";
        gridViewTextBoxColumn_Row_Num.Width = 35;
        gridViewTextBoxColumn_Label.FieldName = "Label";
        gridViewTextBoxColumn_Label.HeaderText = "Element Label";
        gridViewTextBoxColumn_Label.Name = "Label";
        gridViewTextBoxColumn_Label.Width = 284;
        gridViewTextBoxColumn_Value.EnableExpressionEditor = false;
        gridViewTextBoxColumn_Value.FieldName = "Value";
        gridViewTextBoxColumn_Value.FormatString = "";
        gridViewTextBoxColumn_Value.HeaderText = "Value";
        gridViewTextBoxColumn_Value.Multiline = true;
        gridViewTextBoxColumn_Value.Name = "Value";
        gridViewTextBoxColumn_Value.Width = 390;
        gridViewTextBoxColumn_Value.WrapText = true;
        gridViewTextBoxColumn_Attribute.HeaderText = ResourceStrings.ckz(-733955098);
        gridViewTextBoxColumn_Attribute.Name = ResourceStrings.ckz(-733955095);
        gridViewTextBoxColumn_Attribute.Width = 116;
        gridViewTextBoxColumn_Unit.FieldName = "_Unit_ID";
        gridViewTextBoxColumn_Unit.FormatString = "";
        gridViewTextBoxColumn_Unit.HeaderText = "#";
        gridViewTextBoxColumn_Unit.IsVisible = false;
        gridViewTextBoxColumn_Unit.Name = "_Unit_ID";
        gridViewTextBoxColumn_Unit.Width = 46;
        gridViewTextBoxColumn_ElementName.EnableExpressionEditor = false;
        gridViewTextBoxColumn_ElementName.FieldName = "ElementName";
        gridViewTextBoxColumn_ElementName.HeaderText = "ElementName";
        gridViewTextBoxColumn_ElementName.IsVisible = false;
        gridViewTextBoxColumn_ElementName.Name = "ElementName";
        gridViewTextBoxColumn_ElementName.Width = 47;
        gridViewTextBoxColumn_FinanceReport.EnableExpressionEditor = false;
        gridViewTextBoxColumn_FinanceReport.FieldName = "_RootNode";
        gridViewTextBoxColumn_FinanceReport.FormatString = "";
        gridViewTextBoxColumn_FinanceReport.HeaderText = "FinanceReport";
        gridViewTextBoxColumn_FinanceReport.IsVisible = false;
        gridViewTextBoxColumn_FinanceReport.Name = "FinanceReport";
        gridViewTextBoxColumn_FinanceReport.Width = 161;
        gridViewTextBoxColumn_Period.FieldName = "Period";
        gridViewTextBoxColumn_Period.FormatString = "";
        gridViewTextBoxColumn_Period.HeaderText = "Period";
        gridViewTextBoxColumn_Period.IsVisible = false;
        gridViewTextBoxColumn_Period.Name = "Period";
        gridViewTextBoxColumn_Period.Width = 32;
        gridViewTextBoxColumn_Statement.FieldName = "_StatementShortName";
        gridViewTextBoxColumn_Statement.FormatString = "";
        gridViewTextBoxColumn_Statement.HeaderText = "#";
        gridViewTextBoxColumn_Statement.IsVisible = false;
        gridViewTextBoxColumn_Statement.Name = "_StatementShortName";
        gridViewTextBoxColumn_Statement.Width = 46;
        gridViewTextBoxColumn_CR_num.FieldName = "_ConceptRelation_ID";
        gridViewTextBoxColumn_CR_num.FormatString = "";
        gridViewTextBoxColumn_CR_num.HeaderText = "_ConceptRelation_ID";
        gridViewTextBoxColumn_CR_num.IsVisible = false;
        gridViewTextBoxColumn_CR_num.Name = "_ConceptRelation_ID";
        gridViewTextBoxColumn_CR_num.Width = 47;
        this.gridControl.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn_Row_Num,
            gridViewTextBoxColumn_Label,
            gridViewTextBoxColumn_Value,
            gridViewTextBoxColumn_Attribute,
            gridViewTextBoxColumn_Unit,
            gridViewTextBoxColumn_ElementName,
            gridViewTextBoxColumn_FinanceReport,
            gridViewTextBoxColumn_Period,
            gridViewTextBoxColumn_Statement,
            gridViewTextBoxColumn_CR_num});
        this.gridControl.MasterTemplate.EnableAlternatingRowColor = true;
        this.gridControl.MasterTemplate.EnableFiltering = true;
        this.gridControl.Name = "DListGrid";
        this.gridControl.RightToLeft = System.Windows.Forms.RightToLeft.No;
        this.gridControl.RootElement.ForeColor = System.Drawing.Color.Black;
        this.gridControl.Size = new Size(842, 484);
        this.gridControl.TabIndex = 0;
        this.gridControl.Text = "DListGrid";
        this.gridControl.ToolTipTextNeeded += DListGrid_ToolTipTextNeeded;
        this.gridControl.CellFormatting += DListGrid_CellFormatting;
        this.gridControl.ViewRowFormatting += delegate(object sender, RowFormattingEventArgs e)
        {
            e.RowElement.Padding = new Padding(1, 2, 1, 2);
            if (e.RowElement.Children.Count > 2)
            {
                e.RowElement.Children[2].Padding = new Padding(1, 5, 1, 5);
            }
        };
        gridControl.RowFormatting += DListGrid_RowFormatting;
        panel_Status.Controls.Add(W017GenericFactReview_Export_Label);
        panel_Status.Controls.Add(button_Goto_Instance);
        panel_Status.Controls.Add(btnFilter);
        panel_Status.Controls.Add(btnClose);
        panel_Status.Controls.Add(lbl_XBRL_Loading_Status);
        panel_Status.Controls.Add(btnSave);
        panel_Status.Dock = System.Windows.Forms.DockStyle.Bottom;
        panel_Status.Location = new System.Drawing.Point(0, 484);
        panel_Status.Name = "panel_Status";
        panel_Status.Size = new System.Drawing.Size(842, 32);
        panel_Status.TabIndex = 1;
        W017GenericFactReview_Export_Label.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        W017GenericFactReview_Export_Label.BackColor = System.Drawing.Color.Transparent;
        W017GenericFactReview_Export_Label.Location = new System.Drawing.Point(2, 14);
        W017GenericFactReview_Export_Label.Name = "W017GenericFactReview_Export_Label";
        W017GenericFactReview_Export_Label.Size = new System.Drawing.Size(334, 18);
        W017GenericFactReview_Export_Label.TabIndex = 5;
        W017GenericFactReview_Export_Label.Text = "This report has been exported to {Excel File Path}";
        W017GenericFactReview_Export_Label.Visible = false;
        button_Goto_Instance.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        button_Goto_Instance.Location = new System.Drawing.Point(612, 5);
        button_Goto_Instance.Name = "button_Goto_Instance";
        button_Goto_Instance.Size = new System.Drawing.Size(85, 24);
        button_Goto_Instance.TabIndex = 4;
        button_Goto_Instance.Text = "Go to Instance";
        button_Goto_Instance.Click += button_Goto_Instance_Click;
        btnFilter.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        btnFilter.Location = new System.Drawing.Point(701, 5);
        btnFilter.Name = "btnFilter";
        btnFilter.Size = new System.Drawing.Size(73, 24);
        btnFilter.TabIndex = 3;
        btnFilter.Text = "Filter Off";
        btnFilter.Visible = false;
        btnFilter.Click += btnFilter_Click;
        btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        btnClose.Location = new System.Drawing.Point(551, 5);
        btnClose.Name = "btnClose";
        btnClose.Size = new System.Drawing.Size(57, 24);
        btnClose.TabIndex = 2;
        btnClose.Text = "Close";
        btnClose.Visible = false;
        btnClose.Click += delegate(object sender, EventArgs e)
        {
            if (InstanceEditor != null)
            {
                btnClose.Visible = false;
                InstanceEditor.TakeBackReview(this);
            }
        };
        lbl_XBRL_Loading_Status.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
        lbl_XBRL_Loading_Status.BackColor = System.Drawing.Color.Transparent;
        lbl_XBRL_Loading_Status.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline);
        lbl_XBRL_Loading_Status.ForeColor = System.Drawing.Color.Blue;
        lbl_XBRL_Loading_Status.Location = new System.Drawing.Point(2, -2);
        lbl_XBRL_Loading_Status.Name = "lbl_XBRL_Loading_Status";
        lbl_XBRL_Loading_Status.RootElement.ForeColor = System.Drawing.Color.Blue;
        lbl_XBRL_Loading_Status.Size = new System.Drawing.Size(254, 18);
        lbl_XBRL_Loading_Status.TabIndex = 1;
        lbl_XBRL_Loading_Status.Text = "Please wait while XBRL Instance Loads";
        lbl_XBRL_Loading_Status.Visible = false;
        btnSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        btnSave.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        btnSave.Location = new System.Drawing.Point(778, 5);
        btnSave.Name = "btnSave";
        btnSave.Size = new System.Drawing.Size(61, 24);
        btnSave.TabIndex = 0;
        btnSave.Text = "Save";
        btnSave.Click += btnSave_Click;
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        CancelButton = btnSave;
        ClientSize = new System.Drawing.Size(842, 516);
        Controls.Add(pnl);
        Controls.Add(panel_Status);
        Name = "W017GenericFactReview";
        RootElement.ApplyShapeToControl = true;
        ShowIcon = false;
        Text = "Fact Review Panel";
        ThemeName = "Aqua";
        Load += delegate(object sender, EventArgs e)
        {
            BindData(DetailsDataTable);
            if (withMenus)
            {
                lbl_XBRL_Loading_Status.Visible = true;
                W017GenericFactReview_Export_Label.Visible = true;
                btnClose.Visible = true;
                btnFilter.Visible = true;
                gridControl.CellDoubleClick += DListGrid_CellDoubleClick;
            }
        };
        ((System.ComponentModel.ISupportInitialize)(pnl)).EndInit();
        pnl.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(gridControl.MasterTemplate)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(gridControl)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(panel_Status)).EndInit();
        panel_Status.ResumeLayout(false);
        panel_Status.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(W017GenericFactReview_Export_Label)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(button_Goto_Instance)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(lbl_XBRL_Loading_Status)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(btnFilter)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(btnClose)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(btnSave)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        ResumeLayout(false);
    }
    /// <summary>
    /// Builds a one-sheet report from DetailsDataTable and saves it as an Excel file through a save
    /// dialog; no navigation happens here.
    /// </summary>
    private void button_Goto_Instance_Click(object sender, EventArgs e)
    {
        // The sheet is laid out as a fixed block: a title at row 0, two label/value rows at 1 and
        // 2, row 3 left blank and column headers at row 4. Data starts at row 5, so sheetRow begins at 5
        // and advances once per table row; with 3 rows in DetailsDataTable the data fills rows 5
        // to 7.
        sheetRow = 5;
        // Clearing first means repeated clicks produce a workbook with one sheet, not a growing
        // list.
        spread.Sheets.Clear();
        SheetView reportSheet = new SheetView(ResourceStrings.ckz(-733954671));
        spread.Sheets.Add(reportSheet);
        reportSheet.Cells[0, 0].Value = ResourceStrings.ckz(-733954671);
        reportSheet.Cells[0, 0].HorizontalAlignment = CellHorizontalAlignment.Center;
        // The title spans the three columns that the data rows fill.
        reportSheet.Cells[0, 0].ColumnSpan = 3;
        reportSheet.Rows[0].Font = new Font(FontFamily.GenericSansSerif, 11F, FontStyle.Bold);
        reportSheet.Cells[1, 0].HorizontalAlignment = CellHorizontalAlignment.Left;
        reportSheet.Cells[1, 0].Value = ResourceStrings.ckz(-733954633);
        reportSheet.Cells[1, 1].HorizontalAlignment = CellHorizontalAlignment.Left;
        // This reads row 0 of InstanceEditor.ReportDetails, so that table needs at least one row here.
        // InstanceEditor is dereferenced without a null check, unlike the other handlers.
        reportSheet.Cells[1, 1].Value = InstanceEditor.ReportDetails.Rows[0][ResourceStrings.ckz(-733886124)];
        reportSheet.Rows[1].Font = new Font(FontFamily.GenericSansSerif, 9F, FontStyle.Bold);
        reportSheet.Cells[2, 0].HorizontalAlignment = CellHorizontalAlignment.Left;
        reportSheet.Cells[2, 0].Value = ResourceStrings.ckz(-733954644);
        reportSheet.Cells[2, 1].HorizontalAlignment = CellHorizontalAlignment.Left;
        reportSheet.Cells[2, 1].Value = DateTime.Now.ToString(ResourceStrings.ckz(-733954606));
        reportSheet.Rows[2].Font = new Font(FontFamily.GenericSansSerif, 9F, FontStyle.Bold);
        reportSheet.Cells[4, 0].HorizontalAlignment = CellHorizontalAlignment.Right;
        reportSheet.Cells[4, 0].Value = ResourceStrings.ckz(-733954572);
        reportSheet.Cells[4, 1].Value = ResourceStrings.ckz(-733954588);
        reportSheet.Cells[4, 2].Value = ResourceStrings.ckz(-733955056);
        reportSheet.Rows[4].Font = new Font(FontFamily.GenericSansSerif, 9F, FontStyle.Bold);
        int rowIndex;
        // Each table row writes three fields, converted to text with ValueConverter.ToText, into
        // columns 0 to 2 of the current sheetRow.
        for (rowIndex = 0; rowIndex < DetailsDataTable.Rows.Count; rowIndex++)
        {
            reportSheet.Cells[sheetRow, 0].HorizontalAlignment = CellHorizontalAlignment.Right;
            reportSheet.Cells[sheetRow, 0].Value = ValueConverter.ToText(DetailsDataTable.Rows[rowIndex][ResourceStrings.ckz(-733940503)]);
            reportSheet.Cells[sheetRow, 1].Value = ValueConverter.ToText(DetailsDataTable.Rows[rowIndex][ResourceStrings.ckz(-733939964)]);
            reportSheet.Cells[sheetRow, 2].Value = ValueConverter.ToText(DetailsDataTable.Rows[rowIndex][ResourceStrings.ckz(-733939878)]);
            sheetRow++;
        }
        reportSheet.Columns[0].Width = 100F;
        // Column 1 takes its preferred width, and the next line raises it to at least 350: a
        // preferred 200 becomes 350, and 420 stays 420.
        reportSheet.Columns[1].Width = reportSheet.Columns[1].GetPreferredWidth();
        reportSheet.Columns[1].Width = reportSheet.Columns[1].Width < 350F ? 350F : reportSheet.Columns[1].Width;
        reportSheet.Columns[2].Width = reportSheet.Columns[2].GetPreferredWidth();
        // Column 2 ends up at exactly 350 or 500: a preferred 200 gives 350, while 420 or 900 both
        // give 500.
        reportSheet.Columns[2].Width = reportSheet.Columns[2].Width < 350F ? 350F : 500F;
        string reportName;
        // Only the dialog setup, the file name and the save are inside this try; any exception
        // there is logged and not rethrown. Errors while filling the sheet above go to the caller.
        try
        {
            // Directory.Exists is false for a missing, null or empty path, so the fixed fallback
            // folder is used then.
            if (Directory.Exists(InstanceEditor.ExportFolder))
            {
                SaveFileDialog_InstanceReport.InitialDirectory = InstanceEditor.ExportFolder;
            }
            else
            {
                SaveFileDialog_InstanceReport.InitialDirectory = ResourceStrings.ckz(-733890544);
            }
            // Each Replace strips one fixed substring from InstanceEditor.ReportName before it becomes
            // part of the suggested file name. The order does not matter because each substring is
            // removed with an empty string.
            reportName = InstanceEditor.ReportName.Replace(ResourceStrings.ckz(-733900510), string.Empty).Replace(ResourceStrings.ckz(-733877437), string.Empty).Replace(ResourceStrings.ckz(-733886897), string.Empty).Replace(ResourceStrings.ckz(-733880938), string.Empty).Replace(ResourceStrings.ckz(-733909181), string.Empty).Replace(ResourceStrings.ckz(-733882324), string.Empty).Replace(ResourceStrings.ckz(-733900391), string.Empty).Replace(ResourceStrings.ckz(-733886905), string.Empty);
            // The suggested name joins a prefix, the cleaned report name, a separator, one of two
            // scope texts chosen by ReportScope, the option's text, another separator, the current
            // time and a suffix.
            SaveFileDialog_InstanceReport.FileName = string.Concat(new string[] {
                ResourceStrings.ckz(-733955069),
                reportName,
                ResourceStrings.ckz(-733888123),
                InstanceEditor.ReportScope == EntityScope.Consolidated ? ResourceStrings.ckz(-733938976) : ResourceStrings.ckz(-733938954),
                option.ToString(),
                ResourceStrings.ckz(-733888123),
                DateTime.Now.ToString(ResourceStrings.ckz(-733955016)),
                ResourceStrings.ckz(-733888191)});
            SaveFileDialog_InstanceReport.Filter = ResourceStrings.ckz(-733954991);
            // The file is written only when the user confirms with a non-empty name; cancelling
            // does nothing and shows no message.
            if (SaveFileDialog_InstanceReport.ShowDialog() == DialogResult.OK && SaveFileDialog_InstanceReport.FileName != string.Empty)
            {
                // SaveExcel writes every sheet in the spread, which after the clear above is just
                // reportSheet.
                spread.SaveExcel(SaveFileDialog_InstanceReport.FileName);
                Logger.ShowMessage(ResourceStrings.ckz(-733954962));
            }
        }
        catch (Exception ex)
        {
            Logger.WriteError(ex);
        }
    }
    /// <summary>
    /// Only attached in menu mode by the Load handler, so without menus double-clicking does
    /// nothing.
    /// </summary>
    private void DListGrid_CellDoubleClick(object sender, GridViewCellEventArgs e)
    {
        // Double-clicks on the column at index 4, and on rows with no fact such as the header and
        // filter rows, are ignored and never navigate.
        if (e.ColumnIndex == 4 || !(e.Row.DataBoundItem is DataRowView))
        {
            return;
        }
        if (InstanceEditor != null)
        {
            // The form is minimized only when it is its own top-level window; when hosted inside
            // another control it stays as it is.
            if (TopLevel)
            {
                WindowState = FormWindowState.Minimized;
            }
            DataRowView rowView = (e.Row.DataBoundItem as DataRowView);
            // The presence of a Row_Num column decides which navigation call on InstanceEditor is
            // used. Rows that carry a non-empty FinanceReport get the fullest call, with the
            // statement, label and element details.
            if (rowView.Row.Table.Columns.Contains("Row_Num"))
            {
                // A Row_Num table without a FinanceReport column, or with a blank value there,
                // falls through to the shorter three-field call.
                if (rowView.Row.Table.Columns.Contains("FinanceReport") && (!ValueConverter.IsBlank(rowView["FinanceReport"])))
                {
                    InstanceEditor.GoToFact(option, ValueConverter.ToText(rowView["FinanceReport"]), ValueConverter.ToText(rowView["_StatementShortName"]), ValueConverter.ToText(rowView["Label"]), ValueConverter.ToText(rowView["Row_Num"]), ValueConverter.ToText(rowView["ElementName"]), ValueConverter.ToText(rowView["Value"]), ValueConverter.ToText(rowView[ResourceStrings.ckz(-733954715)]));
                }
                else
                {
                    InstanceEditor.GoToFact(option, ValueConverter.ToText(rowView["Row_Num"]), ValueConverter.ToText(rowView["Value"]), ValueConverter.ToText(rowView["ElementName"]));
                }
            }
            else
            {
                // Tables without Row_Num send only the value and element name.
                InstanceEditor.GoToFact(option, ValueConverter.ToText(rowView["Value"]), ValueConverter.ToText(rowView["ElementName"]));
            }
        }
    }
    private void btnSave_Click(object sender, EventArgs e)
    {
        // The form closes before InstanceEditor.ReviewSaved runs, so that call sees the form already
        // closed. This button is also the form's CancelButton, so Esc takes the same path.
        Close();
        if (InstanceEditor != null)
        {
            InstanceEditor.ReviewSaved();
        }
    }
    /// <summary>
    /// The sender is checked as a data cell element; for any other sender the tooltip text is left
    /// unchanged.
    /// </summary>
    private void DListGrid_ToolTipTextNeeded(object sender, ToolTipTextNeededEventArgs e)
    {
        GridDataCellElement tipElement = (sender as GridDataCellElement);
        if (tipElement != null)
        {
            e.ToolTipText = tipElement.Text;
        }
    }
    /// <summary>
    /// Sets the grid's source and adds an ascending Period sort to the existing sort descriptors on
    /// each call; Load calls it with DetailsDataTable.
    /// </summary>
    internal void BindData(DataTable filterData)
    {
        this.gridControl.DataSource = filterData;
        this.gridControl.MasterTemplate.SortDescriptors.Add("Period", System.ComponentModel.ListSortDirection.Ascending);
    }
    /// <summary>
    /// Passes this form's option to the controller, which does the filtering.
    /// </summary>
    private void btnFilter_Click(object sender, EventArgs e)
    {
        if (InstanceEditor != null)
        {
            InstanceEditor.ToggleFilter(option);
        }
    }
    /// <summary>
    /// Gives every row the same 1,2,1,2 padding as the ViewRowFormatting handler.
    /// </summary>
    private void DListGrid_RowFormatting(object sender, RowFormattingEventArgs e)
    {
        e.RowElement.Padding = new Padding(1, 2, 1, 2);
    }
    /// <summary>
    /// Runs for each cell as it is formatted, possibly many times for one cell. Statement cells get
    /// an open-file link when their path exists, and Label cells get one or two copy-to-clipboard
    /// links.
    /// </summary>
    private void DListGrid_CellFormatting(object sender, CellFormattingEventArgs e)
    {
        string vXPath = string.Empty;
        string vValueLink = string.Empty;
        string vFilePath = string.Empty;
        if (e.Column == null)
        {
            return;
        }
        // A minimum height of 50 leaves room for two 18-pixel buttons at y 0 and y 25, which reach
        // 43.
        e.Row.MinHeight = 50;
        DataRowView row = e.Row.DataBoundItem as DataRowView;
        // Non-data rows have no DataRowView and get no links.
        if (row == null)
        {
            return;
        }
        RadButtonElement myButton;
        int i;
        int i2;
        if (e.Column.Name == "_StatementShortName")
        {
            myButton = new RadButtonElement();
            // Clearing on every pass keeps buttons from piling up when the grid formats the same
            // cell element again.
            e.CellElement.Children.Clear();
            // The path is read by position 11, so the bound table needs at least twelve columns. A
            // DBNull there becomes an empty string, for which File.Exists is false.
            vFilePath = row.Row.ItemArray[11].ToString();
            if (File.Exists(vFilePath))
            {
                if (e.CellElement.Children.Count > 1)
                {
                    for (i = 0; i < e.CellElement.Children.Count; i++)
                    {
                        if (e.CellElement.Children[i] is RadButtonElement)
                        {
                            e.CellElement.Children.RemoveAt(i);
                            break;
                        }
                    }
                    e.CellElement.Text = string.Empty;
                }
                else
                {
                    // Hover restyling applies only when the tag path contains instance.xml;
                    // myButton_MouseLeave reverses it under the same test.
                    myButton.MouseEnter += delegate(object buttonSender, EventArgs buttonArgs)
                    {
                        gridControl.Cursor = Cursors.Hand;
                        RadButtonElement linkButton = (buttonSender as RadButtonElement);
                        if (ValueConverter.ToText(linkButton.Tag).Contains("instance.xml"))
                        {
                            linkButton.ForeColor = Color.Red;
                            linkButton.Font = new Font(linkButton.Font, FontStyle.Regular);
                        }
                    };
                    myButton.MouseLeave += myButton_MouseLeave;
                    myButton.Click += OnOpenFileClick;
                    e.CellElement.Children.Add(myButton);
                    myButton.Text = "Invalid file format";
                    myButton.Tag = vFilePath;
                    e.CellElement.ForeColor = System.Drawing.Color.Black;
                    myButton.AutoSize = false;
                    // The width is the measured cell text plus 20 pixels, with a fixed height of
                    // 20.
                    myButton.Size = new System.Drawing.Size(TextRenderer.MeasureText(e.CellElement.Text, e.CellElement.Font).Width + 20, 20);
                    myButton.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                    myButton.ButtonFillElement.NumberOfColors = 1;
                    myButton.ForeColor = System.Drawing.Color.Blue;
                    myButton.NotifyParentOnMouseInput = true;
                    myButton.BorderElement.Visibility = ElementVisibility.Collapsed;
                }
            }
            else
            {
                // With no file on disk, the first button child is removed and the cell text is
                // blanked.
                for (i2 = 0; i2 < e.CellElement.Children.Count; i2++)
                {
                    if (e.CellElement.Children[i2] is RadButtonElement)
                    {
                        e.CellElement.Children.RemoveAt(i2);
                        break;
                    }
                }
                e.CellElement.Text = string.Empty;
            }
        }
        else if (e.Column.Name == "Label")
        {
            myButton = new RadButtonElement();
            e.CellElement.Children.Clear();
            // Position 1 of the row holds the value link; an empty value adds no button.
            vValueLink = row.Row.ItemArray[1].ToString();
            if (vValueLink != string.Empty)
            {
                myButton.MouseHover += myButton_MouseHover;
                myButton.MouseLeave += valueLinkButton_MouseLeave;
                // The clipboard is cleared before the check, so an empty tag leaves the clipboard
                // empty.
                myButton.Click += delegate(object buttonSender, EventArgs buttonArgs)
                {
                    RadButtonElement button = (RadButtonElement)buttonSender;
                    string messageText = button.Tag.ToString();
                    Clipboard.Clear();
                    if (messageText != "")
                    {
                        Clipboard.SetText(messageText);
                    }
                };
                e.CellElement.Children.Add(myButton);
                myButton.Text = "Copy Element Value Link";
                myButton.Tag = vValueLink;
                e.CellElement.ForeColor = System.Drawing.Color.Black;
                myButton.AutoSize = false;
                myButton.Size = new System.Drawing.Size(120, 18);
                myButton.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                myButton.ButtonFillElement.NumberOfColors = 1;
                myButton.ForeColor = System.Drawing.Color.Blue;
                myButton.NotifyParentOnMouseInput = true;
                myButton.BorderElement.Visibility = ElementVisibility.Collapsed;
            }
            RadButtonElement xButton = new RadButtonElement();
            // Position 3 of the row holds the XPath; it gets its own button even when the value
            // link is empty.
            vXPath = row.Row.ItemArray[3].ToString();
            if (vXPath != string.Empty)
            {
                xButton.MouseHover += xButton_MouseHover;
                xButton.MouseLeave += delegate(object buttonSender, EventArgs buttonArgs)
                {
                    gridControl.Cursor = Cursors.Default;
                    RadButtonElement button = (buttonSender as RadButtonElement);
                    button.ForeColor = System.Drawing.Color.Blue;
                    button.Font = new Font(button.Font, FontStyle.Underline);
                };
                // Works the same way as the value link click: clear the clipboard, then copy the
                // tag if it is non-empty.
                xButton.Click += delegate(object buttonSender, EventArgs buttonArgs)
                {
                    RadButtonElement button = (RadButtonElement)buttonSender;
                    Clipboard.Clear();
                    string messageText = button.Tag.ToString();
                    if (messageText != "")
                    {
                        Clipboard.SetText(messageText);
                    }
                };
                e.CellElement.Children.Add(xButton);
                xButton.Text = "Copy XPath";
                xButton.Tag = vXPath;
                e.CellElement.ForeColor = System.Drawing.Color.Black;
                xButton.AutoSize = false;
                xButton.Size = new System.Drawing.Size(120, 18);
                // The XPath link goes below the value link when that was added first; alone, it
                // takes the top of the cell.
                xButton.Location = new Point(0, vValueLink != string.Empty ? 25 : 0);
                xButton.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                xButton.ButtonFillElement.NumberOfColors = 1;
                xButton.ForeColor = System.Drawing.Color.Blue;
                xButton.NotifyParentOnMouseInput = true;
                xButton.BorderElement.Visibility = ElementVisibility.Collapsed;
            }
        }
    }
    /// <summary>
    /// Hands the stored path to Process.Start; an empty tag is ignored.
    /// </summary>
    protected void OnOpenFileClick(object sender, EventArgs e)
    {
        RadButtonElement button = (RadButtonElement)sender;
        String messageText = button.Tag.ToString();
        if (messageText != "")
        {
            Process.Start(messageText);
        }
    }
    /// <summary>
    /// Resets the cursor for any button but restores the blue underlined style only for
    /// instance.xml paths, matching the MouseEnter lambda.
    /// </summary>
    private void myButton_MouseLeave(object sender, EventArgs e)
    {
        gridControl.Cursor = Cursors.Default;
        RadButtonElement button = (sender as RadButtonElement);
        if (ValueConverter.ToText(button.Tag).Contains("instance.xml"))
        {
            button.ForeColor = Color.Blue;
            button.Font = new Font(button.Font, FontStyle.Underline);
        }
    }
    /// <summary>
    /// Hover style for the value link button: hand cursor and red regular text, undone by
    /// valueLinkButton_MouseLeave.
    /// </summary>
    private void myButton_MouseHover(object sender, EventArgs e)
    {
        gridControl.Cursor = Cursors.Hand;
        RadButtonElement button = (sender as RadButtonElement);
        button.ForeColor = System.Drawing.Color.Red;
        button.Font = new Font(button.Font, FontStyle.Regular);
    }
    /// <summary>
    /// Puts back the cursor and the blue underlined link look after hover.
    /// </summary>
    private void valueLinkButton_MouseLeave(object sender, EventArgs e)
    {
        gridControl.Cursor = Cursors.Default;
        RadButtonElement button = (sender as RadButtonElement);
        button.ForeColor = System.Drawing.Color.Blue;
        button.Font = new Font(button.Font, FontStyle.Underline);
    }
    /// <summary>
    /// Hover style for the XPath button, undone by the MouseLeave lambda added in CellFormatting.
    /// </summary>
    private void xButton_MouseHover(object sender, EventArgs e)
    {
        gridControl.Cursor = Cursors.Hand;
        RadButtonElement button = (sender as RadButtonElement);
        button.ForeColor = System.Drawing.Color.Red;
        button.Font = new Font(button.Font, FontStyle.Regular);
    }
}
