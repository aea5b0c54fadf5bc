/*
 * Checks the rows that change existing inserts and the tagged figures inside their blocks. Each
 * test builds the drawing from its first rows, then runs the edit rows one by one and compares
 * positions, boxes and text. PartHost sets up block PART with tagged figures plus a hand-built
 * hatch, and the second test moves and scales two inserts of a one-circle block. Edit rows that
 * name an unknown row, tag, block or figure type must change nothing. R, Tag, Pt, Ext and Near
 * come from BlocksTests.
 */
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using Xunit;
using static VDrawHelper.Tests.BlocksTests;

namespace VDrawHelper.Tests
{
    /// <summary>Editing inserts by row and tag.</summary>
    public class EditTests
    {
        /// <summary>
        /// Row 5 places block PART at (100, 0): a 10 x 5 polyline "PL", a text "T", an insert "B" of
        /// block BOLT at (20, 0) and a 10 x 5 hatch "H" of four lines. Edit rows follow from row 6.
        /// </summary>
        private static Host PartHost(out vdBlock part, params string[] editRows)
        {
            // Only row 4 is run: its BLOCK_OBJ spans 1-based rows 1 to 3 (polyline, text and the
            // BOLT insert row), so PART gets those three figures in that order.
            List<string> rows = new List<string>
            {
                R("POLYLINE", "0,0,10,0,10,5,0,5"),
                R("TEXT", "0", "0", "", "", "", "", "", "", "", "", "Old"),
                R("BLOCK_OBJ", "4", "4", "BOLT", "1", "1", "20", "0"),
                R("CIRCLE", "0", "0", "1"),
                R("BLOCK_OBJ", "1", "3", "PART", "1", "1", "100", "0"),
            };
            rows.AddRange(editRows);
            Host h = new Host(rows.ToArray());
            h.Run(4);
            part = h.Doc.Blocks.FindName("PART");
            Tag(part.Entities[0], "PL");
            Tag(part.Entities[1], "T");
            Tag(part.Entities[2], "B");

            // The hatch is built by hand with one four-line loop and added to PART through the
            // block-name cell of row 4, which makes it PART's fourth entity.
            vdPolyhatch hatch = new vdPolyhatch();
            hatch.SetUnRegisterDocument(h.Doc);
            hatch.setDocumentDefaults();
            vdCurves loop = new vdCurves();
            gPoint[] c = { new gPoint(0, 0), new gPoint(10, 0), new gPoint(10, 5), new gPoint(0, 5) };
            // (i + 1) % 4 joins the last corner back to the first, closing the loop.
            for (int i = 0; i < 4; i++)
                loop.AddItem(new vdLine(c[i], c[(i + 1) % 4]));
            hatch.PolyCurves.AddItem(loop);
            hatch.Update();
            Tag(hatch, "H");
            h.Draw.SetBlock(h[4, 3]);
            h.Draw.AddFigure(hatch);
            h.Draw.EndBlock();
            return h;
        }

        private static List<vdLine> Lines(vdBlock part)
        {
            // Returns the line edges of the hatch tagged H, so tests can check the loop after an
            // edit.
            vdPolyhatch hatch = (vdPolyhatch)VDraw.GetVdFigureBlock(part, "H");
            return hatch.PolyCurves[0].Items.Cast<vdCurve>().OfType<vdLine>().ToList();
        }

        [Fact]
        public void EditRows_ChangeTheTaggedFiguresOfARowsBlock()
        {
            vdBlock part;
            Host h = PartHost(out part,
                R("EDIT_BLOCK_TAG_REC_PLINE", "5", "PL", "-1", "2", "3"),
                R("EDIT_BLOCK_TAG_HATCH", "5", "H", "-2"),
                R("EDIT_BLOCK_TAG_TEXT", "5", "T", "New"),
                R("EDIT_CBLOCK_TAG_TEXT", "PART", "T", "Newer"),
                R("MOVE_BLOCK_TAG", "5", "B", "1", "2"),
                R("MOVE_BLOCK", "5", "BOLT", "1", "1"),
                R("REMOVE_OBJ", "5", "T"),
                R("REMOVEOBJ", "5", "PL"));
            vdText text = (vdText)part.Entities[1];
            vdInsert bolt = (vdInsert)part.Entities[2];

            // The REC_PLINE values -1, 2 and 3 take the 10 × 5 box to x from -1 to 13 and y from 0
            // to 7.
            h.Run(5);
            // Adjacent edges: each starts from the corners that the earlier columns left.
            Ext(((vdPolyline)part.Entities[0]).VertexList.GetBox(), -1, 13, 7, 0);
            h.Run(6);
            List<vdLine> lines = Lines(part);
            Assert.Single(lines, l => Near(l.StartPoint.x, -2) && Near(l.EndPoint.x, -2));
            // The lines meeting the moved side follow it: the loop stays closed.
            for (int i = 0; i < 4; i++)
                Pt(lines[i].EndPoint, lines[(i + 1) % 4].StartPoint.x, lines[(i + 1) % 4].StartPoint.y);
            h.Run(7);
            Assert.Equal("New", text.TextString);
            h.Run(8);
            Assert.Equal("Newer", text.TextString);
            // MOVE_BLOCK_TAG shifts the B insert by (1,2) from (20,0); MOVE_BLOCK then shifts
            // every BOLT insert by another (1,1).
            h.Run(9);
            Pt(bolt.InsertionPoint, 21, 2);
            h.Run(10);
            Pt(bolt.InsertionPoint, 22, 3);
            // Both removal spellings delete by tag, leaving the B insert and the hatch in PART;
            // the layout still holds only the PART insert.
            h.Run(11);
            h.Run(12);
            Assert.Null(VDraw.GetVdFigureBlock(part, "T"));
            Assert.Null(VDraw.GetVdFigureBlock(part, "PL"));
            Assert.Equal(2, part.Entities.Count);
            Assert.Equal(1, h.Entities.Count);
        }

