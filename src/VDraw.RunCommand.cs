/*
 * Turns spreadsheet rows into VectorDraw drawing operations and also offers helpers that the host
 * application calls directly. RunCommand reads a command keyword from one cell. It gathers a fixed
 * number of cells from the same row through SheetViewHelper.returnCells and hands them to a
 * drawing or editing method of this partial class. The outline-spec table methods point the shared
 * _currentBlock field at a block before drawing into it and close it with EndBlock, so that field
 * changes across these calls. The static members build default VectorDraw controls and act on
 * whichever vdDocument is passed in.
 */
namespace VDrawHelper
{
    #region Import
    using vdControls;

    using VectorDraw.Professional.Components;
    using VectorDraw.Professional.Constants;
    using VectorDraw.Professional.Control;
    using VectorDraw.Professional.vdCollections;
    using VectorDraw.Professional.vdFigures;
    using VectorDraw.Professional.vdObjects;
    using VectorDraw.Professional.vdPrimaries;
    using VectorDraw.Geometry;

    using System.Collections.Generic;
    using System.Linq;
    using System;

    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using Syncfusion.Windows.Forms.Tools;

    using Utilities;
    using Utilities.Diagnostic;

    using FarPointHelper;
    using Helper;
    using System.Windows.Forms;
    using VectorDraw.Render;

    #endregion

