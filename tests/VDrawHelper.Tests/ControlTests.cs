/*
 * Drives VDControl through its toolbar and menu items by Name, as a user would, and checks the
 * resulting view box, exported files, scheme visibility, print settings, tag database and host
 * events. Toolbar flattens every ToolStrip under a control, nested drop-down items included, so a
 * test can find or click any item by its Name. Most tests start from SampleControl, which runs the
 * sample rows of DocumentTests.Drawing into the control's component. Dialogs raised by a click are
 * answered through Dialogs.Accept or Dialogs.Answer, and the captions they return are asserted.
 * Files are written to a fresh temp folder and read back with DocumentTests.Reopen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataShared;
using FarPoint.Win.Spread;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using Xunit;

namespace VDrawHelper.Tests
{
    /// <summary>Finds the VDControl's tool strip items (menu items too) by Name.</summary>
    internal static class Toolbar
    {
        /// <summary>
        /// Searches every ToolStrip that Dialogs.All finds under the control, descending into
        /// drop-down items. First throws InvalidOperationException when no item has the name, so a
        /// renamed item makes the test fail rather than be silently skipped.
        /// </summary>
        public static ToolStripItem Item(Control control, string name)
        {
            return Dialogs.All(control).OfType<ToolStrip>().SelectMany(strip => All(strip.Items)).First(item => item.Name == name);
        }

        /// <summary>
        /// Depth-first walk that yields each item before its children and recurses into
        /// DropDownItems, so menu items at any depth, such as the export formats, are reached.
        /// </summary>
        private static IEnumerable<ToolStripItem> All(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                yield return item;
                if (item is ToolStripDropDownItem)
                    foreach (ToolStripItem inner in All(((ToolStripDropDownItem)item).DropDownItems))
                        yield return inner;
            }
        }

        /// <summary>
        /// PerformClick runs the item's Click handlers synchronously, so a click that opens a modal
        /// dialog is wrapped by the caller in Dialogs.Accept or Dialogs.Answer.
        /// </summary>
        public static void Click(Control control, string name)
        {
            Item(control, name).PerformClick();
        }
    }

    public class ControlTests
    {
        /// <summary>A control showing the sample drawing of DocumentTests (extents x 0..51, y -5..5).</summary>
        private static VDControl SampleControl()
        {
            VDControl control = new VDControl();
            VDraw draw = new VDraw(control.VdComp);
            SheetView sheet = Host.Rows(DocumentTests.Drawing);
            // The same sheet is given to both the VDraw and the control, so that commands run from
            // either one read the same rows.
            draw.SetSheetView(sheet);
            control.SetSheetView(sheet);
            // Only rows 0-7 are run, because row 8 is the circle that the BLOCK_OBJ row 7 takes as
            // the body of block BLK.
            for (int row = 0; row < 8; row++)
                draw.RunCommand(sheet.Cells[row, 0], sheet);
            return control;
        }

        private static vdDocument Doc(VDControl control)
        {
            return control.VdComp.vdDoc;
        }

        /// <summary>
        /// Each figure gets its own new vdSelection, so selecting two figures adds two entries to
        /// doc.Selections; the AddTag error test relies on this for its several-selected case.
        /// </summary>
        private static void Select(vdDocument doc, params vdFigure[] figures)
        {
            foreach (vdFigure figure in figures)
            {
                vdSelection selection = new vdSelection();
                selection.AddItem(figure);
                doc.Selections.AddItem(selection);
            }
        }

        /// <summary>
        /// Tolerance is an absolute difference in drawing units, applied to each edge separately.
        /// </summary>
        private static void AssertView(Box view, double left, double bottom, double right, double top, double tolerance)
        {
            Assert.Equal(left, view.Left, tolerance);
            Assert.Equal(bottom, view.Bottom, tolerance);
            Assert.Equal(right, view.Right, tolerance);
            Assert.Equal(top, view.Top, tolerance);
        }

        [Fact]
        public void ZoomAllAndZoomExtend_FitTheViewToTheDrawing()
        {
            VDControl control = SampleControl();
            vdLayout layout = Doc(control).ActiveLayOut;

            // With the extents spanning x 0..51 and y -5..5, the 2-unit tolerance leaves room for
            // the margin the zoom adds around the figures.
            Toolbar.Click(control, "btnZoomExtend");
            AssertView(layout.ViewBox, 0, -5, 51, 5, 2);

            // The view is first moved far from the drawing so that ZoomAll has to change it; only
            // containment is checked afterwards, because ZoomAll may show more than the extents.
            layout.ViewBox = new Box(1000, 1000, 1001, 1001);
            Toolbar.Click(control, "btnZoomAll");
            Box all = layout.ViewBox;
            Assert.True(all.Left <= 0 && all.Bottom <= -5 && all.Right >= 51 && all.Top >= 5, all.ToString());
        }

        [Fact]
        public void ZoomWindowAndPan_TakeTheirPointsFromClicksOnTheView()
        {
            VDControl control = SampleControl();
            vdLayout layout = Doc(control).ActiveLayOut;
            // The frame's base control maps world points to pixels, so ClickAt gives the active
            // command the same points a user's clicks would.
            var view = control.VdComp.GetVDFrame().BaseControl;
            Toolbar.Click(control, "btnZoomExtend");

            Toolbar.Click(control, "btnZoomWindow");
            // The window corners (0,-5) and (10,5) should give a view of x 0..10 by y -5..5; the
            // 0.2 tolerance absorbs the rounding to whole pixels.
            view.ClickAt(view.WorldToPixel(new gPoint(0, -5)));
            view.ClickAt(view.WorldToPixel(new gPoint(10, 5)));
            AssertView(layout.ViewBox, 0, -5, 10, 5, 0.2);

            Box before = layout.ViewBox;
            // The pan drags from (5,0) to (8,2), a move of (+3,+2), so the view box shifts the
            // opposite way: Left and Bottom each drop by 3 and 2.
            Toolbar.Click(control, "btnPan");
            view.ClickAt(view.WorldToPixel(new gPoint(5, 0)));
            view.ClickAt(view.WorldToPixel(new gPoint(8, 2)));
            Box after = layout.ViewBox;
            Assert.Equal(before.Left - 3, after.Left, 0.2);
            Assert.Equal(before.Bottom - 2, after.Bottom, 0.2);
            // Here the int overload of Assert.Equal compares to 6 decimal places, because panning
            // should not change the width at all.
            Assert.Equal(before.Width, after.Width, 6);
        }

        [Fact]
        public void ExportVdml_ExplodeToggleAndLayerList_SavePrunedExplodedCopy()
        {
            VDControl control = SampleControl();
            string path = Path.Combine(DocumentTests.TempFolder(), "menu.vdml");
            // Only the "vdml" entry is given, so the VDML export keeps just layer A. Explode is
            // toggled on, and DefaultFileName gives the save dialog its path.
            control.SetExportDrawingLayers(new Dictionary<string, List<string>> { { "vdml", new List<string> { "A" } } });
            Toolbar.Click(control, "btnExplode");
            control.DefaultFileName = path;

            List<string> seen = Dialogs.Accept(() => Toolbar.Click(control, "vDMLToolStripMenuItem"));

            Assert.Equal("Information", seen.Last());
            List<vdFigure> saved = DocumentTests.Reopen(path);
            // Two figures on A are expected: the line and the BLK circle released from the
            // exploded insert. No vdInsert may remain, while the live layout still holds all three
            // original entities.
            Assert.Equal(2, saved.Count);
            Assert.All(saved, f => Assert.Equal("A", f.Layer.Name));
            Assert.DoesNotContain(saved, f => f is vdInsert);
            Assert.Equal(3, Doc(control).ActiveLayOut.Entities.Count);
        }

        [Fact]
        public void ExportDwgAndDxf_EachFormatUsesItsOwnLayerList()
        {
            VDControl control = SampleControl();
            string folder = DocumentTests.TempFolder();
            control.SetExportDrawingLayers(new Dictionary<string, List<string>>
            {
                { "dwg", new List<string> { "B" } },
                { "dxf", new List<string> { "A" } },
            });

            // Each format reads its own key of the layer dictionary, so the DXF keeps only layer A
            // and the DWG only layer B; on B that leaves the single circle.
            control.DefaultFileName = Path.Combine(folder, "menu.dxf");
            Dialogs.Accept(() => Toolbar.Click(control, "dXFToolStripMenuItem"));
            control.DefaultFileName = Path.Combine(folder, "menu.dwg");
            Dialogs.Accept(() => Toolbar.Click(control, "dWGToolStripMenuItem"));

            Assert.All(DocumentTests.Reopen(Path.Combine(folder, "menu.dxf")), f => Assert.Equal("A", f.Layer.Name));
            Assert.Equal("B", DocumentTests.Reopen(Path.Combine(folder, "menu.dwg")).Single().Layer.Name);
        }

        [Fact]
        public void UpdateScheme_ShowsGrantedFormats_TesterAddsImageAndVds_NothingHidesExport()
        {
            VDControl control = new VDControl();
            // A host sets the scheme up in a form that is not yet shown.
            new Form().Controls.Add(control);
            string[] formats = { "vDMLToolStripMenuItem", "dWGToolStripMenuItem", "dXFToolStripMenuItem", "pDFToolStripMenuItem", "iMAGEToolStripMenuItem", "vDSToolStripMenuItem" };
            // The first four characters of each item Name serve as short labels, for example
            // "dWGToolStripMenuItem" becomes "dWGT", so one string compare checks the set of
            // available formats and their order.
            Func<string> shown = () => string.Join(",", formats.Where(f => Toolbar.Item(control, f).Available).Select(f => f.Substring(0, 4)));
            Assert.Equal("vDML,dWGT,dXFT,pDFT,iMAG,vDST", shown());

            SchemeData sd = new SchemeData();
            sd.Add(SchemeData.ExportDrawings, SchemeData.ExportVDML);
            sd.Add(SchemeData.ExportDrawings, SchemeData.ExportDXF);
            // The PDF grant sits under a group other than ExportDrawings, so it must not make PDF
            // available.
            sd.Add("OtherGroup", SchemeData.ExportPDF);
            control.UpdateScheme(sd, false);
            Assert.Equal("vDML,dXFT", shown());
            Assert.True(Toolbar.Item(control, "btnExport").Available && Toolbar.Item(control, "btnExplode").Available);

            // With no scheme data and true as the second argument, only the image and VDS formats
            // are expected to become available.
            control.UpdateScheme(null, true);
            Assert.Equal("iMAG,vDST", shown());

            // With no scheme data and false, every format is hidden, and so are the Export and
            // Explode buttons.
            control.UpdateScheme(null, false);
            Assert.Equal("", shown());
            Assert.False(Toolbar.Item(control, "btnExport").Available);
            Assert.False(Toolbar.Item(control, "btnExplode").Available);
        }

        [Fact]
        public void PrintButton_PrintsTheExtentsOnA4()
        {
            VDControl control = SampleControl();

            Toolbar.Click(control, "btnPrint");

            Assert.Equal("A4", Doc(control).Model.Printer.PaperName);
            Assert.True(Doc(control).Model.Printer.LandScape);
            // The request string is compared as recorded, matching what DocumentTests expects from
            // VDraw.Print.
            Assert.Equal("E,F", Doc(control).CommandAction.LastPrintRequest);
        }

        [Fact]
        public void AddTag_OneSelectedFigure_AsksTheTagAndSavesItIntoTheDatabase()
        {
            VDControl control = SampleControl();
            string zip = Path.Combine(DocumentTests.TempFolder(), "db.zip");
            // The database is a zip path with a password and the name of the entry that holds the
            // drawing.
            control.SetDatabase(zip, "secret", "Drawing/plan.vdml");
            vdFigure circle = Doc(control).ActiveLayOut.Entities.OfType<vdCircle>().Single();
            // The stored tag has surrounding spaces; the test expects the dialog to offer it
            // trimmed, as "OLD".
            circle.XProperties.Add("TAG").PropValue = " OLD ";
            Select(Doc(control), circle);
            string offered = null;

            List<string> seen = Dialogs.Answer(() => Toolbar.Click(control, "btnAddTag"), form =>
            {
                // If the input form has no TextBox, offered stays null and the assert below fails.
                TextBox box = Dialogs.All(form).OfType<TextBox>().FirstOrDefault();
                if (box != null)
                {
                    offered = box.Text;
                    box.Text = "C-1";
                }
                if (form.AcceptButton != null) form.AcceptButton.PerformClick();
                else form.Close();
            });

            // Two dialogs are expected: the tag input and then an "Information" confirmation.
            Assert.Equal(2, seen.Count);
            Assert.Equal("Information", seen[1]);
            Assert.Equal("OLD", offered);
            // The saved drawing is extracted from the zip entry with the password and reopened,
            // which proves the tag was written into the database and not only into the live
            // figure.
            string file = Helper.ZipHelper.ExtractFile(zip, "Drawing/plan.vdml", "secret");
            vdCircle saved = DocumentTests.Reopen(file).OfType<vdCircle>().Single();
            Assert.Equal("C-1", saved.XProperties.FindName("TAG").PropValue.ToString());
        }

        [Fact]
        public void AddTag_NoneOrSeveralSelectedShowAnError_CancelSavesNothing()
        {
            VDControl control = SampleControl();
            string zip = Path.Combine(DocumentTests.TempFolder(), "db.zip");
            control.SetDatabase(zip, "secret", "Drawing/plan.vdml");
            vdDocument doc = Doc(control);

            // With nothing selected, the click must show a single "Error" dialog.
            Assert.Equal(new[] { "Error" }, Dialogs.Accept(() => Toolbar.Click(control, "btnAddTag")));

            Select(doc, doc.ActiveLayOut.Entities[0], doc.ActiveLayOut.Entities[1]);
            Assert.Equal(new[] { "Error" }, Dialogs.Accept(() => Toolbar.Click(control, "btnAddTag")));
            // After the several-selected error the selection is emptied, so the next Select starts
            // from a single figure.
            Assert.Equal(0, doc.Selections.Count);

            Select(doc, doc.ActiveLayOut.Entities[0]);
            List<string> seen = Dialogs.Answer(() => Toolbar.Click(control, "btnAddTag"), form =>
            {
                if (form.CancelButton != null) form.CancelButton.PerformClick();
                else form.Close();
            });
            // Cancelling leaves only the input dialog, creates no zip and adds no TAG to any
            // figure.
            Assert.Single(seen);
            Assert.False(File.Exists(zip));
            Assert.All(doc.ActiveLayOut.Entities, f => Assert.Null(f.XProperties.FindName("TAG")));
        }

        [Fact]
        public void TagTable_ShowsADialogListingTheTaggedFigures()
        {
            VDControl control = SampleControl();
            control.SetDatabase(Path.Combine(DocumentTests.TempFolder(), "db.zip"), "secret", "Drawing/plan.vdml");
            vdDocument doc = Doc(control);
            // One tag is placed on a top-level line and one on the first figure inside block BLK,
            // so the table must list figures reached through the insert as well.
            doc.ActiveLayOut.Entities.OfType<vdLine>().Single().XProperties.Add("TAG").PropValue = "L-1";
            doc.Blocks.FindName("BLK").Entities[0].XProperties.Add("TAG").PropValue = "IN-1";
            List<string> listed = null;

            List<string> seen = Dialogs.Answer(() => Toolbar.Click(control, "btnTagTable"), form =>
            {
                ListView list = Dialogs.All(form).OfType<ListView>().FirstOrDefault();
                if (list != null)
                    listed = list.Items.Cast<ListViewItem>().Select(i => i.SubItems[i.SubItems.Count - 1].Text).OrderBy(t => t).ToList();
                form.Close();
            });

            Assert.Equal(new[] { "Object Properties List Table (TAG)" }, seen);
            Assert.Equal(new[] { "IN-1", "L-1" }, listed);
        }

        [Fact]
        public void SpreadAndRegenButtons_RaiseTheirEventsForTheHost()
        {
            VDControl control = new VDControl();
            // These clicks happen before any handler is attached and must not throw when there are
            // no subscribers.
            Toolbar.Click(control, "btnSpread");
            Toolbar.Click(control, "btnRegen");
            int spread = 0, regen = 0;
            bool enabledDuringSpread = true;
            control.btnSpreadClick += (s, e) => { spread++; enabledDuringSpread = control.Enabled; };
            control.btnRegenClick += (s, e) => regen++;

            Toolbar.Click(control, "btnSpread");
            Toolbar.Click(control, "btnRegen");

            Assert.Equal(1, spread);
            Assert.Equal(1, regen);
            // The control is expected to be disabled while the spread handler runs and enabled
            // again after it returns.
            Assert.False(enabledDuringSpread);
            Assert.True(control.Enabled);
        }
    }
}
