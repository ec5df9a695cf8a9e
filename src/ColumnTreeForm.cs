/*
 * Builds and runs up to three drop-down trees that choose levels of a page hierarchy, and keeps
 * grid column names and stored layout rows in step when nodes are renamed or removed.
 * BuildPageTrees reads level definitions from pageTable and fills each tree either from a fixed
 * node hierarchy through LoadChildNodes or from a stored list split on '|' through
 * PopulateTreeNodes; only trees filled from a list get editing handlers. The levelTrees,
 * levelDropDowns, levelLabels, levelPanels and levelButtons collections are indexed by level from
 * 1, and each tree is shown under its drop-down and hidden again by the selection and popup
 * handlers. Renames pass through ValidateNodeName and removals through the NodeRemoved handler;
 * both rewrite matching column names, layout rows and the page's column list in activeStore and
 * mark it changed. BuildRelatedData separately copies a subtree of report rows into ClonedTable
 * and links them with a parent-child relation.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI;

public sealed partial class ColumnTreeForm : RadForm
{
    private void HandleMouseDown(Object sender, MouseEventArgs args)
    {

    }

    private void HandleNoOpEvent(Object sender, EventArgs args)
    {
    }

    /// <summary>
    /// Hides only the sending tree when a tree raises the event; any other sender hides all three
    /// trees.
    /// </summary>
    private void HidePopupTrees(Object sender, EventArgs args)
    {
        if (sender is RadTreeView)
        {
            ((RadTreeView)sender).Hide();
        }
        else
        {
            dropDownTreeOne.Hide();
            dropDownTreeTwo.Hide();
            dropDownTreeThree.Hide();
        }
    }

    /// <summary>
    /// Hides the trees and also the drop-down's own popup, so the tree shown under a drop-down acts
    /// as its list. The sender must be a RadDropDownListElement or the cast throws.
    /// </summary>
    private void HideDropDownPopup(Object sender, System.ComponentModel.CancelEventArgs args)
    {
        dropDownTreeOne.Hide();
        dropDownTreeTwo.Hide();
        dropDownTreeThree.Hide();
        Telerik.WinControls.UI.RadDropDownListElement element = (Telerik.WinControls.UI.RadDropDownListElement)sender;
        element.Popup.Visible = false;
    }

    /// <summary>
    /// Places the tree 20 pixels below the point DropDownLocation returns for the drop-down, at the
    /// same width. BringToFront keeps it above sibling controls it overlaps.
    /// </summary>
    private void ShowTreeBelow(RadTreeView tree, RadDropDownList dropDown)
    {
        Point location = DropDownLocation(dropDown);
        tree.Visible = true;
        tree.Top = location.Y + 20;
        tree.Left = location.X;
        tree.Width = dropDown.Width;
        tree.BringToFront();
    }

    /// <summary>
    /// The element's AccessibleName is parsed as a level number to pick its tree.
    /// </summary>
    private void HandlePopupClosing(Object sender, RadPopupClosingEventArgs args)
    {
        Telerik.WinControls.UI.RadDropDownListElement element = (Telerik.WinControls.UI.RadDropDownListElement)sender;
        RadTreeView tree = levelTrees[ValueConverter.ToInt(element.AccessibleName)];
        Point clientPoint = tree.PointToClient(Control.MousePosition);
        RadElement hitElement = tree.ElementTree.GetElementAtPoint(clientPoint);
        // If the mouse is over an element of that tree, the click is inside the tree, so the trees
        // are left visible.
        if (hitElement != null)
        {
            return;
        }
        dropDownTreeOne.Hide();
        dropDownTreeTwo.Hide();
        dropDownTreeThree.Hide();
    }

    /// <summary>
    /// Nodes built with AllowDrop false had a prefix added to their text in BuildPageTrees; here
    /// the displayed text drops that prefix and shows another one, while the node's own Text is
    /// left unchanged.
    /// </summary>
    private void FormatNodeText(Object sender, TreeNodeFormattingEventArgs args)
    {
        if (args.Node != null && !args.Node.AllowDrop)
        {
            (args.NodeElement.ContentElement).Text = ResourceStrings.ckz(-733966425) + args.Node.Text.Replace(ResourceStrings.ckz(-733966346), String.Empty);
        }
    }

    /// <summary>
    /// A node's Tag holds whether it may be selected; any node whose Tag does not convert to true
    /// cannot be selected.
    /// </summary>
    private void CancelUnselectableNode(Object sender, RadTreeViewCancelEventArgs args)
    {
        if (args.Node != null && !ValueConverter.ToBool(args.Node.Tag))
        {
            args.Cancel = true;
        }
    }

    private void HandleNodeSelected(Object sender, Telerik.WinControls.UI.RadTreeViewEventArgs args)
    {
        // suppressEvents is true while AddNewNode inserts a node, so that selection change is
        // ignored.
        if (suppressEvents || args.Node == null)
        {
            return;
        }
        // Removing a fixed text from the tree's Name leaves the level number, which picks the
        // matching drop-down.
        if (!ValueConverter.ToBool(args.Node.Tag))
        {
            args.TreeView.SelectedNodes.Clear();
            levelDropDowns[ValueConverter.ToInt(args.TreeView.Name.Replace(ResourceStrings.ckz(-733966363), String.Empty))].Text = String.Empty;
            return;
        }
        // In the checkbox tree, choices come from checks, so the drop-down text stays empty.
        if (args.TreeView.CheckBoxes)
        {
            levelDropDowns[ValueConverter.ToInt(args.TreeView.Name.Replace(ResourceStrings.ckz(-733966363), String.Empty))].Text = String.Empty;
            return;
        }
        levelDropDowns[ValueConverter.ToInt(args.TreeView.Name.Replace(ResourceStrings.ckz(-733966363), String.Empty))].Text = args.TreeView.SelectedNode.Text;
        // A right click leaves the tree open so its context menu can be used.
        if (MouseButtons == MouseButtons.Right)
        {
            return;
        }
        dropDownTreeOne.Hide();
        dropDownTreeTwo.Hide();
        dropDownTreeThree.Hide();
    }

    /// <summary>
    /// Cleans and checks a new node name, then carries the rename into grid columns, layout rows
    /// and the page's column list. If the edit is cancelled, nothing after that point runs.
    /// </summary>
    private void ValidateNodeName(Object sender, TreeNodeValidatingEventArgs args)
    {
        RadTreeView tree = args.TreeView;
        if (ValueConverter.IsBlank(args.NewValue))
        {
            args.Cancel = true;
            return;
        }
        String text = ValueConverter.ToText(args.NewValue);
        // Several fixed substrings are removed and one is replaced, so the name can end up empty
        // even when the input was not blank.
        text = text.Replace(ResourceStrings.ckz(-733887272), String.Empty).Replace(ResourceStrings.ckz(-733874617), String.Empty).Replace(ResourceStrings.ckz(-733966354), String.Empty).Replace(ResourceStrings.ckz(-733886897), String.Empty).Replace(ResourceStrings.ckz(-733872746), ResourceStrings.ckz(-733966826)).Replace(ResourceStrings.ckz(-733915064), String.Empty).Replace(ResourceStrings.ckz(-733938022), String.Empty);
        if (text.Length <= 0)
        {
            args.Cancel = true;
            return;
        }
        args.NewValue = text;
        // A name that starts with a digit is not rejected; the old name is restored and the rest
        // of the steps run with it.
        if (Char.IsDigit(text[0]))
        {
            args.NewValue = args.OldValue;
        }
        Int32 index;
        // Only top-level nodes are compared, ignoring case and surrounding spaces, so renaming to
        // " sales " when "Sales" exists is cancelled and validationMessage is set.
        for (index = 0; index < tree.Nodes.Count; index++)
        {
            if (!args.Node.Equals(tree.Nodes[index]) && tree.Nodes[index].Text.ToLower().Trim() == ValueConverter.ToText(args.NewValue).ToLower().Trim())
            {
                args.Cancel = true;
                validationMessage = ResourceStrings.ckz(-733966822);
                return;
            }
        }
        if (!args.TreeView.CheckBoxes)
        {
            levelDropDowns[ValueConverter.ToInt(args.TreeView.Name.Replace(ResourceStrings.ckz(-733966363), String.Empty))].Text = args.NewValue.ToString();
        }
        // The node's Name follows its text because SaveNodeOrder and the column prefixes are built
        // from Name.
        args.Node.Name = args.NewValue.ToString();
        // Columns are matched by tree Tag, a fixed separator and the node name. For example, with
        // Tag "P" and a rename from "A" to "B", any column whose name contains "P", the separator
        // and "A" has that part swapped for "P", the separator and "B".
        String oldPrefix = ValueConverter.ToText(tree.Tag) + ResourceStrings.ckz(-733877878) + ValueConverter.ToText(args.OldValue);
        String newPrefix = ValueConverter.ToText(tree.Tag) + ResourceStrings.ckz(-733877878) + ValueConverter.ToText(args.NewValue);
        for (Int32 columnIndex = FirstDataColumn; columnIndex < DataGrid.ColumnCount; columnIndex++)
        {
            String columnName = String.Empty;
            if (DataGrid.Columns[columnIndex].Name.Contains(oldPrefix))
            {
                columnName = DataGrid.Columns[columnIndex].Name;
                String renamedColumn = columnName.Replace(oldPrefix, newPrefix);
                // Every layout row stored for the old column name in this language and project is
                // given the new name before the grid column is renamed.
                foreach (DataRow row in activeStore.ColumnLayouts.Select(ResourceStrings.ckz(-733966762) + columnName + ResourceStrings.ckz(-733942702) + LanguageCode + ResourceStrings.ckz(-733897064) + ProjectKey + ResourceStrings.ckz(-733939462)))
                {
                    row[ResourceStrings.ckz(-733897169)] = renamedColumn;
                }
                DataGrid.Columns[columnIndex].Name = renamedColumn;
                DataGrid.Columns[columnIndex].HeaderText = ResourceStrings.ckz(-733966782) + ColumnHeaderText(renamedColumn);
            }
        }
        // Finds the page's column-list row, or creates it with a new Guid key, type value 1
        // (SaveNodeOrder writes 2), language, owner and project.
        DataRow settingsRow = columnKinds.FindRow(activeStore.ColumnLayouts, ResourceStrings.ckz(-733886543) + PageName + ResourceStrings.ckz(-733895576) + ProjectKey + ResourceStrings.ckz(-733942702) + LanguageCode + ResourceStrings.ckz(-733966773));
        if (settingsRow == null)
        {
            settingsRow = activeStore.ColumnLayouts.NewRow();
            activeStore.ColumnLayouts.Rows.Add(settingsRow);
            settingsRow[ResourceStrings.ckz(-733966485)] = Guid.NewGuid().ToString();
            settingsRow[ResourceStrings.ckz(-733874719)] = PageName;
            settingsRow[ResourceStrings.ckz(-733896795)] = 1;
            settingsRow[ResourceStrings.ckz(-733896991)] = LanguageCode;
            settingsRow[ResourceStrings.ckz(-733966437)] = activeStore.OwnerId;
            settingsRow[ResourceStrings.ckz(-733896762)] = ProjectKey;
        }

        String columnList = String.Empty;
        // The list is rebuilt from the current grid columns from FirstDataColumn on, joined with a
        // separator; Trim('|') then removes '|' from both ends.
        for (Int32 i = FirstDataColumn; i < DataGrid.ColumnCount; i++)
        {
            columnList = columnList + DataGrid.Columns[i].Name + ResourceStrings.ckz(-733886314);
        }
        String joined = columnList;
        settingsRow[ResourceStrings.ckz(-733896963)] = columnList = joined.Trim('|');
        activeStore.HasChanges = true;
        // The grid is refreshed and AfterColumnChange runs only after the stored list matches the
        // grid.
        DataGrid.TableElement.Update(GridUINotifyAction.StateChanged);
        AfterColumnChange();
    }

    /// <summary>
    /// Runs after ValidateNodeName has set the node's new Name, so the saved order holds the new
    /// name.
    /// </summary>
    private void HandleNodeEdited(Object sender, TreeNodeEditedEventArgs args)
    {
        SaveNodeOrder(args.TreeView);
    }

    private void AddNewNode(Object sender, EventArgs args)
    {
        // suppressEvents stops HandleNodeSelected from reacting while the node is added and
        // edited.
        suppressEvents = true;
        // The button's Tag holds the level number that BuildPageTrees stored in it.
        Int32 level = ValueConverter.ToInt(((RadButton)sender).Tag);
        RadTreeNode node = new RadTreeNode(NewNodeName(levelTrees[level]));
        // A Tag of true marks the new node selectable.
        node.Tag = true;
        node.Name = node.Text;
        if (levelTrees[level].CheckBoxes)
        {
            node.CheckType = CheckType.CheckBox;
            node.CheckState = ToggleState.On;
        }
        levelTrees[level].Nodes.Add(node);
        if (!levelTrees[level].CheckBoxes)
        {
            levelDropDowns[level].Text = node.Text;
        }
        // Inline editing starts at once, so the name from NewNodeName passes through
        // ValidateNodeName when the edit ends.
        node.BeginEdit();
        suppressEvents = false;
    }

    /// <summary>
    /// Shows and fills one tree per level for PageName, up to three levels, and sets the label,
    /// drop-down and editing options for each.
    /// </summary>
    private void BuildPageTrees()
    {
        // The title comes from the first matching page row, so at least one row must match
        // PageName.
        DataRow[] pageRows = pageTable.Select(ResourceStrings.ckz(-733878344) + PageName + ResourceStrings.ckz(-733887272));
        titleLabel.Text = ValueConverter.ToText(pageRows[0][ResourceStrings.ckz(-733875083)]);
        DataRow[] levelRows = null;
        // The level definitions are the child rows of the first page row that has any; levelCount
        // is set to their number.
        for (Int32 i = 0; i < pageRows.Length; i++)
        {
            levelRows = pageTable.Select(ResourceStrings.ckz(-733966737) + ValueConverter.ToText(pageRows[i][ResourceStrings.ckz(-733875132)]) + ResourceStrings.ckz(-733966696));
            if (levelRows.Length > 0)
            {
                levelCount = levelRows.Length;
                break;
            }
        }
        for (Int32 level = 0; level < levelRows.Length; level++)
        {
            // More than three levels are not shown: levelCount is capped at 3 and the rest are
            // skipped after a log entry.
            if (level > 2)
            {
                levelCount = 3;
                Logger.Write(ResourceStrings.ckz(-733966658));
                break;
            }
            DataRow fixedRoot = columnKinds.FindRow(pageTable, ResourceStrings.ckz(-733966737) + ValueConverter.ToText(levelRows[level][ResourceStrings.ckz(-733875132)]) + ResourceStrings.ckz(-733966675));
            // With no fixed root row, the level is filled from a stored name list, or skipped with
            // a log entry when the needed column is blank, leaving its drop-down and label hidden.
            if (fixedRoot == null)
            {
                if (!ValueConverter.IsBlank(levelRows[level][ResourceStrings.ckz(-733874813)]))
                {
                    PopulateTreeNodes(levelTrees[level + 1], ValueConverter.ToText(levelRows[level][ResourceStrings.ckz(-733875463)]));
                }
                else
                {
                    Logger.Write(ResourceStrings.ckz(-733966643));
                    continue;
                }
            }
            levelDropDowns[level + 1].Visible = true;
            levelLabels[level + 1].Visible = true;
            RadTreeView tree = levelTrees[level + 1];
            // The tree's Tag is the key that SaveNodeOrder, ValidateNodeName and the NodeRemoved
            // handler use in their lookups and column prefixes.
            tree.Tag = ValueConverter.ToText(levelRows[level][ResourceStrings.ckz(-733875463)]);
            levelLabels[level + 1].Text = ValueConverter.ToText(levelRows[level][ResourceStrings.ckz(-733875083)]);
            if (fixedRoot != null)
            {
                RadTreeNode rootNode = new RadTreeNode(ValueConverter.ToText(fixedRoot[ResourceStrings.ckz(-733875083)]));
                rootNode.Name = ValueConverter.ToText(fixedRoot[ResourceStrings.ckz(-733875463)]);
                // The root's Tag copies the same flag that decides whether it has a check box, so
                // a root without one cannot be selected.
                if (!ValueConverter.ToBool(fixedRoot[ResourceStrings.ckz(-733966620)]))
                {
                    rootNode.CheckType = CheckType.None;
                }
                rootNode.Tag = ValueConverter.ToBool(fixedRoot[ResourceStrings.ckz(-733966620)]);
                // When both flags are set, AllowDrop false marks the node for FormatNodeText and
                // its text gets a prefix.
                if (ValueConverter.ToBool(fixedRoot[ResourceStrings.ckz(-733966620)]) && ValueConverter.ToBool(fixedRoot[ResourceStrings.ckz(-733874950)]))
                {
                    rootNode.AllowDrop = false;
                    rootNode.Text = ResourceStrings.ckz(-733966346) + rootNode.Text;
                }
                tree.Nodes.Add(rootNode);
                LoadChildNodes(tree, rootNode, ValueConverter.ToText(fixedRoot[ResourceStrings.ckz(-733875132)]));
            }
            else
            {
                // Trees filled from a stored list allow renaming and removing through the built-in
                // context menu; new nodes come only from the level's button.
                tree.AllowDefaultContextMenu = true;
                tree.AllowAddNewInContextMenu = false;
                tree.AllowAdd = false;
                tree.AllowEdit = true;
                tree.AllowRemove = true;
                tree.Editing += new TreeNodeEditingEventHandler((Object sender, TreeNodeEditingEventArgs args) =>
                {

                });
                tree.Edited += new TreeNodeEditedEventHandler(HandleNodeEdited);
                tree.NodeAdded += new RadTreeView.RadTreeViewEventHandler((Object sender, Telerik.WinControls.UI.RadTreeViewEventArgs args) =>
                {

                });
                tree.NodeRemoved += new RadTreeView.RadTreeViewEventHandler((Object sender, Telerik.WinControls.UI.RadTreeViewEventArgs args) =>
                {
                    // The tree is the one this handler was added to, whether the node was
                    // removed from its context menu or otherwise; the event gives the node.
                    RadTreeView removedFrom = tree;
                    String prefix = ValueConverter.ToText(removedFrom.Tag) + ResourceStrings.ckz(-733877878) + ValueConverter.ToText(args.Node.Name);
                    // The loop runs backwards because RemoveAt shifts the later columns down.
                    for (Int32 columnIndex = DataGrid.ColumnCount - 1; columnIndex >= FirstDataColumn; columnIndex--)
                    {
                        String columnName = String.Empty;
                        if (DataGrid.Columns[columnIndex].Name.Contains(prefix))
                        {
                            columnName = DataGrid.Columns[columnIndex].Name;
                            foreach (DataRow row in activeStore.ColumnLayouts.Select(ResourceStrings.ckz(-733966762) + columnName + ResourceStrings.ckz(-733942702) + LanguageCode + ResourceStrings.ckz(-733897064) + ProjectKey + ResourceStrings.ckz(-733939462)))
                            {
                                // Layout rows for a removed column are kept and only have one
                                // field set to 1.
                                row[ResourceStrings.ckz(-733896752)] = 1;
                            }
                            DataGrid.Columns.RemoveAt(columnIndex);
                        }
                    }
                    // The node is already gone from the tree, so the saved order no longer lists
                    // it.
                    SaveNodeOrder(removedFrom);
                    DataRow settingsRow = columnKinds.FindRow(activeStore.ColumnLayouts, ResourceStrings.ckz(-733886543) + PageName + ResourceStrings.ckz(-733895576) + ProjectKey + ResourceStrings.ckz(-733942702) + LanguageCode + ResourceStrings.ckz(-733966773));
                    if (settingsRow == null)
                    {
                        settingsRow = activeStore.ColumnLayouts.NewRow();
                        activeStore.ColumnLayouts.Rows.Add(settingsRow);
                        settingsRow[ResourceStrings.ckz(-733966485)] = Guid.NewGuid().ToString();
                        settingsRow[ResourceStrings.ckz(-733874719)] = PageName;
                        settingsRow[ResourceStrings.ckz(-733896795)] = 1;
                        settingsRow[ResourceStrings.ckz(-733896991)] = LanguageCode;
                        settingsRow[ResourceStrings.ckz(-733966437)] = activeStore.OwnerId;
                        settingsRow[ResourceStrings.ckz(-733896762)] = ProjectKey;
                    }
                    String columnList = String.Empty;
                    for (Int32 index = FirstDataColumn; index < DataGrid.ColumnCount; index++)
                    {
                        columnList = columnList + DataGrid.Columns[index].Name + ResourceStrings.ckz(-733886314);
                    }
                    String joined = columnList;
                    settingsRow[ResourceStrings.ckz(-733896963)] = columnList = joined.Trim('|');
                    activeStore.HasChanges = true;
                    DataGrid.TableElement.Update(GridUINotifyAction.StateChanged);
                    AfterColumnChange();
                });
                tree.ValueValidating += new TreeNodeValidatingEventHandler(ValidateNodeName);
                tree.ContextMenuOpening += new TreeViewContextMenuOpeningEventHandler((Object sender, TreeViewContextMenuOpeningEventArgs args) =>
                {
                    contextTree = args.TreeView;
                    // Menu items at positions 1 and 2 are collapsed; the menu must have at least
                    // three items.
                    args.Menu.Items[1].Visibility = ElementVisibility.Collapsed;
                    args.Menu.Items[2].Visibility = ElementVisibility.Collapsed;
                });
                levelPanels[level + 1].Visible = true;
                levelButtons[level + 1].Tag = level + 1;
                // Top padding equal to the panel height plus one pixel starts the nodes below the
                // level's button panel.
                tree.TreeViewElement.Padding = new Padding(0, levelPanels[level + 1].Height + 1, 0, 0);
            }
            tree.ExpandAll();
            // When the second top-level node has children, its first child starts selected and is
            // shown in the drop-down.
            if (tree.Nodes.Count > 1 && tree.Nodes[1].Nodes.Count > 0)
            {
                tree.SelectedNodes.Clear();
                tree.Nodes[1].Nodes[0].Selected = true;
                levelDropDowns[level + 1].Text = tree.Nodes[1].Nodes[0].Text;
            }
        }
        // Only the last built level uses check boxes, and this is set after its nodes are added.
        levelTrees[levelCount].CheckBoxes = true;
    }

    /// <summary>
    /// Adds one selectable node per name in a stored list, trimming each name and skipping blank
    /// ones.
    /// </summary>
    private void PopulateTreeNodes(RadTreeView tree, String pageName)
    {
        Boolean usedFallback = false;
        DataRow row = columnKinds.FindRow(activeStore.ColumnLayouts, ResourceStrings.ckz(-733886543) + pageName + ResourceStrings.ckz(-733942702) + LanguageCode + ResourceStrings.ckz(-733897064) + ProjectKey + ResourceStrings.ckz(-733966615));
        // Looks first for a row that includes ProjectKey; if none is found, falls back to a lookup
        // without it.
        if (row == null)
        {
            usedFallback = true;
            row = columnKinds.FindRow(activeStore.ColumnLayouts, ResourceStrings.ckz(-733886543) + pageName + ResourceStrings.ckz(-733942702) + LanguageCode + ResourceStrings.ckz(-733970164));
        }
        if (row == null)
        {
            return;
        }
        String nodeList = ValueConverter.ToText(row[ResourceStrings.ckz(-733897040)]);
        String[] names = nodeList.Split('|');
        for (Int32 i = 0; i < names.Length; i++)
        {
            names[i] = names[i].Trim();
            if (!ValueConverter.IsBlank(names[i]))
            {
                RadTreeNode node = new RadTreeNode(names[i]);
                node.Name = names[i];
                node.Tag = true;
                if (tree.CheckBoxes)
                {
                    node.CheckType = CheckType.CheckBox;
                }
                tree.Nodes.Add(node);
            }
        }
        // When the fallback row was used, SaveNodeOrder writes the list into a row for the current
        // ProjectKey, so later loads find it directly.
        if (usedFallback)
        {
            tree.Tag = pageName;
            SaveNodeOrder(tree);
        }
    }

    /// <summary>
    /// Writes the top-level node names of the tree, in order and joined with a separator, into the
    /// layout row for the tree's Tag, ProjectKey and LanguageCode. Child nodes are not saved, and
    /// the store is marked changed.
    /// </summary>
    private void SaveNodeOrder(RadTreeView tree)
    {
        activeStore.HasChanges = true;
        DataRow row = columnKinds.FindRow(activeStore.ColumnLayouts, ResourceStrings.ckz(-733886543) + ValueConverter.ToText(tree.Tag) + ResourceStrings.ckz(-733895576) + ProjectKey + ResourceStrings.ckz(-733966504) + LanguageCode + ResourceStrings.ckz(-733966615));
        if (row == null)
        {
            // A missing row is created with type value 2, which sets it apart from the column-list
            // row written with 1.
            row = activeStore.ColumnLayouts.NewRow();
            activeStore.ColumnLayouts.Rows.Add(row);
            row[ResourceStrings.ckz(-733966485)] = Guid.NewGuid().ToString();
            row[ResourceStrings.ckz(-733874719)] = ValueConverter.ToText(tree.Tag);
            row[ResourceStrings.ckz(-733896795)] = 2;
            row[ResourceStrings.ckz(-733896991)] = LanguageCode;
            row[ResourceStrings.ckz(-733966437)] = activeStore.OwnerId;
            row[ResourceStrings.ckz(-733896762)] = ProjectKey;
        }
        String order = String.Empty;
        for (Int32 i = 0; i < tree.Nodes.Count; i++)
        {
            order = order + tree.Nodes[i].Name + ResourceStrings.ckz(-733886314);
        }
        String joined = order;
        row[ResourceStrings.ckz(-733896963)] = order = joined.Trim('|');
    }

    /// <summary>
    /// Adds pageTable's child rows under parent depth-first, recursing with each row's own key.
    /// Each node's Tag holds its selectable flag, and in a checkbox tree unselectable nodes get no
    /// check box.
    /// </summary>
    private void LoadChildNodes(RadTreeView tree, RadTreeNode parent, String pageKey)
    {
        DataRow[] rows = pageTable.Select(ResourceStrings.ckz(-733966737) + pageKey + ResourceStrings.ckz(-733970144));
        for (Int32 i = 0; i < rows.Length; i++)
        {
            RadTreeNode node = new RadTreeNode(ValueConverter.ToText(rows[i][ResourceStrings.ckz(-733875083)]));
            node.Name = ValueConverter.ToText(rows[i][ResourceStrings.ckz(-733875463)]);
            node.Tag = ValueConverter.ToBool(rows[i][ResourceStrings.ckz(-733966620)]);
            if (tree.CheckBoxes && !ValueConverter.ToBool(rows[i][ResourceStrings.ckz(-733966620)]))
            {
                node.CheckType = CheckType.None;
            }
            parent.Nodes.Add(node);
            LoadChildNodes(tree, node, ValueConverter.ToText(rows[i][ResourceStrings.ckz(-733875132)]));
        }
    }

    private void BuildRelatedData()
    {
        // Clone copies only the schema, so ClonedTable starts empty; BeginLoadData pauses
        // constraint and index upkeep during the imports.
        ClonedTable = activeStore.ReportRows.Clone();
        ClonedTable.BeginLoadData();
        // The root row is looked up by AltLanguageCode, then by LanguageCode, then with neither
        // language code, and the first match wins.
        DataRow rootRow = columnKinds.FindRow(activeStore.ReportRows, ResourceStrings.ckz(-733886543) + RootPageName + ResourceStrings.ckz(-733939518) + AltLanguageCode + ResourceStrings.ckz(-733887272), false, false);
        if (rootRow == null)
        {
            rootRow = columnKinds.FindRow(activeStore.ReportRows, ResourceStrings.ckz(-733886543) + RootPageName + ResourceStrings.ckz(-733939518) + LanguageCode + ResourceStrings.ckz(-733887272), false, false);
        }
        if (rootRow == null)
        {
            rootRow = columnKinds.FindRow(activeStore.ReportRows, ResourceStrings.ckz(-733886543) + RootPageName + ResourceStrings.ckz(-733886953));
        }
        ClonedTable.ImportRow(rootRow);
        // Clearing the imported root's parent value makes it the top of the relation, since its
        // real parent is not copied.
        ClonedTable.Rows[0][ResourceStrings.ckz(-733875097)] = DBNull.Value;
        ImportChildRows(ValueConverter.ToInt(rootRow[ResourceStrings.ckz(-733900544)]));
        ClonedTable.EndLoadData();
        // The primary key and relation are added after EndLoadData, once every row of the subtree
        // is in the table.
        ClonedTable.PrimaryKey = new DataColumn[1] { ClonedTable.Columns[ResourceStrings.ckz(-733900544)] };
        dataSet = new DataSet();
        dataSet.Tables.Add(ClonedTable);
        dataSet.Relations.Add(new DataRelation(ResourceStrings.ckz(-733950067), ClonedTable.Columns[ResourceStrings.ckz(-733900544)], ClonedTable.Columns[ResourceStrings.ckz(-733875097)]));
    }

    /// <summary>
    /// Imports the child rows of parentId for PageName, each followed at once by its own children,
    /// so every parent comes before its descendants.
    /// </summary>
    private void ImportChildRows(Int32 parentId)
    {
        DataRow[] rows = activeStore.ReportRows.Select(ResourceStrings.ckz(-733970098) + parentId + ResourceStrings.ckz(-733970050) + PageName + ResourceStrings.ckz(-733970030));
        for (Int32 i = 0; i < rows.Length; i++)
        {
            ClonedTable.ImportRow(rows[i]);
            ImportChildRows(ValueConverter.ToInt(rows[i][ResourceStrings.ckz(-733900544)]));
        }
    }
}
