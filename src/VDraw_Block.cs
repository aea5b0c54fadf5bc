/*
 * Applies spreadsheet rows to a VectorDraw drawing and writes drawing data back into the same
 * rows. Most handlers take a fixed number of FarPoint cells and return quietly if the count is
 * wrong. They turn the 1-based number in the first cell into a 0-based index and resolve it with
 * getVdInsert(getEntities(), "Object Row", index). Some then find a tagged figure inside that
 * insert's block with GetVdFigureBlock before moving, scaling, retexting, removing or measuring
 * it. Errors are passed to a new ErrorLogger rather than rethrown. The CreateBlock overloads load
 * a block from a .vdml file, either from a folder or from a password-protected zip, then call
 * EndBlock and restore _currentBlock.
 */
using System;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using System.IO;
using FarPoint.Win.Spread;
using Utilities.Diagnostic;
using System.Collections.Generic;
using FarPointHelper;
using Helper;
namespace VDrawHelper
{
    public partial class VDraw
    {
        #region Edit
        /// <summary>
        /// Cell layout: row number, figure tag, then left, top, right and bottom offsets. Each
        /// non-empty offset cell moves the two polyline vertices at that side's corners of the
        /// bounding box. This only works when the polyline has vertices exactly on the box corners,
        /// as a rectangle drawn as a polyline does, because FindVertexPoint is given the corner
        /// coordinates.
        /// </summary>
        private void Edit_Block_Tag_Rec_PLine(List<Cell> cells)
        {
            try
            {
                // All six cells must be present, and the row and tag are required. Any of the four
                // offset cells may be empty, and that side is then left alone.
                if (cells.Count != 6) return;
                if (cells[0].Value == null) return;
                if (cells[1].Value == null) return;

                int id;
                if (int.TryParse(cells[0].Value.ToString(), out id))
                {
                    id -= 1;//convert from row index base 1 to base 0
                    // A row number that matches no insert leaves the drawing unchanged.
                    vdInsert ins = getVdInsert(getEntities(), "Object Row", id);
                    if (ins != null)
                    {
                        string tag = cells[1].Value.ToString().Trim();
                        vdFigure fig = GetVdFigureBlock(ins.Block, tag);
                        // A tag that names any other figure type, such as a hatch or text, is
                        // ignored here. Hatches have their own handler below.
                        if (fig != null && fig is vdPolyline)
                        {
                            vdPolyline pl = fig as vdPolyline;
                            Vertexes verts = pl.VertexList;
                            // The box is taken again before each edge is looked up, so each edge
                            // starts from the corners that the earlier columns left.
                            Box boundBox = verts.GetBox();

                            // Example: box Left 0, Right 10, Bottom 0, Top 5, with left offset 2.
                            // The vertices (0,5) and (0,0) become (2,5) and (2,0). The top step
                            // then rebuilds the box, so it looks for (2,5) and (10,5), not the
                            // stale corner (0,5).
                            if (cells[2].Value != null)
                            {
                                // If the text does not parse, TryParse sets leftOffset to 0, so
                                // the Offset calls still run but move nothing.
                                double leftOffset; double.TryParse(cells[2].Value.ToString().Trim(), out leftOffset);
                                gPoint pt2 = new gPoint(boundBox.Left, boundBox.Top);
                                gPoint pt3 = new gPoint(boundBox.Left, boundBox.Bottom);
                                int index2 = verts.FindVertexPoint(pt2);
                                int index3 = verts.FindVertexPoint(pt3);
                                verts[index2].Offset(leftOffset, 0, 0);
                                verts[index3].Offset(leftOffset, 0, 0);
                                pl.VertexList = verts;
                            }
                            if (cells[3].Value != null)
                            {
                                boundBox = verts.GetBox();
                                // The top offset is added to y only, so the two top corners move
                                // vertically by the same amount and keep the edge horizontal.
                                double topOffset; double.TryParse(cells[3].Value.ToString().Trim(), out topOffset);
                                gPoint pt3 = new gPoint(boundBox.Left, boundBox.Top);
                                gPoint pt4 = new gPoint(boundBox.Right, boundBox.Top);
                                int index3 = verts.FindVertexPoint(pt3);
                                int index4 = verts.FindVertexPoint(pt4);
                                verts[index3].Offset(0, topOffset, 0);
                                verts[index4].Offset(0, topOffset, 0);
                                pl.VertexList = verts;
                            }
                            if (cells[4].Value != null)
                            {
                                boundBox = verts.GetBox();
                                // Offsets the right edge horizontally in the same way the left offset
                                // column offsets the left edge.
                                double rightOffset; double.TryParse(cells[4].Value.ToString().Trim(), out rightOffset);
                                gPoint pt2 = new gPoint(boundBox.Right, boundBox.Top);
                                gPoint pt3 = new gPoint(boundBox.Right, boundBox.Bottom);
                                int index2 = verts.FindVertexPoint(pt2);
                                int index3 = verts.FindVertexPoint(pt3);
                                verts[index2].Offset(rightOffset, 0, 0);
                                verts[index3].Offset(rightOffset, 0, 0);
                                pl.VertexList = verts;
                            }

                            // By now the box reflects every earlier edit, so the bottom corners
                            // are found at their current x after any left or right offset.
                            if (cells[5].Value != null)
                            {
                                boundBox = verts.GetBox();
                                double bottomOffset; double.TryParse(cells[5].Value.ToString().Trim(), out bottomOffset);
                                gPoint pt2 = new gPoint(boundBox.Left, boundBox.Bottom);
                                gPoint pt3 = new gPoint(boundBox.Right, boundBox.Bottom);
                                int index2 = verts.FindVertexPoint(pt2);
                                int index3 = verts.FindVertexPoint(pt3);
                                verts[index2].Offset(0, bottomOffset, 0);
                                verts[index3].Offset(0, bottomOffset, 0);
                                pl.VertexList = verts;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }
        /// <summary>
        /// Same column layout as the polyline edit, but it applies to a hatch. Each end of a
        /// straight boundary line that lies on the moved side of the hatch's bounding box is
        /// shifted, so the side moves and the lines meeting it follow.
        /// </summary>
        private void Edit_Block_Tag_Hatch(List<Cell> cells)
        {
            // Unlike the polyline edit, the bounding box is read once at the start. All four sides
            // are matched against the original box even after an earlier side has been moved.
            try
            {
                // The checks are the same as in the polyline edit: six cells, with the row and tag
                // required and empty offset cells skipped.
                if (cells.Count != 6) return;
                if (cells[0].Value == null) return;
                if (cells[1].Value == null) return;

                int id;
                if (int.TryParse(cells[0].Value.ToString(), out id))
                {
                    id -= 1;//convert from row index base 1 to base 0
                    vdInsert ins = getVdInsert(getEntities(), "Object Row", id);
                    if (ins != null)
                    {
                        string tag = cells[1].Value.ToString().Trim();
                        vdFigure fig = GetVdFigureBlock(ins.Block, tag);
                        if (fig != null && fig is vdPolyhatch)
                        {
                            vdPolyhatch polyHatch = fig as vdPolyhatch;
                            // Example: box Left 0, Right 10, with a left diff of 3 and a right
                            // diff of 1. Line ends at x 0 go to 3 and ends at x 10 go to 11. The
                            // right step still compares against 10, which is correct because the
                            // left step never touches x 10.
                            Box boundBox = polyHatch.BoundingBox;

                            if (cells[2].Value != null)
                            {
                                double diff; double.TryParse(cells[2].Value.ToString().Trim(), out diff);
                                // Every boundary loop of the hatch is walked, so inner loops whose
                                // line ends lie on the outer box side move as well.
                                for (int i = 0; i < polyHatch.PolyCurves.Count; i++)
                                {       
                                    foreach (vdCurve cur in polyHatch.PolyCurves[i].Items)
                                    {
                                        if (cur is vdLine)
                                        {
                                            vdLine ln = cur as vdLine;
                                            // An end sits on the left side when it is on Left
                                            // within the epsilon tolerance. Arcs and other
                                            // non-line curves are skipped. For example, with
                                            // diff = -2 a left side at x = 10 moves to x = 8.
                                            if (epsilon.AreEqual(ln.StartPoint.x, boundBox.Left))//left
                                                ln.StartPoint.x += diff;
                                            if (epsilon.AreEqual(ln.EndPoint.x, boundBox.Left))
                                                ln.EndPoint.x += diff;
                                        }
                                    }
                                }
                            }
                            if (cells[3].Value != null)
                            {
                                double diff; double.TryParse(cells[3].Value.ToString().Trim(), out diff);
                                // Top moves change only y, so the left and right sides keep their
                                // x values and their lines simply stretch or shrink.
                                for (int i = 0; i < polyHatch.PolyCurves.Count; i++)
                                {
                                    foreach (vdCurve cur in polyHatch.PolyCurves[i].Items)
                                    {
                                        if (cur is vdLine)
                                        {
                                            vdLine ln = cur as vdLine;
                                            // Line ends on the top side move by diff.
                                            if (epsilon.AreEqual(ln.StartPoint.y, boundBox.Top))
                                                ln.StartPoint.y += diff;
                                            if (epsilon.AreEqual(ln.EndPoint.y, boundBox.Top))
                                                ln.EndPoint.y += diff;
                                        }
                                    }
                                }
                            }
                            if (cells[4].Value != null)
                            {
                                double diff; double.TryParse(cells[4].Value.ToString().Trim(), out diff);
                                for (int i = 0; i < polyHatch.PolyCurves.Count; i++)
                                {
                                    foreach (vdCurve cur in polyHatch.PolyCurves[i].Items)
                                    {
                                        if (cur is vdLine)
                                        {
                                            vdLine ln = cur as vdLine;
                                            // Line ends on the right side move by diff.
                                            if (epsilon.AreEqual(ln.StartPoint.x, boundBox.Right))
                                                ln.StartPoint.x += diff;
                                            if (epsilon.AreEqual(ln.EndPoint.x, boundBox.Right))
                                                ln.EndPoint.x += diff;
                                        }
                                    }
                                }
                            }
                            if (cells[5].Value != null)
                            {
                                double diff; double.TryParse(cells[5].Value.ToString().Trim(), out diff);
                                // A diff of 0, whether typed in or left by a failed parse, still
                                // walks every curve but changes no coordinate.
                                for (int i = 0; i < polyHatch.PolyCurves.Count; i++)
                                {
                                    foreach (vdCurve cur in polyHatch.PolyCurves[i].Items)
                                    {
                                        if (cur is vdLine)
                                        {
                                            vdLine ln = cur as vdLine;
                                            // Line ends on the bottom side move by diff.
                                            if (epsilon.AreEqual(ln.StartPoint.y, boundBox.Bottom))
                                                ln.StartPoint.y += diff;
                                            if (epsilon.AreEqual(ln.EndPoint.y, boundBox.Bottom))
                                                ln.EndPoint.y += diff;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Cell layout: row number, figure tag, new text. It sets the text of a vdText or vdMText
        /// found by tag inside the row's insert.
        /// </summary>
        private void Edit_Block_Tag_Text(List<Cell> cells)
        {
            try
            {
                // Exactly three cells are needed. The row and tag are required, while the text
                // cell may be empty.
                if (cells.Count != 3) return;
                if (cells[0].Value == null) return;
                if (cells[1].Value == null) return;

                int id;
                if (int.TryParse(cells[0].Value.ToString(), out id))
                {
                    id -= 1;//convert from row index base 1 to base 0
                    vdInsert ins = getVdInsert(getEntities(), "Object Row", id);
                    if (ins != null)
                    {
                        string tag = cells[1].Value.ToString().Trim();
                        vdFigure fig = GetVdFigureBlock(ins.Block, tag);
                        if (fig != null)
                        {
                            if (fig is vdText || fig is vdMText)
                            {
                                // An empty third cell gives an empty string, so the figure's text
                                // is cleared rather than left as it was.
                                string value = "";
                                if (cells[2].Value != null)
                                    value = cells[2].Text.Trim();
                                if (fig is vdText)
                                {
                                    (fig as vdText).TextString = value;
                                    (fig as vdText).Update();
                                }
                                else
                                {
                                    (fig as vdMText).TextString = value;
                                    (fig as vdMText).Update();
                                }
                            }
                            // The insert is refreshed whenever a figure with the tag exists, even
                            // if it is not text and nothing was changed.
                            ins.Update();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Same as the text edit above, except the first cell names a block in the document's block
        /// table instead of a row number. The text is changed in the block definition itself, not
        /// through a particular insert.
        /// </summary>
        private void Edit_CBlock_Tag_Text(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 3) return;
                if (cells[0].Value == null) return;
                if (cells[1].Value == null) return;

                string blkName = cells[0].Value.ToString();
                // A name not found in the block table leaves the drawing unchanged.
                vdBlock blk = _vdDoc.Blocks.FindName(blkName);

                if (blk != null)
                {
                    string tag = cells[1].Value.ToString().Trim();
                    vdFigure fig = GetVdFigureBlock(blk, tag);
                    if (fig != null)
                    {
                        if (fig is vdText || fig is vdMText)
                        {
                            string value = "";
                            if (cells[2].Value != null)
                                value = cells[2].Text.Trim();
                            if (fig is vdText)
                            {
                                (fig as vdText).TextString = value;
                                (fig as vdText).Update();
                            }
                            else
                            {
                                (fig as vdMText).TextString = value;
                                (fig as vdMText).Update();
                            }
                        }
                        // It is the block that gets refreshed here, since no insert is involved.
                        blk.Update();
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }
        #endregion
        #region Boundary
        /// <summary>
        /// Writes the extents of the whole entity list into four cells in the order left, right,
        /// top, bottom. This differs from the left, top, right, bottom order used by the edit
        /// handlers.
        /// </summary>
        private void Boundary(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 4) return;
                // The old values are cleared first. If GetBoundingBox throws, the cells stay empty
                // instead of showing stale numbers.
                cells.ClearValue();
                Cell cellLeft = cells[0];
                Cell cellRight = cells[1];
                Cell cellTop = cells[2];
                Cell cellBottom = cells[3];
                Box bound = getEntities().GetBoundingBox(true, true);
                cellLeft.Value = bound.Left;
                cellRight.Value = bound.Right;
                cellTop.Value = bound.Top;
                cellBottom.Value = bound.Bottom;
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Cell layout: first row, last row, then left, right, top and bottom outputs. It writes
        /// the combined bounding box of the inserts in that inclusive 1-based row range.
        /// </summary>
        private void Boundary_Array(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 6) return;
                if (cells[0].Value == null) return;
                if (cells[1].Value == null) return;
                string stFrom = cells[0].Value.ToString().Trim();
                string stTo = cells[1].Value.ToString().Trim();
                int from; int.TryParse(stFrom, out from);
                // If either text does not parse, TryParse leaves that bound at 0.
                int to; int.TryParse(stTo, out to);

                // The extremes start inverted so the first box found replaces them. If no insert
                // is found in the range, these starting values are what get written out.
                double minX = double.MaxValue;
                double maxX = double.MinValue;
                double maxY = double.MinValue;
                double minY = double.MaxValue;

                // Example: from 3 to 5 visits the 0-based indexes 2, 3 and 4, which are rows 3
                // through 5 inclusive.
                for (int i = from - 1; i < to; i++)
                {
                    vdInsert ins = getVdInsert(getEntities(), "Object Row", i);
                    if (ins == null) continue;

                    Box bnd = ins.BoundingBox;
                    minX = Math.Min(minX, bnd.Left);
                    maxX = Math.Max(maxX, bnd.Right);
                    maxY = Math.Max(maxY, bnd.Top);
                    minY = Math.Min(minY, bnd.Bottom);
                }

                // Only the four output cells are cleared. The row range the user typed is kept.
                for (int i = 2; i < cells.Count; i++) cells[i].ClearValue();

                Cell cellLeft = cells[2];
                Cell cellRight = cells[3];
                Cell cellTop = cells[4];
                Cell cellBottom = cells[5];

                cellLeft.Value = minX;
                cellRight.Value = maxX;
                cellTop.Value = maxY;
                cellBottom.Value = minY;
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Cell layout: row number, then left, right, top and bottom outputs. It writes the
        /// bounding box of one insert.
        /// </summary>
        private void Boundary_OBJ(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 5) return;
                if (cells[0].Value == null) return;
                string stId = cells[0].Value.ToString().Trim();

                int id;
                if (int.TryParse(stId, out id))
                {
                    id -= 1;//convert from row index base 1 to base 0

                    vdEntities objs = getEntities();

                    vdInsert ins = null;
                    int id01;
                    if (int.TryParse(stId, out id01))
                    {
                        id01 -= 1;//convert from row index base 1 to base 0
                        // The insert is looked up from the second parse of the same text. That
                        // parse also converts to a 0-based index, so it finds the same row as id.
                        ins = getVdInsert(objs, "Object Row", id01);
                    }
                    if (ins != null)
                    {
                        // The output cells are cleared and refilled only when the insert exists.
                        // For an unknown row they keep their earlier values.
                        for (int i = 1; i < cells.Count; i++) cells[i].ClearValue();
                        Cell cellLeft = cells[1];
                        Cell cellRight = cells[2];
                        Cell cellTop = cells[3];
                        Cell cellBottom = cells[4];

                        Box bound = ins.BoundingBox;

                        cellLeft.Value = bound.Left;
                        cellRight.Value = bound.Right;
                        cellTop.Value = bound.Top;
                        cellBottom.Value = bound.Bottom;
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Cell layout: row number, X output, Y output. It writes the insert's insertion point x
        /// and y into the two output cells.
        /// </summary>
        private void Boundary_InsertionPoint(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 3) return;
                if (cells[0].Value == null) return;
                string stId = cells[0].Value.ToString().Trim();

                int id;
                if (int.TryParse(stId, out id))
                {
                    id -= 1;//convert from row index base 1 to base 0
                    vdInsert ins = getVdInsert(getEntities(), "Object Row", id);
                    if (ins != null)
                    {
                        // The row cell is left as it is. Only the two output cells are cleared
                        // before they are filled.
                        for (int i = 1; i < cells.Count; i++) cells[i].ClearValue();
                        Cell cellX = cells[1];
                        Cell cellY = cells[2];
                        cellX.Value = ins.InsertionPoint.x;
                        cellY.Value = ins.InsertionPoint.y;
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }
        #endregion

        #region Move
        /// <summary>
        /// Cell layout: row number, dx, dy. It moves the insert by a relative offset rather than to
        /// an absolute position.
        /// </summary>
        private void MoveOBJ(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 3) return;
                if (cells[0].Value == null) return;

                int id;
                if (int.TryParse(cells[0].Value.ToString(), out id))
                {
                    id -= 1;//convert from row index base 1 to base 0
                    vdInsert ins = getVdInsert(getEntities(), "Object Row", id);
                    if (ins != null)
                    {
                        string stX = cells[1].Value.ToString().Trim();
                        string stY = cells[2].Value.ToString().Trim();
                        double x, y;
                        double.TryParse(stX, out x);
                        double.TryParse(stY, out y);
                        gPoint offset = new gPoint(x, y);
                        // Example: insertion point (10,20) with cells 5 and -3 gives (15,17). Text
                        // that does not parse counts as 0 on that axis.
                        ins.InsertionPoint = ins.InsertionPoint + offset;
                        ins.Update();
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Cell layout: first row, last row, new min X, new min Y, original min X, original min Y.
        /// Every insert in the inclusive range is shifted by the same offset.
        /// </summary>
        private void MoveGroup(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 6) return;
                string stFrom = cells[0].Value.ToString().Trim();
                string stTo = cells[1].Value.ToString().Trim();
                string stMinX = cells[2].Value.ToString().Trim();
                string stMinY = cells[3].Value.ToString().Trim();
                string stOrigMinX = cells[4].Value.ToString().Trim();
                string stOrigMinY = cells[5].Value.ToString().Trim();
                int start; int.TryParse(stFrom, out start);
                int end; int.TryParse(stTo, out end);
                double minX; double.TryParse(stMinX, out minX);
                double minY; double.TryParse(stMinY, out minY);
                double origMinX; double.TryParse(stOrigMinX, out origMinX);
                double origMinY; double.TryParse(stOrigMinY, out origMinY);
                // The offset is the original minus the new value. Example: min X 4 and original
                // min X 10 move each insert by +6 in x.
                double difX = origMinX - minX;
                double difY = origMinY - minY;

                // The loop runs over 0-based indexes, which cover rows start through end
                // inclusive. Rows with no insert are skipped.
                for (int i = start - 1; i < end; i++)
                {
                    vdInsert ins = getVdInsert(getEntities(), "Object Row", i);
                    if (ins != null)
                    {
                        gPoint offset = new gPoint(difX, difY);
                        ins.InsertionPoint = ins.InsertionPoint + offset;
                        ins.Update();
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        #endregion

        /// <summary>
        /// Cell layout: row number, figure tag. It deletes the tagged figure from the block
        /// definition that the row's insert references.
        /// </summary>
        private void RemoveOBJ(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 2) return;
                if (cells[0].Value == null) return;
                int id;
                if (int.TryParse(cells[0].Value.ToString().Trim(), out id))
                {
                    id -= 1;//convert from row index base 1 to base 0
                    vdInsert ins = getVdInsert(getEntities(), "Object Row", id);
                    if (ins != null && cells[1].Value != null)
                    {
                        string tag = cells[1].Value.ToString().Trim();
                        vdFigure fig = GetVdFigureBlock(ins.Block, tag);
                        if (fig != null)
                        {
                            // The block is refreshed before the insert, so the insert is redrawn
                            // from the block contents after the removal.
                            ins.Block.Entities.RemoveItem(fig);
                            ins.Block.Update();
                            ins.Update();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Removes the top-level figure at the given row from the entity list, not a figure inside
        /// a block.
        /// </summary>
        private void Remove(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 1) return;
                if (cells[0].Value == null) return;
                int id;
                if (int.TryParse(cells[0].Value.ToString().Trim(), out id))
                {
                    id -= 1;//convert from row index base 1 to base 0
                    vdEntities objs = getEntities();
                    // getVdFigure is used rather than getVdInsert, so the row may resolve to a
                    // figure of any type.
                    vdFigure fig = getVdFigure(objs, "Object Row", id);
                    if (fig != null) objs.RemoveItem(fig);
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Cell layout: row number, X scale, Y scale. The scales are set as absolute values rather
        /// than multiplied with the current ones.
        /// </summary>
        private void Ratio(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 3) return;
                if (cells[0].Value == null) return;
                if (cells[1].Value == null) return;
                if (cells[2].Value == null) return;
                string stId = cells[0].Value.ToString();
                int id;
                if (int.TryParse(stId, out id))
                {
                    id -= 1;//convert from row index base 1 to base 0
                    vdInsert ins = getVdInsert(getEntities(), "Object Row", id);
                    if (ins != null)
                    {
                        string stScaleX = cells[1].Value.ToString().Trim();
                        string stScaleY = cells[2].Value.ToString().Trim();
                        double valScaleX;
                        // A scale that does not parse becomes 0 and is still assigned.
                        double.TryParse(stScaleX, out valScaleX);
                        double valScaleY;
                        double.TryParse(stScaleY, out valScaleY);

                        ins.Xscale = valScaleX;
                        ins.Yscale = valScaleY;
                        ins.Update();
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Cell layout: row number, tag, dx, dy. It translates a nested insert or dimension, found
        /// by tag inside the row's insert, by a relative offset.
        /// </summary>
        private void MoveBlockTag(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 4) return;
                if (cells[0].Value == null) return;
                if (cells[1].Value == null) return;
                if (cells[2].Value == null) return;
                if (cells[3].Value == null) return;

                int id;
                if (int.TryParse(cells[0].Value.ToString(), out id))
                {
                    id -= 1;//convert from row index base 1 to base 0
                    vdInsert ins = getVdInsert(getEntities(), "Object Row", id);
                    if (ins != null)
                    {
                        string tag = cells[1].Value.ToString().Trim();
                        vdFigure fig = GetVdFigureBlock(ins.Block, tag);
                        if (fig != null)
                        {
                            string stX = cells[2].Value.ToString().Trim();
                            string stY = cells[3].Value.ToString().Trim();
                            double x, y;
                            double.TryParse(stX, out x);
                            double.TryParse(stY, out y);
                            // Tagged figures of any other type are left unmoved, and the outer
                            // insert is then not refreshed.
                            if (fig is vdInsert || fig is vdDimension)
                            {
                                Matrix mat = new Matrix();
                                // Only a translation is built, so the figure keeps its rotation
                                // and scale and moves by (x, y) in block coordinates.
                                mat.TranslateMatrix(new gPoint(x, y));

                                if (fig is vdInsert)
                                {
                                    (fig as vdInsert).Transformby(mat);
                                    (fig as vdInsert).Update();
                                }
                                else
                                {
                                    (fig as vdDimension).Transformby(mat);
                                    (fig as vdDimension).Update();
                                }
                                // The parent insert is refreshed after the child changes so the
                                // moved child shows in the drawing.
                                ins.Update();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Same as MoveBlockTag, except the figure is found with getVdFigureBlock1 and only nested
        /// inserts are moved. Dimensions are not handled here.
        /// </summary>
        private void MoveBlock(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 4) return;
                if (cells[0].Value == null) return;
                if (cells[1].Value == null) return;
                if (cells[2].Value == null) return;
                if (cells[3].Value == null) return;

                int id;
                if (int.TryParse(cells[0].Value.ToString(), out id))
                {
                    id -= 1;//convert from row index base 1 to base 0
                    vdInsert ins = getVdInsert(getEntities(), "Object Row", id);
                    if (ins != null)
                    {
                        string tag = cells[1].Value.ToString().Trim();
                        vdFigure fig = getVdFigureBlock1(ins.Block, tag);
                        if (fig != null)
                        {
                            string stX = cells[2].Value.ToString().Trim();
                            string stY = cells[3].Value.ToString().Trim();
                            double x, y;
                            double.TryParse(stX, out x);
                            double.TryParse(stY, out y);
                            if (fig is vdInsert)
                            {
                                Matrix mat = new Matrix();
                                mat.TranslateMatrix(new gPoint(x, y));
                                (fig as vdInsert).Transformby(mat);
                                (fig as vdInsert).Update();
                                ins.Update();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Cell layout: row number, text height, arrow size. It applies these to every dimension in
        /// the row's block and in the blocks nested inside it.
        /// </summary>
        private void BlockDim(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 3) return;
                if (cells[0].Value == null) return;
                if (cells[1].Value == null) return;
                if (cells[2].Value == null) return;

                int id;
                if (int.TryParse(cells[0].Value.ToString(), out id))
                {
                    id -= 1;//convert from row index base 1 to base 0
                    vdInsert ins = getVdInsert(getEntities(), "Object Row", id);
                    if (ins != null)
                    {
                        vdBlock blk = ins.Block;
                        // -1 means the value was not given. A cell that does not parse leaves its
                        // value at -1, so only that property is skipped.
                        double textHeight = -1;
                        double arrowSize = -1;

                        string stTextHeight = cells[1].Value.ToString();
                        string stArrowSize = cells[2].Value.ToString();
                        double valTextHeight;
                        if (double.TryParse(stTextHeight, out valTextHeight))
                            textHeight = valTextHeight;
                        double valArrowSize;
                        if (double.TryParse(stArrowSize, out valArrowSize))
                            arrowSize = valArrowSize;

                        // A number typed as exactly -1 cannot be told apart from a missing value
                        // and is ignored.
                        OverwriteDimProp(blk, textHeight, arrowSize);
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Walks the block's entities in a recursive pass. Dimensions get the new text height and
        /// arrow size, and each nested insert's block is visited the same way.
        /// </summary>
        private void OverwriteDimProp(vdBlock blk, double textHeight, double arrowSize)
        {
            // When both values are -1 there is nothing to apply, so the walk is skipped.
            if (textHeight == -1 && arrowSize == -1) return;

            vdEntities ents = blk.Entities;
            for (int i = 0; i < ents.Count; i++)
            {
                vdFigure fig = ents[i];
                if (fig is vdDimension)
                {
                    vdDimension dim = fig as vdDimension;
                    // A property is written only if it is given and differs beyond the epsilon
                    // tolerance, which avoids needless assignments when the value already matches.
                    if (textHeight != -1 && !epsilon.AreEqual(dim.TextHeight, textHeight))
                        dim.TextHeight = textHeight;
                    if (arrowSize != -1 && !epsilon.AreEqual(dim.ArrowSize, arrowSize))
                        dim.ArrowSize = arrowSize;
                }
                else if (fig is vdInsert)
                {
                    vdBlock childBlk = (fig as vdInsert).Block;
                    // The recursion goes as deep as the inserts are nested and changes the child
                    // block definitions themselves.
                    OverwriteDimProp(childBlk, textHeight, arrowSize);
                }
            }
        }

        /// <summary>
        /// Loads the block named in the single cell from its .vdml file, then closes it with
        /// EndBlock. This overload has no try/catch, so exceptions reach the caller.
        /// </summary>
        private void CreateBlock(List<Cell> cells)
        {
            if (cells.Count != 1) return;

            // _currentBlock is saved here and restored after EndBlock, so loading a block does not
            // change which block the caller was working on.
            vdBlock prvBlk = _currentBlock;

            string name = cells[0].Value.ToString().Trim();

            vdBlock blk = _vdDoc.Blocks.FindName(name);
            // With no zip path set, the file is read from _vdmlFolderEx. Otherwise the same name
            // is looked up under _vdmlFolder inside the zip.
            if (_stZipFilePath == null)
            {
                string fnVdml = _vdmlFolderEx + "/" + name + ".vdml";
                if (File.Exists(fnVdml))
                {
                    CreateBlockFromFile(fnVdml, name);
                }
            }
            else
            {
                string fnVdml = Path.Combine(_vdmlFolder, name + ".vdml");
                string zipEntryName = ZipHelper.FileExist(fnVdml, _stZipFilePath);
                if (zipEntryName != null)
                {
                    // The zip entry is extracted with _passCode to a temporary file, because
                    // CreateBlockFromFile reads from a file path.
                    string fnTemp = ZipHelper.ExtractFile(_stZipFilePath, fnVdml, _passCode);

                    CreateBlockFromFile(fnTemp, name);

                    // The temporary copy is deleted once the block has been loaded.
                    if (File.Exists(fnTemp)) File.Delete(fnTemp);
                }
            }

            // EndBlock runs even when no file was found and nothing was loaded.
            EndBlock();

            _currentBlock = prvBlk;
        }
        /// <summary>
        /// Same loading sequence as the cell-driven overload, but it takes the block name directly.
        /// The name is not trimmed here.
        /// </summary>
        private void CreateBlock(string blkName)
        {
            vdBlock prvBlk = _currentBlock;

            vdBlock blk = _vdDoc.Blocks.FindName(blkName);
            if (_stZipFilePath == null)
            {
                string fnVdml = _vdmlFolderEx + "/" + blkName + ".vdml";
                if (File.Exists(fnVdml))
                {
                    CreateBlockFromFile(fnVdml, blkName);
                }
            }
            else
            {
                // Inside the zip the path is built with Path.Combine, while the folder branch
                // joins the parts with "/".
                string fnVdml = Path.Combine(_vdmlFolder, blkName + ".vdml");
                string zipEntryName = ZipHelper.FileExist(fnVdml, _stZipFilePath);
                if (zipEntryName != null)
                {
                    string fnTemp = ZipHelper.ExtractFile(_stZipFilePath, fnVdml, _passCode);

                    CreateBlockFromFile(fnTemp, blkName);

                    if (File.Exists(fnTemp)) File.Delete(fnTemp);
                }
            }

            // As in the other overload, EndBlock runs whether or not a file was found, and then
            // _currentBlock is restored.
            EndBlock();

            _currentBlock = prvBlk;
        }
    }
}
