/*
 * Calls the VDraw and VDComp entry points directly, on documents built from tab-separated command
 * rows run through Host. Drawing is the shared sample: DrawSample runs its rows 0-7 and checks
 * that they give three entities. TempFolder gives each test a folder of its own, and Reopen loads
 * a saved file into a fresh VDComp so that output is checked apart from the live document. Check
 * turns a cell into a checked or unchecked checkbox, which is how the initialize and setting
 * sections choose the rows that run. ControlTests reuses these helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataShared;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using Xunit;

namespace VDrawHelper.Tests
{
    /// <summary>The public VDraw / VDComp calls a host makes besides RunCommand.</summary>
    public class DocumentTests
    {
        // Rows 0-7 draw: a line on layer A, a circle on layer B and, on layer A, an insert at
        // (50, 0) of block BLK built from row 8 (a circle of radius 1).
        internal static readonly string[] Drawing =
        {
            "CREATE_LAYER\tA\t1",
            "CREATE_LAYER\tB\t1",
            "SET_ACTIVE_LAYER\tA",
            "LINE\t0\t0\t10\t0",
            "SET_ACTIVE_LAYER\tB",
            "CIRCLE\t20\t0\t5",
            "SET_ACTIVE_LAYER\tA",
            "BLOCK_OBJ\t9\t9\tBLK\t1\t1\t50\t0",
            "CIRCLE\t0\t0\t1",
        };

        /// <summary>
        /// Row 8 is not run on its own because BLOCK_OBJ in row 7 takes it as its block body; the
        /// three entities are the line, the circle and the BLK insert.
        /// </summary>
        internal static Host DrawSample()
        {
            Host host = new Host(Drawing);
            for (int row = 0; row < 8; row++)
                host.Run(row);
            Assert.Equal(3, host.Entities.Count);
            return host;
        }

        internal static string TempFolder()
        {
            // The "N" format gives 32 hex digits with no hyphens, and a new GUID per call keeps
            // tests from sharing files; the folders are not deleted.
            string folder = Path.Combine(Path.GetTempPath(), "vdraw-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>The figures of a saved drawing, read back by a new viewer.</summary>
        internal static List<vdFigure> Reopen(string path)
        {
            VDComp viewer = new VDComp();
            viewer.OpenVDML(path);
            // Only the active layout's entities are returned, so figures inside a block stay
            // hidden behind their vdInsert.
            return viewer.vdDoc.ActiveLayOut.Entities.ToList();
        }

        private static void Check(SheetView sv, int row, int column, bool value)
        {
            // The checkbox cell type is set before the value, so the value is stored as a checkbox
            // state.
            sv.Cells[row, column].CellType = new CheckBoxCellType();
            sv.Cells[row, column].Value = value;
        }

        [Fact]
        public void Constructor_LoadsTheLineTypesOfTheStartFolder()
        {
            // The line type file has to sit under StartupPath in dlls/Data; the assert message
            // gives the path it looked for.
            string lin = Path.Combine(Application.StartupPath, "dlls", "Data", "acltiso.lin");
            Assert.True(File.Exists(lin), "The start folder has no line type file: " + lin);
            // A bare VDComp must not already know HIDDEN2, so the layer asserts below can only
            // pass if the line types were loaded.
            Assert.Null(new VDComp().vdDoc.LineTypes.FindName("HIDDEN2"));

            Host host = new Host("CREATE_LAYER\tHID\t3", "CREATE_LAYER\tCEN\t4");
            host.RunAll();

            Assert.Equal("HIDDEN2", host.Doc.Layers.FindName("HID").LineType.Name);
            Assert.Equal("CENTER", host.Doc.Layers.FindName("CEN").LineType.Name);
        }

        [Fact]
        public void Initialize_ClearsSetsSizesWritesInfoAndRunsOnlyCheckedLayerRows()
        {
            Host host = DrawSample();
            SheetView sv = Host.Rows(
                "",
                "\told title\t1:1",
                "",
                "",
                "\t\tCREATE_LAYER\tL1\t2",
                "\t\tCREATE_LAYER\tL2\t2",
                "\t\tCREATE_LAYER\tL3\t3",
                "");
            // Tags mark the info section (rows 0-2) and the layer section (rows 3-7); row 1 holds
            // the TITLE and SCALE cells that Initialize fills.
            sv.Cells[0, 0].Tag = "draw_start_info";
            sv.Cells[1, 1].Tag = "TITLE";
            sv.Cells[1, 2].Tag = "SCALE";
            sv.Cells[2, 0].Tag = "draw_end_info";
            sv.Cells[3, 0].Tag = "draw_start_layer";
            sv.Cells[7, 0].Tag = "draw_end_layer";
            for (int row = 4; row <= 6; row++)
                Check(sv, row, 1, row != 5);

            // Initialize should clear the figures and blocks, set the Standard text and dimension
            // text height to 3.5 and the arrow size to 1.5, write TITLE from the dictionary, clear
            // SCALE because the dictionary has no entry for it, ignore OTHER, and run only rows 4
            // and 6.
            host.Draw.Initialize(3.5, 1.5, sv, new Dictionary<string, string> { { "TITLE", "Plan A" }, { "OTHER", "x" } });

            Assert.Equal(0, host.Entities.Count);
            Assert.Null(host.Doc.Blocks.FindName("BLK"));
            Assert.Equal(3.5, host.Doc.TextStyles.FindName("Standard").Height);
            Assert.Equal(3.5, host.Doc.DimStyles.FindName("Standard").TextHeight);
            Assert.Equal(1.5, host.Doc.DimStyles.FindName("Standard").ArrowSize);
            Assert.Equal("Plan A", sv.Cells[1, 1].Value);
            Assert.Null(sv.Cells[1, 2].Value);
            Assert.NotNull(host.Doc.Layers.FindName("L1"));
            Assert.Null(host.Doc.Layers.FindName("L2"));
            Assert.NotNull(host.Doc.Layers.FindName("L3"));
        }

        [Fact]
        public void ExecuteDrawSetting_RunsCheckedRows_DrawActionsBuildAndInsertABlock_ReportsProgress()
        {
            // The setting section is tagged in column 0 (checkbox 1, action 2), the frame section
            // in column 1 (checkbox 2, action 3).
            Host host = new Host(
                "",
                "\t\tCREATE_LAYER\tS\t1",
                "\t\tDRAW_Frame\tFRAME\t10\t20",
                "\t\tLINE\t0\t5\t10\t5",
                "\t\tLINE\t0\t0\t10\t0",
                "",
                "",
                "\t\t\tCIRCLE\t0\t0\t3",
                "");
            SheetView sv = host.Sheet;
            Dictionary<string, Cell> tags = new Dictionary<string, Cell>
            {
                { "draw_start_setting", sv.Cells[0, 0] }, { "draw_end_setting", sv.Cells[5, 0] },
                { "draw_start_frame", sv.Cells[6, 1] }, { "draw_end_frame", sv.Cells[8, 1] },
            };
            for (int row = 1; row <= 4; row++)
                Check(sv, row, 1, row != 3);
            Check(sv, 7, 2, true);
            List<int> progress = new List<int>();
            Action<string, string, int> listen = (title, message, percent) => progress.Add(percent);

            // The listener is removed in finally so that a failing call does not leave it on the
            // static event for later tests.
            Utilities.Event.Thrown += listen;
            try { VDraw.ExecuteDrawSetting(host.Draw, sv, tags); }
            finally { Utilities.Event.Thrown -= listen; }

            // Three checked setting rows give integer percentages after each row: 100*1/3 = 33,
            // 100*2/3 = 66, then 100.
            Assert.Equal(new[] { 33, 66, 100 }, progress);
            Assert.NotNull(host.Doc.Layers.FindName("S"));
            Assert.Equal(2, host.Entities.Count);
            Assert.Equal(0, host.Entities.OfType<vdLine>().Single().StartPoint.y);
            vdInsert insert = host.Entities.OfType<vdInsert>().Single();
            // DRAW_Frame builds block FRAME from the checked frame rows (the radius-3 circle) and
            // inserts it at (10,20), so the drawing holds the line and that insert.
            Assert.Equal("FRAME", insert.Block.Name);
            Assert.Equal(10, insert.InsertionPoint.x);
            Assert.Equal(20, insert.InsertionPoint.y);
            Assert.Equal(3, ((vdCircle)insert.Block.Entities.Single()).Radius);

            int actionColumn;
            // For "frame" the tagged column is 1, so the rows found are just row 7 and the action
            // column is 3; an unknown section returns no rows with the action column left at 2.
            Assert.Equal(new[] { 7 }, VDraw.returnDrawingRows(sv, tags, "frame", out actionColumn));
            Assert.Equal(3, actionColumn);
            Assert.Empty(VDraw.returnDrawingRows(sv, tags, "missing", out actionColumn));
            Assert.Equal(2, actionColumn);
        }

        [Fact]
        public void StyleSizesAndActiveLayer_UnknownNameOrZeroSizeChangeNothing()
        {
            Host host = new Host("CREATE_LAYER\tL\t1", "CREATE_TEXT_STYLE\tT1\t2\tarial.ttf\t1", "CREATE_DIM_STYLE\tD1\tT1\t2");
            host.RunAll();
            double standardText = host.Doc.TextStyles.FindName("Standard").Height;
            double standardDimText = host.Doc.DimStyles.FindName("Standard").TextHeight;

            VDraw.AdjustTextHeight(host.Doc, 5, "T1");
            VDraw.AdjustArrowSize(host.Doc, 4, "D1");
            VDraw.AdjustDimTextSize(host.Doc, 3, "D1");
            VDraw.AdjustTextHeight(host.Doc, 9, "NOPE");
            // A zero text size must leave both Standard text heights as they were, while the arrow
            // size 6 is still applied.
            VDraw.InitializeSetting(host.Doc, 0, 6);
            VDraw.SetActiveLayer(host.Doc, "L");
            // An unknown or empty layer name must leave L as the active layer.
            VDraw.SetActiveLayer(host.Doc, "NOPE");
            VDraw.SetActiveLayer(host.Doc, "");

            Assert.Equal(5, host.Doc.TextStyles.FindName("T1").Height);
            Assert.Equal(4, host.Doc.DimStyles.FindName("D1").ArrowSize);
            Assert.Equal(3, host.Doc.DimStyles.FindName("D1").TextHeight);
            Assert.Equal(standardText, host.Doc.TextStyles.FindName("Standard").Height);
            Assert.Equal(standardDimText, host.Doc.DimStyles.FindName("Standard").TextHeight);
            Assert.Equal(6, host.Doc.DimStyles.FindName("Standard").ArrowSize);
            Assert.Equal("L", host.Doc.ActiveLayer.Name);
        }

        [Fact]
        public void ExplodeDrawing_ReplacesInsertsByTheirPlacedFigures_NestedOnesToo()
        {
            Host host = new Host(
                "BLOCK_OBJ\t2\t3\tOUTER\t1\t1\t100\t0",
                "LINE\t0\t0\t10\t0",
                "BLOCK_OBJ\t4\t4\tINNER\t1\t1\t5\t5",
                "CIRCLE\t0\t0\t2");
            // Running only row 0 builds OUTER from the rows after it, the line and the nested
            // INNER insert, and places a single insert at (100,0).
            host.Run(0);
            Assert.IsType<vdInsert>(host.Entities.Single());

            VDraw.ExplodeDrawing(host.Doc);

            Assert.Equal(2, host.Entities.Count);
            vdLine line = host.Entities.OfType<vdLine>().Single();
            Assert.Equal(100, line.StartPoint.x, 9);
            Assert.Equal(110, line.EndPoint.x, 9);
            vdCircle circle = host.Entities.OfType<vdCircle>().Single();
            // INNER's insertion point (5,5) inside OUTER plus OUTER's (100,0) gives the circle
            // centre (105,5), which shows that nested offsets are combined.
            Assert.Equal(105, circle.Center.x, 9);
            Assert.Equal(5, circle.Center.y, 9);
        }

        [Fact]
        public void LoadHatchProperties_LoadsEveryPatFileOfTheFolder()
        {
            // Upper-case extensions: the code asks for "*.PAT", which matches case-sensitively on
            // this platform.
            string folder = TempFolder();
            File.WriteAllText(Path.Combine(folder, "FIRST.PAT"), "*STRIPES, stripes\n45, 0,0, 0,3\n");
            File.WriteAllText(Path.Combine(folder, "SECOND.PAT"), "*GRID, grid\n0, 0,0, 0,2\n90, 0,0, 0,2\n");
            // The .txt file holds pattern-like text, so its absence afterwards shows that only
            // .PAT files are read.
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "*NOTES, not a pattern file\n");
            Host host = new Host();

            VDraw.LoadHatchProperties(host.Comp.GetVDFrame(), folder);
            // A folder that does not exist must be passed over without throwing.
            VDraw.LoadHatchProperties(host.Comp.GetVDFrame(), Path.Combine(folder, "missing"));

            Assert.NotNull(host.Doc.HatchPatterns.FindName("STRIPES"));
            Assert.NotNull(host.Doc.HatchPatterns.FindName("GRID"));
            Assert.Null(host.Doc.HatchPatterns.FindName("NOTES"));
        }

        [Fact]
        public void UpdateVDScheme_ReachesAVDControlNestedInTheControlTree()
        {
            using (Form form = new Form())
            {
                Panel panel = new Panel();
                VDControl control = new VDControl();
                panel.Controls.Add(control);
                form.Controls.Add(panel);
                SchemeData sd = new SchemeData();
                sd.Add(SchemeData.ExportDrawings, SchemeData.ExportPDF);

                // The control sits inside a Panel, so UpdateVDScheme has to walk past the form's
                // direct children to reach it.
                VDraw.UpdateVDScheme(form, sd, false);

                Assert.True(Toolbar.Item(control, "pDFToolStripMenuItem").Available);
                Assert.False(Toolbar.Item(control, "vDMLToolStripMenuItem").Available);
            }
        }

        [Fact]
        public void DefaultControls_EachGetsItsOwnNewDocument()
        {
            vdControls.vdFramedControl frame = VDraw.getDefaultVDFrameControl();
            VectorDraw.Professional.Control.VectorDrawBaseControl control = VDraw.getDefaultVDControl();

            Assert.NotNull(frame.BaseControl.ActiveDocument);
            Assert.NotNull(control.ActiveDocument);
            Assert.NotSame(frame.BaseControl.ActiveDocument, control.ActiveDocument);
            // Each call returns a new control with its own document; two calls to
            // getDefaultVDControl must not share one.
            Assert.NotSame(control.ActiveDocument, VDraw.getDefaultVDControl().ActiveDocument);
        }

        [Fact]
        public void RotateLine_TurnsTheEndAboutTheStart()
        {
            vdLine line = new vdLine(new gPoint(1, 1), new gPoint(4, 5));

            // The end relative to the start is (3,4); turning it by +90° gives (-4,3), and adding
            // the start (1,1) gives (-3,4).
            GeometryHelper.RotateLine(line, Math.PI / 2);

            Assert.Equal(1, line.StartPoint.x, 9);
            Assert.Equal(1, line.StartPoint.y, 9);
            Assert.Equal(-3, line.EndPoint.x, 9);
            Assert.Equal(4, line.EndPoint.y, 9);
        }

        [Fact]
        public void SaveVDML_PlainOrThroughAnExplodedLayerPrunedCopy_LiveDrawingStaysWhole()
        {
            Host host = DrawSample();
            string folder = TempFolder();
            string plain = Path.Combine(folder, "plain.vdml");
            string pruned = Path.Combine(folder, "pruned.vdml");
            string work = Path.Combine(folder, "work");
            Directory.CreateDirectory(work);

            Assert.True(VDraw.SaveVDML(host.Doc, plain));
            // The pruned save explodes a copy, keeps only layer A and uses the work folder for its
            // temporary files.
            Assert.True(VDraw.SaveVDML(host.Doc, pruned, true, new List<string> { "A" }, work));

            Assert.Equal(3, Reopen(plain).Count);
            List<vdFigure> kept = Reopen(pruned);
            Assert.Equal(2, kept.Count);
            Assert.All(kept, f => Assert.Equal("A", f.Layer.Name));
            // The BLK circle is released at the insertion point, x 50, while the live drawing
            // keeps its insert, its three entities and layer B, and the work folder is removed.
            Assert.Equal(50, kept.OfType<vdCircle>().Single().Center.x, 9);
            Assert.Equal(3, host.Entities.Count);
            Assert.Single(host.Entities.OfType<vdInsert>());
            Assert.NotNull(host.Doc.Layers.FindName("B"));
            Assert.False(Directory.Exists(work));
        }

        [Fact]
        public void SaveDwgDxfPdfVds_PlainAndLayerFiltered()
        {
            Host host = DrawSample();
            string folder = TempFolder();
            Dictionary<string, Func<string, List<string>, bool>> savers = new Dictionary<string, Func<string, List<string>, bool>>
            {
                { ".dwg", (path, layers) => VDraw.SaveDWG(host.Doc, path, false, layers) },
                { ".dxf", (path, layers) => VDraw.SaveDWG(host.Doc, path, false, layers) },
                { ".pdf", (path, layers) => VDraw.SavePDF(host.Doc, path, false, layers) },
                { ".vds", (path, layers) => VDraw.SaveVDS(host.Doc, path, false, layers) },
            };

            foreach (KeyValuePair<string, Func<string, List<string>, bool>> save in savers)
            {
                Assert.True(save.Value(Path.Combine(folder, "all" + save.Key), null));
                Assert.True(save.Value(Path.Combine(folder, "b" + save.Key), new List<string> { "B" }));
                Assert.True(File.Exists(Path.Combine(folder, "all" + save.Key)));
                // Each layer-filtered file must reopen with the single circle on B; after all the
                // saves the live drawing still has its three entities.
                Assert.Equal("B", Reopen(Path.Combine(folder, "b" + save.Key)).Single().Layer.Name);
            }
            Assert.Equal(3, host.Entities.Count);
        }

        [Fact]
        public void SaveDialogs_AskForTheFileThenReportSuccessOrError()
        {
            Host host = DrawSample();
            string folder = TempFolder();
            string path = Path.Combine(folder, "dialog.vdml");

            List<string> seen = Dialogs.Accept(() => VDraw.SaveVDMLDialog(host.Doc, path));

            // The save dialog comes first and is followed by an "Information" confirmation once
            // the file is written.
            Assert.Equal(new[] { "Save as vdml file", "Information" }, seen);
            Assert.Equal(3, Reopen(path).Count);

            string blocked = Path.Combine(folder, "blocked.pdf");
            // A directory with the target's name blocks the file write, so the dialog flow has to
            // end with an "Error" dialog.
            Directory.CreateDirectory(blocked);
            seen = Dialogs.Accept(() => VDraw.SavePDFDialog(host.Doc, blocked));
            Assert.Equal("Error", seen.Last());
        }

        [Fact]
        public void AdjustPrintAndPrint_AskThePrinterForPaperLayoutAndExtents()
        {
            Host host = DrawSample();

            // AdjustPrint sets the paper; Print is expected to set landscape, black-and-white
            // output and the extents, scale-to-fit and centre flags, and to record the request
            // string.
            VDraw.AdjustPrint(host.Doc, "A3");
            VDraw.Print(host.Doc);

            vdPrint printer = host.Doc.Model.Printer;
            Assert.Equal("A3", printer.PaperName);
            Assert.True(printer.LandScape);
            Assert.True(printer.OutInBlackWhite);
            Assert.True(printer.PrintExtentsSet && printer.ScaleToFitSet && printer.CenterToPaperSet);
            Assert.Equal("E,F", host.Doc.CommandAction.LastPrintRequest);
        }

        [Fact]
        public void OpenVDML_ShowsASavedDrawing_AMissingFileKeepsTheCurrentOne()
        {
            Host host = DrawSample();
            string path = Path.Combine(TempFolder(), "open.vdml");
            Assert.True(VDraw.SaveVDML(host.Doc, path));
            VDComp viewer = new VDComp();

            viewer.OpenVDML(path);
            // Opening a missing file after a valid one must keep the first drawing on screen, with
            // its three entities, the BLK insert and the radius-5 circle.
            viewer.OpenVDML(path + ".missing");

            vdEntities shown = viewer.vdDoc.ActiveLayOut.Entities;
            Assert.Equal(3, shown.Count);
            Assert.Equal("BLK", shown.OfType<vdInsert>().Single().Block.Name);
            Assert.Equal(5, shown.OfType<vdCircle>().Single().Radius);
        }
    }
}
