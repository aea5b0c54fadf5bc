/*
 * Builds three sheet-metal style profiles out of VectorDraw lines and quarter arcs, using
 * dimensions read from a row of spreadsheet cells. Each method first checks the cell count and
 * rejects missing required cells. It then parses the values with double.TryParse and creates
 * figures attached to the shared _vdDoc document, listed in the order they join end to end. Each
 * list is passed, with rotation, X and Y offsets and the four trailing style cells, to
 * convertToPLine. Any exception is handed to ErrorLogger, so a bad row draws nothing more and does
 * not propagate.
 */
namespace VDrawHelper
{
    using System;
    using System.Collections.Generic;
    using FarPoint.Win.Spread;
    using VectorDraw.Geometry;
    using VectorDraw.Professional.vdCollections;
    using VectorDraw.Professional.vdFigures;
    using VectorDraw.Professional.vdObjects;
    using VectorDraw.Professional.vdPrimaries;
    using Utilities.Diagnostic;

    public partial class VDraw
    {
        /// <summary>
        /// Expects 11 cells: 0 to 3 are the dimensions H, b, C and R, 4 to 6 are the optional X, Y
        /// and rotation, and 7 to 10 are style cells. It builds an open five-piece C profile. With
        /// H=120, b=250, C=125 and R=37.5, the path runs from (125,120) left to (37.5,120), arcs to
        /// (0,82.5), goes down to (0,37.5), arcs to (37.5,0), and runs right to (250,0).
        /// </summary>
        private void DrawCLine(List<Cell> cells)
        {
            try
            {
                // Any other cell count returns silently with nothing drawn, and it also keeps
                // GetRange(7, 4) below within bounds.
                if (cells.Count != 11)  // Total C-Line cells
                {
                    return;
                }

                // A false result from verifyCells(cells, 4) returns with nothing drawn. Cells 0 to
                // 3 are then read without a null check, so a null there throws and ends up in the
                // catch block.
                if (!verifyCells(cells, 4))
                {
                    return;
                }

                string sH = cells[0].Value.ToString();  // @"120";     1                                                 
                string sb = cells[1].Value.ToString();  // @"250";     2                                                 
                string sC = cells[2].Value.ToString();  // @"125";     3                                                 
                string sR = cells[3].Value.ToString();  // @"037.5";   4
                // A blank optional cell falls back to "0", meaning no offset or no rotation. Only
                // these optional cells are trimmed.
                string sLocX = "0";
                if (cells[4].Value != null)
                {
                    sLocX = cells[4].Value.ToString().Trim();  // @"15";      5                                                 X
                }

                string sLocY = "0";
                if (cells[5].Value != null)
                {
                    sLocY = cells[5].Value.ToString().Trim();  // @"46";      6                                                 Y
                }

                string sRotation = "0";
                if (cells[6].Value != null)
                {
                    sRotation = cells[6].Value.ToString().Trim();  // "@15";      7                                                 Rotation

                }

                double H;
                // TryParse uses the current culture and leaves 0 when a string does not parse. No
                // error is raised, and the shape is still built with that 0.
                double.TryParse(sH, out H);
                double b;
                double.TryParse(sb, out b);
                double C;
                double.TryParse(sC, out C);
                double R;
                double.TryParse(sR, out R);
                double locX;
                double.TryParse(sLocX, out locX);
                double locY;
                double.TryParse(sLocY, out locY);
                double rotation;
                double.TryParse(sRotation, out rotation);

                //                   y
                //                   ^
                //                   |
                //                   |
                //                   |
                //  -----------------------------------
                //  |                |                |
                //  |                |                |
                // A|                x                |
                //  |                |                |
                //  |                |                |
                //  -----------------------------------------> X
                //                   |
                //                   |
                //                   B

                vdLine l1 = new vdLine(new gPoint(C, H), new gPoint(R, H));
                // Each figure is given the document before its defaults are applied. All figures
                // below follow this same pair of calls, and none are added to an entity collection
                // in this method.
                l1.SetUnRegisterDocument(this._vdDoc);
                l1.setDocumentDefaults();
                // The centre sits R below the top line. The arc's 90° point is therefore (R,H),
                // where l1 ends, and its 180° point is (0,H-R), where l2 begins. Angles are set in
                // radians through DegreesToRadians.
                gPoint pCenter1 = new gPoint(R, H - R);
                vdArc ar1 = new vdArc();
                ar1.SetUnRegisterDocument(this._vdDoc);
                ar1.setDocumentDefaults();
                ar1.Center = pCenter1;
                ar1.Radius = R;
                ar1.StartAngle = Globals.DegreesToRadians(90);
                ar1.EndAngle = Globals.DegreesToRadians(180);
                vdLine l2 = new vdLine(new gPoint(0, H - R), new gPoint(0, R));
                l2.SetUnRegisterDocument(this._vdDoc);
                l2.setDocumentDefaults();
                // pCenter1 is rebound to a new point rather than modified, so the point already
                // assigned to ar1.Center is left as it was.
                pCenter1 = new gPoint(R, R);
                vdArc ar2 = new vdArc();
                ar2.SetUnRegisterDocument(this._vdDoc);
                ar2.setDocumentDefaults();
                ar2.Center = pCenter1;
                ar2.Radius = R;
                ar2.StartAngle = Globals.DegreesToRadians(180);
                ar2.EndAngle = Globals.DegreesToRadians(270);
                // The bottom run starts at the 270° point of ar2, (R,0), and ends at x=b.
                vdLine l3 = new vdLine(new gPoint(R, 0), new gPoint(b, 0));
                l3.SetUnRegisterDocument(this._vdDoc);
                l3.setDocumentDefaults();

                // The five pieces form an open path from (C,H) to (b,0), with each piece ending
                // where the next begins.
                List<vdFigure> figures = new List<vdFigure>() { l1, ar1, l2, ar2, l3 };
                List<Cell> styleCells = cells.GetRange(7, 4);

                // The argument order is rotation, X and then Y, matching the later parameters
                // of convertToPLine. This differs from the order the cells are read in.
                this.convertToPLine(figures, rotation, locX, locY, styleCells);
            }
            catch (Exception exception)
            {
                // Any exception, including a null required cell, is passed to a new ErrorLogger
                // and the method returns.
                new ErrorLogger(exception);
            }
        }

