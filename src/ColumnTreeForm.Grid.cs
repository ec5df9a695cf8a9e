/*
 * Handles the grid events of the column tree form: mouse cursor feedback, column moves, editor
 * choice, validation, saving edited values and tooltips. ConfigureGrid sets up a fixed block of
 * hidden or pinned leading columns and records its width in FirstDataColumn. Every handler below
 * uses that boundary so that only cells at or past it count as editable data. OnEditorRequired
 * picks an editor and fills editorItems. OnCellValidating then either opens a dialog for grouped
 * rows or binds editorItems to the dropdown and remembers the old value. OnCellValueChanged
 * normalises dates, applies the scale factor and saves the value through SaveCellValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.UI;

public sealed partial class ColumnTreeForm : RadForm
{
    private void OnGridMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        // Events raised by anything other than the grid just reset the cursor, so the header move
        // cursor never lingers on other controls.
        if (!(sender is RadGridView))
        {
            DataGrid.Cursor = System.Windows.Forms.Cursors.Default;
            return;
        }

        // While the pointer shows the horizontal resize cursor, it is left alone so a column
        // resize in progress keeps its cursor.
        if (DataGrid.Cursor == System.Windows.Forms.Cursors.SizeWE)
        {
            return;
        }

        Telerik.WinControls.RadElement element = DataGrid.ElementTree.GetElementAtPoint(e.Location);

        if (element == null)
        {
            DataGrid.Cursor = System.Windows.Forms.Cursors.Default;
            return;
        }
        // The hit element can be a child of the header cell, such as its text, so its parent is
        // checked too.
        Telerik.WinControls.UI.GridHeaderCellElement headerCell = element as GridHeaderCellElement;
        if (headerCell == null && element.Parent != null)
        {
            headerCell = element.Parent as GridHeaderCellElement;
        }
        // Only headers of data columns show the move cursor. The fixed leading columns can't be
        // moved, as OnColumnsChanging enforces.
        if (headerCell != null && headerCell.ColumnIndex >= FirstDataColumn)
        {
            DataGrid.Cursor = System.Windows.Forms.Cursors.SizeAll;
            return;
        }
        DataGrid.Cursor = System.Windows.Forms.Cursors.Default;
    }

    private void OnColumnsChanging(object sender, Telerik.WinControls.Data.NotifyCollectionChangingEventArgs e)
    {
        // A move is refused when either its source or target index lies in the fixed block. For
        // example, with FirstDataColumn 12, moving column 14 to 3 is cancelled, while moving 14 to
        // 13 is allowed.
        if (e.Action == Telerik.WinControls.Data.NotifyCollectionChangedAction.Move)
        {
            if (e.OldStartingIndex < FirstDataColumn || e.NewStartingIndex < FirstDataColumn)
            {
                e.Cancel = true;
            }
        }
    }

    private void ConfigureGrid()
    {
        // Templates and columns are cleared first, so calling this again rebuilds the same layout
        // rather than adding duplicates.
        DataGrid.Templates.Clear();
        DataGrid.AllowColumnHeaderContextMenu = true;
        DataGrid.AllowCellContextMenu = true;
        DataGrid.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
        DataGrid.MasterTemplate.AllowEditRow = true;
        DataGrid.MasterTemplate.EnableSorting = true;
        DataGrid.AutoGenerateColumns = false;
        DataGrid.MasterTemplate.AllowColumnResize = true;
        DataGrid.MasterTemplate.Columns.Clear();
        DataGrid.MasterTemplate.AllowDeleteRow = false;
        DataGrid.MasterTemplate.AllowCellContextMenu = true;
        DataGrid.MasterTemplate.ShowFilteringRow = false;
        // Reordering stays off while the columns are built and bound, and is switched on at the
        // end of this method.
        DataGrid.MasterTemplate.AllowColumnReorder = false;

        // These twelve columns form the fixed block. Their order matters because FirstDataColumn
        // is taken from the column count right after them.
        DataGrid.MasterTemplate.Columns.Add("fg_tuple_id", "fg_tuple_id", "fg_tuple_id");
        DataGrid.MasterTemplate.Columns.Add("fg_tuple_code", "fg_tuple_code", "fg_tuple_code");
        DataGrid.MasterTemplate.Columns.Add("fg_id", "fg_id", "fg_id");
        DataGrid.MasterTemplate.Columns.Add("parent_of_fg_id", "parent_of_fg_id", "parent_of_fg_id");
        DataGrid.MasterTemplate.Columns.Add("fg_description", "fg_description", "fg_description");
        DataGrid.MasterTemplate.Columns.Add("fg_concept_code", "fg_concept_code", "fg_concept_code");
        DataGrid.MasterTemplate.Columns.Add("fg_fyll_order", "fg_fyll_order", "fg_fyll_order");
        DataGrid.MasterTemplate.Columns.Add("fg_dimension_order", "fg_dimension_order", "fg_dimension_order");
        DataGrid.MasterTemplate.Columns.Add("fg_mem_concept_id", "fg_mem_concept_id", "fg_mem_concept_id");
        DataGrid.MasterTemplate.Columns.Add("fg_mem_label_id", "fg_mem_label_id", "fg_mem_label_id");
        DataGrid.MasterTemplate.Columns.Add("fg_mem_is_total", "fg_mem_is_total", "fg_mem_is_total");
        DataGrid.MasterTemplate.Columns.Add("fg_mem_member_of", "fg_mem_member_of", "fg_mem_member_of");
        // Any column at or past this index is a data column to the handlers in this file, for
        // cursor, move, editor, validation and save logic.
        FirstDataColumn = DataGrid.Columns.Count;

        DataGrid.MasterTemplate.Columns["fg_tuple_id"].IsVisible = false;
        DataGrid.MasterTemplate.Columns["fg_tuple_code"].IsVisible = false;
        DataGrid.MasterTemplate.Columns["fg_id"].IsVisible = false;
        DataGrid.MasterTemplate.Columns["parent_of_fg_id"].IsVisible = false;
        // The description is the one visible fixed column. It is pinned and read-only, so it stays
        // in view while scrolling and can't be edited.
        DataGrid.MasterTemplate.Columns["fg_description"].IsPinned = true;
        DataGrid.MasterTemplate.Columns["fg_description"].ReadOnly = true;
        DataGrid.MasterTemplate.Columns["fg_description"].Width = 350;
        DataGrid.MasterTemplate.Columns["fg_description"].AllowFiltering = false;
        DataGrid.MasterTemplate.Columns["fg_description"].AllowSort = false;

        DataGrid.MasterTemplate.Columns["fg_concept_code"].IsVisible = false;
        DataGrid.MasterTemplate.Columns["fg_fyll_order"].IsVisible = false;
        DataGrid.MasterTemplate.Columns["fg_dimension_order"].IsVisible = false;
        DataGrid.MasterTemplate.Columns["fg_mem_concept_id"].IsVisible = false;
        DataGrid.MasterTemplate.Columns["fg_mem_label_id"].IsVisible = false;
        DataGrid.MasterTemplate.Columns["fg_mem_is_total"].IsVisible = false;
        DataGrid.MasterTemplate.Columns["fg_mem_member_of"].IsVisible = false;

        // Rows are kept ordered by fg_fyll_order, with fg_dimension_order breaking ties. These are
        // two hidden columns, so the user can't see the sort keys.
        DataGrid.MasterTemplate.SortDescriptors.Add("fg_fyll_order", ListSortDirection.Ascending);
        DataGrid.MasterTemplate.SortDescriptors.Add("fg_dimension_order", ListSortDirection.Ascending);

        // Binding to the "main" table with AutoGenerateHierarchy lets the grid build the nested
        // row tree, and self-reference lines draw it.
        DataGrid.DataSource = dataSet;
        DataGrid.DataMember = "main";
        DataGrid.AutoGenerateHierarchy = true;
        DataGrid.TableElement.ShowSelfReferenceLines = true;
        // Reordering is enabled only after binding. Moves that touch the fixed block are still
        // refused in OnColumnsChanging.
        DataGrid.MasterTemplate.AllowColumnReorder = true;
        DataGrid.AllowColumnReorder = true;

    }

    private void OnCellClick(object sender, GridViewCellEventArgs e)
    {
        // Rows not bound to a DataRowView, such as system rows, are ignored. Otherwise the row's
        // fg_id is passed to the store to open.
        System.Data.DataRowView rowView = e.Row.DataBoundItem as System.Data.DataRowView;
        if (rowView != null)
        {
            activeStore.OpenItem(ValueConverter.ToInt(rowView["fg_id"]));
        }
    }

    /// <summary>
    /// Expands or collapses the row, and its children when there are 10 or fewer.
    /// </summary>
    private void SetRowExpanded(GridViewRowInfo row, bool expand)
    {
        row.IsExpanded = expand;
        // The row itself always changes state. Its direct children follow only when there are 10
        // or fewer of them, so a row with 12 children expands or collapses alone.
        if (row.ChildRows.Count <= 10)
        {
            for (int index = 0; index < row.ChildRows.Count; index++)
            {
                row.ChildRows[index].IsExpanded = expand;
            }
        }
    }

    private void OnEditorRequired(object sender, EditorRequiredEventArgs e)
    {
        // Fixed columns get no custom editor, and editorItems keeps whatever it held before.
        if (DataGrid.CurrentColumn.Index < FirstDataColumn)
        {
            return;
        }

        GridViewHierarchyRowInfo currentRow = (GridViewHierarchyRowInfo)DataGrid.CurrentRow;
        // editorItems is reset before any later early return, so a stale list from an earlier cell
        // isn't reused when this row gets no dropdown.
        editorItems = new string[0];
        if (currentRow == null)
        {
            return;
        }
        System.Data.DataRowView rowView = (System.Data.DataRowView)currentRow.DataBoundItem;
        // Rows lacking either a concept id or a label id get the grid's default editor and an
        // empty item list.
        if (rowView == null || ValueConverter.IsNull(rowView["fg_mem_concept_id"]) || ValueConverter.IsNull(rowView["fg_mem_label_id"]))
        {
            return;
        }
        // The row's kind text drives the whole editor choice below. Standard kinds are handled in
        // code, and other kinds are looked up in a table.
        string kind = ValueConverter.ToText(rowView["fg_column_for_dimension_count"]);

        if (ColumnKinds.IsStandardKind(kind))
        {
            if (ColumnKinds.IsNumericKind(kind))
            {
                Telerik.WinControls.UI.GridSpinEditor spinEditor = new Telerik.WinControls.UI.GridSpinEditor();
                // Amount and count kinds take whole numbers from 0 up. The upper limit is capped
                // at 1 only when the settings row has no fd_iconic_columns value. Other numeric
                // kinds are always limited to 0 or 1.
                if (ColumnKinds.IsAmountKind(kind) || ColumnKinds.IsCountKind(kind))
                {
                    spinEditor.MinValue = 0;
                    if (ValueConverter.IsNull(activeStore.SettingsTable.Rows[0]["fd_iconic_columns"]))
                    {
                        spinEditor.MaxValue = 1;
                    }
                    spinEditor.DecimalPlaces = 0;
                }
                else
                {
                    spinEditor.MaxValue = 1;
                    spinEditor.MinValue = 0;
                    spinEditor.DecimalPlaces = 0;
                }
                e.Editor = spinEditor;
                e.EditorType = typeof(Telerik.WinControls.UI.GridSpinEditor);
            }
            else if (ColumnKinds.IsYesNoKind(kind))
            {
                // Yes/No kinds get a dropdown. Its items are bound later, in OnCellValidating,
                // from editorItems.
                editorItems = new string[] { "Yes", "No" };
                e.Editor = new RadDropDownListEditor();
                e.EditorType = typeof(RadDropDownListEditor);
            }
            else if (ColumnKinds.IsDateKind(kind))
            {
                Telerik.WinControls.UI.RadDateTimeEditor dateEditor = new RadDateTimeEditor();
                // Dates are shown as two-digit day, short month name and four-digit year, while
                // OnCellValueChanged stores them as yyyy-MM-dd text.
                dateEditor.CustomFormat = "dd-MMM-yyyy";
                e.Editor = dateEditor;
                e.EditorType = typeof(RadDateTimeEditor);
            }
            else if (ValueConverter.ToText(rowView["fg_value_type"]) == "TUPLE")
            {
                editorItems = activeStore.TupleValues;
                e.Editor = new RadDropDownListEditor();
                e.EditorType = typeof(RadDropDownListEditor);
            }
            else
            {
                Telerik.WinControls.UI.GridSpinEditor spinEditor = new Telerik.WinControls.UI.GridSpinEditor();
                spinEditor.DecimalPlaces = 0;
                e.Editor = spinEditor;
                e.EditorType = typeof(Telerik.WinControls.UI.GridSpinEditor);
            }
        }
        else
        {
            // Non-standard kinds are looked up in the comet table by kind. Single quotes in the
            // kind are doubled so the SQL string literal stays well formed, so O'X is sent as
            // O''X.
            DataRow kindRow = columnKinds.GetRow(columnKinds.GetConnection(), "select * from comet where fg_column_for_dimension_count='" + (kind ?? string.Empty).Replace("'", "''") + "'");
            if (kindRow != null)
            {
                // A CLONE kind always gets a dropdown of the store's clone values. Other kinds get
                // one only when their value_list qualifies, split on commas so "A,B,C" gives three
                // items. Without a matching row or list, the default editor stays.
                if (ColumnKinds.HasValueList(ValueConverter.ToText(kindRow["value_list"])) || kind == "CLONE")
                {
                    if (kind == "CLONE")
                    {
                        editorItems = activeStore.CloneValues;
                    }
                    else
                    {
                        editorItems = ValueConverter.ToText(kindRow["value_list"]).Split(',');

                    }
                    e.Editor = new RadDropDownListEditor();
                    e.EditorType = typeof(RadDropDownListEditor);
                }

            }

        }
    }

    private void OnCellValidating(object sender, GridViewCellCancelEventArgs e)
    {
        // Fixed columns pass validation untouched. Every rule below applies to data columns only.
        if (e.Column.Index >= FirstDataColumn)
        {
            // CHECK IF THIS IS A SIGN COLUMN AND IF USER CAN EDIT IT
            if (ValueConverter.ToText(e.Row.Cells[e.ColumnIndex].Tag) == "ALLOW-SIGN-CHANGE")
            {
                // A cell tagged ALLOW-SIGN-CHANGE never accepts a typed edit. The warning is shown
                // and the edit is cancelled.
                Logger.ShowWarning("Negative values are restricted to sign reversal.\nThis is to preserve values' accuracy and integrity");
                e.Cancel = true;
                return;
            }

            string columnName = e.Column.Name;
            System.Data.DataRowView rowView = (System.Data.DataRowView)e.Row.DataBoundItem;
            // The edit is refused for a row with no concept or label id, a row that is a member of
            // another but not marked as a total, or a row whose kind is locked.
            if (rowView == null || ValueConverter.IsNull(rowView["fg_mem_concept_id"]) || ValueConverter.IsNull(rowView["fg_mem_label_id"]) || (((!ValueConverter.IsNull(rowView["fg_mem_member_of"])) && (ValueConverter.IsNull(rowView["fg_mem_is_total"]))) || ColumnKinds.IsLockedKind(ValueConverter.ToText(rowView["fg_column_for_dimension_count"]))))
            {
                e.Cancel = true;
                return;
            }
            // Rows with fg_tuple_id -904 are edited through a dialog instead of in the cell. The
            // grid edit is cancelled, and the dialog is seeded with this row's value and its clone
            // and minus companions, each empty when missing.
            if (ValueConverter.ToText(rowView["fg_tuple_id"]) == "-904")
            {
                e.Cancel = true;
                GridViewRowInfo cloneRow, minusRow;
                FindCloneRows(e.Row, out cloneRow, out minusRow);
                string cloneValue = cloneRow != null ? ValueConverter.ToText(cloneRow.Cells[columnName].Value) : string.Empty;
                string minusValue = minusRow != null ? ValueConverter.ToText(minusRow.Cells[columnName].Value) : string.Empty;

                ValueEditDialog dialog = new ValueEditDialog(ValueEditDialog.EditMode.Clone, ValueConverter.ToText(e.Row.Cells[columnName].Value), minusValue, cloneValue);

                System.Windows.Forms.DialogResult result = dialog.ShowDialog();

                System.Collections.Generic.Dictionary<string, string> values = dialog.Values;
                // Yes saves only the edited row's "plus" value. OK also writes the clone and minus
                // values to whichever companion rows exist, in the grid and through SaveCellValue.
                // Any other result changes nothing.
                if (result == System.Windows.Forms.DialogResult.Yes || result == System.Windows.Forms.DialogResult.OK)
                {
                    e.Row.Cells[columnName].Value = values["plus"];

                    // Dialog-driven saves pass null for the concept and label ids. The in-cell
                    // path in OnCellValueChanged passes the row's ids.
                    SaveCellValue(ValueConverter.ToInt(rowView["fg_id"]), activeStore.ReportId, ValueConverter.ToText(rowView["fg_tuple_id"]), ValueConverter.ToText(rowView["fg_tuple_code"]), columnName, values["plus"], null, null);
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        if (cloneRow != null)
                        {
                            SaveCellValue(ValueConverter.ToInt(cloneRow.Cells["fg_id"].Value), activeStore.ReportId, ValueConverter.ToText(cloneRow.Cells["fg_tuple_id"].Value), ValueConverter.ToText(cloneRow.Cells["fg_tuple_code"].Value), columnName, values["clone"], null, null);
                            cloneRow.Cells[columnName].Value = values["clone"];
                        }
                        if (minusRow != null)
                        {
                            SaveCellValue(ValueConverter.ToInt(minusRow.Cells["fg_id"].Value), activeStore.ReportId, ValueConverter.ToText(minusRow.Cells["fg_tuple_id"].Value), ValueConverter.ToText(minusRow.Cells["fg_tuple_code"].Value), columnName, values["minus"], null, null);
                            minusRow.Cells[columnName].Value = values["minus"];
                        }
                    }

                }
            }

            else if (ColumnKinds.IsPlusMinusKind(ValueConverter.ToText(rowView["fg_column_for_dimension_count"])))
            {
                e.Cancel = true;
                GridViewRowInfo cloneRow, minusRow;
                FindPlusMinusRows(e.Row, out cloneRow, out minusRow);
                string cloneValue = cloneRow != null ? ValueConverter.ToText(cloneRow.Cells[columnName].Value) : string.Empty;
                string minusValue = minusRow != null ? ValueConverter.ToText(minusRow.Cells[columnName].Value) : string.Empty;

                ValueEditDialog dialog = new ValueEditDialog(ValueEditDialog.EditMode.PlusMinus, ValueConverter.ToText(e.Row.Cells[columnName].Value), minusValue, cloneValue);

                System.Windows.Forms.DialogResult result = dialog.ShowDialog();

                System.Collections.Generic.Dictionary<string, string> values = dialog.Values;
                if (result == System.Windows.Forms.DialogResult.Yes || result == System.Windows.Forms.DialogResult.OK)
                {
                    e.Row.Cells[columnName].Value = values["plus"];

                    SaveCellValue(ValueConverter.ToInt(rowView["fg_id"]), activeStore.ReportId, ValueConverter.ToText(rowView["fg_tuple_id"]), ValueConverter.ToText(rowView["fg_tuple_code"]), columnName, values["plus"], null, null);

                    // When the edited row's fg_tuple_id is -899, its new value also becomes the
                    // store's SignDirection, which seeds the tag dialog below.
                    if (ValueConverter.ToText(rowView["fg_tuple_id"]) == "-899")
                    {
                        activeStore.SignDirection = values["plus"];

                    }

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        if (cloneRow != null)
                        {
                            SaveCellValue(ValueConverter.ToInt(cloneRow.Cells["fg_id"].Value), activeStore.ReportId, ValueConverter.ToText(cloneRow.Cells["fg_tuple_id"].Value), ValueConverter.ToText(cloneRow.Cells["fg_tuple_code"].Value), columnName, values["clone"], null, null);
                            cloneRow.Cells[columnName].Value = values["clone"];
                        }
                        // The minus companion is written only when the store's Mode is 0. In any
                        // other mode it keeps its value even on OK.
                        if (minusRow != null && activeStore.Mode == 0)
                        {
                            SaveCellValue(ValueConverter.ToInt(minusRow.Cells["fg_id"].Value), activeStore.ReportId, ValueConverter.ToText(minusRow.Cells["fg_tuple_id"].Value), ValueConverter.ToText(minusRow.Cells["fg_tuple_code"].Value), columnName, values["minus"], null, null);
                            minusRow.Cells[columnName].Value = values["minus"];
                        }
                    }
                    
                }
            }

            else if (ColumnKinds.IsTagKind(ValueConverter.ToText(rowView["fg_column_for_dimension_count"])))
            {
                e.Cancel = true;
                GridViewRowInfo directionRow, descriptionRow, schemeRow, addressRow;
                FindTagRows(e.Row, out directionRow, out descriptionRow, out schemeRow, out addressRow);
                string directionValue = directionRow != null ? ValueConverter.ToText(directionRow.Cells[columnName].Value) : string.Empty;
                string descriptionValue = descriptionRow != null ? ValueConverter.ToText(descriptionRow.Cells[columnName].Value) : string.Empty;
                string schemeValue = schemeRow != null ? ValueConverter.ToText(schemeRow.Cells[columnName].Value) : string.Empty;
                string addressValue = addressRow != null ? ValueConverter.ToText(addressRow.Cells[columnName].Value) : string.Empty;

                ValueEditDialog dialog = new ValueEditDialog(activeStore.SignDirection, ValueConverter.ToText(e.Row.Cells[columnName].Value), addressValue, (directionValue + ";" + descriptionValue).Trim() + ";" + schemeValue);

                System.Windows.Forms.DialogResult result = dialog.ShowDialog();

                System.Collections.Generic.Dictionary<string, string> values = dialog.Values;
                if (result == System.Windows.Forms.DialogResult.Yes || result == System.Windows.Forms.DialogResult.OK)
                {
                    e.Row.Cells[columnName].Value = values["plus"];

                    SaveCellValue(ValueConverter.ToInt(rowView["fg_id"]), activeStore.ReportId, ValueConverter.ToText(rowView["fg_tuple_id"]), ValueConverter.ToText(rowView["fg_tuple_code"]), columnName, values["plus"], null, null);

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        
                        if (directionRow != null)
                        {
                            // With a direction row but no description or scheme row, the direction
                            // row holds all three parts as one "direction;description;scheme"
                            // string. Otherwise each part goes to its own row.
                            if(descriptionRow==null && schemeRow==null)
                            {
                                SaveCellValue(ValueConverter.ToInt(directionRow.Cells["fg_id"].Value), activeStore.ReportId, ValueConverter.ToText(directionRow.Cells["fg_tuple_id"].Value), ValueConverter.ToText(directionRow.Cells["fg_tuple_code"].Value), columnName, ((values["tag_direction"] + ";" + values["tag_description"]).Trim() + ";" + values["tag_entity_scheme"]).Trim(), null, null);
                                directionRow.Cells[columnName].Value = ((values["tag_direction"] + ";" + values["tag_description"]).Trim() + ";" + values["tag_entity_scheme"]).Trim();
                            }
                            else
                            {
                                SaveCellValue(ValueConverter.ToInt(directionRow.Cells["fg_id"].Value), activeStore.ReportId, ValueConverter.ToText(directionRow.Cells["fg_tuple_id"].Value), ValueConverter.ToText(directionRow.Cells["fg_tuple_code"].Value), columnName, values["tag_direction"], null, null);
                                directionRow.Cells[columnName].Value = values["tag_direction"];
                            }
                            
                        }
                        if (descriptionRow != null)
                        {
                            SaveCellValue(ValueConverter.ToInt(descriptionRow.Cells["fg_id"].Value), activeStore.ReportId, ValueConverter.ToText(descriptionRow.Cells["fg_tuple_id"].Value), ValueConverter.ToText(descriptionRow.Cells["fg_tuple_code"].Value), columnName, values["tag_description"] , null, null);
                            descriptionRow.Cells[columnName].Value = values["tag_description"];
                        }
                        if (schemeRow != null)
                        {
                            SaveCellValue(ValueConverter.ToInt(schemeRow.Cells["fg_id"].Value), activeStore.ReportId, ValueConverter.ToText(schemeRow.Cells["fg_tuple_id"].Value), ValueConverter.ToText(schemeRow.Cells["fg_tuple_code"].Value), columnName, values["tag_entity_scheme"], null, null);
                            schemeRow.Cells[columnName].Value = values["tag_entity_scheme"];
                        }
                        // The address row stores the dialog's tag_address_company value, the same
                        // value passed into the dialog as its third argument.
                        if (addressRow != null)
                        {
                            SaveCellValue(ValueConverter.ToInt(addressRow.Cells["fg_id"].Value), activeStore.ReportId, ValueConverter.ToText(addressRow.Cells["fg_tuple_id"].Value), ValueConverter.ToText(addressRow.Cells["fg_tuple_code"].Value), columnName, values["tag_address_company"], null, null);
                            addressRow.Cells[columnName].Value = values["tag_address_company"];
                        }
                    }
                    
                }
            }

            else
            {
                // The value before the edit is kept for the scaling check in OnCellValueChanged.
                previousCellValue = e.Row.Cells[columnName].Value;

                RadDropDownListEditor dropDownEditor = DataGrid.ActiveEditor as RadDropDownListEditor;

                if (dropDownEditor != null)
                {
                    RadDropDownListEditorElement editorElement = (RadDropDownListEditorElement)dropDownEditor.EditorElement;
                    // The list filled by OnEditorRequired is bound here. If it is a DataTable, its
                    // first column is shown, and DropDownList style forbids typing values outside
                    // the list.
                    editorElement.DataSource = editorItems;
                    if (editorItems is DataTable)
                        editorElement.DisplayMember = ((DataTable)editorItems).Columns[0].ColumnName;
                    editorElement.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
                }
            }

        }
    }

    private void OnCellValueChanged(object sender, GridViewCellEventArgs e)
    {
            // Refreshes are deferred until the block ends, so rewriting the cell below doesn't
            // redraw the grid in between. The scroll position and the refreshing flag are recorded
            // first.
            using (DataGrid.DeferRefresh())
            {
                isRefreshing = true;
                savedScrollPosition = DataGrid.TableElement.VScrollBar.Value;
                // Any value change, even in a fixed column, marks the store as changed. Only data
                // columns are normalised and saved.
                activeStore.HasChanges = true;
                if (e.Column.Index >= FirstDataColumn)
                {
                    try
                    {
                        System.Data.DataRowView rowView = e.Row.DataBoundItem as System.Data.DataRowView;

                        if (ColumnKinds.IsDateKind(ValueConverter.ToText(rowView["fg_column_for_dimension_count"])))
                        {
                            DateTime dateValue = ValueConverter.ToDate(e.Value);
                            // Dates after year 1800 are stored as yyyy-MM-dd text. Earlier or
                            // default dates clear the cell to DBNull.
                            if (dateValue.Year > 1800)
                            {
                                e.Row.Cells[e.ColumnIndex].Value = dateValue.ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                e.Row.Cells[e.ColumnIndex].Value = DBNull.Value;
                            }

                        }
                        else if (ColumnKinds.IsScalableKind(ValueConverter.ToText(rowView["fg_column_for_dimension_count"])) && ValueConverter.ToInt(activeStore.ScaleList.SelectedItem.Value) > 1 && !ValueConverter.IsBlank(e.Value))
                        {
                            // Writing the cell here raises this handler again with the multiplied
                            // value; previousCellValue, taken in OnCellValidating before the edit,
                            // is set to that value first, so the amount compared with it is
                            // multiplied once. Example: scale 1000, typed 5, stored 5000.
                            if (previousCellValue == null || ValueConverter.ToDecimal(previousCellValue) != ValueConverter.ToDecimal(e.Value))
                            {
                                previousCellValue = ValueConverter.ToDecimal(e.Value) * ValueConverter.ToInt(activeStore.ScaleList.SelectedItem.Value);
                                e.Row.Cells[e.ColumnIndex].Value = previousCellValue;
                            }
                        }



                        // The saved value is read back from the cell, not from e.Value, so the
                        // normalised date or scaled amount is what gets stored.
                        SaveCellValue(ValueConverter.ToInt(rowView["fg_id"]), activeStore.ReportId, ValueConverter.ToText(rowView["fg_tuple_id"]), ValueConverter.ToText(rowView["fg_tuple_code"]), e.Column.Name, e.Row.Cells[e.ColumnIndex].Value, rowView["fg_mem_concept_id"], rowView["fg_mem_label_id"]);



                        // In batch mode the change is only recorded, keyed
                        // "fg_id~ProjectKey~column" with value "ProjectKey~column", so fg_id 42 in
                        // column C of project P gives key "42~P~C". Otherwise the cloned table is
                        // updated at once.
                        if (columnKinds.IsBatchMode())
                        {
                            changedValues.Add(ValueConverter.ToText(rowView["fg_id"]) + "~" + ProjectKey + "~" + e.Column.Name, ProjectKey + "~" + e.Column.Name);

                        }
                        else
                        {
                            UpdateClonedTable(ValueConverter.ToInt(rowView["fg_id"]), ClonedTable, activeStore.ReportId, ProjectKey, e.Column.Name);
                        }
                    }
                    catch
                    {

                    }
                }
            }

    }

    private void OnToolTipTextNeeded(object sender, ToolTipTextNeededEventArgs e)
    {
        System.Windows.Forms.ToolTip toolTip = DataGrid.ElementTree.ComponentTreeHandler.Behavior.ToolTip;
        // The shared tooltip stays open for 20 seconds, and this is set again on each request.
        toolTip.AutoPopDelay = 20000;

        if (sender is GridDataCellElement)
        {
            GridDataCellElement element = sender as GridDataCellElement;
            string text = element.Text;
            // Cell text starting with "http" shows only the part after its last slash, so "x/y/z"
            // shows "z". Header cells show their full text.
            if (text.StartsWith("http"))
            {
                text = text.Substring(text.LastIndexOf('/') + 1);
            }
            e.ToolTipText = text;
        }
        else if (sender is GridHeaderCellElement)
        {
            GridHeaderCellElement element = sender as GridHeaderCellElement;
            string text = element.Text;
            e.ToolTipText = text;
        }
    }
}