    #region CAD Command
    public partial class VDraw
    {
        #region Run Command
        /// <summary>
        /// Dispatches on the trimmed text of cellAction. Matching is exact and case-sensitive, so
        /// "line" matches nothing, while " LINE " matches after trimming. A keyword with no case
        /// falls through silently. The count passed to returnCells is how many argument cells each
        /// handler reads from that row.
        /// </summary>
        public void RunCommand(Cell cellAction, SheetView sv)
        {
            // An empty cell counts as no command; without this check the ToString call below would
            // throw.
            if (cellAction.Value == null) return;

            // The command cell's row and column anchor every argument lookup below, and every
            // lookup stays on this same row.
            int iRow = cellAction.Row.Index;
            int iCol = cellAction.Column.Index;

            // Stays null for the commands that read no cells.
            List<Cell> lstCell = null;
            string stCommand = cellAction.Value.ToString().Trim();

            switch (stCommand)
            {
                case "CREATE_LAYER":
                    {
                        // Most commands start reading at the column just after the keyword;
                        // CREATE_LAYER takes three cells from there.
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 3);
                        CreateLayer(lstCell);
                    }
                    break;
                case "CREATE_TEXT_STYLE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 4);
                        CreateTextStyle(lstCell);
                    }
                    break;
                case "CREATE_DIM_STYLE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 5);
                        CreateDimStyle(lstCell);
                    }
                    break;
                case "SET_ACTIVE_LAYER":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 1);
                        SetActiveLayer(lstCell);
                    }
                    break;
                case "SET_ACTIVE_TEXT_STYLE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 1);
                        SetActiveTextStyle(lstCell);
                    }
                    break;
                case "SET_ACTIVE_DIM_STYLE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 1);
                        SetActiveDimStyle(lstCell);
                    }
                    break;
                // The three SET_DEFAULT_ commands read no argument cells, so anything to the right
                // of the keyword is ignored.
                case "SET_DEFAULT_LAYER":
                    {
                        SetDefaultLayer();
                    }
                    break;
                case "SET_DEFAULT_TEXT_STYLE":
                    {
                        SetDefaultTextStyle();
                    }
                    break;
                case "SET_DEFAULT_DIM_STYLE":
                    {
                        SetDefaultDimStyle();
                    }
                    break;
                case "IMAGE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 4);
                        InsertImage(lstCell);
                    }
                    break;
                case "REPEAT":
                    {
                        // REPEAT starts at the command column itself rather than iCol + 1. The
                        // same holds for REPEAT_ABS, REC_ARRAY, BLOCK_OBJ, LEADER, the DIM family
                        // and MIRROR. These handlers therefore count their arguments from the
                        // keyword cell, and any change to their cell layout must keep that offset.
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol, 11);
                        Repeat(lstCell);
                    }
                    break;
                case "REPEAT_ABS":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol, 5);
                        RepeatAbs(lstCell);
                    }
                    break;
                case "DIM_LEADER_TEXT_REPEAT":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 17);
                        RepeatDimLeaderText(lstCell);
                    }
                    break;
                case "REC_ARRAY":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol, 7);
                        Rec_Array(lstCell);
                    }
                    break;
                case "BOUNDARY":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 4);
                        Boundary(lstCell);
                    }
                    break;
                case "BOUNDARY_ARRAY":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 6);
                        Boundary_Array(lstCell);
                    }
                    break;

                case "BOUNDARY_OBJ":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 5);
                        Boundary_OBJ(lstCell);
                    }
                    break;

                case "BOUNDARY_TAG":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 6);
                        Boundary_TAG(lstCell);
                    }
                    break;

                case "BOUNDARY_INSERT_POINT":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 3);
                        Boundary_InsertionPoint(lstCell);
                    }
                    break;
                // The four BLOCK commands share InsertBlock_VDML. The _FILE forms pass true and
                // read nine cells instead of seven. The _LANGUAGE forms pass the instance's
                // _language instead of null.
                case "BLOCK":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 7);
                        InsertBlock_VDML(lstCell, false, null);
                    }
                    break;
                case "BLOCK_LANGUAGE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 7);
                        InsertBlock_VDML(lstCell, false, _language);
                    }
                    break;
                case "BLOCK_FILE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 9);
                        InsertBlock_VDML(lstCell, true, null);
                    }
                    break;
                case "BLOCK_FILE_LANGUAGE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 9);
                        InsertBlock_VDML(lstCell, true, _language);
                    }
                    break;
                case "CREATE_BLOCK":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 1);
                        CreateBlock(lstCell);
                    }
                    break;
                case "BLOCK_OBJ":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol, 8);
                        CreateBlockObj(lstCell);
                    }
                    break;
                // MOVEOBJ and MOVE_OBJ are aliases for one handler and read identical arguments;
                // MOVEGRP, REMOVEOBJ and their underscored forms work the same way.
                case "MOVEOBJ":
                case "MOVE_OBJ":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 3);
                        MoveOBJ(lstCell);
                    }
                    break;
                case "MOVEGRP":
                case "MOVE_GRP":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 6);
                        MoveGroup(lstCell);
                    }
                    break;
                case "REMOVEOBJ":
                case "REMOVE_OBJ":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 2);
                        RemoveOBJ(lstCell);
                    }
                    break;
                case "REMOVE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 1);
                        Remove(lstCell);
                    }
                    break;
                case "RATIO":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 3);
                        Ratio(lstCell);
                    }
                    break;
                case "MOVE_BLOCK_TAG":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 4);
                        MoveBlockTag(lstCell);
                    }
                    break;
                case "MOVE_BLOCK":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 4);
                        MoveBlock(lstCell);
                    }
                    break;
                case "BLOCK_DIM":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 3);
                        BlockDim(lstCell);
                    }
                    break;
                case "RECT":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 9);
                        Draw2DRect(lstCell);
                    }
                    break;
                case "LINE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 9);
                        Draw2DLine(lstCell);
                    }
                    break;
                case "ARC":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 13);
                        Draw2DArc(lstCell);
                    }
                    break;
                case "CIRCLE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 7);
                        Draw2DCircle(lstCell);
                    }
                    break;
                case "POLYLINE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 5);
                        DrawPolyLine(lstCell);
                    }
                    break;
                case "LEADER":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol, 11);
                        // LEADER passes the _svDrawing field as the sheet, not the sv parameter,
                        // although its argument cells are still read from sv.
                        DrawLeader(this._svDrawing, lstCell);
                    }
                    break;
                case "TEXT":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 11);
                        DrawText(lstCell);
                    }
                    break;
                case "MTEXT":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 11);
                        DrawMText(lstCell);
                    }
                    break;
                case "OBLONG":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 10);
                        DrawOblong(lstCell);
                    }
                    break;
                case "LINE_ARC_LINE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 10);
                        this.DrawLineArcLine(lstCell);
                    }
                    break;
                case "L_SHAPED":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 12);
                        this.DrawLShaped(lstCell);
                    }
                    break;
                case "C_SHAPED":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 13);
                        this.DrawCShaped(lstCell);
                    }
                    break;
                case "C_LINE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 11);
                        this.DrawCLine(lstCell);
                    }
                    break;

                case "OMEGA_SHAPED":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 15);
                        this.DrawOmegaShaped(lstCell);
                    }
                    break;
                case "OMEGA_LINE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 14);
                        this.DrawOmegaLine(lstCell);
                    }
                    break;
                case "Z_SHAPED":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 13);
                        DrawZShaped(lstCell);
                    }
                    break;
                case "Z_LINE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 12);
                        this.DrawZLine(lstCell);
                    }
                    break;
                case "BENDING_NOTCH":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 9);
                        this.DrawBendingNotch(lstCell);
                    }
                    break;
                case "HATCH":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 9);
                        this.DrawHatch(lstCell);
                    }
                    break;
                case "L_NOTCH_1":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 11);
                        this.DrawLNotch1(lstCell);
                    }
                    break;
                case "L_NOTCH_2":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 11);
                        this.DrawLNotch2(lstCell);
                    }
                    break;
                case "L_NOTCH_3":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 10);
                        this.DrawLNotch3(lstCell);
                    }
                    break;
                case "DIM":
                case "DIM_ROTATE":
                case "DIM_DIA":
                case "DIM_ANGLE":
                    {
                        // The dimension keywords share one block, and the type defaults to aligned
                        // for plain DIM. For example, "DIM_DIA" becomes dim_Diameter and reads 14
                        // cells from the command column before calling DrawDimension.
                        VdConstDimType dimType = VdConstDimType.dim_Aligned;
                        if (stCommand == "DIM_ROTATE")
                            dimType = VdConstDimType.dim_Rotated;
                        else if (stCommand == "DIM_DIA")
                            dimType = VdConstDimType.dim_Diameter;
                        else if (stCommand == "DIM_ANGLE")
                            dimType = VdConstDimType.dim_Angular3P;
                        // DIM_ANGLE goes to its own method and reads 16 cells instead of 14;
                        // DrawDimensionAngle takes no dimension type argument.
                        if (stCommand == "DIM_ANGLE")
                        {
                            lstCell = SheetViewHelper.returnCells(sv, iRow, iCol, 16);
                            DrawDimensionAngle(lstCell);
                        }
                        else
                        {
                            lstCell = SheetViewHelper.returnCells(sv, iRow, iCol, 14);
                            DrawDimension(lstCell, dimType);
                        }
                    }
                    break;
                case "DIM_LEADER_TEXT":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 15);
                        // DIM_LEADER_TEXT is handled by DrawDimOrdinateEx, so the keyword and the
                        // handler name differ.
                        DrawDimOrdinateEx(lstCell);
                    }
                    break;
                case "MIRROR":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol, 16);
                        Mirror(lstCell);
                    }
                    break;
                case "DIM_TAG_MODIFY":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 6);
                        Dim_Tag_Modify(lstCell);
                    }
                    break;
                case "DIM_TAG":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 3);
                        Dim_Tag(lstCell);
                    }
                    break;
                case "EDIT_BLOCK_TAG_REC_PLINE":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 6);
                        Edit_Block_Tag_Rec_PLine(lstCell);
                    }
                    break;
                case "EDIT_BLOCK_TAG_HATCH":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 6);
                        Edit_Block_Tag_Hatch(lstCell);
                    }
                    break;
                case "EDIT_BLOCK_TAG_TEXT":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 3);
                        Edit_Block_Tag_Text(lstCell);
                    }
                    break;
                case "EDIT_CBLOCK_TAG_TEXT":
                    {
                        lstCell = SheetViewHelper.returnCells(sv, iRow, iCol + 1, 3);
                        Edit_CBlock_Tag_Text(lstCell);
                    }
                    break;
            }
        }
        #endregion

        #region For App
        /// <summary>
        /// Only looks the name up in the document's block collection; nothing is created.
        /// </summary>
        public bool CheckBlockName(string stBlkName)
        {
            return _vdDoc.Blocks.FindName(stBlkName) != null;
        }

        /// <summary>
        /// Replaces the figure tagged stTag inside block stBlockName with a table built from
        /// svList, scaled down to fit that figure. It returns the inserted table's bounding box, or
        /// null when the block, the figure or the table block can't be had. The table is drawn once
        /// into a separate block named by outlineSpecBlkName and placed through a vdInsert;
        /// AddOutlineSpecTable, by contrast, draws straight into the target block. svList needs at
        /// least one sheet, and its first sheet needs at least six columns so that columnWidthList
        /// has the four entries indexed below.
        /// </summary>
        public Box CreateOutlineSpecTable(string stBlockName, string stTag
            , List<SheetView> svList)
        {
            Box box = null;
            // Saved so the field is restored before returning, whichever branch runs.
            vdBlock curBlock = this._currentBlock;
            var vdBlk = _vdDoc.Blocks.FindName(stBlockName);
            // CreateBlock is called only so the block exists; it is looked up again by name next,
            // and if creation failed vdBlk stays null and the method returns null.
            if (vdBlk == null)
                CreateBlock(stBlockName);
            vdBlk = _vdDoc.Blocks.FindName(stBlockName);

            if (vdBlk != null)
            {
                var vdFigure = GetVdFigureBlock(vdBlk, stTag);
                if (vdFigure != null)
                {
                    var boundingBox = vdFigure.BoundingBox;
                    // The figure's top-left corner is the anchor, and the table grows downward
                    // from it, which is why dTop decreases later.
                    gPoint ptInsert = new gPoint(boundingBox.Left, boundingBox.Top);
                    double dTableWidth = boundingBox.Width;
                    double tableHeight = boundingBox.Height;

                    List<double> columnWidthList = new List<double>();
                    var svFirst = svList[0];
                    float fTableWidth = 0;
                    // Columns 0 and ColumnCount - 1 of the first sheet are skipped; only the inner
                    // columns set the proportions.
                    for (int col = 1; col <= svFirst.ColumnCount - 2; col++)
                    {
                        fTableWidth += svFirst.Columns[col].Width;
                    }

                    // Each inner column gets the figure width in proportion to its sheet width.
                    // For example, sheet widths 10, 30 and 60 over a 200-wide figure give 20, 60
                    // and 120.
                    for (int col = 1; col <= svFirst.ColumnCount - 2; col++)
                    {
                        var columnWidth = dTableWidth * (svFirst.Columns[col].Width / fTableWidth);
                        columnWidthList.Add(columnWidth);
                    }

                    //draw
                    SetDefaultLayer();
                    SetDefaultTextStyle();

                    // If a block with this name already exists from an earlier call, it is reused
                    // rather than created again.
                    vdBlock newBlock = _vdDoc.Blocks.FindName(outlineSpecBlkName);
                    if (newBlock == null)
                        CreateBlockEx(outlineSpecBlkName);
                    newBlock = _vdDoc.Blocks.FindName(outlineSpecBlkName);
                    if (newBlock != null)
                    {
                        // Points _currentBlock at the table block for the measuring and drawing
                        // calls below, until EndBlock closes it.
                        this._currentBlock = newBlock;
                        double rowHeight = 2.5;
                        // Starting at double.MinValue makes the first sheet's measurement always
                        // win; after that, only wider text raises each value.
                        double leftDescMinSize = double.MinValue;
                        double leftDetailTopMinSize = double.MinValue;
                        double rightDescMinSize = double.MinValue;
                        double rightDetailTopMinSize = double.MinValue;

                        // Measures four text groupings on every sheet and keeps the widest of
                        // each, so one set of column widths fits all sheets.
                        for (int i = 0; i < svList.Count; i++)
                        {
                            var sv = svList[i];
                            var leftDescSize = this.getTextWidth(sv, rowHeight, 3, sv.RowCount - 2, 1, 2);
                            if (epsilon.Greater(leftDescSize, leftDescMinSize))
                                leftDescMinSize = leftDescSize;
                            var leftDetailTopSize = this.getTextWidth(sv, rowHeight, 3, sv.RowCount - 2, 3, 1);
                            if (epsilon.Greater(leftDetailTopSize, leftDetailTopMinSize))
                                leftDetailTopMinSize = leftDetailTopSize;
                            var rightDescSize = this.getTextWidth(sv, rowHeight, 3, sv.RowCount - 2, 1, 4);
                            var rightDetailTopSize = this.getTextWidth(sv, rowHeight, 3, sv.RowCount - 2, 3, 2);
                            if (epsilon.Greater(rightDescSize, rightDescMinSize))
                                rightDescMinSize = rightDescSize;
                            if (epsilon.Greater(rightDetailTopSize, rightDetailTopMinSize))
                                rightDetailTopMinSize = rightDetailTopSize;
                        }
                        // These adjustments only widen columns, never narrow them. Column 1 must
                        // hold the left description, minus the width column 0 already provides,
                        // plus one rowHeight of padding. With widths 10, 20, 30, 40 and a 35-wide
                        // description, column 1 becomes max(20, 35 + 2.5 - 10) = 27.5.
                        columnWidthList[1] = Math.Max(columnWidthList[1], leftDescMinSize + rowHeight - columnWidthList[0]);
                        columnWidthList[2] = Math.Max(columnWidthList[2], leftDetailTopMinSize + rowHeight);
                        // Sum() minus column 2 is the width of all the other columns, so column 2
                        // takes whatever the right description needs beyond them. This runs after
                        // column 1 was widened above, so that change is counted.
                        columnWidthList[2] = Math.Max(columnWidthList[2]
                            , rightDescMinSize + rowHeight - columnWidthList.Sum() + columnWidthList[2]);
                        // Column 2 also absorbs the right detail text beyond column 3's width.
                        // Every adjustment lands on column 1 or 2, so column 0, column 3 and any
                        // later columns keep their proportional widths.
                        columnWidthList[2] = Math.Max(columnWidthList[2], rightDetailTopMinSize + rowHeight - columnWidthList[3]);

                        // The table is drawn in block coordinates starting at the origin; its
                        // position in the target block comes from the insert point later.
                        double dLeft = 0;
                        double dTop = 0;
                        for (int i = 0; i < svList.Count; i++)
                        {
                            var sv = svList[i];
                            gPoint ptSheetTopLeft = new gPoint(dLeft, dTop);
                            drawOutlineSpecTable(sv, ptSheetTopLeft, columnWidthList, rowHeight, 3, 1
                                   , sv.RowCount - 2, sv.ColumnCount - 2);

                            // Each sheet moves down 2.5 row heights per row counted by RowCount -
                            // 4, plus a quarter-row gap. RowCount 10 gives 2.5 * 2.5 * 6 + 0.625 =
                            // 38.125.
                            dTop -= rowHeight * 2.5 * (sv.RowCount - 4);
                            dTop -= rowHeight * 0.25;
                        }

                        // Read before EndBlock, while _currentBlock is still the table block.
                        var height = this._currentBlock.BoundingBox().Height;
                        EndBlock();

                        double dScale = 1;
                        // The scale only ever shrinks the table. A 200-high table over a 100-high
                        // figure gets 0.5, while a table shorter than the figure keeps scale 1.
                        if (epsilon.Greater(height, tableHeight))
                            dScale = tableHeight / height;
                        vdInsert ins = new vdInsert();
                        ins.SetUnRegisterDocument(_vdDoc);//for not add.
                        ins.setDocumentDefaults();
                        ins.Block = newBlock;
                        ins.InsertionPoint = ptInsert;
                        ins.Xscale = dScale;
                        ins.Yscale = dScale;
                        // Update recomputes the insert with its block and scale, so the bounding
                        // box read below reflects them.
                        ins.Update();

                        vdBlk.Entities.AddItem(ins);

                        box = ins.BoundingBox;
                    }
                    // The tag figure is removed whether or not the table block was obtained, so
                    // the placeholder is gone either way.
                    vdBlk.Entities.RemoveItem(vdFigure);

                    vdBlk.Update();
                }
            }

            // Restores the block saved on entry, undoing both the table-block switch and any
            // change made by CreateBlock.
            this._currentBlock = curBlock;
            return box;
        }

        /// <summary>
        /// Draws the sheets straight into block stBlockName at the top-left of the stTag figure,
        /// unscaled, then removes that figure. Unlike CreateOutlineSpecTable, columns get only
        /// their proportional share of the figure width, with no widening for text, and nothing is
        /// returned. Nothing is drawn when the block or the figure is missing.
        /// </summary>
        public void AddOutlineSpecTable(string stBlockName, string stTag
            , List<SheetView> svList)
        {
            var vdBlk = _vdDoc.Blocks.FindName(stBlockName);
            if (vdBlk == null)
                CreateBlock(stBlockName);
            vdBlk = _vdDoc.Blocks.FindName(stBlockName);

            if (vdBlk != null)
            {
                var vdFigure = GetVdFigureBlock(vdBlk, stTag);
                if (vdFigure != null)
                {
                    // _currentBlock is set to the target block and is not restored afterwards;
                    // EndBlock at the end closes it.
                    this._currentBlock = vdBlk;

                    var boundingBox = vdFigure.BoundingBox;
                    gPoint ptInsert = new gPoint(boundingBox.Left, boundingBox.Top);
                    double dTableWidth = boundingBox.Width;

                    List<double> columnWidthList = new List<double>();

                    //draw
                    SetDefaultLayer();
                    SetDefaultTextStyle();

                    double rowHeight = 2.5;
                    // The coordinates are the figure's own, because drawing happens inside the
                    // target block rather than in a separate block placed by an insert.
                    double dLeft = ptInsert.x;
                    double dTop = ptInsert.y;
                    for (int i = 0; i < svList.Count; i++)
                    {
                        var sv = svList[i];

                        // Column widths come from the first sheet only and are reused for every
                        // later sheet.
                        if (i == 0)
                        {
                            float fTableWidth = 0;
                            for (int col = 1; col <= sv.ColumnCount - 2; col++)
                            {
                                fTableWidth += sv.Columns[col].Width;
                            }

                            for (int col = 1; col <= sv.ColumnCount - 2; col++)
                            {
                                var columnWidth = dTableWidth * (sv.Columns[col].Width / fTableWidth);
                                columnWidthList.Add(columnWidth);
                            }
                        }

                        gPoint ptSheetTopLeft = new gPoint(dLeft, dTop);
                        drawOutlineSpecTable(sv, ptSheetTopLeft, columnWidthList, rowHeight, 3, 1
                               , sv.RowCount - 2, sv.ColumnCount - 2);

                        // Steps 2.5 row heights per body row, as the rows are drawn, and adds no
                        // gap between sheets. RowCount 10 moves 2.5 * 2.5 * 6 = 37.5.
                        dTop -= rowHeight * 2.5 * (sv.RowCount - 4);
                    }

                    // The placeholder is removed only after every sheet is drawn, since its
                    // bounding box was read up front.
                    vdBlk.Entities.RemoveItem(vdFigure);

                    vdBlk.Update();
                    EndBlock();
                }
            }

        }

        /// <summary>
        /// Loads a drawing file as a block and makes that block current. It returns null when
        /// stBlockName is empty, when FindFile can't resolve the path, or when AddFromFile yields
        /// null.
        /// </summary>
        public vdBlock CreateBlockFromFile(string stFilePath, string stBlockName)
        {
            vdBlock blk = null;
            string stFileName;
            if (stBlockName != "" && _vdDoc.FindFile(stFilePath, out stFileName))
            {
                blk = _vdDoc.Blocks.AddFromFile(stFileName, false);
                // The requested name is applied only if no block already has it. On a clash, the
                // block keeps the name the load gave it, so callers should read blk.Name rather
                // than assume stBlockName.
                if (blk != null && (_vdDoc.Blocks.FindName(stBlockName) == null))
                    blk.Name = stBlockName;
                // Set even when the load returned null, in which case _currentBlock becomes null.
                this._currentBlock = blk;
            }
            return blk;
        }
        #endregion

        #region VDraw Setting
        /// <summary>
        /// Returns a new framed control set up by the overload below.
        /// </summary>
        public static vdFramedControl getDefaultVDFrameControl()
        {
            vdFramedControl drawControl = new vdFramedControl();
            getDefaultVDFrameControl(drawControl);
            return drawControl;
        }

        /// <summary>
        /// Configures an existing framed control. Its base control gets a fresh document, and then
        /// the property grid, command line, layout tab, status bar, menu and toolbar are each
        /// switched off.
        /// </summary>
        public static void getDefaultVDFrameControl(vdFramedControl vfControl)
        {
            //----- BASE CONTROL ---

            getDefaultVDControl(vfControl.BaseControl);

            //---- FRAME ---	
            vfControl.SetLayoutStyle(vdFramedControl.LayoutStyle.PropertyGrid, false);
            vfControl.SetLayoutStyle(vdFramedControl.LayoutStyle.CommandLine, false);
            vfControl.SetLayoutStyle(vdFramedControl.LayoutStyle.LayoutTab, false);
            vfControl.SetLayoutStyle(vdFramedControl.LayoutStyle.StatusBar, false);
            vfControl.SetLayoutStyle(vdFramedControl.LayoutStyle.Menu, false);
            vfControl.SetLayoutStyle(vdFramedControl.LayoutStyle.ToolBar, false);
        }
        /// <summary>
        /// Returns a new base control that already holds a fresh active document.
        /// </summary>
        public static VectorDrawBaseControl getDefaultVDControl()
        {
            VectorDrawBaseControl drawControl = new VectorDrawBaseControl();
            getDefaultVDControl(drawControl);
            return drawControl;
        }

        /// <summary>
        /// Each call creates a new vdDocumentComponent, so the control's previous active document
        /// is replaced, not cleared.
        /// </summary>
        public static void getDefaultVDControl(VectorDrawBaseControl vdControl)
        {
            vdDocumentComponent component = new vdDocumentComponent();
            vdControl.SetActiveDocument(component.Document);
        }

        /// <summary>
        /// Makes the named layer active in vdDoc; an empty name, or a name with no matching layer,
        /// leaves the active layer as it was. Exceptions are caught and handed to ErrorLogger, so
        /// callers get no error signal.
        /// </summary>
        public static void SetActiveLayer(vdDocument vdDoc, string layerName)
        {
            try
            {
                if (layerName != "")
                {
                    vdLayer layer = vdDoc.Layers.FindName(layerName);
                    if (layer != null)
                        vdDoc.SetActiveLayer(layer);
                }
            }
            catch (Exception ex)
            {
                // The logger is only constructed here; its constructor receives the exception, and
                // the object is not used afterwards.
                ErrorLogger errorLogger = new ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Erases the active layout's entities and then removes every block from the document;
        /// layers and styles are not touched here.
        /// </summary>
        public static void ClearAll(vdDocument vdDoc)
        {
            vdDoc.ActionLayout.Entities.EraseAll();
            vdDoc.Blocks.RemoveAll();
        }
        #endregion
    }
    #endregion
}