        /// <summary>
        /// Expects 15 cells: 0 to 7 are the dimensions H, b, s, r, R, C, OH and Ob, 8 to 10 are the
        /// optional X, Y and rotation, and 11 to 14 are style cells. It builds a closed outline of
        /// 12 lines and 8 arcs. Every straight run has a parallel partner offset by C, so C acts as
        /// the wall thickness.
        /// </summary>
        private void DrawOmegaShaped(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 15)  // Total Omega cells
                {
                    return;
                }
                // Here each of the eight required cells is null-checked one by one, and any null
                // returns with nothing drawn.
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
                if (cells[3].Value == null)
                {
                    return;
                }
                if (cells[4].Value == null)
                {
                    return;
                }
                if (cells[5].Value == null)
                {
                    return;
                }
                if (cells[6].Value == null)
                {
                    return;
                }
                if (cells[7].Value == null)
                {
                    return;
                }

                string sH = cells[0].Value.ToString(); //  @"275.2";       1                                                     |  (Watch for Length measurement at base)
                string sb = cells[1].Value.ToString(); //  @"50.8";        2                                                     |
                string ss = cells[2].Value.ToString(); //  @"40.8";        3                                                     |
                string sr = cells[3].Value.ToString(); //  @"7";           4                                                     |
                string sR = cells[4].Value.ToString(); //  @"7";           5                                                     |
                string sC = cells[5].Value.ToString(); //  @"12.7";        6                                                     | --> Top most Cell
                string sOH = cells[6].Value.ToString(); // @"17.8";        7                                                     |
                string sOb = cells[7].Value.ToString(); // @"14.4";        8
                string sLocX = "0";
                if (cells[8].Value != null)
                {
                    sLocX = cells[8].Value.ToString().Trim();    // @"1.5";         9                                       X
                }
                string sLocY = "0";
                if (cells[9].Value != null)
                {
                    sLocY = cells[9].Value.ToString().Trim();    // @"3.5";         10                                      Y
                }
                string sRotation = "0";
                if (cells[10].Value != null)
                {
                    sRotation = cells[10].Value.ToString().Trim();    // @"5";           11                                      Rotation
                }

