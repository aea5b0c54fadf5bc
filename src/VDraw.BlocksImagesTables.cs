/*
 * Builds a VectorDraw drawing from spreadsheet command rows: each method reads its values from a
 * list of cells (paths, scales, coordinates, block names) and creates blocks, image definitions,
 * inserts, rectangles, lines or texts in _vdDoc. The shared field _currentBlock decides where new
 * figures go: into that block when set, otherwise into the layout. _stZipFilePath selects the
 * source of .vdml and image files: loose folders when null, otherwise entries extracted from the
 * archive with _passCode into temporary files that are deleted after use. Several commands write
 * measured sizes or bounding boxes back into their output cells. Initialize clears and prepares
 * the document before commands run, and End regenerates and zooms once they are done.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using VectorDraw.Professional;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Geometry;
using FarPointHelper;
using DataShared;

namespace VDrawHelper
{
    public partial class VDraw
    {
        #region Private Methods

        /// <summary>
        /// Cell layout: 0 block path, 1 X scale, 2 Y scale, 3 insert X, 4 insert Y, then output
        /// cells. With isFile there are 9 cells and the insert's bounding box goes to cells 5–8;
        /// otherwise there are 7 cells and the block's unscaled height and width go to cells 5 and
        /// 6.
        /// </summary>
        private void InsertBlock_VDML(List<Cell> cells, bool isFile, string language = null)
        {
            // Saved because EndBlock below sets _currentBlock to null; it is restored before the
            // insert is added, so the insert lands in whatever block was current on entry.
            vdBlock orgBlock = _currentBlock;
            try
            {
                // A cell list of the wrong length ends the command silently, with nothing drawn
                // and no cell changed.
                int cellCount = isFile ? 9 : 7;
                if (cells.Count != cellCount)
                {
                    return;
                }

                //Check values of cells
                for (int i = 0; i < 5; i++)
                {
                    // Only the five input cells must hold values; the output cells may be empty
                    // because they are cleared and rewritten.
                    if (cells[i].Value == null)
                    {
                        return;
                    }
                }

                string stInsertPath = cells[0].Value.ToString().Trim();
                // The block name is the last path segment, e.g. "parts/valve" gives "valve", and
                // with language "en" it becomes "valve_en", so each language gets its own block.
                string stInsertName = Path.GetFileName(stInsertPath);

                if (language != null && language != "")
                {
                    stInsertName += "_" + language;
                }

                // A block already in the document is reused by name, so a file is read only the
                // first time a name is used.
                vdBlock block = _vdDoc.Blocks.FindName(stInsertName);

                if (block == null)
                {
                    if (_stZipFilePath == null)
                    {
                        // The path is relative to _vdmlFolderEx, with the extension appended, e.g.
                        // "parts/valve" becomes _vdmlFolderEx + "/parts/valve.vdml".
                        string vdml = _vdmlFolderEx + "/" + stInsertPath + ".vdml";

                        // When no such file exists, block stays null and the command ends without
                        // touching the output cells.
                        if (File.Exists(vdml))
                        {
                            block = CreateBlockFromFile(vdml, stInsertName);
                        }
                    }
                    else
                    {
                        // Inside the archive the entry is looked up under _vdmlFolder, joined with
                        // Path.Combine instead of "/".
                        string stBlockPathInDB = Path.Combine(_vdmlFolder, stInsertPath + ".vdml");

                        if (Helper.ZipHelper.FileExist(stBlockPathInDB, _stZipFilePath) != null)
                        {
                            // The entry is extracted to a temporary path with _passCode; that file
                            // is deleted right after the block is built from it.
                            string tempVdmlPath = Helper.ZipHelper.ExtractFile(_stZipFilePath, stBlockPathInDB, _passCode, null);

                            block = CreateBlockFromFile(tempVdmlPath, stInsertName);

                            if (File.Exists(tempVdmlPath))
                            {
                                File.Delete(tempVdmlPath);
                            }
                        }
                    }
                }

                if (block != null)
                {
                    // Clears _currentBlock so nothing further is routed into a block until it is
                    // restored from orgBlock below.
                    EndBlock();

                    string xScale = cells[1].Value.ToString().Trim();
                    string yScale = cells[2].Value.ToString().Trim();
                    string insertX = cells[3].Value.ToString().Trim();
                    string insertY = cells[4].Value.ToString().Trim();

                    double dInsertX, dInsertY, dXScale, dYScale;
                    // TryParse sets its output to 0 on failure, so an empty or non-numeric scale
                    // or coordinate gives 0.
                    double.TryParse(insertX, out dInsertX);
                    double.TryParse(insertY, out dInsertY);
                    double.TryParse(xScale, out dXScale);
                    double.TryParse(yScale, out dYScale);

                    // Measured on the block's own entities, before any insert scale, so the sizes
                    // are in block units.
                    Box box = block.Entities.GetBoundingBox(true, true);
                    double width = box.Width;
                    double height = box.Height;

                    //Store height and width
                    if (isFile)
                    {
                        // All output cells are cleared first, so stale values are gone even if a
                        // later step throws.
                        SheetViewHelper.ClearValue(cells[5]);
                        SheetViewHelper.ClearValue(cells[6]);

                        SheetViewHelper.ClearValue(cells[7]);
                        SheetViewHelper.ClearValue(cells[8]);
                    }
                    else
                    {
                        SheetViewHelper.ClearValue(cells[5]);
                        SheetViewHelper.ClearValue(cells[6]);
                    }

                    if (!isFile)
                    {
                        // Only the non-file form reports the block size: height into cell 5, width
                        // into cell 6.
                        cells[5].Value = height;
                        cells[6].Value = width;
                    }

                    vdInsert vdInsert = new vdInsert();
                    vdInsert.SetUnRegisterDocument(_vdDoc);
                    vdInsert.setDocumentDefaults();

                    // The block is fetched again from the document's collection by name; position,
                    // scale and row tag are set only when it is found.
                    vdInsert.Block = _vdDoc.Blocks.FindName(stInsertName);

                    if (vdInsert.Block != null)
                    {
                        vdInsert.InsertionPoint = new gPoint(dInsertX, dInsertY);
                        vdInsert.Xscale = dXScale;
                        vdInsert.Yscale = dYScale;
                        // Rotation is fixed at zero, so inserts are never rotated by this command.
                        vdInsert.Rotation = 0; // angle in rad.

                        // Tags the insert with the 0-based index of the command row.
                        updateRowTag(vdInsert, cells[0].Row.Index);

                        vdInsert.Update();
                    }

                    // Restores the block that was current on entry, undoing the EndBlock call
                    // above.
                    _currentBlock = orgBlock;

                    // Added this to be able to group inserts
                    if (_currentBlock != null)
                    { // we are importing to a block
                        _currentBlock.Entities.AddItem(vdInsert);
                    }
                    else
                    { // we are importing to drawing area
                        _vdDoc.ActiveLayOut.Entities.AddItem(vdInsert);
                    }

                    //Store bounding box
                    if (isFile)
                    {
                        // The box is read from the insert after it is added, so it reflects the
                        // insertion point and scales; cells receive Left, Right, Top, Bottom in
                        // that order.
                        cells[5].Value = vdInsert.BoundingBox.Left;
                        cells[6].Value = vdInsert.BoundingBox.Right;
                        cells[7].Value = vdInsert.BoundingBox.Top;
                        cells[8].Value = vdInsert.BoundingBox.Bottom;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the command and is handed to the error logger; output cells
                // cleared before the failure remain empty.
                Utilities.Diagnostic.ErrorLogger logger = new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Cell layout: 0 command cell, 1 first row, 2 last row (both 1-based), 3 block name, 4 X
        /// scale, 5 Y scale, 6 insert X, 7 insert Y. A new block becomes current while the commands
        /// in rows first..last of the same column run, so figures they add through _currentBlock go
        /// into it; then one insert of that block is placed.
        /// </summary>
        private void CreateBlockObj(List<Cell> cells)
        {
            if (cells.Count != 8)
            {
                return;
            }

            // Saved because creating the block replaces _currentBlock; restoring it lets this
            // command sit inside an outer block.
            vdBlock orgBlock = _currentBlock;
            Cell commandCell = cells[0];
            // An empty name gives null, and then nothing happens at all.
            vdBlock block = CreateBlock(cells[3]);
            if (block != null)
            {
                string stStartRow = cells[1].Value.ToString().Trim();
                string stEndRow = cells[2].Value.ToString().Trim();

                int startRow, endRow;
                // When either row number is not an integer, the else branch still ends the block,
                // which stays in the document empty, with no insert placed.
                if (int.TryParse(stStartRow, out startRow) && int.TryParse(stEndRow, out endRow))
                {
                    // Converts 1-based rows to 0-based indices: first 3 and last 5 run indices 2,
                    // 3 and 4, i.e. rows 3 to 5 inclusive.
                    for (int row = startRow - 1; row < endRow; row++)
                    {
                        Cell cell = _svDrawing.Cells[row, commandCell.Column.Index];
                        this.RunCommand(cell, _svDrawing);
                    }

                    // The new block is closed before the insert is created, so the insert is not
                    // added inside its own block.
                    this.EndBlock();
                    _currentBlock = orgBlock;

                    string stInsX, stInsY, stScaleX, stScaleY;

                    stScaleX = cells[4].Value.ToString().Trim();
                    stScaleY = cells[5].Value.ToString().Trim();
                    stInsX = cells[6].Value.ToString().Trim();
                    stInsY = cells[7].Value.ToString().Trim();

                    double dScaleX, dScaleY, dInsX, dInsY;
                    // Unparsable values become 0 through TryParse.
                    double.TryParse(stScaleX, out dScaleX);
                    double.TryParse(stScaleY, out dScaleY);
                    double.TryParse(stInsX, out dInsX);
                    double.TryParse(stInsY, out dInsY);

                    vdInsert vdInsert = new vdInsert();
                    vdInsert.SetUnRegisterDocument(_vdDoc);
                    vdInsert.setDocumentDefaults();

                    vdInsert.Block = block;
                    vdInsert.InsertionPoint = new gPoint(dInsX, dInsY);
                    vdInsert.Xscale = dScaleX;
                    vdInsert.Yscale = dScaleY;
                    vdInsert.Rotation = 0; // angle in rad.
                    // The "Object Row" property holds the 0-based command row index; Boundary_TAG
                    // finds inserts by this value.
                    vdInsert.XProperties.Add("Object Row").PropValue = cells[0].Row.Index;
                    vdInsert.Update();

                    // The insert goes into the restored outer block when there is one, otherwise
                    // into the active layout.
                    if (_currentBlock != null)
                    {
                        _currentBlock.Entities.AddItem(vdInsert);
                    }
                    else
                    { // we are importing to drawing area
                        _vdDoc.ActiveLayOut.Entities.AddItem(vdInsert);
                    }
                }
                else
                {
                    this.EndBlock();
                    _currentBlock = orgBlock;
                }
            }
        }

        /// <summary>
        /// Returns the document's block of that name, used by SetBlock.
        /// </summary>
        private vdBlock getBlock(string stBlockName)
        {
            return _vdDoc.Blocks.FindName(stBlockName);
        }

        /// <summary>
        /// Returns the image definition named after the file name without its extension, e.g.
        /// "logo.png" gives "logo"; an existing definition of that name is reused without reading
        /// any file. Cells 1–3 are read by InsertImage, so the four-cell check matches its layout.
        /// Returns null when an exception occurs.
        /// </summary>
        private vdImageDef CreateImage(List<Cell> cells)
        {
            vdImageDef imageDef = null;
            try
            {
                if (cells.Count != 4)
                {
                    return null;
                }
                string stImageName = cells[0].Value.ToString().Trim();
                string stName = Path.GetFileNameWithoutExtension(stImageName);
                imageDef = _vdDoc.Images.FindName(stName);

                if (imageDef == null)
                {
                    //Load image from package.
                    imageDef = new vdImageDef();

                    imageDef.SetUnRegisterDocument(_vdDoc);
                    imageDef.setDocumentDefaults();

                    if (_stZipFilePath == null)
                    {
                        // A loose file is looked up under _imageFolderEx joined with "/".
                        string filePath = _imageFolderEx + "/" + stImageName;
                        if (File.Exists(filePath))
                        {
                            imageDef.Name = stName;
                            imageDef.Save(filePath);
                            // The definition is added to the document only after its name is set
                            // and the file path passed to Save.
                            _vdDoc.Images.AddItem(imageDef);
                        }
                    }
                    else
                    {
                        // The archive entry is looked up under _imageFolder with Path.Combine.
                        string stImagePathInDB = Path.Combine(_imageFolder, stImageName);

                        if (Helper.ZipHelper.FileExist(stImagePathInDB, _stZipFilePath) != null)
                        {
                            string tempImagePath = Helper.ZipHelper.ExtractFile(
                                _stZipFilePath,
                                stImagePathInDB,
                                _passCode,
                                null);

                            imageDef.Name = stName;
                            imageDef.Save(tempImagePath);
                            _vdDoc.Images.AddItem(imageDef);

                            // The extracted temporary copy is deleted once the definition has been
                            // built from it.
                            if (File.Exists(tempImagePath))
                            {
                                File.Delete(tempImagePath);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.Diagnostic.ErrorLogger logger = new Utilities.Diagnostic.ErrorLogger(ex);
                // On any exception the caller receives null and InsertImage draws nothing.
                imageDef = null;
            }
            return imageDef;

        }

        /// <summary>
        /// Cell layout: 0 image file name, 1 insert X, 2 insert Y, 3 image scale. The image is
        /// placed only when CreateImage returns a definition; empty or non-numeric numbers become
        /// 0.
        /// </summary>
        private void InsertImage(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 4)
                {
                    return;
                }

                vdImageDef imageDef = CreateImage(cells);
                if (imageDef != null)
                {
                    vdImage vdImage = new vdImage();
                    vdImage.SetUnRegisterDocument(_vdDoc);
                    vdImage.setDocumentDefaults();
                    vdImage.ImageDefinition = imageDef;

                    string stInsertPtX = cells[1].Value.ToString().Trim();
                    string stInsertPtY = cells[2].Value.ToString().Trim();
                    string stImageScale = cells[3].Value.ToString().Trim();

                    double dInsertPtX, dInsertPtY, dImageScale;
                    double.TryParse(stInsertPtX, out dInsertPtX);
                    double.TryParse(stInsertPtY, out dInsertPtY);
                    double.TryParse(stImageScale, out dImageScale);

                    vdImage.InsertionPoint = new gPoint(dInsertPtX, dInsertPtY);
                    vdImage.ImageScale = dImageScale;
                    // Tags the image with the 0-based index of the command row.
                    updateRowTag(vdImage, cells[0].Row.Index);
                    vdImage.Update();

                    AddFigure(vdImage);
                }
            }
            catch (Exception ex)
            {
                Utilities.Diagnostic.ErrorLogger logger = new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }

        /// <summary>
        /// For a non-empty name, adds a new block to the document and makes it _currentBlock so
        /// following figures go into it. An empty name returns null and leaves _currentBlock as it
        /// was.
        /// </summary>
        private vdBlock CreateBlockEx(string stBlockName)
        {
            vdBlock block = null;

            if (stBlockName != "")
            {
                block = new vdBlock();
                block.SetUnRegisterDocument(_vdDoc);
                block.setDocumentDefaults();

                block.Name = stBlockName;
                _vdDoc.Blocks.AddItem(block);
                _currentBlock = block;
            }

            return block;
        }

        /// <summary>
        /// Cell layout: 0 the 1-based row of an insert command, 1 an index naming a figure inside
        /// that insert, 2–5 outputs for the figure's bounding box. Finds the insert tagged with
        /// that row, resolves the figure, and writes its box edges into the outputs.
        /// </summary>
        private void Boundary_TAG(List<Cell> cells)
        {
            try
            {
                // The outputs are cleared before any check, so every early return below leaves
                // them empty.
                for (int i = 2; i < cells.Count; i++)
                {
                    SheetViewHelper.ClearValue(cells[i]);
                }

                if (cells.Count != 6)
                {
                    return;
                }

                if (cells[0].Value == null)
                {
                    return;
                }

                string strRow = cells[0].Value.ToString().Trim();
                int rowId;

                if (int.TryParse(strRow, out rowId))
                {

                    // Converts to the 0-based index stored in "Object Row", e.g. "12" becomes 11.
                    rowId--;

                    // Only the entities of the current block, or of the layout when no block is
                    // current, are searched.
                    var ents = getEntities();
                    var vdInsert = getVdInsert(ents, "Object Row", rowId);
                    if (vdInsert == null)
                    {
                        return;
                    }

                    string strIndex = cells[1].Value.ToString().Trim();
                    var fig = getVdFigure(_vdDoc, vdInsert, strIndex);
                    if (fig == null)
                    {
                        return;
                    }

                    Cell xMinCell = cells[2];
                    Cell xMaxCell = cells[3];
                    Cell yMinCell = cells[4];
                    Cell yMaxCell = cells[5];

                    // The figure's box edges go into the four outputs as Left, Right, Top, Bottom.
                    var bb = fig.BoundingBox;

                    xMinCell.Value = bb.Left;
                    xMaxCell.Value = bb.Right;
                    yMinCell.Value = bb.Top;
                    yMaxCell.Value = bb.Bottom;
                }
            }
            catch (Exception ex)
            {
                // Failures are handed to the error logger, with the outputs left cleared.
                Utilities.Diagnostic.ErrorLogger logger = new Utilities.Diagnostic.ErrorLogger(ex);
            }

        }

        /// <summary>
        /// Figures are looked up in the current block when one is set, otherwise in _vdLayout.
        /// </summary>
        private vdEntities getEntities()
        {
            if (_currentBlock == null)
            {
                return _vdLayout.Entities;
            }
            return _currentBlock.Entities;
        }

        /// <summary>
        /// insertPt is the lower-left corner. When all four border insets equal 1 a single
        /// rectangle is drawn; otherwise each side whose inset is 1 becomes a line and other sides
        /// are skipped, e.g. insertPt (0,0), width 10, height 5 with only the bottom set draws
        /// (0,0)–(10,0).
        /// </summary>
        private void drawRec(Cell cell, gPoint insertPt, double width, double height)
        {
            bool isRec = true;
            if (cell.Border.Inset.Bottom != 1 ||
                cell.Border.Inset.Top != 1 ||
                cell.Border.Inset.Left != 1 ||
                cell.Border.Inset.Right != 1)
            {
                isRec = false;
            }

            if (isRec)
            {
                vdRect rect = new vdRect();
                rect.SetUnRegisterDocument(_vdDoc);
                rect.setDocumentDefaults();
                rect.InsertionPoint = insertPt;
                rect.Width = width;
                rect.Height = height;
                AddFigure(rect);
            }
            else
            {
                if (cell.Border.Inset.Bottom == 1)
                {
                    gPoints pts = new gPoints();
                    gPoint lowerStart = new gPoint(insertPt.x, insertPt.y);
                    gPoint lowerEnd = new gPoint(insertPt.x + width, insertPt.y);
                    pts.Add(lowerStart);
                    pts.Add(lowerEnd);
                    addLine(pts);
                }
                if (cell.Border.Inset.Top == 1)
                {
                    gPoints pts = new gPoints();
                    gPoint upperStart = new gPoint(insertPt.x, insertPt.y + height);
                    gPoint upperEnd = new gPoint(insertPt.x + width, insertPt.y + height);
                    pts.Add(upperStart);
                    pts.Add(upperEnd);
                    addLine(pts);
                }
                if (cell.Border.Inset.Left == 1)
                {
                    gPoints pts = new gPoints();
                    gPoint leftStart = new gPoint(insertPt.x, insertPt.y);
                    gPoint leftEnd = new gPoint(insertPt.x, insertPt.y + height);
                    pts.Add(leftStart);
                    pts.Add(leftEnd);
                    addLine(pts);
                }
                if (cell.Border.Inset.Right == 1)
                {
                    gPoints pts = new gPoints();
                    gPoint rightStart = new gPoint(insertPt.x + width, insertPt.y);
                    gPoint rightEnd = new gPoint(insertPt.x + width, insertPt.y + height);
                    pts.Add(rightStart);
                    pts.Add(rightEnd);
                    addLine(pts);
                }
            }
        }

        /// <summary>
        /// Only the first two points are used as the line's ends.
        /// </summary>
        private void addLine(gPoints gs)
        {
            vdLine line = new vdLine(gs[0], gs[1]);
            line.SetUnRegisterDocument(_vdDoc);
            line.setDocumentDefaults();
            AddFigure(line);
        }

        /// <summary>
        /// insertPt is the cell's lower-left corner. Centered cells anchor at the middle of the
        /// width; all other alignments are left-justified with a margin of half the text height.
        /// The anchor is then raised by half the row height (2.5 × textHeight), e.g. insertPt
        /// (0,0), width 20, textHeight 2 gives (10, 2.5) centered or (1, 2.5) otherwise.
        /// </summary>
        private void drawText(Cell cell, gPoint insertPt, double width, double textHeight)
        {
            string stDrawText = "";
            // A null or empty value draws nothing.
            if (cell.Value != null && cell.Value.ToString() != "")
            {
                stDrawText = cell.Value.ToString();
            }

            if (stDrawText == "")
            {
                return;
            }

            vdText text = new vdText();
            text.SetUnRegisterDocument(_vdDoc);
            text.setDocumentDefaults();
            text.TextString = stDrawText;
            text.Height = textHeight;
            // The 0.8 width factor must match getTextWidth so measured widths agree with drawn
            // text.
            text.WidthFactor = 0.8;

            //Insert text position 
            if (cell.HorizontalAlignment == CellHorizontalAlignment.Center)
            {
                text.InsertionPoint = new gPoint(insertPt.x + 0.5 * width, insertPt.y);
                text.HorJustify = VdConstHorJust.vdTextHorMid;
            }
            else
            {
                text.InsertionPoint = new gPoint(insertPt.x + 0.5 * textHeight, insertPt.y);
                text.HorJustify = VdConstHorJust.vdTextHorLeft;
            }

            double cellHeight = 2.5 * textHeight;
            text.InsertionPoint = new gPoint(text.InsertionPoint.x, text.InsertionPoint.y + 0.5 * cellHeight);

            //Use vertical mid justification
            text.VerJustify = VdConstVerJust.vdTextVerMid;
            text.Update();

            AddFigure(text);
        }

        /// <summary>
        /// Returns the widest text among cells of column colIdx in rows rowStart..rowEnd whose
        /// ColumnSpan equals colSpan; empty cells count as 0. When no cell matches, double.MinValue
        /// is returned.
        /// </summary>
        private double getTextWidth(SheetView sv, double textHeight, int rowStart, int rowEnd, int colIdx, int colSpan)
        {
            double maxWidth = double.MinValue;

            for (int row = rowStart; row <= rowEnd; row++)
            {
                Cell cell = sv.Cells[row, colIdx];
                if (cell.ColumnSpan != colSpan)
                {
                    continue;
                }

                double width = getTextWidth(cell, textHeight);

                // The comparison goes through Helper.epsilon with a tolerance, so nearly equal
                // widths do not replace the current maximum.
                if (Helper.epsilon.Greater(width, maxWidth))
                {
                    maxWidth = width;
                }
            }

            return maxWidth;
        }

        /// <summary>
        /// Measures text by building a vdText with the same height and 0.8 width factor as drawText
        /// and reading its bounding box width; the text is never added to the drawing. Empty or
        /// null values measure 0.
        /// </summary>
        private double getTextWidth(Cell cell, double textHeight)
        {
            string stDrawText = "";
            if (cell.Value != null && cell.Value.ToString() != "")
            {
                stDrawText = cell.Value.ToString();
            }

            if (stDrawText == "")
            {
                return 0;
            }

            vdText text = new vdText();
            text.SetUnRegisterDocument(_vdDoc);
            text.setDocumentDefaults();
            text.TextString = stDrawText;
            text.Height = textHeight;
            text.WidthFactor = 0.8;
            return text.BoundingBox.Width;
        }

        /// <summary>
        /// Draws rows rowStart..rowEnd downward from topLeft, each 2.5 × textHeight tall. widthList
        /// holds one width per column starting at colStart; a spanned cell sums the widths it
        /// covers and the covered columns are skipped, e.g. widths [4, 6, 3] with a 2-column span
        /// at colStart give cells of width 10 and 3.
        /// </summary>
        private void drawOutlineSpecTable(SheetView sv, gPoint topLeft, List<double> widthList, double textHeight,
            int rowStart, int colStart, int rowEnd, int colEnd)
        {
            double yloc = topLeft.y;
            for (int row = rowStart; row <= rowEnd; row++)
            {
                double xloc = topLeft.x;
                int widthIdx = 0;
                for (int col = colStart; col <= colEnd; col++)
                {
                    Cell cell = sv.Cells[row, col];
                    double cellWidth = 0;

                    //Calculate cell width
                    for (int i = 0; i < cell.ColumnSpan; i++)
                    {
                        // widthIdx counts columns consumed in this row, so widthList needs at
                        // least as many entries as the columns the row covers.
                        cellWidth += widthList[widthIdx];
                        widthIdx++;
                    }

                    gPoint cellTopLeft = new gPoint(xloc, yloc);

                    //Draw cell
                    drawOutlineSpecCell(cell, cellTopLeft, cellWidth, textHeight);

                    //Move to next cell
                    xloc += cellWidth;
                    if (cell.ColumnSpan > 1)
                    {
                        // Jumps past columns covered by the span; the loop's own increment then
                        // moves to the next visible cell.
                        col += (cell.ColumnSpan - 1);
                    }
                }

                // Rows move down, so y decreases by one row height per row.
                yloc -= 2.5 * textHeight;
            }
        }

        private void drawOutlineSpecCell(Cell cell, gPoint topLeft, double width, double textHeight)
        {
            //draw rectangle
            double cellHeight = 2.5 * textHeight;
            // Converts the top-left corner to the lower-left corner that drawRec and drawText
            // expect.
            gPoint recInsertPt = new gPoint(topLeft.x, topLeft.y - cellHeight);

            drawRec(cell, recInsertPt, width, cellHeight);
            drawText(cell, recInsertPt, width, textHeight);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The passcode is used when extracting .vdml and image entries from the archive.
        /// </summary>
        public void SetPasscode(string passcode)
        {
            _passCode = passcode;
        }

        /// <summary>
        /// Clears the document and applies text and arrow sizes. When a settings sheet and values
        /// are given, the cells between the draw_start_info and draw_end_info tags are cleared and
        /// refilled from the dictionary by matching tag key; keys without a tagged cell are
        /// ignored. Then the checked rows between draw_start_layer and draw_end_layer (both
        /// exclusive) each run the command found two columns right of the start tag.
        /// </summary>
        public void Initialize(
            double TextSize,
            double ArrowSize,
            SheetView svDrawSetting,
            Dictionary<string, string> drawingInfoDic)
        {
            ClearAll(_vdDoc);
            InitializeSetting(_vdDoc, TextSize, ArrowSize);

            if (svDrawSetting != null &&
                drawingInfoDic != null)
            {
                List<string> findTagList = new List<string>()
                {
                    "draw_start_info",
                    "draw_end_info",
                    "draw_start_layer",
                    "draw_end_layer"
                };

                Dictionary<string, Point> tagPtDic = SheetViewHelper.FindCellTagPoint(svDrawSetting, findTagList);

                // Points hold the row in X and the column in Y, as their use as Cells[point.X,
                // point.Y] shows.
                Point startInfo = tagPtDic["draw_start_info"];
                Point endInfo = tagPtDic["draw_end_info"];
                Dictionary<string, Point> cellTagDic = SheetViewHelper.FindTagDic(
                    svDrawSetting, startInfo.X + 1, endInfo.X, 0, -1);

                SheetViewHelper.ClearValue(svDrawSetting, cellTagDic.Values.ToList());

                foreach (string stKey in drawingInfoDic.Keys)
                {
                    if (cellTagDic.ContainsKey(stKey))
                    {
                        Point point = cellTagDic[stKey];
                        SheetViewHelper.ValueAssignment(
                            svDrawSetting.Cells[point.X, point.Y],
                            drawingInfoDic[stKey]);
                    }
                }

                Point ptStartLayer = tagPtDic["draw_start_layer"];
                Point ptEndLayer = tagPtDic["draw_end_layer"];

                List<int> checkedRows = SheetViewHelper.GetCheckBoxValues(svDrawSetting, ptStartLayer.X + 1, ptEndLayer.X - 1);

                for (int i = 0; i < checkedRows.Count; i++)
                {
                    int row = checkedRows[i];
                    Cell cell = svDrawSetting.Cells[row, ptStartLayer.Y + 2];
                    RunCommand(cell, svDrawSetting);
                }
            }
        }

        public void SetLanguage(string language)
        {
            _language = language;
        }

        public void SetSheetView(SheetView svDrawing)
        {
            _svDrawing = svDrawing;
        }

        /// <summary>
        /// A non-null path switches block and image loading from the loose folders to archive
        /// extraction.
        /// </summary>
        public void SetDatabaseFilePath(string stDatabaseFilePath)
        {
            _stZipFilePath = stDatabaseFilePath;
        }

        /// <summary>
        /// Regenerates everything, zooms to extents, then scales the view by 0.9 to leave a margin
        /// around the drawing, and turns automatic grips off.
        /// </summary>
        public void End()
        {
            _vdDoc.CommandAction.RegenAll();
            _vdDoc.ActiveLayOut.ZoomExtents();
            _vdDoc.CommandAction.Zoom("S", 0.9, 0);

            if (_vdDoc.EnableAutoGripOn)
            {
                _vdDoc.EnableAutoGripOn = false;
            }
        }

        /// <summary>
        /// Makes a new block current via CreateBlockEx; a null cell or an empty trimmed name
        /// returns null without changing _currentBlock.
        /// </summary>
        public vdBlock CreateBlock(Cell cellBlockName)
        {
            vdBlock block = null;
            if (cellBlockName != null)
            {
                string blockName = cellBlockName.Value.ToString().Trim();
                block = CreateBlockEx(blockName);
            }
            return block;
        }

        /// <summary>
        /// Makes an existing block current by name. An empty name leaves _currentBlock unchanged;
        /// if the lookup yields null, _currentBlock becomes null as well.
        /// </summary>
        public vdBlock SetBlock(Cell cellBlockName)
        {
            vdBlock block = null;
            if (cellBlockName != null)
            {
                string blockName = cellBlockName.Value.ToString().Trim();
                if (blockName != "")
                {
                    block = getBlock(blockName);
                    _currentBlock = block;
                }
            }
            return block;
        }

        /// <summary>
        /// Afterwards getEntities and the insert commands target the layout instead of a block.
        /// </summary>
        public void EndBlock()
        {
            _currentBlock = null;
        }

        /// <summary>
        /// Cell layout: 0 block name, 1 insert X, 2 insert Y. Only a block already in the document
        /// is inserted; an unknown name does nothing. No scale or rotation is set, and the insert
        /// is tagged with the 0-based command row under "Object Row" so Boundary_TAG can find it.
        /// </summary>
        public void InsertBlock(List<Cell> cells)
        {
            try
            {
                if (cells.Count != 3)
                {
                    return;
                }
                string stBlockName = cells[0].Value.ToString().Trim();
                vdBlock insBlock = _vdDoc.Blocks.FindName(stBlockName);
                if (insBlock != null)
                {
                    string insPtX = cells[1].Value.ToString().Trim();
                    string insPtY = cells[2].Value.ToString().Trim();
                    double dX, dY;
                    double.TryParse(insPtX, out dX);
                    // Unparsable coordinates become 0.
                    double.TryParse(insPtY, out dY);
                    gPoint pt = new gPoint(dX, dY);
                    vdInsert vdInsert = new vdInsert();

                    vdInsert.SetUnRegisterDocument(_vdDoc);
                    vdInsert.setDocumentDefaults();

                    vdInsert.Block = insBlock;
                    vdInsert.InsertionPoint = pt;
                    vdInsert.XProperties.Add("Object Row").PropValue = cells[0].Row.Index;
                    vdInsert.Update();
                    AddFigure(vdInsert);
                }
            }
            catch (Exception ex)
            {
                Utilities.Diagnostic.ErrorLogger logger = new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }
        #endregion
    }
}
