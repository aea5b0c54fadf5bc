/*
 * Builds VectorDraw figures from rows of spreadsheet cells. Each Draw method checks the cell
 * count, reads dimension values as text and parses them to doubles, where an unparseable value
 * becomes 0. It then lays out lines, arcs or polyline vertices in local coordinates near the
 * origin. The Z-shape methods pass their separate segments to convertToPLine. The notch methods
 * place a single polyline, either inline or through assignLocationRotation, and hand it to
 * assignFigure; like the Z shapes, each passes on four trailing cells. DrawHatch instead finds an
 * existing figure by row number and fills it, and every method catches all exceptions and passes
 * them to ErrorLogger.
 */
using FarPoint.Win.Spread;
using Helper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using System.Linq;
using Utilities.Diagnostic;

namespace VDrawHelper
{
    public partial class VDraw
    {
        /// <summary>
        /// Outlines a closed Z profile from 13 cells: cells 0–5 hold Length, A, B, C, D and R,
        /// cells 6–8 the optional X, Y and rotation, and cells 9–12 go to convertToPLine. The web
        /// lies between x = B − C and x = B. The top flange spans x 0..B at y Length−C..Length, and
        /// the bottom flange spans x B−C..A+B−C at y 0..C, so C is the wall thickness. R rounds the
        /// two inner corners and D the two outer ones.
        /// </summary>
        private void DrawZShaped(List<Cell> cells)
        {
            try
            {
                // Any other count returns without drawing, which also guarantees that the fixed
                // indices up to 12 used below exist.
                if (cells.Count != 13)
                {
                    return;
                }
                // Parsing only goes on when verifyCells accepts the list with a count of 6; the
                // six dimension cells read next have no null checks of their own.
                if (!verifyCells(cells, 6))
                {
                    return;
                }

                string stLength = cells[0].Value.ToString();
                string stA = cells[1].Value.ToString();
                string stB = cells[2].Value.ToString();
                string stC = cells[3].Value.ToString();
                string stD = cells[4].Value.ToString();
                string stR = cells[5].Value.ToString();
                // Position and rotation cells are optional: an empty cell keeps the text "0", and
                // a filled one is trimmed before parsing.
                string stLocX = "0";
                if (cells[6].Value != null)
                {
                    stLocX = cells[6].Value.ToString().Trim();
                }
                string stLocY = "0";
                if (cells[7].Value != null)
                {
                    stLocY = cells[7].Value.ToString().Trim();
                }
                string stRotation = "0";
                if (cells[8].Value != null)
                {
                    stRotation = cells[8].Value.ToString().Trim();
                }

                // TryParse results are ignored, so text that does not parse leaves the value at 0
                // and produces degenerate geometry rather than stopping the draw.
                double dLength;
                double.TryParse(stLength, out dLength);
                double dA;
                double.TryParse(stA, out dA);
                double dB;
                double.TryParse(stB, out dB);
                double dC;
                double.TryParse(stC, out dC);
                double dD;
                double.TryParse(stD, out dD);
                double dR;
                double.TryParse(stR, out dR);
                double dLocX;
                double.TryParse(stLocX, out dLocX);
                double dLocY;
                double.TryParse(stLocY, out dLocY);
                double dRotation;
                double.TryParse(stRotation, out dRotation);

                #region 基本单元1

                // #1 line
                gPoint point1 = new gPoint(dA + dB - dC, 0.0);
                // Example with Length 100, A 40, B 30, C 5, D 2, R 3: point1 is (65, 0) and point2
                // is (65, 5), the right end of the bottom flange.
                gPoint point2 = point1 + new gPoint(0.0, dC);
                vdLine line1 = new vdLine(point1, point2);
                line1.SetUnRegisterDocument(_vdDoc);
                line1.setDocumentDefaults();

                // #2 line
                gPoint point3 = new gPoint(dB + dR, point2.y);
                // point3 stops R short of the web face at x = B, giving (33, 5) in the example,
                // which is where the inner fillet begins.
                vdLine line2 = new vdLine(point2, point3);
                line2.SetUnRegisterDocument(_vdDoc);
                line2.setDocumentDefaults();

                // #3 arc
                gPoint point4 = point3 + new gPoint(0.0, +dR);
                // Counter-clockwise from 180° to 270° about (B+R, C+R), the arc runs from (B, C+R)
                // on the web face to point3, rounding the inner bottom corner; in the example it
                // goes from (30, 8) to (33, 5).
                vdArc arc3 = new vdArc();
                arc3.SetUnRegisterDocument(_vdDoc);
                arc3.setDocumentDefaults();
                arc3.Center = point4;
                arc3.Radius = dR;
                arc3.StartAngle = Globals.DegreesToRadians(180.0);
                arc3.EndAngle = Globals.DegreesToRadians(270.0);

                #endregion 基本单元1

                #region 基本单元2

                // #4 line
                gPoint point5 = new gPoint(dB, dC + dR);
                // point5 is the arc's 180° end, so the web face starts where the fillet ends; it
                // stops D below the top to leave room for the outer fillet.
                gPoint point6 = new gPoint(dB, dLength - dD);
                vdLine line4 = new vdLine(point5, point6);
                line4.SetUnRegisterDocument(_vdDoc);
                line4.setDocumentDefaults();

                // #5 arc
                point4 = point6 - new gPoint(dD, 0.0);
                // Centred D left of point6, the 0°–90° arc joins (B, Length−D) to (B−D, Length),
                // rounding the outer top-right corner; in the example it goes from (30, 98) to
                // (28, 100).
                vdArc arc5 = new vdArc();
                arc5.SetUnRegisterDocument(_vdDoc);
                arc5.setDocumentDefaults();
                arc5.Center = point4;
                arc5.Radius = dD;
                arc5.StartAngle = Globals.DegreesToRadians(0.0);
                arc5.EndAngle = Globals.DegreesToRadians(90.0);

                // #6 line
                gPoint point7 = new gPoint(dB - dD, dLength);
                // The top edge runs back to x = 0, which makes x = 0 the profile's left extreme.
                gPoint point8 = new gPoint(0.0, dLength);
                vdLine line6 = new vdLine(point7, point8);
                line6.SetUnRegisterDocument(_vdDoc);
                line6.setDocumentDefaults();

                #endregion 基本单元2

                #region 基本单元3

                // #7 line
                gPoint point9 = point8 - new gPoint(0.0, dC);
                // Dropping by C gives the underside of the top flange at y = Length − C, the same
                // thickness as the web.
                vdLine line7 = new vdLine(point8, point9);
                line7.SetUnRegisterDocument(_vdDoc);
                line7.setDocumentDefaults();

                // #8 line
                gPoint point10 = point9 + new gPoint(dB - dC - dR, 0.0);
                // point10 = (B − C − R, Length − C) stops R short of the web's inner face at x = B
                // − C; it is (22, 95) in the example.
                vdLine line8 = new vdLine(point9, point10);
                line8.SetUnRegisterDocument(_vdDoc);
                line8.setDocumentDefaults();

                // #9 arc
                point4 = point10 - new gPoint(0.0, dR);
                // The arc centred R below point10 spans from (B−C, Length−C−R) at 0° to point10 at
                // 90°, forming the inner top-left fillet; in the example it goes from (25, 92) to
                // (22, 95).
                vdArc arc8 = new vdArc();
                arc8.SetUnRegisterDocument(_vdDoc);
                arc8.setDocumentDefaults();
                arc8.Center = point4;
                arc8.Radius = dR;
                arc8.StartAngle = Globals.DegreesToRadians(0.0);
                arc8.EndAngle = Globals.DegreesToRadians(90.0);

                #endregion 基本单元3

                #region 基本单元4

                // #10, line
                gPoint point11 = point4 + new gPoint(dR, 0);
                // point11 is the arc's 0° end, so the inner web face continues from it down to y =
                // D, where the outer bottom fillet begins.
                gPoint point12 = new gPoint(point11.x, dD);
                vdLine line9 = new vdLine(point11, point12);
                line9.SetUnRegisterDocument(_vdDoc);
                line9.setDocumentDefaults();

                // #11, arc
                point4 = point12 + new gPoint(dD, 0.0);
                // Centred at (B − C + D, D), this 180°–270° arc joins (B−C, D) to (B−C+D, 0),
                // rounding the outer bottom-left corner; in the example it goes from (25, 2) to
                // (27, 0).
                vdArc arc8_18 = new vdArc();
                arc8_18.SetUnRegisterDocument(_vdDoc);
                arc8_18.setDocumentDefaults();
                arc8_18.Center = point4;
                arc8_18.Radius = dD;
                arc8_18.StartAngle = Globals.DegreesToRadians(180.0);
                arc8_18.EndAngle = Globals.DegreesToRadians(270.0);

                // #12, line
                gPoint point14 = point4 - new gPoint(0.0, dD);
                // Ending the bottom edge at point1 closes the outline where line1 started.
                vdLine line11 = new vdLine(point14, point1);
                line11.SetUnRegisterDocument(_vdDoc);
                line11.setDocumentDefaults();

                #endregion 基本单元4

                // The list follows the outline from point1 round and back to it. Arcs keep their
                // counter-clockwise direction, so arc3 and arc8 run opposite to that walk while
                // arc5 and arc8_18 follow it.
                List<vdFigure> lstVdFigures = new List<vdFigure> { line1, line2, arc3, line4, arc5, line6, line7, line8, arc8, line9, arc8_18, line11 };
                // Cells 9 to 12, the last four, are passed on unchanged.
                List<Cell> orderCells = cells.GetRange(9, 4);
                convertToPLine(lstVdFigures, dRotation, dLocX, dLocY, orderCells);
            }
            catch (Exception ex)
            {
                // Constructing ErrorLogger is the only handling; nothing is rethrown, so the
                // method returns normally after any failure.
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Builds an open Z path from 12 cells: cells 0–4 are Length, A, B, D and R, cells 5–7 the
        /// optional X, Y and rotation, and cells 8–11 go to convertToPLine. Unlike DrawZShaped it
        /// has no thickness. It is made of a bottom leg from x = A + B back to the vertical at x =
        /// B, that vertical up to y = Length, and a top leg back to x = 0. D rounds the lower bend
        /// and R the upper one.
        /// </summary>
        private void DrawZLine(List<Cell> cells)
        {
            try
            {
                // Exactly 12 cells are required, since index 11 is the last one read.
                if (cells.Count != 12)
                {
                    return;
                }
                // Parsing only goes on when verifyCells accepts the list with a count of 5; the
                // five dimension cells read next have no null checks of their own.
                if (!verifyCells(cells, 5))
                {
                    return;
                }

                string stLength = cells[0].Value.ToString();
                string stA = cells[1].Value.ToString();
                string stB = cells[2].Value.ToString();
                string stD = cells[3].Value.ToString();
                string stR = cells[4].Value.ToString();
                string stLocX = "0";
                if (cells[5].Value != null)
                {
                    stLocX = cells[5].Value.ToString().Trim();
                }
                string stLocY = "0";
                if (cells[6].Value != null)
                {
                    stLocY = cells[6].Value.ToString().Trim();
                }
                string stRotation = "0";
                if (cells[7].Value != null)
                {
                    stRotation = cells[7].Value.ToString().Trim();
                }

                double dLength;
                double.TryParse(stLength, out dLength);
                double dA;
                double.TryParse(stA, out dA);
                double dB;
                double.TryParse(stB, out dB);
                double dD;
                double.TryParse(stD, out dD);
                double dR;
                double.TryParse(stR, out dR);
                double dLocX;
                double.TryParse(stLocX, out dLocX);
                double dLocY;
                double.TryParse(stLocY, out dLocY);
                double dRotation;
                double.TryParse(stRotation, out dRotation);

                #region 基本单元1

                // #1 line
                gPoint point1 = new gPoint(dA + dB, 0);
                // Example with Length 50, A 20, B 10, D 2, R 3: the bottom leg runs from (30, 0)
                // to (12, 0), stopping D short of the vertical.
                gPoint point2 = new gPoint(dB + dD, 0.0);
                vdLine line1 = new vdLine(point1, point2);
                line1.SetUnRegisterDocument(_vdDoc);
                line1.setDocumentDefaults();

                // #2 arc
                gPoint point3 = point2 + new gPoint(0.0, dD);
                // Centred at (B + D, D), the 180°–270° arc joins (10, 2) on the vertical to (12,
                // 0) on the bottom leg in the example.
                vdArc arc3 = new vdArc();
                arc3.SetUnRegisterDocument(_vdDoc);
                arc3.setDocumentDefaults();
                arc3.Center = point3;
                arc3.Radius = dD;
                arc3.StartAngle = Globals.DegreesToRadians(180.0);
                arc3.EndAngle = Globals.DegreesToRadians(270.0);

                #endregion 基本单元1

                #region 基本单元2

                // #3 line
                gPoint point4 = new gPoint(dB, dD);
                // The vertical starts at the lower arc's 180° end and stops R below the top to
                // leave room for the upper bend; in the example it runs from (10, 2) to (10, 47).
                gPoint point5 = new gPoint(dB, dLength - dR);
                vdLine line3 = new vdLine(point4, point5);
                line3.SetUnRegisterDocument(_vdDoc);
                line3.setDocumentDefaults();

                // #4 arc
                point3 = point5 - new gPoint(dR, 0.0);
                // Centred at (B − R, Length − R), the 0°–90° arc joins (10, 47) to (7, 50) in the
                // example.
                vdArc arc5 = new vdArc();
                arc5.SetUnRegisterDocument(_vdDoc);
                arc5.setDocumentDefaults();
                arc5.Center = point3;
                arc5.Radius = dR;
                arc5.StartAngle = Globals.DegreesToRadians(0.0);
                arc5.EndAngle = Globals.DegreesToRadians(90.0);

                #endregion 基本单元2

                #region 基本单元3

                // #5 line
                gPoint point6 = new gPoint(dB - dR, dLength);
                // The top leg ends at x = 0, so A measures from the vertical to the bottom leg's
                // free end at x = A + B.
                gPoint point7 = new gPoint(0.0, dLength);
                vdLine line4 = new vdLine(point6, point7);
                line4.SetUnRegisterDocument(_vdDoc);
                line4.setDocumentDefaults();

                #endregion 基本单元3

                // Figures are listed in path order, from the free end of the bottom leg to the
                // free end of the top leg, and cells 8–11 follow them.
                List<vdFigure> lstVdFigures = new List<vdFigure> { line1, arc3, line3, arc5, line4 };
                List<Cell> orderCells = cells.GetRange(8, 4);
                convertToPLine(lstVdFigures, dRotation, dLocX, dLocY, orderCells);
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Draws a notch as a polyline through (0,0), (0, Length), (Width, Length) and (Width, 0)
        /// from 9 cells. Cell 0 is Length and cell 1 is Width, cells 2–4 are the optional X, Y and
        /// rotation in degrees, and cells 5–8 go to assignFigure. Unlike the other shapes, this
        /// method applies rotation and translation itself.
        /// </summary>
        private void DrawBendingNotch(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 9)
                {
                    return;
                }
                // Length and Width are null-checked one by one here rather than through
                // verifyCells.
                if (cells[0].Value == null)
                {
                    return;
                }
                if (cells[1].Value == null)
                {
                    return;
                }

                string stLength = cells[0].Value.ToString();
                string stWidth = cells[1].Value.ToString();
                string stLocX = "0";
                if (cells[2].Value != null)
                {
                    stLocX = cells[2].Value.ToString().Trim();
                }
                string stLocY = "0";
                if (cells[3].Value != null)
                {
                    stLocY = cells[3].Value.ToString().Trim();
                }
                string stRotation = "0";
                if (cells[4].Value != null)
                {
                    stRotation = cells[4].Value.ToString().Trim();
                }

                double dLength;
                double.TryParse(stLength, out dLength);
                double dWidth;
                double.TryParse(stWidth, out dWidth);
                double dLocX;
                double.TryParse(stLocX, out dLocX);
                double dLocY;
                double.TryParse(stLocY, out dLocY);
                double dRotation;
                double.TryParse(stRotation, out dRotation);

                #region 线段1

                gPoint point1 = new gPoint(0.0, 0.0);
                gPoint point2 = new gPoint(0.0, dLength);
                gPoint point3 = new gPoint(dWidth, dLength);
                gPoint point4 = new gPoint(dWidth, 0.0);
                // The vertices walk up the left side, across the top and down the right side, and
                // (0,0) is not repeated at the end.
                List<gPoint> pointList = new List<gPoint>();
                pointList.Add(point1);
                pointList.Add(point2);
                pointList.Add(point3);
                pointList.Add(point4);

                vdPolyline polyline = new vdPolyline();
                polyline.SetUnRegisterDocument(_vdDoc);
                polyline.setDocumentDefaults();

                foreach (gPoint point in pointList)
                {
                    polyline.VertexList.Add(point);
                }

                #endregion 线段1

                // The last four cells, 5 to 8, go to assignFigure.
                List<Cell> orderCells = new List<Cell> { cells[5], cells[6], cells[7], cells[8] };

                // Rotation is about the origin and comes before the move, so the shape turns
                // around its (0,0) corner and that corner then lands at (X, Y). Reversing the two
                // steps would swing the offset as well. A zero angle skips the transform.
                if (!epsilon.IsZero(dRotation))
                {
                    Matrix m = new Matrix();
                    m.IdentityMatrix();
                    m.RotateZMatrix(Globals.DegreesToRadians(dRotation));
                    polyline.Transformby(m);
                }

                // Translation runs when either offset is non-zero. For example, with rotation 90
                // and location (5, 5), (Width, 0) first goes to (0, Width) and then to (5, 5 +
                // Width).
                if (!epsilon.IsZero(dLocX) || !epsilon.IsZero(dLocY))
                {
                    Matrix m1 = new Matrix();
                    m1.IdentityMatrix();
                    m1.TranslateMatrix(new gPoint(dLocX, dLocY));
                    polyline.Transformby(m1);
                }

                assignFigure(polyline, orderCells);
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Fills an existing figure rather than drawing a new shape. Cell 0 holds its row number
        /// and cell 1 an integer fill mode. Cells 2 and 3 supply the fill and background colours
        /// through their BackColor, and cells 4 and 5 the angle in degrees and the scale. Cell 6
        /// names a block for mode 11, cell 7 names a pattern for mode 12, and cell 8 turns the
        /// boundary on when it parses as 1.
        /// </summary>
        private void DrawHatch(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 9)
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

                #region 参数解析

                string stRowField = cells[0].Value.ToString();
                string stFillModeField = cells[1].Value.ToString();
                int intRowField;
                int intFillModeField;

                // If either value is not an integer, nothing happens and no error is logged.
                if (int.TryParse(stRowField, out intRowField) && int.TryParse(stFillModeField, out intFillModeField))
                {
                    string stHatchBlockField = null;
                    string stHatchPatternField = null;
                    // Mode 11 needs a block name and mode 12 a pattern name; for any other mode
                    // both stay null and only the plain fill properties are set. The block name is
                    // trimmed but the pattern name is not.
                    if (intFillModeField == 11)
                    {
                        if (cells[6].Value == null)
                        {
                            return;
                        }
                        stHatchBlockField = cells[6].Value.ToString().Trim();
                    }
                    else if (intFillModeField == 12)
                    {
                        if (cells[7].Value == null)
                        {
                            return;
                        }
                        stHatchPatternField = cells[7].Value.ToString();
                    }
                    Color colHatchColorField = cells[2].BackColor;
                    Color colHatchBkColorField = cells[3].BackColor;
                    // These defaults are used when a cell is empty or does not parse: angle 0,
                    // scale 1 and no boundary.
                    double dHatchAngleField = 0.0;
                    double dHatchScaleField = 1.0;
                    bool boolDrawBoundaryField = false;

                    double dHatchAngle;
                    if (cells[4].Value != null && double.TryParse(cells[4].Value.ToString(), out dHatchAngle))
                    {
                        dHatchAngleField = dHatchAngle;
                    }

                    // The angle is converted to radians after the default is chosen, so 90 in the
                    // cell becomes about 1.5708.
                    dHatchAngleField = Globals.DegreesToRadians(dHatchAngleField);

                    double dHatchScale;
                    if (cells[5].Value != null && double.TryParse(cells[5].Value.ToString(), out dHatchScale))
                    {
                        dHatchScaleField = dHatchScale;
                    }

                    int intDrawBoundaryField;
                    if (cells[8].Value != null && int.TryParse(cells[8].Value.ToString(), out intDrawBoundaryField))
                    {
                        // Only exactly 1 turns the boundary on; 0, 2 or text leave it off.
                        boolDrawBoundaryField = (intDrawBoundaryField == 1);
                    }

                    #endregion 参数解析

                    // The row number is decremented before the lookup, so a cell value of 1 is
                    // looked up as 0.
                    intRowField--;
                    vdFigure vdFigureField = getVdFigure(getEntities(), "Object Row", intRowField);
                    // When no figure matches, nothing is changed and no redraw happens.
                    if (vdFigureField != null)
                    {
                        // The integer is cast straight to VdConstFill, so the cell must hold the
                        // enum's numeric value; an undefined number is not rejected here.
                        VdConstFill constFill = (VdConstFill)intFillModeField;
                        vdHatchProperties hatchProperties = new vdHatchProperties();
                        hatchProperties.FillMode = constFill;

                        if (stHatchPatternField != null)
                        {
                            // A pattern name the document does not know ends the call before any
                            // hatch is applied.
                            vdHatchPattern vdHatchPatternField = _vdDoc.HatchPatterns.FindName(stHatchPatternField);
                            if (vdHatchPatternField == null)
                            {
                                return;
                            }

                            hatchProperties.HatchPattern = vdHatchPatternField;
                        }
                        else if (stHatchBlockField != null)
                        {
                            // The block found in the document is only a fallback: a matching .vdml
                            // file, on disk or in the zip, replaces it through
                            // CreateBlockFromFile.
                            vdBlock vdBlockField = _vdDoc.Blocks.FindName(stHatchBlockField);
                            // _currentBlock is saved here and put back right after EndBlock, so
                            // the block context that was active before the hatch is restored.
                            vdBlock orgBlock = _currentBlock;
                            // With no zip path the file is looked for in _vdmlFolderEx; otherwise
                            // the entry under _vdmlFolder is read from the zip archive.
                            if (_stZipFilePath == null)
                            {
                                string vdmlNewFile = _vdmlFolderEx + "/" + stHatchBlockField + ".vdml";
                                if (File.Exists(vdmlNewFile))
                                {
                                    vdBlockField = CreateBlockFromFile(vdmlNewFile, stHatchBlockField);
                                }
                            }
                            else
                            {
                                //blockName
                                string entry = Path.Combine(_vdmlFolder, stHatchBlockField + ".vdml");
                                //exist
                                string vdmlNew = ZipHelper.FileExist(entry, _stZipFilePath);
                                if (vdmlNew != null)
                                {
                                    // The entry is extracted to a file using _passCode and loaded
                                    // as a block, and the extracted file is then deleted so it
                                    // does not stay on disk.
                                    string vdmlNewFile = ZipHelper.ExtractFile(_stZipFilePath, entry, _passCode, null);
                                    vdBlockField = CreateBlockFromFile(vdmlNewFile, stHatchBlockField);
                                    if (File.Exists(vdmlNewFile))
                                    {                                        //delete if exi
                                        File.Delete(vdmlNewFile);
                                    }
                                }
                            }

                            // EndBlock runs whether or not any file was loaded.
                            EndBlock();
                            _currentBlock = orgBlock;
                            // If neither the document nor a file supplied the block, the call ends
                            // here, after _currentBlock has already been restored.
                            if (vdBlockField == null)
                            {
                                return;
                            }

                            hatchProperties.HatchBlock = vdBlockField;
                        }

                        hatchProperties.DrawBoundary = boolDrawBoundaryField;
                        hatchProperties.HatchAngle = dHatchAngleField;
                        hatchProperties.HatchScale = dHatchScaleField;

                        // Color.Name is "0" for Color.Empty, so a cell without a set colour leaves
                        // the matching hatch colour at its default.
                        if (colHatchBkColorField.Name != "0")
                        {
                            hatchProperties.FillBkColor.SystemColor = colHatchBkColorField;
                        }

                        if (colHatchColorField.Name != "0")
                        {
                            hatchProperties.FillColor.SystemColor = colHatchColorField;
                        }

                        hatchProperties.Update();

                        // An existing polyhatch is restyled in place. A rectangle, polyline or
                        // circle gets a new polyhatch that uses a clone of it as its boundary,
                        // leaving the original figure as it was. Any other figure type gets no
                        // hatch, but the redraw below still runs.
                        if (vdFigureField is vdPolyhatch)
                        {
                            (vdFigureField as vdPolyhatch).HatchProperties = hatchProperties;
                            vdFigureField.Update();
                        }
                        else if (vdFigureField is vdRect || vdFigureField is vdPolyline || vdFigureField is vdCircle)
                        {
                            vdPolyhatch vdPolyhatchField = new vdPolyhatch();
                            vdPolyhatchField.SetUnRegisterDocument(_vdDoc);
                            vdPolyhatchField.setDocumentDefaults();
                            // The new hatch is tagged with the grid row index of cell 0, not with
                            // the row number held in that cell.
                            updateRowTag(vdPolyhatchField, cells[0].Row.Index);

                            vdCurves vdCurvesField = new vdCurves();
                            // The boundary is a single cloned curve; the as-cast yields null for a
                            // clone that is not a vdCurve.
                            vdCurvesField.AddItem(vdFigureField.Clone(_vdDoc) as vdCurve);

                            vdPolyhatchField.PolyCurves.AddItem(vdCurvesField);
                            vdPolyhatchField.HatchProperties = hatchProperties;

                            AddFigure(vdPolyhatchField);
                            vdPolyhatchField.Update();
                        }

                        _vdDoc.Redraw(true);
                    }
                }
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Draws an L notch as an open five-point polyline from 11 cells: cells 0–3 are A, B, E and
        /// F, cells 4–6 the optional X, Y and rotation, and cells 7–10 go to assignFigure. The path
        /// comes down the y axis from height A and steps E to the left at height F. It then drops
        /// to the x axis and runs right to x = B, so the notch sits left of the y axis.
        /// </summary>
        private void DrawLNotch1(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 11)
                {
                    return;
                }
                if (!verifyCells(cells, 4))
                {
                    return;
                }

                string stA = cells[0].Value.ToString();
                string stB = cells[1].Value.ToString();
                string stE = cells[2].Value.ToString();
                string stF = cells[3].Value.ToString();
                string stLocX = "0";
                if (cells[4].Value != null)
                {
                    stLocX = cells[4].Value.ToString().Trim();
                }
                string stLocY = "0";
                if (cells[5].Value != null)
                {
                    stLocY = cells[5].Value.ToString().Trim();
                }
                string stRotation = "0";
                if (cells[6].Value != null)
                {
                    stRotation = cells[6].Value.ToString().Trim();
                }

                double dA;
                double.TryParse(stA, out dA);
                double dB;
                double.TryParse(stB, out dB);
                double dE;
                double.TryParse(stE, out dE);
                double dF;
                double.TryParse(stF, out dF);
                double dLocX;
                double.TryParse(stLocX, out dLocX);
                double dLocY;
                double.TryParse(stLocY, out dLocY);
                double dRotation;
                double.TryParse(stRotation, out dRotation);

                #region 线段1

                // Example with A 10, B 8, E 3, F 4: the vertices are (0, 10), (0, 4), (−3, 4),
                // (−3, 0) and (8, 0).
                gPoint point1 = new gPoint(0.0, dA);
                gPoint point2 = new gPoint(0.0, dF);
                gPoint point3 = point2 - new gPoint(dE, 0.0);
                gPoint point4 = point3 - new gPoint(0.0, dF);
                gPoint point5 = new gPoint(dB, 0.0);
                List<gPoint> pointList = new List<gPoint>();
                pointList.Add(point1);
                pointList.Add(point2);
                pointList.Add(point3);
                pointList.Add(point4);
                pointList.Add(point5);

                vdPolyline polyline = new vdPolyline();
                polyline.SetUnRegisterDocument(_vdDoc);
                polyline.setDocumentDefaults();

                foreach (gPoint point in pointList)
                {
                    polyline.VertexList.Add(point);
                }

                #endregion 线段1

                List<vdFigure> lstVdFigures = new List<vdFigure> { polyline };
                // Placement is applied before assignFigure, to the same polyline object that is
                // then assigned.
                assignLocationRotation(lstVdFigures, dRotation, dLocX, dLocY);

                // Cells 7 to 10, the last four, go to assignFigure.
                List<Cell> orderCells = cells.GetRange(7, 4);

                assignFigure(polyline, orderCells);
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Uses the same cell layout as DrawLNotch1, but cuts the notch below the x axis and swaps
        /// the roles of E and F: E is now the depth and F the width. The path runs down the y axis
        /// from A to −E, across to x = F, back up to y = 0 and on to x = B.
        /// </summary>
        private void DrawLNotch2(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 11)
                {
                    return;
                }
                if (!verifyCells(cells, 4))
                {
                    return;
                }

                string stA = cells[0].Value.ToString();
                string stB = cells[1].Value.ToString();
                string stE = cells[2].Value.ToString();
                string stF = cells[3].Value.ToString();
                string stLocX = "0";
                if (cells[4].Value != null)
                {
                    stLocX = cells[4].Value.ToString().Trim();
                }
                string stLocY = "0";
                if (cells[5].Value != null)
                {
                    stLocY = cells[5].Value.ToString().Trim();
                }
                string stRotation = "0";
                if (cells[6].Value != null)
                {
                    stRotation = cells[6].Value.ToString().Trim();
                }

                double dA;
                double.TryParse(stA, out dA);
                double dB;
                double.TryParse(stB, out dB);
                double dE;
                double.TryParse(stE, out dE);
                double dF;
                double.TryParse(stF, out dF);
                double dLocX;
                double.TryParse(stLocX, out dLocX);
                double dLocY;
                double.TryParse(stLocY, out dLocY);
                double dRotation;
                double.TryParse(stRotation, out dRotation);

                #region 线段1

                // With A 10, B 8, E 3, F 4 the vertices are (0, 10), (0, −3), (4, −3), (4, 0) and
                // (8, 0).
                gPoint point1 = new gPoint(0.0, dA);
                gPoint point2 = new gPoint(0.0, -dE);
                gPoint point3 = point2 + new gPoint(dF, 0.0);
                gPoint point4 = point3 + new gPoint(0.0, dE);
                gPoint point5 = new gPoint(dB, 0.0);
                List<gPoint> pointList = new List<gPoint>();
                pointList.Add(point1);
                pointList.Add(point2);
                pointList.Add(point3);
                pointList.Add(point4);
                pointList.Add(point5);

                vdPolyline polyline = new vdPolyline();
                polyline.SetUnRegisterDocument(_vdDoc);
                polyline.setDocumentDefaults();

                foreach (gPoint point in pointList)
                {
                    polyline.VertexList.Add(point);
                }

                #endregion 线段1

                List<vdFigure> lstVdFigures = new List<vdFigure> { polyline };
                assignLocationRotation(lstVdFigures, dRotation, dLocX, dLocY);

                List<Cell> orderCells = cells.GetRange(7, 4);

                assignFigure(polyline, orderCells);
            }
            catch (Exception ex)
            {
                new ErrorLogger(ex);
            }
        }
    }
}