                double H;
                double.TryParse(sH, out H);
                double b;
                double.TryParse(sb, out b);
                double s;
                double.TryParse(ss, out s);
                double r;
                double.TryParse(sr, out r);
                double R;
                double.TryParse(sR, out R);
                double C;
                double.TryParse(sC, out C);
                double OH;
                double.TryParse(sOH, out OH);
                double Ob;
                double.TryParse(sOb, out Ob);
                double locX;
                double.TryParse(sLocX, out locX);
                double locY;
                double.TryParse(sLocY, out locY);
                double rotation;
                double.TryParse(sRotation, out rotation);

                // The outline starts on the outer left face at x=0. Its inner partner is l7 at
                // x=C.
                vdLine l1 = new vdLine(new gPoint(0, H + b - OH - C), new gPoint(0, b - C + OH));
                l1.SetUnRegisterDocument(this._vdDoc);
                l1.setDocumentDefaults();
                // OH is the radius of ar1, ar3, ar6 and ar8. Ob is the radius of ar2, ar4, ar5 and
                // ar7.
                gPoint pCenter1 = new gPoint(OH, b - C + OH);
                vdArc ar1 = new vdArc();
                ar1.SetUnRegisterDocument(this._vdDoc);
                ar1.setDocumentDefaults();
                ar1.Center = pCenter1;
                ar1.Radius = OH;
                ar1.StartAngle = Globals.DegreesToRadians(180);
                ar1.EndAngle = Globals.DegreesToRadians(270);
                gPoint pLine2 = new gPoint(OH, b - C);
                // l2 ends at ar2's 90° point and l3 starts at its 0° point, so the path meets this
                // arc at its end angle. The same holds for every Ob arc: ar2, ar4, ar5 and ar7.
                gPoint qLine2 = new gPoint(r - C - Ob, b - C);
                vdLine l2 = new vdLine(pLine2, qLine2);
                l2.SetUnRegisterDocument(this._vdDoc);
                l2.setDocumentDefaults();
                pCenter1 = new gPoint(r - C - Ob, b - C - Ob);
                vdArc ar2 = new vdArc();
                ar2.SetUnRegisterDocument(this._vdDoc);
                ar2.setDocumentDefaults();
                ar2.Center = pCenter1;
                ar2.Radius = Ob;
                ar2.StartAngle = Globals.DegreesToRadians(0);
                ar2.EndAngle = Globals.DegreesToRadians(90);
                gPoint pLine3 = new gPoint(r - C, b - C - Ob);
                gPoint qLine3 = new gPoint(r - C, 0);
                vdLine l3 = new vdLine(pLine3, qLine3);
                l3.SetUnRegisterDocument(this._vdDoc);
                l3.setDocumentDefaults();
                // This is the bottom cap of the lower leg, C wide, from x=r-C to x=r at y=0, the
                // lowest point of the outline.
                gPoint pLine4 = new gPoint(r - C, 0);
                gPoint qLine4 = new gPoint(r, 0);
                vdLine l4 = new vdLine(pLine4, qLine4);
                l4.SetUnRegisterDocument(this._vdDoc);
                l4.setDocumentDefaults();
                gPoint pLine5 = new gPoint(r, 0);
                // The lower leg's outer face rises from y=0 to b-OH, where ar3 turns it onto the
                // lower member's face at y=b.
                gPoint qLine5 = new gPoint(r, b - OH);
                vdLine l5 = new vdLine(pLine5, qLine5);
                l5.SetUnRegisterDocument(this._vdDoc);
                l5.setDocumentDefaults();
                pCenter1 = new gPoint(r - OH, b - OH);
                vdArc ar3 = new vdArc();
                ar3.SetUnRegisterDocument(this._vdDoc);
                ar3.setDocumentDefaults();
                ar3.Center = pCenter1;
                ar3.Radius = OH;
                ar3.StartAngle = Globals.DegreesToRadians(0);
                ar3.EndAngle = Globals.DegreesToRadians(90);
                gPoint pLine6 = new gPoint(r - OH, b);
                gPoint qLine6 = new gPoint(C + Ob, b);
                vdLine l6 = new vdLine(pLine6, qLine6);
                l6.SetUnRegisterDocument(this._vdDoc);
                l6.setDocumentDefaults();
                pCenter1 = new gPoint(C + Ob, b + Ob);
                vdArc ar4 = new vdArc();
                ar4.SetUnRegisterDocument(this._vdDoc);
                ar4.setDocumentDefaults();
                ar4.Center = pCenter1;
                ar4.Radius = Ob;
                ar4.StartAngle = Globals.DegreesToRadians(180);
                ar4.EndAngle = Globals.DegreesToRadians(270);
                gPoint pLine7 = new gPoint(C, b + Ob);
                // The inner left face runs between the two inner arcs, from y=b+Ob up to
                // H+b-2C-Ob.
                gPoint qLine7 = new gPoint(C, H + b - C - C - Ob);
                vdLine l7 = new vdLine(pLine7, qLine7);
                l7.SetUnRegisterDocument(this._vdDoc);
                l7.setDocumentDefaults();
                pCenter1 = new gPoint(C + Ob, H + b - C - C - Ob);
                vdArc ar5 = new vdArc();
                ar5.SetUnRegisterDocument(this._vdDoc);
                ar5.setDocumentDefaults();
                ar5.Center = pCenter1;
                ar5.Radius = Ob;
                ar5.StartAngle = Globals.DegreesToRadians(90);
                ar5.EndAngle = Globals.DegreesToRadians(180);
                gPoint pLine8 = new gPoint(C + Ob, H + b - C - C);
                gPoint qLine8 = new gPoint(R - OH, H + b - C - C);
                vdLine l8 = new vdLine(pLine8, qLine8);
                l8.SetUnRegisterDocument(this._vdDoc);
                l8.setDocumentDefaults();
                pCenter1 = new gPoint(R - OH, H + b - C - C + OH);
                vdArc ar6 = new vdArc();
                ar6.SetUnRegisterDocument(this._vdDoc);
                ar6.setDocumentDefaults();
                ar6.Center = pCenter1;
                ar6.Radius = OH;
                // ar6 and ar7 run from 270° to 0°, a quarter turn that crosses the 0° direction.
                ar6.StartAngle = Globals.DegreesToRadians(270);
                ar6.EndAngle = Globals.DegreesToRadians(0);
                gPoint pLine9 = new gPoint(R, H + b - C - C + OH);
                // The upper leg reaches y=H+b+s-2C. With H=275.2, b=50.8, s=40.8 and C=12.7, the
                // lower member's face lies at b-C=38.1 and the upper member's face at H+b-C=313.3,
                // which is H apart. The leg tops out at 341.4.
                gPoint qLine9 = new gPoint(R, H + b + s - C - C);
                vdLine l9 = new vdLine(pLine9, qLine9);
                l9.SetUnRegisterDocument(this._vdDoc);
                l9.setDocumentDefaults();
                gPoint pLine10 = new gPoint(R, H + b + s - C - C);
                // This is the top cap, C wide, from x=R back to x=R-C, mirroring l4 at the bottom.
                gPoint qLine10 = new gPoint(R - C, H + b + s - C - C);
                vdLine l10 = new vdLine(pLine10, qLine10);
                l10.SetUnRegisterDocument(this._vdDoc);
                l10.setDocumentDefaults();
                gPoint pLine11 = new gPoint(R - C, H + b + s - C - C);
                gPoint qLine11 = new gPoint(R - C, H + b - C + Ob);
                vdLine l11 = new vdLine(pLine11, qLine11);
                l11.SetUnRegisterDocument(this._vdDoc);
                l11.setDocumentDefaults();
                pCenter1 = new gPoint(R - C - Ob, H + b - C + Ob);
                vdArc ar7 = new vdArc();
                ar7.SetUnRegisterDocument(this._vdDoc);
                ar7.setDocumentDefaults();
                ar7.Center = pCenter1;
                ar7.Radius = Ob;
                ar7.StartAngle = Globals.DegreesToRadians(270);
                ar7.EndAngle = Globals.DegreesToRadians(0);
                gPoint pLine12 = new gPoint(R - C - Ob, H + b - C);
                gPoint qLine12 = new gPoint(OH, H + b - C);
                vdLine l12 = new vdLine(pLine12, qLine12);
                l12.SetUnRegisterDocument(this._vdDoc);
                l12.setDocumentDefaults();
                // ar8 ends at its 180° point (0, H+b-C-OH), which is exactly where l1 starts, so
                // the outline closes on itself.
                pCenter1 = new gPoint(OH, H + b - C - OH);
                vdArc ar8 = new vdArc();
                ar8.SetUnRegisterDocument(this._vdDoc);
                ar8.setDocumentDefaults();
                ar8.Center = pCenter1;
                ar8.Radius = OH;
                ar8.StartAngle = Globals.DegreesToRadians(90);
                ar8.EndAngle = Globals.DegreesToRadians(180);

