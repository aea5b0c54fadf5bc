using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace FarPointHelper
{
    /// <summary>
    /// Cell ranges, tag look-ups and checkbox rows on a sheet. Points are (X = row, Y = column).
    /// </summary>
    public static class SheetViewHelper
    {
        /// <summary>
        /// count consecutive cells of the row starting at the column; fewer when the row ends
        /// first.
        /// </summary>
        public static List<Cell> returnCells(SheetView sv, int row, int column, int count)
        {
            List<Cell> cells = new List<Cell>();
            for (int col = column; col < column + count && col < sv.ColumnCount; col++)
            {
                cells.Add(sv.Cells[row, col]);
            }
            return cells;
        }

        public static void ClearValue(this Cell cell)
        {
            cell.Value = null;
        }

        public static void ClearValue(this List<Cell> cells)
        {
            foreach (Cell cell in cells)
            {
                cell.ClearValue();
            }
        }

        public static void ClearValue(SheetView sv, List<Point> cellPoints)
        {
            foreach (Point point in cellPoints)
            {
                sv.Cells[point.X, point.Y].ClearValue();
            }
        }

        public static void ValueAssignment(this Cell cell, object value)
        {
            cell.Value = value;
        }

        /// <summary>
        /// For each tag, the place of the first cell (row by row) whose Tag reads as that text.
        /// Tags found nowhere are left out.
        /// </summary>
        public static Dictionary<string, Point> FindCellTagPoint(SheetView sv, List<string> tags)
        {
            Dictionary<string, Point> found = new Dictionary<string, Point>();
            Dictionary<string, Point> all = FindTagDic(sv, 0, sv.RowCount - 1, 0, -1);
            foreach (string tag in tags)
            {
                Point point;
                if (all.TryGetValue(tag, out point))
                {
                    found[tag] = point;
                }
            }
            return found;
        }

        /// <summary>
        /// Every tagged cell in rows fromRow..toRow and columns fromColumn..toColumn, both ranges
        /// inclusive (toColumn -1 = the last column), as tag text -> place. Initialize passes the
        /// end tag's row as toRow; its comment only excludes the start row, so toRow is taken as
        /// inclusive. When a tag occurs twice the first cell (row by row) wins.
        /// </summary>
        public static Dictionary<string, Point> FindTagDic(SheetView sv, int fromRow, int toRow, int fromColumn, int toColumn)
        {
            Dictionary<string, Point> found = new Dictionary<string, Point>();
            int lastRow = Math.Min(toRow, sv.RowCount - 1);
            int lastColumn = toColumn < 0 ? sv.ColumnCount - 1 : Math.Min(toColumn, sv.ColumnCount - 1);
            for (int row = Math.Max(fromRow, 0); row <= lastRow; row++)
            {
                for (int col = Math.Max(fromColumn, 0); col <= lastColumn; col++)
                {
                    object tag = sv.Cells[row, col].Tag;
                    string text = tag == null ? null : tag.ToString();
                    if (!string.IsNullOrEmpty(text) && !found.ContainsKey(text))
                    {
                        found.Add(text, new Point(row, col));
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Rows firstRow..lastRow (inclusive) whose checkbox is checked. The caller (Initialize)
        /// passes no column, so the checkbox of a row is its first cell whose CellType is
        /// CheckBoxCellType; rows without one are skipped. In the layout returnDrawingRows reads,
        /// that is the column right of the start tag.
        /// </summary>
        public static List<int> GetCheckBoxValues(SheetView sv, int firstRow, int lastRow)
        {
            List<int> rows = new List<int>();
            int last = Math.Min(lastRow, sv.RowCount - 1);
            for (int row = Math.Max(firstRow, 0); row <= last; row++)
            {
                for (int col = 0; col < sv.ColumnCount; col++)
                {
                    Cell cell = sv.Cells[row, col];
                    if (cell.CellType is CheckBoxCellType)
                    {
                        if (IsChecked(cell))
                        {
                            rows.Add(row);
                        }
                        break;
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// Rows checkBoxCell.X..endRow (inclusive) whose cell in column checkBoxCell.Y is a checked
        /// checkbox. The tag rows themselves normally hold no checkbox and so are not returned.
        /// </summary>
        public static List<int> GetCheckBoxValues(SheetView sv, Point checkBoxCell, int endRow)
        {
            List<int> rows = new List<int>();
            if (checkBoxCell.Y < 0 || checkBoxCell.Y >= sv.ColumnCount)
            {
                return rows;
            }
            int last = Math.Min(endRow, sv.RowCount - 1);
            for (int row = Math.Max(checkBoxCell.X, 0); row <= last; row++)
            {
                Cell cell = sv.Cells[row, checkBoxCell.Y];
                if (cell.CellType is CheckBoxCellType && IsChecked(cell))
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        private static bool IsChecked(Cell cell)
        {
            object value = cell.Value;
            if (value == null)
            {
                return false;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            string text = value.ToString().Trim();
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
