using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;

/// <summary>
/// Edits a grid value together with the rows linked to it: the plus, minus and clone values of a
/// clone or plus/minus row, or the direction, description, entity scheme and company address of a
/// tag row. ShowDialog gives Yes to save this row, OK to save the linked rows too, or Cancel.
/// </summary>
internal sealed class ValueEditDialog : RadForm
{
    public enum EditMode
    {
        Clone,
        PlusMinus
    }

    private static readonly string[] keys = { "plus", "minus", "clone", "tag_direction", "tag_description", "tag_entity_scheme", "tag_address_company" };
    private readonly Dictionary<string, TextBox> boxes = new Dictionary<string, TextBox>();

    public ValueEditDialog(EditMode mode, string value, string minus, string clone)
    {
        Text = mode == EditMode.Clone ? "Clone value" : "Plus and minus values";
        AddBox("plus", mode == EditMode.Clone ? "Value" : "Plus", value);
        AddBox("minus", "Minus", minus);
        AddBox("clone", "Clone", clone);
        AddButtons();
    }

    /// <summary>
    /// The tag comes as "direction;description;scheme"; a blank direction takes the report's sign
    /// direction.
    /// </summary>
    public ValueEditDialog(string signDirection, string value, string address, string tag)
    {
        string[] parts = (tag ?? string.Empty).Split(new char[] { ';' }, 3);
        Text = "Tag value";
        AddBox("plus", "Value", value);
        AddBox("tag_direction", "Direction", ValueConverter.IsBlank(parts[0]) ? signDirection : parts[0]);
        AddBox("tag_description", "Description", parts.Length > 1 ? parts[1] : string.Empty);
        AddBox("tag_entity_scheme", "Entity scheme", parts.Length > 2 ? parts[2] : string.Empty);
        AddBox("tag_address_company", "Company address", address);
        AddButtons();
    }

    /// <summary>
    /// Every key is present; one that this dialog does not edit is empty.
    /// </summary>
    public Dictionary<string, string> Values
    {
        get { return keys.ToDictionary(key => key, key => boxes.ContainsKey(key) ? boxes[key].Text : string.Empty); }
    }

    private void AddBox(string key, string caption, string value)
    {
        int top = 12 + boxes.Count * 30;
        Controls.Add(new Label { Text = caption, Location = new Point(12, top + 3), AutoSize = true });
        boxes[key] = new TextBox { Text = value ?? string.Empty, Location = new Point(130, top), Width = 300 };
        Controls.Add(boxes[key]);
    }

    private void AddButtons()
    {
        int top = 12 + boxes.Count * 30 + 10;
        Button yes = new Button { Text = "Save this row", DialogResult = DialogResult.Yes, Location = new Point(12, top), Width = 130 };
        Button ok = new Button { Text = "Save linked rows too", DialogResult = DialogResult.OK, Location = new Point(150, top), Width = 150 };
        Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(308, top), Width = 122 };
        Controls.AddRange(new Control[] { yes, ok, cancel });
        AcceptButton = yes;
        CancelButton = cancel;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(442, top + 40);
    }
}