                List<vdFigure> figures = new List<vdFigure>() { l1, ar1, l2, ar2, l3, l4, l5, ar3, l6, ar4,
                                                                l7, ar5, l8, ar6, l9, l10, l11, ar7, l12, ar8};
                // These are the same four cells that GetRange(11, 4) would return, picked one by
                // one.
                List<Cell> styleCells = new List<Cell> { cells[11], cells[12], cells[13], cells[14] };

                this.convertToPLine(figures, rotation, locX, locY, styleCells);
            }
            catch (Exception exception)
            {
                // Any exception is passed to a new ErrorLogger, and the method returns without
                // drawing.
                new ErrorLogger(exception);
            }
        }

        /// <summary>
        /// Expects 14 cells: 0 to 6 are the dimensions H, h, s, R, r, C and o, 7 to 9 are the
        /// optional X, Y and rotation, and 10 to 13 are style cells. It builds a single open line
        /// of five lines and four arcs, with no wall thickness. Here C is a bend radius, not an
        /// offset.
        /// </summary>
        private void DrawOmegaLine(List<Cell> cells)
        {
            try
            {
                // Any other count returns with nothing drawn, and it also keeps GetRange(10, 4)
                // within bounds.
                if (cells.Count != 14) // Total Omega cells    whole
                {
                    return;
                }

                // A false result from verifyCells(cells, 7) returns with nothing drawn. Cells 0 to
                // 6 are read without null checks after it.
                if (!verifyCells(cells, 7))
                {
                    return;
                }

                string sH = cells[0].Value.ToString(); // @"275.2"    1
                string sh = cells[1].Value.ToString(); // @"50.8"     2
                string ss = cells[2].Value.ToString(); // @"39.8"     3

                string sR = cells[3].Value.ToString(); //@"7"         4
                string sr = cells[4].Value.ToString(); //@"12.7"      5
                string sC = cells[5].Value.ToString(); //@"20"        6
                string so = cells[6].Value.ToString(); //@"20"        7

                string sLocX = "0";
                if (cells[7].Value != null)
                {
                    sLocX = cells[7].Value.ToString().Trim(); //@"1.5"   8  X
                }

                string sLocY = "0";
                if (cells[8].Value != null)
                {
                    sLocY = cells[8].Value.ToString().Trim();  //@"3.5"   9  Y
                }

                string sRotation = "0";
                if (cells[9].Value != null)
                {
                    sRotation = cells[9].Value.ToString().Trim();  //@"5"     10  Rotation
                }

                double H;
                double.TryParse(sH, out H);
                double h;
                double.TryParse(sh, out h);
                double s;
                double.TryParse(ss, out s);
                double R;
                double.TryParse(sR, out R);
                double r;
                double.TryParse(sr, out r);
                double C;
                double.TryParse(sC, out C);
                double o;
                double.TryParse(so, out o);
                double locX;
                double.TryParse(sLocX, out locX);
                double locY;
                double.TryParse(sLocY, out locY);
                double rotation;
                double.TryParse(sRotation, out rotation);

                // The path starts at the top of the upper leg, x=r, y=H+h+s, and comes down to
                // where ar1 bends it.
                vdLine l1 = new vdLine(new gPoint(r, H + h + s), new gPoint(r, H + h + o));
                l1.SetUnRegisterDocument(this._vdDoc);
                l1.setDocumentDefaults();
                // ar1's 0° point (r, H+h+o) meets l1, and its 270° point (r-o, H+h) is where l2
                // begins.
                gPoint pCenter1 = new gPoint(r - o, H + h + o);
                vdArc ar1 = new vdArc();
                ar1.SetUnRegisterDocument(this._vdDoc);
                ar1.setDocumentDefaults();
                ar1.Center = pCenter1;
                ar1.Radius = o;
                ar1.StartAngle = Globals.DegreesToRadians(270);
                ar1.EndAngle = Globals.DegreesToRadians(0);
                gPoint pLine2 = new gPoint(r - o, H + h);
                // The two horizontal runs lie at y=H+h and y=h, so they are H apart. With H=275.2,
                // h=50.8 and s=39.8, the path starts at y=365.8, crosses at 326.0 and 50.8, and
                // ends at y=0.
                gPoint qLine2 = new gPoint(C, H + h);
                vdLine l2       = new vdLine(pLine2, qLine2);
                l2.SetUnRegisterDocument(this._vdDoc);
                l2.setDocumentDefaults();
                pCenter1 = new gPoint(C, H + h - C);
                vdArc ar2 = new vdArc();
                ar2.SetUnRegisterDocument(this._vdDoc);
                ar2.setDocumentDefaults();
                ar2.Center = pCenter1;
                ar2.Radius = C;
                ar2.StartAngle = Globals.DegreesToRadians(90);
                ar2.EndAngle = Globals.DegreesToRadians(180);
                gPoint pLine3 = new gPoint(0, H + h - C);
                // The left web at x=0 is shortened by C at each end, leaving room for the radius-C
                // arcs ar2 and ar3.
                gPoint qLine3 = new gPoint(0, h + C);
                vdLine l3 = new vdLine(pLine3, qLine3);
                l3.SetUnRegisterDocument(this._vdDoc);
                l3.setDocumentDefaults();
                pCenter1 = new gPoint(C, h + C);
                vdArc ar3 = new vdArc();
                ar3.SetUnRegisterDocument(this._vdDoc);
                ar3.setDocumentDefaults();
                ar3.Center = pCenter1;
                ar3.Radius = C;
                ar3.StartAngle = Globals.DegreesToRadians(180);
                ar3.EndAngle = Globals.DegreesToRadians(270);
                gPoint pLine4 = new gPoint(C, h);
                gPoint qLine4 = new gPoint(R - o, h);
                vdLine l4 = new vdLine(pLine4, qLine4);
                l4.SetUnRegisterDocument(this._vdDoc);
                l4.setDocumentDefaults();
                // l4 reaches ar4 at its 90° point (R-o, h), and l5 leaves from its 0° point (R,
                // h-o).
                pCenter1 = new gPoint(R - o, h - o);
                vdArc ar4 = new vdArc();
                ar4.SetUnRegisterDocument(this._vdDoc);
                ar4.setDocumentDefaults();
                ar4.Center = pCenter1;
                ar4.Radius = o;
                ar4.StartAngle = Globals.DegreesToRadians(0);
                ar4.EndAngle = Globals.DegreesToRadians(90);
                gPoint pLine5 = new gPoint(R, h - o);
                gPoint qLine5 = new gPoint(R, 0);
                vdLine l5 = new vdLine(pLine5, qLine5);
                l5.SetUnRegisterDocument(this._vdDoc);
                l5.setDocumentDefaults();

                // The nine pieces run in path order from (r, H+h+s) to (R, 0), and the path is
                // left open.
                List<vdFigure> figures = new List<vdFigure>() { l1, ar1, l2, ar2, l3, ar3, l4, ar4, l5 };
                List<Cell> styleCells = cells.GetRange(10, 4);

                this.convertToPLine(figures, rotation, locX, locY, styleCells);
            }
            catch (Exception exception)
            {
                // Any exception is passed to a new ErrorLogger, and the method returns without
                // drawing.
                new ErrorLogger(exception);
            }
        }
    }
}
