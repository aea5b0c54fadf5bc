/*
 * Builds a window around one VDControl and turns tab-separated text (the built-in sample, or the
 * UTF-8 file named by the first argument) into a SheetView of command rows. The control and a
 * VDraw made on its VdComp both get that same sheet. Run passes the first cell of each row to
 * VDraw.RunCommand, top to bottom, then calls End. Rows run when the form is first shown, and
 * again on Regen after VDraw.ClearAll gets the control's document.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DataShared;
using FarPoint.Win.Spread;
using VDrawHelper;

namespace Example
{
    /// <summary>
    /// Does the host's part: a Form holding a VDControl, a SheetView of command rows (a built-in
    /// sample, or the tab-separated file given on the command line), and a VDraw that runs them.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Arguments after the first are ignored, and a missing file throws here, before any
            // form exists.
            SheetView sheet = args.Length > 0 ? ReadSheet(args[0]) : SampleSheet();

            Form form = new Form { Text = "VDraw example", Size = new Size(1000, 700) };
            VDControl control = new VDControl { Dock = DockStyle.Fill };
            form.Controls.Add(control);

            VDraw draw = new VDraw(control.VdComp);
            draw.SetSheetView(sheet);
            control.SetSheetView(sheet);
            control.SetLanguage(LanguageEnum.English);
            control.SetDatabase(Path.Combine(Path.GetTempPath(), "vdraw-example.zip"), "example", "Drawing/example.vdml");

            // Hooking Shown rather than calling Run before Application.Run means the rows execute
            // once the window is on screen.
            form.Shown += (s, e) => Run(draw, sheet);
            control.btnRegenClick += (s, e) =>
            {
                VDraw.ClearAll(control.VdComp.vdDoc);
                Run(draw, sheet);
            };
            control.btnSpreadClick += (s, e) => ShowRows(form, sheet);
            Application.Run(form);
        }

        static void Run(VDraw draw, SheetView sheet)
        {
            for (int row = 0; row < sheet.RowCount; row++)
            {
                draw.RunCommand(sheet.Cells[row, 0], sheet);
            }
            draw.End();
        }

        static SheetView SampleSheet()
        {
            // Each string is one row: tabs separate cells, and the first cell is the command word
            // handed to RunCommand. A trailing or doubled tab yields an empty cell.
            string[] rows =
            {
                "CREATE_LAYER\tOUTLINE\t1\t",
                "CREATE_LAYER\tCENTER\t4\t",
                "SET_ACTIVE_LAYER\tOUTLINE",
                "LINE\t0\t0\t100\t0\t0.3\t1\t\t1\t0",
                "CIRCLE\t50\t30\t20\t0.3\t1\t\t1",
                "SET_ACTIVE_LAYER\tCENTER",
                "LINE\t50\t5\t50\t55\t0.1\t4\t\t1\t0",
                "TEXT\t0\t70\t5\t0\t0\t0\t1\t0\t0\t\tVDraw example",
                "DIM\t0\t0\t100\t0\t50\t-15\t\t0",
                "BLOCK_OBJ\t4\t5\tSAMPLE_BLOCK\t0.5\t0.5\t120\t0",
            };
            return Parse(rows);
        }

        static SheetView ReadSheet(string path)
        {
            return Parse(File.ReadAllLines(path, Encoding.UTF8));
        }

        static SheetView Parse(string[] rows)
        {
            SheetView sheet = new SheetView();
            // RowCount is fixed before filling. ColumnCount starts at 20 and only grows, so a
            // 25-cell row widens every row to 25 columns.
            sheet.RowCount = rows.Length;
            sheet.ColumnCount = 20;
            for (int row = 0; row < rows.Length; row++)
            {
                string[] cells = rows[row].Split('\t');
                if (cells.Length > sheet.ColumnCount)
                    sheet.ColumnCount = cells.Length;
                for (int col = 0; col < cells.Length; col++)
                {
                    // Empty fields stay unset (null Value), so "LINE\t0\t0" fills columns 0 to 2
                    // and leaves the rest null.
                    if (cells[col] != "")
                        sheet.Cells[row, col].Value = cells[col];
                }
            }
            return sheet;
        }

        static void ShowRows(Form owner, SheetView sheet)
        {
            StringBuilder text = new StringBuilder();
            for (int row = 0; row < sheet.RowCount; row++)
            {
                for (int col = 0; col < sheet.ColumnCount; col++)
                {
                    text.Append(col > 0 ? "\t" : "").Append(sheet.Cells[row, col].Text);
                }
                text.AppendLine();
            }
            // TrimEnd trims only the end of the whole text: the final line break and the last
            // row's trailing tabs.
            MessageBox.Show(owner, text.ToString().TrimEnd(), "Sheet rows");
        }
    }
}
