using System.Collections.Generic;
using FarPoint.Win.Spread;

namespace VDrawHelper
{
    public partial class VDraw
    {
        /// <summary>Default layer used by SET_DEFAULT_LAYER and the outline spec table.</summary>
        public static string layerName = "0";
        /// <summary>Default text style name.</summary>
        public static string textName = "Standard";
        /// <summary>Default dimension style name.</summary>
        public static string dimName = "Standard";
        /// <summary>Name of the shared block holding the outline spec table.</summary>
        public static string outlineSpecBlkName = "OUTLINE_SPEC_TABLE";

        /// <summary>True when the cell has a value.</summary>
        private bool verifyCell(Cell cell)
        {
            return cell != null && cell.Value != null;
        }

        /// <summary>True when there are at least count cells and the first count all have a value.</summary>
        private bool verifyCells(List<Cell> cells, int count)
        {
            if (cells == null || cells.Count < count)
            {
                return false;
            }
            for (int i = 0; i < count; i++)
            {
                if (!verifyCell(cells[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when the first count cells all hold a number; values gets them in order (it is
        /// empty when the check fails).
        /// </summary>
        private bool verifyDoubleCells(List<Cell> cells, int count, out List<double> values)
        {
            values = new List<double>();
            if (!verifyCells(cells, count))
            {
                return false;
            }
            for (int i = 0; i < count; i++)
            {
                double value;
                if (!double.TryParse(cells[i].Value.ToString().Trim(), out value))
                {
                    values.Clear();
                    return false;
                }
                values.Add(value);
            }
            return true;
        }

        /// <summary>
        /// One string per cell (null for an empty cell) for the first count cells; -1 = all cells.
        /// </summary>
        private List<string> returnStringList(List<Cell> cells, int count)
        {
            int n = count < 0 ? cells.Count : System.Math.Min(count, cells.Count);
            List<string> list = new List<string>(n);
            for (int i = 0; i < n; i++)
            {
                list.Add(cells[i].Value != null ? cells[i].Value.ToString() : null);
            }
            return list;
        }
    }
}
