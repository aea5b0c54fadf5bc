/*
 * Drives a drawing helper with tab-joined sheet rows through a Host, one command per row, and
 * checks the figures, styles and cell write-backs each command leaves in the document. Each test
 * builds a Host from rows made by R and may colour cells whose back colour the commands take as
 * pen, text or line colour. It then runs rows by index with Run, or all of them with RunAll.
 * Figures are matched to the row that drew them through their "Object Row" extended property, read
 * by RowOf, so checks do not depend on drawing order. Rows that point at other rows count those
 * rows from 1, so a cell "1" means sheet row 0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using FarPoint.Win.Spread;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using Xunit;

namespace VDrawHelper.Tests
{
    /// <summary>
    /// The sheet rows (styles, basic figures, profiles, text, dimensions, hatch) run
    /// through VDraw.RunCommand as a host does, then the rules those rows rest on.
    /// </summary>
    public class DrawingRowsTests
    {
        /// <summary>
        /// Joins cells with tab characters into one row string, the form Host takes for each sheet
        /// row; the first cell is the command name.
        /// </summary>
        private static string R(params string[] cells)
        {
            return string.Join("\t", cells);
        }

        /// <summary>
        /// The cast assumes the command stored the row index as an int in "Object Row"; every
        /// figure looked up with this must come from a row that tagged it.
        /// </summary>
        private static int RowOf(vdFigure f)
        {
            return (int)f.XProperties.FindName("Object Row").PropValue;
        }

        /// <summary>
        /// Compares both coordinates to six decimal places, so small rounding from rotation or
        /// trigonometry inside the commands does not fail a check.
        /// </summary>
        private static void At(double x, double y, gPoint p)
        {
            Assert.Equal(x, p.x, 6);
            Assert.Equal(y, p.y, 6);
        }

        /// <summary>
        /// Angles in the rows are in degrees, but figure angles are compared in radians; for
        /// example, 90 gives π/2 ≈ 1.570796.
        /// </summary>
        private static double Rad(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        /// <summary>
        /// Returns the direction code ("VB", "VT", "HL" or "HR") that ordinate leader rows store in
        /// the "Ordinate_Text" property.
        /// </summary>
        private static string Tag(vdLeader leader)
        {
            return leader.XProperties.FindName("Ordinate_Text").PropValue.ToString();
        }

        [Fact]
        public void Styles_AreCreatedAndMadeActiveAndDefault()
        {
            // The dimension list starts with precision 3, "A" for text height (keep the default),
            // arrow 2.5, text gap 1.2 and two extension-line distances 0.5 and 0.7; the later
            // entries set the settings checked below, and " mm" is stored as "mm".
            Host host = new Host(
                R("CREATE_LAYER", "WALLS", "2", ""),
                R("CREATE_TEXT_STYLE", "TS1", "2.5", "arial.ttf", "0.8"),
                R("CREATE_DIM_STYLE", "DS1", "TS1", "3,A,2.5,1.2,0.5,0.7,0,1,2,1, mm", "", ""),
                R("SET_ACTIVE_LAYER", "WALLS"),
                R("SET_ACTIVE_TEXT_STYLE", "TS1"),
                R("SET_ACTIVE_DIM_STYLE", "DS1"),
                R("SET_DEFAULT_LAYER"),
                R("SET_DEFAULT_TEXT_STYLE"),
                R("SET_DEFAULT_DIM_STYLE"));
            // Back colours feed the colour inputs: the layer row's column 3 sets the pen, and the
            // dimension style row's columns 4 and 5 set the text and dimension-line colours.
            host[0, 3].BackColor = Color.Red;
            host[2, 4].BackColor = Color.Blue;
            host[2, 5].BackColor = Color.Green;
            // Only the create and activate rows run at first, so the active objects can be checked
            // before the SET_DEFAULT rows switch them back.
            for (int row = 0; row < 6; row++)
                host.Run(row);

            vdLayer layer = host.Doc.Layers.FindName("WALLS");
            Assert.Equal(Color.Red.ToArgb(), layer.PenColor.SystemColor.ToArgb());
            vdTextstyle ts = host.Doc.TextStyles.FindName("TS1");
            Assert.Equal(2.5, ts.Height, 6);
            Assert.Equal("arial.ttf", ts.FontFile);
            Assert.Equal(0.8, ts.WidthFactor, 6);
            vdDimstyle ds = host.Doc.DimStyles.FindName("DS1");
            Assert.Equal(3, ds.DecimalPrecision);
            Assert.Equal(2.5, ds.ArrowSize, 6);
            Assert.Equal(1.2, ds.TextDist, 6);
            Assert.Equal(0.5, ds.ExtLineDist1, 6);
            Assert.Equal(0.7, ds.ExtLineDist2, 6);
            Assert.Equal(VdConstDimTextVerJust.Centered, ds.TextVerJust);
            Assert.Equal(VdConstDimTextHorRot.Aligned, ds.TextHorRotation);
            Assert.Equal(VdConstDimTextMovement.Nearestextlinewitholeader, ds.TextMovement);
            Assert.False(ds.ExtLineVisible);
            Assert.Equal("mm", ds.PostString);
            Assert.Equal(8, (int)ds.DimZin);
            Assert.Equal(Color.Blue.ToArgb(), ds.TextColor.SystemColor.ToArgb());
            Assert.Equal(Color.Green.ToArgb(), ds.DimLineColor.SystemColor.ToArgb());

            Assert.Same(layer, host.Doc.ActiveLayer);
            Assert.Same(ts, host.Doc.ActiveTextStyle);
            Assert.Same(ds, host.Doc.ActiveDimStyle);

            // The SET_DEFAULT rows switch back to the built-in layer, text style and dimension
            // style whose names VDraw holds in static fields.
            for (int row = 6; row < 9; row++)
                host.Run(row);
            Assert.Equal(VDraw.layerName, host.Doc.ActiveLayer.Name);
            Assert.Equal(VDraw.textName, host.Doc.ActiveTextStyle.Name);
            Assert.Equal(VDraw.dimName, host.Doc.ActiveDimStyle.Name);
        }

        [Fact]
        public void StyleRows_AKeepsTheDefault_ExistingNamesStay_DimStyleNeedsItsTextStyle()
        {
            // D0 gets an unparsable list "x" and keeps default values, which makes it the
            // reference for DA, whose "A" entries must match D0.
            Host host = new Host(
                R("CREATE_TEXT_STYLE", "TS", "2", "f", "1"),
                R("CREATE_DIM_STYLE", "D0", "TS", "x", "", ""),
                R("CREATE_DIM_STYLE", "DA", "TS", "3,A,A,A", "", ""),
                R("CREATE_DIM_STYLE", "DN", "TS", "3,7,4,1", "", ""),
                R("CREATE_DIM_STYLE", "DX", "NOSUCH", "3", "", ""),
                R("CREATE_LAYER", "L1", "1", ""),
                R("CREATE_LAYER", "L1", "1", ""),
                R("CREATE_DIM_STYLE", "DA", "TS", "5", "", ""));
            // The second L1 row is coloured blue, but the layer already exists, so the first row's
            // red must stay.
            host[5, 3].BackColor = Color.Red;
            host[6, 3].BackColor = Color.Blue;
            host.RunAll();

            vdDimstyle d0 = host.Doc.DimStyles.FindName("D0");
            vdDimstyle da = host.Doc.DimStyles.FindName("DA");
            vdDimstyle dn = host.Doc.DimStyles.FindName("DN");
            // DA is created a second time with precision 5, but the existing style is kept, so its
            // precision stays 3.
            Assert.Equal(3, da.DecimalPrecision);
            Assert.Equal(d0.TextHeight, da.TextHeight, 6);
            Assert.Equal(d0.ArrowSize, da.ArrowSize, 6);
            Assert.Equal(d0.TextDist, da.TextDist, 6);
            // DN's list "3,7,4,1" sets precision, text height, arrow size and text gap in that
            // order.
            Assert.Equal(7, dn.TextHeight, 6);
            Assert.Equal(4, dn.ArrowSize, 6);
            Assert.Equal(1, dn.TextDist, 6);
            Assert.NotEqual(7, d0.TextHeight);
            // A dimension style that names a missing text style is not created at all.
            Assert.Null(host.Doc.DimStyles.FindName("DX"));
            Assert.Equal(Color.Red.ToArgb(), host.Doc.Layers.FindName("L1").PenColor.SystemColor.ToArgb());
        }

        [Fact]
        public void BasicFigures_AreDrawnTaggedAndArcWritesItsEndPoints()
        {
            // The ARC row draws radius 5 about (10,10) from 0° to 90°; its columns 10 to 13 start
            // as "old" and are overwritten by the command.
            Host host = new Host(
                R("LINE", "1", "1", "2", "1", "0.5", "1", "", "", "90"),
                R("ARC", "10", "10", "5", "0", "90", "", "", "", "", "old", "old", "old", "old"),
                R("CIRCLE", "3", "4", "2"),
                R("RECT", "0", "0", "20", "10", "", "", "", "30", ""),
                R("POLYLINE", "0,0,10,0,10,5,7"),
                R("OBLONG", "10", "20", "100", "50", "0", "", "1", "", "", "1"));
            // Column 7 of the LINE row is its colour cell.
            host[0, 7].BackColor = Color.Red;
            host.RunAll();

            vdLine line = host.Entities.OfType<vdLine>().Single(f => RowOf(f) == 0);
            At(1, 1, line.StartPoint);
            At(1, 2, line.EndPoint);
            Assert.Equal(0.5, line.PenWidth, 6);
            Assert.Equal(Color.Red.ToArgb(), line.PenColor.SystemColor.ToArgb());

            vdArc arc = host.Entities.OfType<vdArc>().Single();
            Assert.Equal(1, RowOf(arc));
            Assert.Equal(Rad(90), arc.EndAngle, 6);
            // The written cells hold start x, start y, end x and end y: 0° gives (10+5, 10) =
            // (15,10), and 90° gives (10, 10+5) = (10,15).
            double[] written = Enumerable.Range(10, 4).Select(c => double.Parse(host[1, c].Value.ToString())).ToArray();
            Assert.Equal(new[] { 15.0, 10.0, 10.0, 15.0 }, written.Select(v => Math.Round(v, 6)).ToArray());

            vdCircle circle = host.Entities.OfType<vdCircle>().Single();
            At(3, 4, circle.Center);
            Assert.Equal(2, circle.Radius, 6);

            vdRect rect = host.Entities.OfType<vdRect>().Single();
            At(0, 0, rect.InsertionPoint);
            Assert.Equal(20, rect.Width, 6);
            Assert.Equal(10, rect.Height, 6);
            // The RECT row's column 8 holds the rotation, 30°.
            Assert.Equal(Rad(30), rect.Rotation, 6);

            // The coordinate list has seven numbers; the trailing unpaired value adds no vertex,
            // so there are three points, the last being (10,5).
            vdPolyline pl = host.Entities.OfType<vdPolyline>().Single(f => RowOf(f) == 4);
            Assert.Equal(3, pl.VertexList.Count);
            At(10, 5, pl.VertexList[2]);

            // OBLONG: one outline plus two cross lines reaching 3.5 past it, all on row 5; the
            // style cell borrowed for the cross lines gets its value back.
            Assert.Single(host.Entities.OfType<vdPolyline>(), f => RowOf(f) == 5);
            List<vdLine> cross = host.Entities.OfType<vdLine>().Where(f => RowOf(f) == 5).ToList();
            Assert.Equal(2, cross.Count);
            At(91.5, 50, cross[0].StartPoint);
            At(108.5, 50, cross[0].EndPoint);
            At(100, 31.5, cross[1].StartPoint);
            At(100, 68.5, cross[1].EndPoint);
            Assert.Equal("1", host[5, 7].Value);
            // That makes eight figures in all: line, arc, circle, rect, the row-4 polyline, and
            // the oblong's outline with its two cross lines.
            Assert.Equal(8, host.Entities.Count);
        }

        [Fact]
        public void Profiles_EachRowGivesOneJoinedPolyline()
        {
            // Expected extents of the vertices (min x, min y, max x, max y); null = not checked.
            var rows = new List<Tuple<string, double[]>>
            {
                Tuple.Create(R("LINE_ARC_LINE", "20", "30", "5"), new double[] { 0, 0, 30, 20 }),
                Tuple.Create(R("L_SHAPED", "50", "40", "10", "5", "3"), new double[] { 0, 0, 40, 50 }),
                Tuple.Create(R("C_SHAPED", "100", "40", "30", "10", "5", "3"), new double[] { 0, 0, 40, 100 }),
                Tuple.Create(R("C_LINE", "120", "250", "125", "37.5"), new double[] { 0, 0, 250, 120 }),
                Tuple.Create(R("OMEGA_SHAPED", "100", "50", "40", "80", "80", "10", "15", "5"), new double[] { 0, 0, 80, 170 }),
                Tuple.Create(R("OMEGA_LINE", "100", "50", "30", "60", "60", "10", "5"), new double[] { 0, 0, 60, 180 }),
                Tuple.Create(R("Z_SHAPED", "100", "50", "30", "10", "5", "4", "1000"), new double[] { 1000, 0, 1070, 100 }),
                Tuple.Create(R("Z_LINE", "100", "50", "30", "5", "4"), new double[] { 0, 0, 80, 100 }),
                Tuple.Create(R("BENDING_NOTCH", "10", "4", "100", "0", "90"), new double[] { 90, 0, 100, 4 }),
                Tuple.Create(R("L_NOTCH_1", "20", "30", "5", "8"), new double[] { -5, 0, 30, 20 }),
                Tuple.Create(R("L_NOTCH_2", "20", "30", "5", "8"), new double[] { 0, -5, 30, 20 }),
                Tuple.Create(R("L_NOTCH_3", "20", "30", "5"), new double[] { 0, 0, 30, 20 }),
            };
            // All profile rows go into one host and run together; each must yield exactly one
            // polyline tagged with its own row and nothing else.
            Host host = new Host(rows.Select(r => r.Item1).ToArray());
            host.RunAll();

            Assert.Equal(rows.Count, host.Entities.Count);
            for (int row = 0; row < rows.Count; row++)
            {
                vdFigure fig = host.Entities.Single(f => RowOf(f) == row);
                vdPolyline pl = Assert.IsType<vdPolyline>(fig);
                // The row text is the failure message, so a failing profile is named in the test
                // output.
                Assert.True(pl.VertexList.Count >= 4, rows[row].Item1);
                double[] box = rows[row].Item2;
                // A row whose extents are null gets only the type and vertex-count checks.
                if (box == null) continue;
                List<gPoint> v = pl.VertexList.ToList();
                // The extents are rounded to six places before an exact array comparison, so arc
                // and offset arithmetic cannot leave stray digits.
                Assert.Equal(box, new[] { v.Min(p => p.x), v.Min(p => p.y), v.Max(p => p.x), v.Max(p => p.y) }
                    .Select(d => Math.Round(d, 6)).ToArray());
            }
            // L_NOTCH_3's corner is a quarter arc, so its bulge is tan(90 / 4 degrees) in size.
            Assert.Equal(Math.Tan(Math.PI / 8), host.Entities.OfType<vdPolyline>().Single(f => RowOf(f) == 11).VertexList.OfType<Vertex>().Max(v => Math.Abs(v.Bulge)), 6);
        }

        [Fact]
        public void TextMTextAndLeader_LeaderTakesOverTheMTextOfItsRow()
        {
            Host host = new Host(
                R("TEXT", "1", "2", "3.5", "1", "", "90", "", "1", "1", "", "Hello"),
                R("MTEXT", "5", "6", "2", "", "", "", "40", "6", "0", "", "Note"),
                R("LEADER", "0,0,10,5,7", "", "", "", "1.5", "3", "1", "-2", "2", ""),
                R("MTEXT", "5", "6", "2", "", "", "", "40", "6", "0", "", "Other"),
                R("LEADER", "0,0,4,4", "", "", "", "", "", "", "", "4", ""));
            // The rows run one at a time, so the MTEXT from row 1 can be captured before the
            // LEADER row below it takes it over.
            host.Run(0);
            host.Run(1);
            vdMText original = host.Entities.OfType<vdMText>().Single();
            Assert.Equal(40, original.BoxWidth, 6);
            Assert.Equal(4, original.LineSpacingFactor, 6);
            Assert.Equal(vdMText.LineSpaceFlag.Exact, original.LineSpaceStyle);
            Assert.Equal(2, original.Height, 6);
            // The LEADER row uses the MTEXT from the row just above it as its text; that figure
            // leaves the layout, and the leader holds its own mtext with the same string.
            host.Run(2);

            vdText text = host.Entities.OfType<vdText>().Single();
            Assert.Equal(0, RowOf(text));
            At(1, 2, text.InsertionPoint);
            Assert.Equal(3.5, text.Height, 6);
            Assert.Equal(VdConstHorJust.vdTextCenter, text.HorJustify);
            Assert.Equal(Rad(90), text.Rotation, 6);
            Assert.True(text.Bold);
            Assert.Equal(VectorDraw.Render.grTextStyleExtra.TextLineFlags.Underline, text.TextLine);
            Assert.Equal("Hello", text.TextString);

            vdLeader leader = host.Entities.OfType<vdLeader>().Single();
            Assert.Equal(2, RowOf(leader));
            // The vertex list "0,0,10,5,7" gives two vertices; the unpaired trailing 7 adds none.
            Assert.Equal(2, leader.VertexList.Count);
            At(10, 5, leader.VertexList[1]);
            Assert.Equal(1.5, leader.ArrowSize, 6);
            Assert.Equal(vdLeader.DimLeaderType.Hook, leader.LeaderType);
            Assert.Equal(VdConstDimTextVerJust.vdDimTextVerAbove, leader.TextIsAbove);
            Assert.Equal(2, leader.TextOffset, 6);
            Assert.Equal("Note", leader.LeaderMText.TextString);
            // Only the text, the leader and the leader's own mtext remain, so the count is 3.
            Assert.DoesNotContain(original, host.Entities);
            Assert.Same(leader.LeaderMText, host.Entities.OfType<vdMText>().Single());
            Assert.Equal(3, host.Entities.Count);

            // A blank leader-type cell keeps the default type; the leader is still drawn.
            host.Run(3);
            host.Run(4);
            // Row 4 picks up row 3's "Other" in the same way, so each leader takes the MTEXT
            // directly above it.
            Assert.Equal("Other", host.Entities.OfType<vdLeader>().Single(f => RowOf(f) == 4).LeaderMText.TextString);
        }

        [Fact]
        public void Dimensions_RowsGiveTheirKindPointsAndSettings()
        {
            Host host = new Host(
                R("DIM", "0", "0", "10", "0", "5", "5", "", "0,3,A,A,A,A,A,1,0,0,0,0,1, mm", "", "", "", "", ""),
                R("DIM_ROTATE", "0", "0", "10", "10", "5", "12", "X", "30,2,A,A,A,A,A,0,1,0,1", "7", "8", ""),
                R("DIM_DIA", "0", "0", "8", "0", "4", "0", "", "0"),
                R("DIM_ANGLE", "10", "0", "0", "0", "0", "10", "5", "5", "", "0,1"));
            // Columns 12 and 13 of the DIM row colour the dimension text and the dimension lines.
            host[0, 12].BackColor = Color.Blue;
            host[0, 13].BackColor = Color.Red;
            host.RunAll();

            List<vdDimension> dims = host.Entities.OfType<vdDimension>().OrderBy(RowOf).ToList();
            Assert.Equal(new[] { 0, 1, 2, 3 }, dims.Select(RowOf).ToArray());

            vdDimension d = dims[0];
            Assert.Equal(VdConstDimType.dim_Aligned, d.dimType);
            At(0, 0, d.DefPoint1);
            At(10, 0, d.DefPoint2);
            At(5, 5, d.LinePosition);
            Assert.Equal(3, d.DecimalPrecision);
            Assert.Equal(VdConstDimTextVerJust.vdDimTextVerAbove, d.TextVerJust);
            Assert.False(d.ExtLineVisible);
            // Here the post string keeps its leading space, unlike the CREATE_DIM_STYLE list,
            // where " mm" was stored as "mm".
            Assert.Equal(" mm", d.PostString);
            Assert.Equal(LUnits.LZeroSuppression.SuppressTrailingZeros, d.DimZin);
            Assert.Equal(Color.Blue.ToArgb(), d.TextColor.SystemColor.ToArgb());
            Assert.Equal(Color.Red.ToArgb(), d.PenColor.SystemColor.ToArgb());

            d = dims[1];
            Assert.Equal(VdConstDimType.dim_Rotated, d.dimType);
            Assert.Equal(Rad(30), d.Rotation, 6);
            // The text cell "X" replaces the measured value as the dimension text.
            Assert.Equal("X", d.dimText);
            Assert.Equal(2, d.DecimalPrecision);
            Assert.Equal(VdConstDimTextVerJust.vdDimTextVerCentered, d.TextVerJust);
            Assert.Equal(VdConstDimTextHorRot.vdDimTextHorHorizontal, d.TextHorRotation);
            // Columns 9 and 10 of the DIM_ROTATE row place the text at (7,8).
            At(7, 8, d.TextPosition);

            Assert.Equal(VdConstDimType.dim_Diameter, dims[2].dimType);

            d = dims[3];
            // The four points map in order to DefPoint1 to DefPoint4, and cells 7 and 8 give the
            // line position (5,5).
            Assert.Equal(VdConstDimType.dim_Angular3P, d.dimType);
            At(10, 0, d.DefPoint1);
            At(0, 0, d.DefPoint2);
            At(0, 0, d.DefPoint3);
            At(0, 10, d.DefPoint4);
            At(5, 5, d.LinePosition);
            Assert.Equal(1, d.DecimalPrecision);
        }

        [Fact]
        public void DimLeaderText_LabelsTheDistanceAndRepeatReroutesAnOverlappingLabel()
        {
            // A vertical leader from (5.5,10) down to (5.5,2) with arrow size 0 and text height 1.
            Host host = new Host(
                R("DIM_LEADER_TEXT", "5.5", "10", "5.5", "2", "0", "0", "5", "0", "1", "0.4", "3", "1", "", "", ""));
            host.Run(0);
            vdLeader leader = host.Entities.OfType<vdLeader>().Single();
            Assert.Equal(0, RowOf(leader));
            Assert.Equal(0, leader.ArrowSize, 6);
            Assert.Equal(2, leader.VertexList.Count);
            // The start vertex lies one unit beyond the first point (y 11 rather than 10); the
            // label is rotated 90° and sits at the end point.
            At(5.5, 11, leader.VertexList[0]);
            At(5.5, 2, leader.VertexList[1]);
            vdMText label = host.Entities.OfType<vdMText>().Single();
            Assert.Same(label, leader.LeaderMText);
            Assert.Equal(".5", label.TextString);
            Assert.Equal(1, label.Height, 6);
            Assert.Equal(Rad(90), label.Rotation, 6);
            At(5.5, 2, label.InsertionPoint);

            // Two passes of the same leader: the second one ends on the same line as the first
            // and is bent round it: up to Bend1, across at Bend2 to the neighbour's right edge
            // plus 1.5 text heights, then down to the end line.
            host = new Host(
                R("DIM_LEADER_TEXT_REPEAT", "20", "10", "20", "2", "6", "4", "0", "0", "2", "", "0", "0.3", "2", "1", "", "", ""));
            host.Run(0);
            List<vdLeader> leaders = host.Entities.OfType<vdLeader>().ToList();
            Assert.Equal(2, leaders.Count);
            // Column 10 starts blank and is written with 2, the number of leaders the row drew.
            Assert.Equal(2, Convert.ToInt32(host[0, 10].Value));
            Assert.All(leaders, l => Assert.Equal("VB", Tag(l)));
            Assert.All(leaders, l => Assert.Equal("20", l.LeaderMText.TextString));
            Assert.Equal(2, leaders[0].VertexList.Count);
            // The bend x depends on the first leader's drawn box, so it is read back rather than
            // fixed.
            double edge = leaders[0].BoundingBox.Right + 1.5;
            gPoint[] bent = leaders[1].VertexList.ToArray();
            Assert.Equal(4, bent.Length);
            At(20, 10, bent[0]);
            At(20, 6, bent[1]);
            At(edge, 4, bent[2]);
            At(edge, 2, bent[3]);
            At(edge, 2, leaders[1].LeaderMText.InsertionPoint);
        }

        [Fact]
        public void OrdinateLeader_DirectionSetsTagJustificationAndOffsetSignOnce()
        {
            Host host = new Host(
                R("DIM_LEADER_TEXT", "1", "10", "1", "2", "0", "0", "0", "0", "0", "0.5", "0"),
                R("DIM_LEADER_TEXT", "3", "2", "3", "10", "0", "0", "0", "0", "0", "0.5", "0"),
                R("DIM_LEADER_TEXT", "10", "20", "2", "20", "0", "0", "0", "0", "0", "0.5", "0"),
                R("DIM_LEADER_TEXT", "2", "30", "10", "30", "0", "0", "0", "0", "0", "0.5", "0"));
            host.RunAll();
            // The direction from the first point to the second picks the code: down VB, up VT,
            // left HL, right HR. Leaders pointing down or left right-justify the text and negate
            // the 0.5 offset. The label is the fixed coordinate: x for vertical leaders and y for
            // horizontal ones.
            var expected = new[]
            {
                Tuple.Create("VB", VdConstHorJust.vdTextHorRight, -0.5, "1"),
                Tuple.Create("VT", VdConstHorJust.vdTextHorLeft, 0.5, "3"),
                Tuple.Create("HL", VdConstHorJust.vdTextHorRight, -0.5, "20"),
                Tuple.Create("HR", VdConstHorJust.vdTextHorLeft, 0.5, "30"),
            };
            for (int row = 0; row < expected.Length; row++)
            {
                vdLeader leader = host.Entities.OfType<vdLeader>().Single(l => RowOf(l) == row);
                Assert.Equal(expected[row].Item1, Tag(leader));
                Assert.Equal(expected[row].Item2, leader.LeaderMText.HorJustify);
                Assert.Equal(expected[row].Item3, leader.TextOffset, 6);
                Assert.Equal(expected[row].Item4, leader.LeaderMText.TextString);
            }
        }

        [Fact]
        public void DimensionWithBlockRow_GoesIntoTheInsertsBlock_DimTagEditsIt()
        {
            Host host = new Host(
                R("RECT", "0", "0", "20", "10", "", "", "", "", ""),
                R("BLOCK_OBJ", "1", "1", "BLK", "1", "1", "100", "100"),
                R("DIM", "0", "0", "20", "0", "10", "-5", "", "0", "", "", "2"),
                R("DIM", "0", "0", "20", "0", "10", "-5", "", "0", "", "", "1"),
                R("DIM_TAG", "2", "W", "25.5"),
                R("DIM_TAG_MODIFY", "2", "W", "3"),
                R("DIM_TAG_MODIFY", "2", "W", "", "", "4"));
            // Row 0 is never run; column 11 of the DIM rows points at 1-based rows, so 2 is the
            // BLOCK_OBJ row and 1 is the RECT row, which holds no insert.
            host.Run(1);
            host.Run(2);
            host.Run(3);

            vdBlock blk = host.Doc.Blocks.FindName("BLK");
            vdDimension inBlock = blk.Entities.OfType<vdDimension>().Single();
            Assert.Equal(2, RowOf(inBlock));
            // A block row that holds no insert leaves the dimension in the layout.
            Assert.Equal(new[] { 3 }, host.Entities.OfType<vdDimension>().Select(RowOf).ToArray());

            // The tag is added by hand, so the DIM_TAG rows can find the dimension by block row 2
            // and tag W.
            inBlock.XProperties.Add("TAG").PropValue = "W";
            host.Run(4);
            Assert.Equal("25.5", inBlock.dimText);
            // DIM_TAG_MODIFY changes only the cells it fills: column 3 moves the first point's x
            // to 3, then column 5 moves the second point's x to 24, and the first point stays at
            // 3.
            host.Run(5);
            At(3, 0, inBlock.DefPoint1);
            At(20, 0, inBlock.DefPoint2);
            host.Run(6);
            At(3, 0, inBlock.DefPoint1);
            At(24, 0, inBlock.DefPoint2);
        }

        [Fact]
        public void Hatch_FillsTheFigureOfARow_RestylesAnExistingHatch()
        {
            Host host = new Host(
                R("RECT", "0", "0", "20", "10", "", "", "", "", ""),
                R("CIRCLE", "50", "50", "5"),
                R("HATCH", "1", "1", "", "", "45", "2", "", "", "1"),
                R("HATCH", "3", "1", "", "", "10"),
                R("HATCH", "2", "12", "", "", "", "", "", "NOPAT"),
                R("HATCH", "2", "11", "", "", "", "", "FILLBLK"));
            // Column 3 of the first HATCH row colours the solid fill.
            host[2, 3].BackColor = Color.Red;
            // The fill block is made from the cell that names it before any row runs, so the
            // block-fill row can find it.
            vdBlock fill = host.Draw.CreateBlock(host[5, 7]);
            host.Draw.EndBlock();
            for (int row = 0; row < 3; row++)
                host.Run(row);

            vdRect rect = host.Entities.OfType<vdRect>().Single();
            vdPolyhatch hatch = host.Entities.OfType<vdPolyhatch>().Single();
            Assert.Equal(2, RowOf(hatch));
            // The hatch boundary is a new rectangle built from row 0's rect, not the rect figure
            // itself.
            vdFigure boundary = hatch.PolyCurves[0].Single();
            Assert.IsType<vdRect>(boundary);
            Assert.NotSame(rect, boundary);
            Assert.Equal(VdConstFill.VdFillModeSolid, hatch.HatchProperties.FillMode);
            Assert.Equal(Rad(45), hatch.HatchProperties.HatchAngle, 6);
            Assert.Equal(2, hatch.HatchProperties.HatchScale, 6);
            Assert.True(hatch.HatchProperties.DrawBoundary);
            Assert.Equal(Color.Red.ToArgb(), hatch.HatchProperties.FillColor.SystemColor.ToArgb());

            // Row 3 points at 1-based row 3, which already holds a hatch, so that hatch is
            // restyled to 10° and no second hatch is added.
            host.Run(3);
            Assert.Same(hatch, host.Entities.OfType<vdPolyhatch>().Single());
            Assert.Equal(Rad(10), hatch.HatchProperties.HatchAngle, 6);

            // Row 4 names the pattern "NOPAT" and adds no hatch; row 5 uses fill code 11 with
            // block FILLBLK over the circle of 1-based row 2.
            host.Run(4);
            host.Run(5);
            vdPolyhatch blockHatch = host.Entities.OfType<vdPolyhatch>().Single(h => h != hatch);
            Assert.Equal(5, RowOf(blockHatch));
            Assert.Equal(VdConstFill.VdFillModeHatchBlock, blockHatch.HatchProperties.FillMode);
            Assert.Same(fill, blockHatch.HatchProperties.HatchBlock);
            Assert.IsType<vdCircle>(blockHatch.PolyCurves[0].Single());
        }

        [Fact]
        public void HatchWithBlockFill_InsideBlockObj_StaysInTheBlock()
        {
            Host host = new Host(
                R("RECT", "0", "0", "20", "10", "", "", "", "", ""),
                R("HATCH", "1", "11", "", "", "", "", "FILLBLK"),
                R("BLOCK_OBJ", "1", "2", "B2", "1", "1", "0", "0"));
            // FILLBLK is created from the hatch row's column 7 before BLOCK_OBJ runs, because only
            // row 2 is run.
            host.Draw.CreateBlock(host[1, 7]);
            host.Draw.EndBlock();
            host.Run(2);

            // BLOCK_OBJ covers 1-based rows 1 and 2, the rect and the hatch, so the block-filled
            // hatch ends up inside B2 and the layout holds only the insert.
            vdBlock b2 = host.Doc.Blocks.FindName("B2");
            Assert.Single(b2.Entities.OfType<vdPolyhatch>());
            Assert.IsType<vdInsert>(Assert.Single(host.Entities));
        }

        [Fact]
        public void RowsWithWrongCellCountOrMissingCells_LeaveTheDrawingAsItWas()
        {
            // Every row except the second TEXT row breaks a rule and draws nothing: a blank
            // required cell, a non-number such as "a" or "x", a lowercase command name, or the
            // LEADER row's values.
            Host host = new Host(
                R("LINE", "0", "0", "10", ""),
                R("CIRCLE", "1", "1", ""),
                R("RECT", "0", "0", "5", ""),
                R("ARC", "0", "0", "5", "0", ""),
                R("L_SHAPED", "50", "40", "10", "5", ""),
                R("TEXT", "0", "0", "1", "", "", "", "", "", "", "", ""),
                R("MTEXT", "0", "0", "2", "", "", "", "", "", "", "", "x"),
                R("DIM", "0", "0", "10", "0", "5", "5", "", ""),
                R("DIM_LEADER_TEXT", "1", "a", "1", "2", "0", "0", "0", "0"),
                R("HATCH", "x", "1"),
                R("line", "0", "0", "10", "10"),
                R("TEXT", "0", "0", "1", "", "", "", "", "", "", "", "T"),
                R("LEADER", "0,0,5,5", "", "", "", "", "0", "", "", "12", ""));
            host.RunAll();
            Assert.IsType<vdText>(Assert.Single(host.Entities));

            // Too few columns left on the sheet: the handler gets fewer cells than it needs.
            SheetView narrow = Host.Rows(R("LINE", "0", "0", "10", "10"), R("CREATE_LAYER", "LX", "1"));
            // The handler receives only as many cells as the sheet has columns: six are too few
            // for LINE, and three drop the layer row's colour cell.
            narrow.ColumnCount = 6;
            // RunCommand is called directly with the row's first cell and the narrowed sheet.
            host.Draw.RunCommand(narrow.Cells[0, 0], narrow);
            narrow.ColumnCount = 3;
            host.Draw.RunCommand(narrow.Cells[1, 0], narrow);
            Assert.Single(host.Entities);
            Assert.Null(host.Doc.Layers.FindName("LX"));
        }
    }
}
