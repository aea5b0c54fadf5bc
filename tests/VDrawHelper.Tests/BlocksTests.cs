/*
 * Exercises the drawing helper's block, image, repeat, boundary, outline-table and lookup commands
 * end to end. Each test builds a Host from tab-joined rows, runs chosen rows by their 0-based
 * index (or all rows), then checks either the figures in the document or the numbers the commands
 * wrote back into the sheet. Row references inside command arguments are 1-based, so an argument
 * of 1 points at the row with index 0. A command's results go into the cells right after its last
 * argument, which is why five-argument rows are checked from column 6. Tests that read asset
 * folders run inside InFolder, because those folders resolve against the process's current
 * directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FarPoint.Win.Spread;
using ICSharpCode.SharpZipLib.Zip;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using Xunit;

namespace VDrawHelper.Tests
{
    /// <summary>Blocks, images, repeats, extents, outline tables and the lookups.</summary>
    public class BlocksTests
    {
        #region helpers
        /// <summary>
        /// Joins cell texts with tabs into one sheet row, the form in which Host and SaveSymbol
        /// take their rows.
        /// </summary>
        internal static string R(params string[] cells) => string.Join("\t", cells);

        internal static bool Near(double a, double b) => Math.Abs(a - b) < 1e-6;

        /// <summary>
        /// Unboxes the figure's "Object Row" property. The tests compare it with the 0-based index
        /// of the row that made the figure, for example 2 for the BLOCK_OBJ row at index 2.
        /// </summary>
        internal static int ObjectRow(vdFigure f) => (int)f.XProperties.FindName("Object Row").PropValue;

        /// <summary>
        /// The tag-based searches (BOUNDARY_TAG, the outline tables and GetVdFigureBlock) find
        /// figures by the "TAG" property set here.
        /// </summary>
        internal static void Tag(vdFigure f, string tag) => f.XProperties.Add("TAG").PropValue = tag;

        internal static void Pt(gPoint p, double x, double y)
        {
            // Compares to 6 decimal places, so differences from round-off below that are ignored.
            Assert.Equal(x, p.x, 6);
            Assert.Equal(y, p.y, 6);
        }

        internal static void Ext(Box b, params double[] v)
        {
            // The expected values are in the order left, right, top, bottom. Only the actual sides
            // are rounded to 6 places, so exact literals such as 37.5 match.
            Assert.Equal(v, new[] { b.Left, b.Right, b.Top, b.Bottom }.Select(d => Math.Round(d, 6)));
        }

        private static void Cells(Host h, int row, int col, params double[] v)
        {
            Assert.Equal(v, v.Select((_, i) => Math.Round(Convert.ToDouble(h[row, col + i].Value), 6)));
        }

        /// <summary>Draws the rows into a fresh drawing and saves it as a .vdml symbol.</summary>
        internal static void SaveSymbol(string path, params string[] rows)
        {
            // A separate Host keeps the symbol's figures out of the drawing under test. The folder
            // is created first, and the save must succeed or the test stops here.
            Host symbol = new Host(rows);
            symbol.RunAll();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            Assert.True(VDraw.SaveVDML(symbol.Doc, path));
        }

        private static void SavePng(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A blank 4 x 4 bitmap is enough, because the tests only check that an image
            // definition is made and shared, not its pixels.
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(4, 4))
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
        }

        /// <summary>Runs the body in a fresh current folder: the assets/ folders resolve against it.</summary>
        private static void InFolder(Action<string> body)
        {
            // The current directory is process-wide. The finally block restores it before the
            // delete, so the temp folder is no longer the working directory when it and everything
            // the body saved are removed, even when an assert throws.
            string old = Environment.CurrentDirectory;
            string dir = Path.Combine(Path.GetTempPath(), "blocks_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                Environment.CurrentDirectory = dir;
                body(dir);
            }
            finally
            {
                Environment.CurrentDirectory = old;
                Directory.Delete(dir, true);
            }
        }
        #endregion

        [Fact]
        public void BlockRows_InsertSymbolsFromTheVdmlFolder()
        {
            InFolder(dir =>
            {
                // Symbols saved under assets/VDML are found by name by the BLOCK rows. Here valve
                // is a 10 x 5 rectangle from the origin.
                SaveSymbol(Path.Combine(dir, "assets", "VDML", "valve.vdml"), R("RECT", "0", "0", "10", "5"));
                SaveSymbol(Path.Combine(dir, "assets", "VDML", "pump.vdml"), R("CIRCLE", "0", "0", "2"));
                Host h = new Host(
                    R("BLOCK_FILE_LANGUAGE", "valve", "1", "1", "0", "0"),
                    R("BLOCK_FILE", "valve", "2", "2", "100", "50"),
                    R("BLOCK", "valve", "1", "1", "7", "8"),
                    R("BLOCK_LANGUAGE", "valve", "1", "1", "0", "0"),
                    R("CREATE_BLOCK", "pump"));
                // With the language set to "en", the _LANGUAGE rows insert "valve_en", while the
                // plain rows keep "valve".
                h.Draw.SetLanguage("en");
                h.RunAll();

                List<vdInsert> ins = h.Entities.Cast<vdInsert>().ToList();
                Assert.Equal(new[] { "valve_en", "valve", "valve", "valve_en" }, ins.Select(i => i.Block.Name));
                // The rows run 0 to 3 because the fifth row, CREATE_BLOCK, places no insert.
                Assert.Equal(new[] { 0, 1, 2, 3 }, ins.Select(ObjectRow));
                // File rows get the placed extents left, right, top, bottom; the others height, width.
                Cells(h, 1, 6, 100, 120, 60, 50);
                // BLOCK_FILE at scale 2 and point (100, 50) makes the 10 x 5 symbol span x 100 to
                // 120 and y 50 to 60, which are the four cell values checked above.
                Pt(ins[1].InsertionPoint, 100, 50);
                // Rows at scale 1 write only the symbol's height 5, then its width 10.
                Cells(h, 2, 6, 5, 10);
                Cells(h, 3, 6, 5, 10);
                // BLOCK takes its last two arguments, 7 and 8, as the insertion point.
                Assert.Equal(8, ins[2].InsertionPoint.y, 6);
                // CREATE_BLOCK only defines the block.
                Assert.IsType<vdCircle>(h.Doc.Blocks.FindName("pump").Entities.Single());
            });
        }

        [Fact]
        public void BlockFile_ReadsSymbolsAndImagesFromThePasswordProtectedArchive()
        {
            InFolder(dir =>
            {
                SaveSymbol(Path.Combine(dir, "src", "valve.vdml"), R("RECT", "0", "0", "10", "5"));
                SaveSymbol(Path.Combine(dir, "src", "pump.vdml"), R("CIRCLE", "0", "0", "2"));
                SavePng(Path.Combine(dir, "src", "logo.png"));
                // The archive repeats the assets layout (VDML/ and Image/ entries) and is
                // encrypted with the pass code the drawing receives below. No assets folder
                // exists, so the symbols and the image can only come from the archive.
                string zip = Path.Combine(dir, "db.zip");
                using (ZipOutputStream zs = new ZipOutputStream(File.Create(zip)) { Password = "secret" })
                {
                    foreach (var e in new[] { "VDML/valve.vdml", "VDML/pump.vdml", "Image/logo.png" })
                    {
                        zs.PutNextEntry(new ZipEntry(e));
                        byte[] data = File.ReadAllBytes(Path.Combine(dir, "src", Path.GetFileName(e)));
                        zs.Write(data, 0, data.Length);
                        zs.CloseEntry();
                    }
                }
                // BLOCK_FILE at scale 1 and (20, 0) places the 10 x 5 valve over x 20 to 30 and y
                // 0 to 5, which gives the cells 20, 30, 5, 0.
                string[] rows = { R("BLOCK_FILE", "valve", "1", "1", "20", "0"), R("IMAGE", "logo.png", "3", "4", "1"), R("CREATE_BLOCK", "pump") };

                Host h = new Host(rows);
                h.Draw.SetDatabaseFilePath(zip);
                h.Draw.SetPasscode("secret");
                h.RunAll();
                Assert.Equal("valve", ((vdInsert)h.Entities[0]).Block.Name);
                Cells(h, 0, 6, 20, 30, 5, 0);
                // The image definition is named after the file without its extension.
                Assert.Equal("logo", ((vdImage)h.Entities[1]).ImageDefinition.Name);
                Assert.IsType<vdCircle>(h.Doc.Blocks.FindName("pump").Entities.Single());
                // There are only two figures, the valve insert and the image, because CREATE_BLOCK
                // adds none.
                Assert.Equal(2, h.Entities.Count);

                // A wrong pass code loads nothing and leaves the drawing as it was.
                Host wrong = new Host(rows);
                wrong.Draw.SetDatabaseFilePath(zip);
                wrong.Draw.SetPasscode("nope");
                // Only row 0, the BLOCK_FILE row, is run with the wrong code.
                wrong.Run(0);
                Assert.Equal(0, wrong.Entities.Count);
                Assert.Null(wrong.Doc.Blocks.FindName("valve"));
            });
        }

        [Fact]
        public void BlockObjAndBlockDim_BuildABlockFromRowsAndResizeItsDimensions()
        {
            Host h = new Host(
                R("RECT", "0", "0", "10", "5"),
                R("DIM", "0", "0", "10", "0", "5", "-3", "", "0"),
                R("BLOCK_OBJ", "1", "2", "PART", "2", "2", "30", "40"),
                R("BLOCK_DIM", "3", "3.5", "1.2"));
            // Rows 0 and 1 are never run directly. BLOCK_OBJ names them as 1 and 2 and replays
            // them into block PART, which it inserts at scale 2 at (30, 40). BLOCK_DIM 3 then
            // targets the block made by the third row and sets its dimension's text height to 3.5
            // and arrow size to 1.2.
            h.Run(2);
            h.Run(3);

            // Single proves that the replayed rectangle and dimension went into the block and not
            // into the drawing.
            vdInsert ins = Assert.IsType<vdInsert>(h.Entities.Single());
            Assert.Equal("PART", ins.Block.Name);
            Assert.Equal(2, ObjectRow(ins));
            Pt(ins.InsertionPoint, 30, 40);
            Assert.IsType<vdRect>(ins.Block.Entities[0]);
            vdDimension dim = Assert.IsType<vdDimension>(ins.Block.Entities[1]);
            Assert.Equal(3.5, dim.TextHeight, 6);
            Assert.Equal(1.2, dim.ArrowSize, 6);
        }

        [Fact]
        public void Image_PlacesAPictureFromTheImageFolderOnce()
        {
            InFolder(dir =>
            {
                SavePng(Path.Combine(dir, "assets", "Image", "logo.png"));
                // The two IMAGE rows use the same file, so the second must reuse the definition
                // made by the first.
                Host h = new Host(R("IMAGE", "logo.png", "1", "2", "0.5"), R("IMAGE", "logo.png", "5", "5", "1"));
                h.RunAll();

                vdImageDef def = h.Doc.Images.FindName("logo");
                vdImage img = (vdImage)h.Entities[0];
                Assert.NotNull(def);
                Assert.Same(def, img.ImageDefinition);
                Assert.Same(def, ((vdImage)h.Entities[1]).ImageDefinition);
                // The arguments 1 and 2 are the insertion point, and 0.5 is the scale.
                Pt(img.InsertionPoint, 1, 2);
                Assert.Equal(0.5, img.ImageScale, 6);
                Assert.Equal(0, ObjectRow(img));
            });
        }

        [Fact]
        public void RepeatRows_ArrayCentreAndReplayTheSourceRows()
        {
            Host h = new Host(
                R("CIRCLE", "10", "5", "2"),
                R("REPEAT", "1", "1", "0", "0", "25", "0", "1", "100", "0", "X"),
                R("REPEAT_ABS", "1", "1", "3", ""),
                R("REC_ARRAY", "1", "1", "2", "2", "30", "20"),
                R("MIRROR", "1", "1", "0", "0", "0", "1", "1", "", "", "", "", "", "", "", ""),
                R("MIRROR", "1", "1", "0", "0", "1", "0", "0", "old", "old"));

            // REPEAT: width 100 at spacing 25 gives 5 copies, centred: 0 + 50 - 62.5 = -12.5.
            h.Run(1);
            // The source circle is kept once in block REPEAT_1, and the copies are inserts of it,
            // each marked with the REPEAT row.
            Assert.IsType<vdCircle>(h.Doc.Blocks.FindName("REPEAT_1").Entities.Single());
            List<vdInsert> copies = h.Entities.Cast<vdInsert>().ToList();
            Assert.Equal(1, ObjectRow(copies[0]));
            Assert.Equal(new[] { -12.5, 12.5, 37.5, 62.5, 87.5 }, copies.Select(c => c.InsertionPoint.x).OrderBy(x => x));

            // REPEAT_ABS: three passes of row 1, the pass number left in its counter cell.
            int before = h.Entities.Count;
            h.Run(2);
            Assert.Equal(before + 3, h.Entities.Count);
            // The counter is the empty fourth argument (column 4), which ends at the last pass
            // number.
            Assert.Equal("3", h[2, 4].Value.ToString());

            // REC_ARRAY: the new circle is copied along x by 30 and along y by 20.
            before = h.Entities.Count;
            h.Run(3);
            List<vdFigure> added = h.Entities.Skip(before).ToList();
            // The circle at (10, 5) with radius 2 has its box starting at (8, 3). Shifted 30 in x,
            // a copy starts at (38, 3); shifted 20 in y, a copy starts at (8, 23).
            Assert.Contains(added, f => Near(f.BoundingBox.Left, 38) && Near(f.BoundingBox.Bottom, 3));
            Assert.Contains(added, f => Near(f.BoundingBox.Left, 8) && Near(f.BoundingBox.Bottom, 23));

            // MIRROR about the y axis keeping the original: the copy's centre is written back.
            before = h.Entities.Count;
            h.Run(4);
            Assert.Equal(before + 2, h.Entities.Count);
            // The axis runs from (0, 0) to (0, 1) and the seventh argument 1 keeps the original,
            // so the new circle and its mirror are both added. The centre (10, 5) reflects to
            // (-10, 5) in columns 8 and 9.
            Assert.Equal(-10, double.Parse(h[4, 8].Value.ToString()), 6);
            Assert.Equal(5, double.Parse(h[4, 9].Value.ToString()), 6);
            Assert.Null(h[4, 10].Value);

            // MIRROR about the x axis without keeping: the new circle itself moves to (10, -5).
            before = h.Entities.Count;
            h.Run(5);
            Assert.Equal(before + 1, h.Entities.Count);
            // A radius of 2 below the centre y of -5 gives a bottom of -7. The "old" cell texts
            // are overwritten with the moved centre.
            Assert.Equal(-7, h.Entities.Last().BoundingBox.Bottom, 6);
            Assert.Equal(new[] { 10.0, -5.0 }, new[] { h[5, 8].Value, h[5, 9].Value }.Select(v => double.Parse(v.ToString())));
        }

        [Fact]
        public void BoundaryRows_WriteExtentsIntoCells()
        {
            Host h = new Host(
                R("RECT", "0", "0", "10", "5"),
                R("BLOCK_OBJ", "1", "1", "R1", "2", "2", "100", "0"),
                R("BLOCK_OBJ", "1", "1", "R2", "1", "1", "0", "50"),
                R("CIRCLE", "-50", "-50", "1"),
                R("BOUNDARY"),
                R("BOUNDARY_ARRAY", "2", "3"),
                R("BOUNDARY_OBJ", "2"),
                R("BOUNDARY_TAG", "2", "E"),
                R("BOUNDARY_INSERT_POINT", "2"));
            // Row 0, the rectangle, is only replayed into R1 and R2. R1, at scale 2 and (100, 0),
            // spans x 100 to 120 and y 0 to 10. R2, at scale 1 and (0, 50), spans x 0 to 10 and y
            // 50 to 55. The circle spans -51 to -49.
            for (int r = 1; r <= 3; r++)
                h.Run(r);
            // The tag is set on R1's rectangle before the boundary rows run, so BOUNDARY_TAG 2 E
            // can find it inside the insert made by the second row.
            Tag(h.Doc.Blocks.FindName("R1").Entities[0], "E");
            for (int r = 4; r <= 8; r++)
                h.Run(r);

            // BOUNDARY covers every figure: left -51 from the circle, right 120 from R1, top 55
            // from R2 and bottom -51 from the circle.
            Cells(h, 4, 1, -51, 120, 55, -51);
            // BOUNDARY_ARRAY 2 3 covers only the inserts R1 and R2, so the circle drops out,
            // giving 0, 120, 55, 0.
            Cells(h, 5, 3, 0, 120, 55, 0);
            // BOUNDARY_OBJ 2 and BOUNDARY_TAG 2 E both give R1's placed box, because the tagged
            // rectangle is R1's only figure. BOUNDARY_INSERT_POINT gives R1's insertion point,
            // (100, 0).
            Cells(h, 6, 2, 100, 120, 10, 0);
            Cells(h, 7, 3, 100, 120, 10, 0);
            Cells(h, 8, 2, 100, 0);
        }

        private static Host SheetWithPlaceholder(string height, out vdBlock sheet)
        {
            // Row 0 holds only the block name. CreateBlock on that cell opens block SHEET, so
            // Run(1) draws the 40-wide placeholder rectangle into it, and EndBlock closes the
            // block before it is used.
            Host h = new Host("SHEET", R("RECT", "0", "0", "40", height));
            h.Draw.CreateBlock(h[0, 0]);
            h.Run(1);
            h.Draw.EndBlock();
            sheet = h.Doc.Blocks.FindName("SHEET");
            Tag(sheet.Entities[0], "SPEC");
            return h;
        }

        /// <summary>A 6 x 6 sheet: table rows 3-4, columns 1-4 of width 10, all bordered; two texts.</summary>
        private static List<SheetView> SpecSheets()
        {
            // Only the bordered cells become rectangles, so 2 rows x 4 columns give 8. The texts
            // sit in the first and last bordered columns.
            SheetView sv = new SheetView();
            sv.RowCount = 6;
            sv.ColumnCount = 6;
            for (int r = 3; r <= 4; r++)
                for (int c = 1; c <= 4; c++)
                    sv.Cells[r, c].Border = new CellBorder(new CellInset(1, 1, 1, 1));
            sv.Cells[3, 1].Value = "Bolt";
            sv.Cells[3, 4].Value = "M8";
            return new List<SheetView> { sv };
        }

        [Fact]
        public void OutlineSpecTable_ReplacesTheTaggedPlaceholder()
        {
            vdBlock sheet;
            Host h = SheetWithPlaceholder("50", out sheet);
            Box box = h.Draw.CreateOutlineSpecTable("SHEET", "SPEC", SpecSheets());

            // Two rows of 6.25 make the table 12.5 high. It fits from the placeholder's top at 50
            // down to 37.5, across the full width of 40, so it is not scaled.
            Ext(box, 0, 40, 50, 37.5);
            Assert.Null(VDraw.GetVdFigureBlock(sheet, "SPEC"));
            vdInsert ins = Assert.IsType<vdInsert>(sheet.Entities.ToList().Single());
            Assert.Equal(VDraw.outlineSpecBlkName, ins.Block.Name);
            List<vdFigure> table = ins.Block.Entities.ToList();
            Assert.Equal(8, table.OfType<vdRect>().Count());
            vdText bolt = table.OfType<vdText>().Single(t => t.TextString == "Bolt");
            // The text positions are in block coordinates below the table's top-left corner, hence
            // the negative y.
            Pt(bolt.InsertionPoint, 1.25, -3.125);
            // The table lives only inside the sheet block, and nothing is added to the drawing.
            Assert.Equal(0, h.Entities.Count);

            // AddOutlineSpecTable draws the same table straight into the block, unscaled.
            Host h2 = SheetWithPlaceholder("50", out sheet);
            h2.Draw.AddOutlineSpecTable("SHEET", "SPEC", SpecSheets().Concat(SpecSheets()).ToList());
            List<vdFigure> figs = sheet.Entities.ToList();
            Assert.Null(VDraw.GetVdFigureBlock(sheet, "SPEC"));
            Assert.Equal(16, figs.OfType<vdRect>().Count());
            // This is the fourth column (x 30) of the first sheet's second row, whose bottom is 50
            // - 2 x 6.25 = 37.5.
            Assert.Contains(figs.OfType<vdRect>(), r => Near(r.InsertionPoint.x, 30) && Near(r.InsertionPoint.y, 37.5) && Near(r.Width, 10));
            // Two sheets stack without overlap, rows 6.25 apart as drawn.
            Assert.Equal(new[] { 25, 31.25, 37.5, 43.75 }, figs.OfType<vdRect>().Select(r => r.InsertionPoint.y).Distinct().OrderBy(y => y));
            // Each sheet contributes its two texts, Bolt and M8.
            Assert.Equal(4, figs.OfType<vdText>().Count());
        }

        [Fact]
        public void OutlineSpecTable_ShrinksToAShortPlaceholder()
        {
            vdBlock sheet;
            Host h = SheetWithPlaceholder("10", out sheet);
            Box box = h.Draw.CreateOutlineSpecTable("SHEET", "SPEC", SpecSheets());
            // The table is 12.5 high, the placeholder 10: scale 0.8 from the top-left corner.
            Ext(box, 0, 32, 10, 0);
            // A tag that matches no figure in the block gives null instead of a box.
            Assert.Null(h.Draw.CreateOutlineSpecTable("SHEET", "MISSING", SpecSheets()));
        }

        [Fact]
        public void BlockCalls_CreateSetEndInsertLoadAndEnd()
        {
            Host h = new Host("B1", R("B1", "5", "6"), R("NOPE", "1", "1"), R("BLOCK_LANGUAGE", "SYM", "1", "1", "0", "0"), R("CIRCLE", "0", "0", "2"));
            // CreateBlock opens B1 as the current block, so Run(4) draws its circle into B1. After
            // EndBlock, the same row draws into the drawing.
            vdBlock b1 = h.Draw.CreateBlock(h[0, 0]);
            Assert.True(h.Draw.CheckBlockName("B1"));
            Assert.False(h.Draw.CheckBlockName("B2"));
            h.Run(4);
            h.Draw.EndBlock();
            h.Run(4);
            // SetBlock reopens the existing block, so the cloned circle goes into B1 rather than
            // into the drawing.
            Assert.Same(b1, h.Draw.SetBlock(h[0, 0]));
            h.Draw.AddFigure(h.Entities[0].Clone(h.Doc) as vdFigure);
            h.Draw.EndBlock();
            Assert.Equal(2, b1.Entities.Count);
            Assert.Equal(1, h.Entities.Count);

            // Row 1 inserts B1 at (5, 6). Row 2 names no existing block, so its InsertBlock adds
            // nothing and the count stays at 2.
            h.Draw.InsertBlock(new List<Cell> { h[1, 0], h[1, 1], h[1, 2] });
            h.Draw.InsertBlock(new List<Cell> { h[2, 0], h[2, 1], h[2, 2] });
            vdInsert ins = Assert.IsType<vdInsert>(h.Entities.Last());
            Assert.Same(b1, ins.Block);
            Pt(ins.InsertionPoint, 5, 6);
            Assert.Equal(1, ObjectRow(ins));
            Assert.Equal(2, h.Entities.Count);

            string path = Path.Combine(Path.GetTempPath(), "sym_" + Guid.NewGuid().ToString("N") + ".vdml");
            try
            {
                SaveSymbol(path, R("RECT", "0", "0", "10", "5"));
                // An empty block name loads nothing.
                Assert.Null(h.Draw.CreateBlockFromFile(path, ""));
                vdBlock sym = h.Draw.CreateBlockFromFile(path, "SYM_en");
                Assert.Equal("SYM_en", sym.Name);
                Assert.IsType<vdRect>(sym.Entities.Single());
                // The loaded block stays current until EndBlock.
                h.Run(4);
                h.Draw.EndBlock();
                Assert.Equal(2, sym.Entities.Count);
            }
            finally
            {
                File.Delete(path);
            }

            // SetLanguage picks the language copy of a block by name.
            h.Draw.SetLanguage("en");
            h.Run(3);
            // Row 3 is BLOCK_LANGUAGE SYM. With the language set to en, its insert uses the SYM_en
            // block loaded above and becomes the third figure in the drawing.
            Assert.Equal("SYM_en", ((vdInsert)h.Entities[2]).Block.Name);

            // SetSheetView: the rows a command refers to are read from the new sheet.
            SheetView other = Host.Rows(R("CIRCLE", "0", "0", "3"), R("BLOCK_OBJ", "1", "1", "C", "1", "1", "0", "0"));
            h.Draw.SetSheetView(other);
            // BLOCK_OBJ 1 1 in the other sheet replays that sheet's own row 0, the radius-3
            // circle, into block C.
            h.Draw.RunCommand(other.Cells[1, 0], other);
            Assert.Equal(3, ((vdCircle)h.Doc.Blocks.FindName("C").Entities[0]).Radius);

            // End zooms out from the extents around their centre and switches auto grips off.
            h.Doc.EnableAutoGripOn = true;
            h.Draw.End();
            Box ext = h.Entities.GetBoundingBox(true, true), view = h.Doc.ActiveLayOut.ViewBox;
            Assert.Equal(ext.Left + ext.Right, view.Left + view.Right, 6);
            Assert.Equal(ext.Top + ext.Bottom, view.Top + view.Bottom, 6);
            // The view is centred on the extents' centre. Dividing by 0.9 means the extents take
            // at most 90 percent of the view width.
            Assert.True(view.Width >= ext.Width / 0.9);
            Assert.False(h.Doc.EnableAutoGripOn);
        }

        [Fact]
        public void Lookups_FindFiguresByRowTagAndBlockName()
        {
            Host h = new Host(
                R("MTEXT", "0", "0", "2.5", "", "", "", "40", "", "", "", "Hello"),
                R("LEADER", "0,0,10,10", "", "", "", "", "0", "", "", "1"),
                R("RECT", "0", "0", "10", "5"),
                R("BLOCK_OBJ", "3", "3", "INNER", "1", "1", "0", "0"),
                R("CIRCLE", "20", "0", "3"),
                R("BLOCK_OBJ", "4", "5", "OUTER", "1", "1", "100", "0"));
            // Row 5 builds OUTER from the fourth and fifth rows, the INNER insert and the circle
            // at (20, 0), and inserts OUTER at (100, 0).
            h.Run(1);
            h.Run(5);
            vdBlock outer = h.Doc.Blocks.FindName("OUTER");
            vdBlock inner = h.Doc.Blocks.FindName("INNER");
            vdInsert innerIns = (vdInsert)outer.Entities[0];
            // INNER's rectangle and the INNER insert inside OUTER both get tag R, so the order of
            // nested matches can be checked.
            Tag(inner.Entities[0], "R");
            Tag(innerIns, "R");
            Tag(outer.Entities[1], "C");

            Assert.Equal("Hello", VDraw.getVdMText(h.Entities, "Object Row", 0).TextString);
            Assert.IsType<vdLeader>(VDraw.getVdLeader(h.Entities, "Object Row", "1"));
            vdInsert outerIns = VDraw.getVdInsert(h.Entities, "Object Row", 5);
            Assert.Equal("OUTER", outerIns.Block.Name);
            // Row 1 holds the leader, not an insert, so the lookup by row number finds nothing.
            Assert.Null(VDraw.getVdInsert(h.Entities, "Object Row", 1));
            Assert.Same(outerIns, VDraw.getVdInsert(h.Entities, "OUTER").Single());
            // The document-wide search finds the INNER insert even though it sits inside block
            // OUTER and not in the drawing.
            Assert.Same(innerIns, VDraw.getVdInsert(h.Doc, "INNER").Single());

            // Block searches go depth first: nested matches come before the insert itself.
            Assert.Same(inner.Entities[0], VDraw.GetVdFigureBlock(outer, "R"));
            Assert.Equal(new[] { inner.Entities[0], (vdFigure)innerIns }, VDraw.GetVdFigureListBlock(outer, "R"));
            Assert.Same(innerIns, VDraw.getVdFigureBlock1(outer, "INNER"));
            // OUTER contains no insert of itself.
            Assert.Null(VDraw.getVdFigureBlock1(outer, "OUTER"));

            // Insert searches return the exploded figure placed in the drawing.
            Assert.Equal(117, VDraw.getVdFigure(h.Doc, outerIns, "C").BoundingBox.Left, 6);
            Assert.IsType<vdCircle>(VDraw.getVdInsertFigure(h.Doc, outerIns, "C"));
            Assert.Null(VDraw.getVdInsertFigure(h.Doc, outerIns, "X"));
            // The searches leave OUTER's own figures unchanged: it still holds the INNER insert
            // and the circle.
            Assert.Equal(2, outer.Entities.Count);
        }
    }
}