        [Fact]
        public void MoveRatioRemoveRows_ChangeTheInsertOfARow()
        {
            Host h = new Host(
                R("CIRCLE", "0", "0", "1"),
                R("BLOCK_OBJ", "1", "1", "A", "1", "1", "10", "10"),
                R("BLOCK_OBJ", "1", "1", "B", "1", "1", "20", "10"),
                R("MOVE_OBJ", "2", "2", "-1"),
                R("MOVEOBJ", "2", "1", "1"),
                R("MOVE_GRP", "2", "3", "13", "10", "3", "0"),
                R("MOVEGRP", "3", "3", "0", "0", "1", "1"),
                R("RATIO", "3", "2", "3"),
                R("REMOVE", "2"));
            // MOVE_OBJ and MOVEOBJ both shift 1-based row 2 (insert A): (10,10) + (2,-1) + (1,1) =
            // (13,10).
            for (int r = 1; r <= 4; r++)
                h.Run(r);
            vdInsert a = VDraw.getVdInsert(h.Entities, "Object Row", 1);
            vdInsert b = VDraw.getVdInsert(h.Entities, "Object Row", 2);
            Pt(a.InsertionPoint, 13, 10);
            // MOVE_GRP moves rows 2 and 3 from (13,10) to (3,0), a shift of (-10,-10): A goes to
            // (3,0) and B to (10,0); MOVEGRP then shifts B by (1,1) to (11,1).
            h.Run(5);
            h.Run(6);
            Pt(a.InsertionPoint, 3, 0);
            Pt(b.InsertionPoint, 11, 1);
            // RATIO scales B by 2 in x and 3 in y: the unit circle at (11,1) spans x 9 to 13 and y
            // -2 to 4.
            h.Run(7);
            Ext(b.BoundingBox, 9, 13, 4, -2);
            // REMOVE "2" deletes A, leaving only B.
            h.Run(8);
            Assert.Same(b, h.Entities.Single());
        }

        [Fact]
        public void EditRows_UnknownRowTagOrFigureLeaveTheDrawingAsItWas()
        {
            vdBlock part;
            Host h = PartHost(out part,
                R("EDIT_BLOCK_TAG_TEXT", "5", "X", "New"),
                R("EDIT_BLOCK_TAG_TEXT", "5", "PL", "New"),
                R("EDIT_BLOCK_TAG_TEXT", "2", "T", "New"),
                R("EDIT_CBLOCK_TAG_TEXT", "NOPE", "T", "New"),
                R("EDIT_BLOCK_TAG_REC_PLINE", "5", "T", "1"),
                R("MOVE_OBJ", "9", "5", "5"),
                R("MOVE_BLOCK_TAG", "5", "PL", "5", "5"),
                R("MOVE_BLOCK", "5", "NOPE", "5", "5"),
                R("RATIO", "x", "2", "2"),
                R("REMOVE_OBJ", "5", "NOPE"),
                R("REMOVE", "9"),
                R("move_obj", "5", "5", "5"),
                R("BOUNDARY_OBJ", "9", "old", "old", "old", "old"),
                R("BOUNDARY_INSERT_POINT", "1", "old", "old"),
                R("BOUNDARY_TAG", "5", "NONE", "old", "old", "old", "old"));
            // Runs every edit row; none may change the drawing.
            for (int r = 5; r < h.Sheet.RowCount; r++)
                h.Run(r);
            // Without an insert BOUNDARY_OBJ and BOUNDARY_INSERT_POINT keep the earlier values,
            // while BOUNDARY_TAG clears its output cells before looking for the tag.
            Assert.Equal("old", h[17, 2].Value);
            Assert.Equal("old", h[18, 2].Value);
            Assert.Null(h[19, 3].Value);

            // The PART insert keeps its place at (100,0), and the box and content set up by
            // PartHost are unchanged.
            vdInsert ins = (vdInsert)h.Entities.Single();
            Pt(ins.InsertionPoint, 100, 0);
            Ext(ins.BoundingBox, 100, 121, 5, -1);
            Assert.Equal(4, part.Entities.Count);
            Assert.Equal("Old", ((vdText)part.Entities[1]).TextString);
            Ext(((vdPolyline)part.Entities[0]).VertexList.GetBox(), 0, 10, 5, 0);
            Pt(((vdInsert)part.Entities[2]).InsertionPoint, 20, 0);
        }
    }
}
