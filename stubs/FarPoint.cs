// Stand-in for the FarPoint Spread sheet model (FarPoint.Win.Spread), a commercial control that no
// package registry serves. It keeps only the members that the export calls (ExportPreviewForm's
// Go to Instance button): a spread of sheets, sparse cells with value, alignment and column span,
// row fonts, column widths and preferred widths. SaveExcel writes the sheets through NPOI's HSSF
// as an .xls workbook. No control, no painting, no formulas.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace FarPoint.Win.Spread
{
    public enum CellHorizontalAlignment
    {
        General,
        Left,
        Center,
        Right
    }

    public class SheetViewCollection : Collection<SheetView>
    {
    }

    public class FpSpread
    {
        private readonly SheetViewCollection sheets = new SheetViewCollection();

        public SheetViewCollection Sheets
        {
            get { return sheets; }
        }

        // Writes every sheet as one worksheet of an .xls workbook: values (numbers as numeric
        // cells, everything else as text, null and DBNull left empty), horizontal alignment,
        // column spans as merged regions, row fonts (bold and size) and column widths.
        public void SaveExcel(string fileName)
        {
            HSSFWorkbook workbook = new HSSFWorkbook();
            Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();
            foreach (SheetView view in sheets)
            {
                ISheet sheet = workbook.CreateSheet(view.SheetName);
                foreach (Cell cell in view.Cells.All)
                {
                    IRow row = sheet.GetRow(cell.Row) ?? sheet.CreateRow(cell.Row);
                    ICell target = row.CreateCell(cell.Column);
                    object value = cell.Value;
                    if (IsNumber(value))
                    {
                        target.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    }
                    else if (value != null && !(value is DBNull))
                    {
                        target.SetCellValue(Cell.TextOf(value));
                    }
                    Font font = view.Rows.FontOf(cell.Row);
                    if (cell.HorizontalAlignment != CellHorizontalAlignment.General || font != null)
                    {
                        target.CellStyle = StyleFor(workbook, styles, cell.HorizontalAlignment, font);
                    }
                    if (cell.ColumnSpan > 1)
                    {
                        sheet.AddMergedRegion(new CellRangeAddress(cell.Row, cell.Row, cell.Column, cell.Column + cell.ColumnSpan - 1));
                    }
                }
                foreach (KeyValuePair<int, Column> column in view.Columns.All)
                {
                    // Pixels to Excel's 1/256-character units (about 7 pixels to a character).
                    int units = (int)Math.Round(column.Value.Width * 256F / 7F);
                    sheet.SetColumnWidth(column.Key, Math.Max(0, Math.Min(units, 255 * 256)));
                }
            }
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream);
            }
        }

        private static bool IsNumber(object value)
        {
            return value is byte || value is sbyte || value is short || value is ushort || value is int || value is uint
                || value is long || value is ulong || value is float || value is double || value is decimal;
        }

        // One style per alignment and font, shared by the cells that have them (HSSF caps the styles
        // of a workbook at about 4000).
        private static ICellStyle StyleFor(HSSFWorkbook workbook, Dictionary<string, ICellStyle> styles, CellHorizontalAlignment alignment, Font font)
        {
            string key = alignment + "|" + (font == null ? "" : font.Bold + "|" + font.SizeInPoints.ToString(CultureInfo.InvariantCulture));
            ICellStyle style;
            if (styles.TryGetValue(key, out style))
            {
                return style;
            }
            style = workbook.CreateCellStyle();
            style.Alignment = alignment == CellHorizontalAlignment.Left ? HorizontalAlignment.Left
                : alignment == CellHorizontalAlignment.Center ? HorizontalAlignment.Center
                : alignment == CellHorizontalAlignment.Right ? HorizontalAlignment.Right
                : HorizontalAlignment.General;
            if (font != null)
            {
                IFont excelFont = workbook.CreateFont();
                excelFont.IsBold = font.Bold;
                excelFont.FontHeightInPoints = font.SizeInPoints;
                style.SetFont(excelFont);
            }
            styles[key] = style;
            return style;
        }
    }

    public class SheetView
    {
        public SheetView(string name)
        {
            SheetName = name;
            Cells = new Cells();
            Rows = new Rows();
            Columns = new Columns(this);
        }

        public string SheetName { get; set; }
        public Cells Cells { get; private set; }
        public Rows Rows { get; private set; }
        public Columns Columns { get; private set; }
    }

    public class Cell
    {
        internal Cell(int row, int column)
        {
            Row = row;
            Column = column;
            ColumnSpan = 1;
        }

        internal int Row { get; private set; }
        internal int Column { get; private set; }
        public object Value { get; set; }
        public CellHorizontalAlignment HorizontalAlignment { get; set; }
        public int ColumnSpan { get; set; }

        internal static string TextOf(object value)
        {
            return value == null || value is DBNull ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }

    // Cells, rows and columns are created on first access and kept sparse.
    internal static class Sparse
    {
        internal static T Get<K, T>(Dictionary<K, T> items, K key, Func<T> create)
        {
            T item;
            if (!items.TryGetValue(key, out item))
            {
                item = create();
                items[key] = item;
            }
            return item;
        }
    }

    public class Cells
    {
        private readonly Dictionary<long, Cell> cells = new Dictionary<long, Cell>();

        public Cell this[int row, int column]
        {
            get { return Sparse.Get(cells, ((long)row << 32) | (uint)column, () => new Cell(row, column)); }
        }

        internal IEnumerable<Cell> All
        {
            get { return cells.Values; }
        }
    }

    public class Row
    {
        public Font Font { get; set; }
    }

    public class Rows
    {
        private readonly Dictionary<int, Row> rows = new Dictionary<int, Row>();

        public Row this[int index]
        {
            get { return Sparse.Get(rows, index, () => new Row()); }
        }

        internal Font FontOf(int index)
        {
            Row row;
            return rows.TryGetValue(index, out row) ? row.Font : null;
        }
    }

    public class Column
    {
        private readonly SheetView sheet;
        private readonly int index;

        internal Column(SheetView sheet, int index)
        {
            this.sheet = sheet;
            this.index = index;
            Width = 60F;
        }

        // Width in pixels.
        public float Width { get; set; }

        // The widest text of the column's cells, measured in the row's font (or the default font),
        // plus a little padding; cells spanning several columns do not count.
        public float GetPreferredWidth()
        {
            float widest = 0F;
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                foreach (Cell cell in sheet.Cells.All)
                {
                    string text = Cell.TextOf(cell.Value);
                    if (cell.Column != index || cell.ColumnSpan > 1 || text.Length == 0)
                    {
                        continue;
                    }
                    Font font = sheet.Rows.FontOf(cell.Row) ?? SystemFonts.DefaultFont;
                    widest = Math.Max(widest, graphics.MeasureString(text, font).Width);
                }
            }
            return (float)Math.Ceiling(widest) + 4F;
        }
    }

    public class Columns
    {
        private readonly SheetView sheet;
        private readonly Dictionary<int, Column> columns = new Dictionary<int, Column>();

        internal Columns(SheetView sheet)
        {
            this.sheet = sheet;
        }

        public Column this[int index]
        {
            get { return Sparse.Get(columns, index, () => new Column(sheet, index)); }
        }

        internal IEnumerable<KeyValuePair<int, Column>> All
        {
            get { return columns; }
        }
    }
}
