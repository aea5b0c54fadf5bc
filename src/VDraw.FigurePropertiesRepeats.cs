/*
 * Turns rows of spreadsheet cells into VectorDraw geometry and edits. Each handler takes the row's
 * cells, parses their text as numbers (a failed parse leaves 0) and then draws, repeats, mirrors
 * or edits figures in _vdDoc. New figures go into _currentBlock while a block is open, and
 * otherwise into the active layout. The "Object Row" extended property ties a figure or insert to
 * its spreadsheet row: updateRowTag and Repeat write it, and the Dim_Tag handlers find inserts by
 * it. Repeat handlers rerun a 1-based, inclusive range of rows in the command cell's column of
 * _svDrawing through RunCommand.
 */
#region Using directives

using FarPoint.Win.Spread;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using Helper;
using FarPointHelper;
using Utilities.Diagnostic;

#endregion Using directives

namespace VDrawHelper
{
    public partial class VDraw
    {
        /// <summary>
        /// Draws an L-shaped outline with a rounded inner corner from a 10-cell row. Cells 0 to 5
        /// hold the geometry and cells 6 to 9 the style. The vertical leg runs from (0, posX1) down
        /// to (0, posX2), the quarter arc turns the corner, and the horizontal leg runs from
        /// (posX2, 0) to (posY1, 0). For posX1 = 100, posX2 = 20 and posY1 = 80, the legs are
        /// (0,100)-(0,20) and (20,0)-(80,0), joined by an arc of radius 20 centred at the origin.
        /// </summary>
        private void DrawLNotch3(List<Cell> cells)
        {
            try
            {
                // Any other cell count means the row does not have this layout, so nothing is
                // drawn.
                if (cells.Count != 10)
                {
                    return;
                }

                if (!verifyCells(cells, 3))
                {
                    return;
                }

                string posX1Str = cells[0].Value.ToString();
                string posY1Str = cells[1].Value.ToString();
                string posX2Str = cells[2].Value.ToString();
                // Cells 3 to 5 are optional: an empty cell keeps the "0" default, so that value
                // parses to 0.
                string spacingXStr = "0";
                if (cells[3].Value != null)
                {
                    spacingXStr = cells[3].Value.ToString().Trim();
                }
                string spacingYStr = "0";
                if (cells[4].Value != null)
                {
                    spacingYStr = cells[4].Value.ToString().Trim();
                }
                string notchRadiusStr = "0";
                if (cells[5].Value != null)
                {
                    notchRadiusStr = cells[5].Value.ToString().Trim();
                }

                double posX1 = 0;
                double posY1 = 0;
                double posX2 = 0;
                double spacingX = 0;
                double spacingY = 0;
                double notchRadius = 0;

                // A failed TryParse sets its output to 0, so bad text draws at 0 and does not
                // throw.
                double.TryParse(posX1Str, out posX1);
                double.TryParse(posY1Str, out posY1);
                double.TryParse(posX2Str, out posX2);
                double.TryParse(spacingXStr, out spacingX);
                double.TryParse(spacingYStr, out spacingY);
                double.TryParse(notchRadiusStr, out notchRadius);

                gPoint pt1 = new gPoint(0, posX1);
                gPoint pt2 = new gPoint(0, posX2);

                vdLine line1 = new vdLine(pt1, pt2);
                line1.SetUnRegisterDocument(_vdDoc);
                line1.setDocumentDefaults();

                gPoint arc1Cen = new gPoint(0, 0);
                vdArc arc1 = new vdArc();
                arc1.SetUnRegisterDocument(_vdDoc);
                arc1.setDocumentDefaults();
                arc1.Center = arc1Cen;
                arc1.Radius = posX2;
                // From 0 to 90 degrees, a quarter arc whose ends meet (posX2, 0) and (0, posX2), the
                // inner ends of the two lines. Without that the joined polyline would have gaps.
                arc1.StartAngle = Globals.DegreesToRadians(0);
                arc1.EndAngle = Globals.DegreesToRadians(90);

                gPoint pt3 = new gPoint(posX2, 0);
                gPoint pt4 = new gPoint(posY1, 0);

                vdLine line2 = new vdLine(pt3, pt4);
                line2.SetUnRegisterDocument(_vdDoc);
                line2.setDocumentDefaults();

                // The order line1, arc1, line2 follows the path end to end, which lets
                // JoinEntities link the pieces at their shared endpoints.
                List<vdFigure> figures = new List<vdFigure>() { line1, arc1, line2 };
                List<Cell> styleCells = cells.GetRange(6, 4);
                // convertToPLine takes (rotation in degrees, X offset, Y offset). Here the
                // notchRadius value from cell 5 fills the rotation slot, and the spacing values
                // from cells 3 and 4 fill the offsets.
                convertToPLine(figures, notchRadius, spacingX, spacingY, styleCells);
            }
            catch (Exception ex)
            {
                // Errors are logged and the row is skipped, so one bad row does not stop the rows
                // after it.
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// An empty Color means the cell gave no colour, so the dimension takes the active
        /// dimension style's text colour. Otherwise the dimension's text colour is set from the
        /// given system colour.
        /// </summary>
        private void updateTextColor(vdDimension vdim, Color textColor)
        {
            if (textColor.IsEmpty)
            {
                vdim.TextColor = _vdDoc.ActiveDimStyle.TextColor;
                return;
            }
            vdim.TextColor.FromSystemColor(textColor);
        }

        /// <summary>
        /// Applies four style cells to a figure in a fixed order: line thickness, line style
        /// number, colour and line type scale. A cell that is empty or does not parse leaves that
        /// property as it is. The colour is always applied, because an empty back colour has its
        /// own fallback in assignColor.
        /// </summary>
        private void update_vdFigure(vdFigure vF, List<Cell> cells)
        {
            if (cells.Count != 4)
            {
                return;
            }
            if (cells[0].Value != null)
            {
                string tmpVal = cells[0].Value.ToString().Trim();
                double lineThk;
                if (double.TryParse(tmpVal, out lineThk))
                {
                    assignLineThk(vF, lineThk);
                }
            }
            if (cells[1].Value != null)
            {
                string tmpVal = cells[1].Value.ToString().Trim();
                int lineStyle;
                if (int.TryParse(tmpVal, out lineStyle))
                {
                    assignLineType(vF, lineStyle);
                }
            }
            // The pen colour comes from the cell's background colour, not from its value.
            Color penColor = cells[2].BackColor;
            assignColor(vF, penColor);

            if (cells[3].Value != null)
            {
                string tmpVal = cells[3].Value.ToString().Trim();
                double lineTypeScale;
                if (double.TryParse(tmpVal, out lineTypeScale))
                {
                    assignLineTypeScale(vF, lineTypeScale);
                }
            }
        }
        /// <summary>
        /// Maps a style number to a named line type: 0 INVISIBLE, 1 SOLID, 2 DOT, 3 HIDDEN2, 4
        /// CENTER, and any other number SOLID. FindName can return null when the document has no
        /// line type of that name, and callers must check for that.
        /// </summary>
        private vdLineType getLineType(int lineStyle)
        {
            vdLineType lineType = new vdLineType();
            switch (lineStyle)
            {
                case 0:
                    lineType = _vdDoc.LineTypes.FindName("INVISIBLE");
                    break;

                case 1:
                    lineType = _vdDoc.LineTypes.FindName("SOLID");
                    break;

                case 2:
                    lineType = _vdDoc.LineTypes.FindName("DOT");
                    break;

                case 3:
                    lineType = _vdDoc.LineTypes.FindName("HIDDEN2");
                    break;

                case 4:
                    lineType = _vdDoc.LineTypes.FindName("CENTER");
                    break;

                default:
                    lineType = _vdDoc.LineTypes.FindName("SOLID");
                    break;
            }
            return lineType;
        }
        private void assignLineType(vdFigure vF, int lineStyle)
        {
            vdLineType lineType = getLineType(lineStyle);
            // If the name was not found, the figure keeps its current line type rather than being
            // given null.
            if (lineType != null)
            {
                vF.LineType = lineType;
            }
        }
        /// <summary>
        /// An empty colour falls back to a document default. Dimensions take the active dimension
        /// style's line colour and all other figures take the active layer's pen colour.
        /// </summary>
        private void assignColor(vdFigure vF, Color color)
        {
            if (color.IsEmpty)
            {
                if (vF is vdDimension)
                {
                    vF.PenColor = _vdDoc.ActiveDimStyle.DimLineColor;
                    return;
                }
                vF.PenColor = _vdDoc.ActiveLayer.PenColor;
                return;
            }
            vF.PenColor.FromSystemColor(color);
        }
        private void assignLineThk(vdFigure vF, double thk)
        {
            vF.PenWidth = thk;
        }
        private void assignLineTypeScale(vdFigure vF, double lineTypeScale)
        {
            vF.LineTypeScale = lineTypeScale;
        }
        /// <summary>
        /// Removes any existing "Object Row" property before adding a new one, so each figure
        /// carries one row tag. The tag holds the zero-based row index, and getVdInsert looks for
        /// it later by this name.
        /// </summary>
        private void updateRowTag(vdFigure vF, int rowIdx)
        {
            vdXProperty vP = vF.XProperties.FindName("Object Row");
            if (vP != null)
            {
                vF.XProperties.RemoveItem(vP);
            }

            vF.XProperties.Add("Object Row").PropValue = rowIdx;
        }
        /// <summary>
        /// While a block is being built (_currentBlock set), figures go into that block's entities
        /// so that inserts of the block can repeat them. With no open block they go into the active
        /// layout.
        /// </summary>
        public void AddFigure(vdFigure vF)
        {
            if (_currentBlock != null)
            {
                _currentBlock.Entities.AddItem(vF);
                return;
            }
            _vdDoc.ActiveLayOut.Entities.AddItem(vF);
        }
        /// <summary>
        /// For each figure, rotates about the origin first and then translates. The order matters:
        /// translating first would make the rotation swing the offset as well. For example, the
        /// point (10,0) rotated 90 degrees becomes (0,10), and with xRef = 5 and yRef = 5 it ends
        /// at (5,15). A zero angle or a zero offset skips its transform.
        /// </summary>
        private void assignLocationRotation(List<vdFigure> list, double degreeRot, double xRef, double yRef)
        {
            foreach (vdFigure vF in list)
            {
                if (!degreeRot.IsZero())
                {
                    Matrix matrix = new Matrix();
                    matrix.IdentityMatrix();
                    matrix.RotateZMatrix(Globals.DegreesToRadians(degreeRot));
                    vF.Transformby(matrix);
                }
                if (!xRef.IsZero() || !yRef.IsZero())
                {
                    gPoint xyRef = new gPoint(xRef, yRef);
                    Matrix matrix = new Matrix();
                    matrix.IdentityMatrix();

                    matrix.TranslateMatrix(xyRef);
                    vF.Transformby(matrix);
                }
                // Update recomputes the figure after the transforms, before it is joined or drawn.
                vF.Update();
            }
        }

        /// <summary>
        /// Tags the figure with the row of the first style cell, applies the style cells, and then
        /// adds it to the open block or the layout. cells must hold the four style cells that
        /// update_vdFigure expects.
        /// </summary>
        private void assignFigure(vdFigure figure, List<Cell> cells)
        {
            updateRowTag(figure, cells[0].Row.Index);
            update_vdFigure(figure, cells);
            figure.Update();
            AddFigure(figure);
        }

        /// <summary>
        /// Transforms the pieces, then joins them within a tolerance of 0.01 into one polyline.
        /// Only that polyline is styled and added to the drawing; the separate pieces are not
        /// added. The tolerance lets ends that differ by rounding still connect.
        /// </summary>
        private void convertToPLine(List<vdFigure> list, double degreeRot, double xRef, double yRef, List<Cell> cells)
        {
            assignLocationRotation(list, degreeRot, xRef, yRef);

            vdSelection selection = new vdSelection();
            for (int i = 0; i < list.Count; i++)
            {
                vdFigure vF = list[i];
                selection.AddItem(vF);
            }
            vdPolyline vPLine = new vdPolyline(_vdDoc);
            vPLine.JoinEntities(selection, 0.01);
            assignFigure(vPLine, cells);
            // The selection is emptied once the polyline exists, since the joined polyline is all
            // that is kept.
            selection.RemoveAll();
        }
        /// <summary>
        /// Builds a block from a range of command rows and places it as a rectangular array of
        /// inserts. Cells: 1-2 row range, 3-4 base position, 5-6 spacing, 7 repeat count, 8-9 fill
        /// width and height, 10 centring mode. The block is named after the command row, e.g.
        /// "REPEAT_12".
        /// </summary>
        private void Repeat(List<Cell> cells)
        {
            if (cells.Count != 11)
            {
                return;
            }
            try
            {
                Cell cell = cells[0];
                string startRowStr = cells[1].Value.ToString().Trim();
                string endRowStr = cells[2].Value.ToString().Trim();
                int startRow;
                int endRow;
                int.TryParse(startRowStr, out startRow);
                int.TryParse(endRowStr, out endRow);

                string posXStr = cells[3].Value.ToString().Trim();
                string posYStr = cells[4].Value.ToString().Trim();
                string spacingXStr = cells[5].Value.ToString().Trim();
                string spacingYStr = cells[6].Value.ToString().Trim();
                string noOfRepeatStr = cells[7].Value.ToString().Trim();
                string centreModeStr = cells[10].Value.ToString().Trim();
                string widthStr = cells[8].Value.ToString().Trim();
                string heightStr = cells[9].Value.ToString().Trim();
                string blockName = "REPEAT_" + cell.Row.Index.ToString();

                // The block already open is saved and restored around this block, so the rows run
                // inside the new block. Afterwards the insert goes back into the outer block, or
                // into the layout if there was none.
                vdBlock prvBlk = _currentBlock;
                vdBlock repeatBlk = CreateBlockEx(blockName);
                // startRow is 1-based and endRow inclusive: rows 3 to 5 give j = 2, 3, 4 in the
                // command cell's column.
                for (int j = startRow - 1; j < endRow; j++)
                {
                    Cell tmpCell = _svDrawing.Cells[j, cell.Column.Index];
                    RunCommand(tmpCell, _svDrawing);
                }
                EndBlock();
                _currentBlock = prvBlk;

                double width = 0;
                double height = 0;
                double posX = 0;
                double posY = 0;
                int noOfRepeat = 0;
                double spacingX = 0;
                double spacingY = 0;
                double.TryParse(widthStr, out width);
                double.TryParse(heightStr, out height);
                double.TryParse(posXStr, out posX);
                double.TryParse(posYStr, out posY);
                int.TryParse(noOfRepeatStr, out noOfRepeat);
                double.TryParse(spacingXStr, out spacingX);
                double.TryParse(spacingYStr, out spacingY);

                // By default both directions use the same count. A non-zero width or height
                // replaces that direction's count with as many spacings as fit, plus one.
                int noOfRepeatX = noOfRepeat;
                int noOfRepeatY = noOfRepeat;

                if (width != 0)
                {
                    // Example: width 100 and spacingX 30 give (int)3.33 + 1 = 4 copies in X.
                    noOfRepeatX = (int)(width / spacingX) + 1;
                    if (centreModeStr.Contains("X"))
                    {
                        // With "X" in the centring mode, the start moves so the copies are centred
                        // within the width. With posX 0, width 100, 4 copies and spacing 30, posX
                        // becomes 50 - 60 = -10.
                        posX = posX + 0.5 * width - 0.5 * (noOfRepeatX * spacingX);
                    }
                }

                if (height != 0)
                {
                    noOfRepeatY = (int)(height / spacingY) + 1;
                    if (centreModeStr.Contains("Y"))
                    {
                        posY = posY + 0.5 * height - 0.5 * (noOfRepeatY * spacingY);
                    }
                }

                gPoint newPos = new gPoint(posX, posY);

                if (noOfRepeatX > 0 || noOfRepeatY > 0)
                {
                    vdInsert ptrInsEnt = new vdInsert();
                    ptrInsEnt.SetUnRegisterDocument(_vdDoc);
                    ptrInsEnt.setDocumentDefaults();

                    ptrInsEnt.Block = repeatBlk;
                    ptrInsEnt.InsertionPoint = newPos;
                    // Tags the insert with the command row's index so Dim_Tag and Dim_Tag_Modify
                    // can find it with getVdInsert.
                    ptrInsEnt.XProperties.Add("Object Row").PropValue = cells[0].Row.Index;
                    ptrInsEnt.Update();
                    if (_currentBlock != null)
                    {
                        _currentBlock.Entities.AddItem(ptrInsEnt);
                    }
                    else
                    {
                        _vdDoc.ActiveLayOut.Entities.AddItem(ptrInsEnt);
                    }
                    vdSelection selection = new vdSelection();
                    selection.AddItem(ptrInsEnt);
                    // The computed counts include the insert just placed, and the array command is
                    // given each count less one.
                    noOfRepeatX--;
                    noOfRepeatY--;
                    _vdDoc.CommandAction.CmdArrayRectangular(selection, noOfRepeatX, noOfRepeatY, spacingX, spacingY);
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }
        /// <summary>
        /// Runs a range of rows a given number of times. Cells: 1-2 row range, 3 repeat count, 4
        /// pass cell. Before each pass the pass cell gets the 1-based pass number, so it holds the
        /// current pass while the rows run. After the loop it keeps the last pass number.
        /// </summary>
        private void RepeatAbs(List<Cell> cells)
        {
            if (cells.Count != 5)
            {
                return;
            }
            // Without a repeat count there is nothing to do, and the pass cell is left untouched.
            if (cells[3].Value == null)
            {
                return;
            }
            try
            {
                Cell cell = cells[0];
                string startRowStr = cells[1].Value.ToString().Trim();
                string endRowStr = cells[2].Value.ToString().Trim();
                string noOfRepeatStr = cells[3].Value.ToString().Trim();
                Cell passCell = cells[4];
                // The pass cell is cleared even when the count is 0 or does not parse and no pass
                // runs.
                passCell.ClearValue();

                int startRow;
                int endRow;
                int noOfRepeat;
                int.TryParse(startRowStr, out startRow);
                int.TryParse(endRowStr, out endRow);
                int.TryParse(noOfRepeatStr, out noOfRepeat);

                for (int index = 0; index < noOfRepeat; index++)
                {
                    passCell.Value = index + 1;
                    for (int j = startRow - 1; j < endRow; j++)
                    {
                        Cell tmpCell = _svDrawing.Cells[j, cell.Column.Index];
                        RunCommand(tmpCell, _svDrawing);
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }
        /// <summary>
        /// Draws a set of ordinate-style dimensions, one per pass. Cell 8 gives the number of
        /// passes and cell 9 is the pass counter. For each pass, verifyDoubleCells reads a set of
        /// eight numbers: two points, a text position, a rotation and a leader length. Cells 10 to
        /// 16 give the text offset, text size, decimal places, prefix, postfix, text colour and
        /// line colour.
        /// </summary>
        private void RepeatDimLeaderText(List<Cell> cells)
        {
            if (cells.Count != 17)
            {
                return;
            }
            if (!verifyCell(cells[8]))
            {
                return;
            }
            try
            {
                List<string> values = returnStringList(cells, -1);
                int noOfRepeat;
                if (int.TryParse(values[8], out noOfRepeat))
                {
                    cells[9].ClearValue();
                    List<List<double>> pointSets = new List<List<double>>();
                    for (int index = 0; index < noOfRepeat; index++)
                    {
                        // The pass number is written before the point values are read for that
                        // pass, so each pass gets its own set.
                        cells[9].ValueAssignment(index + 1);
                        List<double> pointSet;
                        if (verifyDoubleCells(cells, 8, out pointSet))
                        {
                            pointSets.Add(pointSet);
                        }
                        else
                        {
                            // A single pass whose values fail verification cancels the whole
                            // command, and nothing is drawn.
                            return;
                        }
                    }
                    if (pointSets.Count > 0)
                    {
                        // Every set must be vertical (equal X) or horizontal (equal Y), and all
                        // sets must match the first one. Any mixed or slanted set stops the
                        // command.
                        bool xAreEqual = pointSets[0][0].AreEqual(pointSets[0][2]);
                        if (!xAreEqual && !pointSets[0][1].AreEqual(pointSets[0][3]))
                        {
                            return;
                        }
                        for (int index = 1; index < pointSets.Count; index++)
                        {
                            bool setXAreEqual = pointSets[index][0].AreEqual(pointSets[index][2]);
                            if (!setXAreEqual && !pointSets[index][1].AreEqual(pointSets[index][3]))
                            {
                                return;
                            }
                            if (xAreEqual != setXAreEqual)
                            {
                                return;
                            }
                        }
                        // Sets sharing X are sorted by their first X, and the others by their
                        // first Y, so the dimensions are drawn in order along the line.
                        if (xAreEqual)
                        {
                            pointSets = pointSets.OrderBy((List<double> obj) => obj[0]).ToList();
                        }
                        else
                        {
                            pointSets = pointSets.OrderBy((List<double> obj) => obj[1]).ToList();
                        }

                        double tLenOffset = 0;
                        if (values[10] != null)
                        {
                            double v;
                            if (double.TryParse(values[10], out v))
                            {
                                tLenOffset = v;
                            }
                        }

                        double textSize = 0;
                        if (values[11] != null)
                        {
                            double v;
                            if (double.TryParse(values[11], out v))
                            {
                                textSize = v;
                            }
                        }

                        int noOfDecimalPlaces = 0;
                        if (values[12] != null)
                        {
                            int v;
                            if (int.TryParse(values[12], out v))
                            {
                                noOfDecimalPlaces = v;
                            }
                        }
                        // Builds a number format with optional decimals, dropping trailing zeros.
                        // With 2 places it is "{0:0.##}", so 3.14159 shows as "3.14" and 2.50 as
                        // "2.5". With 0 or a negative count it is "{0:0}".
                        string fmt = "{0:0";
                        if (noOfDecimalPlaces > 0)
                        {
                            fmt = fmt + ".";
                            for (int i = 0; i < noOfDecimalPlaces; i++)
                            {
                                fmt = fmt + "#";
                            }
                        }
                        fmt = fmt + "}";

                        string prefix = values[13];
                        string postfix = values[14];
                        var textColor = cells[15].BackColor;
                        var lineColor = cells[16].BackColor;
                        // All dimensions share the command row's index, colours, prefix and
                        // postfix. Only the geometry differs between them.
                        int rowIndex = cells[0].Row.Index;

                        for (int index = 0; index < pointSets.Count; index++)
                        {
                            double posX1 = pointSets[index][0];
                            double posY1 = pointSets[index][1];
                            double posX2 = pointSets[index][2];
                            double posY2 = pointSets[index][3];
                            double txtPosX = pointSets[index][4];
                            double txtPosY = pointSets[index][5];
                            double rot = pointSets[index][6];
                            double leaderLen = pointSets[index][7];
                            DrawDimOrdinateEx(xAreEqual, posX1, posY1, posX2, posY2, tLenOffset, fmt, rot, leaderLen, prefix, postfix, textSize, textColor, lineColor, rowIndex, txtPosX, txtPosY);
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
        /// Runs a range of rows, then arrays whatever they added. The entity count is recorded
        /// first, so the entities at positions from that count onward are treated as the new ones.
        /// Cells: 1-2 row range, 3-4 counts in X and Y, 5-6 spacing. The counts go to
        /// CmdArrayRectangular as entered, without the decrement that Repeat applies. This method
        /// has no try block.
        /// </summary>
        private void Rec_Array(List<Cell> cells)
        {
            if (cells.Count != 7)
            {
                return;
            }
            vdEntities vElements = getEntities();
            int count = vElements.Count;

            Cell cell = cells[0];

            string startRowStr = cells[1].Value.ToString().Trim();
            string endRowStr = cells[2].Value.ToString().Trim();
            int endRow;
            int startRow;
            int.TryParse(endRowStr, out endRow);
            int.TryParse(startRowStr, out startRow);

            for (int j = startRow - 1; j < endRow; j++)
            {
                Cell tmpCell = _svDrawing.Cells[j, cell.Column.Index];
                RunCommand(tmpCell, _svDrawing);
            }
            string noOfRepeatXStr = cells[3].Value.ToString().Trim();
            string noOfRepeatYStr = cells[4].Value.ToString().Trim();
            string spacingXStr = cells[5].Value.ToString().Trim();
            string spacingYStr = cells[6].Value.ToString().Trim();

            int noOfRepeatX;
            int noOfRepeatY;
            double spacingX;
            double spacingY;
            int.TryParse(noOfRepeatXStr, out noOfRepeatX);
            int.TryParse(noOfRepeatYStr, out noOfRepeatY);
            double.TryParse(spacingXStr, out spacingX);
            double.TryParse(spacingYStr, out spacingY);

            vdSelection vs = new vdSelection();
            List<vdFigure> list = new List<vdFigure>();
            for (int i = count; i < vElements.Count; i++)
            {
                vdFigure e = vElements[i];
                vs.AddItem(e);
                list.Add(e);
            }
            _vdDoc.CommandAction.CmdArrayRectangular(vs, noOfRepeatX, noOfRepeatY, spacingX, spacingY);
        }
        /// <summary>
        /// Runs a range of rows, mirrors what they added across the line through the points in
        /// cells 3-6, and then writes the centres of up to four resulting entities into cells 8-15
        /// as X,Y pairs. Cell 7 selects the mode: 0 mirrors in place, 1 keeps the originals and
        /// adds mirrored copies, and any other value mirrors nothing.
        /// </summary>
        private void Mirror(List<Cell> cells)
        {
            if (cells.Count != 16)
            {
                return;
            }

            vdEntities vElements = getEntities();
            // This count marks where the entities from the rerun rows begin.
            int count = vElements.Count;

            Cell cell = cells[0];

            string startRowStr = cells[1].Value.ToString().Trim();
            string endRowStr = cells[2].Value.ToString().Trim();
            int endRow;
            int startRow;
            int.TryParse(endRowStr, out endRow);
            int.TryParse(startRowStr, out startRow);

            for (int j = startRow - 1; j < endRow; j++)
            {
                Cell tmpCell = _svDrawing.Cells[j, cell.Column.Index];
                RunCommand(tmpCell, _svDrawing);
            }
            string posX1Str = cells[3].Value.ToString().Trim();
            string posY1Str = cells[4].Value.ToString().Trim();
            string posX2Str = cells[5].Value.ToString().Trim();
            string posY2Str = cells[6].Value.ToString().Trim();

            double posX1;
            double posY1;
            double posX2;
            double posY2;
            double.TryParse(posX1Str, out posX1);
            double.TryParse(posY1Str, out posY1);
            double.TryParse(posX2Str, out posX2);
            double.TryParse(posY2Str, out posY2);
            gPoint pt1 = new gPoint(posX1, posY1);
            gPoint pt2 = new gPoint(posX2, posY2);

            int duplicateCopy = 0;
            if (cells[7].Value != null)
            {
                if (int.TryParse(cells[7].Value.ToString().Trim(), out int val))
                {
                    duplicateCopy = val;
                }
            }

            vdSelection vs = new vdSelection();
            List<vdFigure> list = new List<vdFigure>();
            for (int i = count; i < vElements.Count; i++)
            {
                vdFigure e = vElements[i];
                vs.AddItem(e);
                list.Add(e);
            }
            int cntDuplicate = 0;
            if (duplicateCopy == 0)
            {
                _vdDoc.CommandAction.CmdMirror(vs, pt1, pt2, "no");
            }
            else if (duplicateCopy == 1)
            {
                _vdDoc.CommandAction.CmdMirror(vs, pt1, pt2, "yes");
                // With copies, the first list.Count new entities are the originals. Reading starts
                // after them, at the entities that follow.
                cntDuplicate = list.Count;
            }

            // The output cells are cleared first, so pairs left over from an earlier run with more
            // results do not remain.
            for (int i = 8; i < cells.Count; i++)
            {
                cells[i].ClearValue();
            }

            vdEntities newvElements = getEntities();
            int cnt = 0;
            List<gPoint> listLocations = new List<gPoint>();

            for (int i = count + cntDuplicate; i < newvElements.Count; i++)
            {
                // At most four centres are kept, because the eight output cells 8-15 hold four X,Y
                // pairs.
                if (cnt >= 4)
                {
                    break;
                }

                Box box = newvElements[i].BoundingBox;
                // The bounding box midpoint: Left 10 and Right 30 give cenX = 10 + 10 = 20.
                double cenX = box.Left + 0.5 * (box.Right - box.Left);
                // A centre that IsZero accepts is written as exactly 0, so the cell does not show
                // a tiny residue.
                if (cenX.IsZero())
                {
                    cenX = 0;
                }
                double cenY = box.Bottom + 0.5 * (box.Top - box.Bottom);
                if (cenY.IsZero())
                {
                    cenY = 0;
                }
                gPoint center = new gPoint(cenX, cenY);
                listLocations.Add(center);
                cnt++;
            }
            int sIndex = 0;
            foreach (var location in listLocations)
            {
                cells[8 + sIndex].ValueAssignment(location.x.ToString());
                cells[8 + sIndex + 1].ValueAssignment(location.y.ToString());
                sIndex += 2;
            }
        }

        /// <summary>
        /// Moves one end of a tagged dimension inside a repeated block. Cell 0 is the 1-based row
        /// of the insert and cell 1 the dimension tag. The first non-empty cell of 2 to 5 decides
        /// the edit: 2 shifts the left end in X, 3 the lower end in Y, 4 the right end in X, and 5
        /// the upper end in Y.
        /// </summary>
        private void Dim_Tag_Modify(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 6)
                {
                    return;
                }

                if (cells[0].Value == null)
                {
                    return;
                }
                if (cells[1].Value == null)
                {
                    return;
                }
                int rowIdx;
                if (int.TryParse(cells[0].Value.ToString(), out rowIdx))
                {
                    // Row tags store the zero-based Row.Index, so the user's 1-based row number is
                    // reduced by one to match.
                    rowIdx--;
                    vdInsert vdIns = getVdInsert(getEntities(), "Object Row", rowIdx);
                    if (vdIns != null)
                    {
                        string dimTag = cells[1].Value.ToString().Trim();
                        vdFigure vFig = GetVdFigureBlock(vdIns.Block, dimTag);
                        if (vFig != null && vFig is vdDimension)
                        {
                            vdDimension vdim = vFig as vdDimension;
                            double distOffset = 0;
                            if (cells[2].Value != null)
                            {
                                double.TryParse(cells[2].Value.ToString().Trim(), out distOffset);
                                // Picks the left end by comparing X. With DefPoint1 (0,0),
                                // DefPoint2 (50,0) and an offset of 5, DefPoint1 becomes (5,0).
                                // When the X values are equal, DefPoint2 is moved. An offset that
                                // does not parse is 0 and moves nothing.
                                if (vdim.DefPoint2.x > vdim.DefPoint1.x)
                                {
                                    vdim.DefPoint1 = vdim.DefPoint1 + new gPoint(distOffset, 0);
                                }
                                else
                                {
                                    vdim.DefPoint2 = vdim.DefPoint2 + new gPoint(distOffset, 0);
                                }
                            }
                            else if (cells[3].Value != null)
                            {
                                double.TryParse(cells[3].Value.ToString().Trim(), out distOffset);
                                if (vdim.DefPoint2.y > vdim.DefPoint1.y)
                                {
                                    vdim.DefPoint1 = vdim.DefPoint1 + new gPoint(0, distOffset);
                                }
                                else
                                {
                                    vdim.DefPoint2 = vdim.DefPoint2 + new gPoint(0, distOffset);
                                }
                            }
                            else if (cells[4].Value != null)
                            {
                                double.TryParse(cells[4].Value.ToString().Trim(), out distOffset);
                                if (vdim.DefPoint2.x > vdim.DefPoint1.x)
                                {
                                    vdim.DefPoint2 = vdim.DefPoint2 + new gPoint(distOffset, 0);
                                }
                                else
                                {
                                    vdim.DefPoint1 = vdim.DefPoint1 + new gPoint(distOffset, 0);
                                }
                            }
                            else if (cells[5].Value != null)
                            {
                                double.TryParse(cells[5].Value.ToString().Trim(), out distOffset);
                                if (vdim.DefPoint2.y > vdim.DefPoint1.y)
                                {
                                    vdim.DefPoint2 = vdim.DefPoint2 + new gPoint(0, distOffset);
                                }
                                else
                                {
                                    vdim.DefPoint1 = vdim.DefPoint1 + new gPoint(0, distOffset);
                                }
                            }
                            // The dimension, then its block, then the insert are updated, so the
                            // insert is redrawn with the changed block contents.
                            vdim.Update();
                            vdIns.Block.Update();
                            vdIns.Update();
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
        /// Replaces the text of a tagged dimension. Cell 0 is the 1-based row of the insert, cell 1
        /// the dimension tag and cell 2 the new text. All three must be present. As in
        /// Dim_Tag_Modify, the row number is reduced by one to match the stored row index.
        /// </summary>
        private void Dim_Tag(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 3)
                {
                    return;
                }

                if (cells[0].Value == null)
                {
                    return;
                }
                if (cells[1].Value == null)
                {
                    return;
                }
                if (cells[2].Value == null)
                {
                    return;
                }
                int rowIdx;
                if (int.TryParse(cells[0].Value.ToString(), out rowIdx))
                {
                    rowIdx--;
                    vdInsert vdIns = getVdInsert(getEntities(), "Object Row", rowIdx);
                    if (vdIns != null)
                    {
                        string dimTag = cells[1].Value.ToString().Trim();
                        vdFigure vFig = GetVdFigureBlock(vdIns.Block, dimTag);
                        if (vFig != null && vFig is vdDimension)
                        {
                            vdDimension vdim = vFig as vdDimension;
                            if (cells[2].Value != null)
                            {
                                string dimStr = cells[2].Value.ToString().Trim();
                                vdim.dimText = dimStr;
                            }
                            // The updates run from the dimension out to its block and insert, so
                            // the new text shows wherever the insert appears.
                            vdim.Update();
                            vdIns.Block.Update();
                            vdIns.Update();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }
    }
}
