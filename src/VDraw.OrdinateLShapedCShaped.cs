/*
 * Turns measured values and spreadsheet rows into VectorDraw figures in the current document.
 * DrawDimOrdinateEx labels an ordinate with multiline text on a hookless leader. If another leader
 * already carries the same direction tag and ends level with it, and the two are closer than a
 * spacing value, the leader is rebuilt through two bend points to sit beside that neighbour. The
 * three shape methods read sizes and an X, Y and rotation placement from grid cells, then build
 * lines and quarter arcs in a local frame with the profile's corner at the origin. Each passes the
 * chain, the placement and four style cells to convertToPLine. Any exception is handed to
 * ErrorLogger and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using Helper;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Utilities.Diagnostic;
using FarPointHelper;
using DataShared;

namespace VDrawHelper {
  public partial class VDraw {
    #region visual helpers
    /// <summary>
    /// isVertical chooses which start coordinate the offset shifts and which one the caption
    /// measures from its reference. Bend1 and Bend2 are used only when the leader has to be
    /// rerouted around a neighbour.
    /// </summary>
    private void DrawDimOrdinateEx(
      bool isVertical, double X1, double Y1, double X2, double Y2,
      double offset, string stFormat, double XRef, double YRef,
      string stTextHeight, string stSpacing, double textOffset,
      Color mTextColor, Color lineColor, int rowIdx,
      double Bend1, double Bend2) {

      // Only the start point moves, and only along the axis the caption does not measure, so the
      // offset never changes the printed value.
      if (isVertical)
        Y1 += offset;
      else
        X1 += offset;

      gPoint p1s = new gPoint(X1, Y1);
      gPoint p2s = new gPoint(X2, Y2);
      List<gPoint> pts = new List<gPoint>();
      pts.Add(p1s);
      pts.Add(p2s);

      // A single leading zero is dropped, so with a format of "{0:0.000}", X1 = 10.25 and XRef =
      // 10 the caption "0.250" becomes ".250". A negative value such as "-0.250" starts with '-'
      // and is kept as it is.
      string stCaption = isVertical ? string.Format(stFormat, X1 - XRef) : string.Format(stFormat, Y1 - YRef);
      if (stCaption[0] == '0' && stCaption.Length > 1)
        stCaption = stCaption.Remove(0, 1);

      // Everything below depends on the document having an active text style; without one, nothing
      // is added.
      vdTextstyle vdTextStyle = _vdDoc.ActiveTextStyle;
      if (vdTextStyle != null) {
        vdMText vdText = new vdMText();
        vdText.SetUnRegisterDocument(_vdDoc);
        vdText.setDocumentDefaults();
        vdText.Style = vdTextStyle;
        vdText.Height = vdTextStyle.Height;

        // The style's height is kept unless stTextHeight parses as a number.
        if (stTextHeight != null) {
          double height;
          if (double.TryParse(stTextHeight, out height))
            vdText.Height = height;
        }

        // Spacing is the smallest allowed gap to a neighbouring leader. By default it is 1.5 text
        // heights, so a height of 2.5 gives 3.75, and it can be overridden by a numeric stSpacing.
        double spacing = 1.5 * vdText.Height;
        if (stSpacing != null) {
          double value;
          if (double.TryParse(stSpacing, out value))
            spacing = value;
        }

        // The tag value is "V" or "H" plus a side letter, giving VB, VT, HL or HR. The neighbour
        // lookup below matches on this exact name and value, so only leaders facing the same way
        // are compared.
        vdXProperty vdXprop = new vdXProperty();
        vdXprop.Name = "Ordinate_Text";
        vdXprop.PropValue = isVertical ? "V" : "H";
        if (isVertical) {
          // When the end lies below the start, the text is right-justified and the text offset is
          // negated. Equal Y values take the "T" branch.
          if (Y1 > Y2) {
            vdText.HorJustify = VdConstHorJust.vdTextHorRight;
            vdXprop.PropValue = vdXprop.PropValue + "B";
            textOffset = textOffset * -1;
          }
          else {
            vdText.HorJustify = VdConstHorJust.vdTextHorLeft;
            vdXprop.PropValue = vdXprop.PropValue + "T";
          }
        }
        else {
          // This mirrors the vertical case: an end to the left of the start gives right
          // justification, a negated offset and "L", and anything else gives "R".
          if (X1 > X2) {
            vdText.HorJustify = VdConstHorJust.vdTextHorRight;
            vdXprop.PropValue = vdXprop.PropValue + "L";
            textOffset = textOffset * -1;
          }
          else {
            vdText.HorJustify = VdConstHorJust.vdTextHorLeft;
            vdXprop.PropValue = vdXprop.PropValue + "R";
          }
        }
        vdText.VerJustify = VdConstVerJust.vdTextVerBottom;
        vdText.Rotation = 0;
        // The vertical caption is turned 90 degrees, converted to radians for the Rotation
        // property.
        if (isVertical)
          vdText.Rotation = Globals.DegreesToRadians(90);
        // The text is anchored at the leader's end point.
        vdText.InsertionPoint = pts.Last();
        assignColor(vdText, mTextColor);
        vdText.TextString = stCaption;
        vdText.Update();

        // create leaders
        vdLeader mainLeader = new vdLeader();
        mainLeader.SetUnRegisterDocument(_vdDoc);
        mainLeader.setDocumentDefaults();
        // With no hook and an arrow size of 0, the leader draws only its vertex path to the text.
        mainLeader.LeaderType = vdLeader.DimLeaderType.vdNoHook;
        mainLeader.TextIsAbove = VdConstDimTextVerJust.vdDTextVJUp;
        mainLeader.TextOffset = textOffset;
        mainLeader.XProperties.AddItem(vdXprop);
        mainLeader.ArrowSize = 0;
        foreach (gPoint c in pts)
          mainLeader.VertexList.Add(c);
        mainLeader.LeaderMText = vdText;
        assignColor(mainLeader, lineColor);
        updateRowTag(mainLeader, rowIdx);
        // This leader is built and updated before the neighbour search because its BoundingBox
        // feeds the gap test.
        mainLeader.Update();
        mainLeader.Invalidate();

        //look for alignment	
        vdLeader neighbourLeader = getVdLeader(getEntities(), vdXprop.Name, vdXprop.PropValue.ToString());
        // With no matching leader, the straight two-point path is kept.
        if (neighbourLeader != null) {
          if (isVertical) {
            // For vertical labels, a neighbour only counts when both leaders end at the same Y
            // within epsilon. The gap is this leader's left edge minus the neighbour's right edge.
            // With neighbourRight = 100 and spacing = 3.75, the new end sits at X = 103.75.
            if (epsilon.AreEqual(mainLeader.VertexList.Last().y, neighbourLeader.VertexList.Last().y)) {
              double mainLeft = mainLeader.BoundingBox.Left;
              double neighbourRight = neighbourLeader.BoundingBox.Right;
              if (mainLeft - neighbourRight < spacing) {
                pts.Clear();
                // The rerouted path goes up or down from the start to Bend1 and then across to the
                // shifted column. It finishes at the original end height, so the caption stays at
                // the same level.
                gPoint cBend1 = new gPoint(X1, Bend1);
                gPoint cBend2 = new gPoint(neighbourRight + spacing, Bend2);
                gPoint cBend3 = new gPoint(neighbourRight + spacing, Y2);
                pts.Add(p1s);
                pts.Add(cBend1);
                pts.Add(cBend2);
                pts.Add(cBend3);
              }
            }
          }
          else {
            if (epsilon.AreEqual(mainLeader.VertexList.Last().x, neighbourLeader.VertexList.Last().x)) {
              double neighbourTop = neighbourLeader.BoundingBox.Top;
              // The horizontal case mirrors the vertical one: the gap is measured from the
              // neighbour's top to this leader's bottom, and the end is pushed to neighbourTop plus spacing.
              if (mainLeader.BoundingBox.Bottom - neighbourTop < spacing) {
                pts.Clear();
                // The first bend keeps Y1, so the path leaves the start horizontally. It then
                // moves to neighbourTop plus spacing, for example 50 + 3.75 = 53.75, and ends at
                // the original X2.
                gPoint cBend1 = new gPoint(Bend1, Y1);
                gPoint cBend2 = new gPoint(Bend2, neighbourTop + spacing);
                gPoint cBend3 = new gPoint(X2, neighbourTop + spacing);
                pts.Add(p1s);
                pts.Add(cBend1);
                pts.Add(cBend2);
                pts.Add(cBend3);
              }
            }
          }
        }

        // The path only has more than two points after a reroute. In that case the first leader is
        // never added, and a new one is built with the moved text and a cloned tag.
        if (pts.Count > 2) {
          vdText.InsertionPoint = pts.Last();
          vdText.Update();

          // create leaders
          mainLeader = new vdLeader();
          mainLeader.SetUnRegisterDocument(_vdDoc);
          mainLeader.setDocumentDefaults();
          mainLeader.LeaderType = vdLeader.DimLeaderType.vdNoHook;
          mainLeader.TextIsAbove = VdConstDimTextVerJust.vdDTextVJUp;
          mainLeader.TextOffset = textOffset;
          mainLeader.LeaderMText = vdText;
          vdXProperty vdXprop2 = vdXprop.Clone() as vdXProperty;
          mainLeader.XProperties.AddItem(vdXprop2);
          mainLeader.ArrowSize = 0;
          foreach (gPoint c in pts)
            mainLeader.VertexList.Add(c);
          assignColor(mainLeader, lineColor);
          updateRowTag(mainLeader, rowIdx);
          mainLeader.Update();
          mainLeader.Invalidate();
        }

        // Whichever leader is current at this point is added, along with its text as a separate
        // figure.
        AddFigure(mainLeader);
        AddFigure(vdText);
      }
    }
    /// <summary>
    /// Outlines a quarter-arc corner between a vertical break line and a horizontal line. The row
    /// must have exactly 10 cells: 0 to 2 are sizes, 3 to 5 are X, Y and rotation, and 6 to 9 are
    /// handed on to convertToPLine.
    /// </summary>
    private void DrawLineArcLine(List<Cell> cells) {
      try {
        // A row with any other cell count is ignored without a message.
        if (cells.Count != 10)
          return;

        if (!verifyCells(cells, 3))
          return;

        string stSmallerDia = cells[0].Value.ToString();
        string stHoleDia = cells[1].Value.ToString();
        string stPLineRadius = cells[2].Value.ToString();
        // Blank placement cells default to "0".
        string stLocX = "0";
        if (cells[3].Value != null)
          stLocX = cells[3].Value.ToString().Trim();
        string stLocY = "0";
        if (cells[4].Value != null)
          stLocY = cells[4].Value.ToString().Trim();
        string stRotation = "0";
        if (cells[5].Value != null)
          stRotation = cells[5].Value.ToString().Trim();


        double smallerDia;
        // Failed parses are not checked, so text that does not parse makes the size 0.
        double.TryParse(stSmallerDia, out smallerDia);
        double holeDia;
        double.TryParse(stHoleDia, out holeDia);
        double pLineRadius;
        double.TryParse(stPLineRadius, out pLineRadius);

        double locX;
        double.TryParse(stLocX, out locX);
        double locY;
        double.TryParse(stLocY, out locY);
        double rotation;
        double.TryParse(stRotation, out rotation);

        vdLine breakLine = null;
        // The vertical break line is drawn only when smallerDia exceeds pLineRadius. It runs from
        // (0, smallerDia) down to the arc's 180-degree end at (0, pLineRadius).
        if (epsilon.Greater(smallerDia, pLineRadius)) {
          gPoint p1 = new gPoint(0, smallerDia);
          gPoint p2 = new gPoint(0, pLineRadius);
          breakLine = new vdLine(p1, p2);
          breakLine.SetUnRegisterDocument(_vdDoc);
          breakLine.setDocumentDefaults();
        }

        gPoint pLineP1 = new gPoint(pLineRadius, 0);
        gPoint pLineP2 = new gPoint(holeDia, 0);
        vdLine pLineLeftLine = new vdLine(pLineP1, pLineP2);
        pLineLeftLine.SetUnRegisterDocument(_vdDoc);
        pLineLeftLine.setDocumentDefaults();

        // An arc centred at (r, r) with radius r, from 180 to 270 degrees, joins (0, r) to (r, 0).
        // With smallerDia 20, r 5 and holeDia 30, the chain is (0,20)-(0,5), then the arc to
        // (5,0), then a line to (30,0).
        gPoint arcCenter = new gPoint(pLineRadius, pLineRadius);
        vdArc pLineLeftArc = new vdArc();
        pLineLeftArc.SetUnRegisterDocument(_vdDoc);
        pLineLeftArc.setDocumentDefaults();
        pLineLeftArc.Center = arcCenter;
        pLineLeftArc.Radius = pLineRadius;
        pLineLeftArc.StartAngle = Globals.DegreesToRadians(180);
        pLineLeftArc.EndAngle = Globals.DegreesToRadians(270);

        List<vdFigure> polylineList = new List<vdFigure>();
        if (epsilon.Greater(smallerDia, pLineRadius))
          polylineList.Add(breakLine);
        polylineList.Add(pLineLeftArc);
        polylineList.Add(pLineLeftLine);

        // Cells 6 to 9 are the style cells handed on to convertToPLine.
        List<Cell> styleCells = cells.GetRange(6, 4);
        convertToPLine(polylineList, rotation, locX, locY, styleCells);
      }
      catch (Exception exc) {
        new ErrorLogger(exc);
      }
    }
    /// <summary>
    /// Outlines an L profile. The row must have exactly 12 cells: 0 to 4 are sizes, 5 to 7 are the
    /// placement (X, Y, rotation), and 8 to 11 go to convertToPLine.
    /// </summary>
    private void DrawLShaped(List<Cell> cells) {
      try {
        if (cells.Count != 12)
          return;

        if (!verifyCells(cells, 5))
          return;

        string stSmallerDia = cells[0].Value.ToString();
        string stHoleDia = cells[1].Value.ToString();
        string stOutsideDia = cells[2].Value.ToString();
        string stHeight = cells[3].Value.ToString();
        string stWidth = cells[4].Value.ToString();
        string stLocX = "0";
        if (cells[5].Value != null)
          stLocX = cells[5].Value.ToString().Trim();
        string stLocY = "0";
        if (cells[6].Value != null)
          stLocY = cells[6].Value.ToString().Trim();
        string stRotation = "0";
        if (cells[7].Value != null)
          stRotation = cells[7].Value.ToString().Trim();


        double smallerDia;
        double.TryParse(stSmallerDia, out smallerDia);
        double holeDia;
        double.TryParse(stHoleDia, out holeDia);
        double outsideDia;
        double.TryParse(stOutsideDia, out outsideDia);
        double height;
        double.TryParse(stHeight, out height);
        double width;
        double.TryParse(stWidth, out width);

        double locX;
        double.TryParse(stLocX, out locX);
        double locY;
        double.TryParse(stLocY, out locY);
        double rotation;
        double.TryParse(stRotation, out rotation);

        vdLine breakLine = null;
        // When smallerDia is not greater than height, the outline closes through the else branch
        // below instead of through this break line.
        if (epsilon.Greater(smallerDia, height)) {
          gPoint p1 = new gPoint(0, smallerDia);
          gPoint p2 = new gPoint(0, height);
          breakLine = new vdLine(p1, p2);
          breakLine.SetUnRegisterDocument(_vdDoc);
          breakLine.setDocumentDefaults();
        }

        // The corner arc joins (0, height) to (height, 0). Then hLine1 runs along the base to
        // holeDia, and hLine2 rises to outsideDia.
        gPoint arcCenter = new gPoint(height, height);
        vdArc mainArc = new vdArc();
        mainArc.SetUnRegisterDocument(_vdDoc);
        mainArc.setDocumentDefaults();
        mainArc.Center = arcCenter;
        mainArc.Radius = height;
        mainArc.StartAngle = Globals.DegreesToRadians(180);
        mainArc.EndAngle = Globals.DegreesToRadians(270);

        gPoint hLine1P1 = new gPoint(height, 0);
        gPoint hLine1P2 = new gPoint(holeDia, 0);
        vdLine hLine1 = new vdLine(hLine1P1, hLine1P2);
        hLine1.SetUnRegisterDocument(_vdDoc);
        hLine1.setDocumentDefaults();

        gPoint hLine2P1 = new gPoint(holeDia, 0);
        gPoint hLine2P2 = new gPoint(holeDia, outsideDia);
        vdLine hLine2 = new vdLine(hLine2P1, hLine2P2);
        hLine2.SetUnRegisterDocument(_vdDoc);
        hLine2.setDocumentDefaults();

        gPoint hLine3P1 = new gPoint(holeDia, outsideDia);
        gPoint hLine3P2 = new gPoint(outsideDia + width, outsideDia);
        vdLine hLine3 = new vdLine(hLine3P1, hLine3P2);
        hLine3.SetUnRegisterDocument(_vdDoc);
        hLine3.setDocumentDefaults();

        // The second arc's 270-degree end at (outsideDia + width, outsideDia) meets hLine3's end.
        // Its 180-degree end at (outsideDia, outsideDia + width) is where hLine4 starts.
        arcCenter = new gPoint(outsideDia + width, outsideDia + width);
        vdArc hArc1 = new vdArc();
        hArc1.SetUnRegisterDocument(_vdDoc);
        hArc1.setDocumentDefaults();
        hArc1.Center = arcCenter;
        hArc1.Radius = width;
        hArc1.StartAngle = Globals.DegreesToRadians(180);
        hArc1.EndAngle = Globals.DegreesToRadians(270);

        vdLine hLine4 = null, hLine5 = null;
        // This branch closes the outline back at the break line's start. With smallerDia 40,
        // height 5, holeDia 30, outsideDia 10 and width 4, the path is (0,40), (0,5), arc, (5,0),
        // (30,0), (30,10), (14,10), arc, (10,14), (10,40), (0,40).
        if (epsilon.Greater(smallerDia, height)) {
          gPoint hLine4P1 = new gPoint(outsideDia, outsideDia + width);
          gPoint hLine4P2 = new gPoint(outsideDia, smallerDia);
          hLine4 = new vdLine(hLine4P1, hLine4P2);
          hLine4.SetUnRegisterDocument(_vdDoc);
          hLine4.setDocumentDefaults();

          gPoint hLine5P1 = new gPoint(outsideDia, smallerDia);
          gPoint hLine5P2 = new gPoint(0, smallerDia);
          hLine5 = new vdLine(hLine5P1, hLine5P2);
          hLine5.SetUnRegisterDocument(_vdDoc);
          hLine5.setDocumentDefaults();
        }
        else {
          // arcCenter now holds the second arc's centre, so this start is (outsideDia, outsideDia
          // + width). The line ends at (0, height), the main arc's start, which closes the outline
          // without a break line.
          gPoint hLine4P1 = arcCenter - new gPoint(width, 0);
          gPoint hLine4P2 = new gPoint(0, height);
          hLine4 = new vdLine(hLine4P1, hLine4P2);
          hLine4.SetUnRegisterDocument(_vdDoc);
          hLine4.setDocumentDefaults();
        }

        // The break line, and hLine5 in the other branch, are only added when they were created.
        List<vdFigure> polylineList = new List<vdFigure>();
        if (epsilon.Greater(smallerDia, height))
          polylineList.Add(breakLine);
        polylineList.Add(mainArc);
        polylineList.Add(hLine1);
        polylineList.Add(hLine2);
        polylineList.Add(hLine3);
        polylineList.Add(hArc1);
        if (epsilon.Greater(smallerDia, height)) {
          polylineList.Add(hLine4);
          polylineList.Add(hLine5);
        }
        else {
          polylineList.Add(hLine4);
        }

        // Cells 8 to 11 are the style cells.
        List<Cell> styleCells = cells.GetRange(8, 4);
        convertToPLine(polylineList, rotation, locX, locY, styleCells);
      }
      catch (Exception exc) {
        new ErrorLogger(exc);
      }
    }
    /// <summary>
    /// Outlines a C profile that is symmetric about y = dia/2. The row must have exactly 13 cells.
    /// The first six sizes must be filled or nothing is drawn, cells 6 to 8 are X, Y and rotation,
    /// and cells 9 to 12 go to convertToPLine.
    /// </summary>
    private void DrawCShaped(List<Cell> cells) {
      try {

        // Only a 13-cell row is drawn, and the six null checks that follow stop before any size is
        // read.
        if (cells.Count != 13)
          return;

        if (cells[0].Value == null)
          return;

        if (cells[1].Value == null)
          return;

        if (cells[2].Value == null)
          return;

        if (cells[3].Value == null)
          return;

        if (cells[4].Value == null)
          return;

        if (cells[5].Value == null)
          return;

        string stDia = cells[0].Value.ToString();
        string stOutsideDia = cells[1].Value.ToString();
        string stOppHoleDia = cells[2].Value.ToString();
        string stHoleDia = cells[3].Value.ToString();
        string stHeight = cells[4].Value.ToString();
        string stWidth = cells[5].Value.ToString();
        string stLocX = "0";
        if (cells[6].Value != null)
          stLocX = cells[6].Value.ToString().Trim();
        string stLocY = "0";
        if (cells[7].Value != null)
          stLocY = cells[7].Value.ToString().Trim();
        string stRotation = "0";
        if (cells[8].Value != null)
          stRotation = cells[8].Value.ToString().Trim();


        double dia;
        double.TryParse(stDia, out dia);
        double outsideDia;
        double.TryParse(stOutsideDia, out outsideDia);
        double oppHoleDia;
        double.TryParse(stOppHoleDia, out oppHoleDia);
        double holeDia;
        double.TryParse(stHoleDia, out holeDia);
        double height;
        double.TryParse(stHeight, out height);
        double width;
        double.TryParse(stWidth, out width);

        double locX;
        double.TryParse(stLocX, out locX);
        double locY;
        double.TryParse(stLocY, out locY);
        double rotation;
        double.TryParse(stRotation, out rotation);

        // The lower half uses outsideDia for the flange's outer X, and the upper half uses
        // oppHoleDia. With dia 50, height 5, outsideDia 30, holeDia 10, width 4 and oppHoleDia 25,
        // the path runs (0,45), (0,5), arc, (5,0), (30,0), (30,10), (14,10), arc, (10,14),
        // (10,36), arc, (14,40), (25,40), (25,50), (5,50), arc, and back to (0,45).
        gPoint p1 = new gPoint(0, dia - height);
        gPoint p2 = new gPoint(0, height);
        vdLine line1 = new vdLine(p1, p2);
        line1.SetUnRegisterDocument(_vdDoc);
        line1.setDocumentDefaults();

        gPoint arcCenter = new gPoint(height, height);
        vdArc arc1 = new vdArc();
        arc1.SetUnRegisterDocument(_vdDoc);
        arc1.setDocumentDefaults();
        arc1.Center = arcCenter;
        arc1.Radius = height;
        arc1.StartAngle = Globals.DegreesToRadians(180);
        arc1.EndAngle = Globals.DegreesToRadians(270);

        p1 = new gPoint(height, 0);
        p2 = new gPoint(outsideDia, 0);
        vdLine line2 = new vdLine(p1, p2);
        line2.SetUnRegisterDocument(_vdDoc);
        line2.setDocumentDefaults();

        p1 = new gPoint(outsideDia, 0);
        p2 = new gPoint(outsideDia, holeDia);
        vdLine line3 = new vdLine(p1, p2);
        line3.SetUnRegisterDocument(_vdDoc);
        line3.setDocumentDefaults();

        p1 = new gPoint(outsideDia, holeDia);
        p2 = new gPoint(holeDia + width, holeDia);
        vdLine line4 = new vdLine(p1, p2);
        line4.SetUnRegisterDocument(_vdDoc);
        line4.setDocumentDefaults();

        arcCenter = new gPoint(holeDia + width, holeDia + width);
        vdArc arc2 = new vdArc();
        arc2.SetUnRegisterDocument(_vdDoc);
        arc2.setDocumentDefaults();
        arc2.Center = arcCenter;
        arc2.Radius = width;
        arc2.StartAngle = Globals.DegreesToRadians(180);
        arc2.EndAngle = Globals.DegreesToRadians(270);

        p1 = new gPoint(holeDia, holeDia + width);
        p2 = new gPoint(holeDia, dia - holeDia - width);
        vdLine line5 = new vdLine(p1, p2);
        line5.SetUnRegisterDocument(_vdDoc);
        line5.setDocumentDefaults();

        // This arc mirrors arc2 about y = dia / 2 by using 90 to 180 degrees. It joins line5's top
        // at (holeDia, dia - holeDia - width) to line6's start at (holeDia + width, dia -
        // holeDia).
        arcCenter = new gPoint(holeDia + width, dia - holeDia - width);
        vdArc arc3 = new vdArc();
        arc3.SetUnRegisterDocument(_vdDoc);
        arc3.setDocumentDefaults();
        arc3.Center = arcCenter;
        arc3.Radius = width;
        arc3.StartAngle = Globals.DegreesToRadians(90);
        arc3.EndAngle = Globals.DegreesToRadians(180);

        p1 = new gPoint(holeDia + width, dia - holeDia);
        p2 = new gPoint(oppHoleDia, dia - holeDia);
        vdLine line6 = new vdLine(p1, p2);
        line6.SetUnRegisterDocument(_vdDoc);
        line6.setDocumentDefaults();

        p1 = new gPoint(oppHoleDia, dia - holeDia);
        p2 = new gPoint(oppHoleDia, dia);
        vdLine line7 = new vdLine(p1, p2);
        line7.SetUnRegisterDocument(_vdDoc);
        line7.setDocumentDefaults();

        p1 = new gPoint(oppHoleDia, dia);
        p2 = new gPoint(height, dia);
        vdLine line8 = new vdLine(p1, p2);
        line8.SetUnRegisterDocument(_vdDoc);
        line8.setDocumentDefaults();


        // Arc4's 180-degree end at (0, dia - height) is line1's start, so the twelve pieces form a
        // closed loop.
        arcCenter = new gPoint(height, dia - height);
        vdArc arc4 = new vdArc();
        arc4.SetUnRegisterDocument(_vdDoc);
        arc4.setDocumentDefaults();
        arc4.Center = arcCenter;
        arc4.Radius = height;
        arc4.StartAngle = Globals.DegreesToRadians(90);
        arc4.EndAngle = Globals.DegreesToRadians(180);

        List<vdFigure> polylineList = new List<vdFigure>() { line1, arc1, line2, line3, line4, arc2, line5, arc3, line6, line7, line8, arc4 };
        // Cells 9 to 12 are the style cells passed to convertToPLine.
        List<Cell> styleCells = new List<Cell>() { cells[9], cells[10], cells[11], cells[12] };
        convertToPLine(polylineList, rotation, locX, locY, styleCells);

      }
      catch (Exception exc) {
        new ErrorLogger(exc);
      }
    }
    #endregion
  }
}
