using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using Xunit;

// Windows Forms under Mono is not thread-safe: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VDrawHelper.Tests
{
    /// <summary>
    /// Joins the library as a host does: a VDComp, a VDraw on its document and a sheet of rows.
    /// A row is one string with its cells split on tabs; an empty cell stays empty.
    /// </summary>
    internal class Host
    {
        public readonly VDComp Comp = new VDComp();
        public readonly VDraw Draw;
        public readonly SheetView Sheet;

        public Host(params string[] rows)
        {
            Draw = new VDraw(Comp);
            Sheet = Rows(rows);
            Draw.SetSheetView(Sheet);
        }

        public vdDocument Doc { get { return Comp.vdDoc; } }
        public vdEntities Entities { get { return Doc.ActiveLayOut.Entities; } }
        public Cell this[int row, int column] { get { return Sheet.Cells[row, column]; } }

        public static SheetView Rows(params string[] rows)
        {
            SheetView sheet = new SheetView();
            sheet.RowCount = Math.Max(rows.Length, 1);
            sheet.ColumnCount = Math.Max(30, rows.Select(r => r.Split('\t').Length).DefaultIfEmpty(0).Max());
            for (int row = 0; row < rows.Length; row++)
            {
                string[] cells = rows[row].Split('\t');
                for (int col = 0; col < cells.Length; col++)
                {
                    if (cells[col] != "")
                        sheet.Cells[row, col].Value = cells[col];
                }
            }
            return sheet;
        }

        /// <summary>Runs the command in column 0 of the row.</summary>
        public void Run(int row)
        {
            Draw.RunCommand(Sheet.Cells[row, 0], Sheet);
        }

        /// <summary>Runs the command in column 0 of every row, top to bottom.</summary>
        public void RunAll()
        {
            for (int row = 0; row < Sheet.RowCount; row++)
                Run(row);
        }
    }

    /// <summary>
    /// Answers the modal dialogs (message boxes, file dialogs, the tag dialog) that a call opens:
    /// a timer, running in the dialog's own message loop, hands each new modal form to the answer.
    /// </summary>
    internal static class Dialogs
    {
        public static List<string> Answer(Action call, Action<Form> answer)
        {
            List<string> seen = new List<string>();
            HashSet<Form> handled = new HashSet<Form>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !handled.Contains(f));
                if (top == null) return;
                handled.Add(top);
                seen.Add(top.Text);
                answer(top);
            };
            timer.Start();
            try { call(); }
            finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }

        /// <summary>Closes every dialog with its accept button (OK/Save), or closes it.</summary>
        public static List<string> Accept(Action call)
        {
            return Answer(call, f =>
            {
                if (f.AcceptButton != null) f.AcceptButton.PerformClick();
                else f.Close();
            });
        }

        /// <summary>All controls of a form, nested ones included.</summary>
        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control inner in All(c))
                    yield return inner;
            }
        }
    }
}
