/*
 * Turns rows of spreadsheet cells into VectorDraw drawing content: layers, text styles and
 * dimension styles, choices of the active style, and figures such as lines, arcs, circles,
 * rectangles, polylines and oblongs. Each row handler takes a list of FarPoint cells of a fixed
 * length, returns early when the count differs, reads values with Trim and TryParse, and passes
 * any exception to ErrorLogger, so a bad row ends quietly. A table entry is created only when no
 * entry of that name exists: it is attached to _vdDoc, given document defaults, updated and then
 * added to its collection. Figures are built the same way and handed, with four style cells, to
 * assignFigure or, for the oblong, to convertToPLine. When a cell's back colour is empty, the
 * colour becomes ByBlock while _currentBlock is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VDrawHelper
{
    public partial class VDraw
    {
        /// <summary>
        /// The drawing document that every row handler reads from and adds to; the constructor
        /// takes it from the VDComp.
        /// </summary>
        VectorDraw.Professional.vdObjects.vdDocument _vdDoc = null;
        /// <summary>
        /// The layout that was active when this helper was created; it is captured once in the
        /// constructor and is not refreshed later.
        /// </summary>
        VectorDraw.Professional.vdPrimaries.vdLayout _vdLayout = null;
        FarPoint.Win.Spread.SheetView _svDrawing = null;
        string _stZipFilePath = null;
        /// <summary>
        /// When this is non-null, an empty cell colour becomes ByBlock in assignColor,
        /// updateTextColor and assignDimColor; otherwise those methods fall back to a non-block
        /// colour.
        /// </summary>
        VectorDraw.Professional.vdPrimaries.vdBlock _currentBlock = null;
        string _passCode = null;
        string _language = null;
        private string _imageFolder = "Image";
        private string _vdmlFolder = "VDML";
        private string _vdmlFolderEx = "assets/VDML";
        private string _imageFolderEx = "assets/Image";
        #region Constructor
        /// <summary>
        /// Binds to the component's document and active layout, then sets the document's font
        /// support folder and loads the acltiso.lin linetype file. Each of these resources is
        /// applied only when it actually exists on disk, so a missing folder or file leaves the
        /// document's defaults in place.
        /// </summary>
        public VDraw(VDComp vdComp)
        {
            _vdDoc = vdComp.vdDoc;
            _vdLayout = _vdDoc.ActiveLayOut;
            // This takes the name of the folder that contains the startup folder, not the name of
            // the startup folder itself. For example, with a startup folder of ...\dlls\x64, the
            // value is "dlls".
            string executablePath = System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.StartupPath));
            string fontPath = null, lineTypePath = null;
            // When the parent folder is not named "dlls", the resources are looked for in a dlls
            // subfolder below the startup folder. When it is named "dlls", they are looked for
            // directly under the startup folder.
            if (executablePath != "dlls")
            {
                fontPath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "dlls");
                fontPath = System.IO.Path.Combine(fontPath, "Fonts");

                lineTypePath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "dlls");
                lineTypePath = System.IO.Path.Combine(lineTypePath, "Data");
                lineTypePath = System.IO.Path.Combine(lineTypePath, "acltiso.lin");
            }
            else
            {
                fontPath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Fonts");

                lineTypePath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Data");
                lineTypePath = System.IO.Path.Combine(lineTypePath, "acltiso.lin");
            }
            // The font folder is set as the document's SupportPath only when the folder exists, so
            // a missing folder keeps the previous support path.
            if (!string.IsNullOrEmpty(fontPath) && System.IO.Directory.Exists(fontPath))
            {
                _vdDoc.SupportPath = fontPath;
            }
            if (!string.IsNullOrEmpty(lineTypePath) && System.IO.File.Exists(lineTypePath))
            {
                _vdDoc.LineTypes.Load(lineTypePath, true);
            }
        }
        #endregion
        #region Default Setting
        /// <summary>
        /// Expects exactly three cells: the layer name, a line style number and a cell whose
        /// BackColor is the pen colour. A blank name, or a name already present in Layers, adds
        /// nothing. A null Value in the name cell or the style cell throws inside the try block and
        /// is logged.
        /// </summary>
        private void CreateLayer(List<FarPoint.Win.Spread.Cell> cells)
        {
            try
            {
                if (cells.Count != 3)
                {
                    return;
                }
                string layerName = cells[0].Value.ToString().Trim();
                if (layerName != "")
                {
                    VectorDraw.Professional.vdPrimaries.vdLayer vdLayer = _vdDoc.Layers.FindName(layerName);
                    if (vdLayer == null)
                    {
                        string lineStyle = cells[1].Value.ToString().Trim();
                        System.Drawing.Color lineColor = cells[2].BackColor;

                        #region line style
                        // A style that cannot be parsed, such as "dash" or an empty string, falls
                        // back to 1. TryParse sets its out value to 0 on failure, so the value has
                        // to be reset to 1 explicitly.
                        int intLineStyle = 1;
                        if (!int.TryParse(lineStyle, out intLineStyle))
                        {
                            intLineStyle = 1;
                        }
                        #endregion
                        vdLayer = new VectorDraw.Professional.vdPrimaries.vdLayer();
                        // The layer is attached to _vdDoc before setDocumentDefaults, then the
                        // line type and colour are applied, and Update runs before AddItem. All
                        // table entries and figures in this file follow this same order.
                        vdLayer.SetUnRegisterDocument(_vdDoc);
                        vdLayer.setDocumentDefaults();
                        vdLayer.Name = layerName;

                        update_vdLayer(vdLayer, intLineStyle, lineColor);

                        vdLayer.Update();
                        _vdDoc.Layers.AddItem(vdLayer);
                    }
                }
            }
            catch (Exception ex)
            {
                new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }
        /// <summary>
        /// Applies the line type first and then the colour. Neither step reads what the other one
        /// sets, so the two calls are independent of each other.
        /// </summary>
        private void update_vdLayer(VectorDraw.Professional.vdPrimaries.vdLayer vdLayer, int lineStyle, System.Drawing.Color lineColor)
        {
            #region line style
            assignLineType(vdLayer, lineStyle);
            #endregion

            #region line color
            assignColor(vdLayer, lineColor);
            #endregion
        }
        /// <summary>
        /// If getLineType returns null for the given number, the layer keeps the line type it
        /// received from setDocumentDefaults.
        /// </summary>
        private void assignLineType(VectorDraw.Professional.vdPrimaries.vdLayer vdLayer, int lineStyle)
        {
            VectorDraw.Professional.vdPrimaries.vdLineType vdLineType = getLineType(lineStyle);
            if (vdLineType != null)
            {
                vdLayer.LineType = vdLineType;
            }
        }
        /// <summary>
        /// An empty Color, as returned for a cell that has no back colour set, is not converted.
        /// Instead the ByBlock flag is set from whether a block is currently being built. Any other
        /// colour is copied into PenColor through FromSystemColor.
        /// </summary>
        private void assignColor(VectorDraw.Professional.vdPrimaries.vdLayer vdLayer, System.Drawing.Color Color)
        {
            if (Color.IsEmpty)
            {
                if (_currentBlock != null)
                {
                    vdLayer.PenColor.ByBlock = true;
                }
                else
                {
                    vdLayer.PenColor.ByBlock = false;
                }
            }
            else
            {
                vdLayer.PenColor.FromSystemColor(Color);
            }
        }
        /// <summary>
        /// Expects four cells: the style name, the text height, the font file name and the width
        /// factor. A name that is blank or already in TextStyles adds nothing. A null Value in any
        /// of the four cells throws inside the try block and is logged.
        /// </summary>
        private void CreateTextStyle(List<FarPoint.Win.Spread.Cell> cells)
        {
            try
            {
                if (cells.Count != 4)
                {
                    return;
                }
                string textName = cells[0].Value.ToString().Trim();
                if (textName != "")
                {
                    VectorDraw.Professional.vdPrimaries.vdTextstyle vdTextStyle = _vdDoc.TextStyles.FindName(textName);
                    if (vdTextStyle == null)
                    {
                        vdTextStyle = new VectorDraw.Professional.vdPrimaries.vdTextstyle();
                        vdTextStyle.SetUnRegisterDocument(_vdDoc);
                        vdTextStyle.setDocumentDefaults();

                        string textHeight = cells[1].Value.ToString().Trim();
                        string fontFile = cells[2].Value.ToString().Trim();
                        string widthFactor = cells[3].Value.ToString().Trim();

                        #region convert textHeight
                        // When parsing fails, TryParse leaves 0.0. An unreadable height such as
                        // "abc" therefore sets Height to 0, and likewise for the width factor
                        // below.
                        double textHeight_ = 0.0;
                        double.TryParse(textHeight, out textHeight_);
                        #endregion
                        #region convert widthFactor
                        double widthFactor_ = 0.0;
                        double.TryParse(widthFactor, out widthFactor_);
                        #endregion

                        vdTextStyle.Name = textName;
                        vdTextStyle.Height = textHeight_;
                        // The font file text is stored exactly as typed after trimming. It is not
                        // checked against the support path here.
                        vdTextStyle.FontFile = fontFile;
                        vdTextStyle.WidthFactor = widthFactor_;

                        vdTextStyle.Update();
                        _vdDoc.TextStyles.AddItem(vdTextStyle);
                    }
                }
            }
            catch (Exception ex)
            {
                new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }
        /// <summary>
        /// Expects five cells: the style name, the name of an existing text style, a
        /// comma-separated list of settings, a text colour cell and a dimension-line colour cell.
        /// The new style is added only when the named text style is already present in TextStyles,
        /// so text-style rows must be handled before this one. A blank name, or one already in
        /// DimStyles, adds nothing.
        /// </summary>
        private void CreateDimStyle(List<FarPoint.Win.Spread.Cell> cells)
        {
            try
            {
                if (cells.Count != 5)
                {
                    return;
                }
                string dimName = cells[0].Value.ToString().Trim();
                if (dimName != "")
                {
                    VectorDraw.Professional.vdPrimaries.vdDimstyle dim = _vdDoc.DimStyles.FindName(dimName);
                    if (dim == null)
                    {
                        dim = new VectorDraw.Professional.vdPrimaries.vdDimstyle();
                        dim.SetUnRegisterDocument(_vdDoc);
                        dim.setDocumentDefaults();

                        dim.Name = dimName;

                        string textStyle = cells[1].Value.ToString().Trim();
                        // Only the existence of the text style is checked here; the vdTextstyle
                        // that is found is not assigned to the dimension style in this method.
                        if (_vdDoc.TextStyles.FindName(textStyle) != null)
                        {
                            // Each position in the list maps to one setting: 0 precision, 1 text
                            // height, 2 arrow size, 3 text distance, 4 and 5 the extension-line
                            // distances, 6 vertical justification, 7 horizontal rotation, 8 text
                            // movement, 9 hide extension lines, 10 post string. For example, "2,
                            // 3.5, A, 1, 0.5, 0.5, 1, 0, 2, 1, mm" gives precision 2, a height of
                            // 3.5, the default arrow size, Above, Horizontal,
                            // Nearestextlinewitholeader, hidden extension lines and the suffix
                            // "mm".
                            List<string> values = cells[2].Value.ToString().Trim().Split(',').ToList();
                            for (int i = 0; i < values.Count; i++)
                            {
                                string value = values[i];
                                // Every element except the one at index 13 is trimmed. That index,
                                // like any index above 10, reaches the default branch and is
                                // skipped.
                                if (i != 13)
                                {
                                    value = value.Trim();
                                }
                                switch (i)
                                {
                                    case 0:
                                        {
                                            // A value that is not a valid short, such as "2.5" or
                                            // "A", triggers continue, which moves straight to the
                                            // next element and leaves DecimalPrecision at its
                                            // document default.
                                            short precision;
                                            if (!short.TryParse(value, out precision))
                                            {
                                                continue;
                                            }
                                            dim.DecimalPrecision = precision;
                                            break;
                                        }
                                    case 1:
                                        {
                                            // The literal "A" in positions 1 to 5 keeps the
                                            // document default for that setting. Any other text
                                            // that cannot be parsed does the same through
                                            // continue.
                                            if (value == "A")
                                            {
                                                continue;
                                            }
                                            double textHeight;
                                            if (!double.TryParse(value, out textHeight))
                                            {
                                                continue;
                                            }
                                            dim.TextHeight = textHeight;
                                            break;
                                        }
                                    case 2:
                                        {
                                            if (value == "A")
                                            {
                                                continue;
                                            }
                                            double arrowSize;
                                            if (!double.TryParse(value, out arrowSize))
                                            {
                                                continue;
                                            }
                                            dim.ArrowSize = arrowSize;
                                            break;
                                        }
                                    case 3:
                                        {
                                            if (value == "A")
                                            {
                                                continue;
                                            }
                                            double textDist;
                                            if (!double.TryParse(value, out textDist))
                                            {
                                                continue;
                                            }
                                            dim.TextDist = textDist;
                                            break;
                                        }
                                    case 4:
                                        {
                                            if (value == "A")
                                            {
                                                continue;
                                            }
                                            double extLineDist1;
                                            if (!double.TryParse(value, out extLineDist1))
                                            {
                                                continue;
                                            }
                                            dim.ExtLineDist1 = extLineDist1;
                                            break;
                                        }
                                    case 5:
                                        {
                                            if (value == "A")
                                            {
                                                continue;
                                            }

                                            double extLineDist2;
                                            if (!double.TryParse(value, out extLineDist2))
                                            {
                                                continue;
                                            }
                                            dim.ExtLineDist2 = extLineDist2;
                                            break;
                                        }
                                    case 6:
                                        {
                                            int verJust;
                                            if (!int.TryParse(value, out verJust))
                                            {
                                                continue;
                                            }

                                            // Only 0 and 1 are mapped here. Any other integer, for
                                            // example 2, parses successfully but leaves
                                            // TextVerJust unchanged.
                                            if (verJust == 0)
                                            {
                                                dim.TextVerJust = VectorDraw.Professional.Constants.VdConstDimTextVerJust.Centered;
                                            }
                                            else if (verJust == 1)
                                            {
                                                dim.TextVerJust = VectorDraw.Professional.Constants.VdConstDimTextVerJust.Above;
                                            }
                                            break;
                                        }
                                    case 7:
                                        {
                                            int horRotation;
                                            if (!int.TryParse(value, out horRotation))
                                            {
                                                continue;
                                            }

                                            // 0 selects Horizontal and 1 selects Aligned. Other
                                            // integers leave the default rotation in place.
                                            if (horRotation == 0)
                                            {
                                                dim.TextHorRotation = VectorDraw.Professional.Constants.VdConstDimTextHorRot.Horizontal;
                                            }
                                            else if (horRotation == 1)
                                            {
                                                dim.TextHorRotation = VectorDraw.Professional.Constants.VdConstDimTextHorRot.Aligned;
                                            }
                                            break;
                                        }
                                    case 8:
                                        {
                                            int textMovement;
                                            if (!int.TryParse(value, out textMovement))
                                            {
                                                continue;
                                            }

                                            // The numbers 0, 1 and 2 select the three
                                            // text-movement modes. Any other number leaves
                                            // TextMovement unchanged.
                                            if (textMovement == 0)
                                            {
                                                dim.TextMovement = VectorDraw.Professional.Constants.VdConstDimTextMovement.Nearbydimensionline;
                                            }
                                            else if (textMovement == 1)
                                            {
                                                dim.TextMovement = VectorDraw.Professional.Constants.VdConstDimTextMovement.Nearestextlinewithoutleader;
                                            }
                                            else if (textMovement == 2)
                                            {
                                                dim.TextMovement = VectorDraw.Professional.Constants.VdConstDimTextMovement.Nearestextlinewitholeader;
                                            }
                                            break;
                                        }
                                    case 9:
                                        {
                                            int hideExtLines;
                                            if (!int.TryParse(value, out hideExtLines))
                                            {
                                                continue;
                                            }

                                            // The value is inverted: 1 hides the extension lines
                                            // and 0 shows them. Any other integer leaves
                                            // ExtLineVisible as it was.
                                            if (hideExtLines == 1)
                                            {
                                                dim.ExtLineVisible = false;
                                            }
                                            else if (hideExtLines == 0)
                                            {
                                                dim.ExtLineVisible = true;
                                            }
                                            break;
                                        }
                                    case 10:
                                        {
                                            // The suffix is used as written after trimming. An
                                            // empty element therefore sets an empty PostString
                                            // instead of keeping the default.
                                            dim.PostString = value;
                                            break;
                                        }
                                    default:
                                        continue;
                                }
                            }

                            // Trailing-zero suppression is applied to every style created here,
                            // whatever the settings list contained.
                            dim.DimZin = VectorDraw.Geometry.LUnits.LZeroSuppression.SuppressTrailingZeros;

                            // The colours come from the cells' BackColor and not from their
                            // values. An empty colour is resolved by updateTextColor and
                            // assignDimColor.
                            System.Drawing.Color textColor = cells[3].BackColor;
                            System.Drawing.Color dimColor = cells[4].BackColor;

                            updateTextColor(dim, textColor);
                            assignDimColor(dim, dimColor);

                            dim.Update();
                            _vdDoc.DimStyles.AddItem(dim);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }
        /// <summary>
        /// With an empty colour, the text becomes ByBlock while a block is being built and ByLayer
        /// otherwise. Any other colour is copied with FromSystemColor.
        /// </summary>
        private void updateTextColor(VectorDraw.Professional.vdPrimaries.vdDimstyle dimStyle, System.Drawing.Color textColor)
        {
            if (textColor.IsEmpty)
            {
                if (_currentBlock != null)
                {
                    dimStyle.TextColor.ByBlock = true;
                }
                else
                {
                    dimStyle.TextColor.ByLayer = true;
                }
            }
            else
            {
                dimStyle.TextColor.FromSystemColor(textColor);
            }
        }
        /// <summary>
        /// Handles an empty colour the same way as assignColor: ByBlock follows _currentBlock, and
        /// outside a block ByBlock is only cleared, without setting ByLayer.
        /// </summary>
        private void assignDimColor(VectorDraw.Professional.vdPrimaries.vdDimstyle dimStyle, System.Drawing.Color Color)
        {
            if (Color.IsEmpty)
            {
                if (_currentBlock != null)
                {
                    dimStyle.DimLineColor.ByBlock = true;
                }
                else
                {
                    dimStyle.DimLineColor.ByBlock = false;
                }
            }
            else
            {
                dimStyle.DimLineColor.FromSystemColor(Color);
            }
        }
        #endregion

        #region set active and setting default
        /// <summary>
        /// Takes a single cell holding a layer name and passes the trimmed name to the two-argument
        /// SetActiveLayer overload. Unlike the text-style and dim-style versions below, a blank
        /// name is passed on as it is rather than filtered out here.
        /// </summary>
        private void SetActiveLayer(List<FarPoint.Win.Spread.Cell> cells)
        {
            try
            {
                if (cells.Count != 1) { return; }
                if (cells[0].Value == null) { return; }
                string layerName = cells[0].Value.ToString().Trim();
                SetActiveLayer(_vdDoc, layerName);
            }
            catch (Exception ex)
            {
                new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }
        /// <summary>
        /// Activates the named text style only when it is found in TextStyles. A blank or unknown
        /// name leaves the current active style as it is.
        /// </summary>
        private void SetActiveTextStyle(List<FarPoint.Win.Spread.Cell> cells)
        {
            try
            {
                if (cells.Count != 1) { return; }
                if (cells[0].Value == null) { return; }
                string textStyleName = cells[0].Value.ToString().Trim();
                if (textStyleName != "")
                {
                    VectorDraw.Professional.vdPrimaries.vdTextstyle vdTextStyle = _vdDoc.TextStyles.FindName(textStyleName);
                    if (vdTextStyle != null)
                    {
                        _vdDoc.SetActiveTextStyle(vdTextStyle);
                    }
                }
            }
            catch (Exception ex)
            {
                new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }
        /// <summary>
        /// Sets ActiveDimStyle only for a name found in DimStyles. A blank or unknown name changes
        /// nothing.
        /// </summary>
        private void SetActiveDimStyle(List<FarPoint.Win.Spread.Cell> cells)
        {
            try
            {
                if (cells.Count != 1) { return; }
                if (cells[0].Value == null) { return; }
                string dimStyleName = cells[0].Value.ToString().Trim();
                if (dimStyleName != "")
                {
                    VectorDraw.Professional.vdPrimaries.vdDimstyle vdDimStyle = _vdDoc.DimStyles.FindName(dimStyleName);
                    if (vdDimStyle != null)
                    {
                        _vdDoc.ActiveDimStyle = vdDimStyle;
                    }
                }
            }
            catch (Exception ex)
            {
                new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }

        /// <summary>
        /// Looks up the layer named by layerName and makes it active only when it exists. If it
        /// does not, the active layer stays as it was.
        /// </summary>
        private void SetDefaultLayer()
        {
            try
            {
                VectorDraw.Professional.vdPrimaries.vdLayer vdLayer = _vdDoc.Layers.FindName(layerName);
                if (vdLayer != null)
                {
                    _vdDoc.SetActiveLayer(vdLayer);
                }
            }
            catch (Exception ex)
            {
                new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }
        /// <summary>
        /// Activates the text style named by textName when it is present; if it is absent, nothing
        /// changes.
        /// </summary>
        private void SetDefaultTextStyle()
        {
            try
            {
                VectorDraw.Professional.vdPrimaries.vdTextstyle vdTextStyle = _vdDoc.TextStyles.FindName(textName);
                if (vdTextStyle != null)
                {
                    _vdDoc.SetActiveTextStyle(vdTextStyle);
                }
            }
            catch (Exception ex)
            {
                new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }
        /// <summary>
        /// Makes the dim style named by dimName active when it is found; if it is not found,
        /// nothing changes.
        /// </summary>
        private void SetDefaultDimStyle()
        {
            try
            {
                VectorDraw.Professional.vdPrimaries.vdDimstyle vdDimStyle = _vdDoc.DimStyles.FindName(dimName);
                if (vdDimStyle != null)
                {
                    _vdDoc.ActiveDimStyle = vdDimStyle;
                }
            }
            catch (Exception ex)
            {
                new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }
        #endregion

        #region figures
        /// <summary>
        /// Expects nine cells: start x, start y, end x, end y, four style cells and a rotation
        /// angle in degrees. The four coordinate cells must hold values; if one of them does not
        /// parse, that coordinate becomes 0. The angle cell may be empty.
        /// </summary>
        private void Draw2DLine(List<FarPoint.Win.Spread.Cell> cells)
        {
            try
            {
                #region verifications
                if (cells.Count != 9)
                {
                    return;
                }
                if (cells[0].Value == null) { return; }
                if (cells[1].Value == null) { return; }
                if (cells[2].Value == null) { return; }
                if (cells[3].Value == null) { return; }
                #endregion

                #region layout
                string startPoint_x = cells[0].Value.ToString().Trim();
                string startPoint_y = cells[1].Value.ToString().Trim();
                string endPoint_x = cells[2].Value.ToString().Trim();
                string endPoint_y = cells[3].Value.ToString().Trim();
                #endregion

                #region convert to values
                #region convert start_x
                double startPoint_x_ = 0;
                double.TryParse(startPoint_x, out startPoint_x_);
                #endregion
                #region convert start_y
                double startPoint_y_ = 0;
                double.TryParse(startPoint_y, out startPoint_y_);
                #endregion
                #region convert end_x
                double endPoint_x_ = 0;
                double.TryParse(endPoint_x, out endPoint_x_);
                #endregion
                #region convert end_y
                double endPoint_y_ = 0;
                double.TryParse(endPoint_y, out endPoint_y_);
                #endregion
                #region convert angle
                double angle_ = 0.0;
                // An empty angle cell, or text that cannot be parsed, leaves the angle at 0.0,
                // which skips the rotation below.
                if (cells[8].Value != null)
                {
                    double angle;
                    if (double.TryParse(cells[8].Value.ToString(), out angle))
                    {
                        angle_ = angle;
                    }
                }
                #endregion
                #endregion

                VectorDraw.Geometry.gPoint pt1 = new VectorDraw.Geometry.gPoint(startPoint_x_, startPoint_y_);
                VectorDraw.Geometry.gPoint pt2 = new VectorDraw.Geometry.gPoint(endPoint_x_, endPoint_y_);
                VectorDraw.Professional.vdFigures.vdLine line = new VectorDraw.Professional.vdFigures.vdLine(pt1, pt2);
                line.SetUnRegisterDocument(_vdDoc);
                line.setDocumentDefaults();
                // The line is rotated only when Helper.epsilon.IsZero rejects the angle. Degrees
                // are converted to radians first, so 90 becomes about 1.5708 before RotateLine is
                // called.
                if (!Helper.epsilon.IsZero(angle_))
                {
                    double angleInRadians = VectorDraw.Geometry.Globals.DegreesToRadians(angle_);
                    GeometryHelper.RotateLine(line, angleInRadians);
                }

                // Cells 4 to 7 are the style cells that assignFigure reads; cell 8 is the angle
                // and is not passed on.
                List<FarPoint.Win.Spread.Cell> cellvalues = new List<FarPoint.Win.Spread.Cell>()
                {
                        cells[4],
                        cells[5],
                        cells[6],
                        cells[7]
                };

                assignFigure(line, cellvalues);
            }
            catch (Exception ex)
            {
                new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }
        /// <summary>
        /// Expects thirteen cells: centre x, centre y, radius, start angle and end angle in
        /// degrees, four style cells, and four output cells. The computed start and end points are
        /// written into the output cells. The first five cells must hold values; any of them that
        /// fails to parse becomes 0.
        /// </summary>
        private void Draw2DArc(List<FarPoint.Win.Spread.Cell> cells)
        {
            try
            {
                #region verifications
                if (cells.Count != 13)
                {
                    return;
                }
                if (cells[0].Value == null) { return; }
                if (cells[1].Value == null) { return; }
                if (cells[2].Value == null) { return; }
                if (cells[3].Value == null) { return; }
                if (cells[4].Value == null) { return; }
                #endregion

                #region layout
                string center_x = cells[0].Value.ToString().Trim();
                string center_y = cells[1].Value.ToString().Trim();
                string radius = cells[2].Value.ToString().Trim();
                string startAngle = cells[3].Value.ToString().Trim();
                string endAngle = cells[4].Value.ToString().Trim();
                #endregion

                #region convert to values
                #region convert center_x
                double center_x_ = 0;
                double.TryParse(center_x, out center_x_);
                #endregion
                #region convert center_y
                double center_y_ = 0;
                double.TryParse(center_y, out center_y_);
                #endregion
                #region convert radius
                double radius_ = 0;
                double.TryParse(radius, out radius_);
                #endregion
                #region convert startAngle
                double startAngle_ = 0;
                double.TryParse(startAngle, out startAngle_);
                #endregion
                #region convert endAngle
                double endAngle_ = 0;
                double.TryParse(endAngle, out endAngle_);
                #endregion
                #endregion

                VectorDraw.Geometry.gPoint vdPoint = new VectorDraw.Geometry.gPoint(center_x_, center_y_);
                VectorDraw.Professional.vdFigures.vdArc arc = new VectorDraw.Professional.vdFigures.vdArc();
                arc.SetUnRegisterDocument(_vdDoc);
                arc.setDocumentDefaults();
                arc.Center = vdPoint;
                arc.Radius = radius_;
                // The angles are stored in radians. For example, a start of 0 and an end of 90
                // become 0 and about 1.5708.
                arc.StartAngle = VectorDraw.Geometry.Globals.DegreesToRadians(startAngle_);
                arc.EndAngle = VectorDraw.Geometry.Globals.DegreesToRadians(endAngle_);

                List<FarPoint.Win.Spread.Cell> cellvalues = new List<FarPoint.Win.Spread.Cell>()
                {
                        cells[5],
                        cells[6],
                        cells[7],
                        cells[8]
                };

                // The four output cells are cleared before the points are written. This way a row
                // whose points cannot be written, because of an exception, does not keep stale
                // coordinates from an earlier run.
                FarPointHelper.SheetViewHelper.ClearValue(new List<FarPoint.Win.Spread.Cell>() {
                    cells[9],
                    cells[10],
                    cells[11],
                    cells[12]});
                // The endpoints are computed from the centre, the radius and the angles set above,
                // so these calls must come after those assignments. For example, centre (0,0),
                // radius 10, start 0 and end 90 give approximately (10,0) and (0,10).
                VectorDraw.Geometry.gPoint startPt = arc.getStartPoint();
                VectorDraw.Geometry.gPoint endPt = arc.getEndPoint();

                // The coordinates are written with the default double ToString. A value that
                // should be zero may therefore appear as a tiny number in scientific notation,
                // such as 6.1E-16.
                FarPointHelper.SheetViewHelper.ValueAssignment(cells[9], startPt.x.ToString());
                FarPointHelper.SheetViewHelper.ValueAssignment(cells[10], startPt.y.ToString());
                FarPointHelper.SheetViewHelper.ValueAssignment(cells[11], endPt.x.ToString());
                FarPointHelper.SheetViewHelper.ValueAssignment(cells[12], endPt.y.ToString());

                assignFigure(arc, cellvalues);
            }
            catch (Exception ex)
            {
                new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }
        /// <summary>
        /// Expects seven cells: centre x, centre y, radius and four style cells. The first three
        /// cells must hold values; any of them that fails to parse becomes 0.
        /// </summary>
        private void Draw2DCircle(List<FarPoint.Win.Spread.Cell> cells)
        {
            try
            {
                #region verifications
                if (cells.Count != 7)
                {
                    return;
                }
                if (cells[0].Value == null) { return; }
                if (cells[1].Value == null) { return; }
                if (cells[2].Value == null) { return; }
                #endregion

                #region layout
                string center_x = cells[0].Value.ToString().Trim();
                string center_y = cells[1].Value.ToString().Trim();
                string radius = cells[2].Value.ToString().Trim();
                #endregion

                #region convert to values
                #region convert center_x
                double center_x_ = 0;
                double.TryParse(center_x, out center_x_);
                #endregion
                #region convert center_y
                double center_y_ = 0;
                double.TryParse(center_y, out center_y_);
                #endregion
                #region convert radius
                double radius_ = 0;
                double.TryParse(radius, out radius_);
                #endregion
                #endregion

                VectorDraw.Geometry.gPoint vdPoint = new VectorDraw.Geometry.gPoint(center_x_, center_y_);
                VectorDraw.Professional.vdFigures.vdCircle circle = new VectorDraw.Professional.vdFigures.vdCircle();
                circle.SetUnRegisterDocument(_vdDoc);
                circle.setDocumentDefaults();
                circle.Center = vdPoint;
                circle.Radius = radius_;

                List<FarPoint.Win.Spread.Cell> cellvalues = new List<FarPoint.Win.Spread.Cell>()
                {
                        cells[3],
                        cells[4],
                        cells[5],
                        cells[6]
                };

                assignFigure(circle, cellvalues);
            }
            catch (Exception ex)
            {
                new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }
        /// <summary>
        /// Expects nine cells: the minimum corner x and y, width, height, three style cells, a
        /// rotation angle in degrees, and a further style cell. The first four cells must hold
        /// values. An empty or unparsable angle gives no rotation.
        /// </summary>
        private void Draw2DRect(List<FarPoint.Win.Spread.Cell> cells)
        {
            try
            {
                #region verifications
                if (cells.Count != 9)
                {
                    return;
                }
                if (cells[0].Value == null) { return; }
                if (cells[1].Value == null) { return; }
                if (cells[2].Value == null) { return; }
                if (cells[3].Value == null) { return; }
                #endregion

                #region layout
                string minVertx = cells[0].Value.ToString().Trim();
                string minVerty = cells[1].Value.ToString().Trim();
                string width = cells[2].Value.ToString().Trim();
                string height = cells[3].Value.ToString().Trim();
                #endregion

                #region convert to values
                #region convert minVertx
                double minVertx_ = 0;
                double.TryParse(minVertx, out minVertx_);
                #endregion
                #region convert minVerty
                double minVerty_ = 0;
                double.TryParse(minVerty, out minVerty_);
                #endregion
                #region convert width
                double width_ = 0;
                double.TryParse(width, out width_);
                #endregion
                #region convert height
                double height_ = 0;
                double.TryParse(height, out height_);
                #endregion
                #endregion

                VectorDraw.Geometry.gPoint insertionPt = new VectorDraw.Geometry.gPoint(minVertx_, minVerty_);
                VectorDraw.Professional.vdFigures.vdRect rect = new VectorDraw.Professional.vdFigures.vdRect();
                rect.SetUnRegisterDocument(_vdDoc);
                rect.setDocumentDefaults();
                rect.InsertionPoint = insertionPt;
                rect.Width = width_;
                rect.Height = height_;

                // The default of "0" means an empty angle cell still parses, giving a Rotation of
                // 0 radians.
                string angle = "0";
                if (cells[7].Value != null)
                {
                    angle = cells[7].Value.ToString().Trim();
                }
                double angle_ = 0.0;
                double.TryParse(angle, out angle_);

                rect.Rotation = VectorDraw.Geometry.Globals.DegreesToRadians(angle_);

                // Cell 7 holds the angle, so the style list skips it and takes cell 8 as its
                // fourth entry.
                List<FarPoint.Win.Spread.Cell> cellvalues = new List<FarPoint.Win.Spread.Cell>()
                {
                        cells[4],
                        cells[5],
                        cells[6],
                        cells[8]
                };

                assignFigure(rect, cellvalues);
            }
            catch (Exception ex)
            {
                new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }
        /// <summary>
        /// Expects five cells: a comma-separated list of alternating x and y values, then four
        /// style cells. Each pair of values becomes one vertex of the polyline.
        /// </summary>
        private void DrawPolyLine(List<FarPoint.Win.Spread.Cell> cells)
        {
            try
            {
                #region verifications
                if (cells.Count != 5)
                {
                    return;
                }
                if (cells[0].Value == null) { return; }
                #endregion

                List<string> vertices = cells[0].Value.ToString().Split(',').ToList();
                List<VectorDraw.Geometry.gPoint> gPoints = new List<VectorDraw.Geometry.gPoint>();
                // The loop stops at Count - 1, so a trailing unpaired value is ignored. For
                // example, "0,0,10,0,10,5" gives three vertices, while "0,0,10" gives one vertex.
                for (int i = 0; i < vertices.Count - 1; i += 2)
                {
                    double x_;
                    double y_;
                    // A pair where either value fails to parse is dropped, and pairing continues
                    // from the next even index. Because the values are not trimmed, parsing relies
                    // on double.TryParse accepting surrounding whitespace and on the current
                    // culture's decimal separator.
                    if (double.TryParse(vertices[i], out x_) && double.TryParse(vertices[i + 1], out y_))
                    {
                        VectorDraw.Geometry.gPoint gPoint = new VectorDraw.Geometry.gPoint(x_, y_);
                        gPoints.Add(gPoint);
                    }
                }

                VectorDraw.Professional.vdFigures.vdPolyline polyline = new VectorDraw.Professional.vdFigures.vdPolyline();
                polyline.SetUnRegisterDocument(_vdDoc);
                polyline.setDocumentDefaults();
                foreach (VectorDraw.Geometry.gPoint gPoint in gPoints)
                {
                    polyline.VertexList.Add(gPoint);
                }
                List<FarPoint.Win.Spread.Cell> cellvalues = new List<FarPoint.Win.Spread.Cell>()
                {
                    cells[1],
                    cells[2],
                    cells[3],
                    cells[4]
                };

                assignFigure(polyline, cellvalues);
            }
            catch (Exception ex)
            {
                new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }
        /// <summary>
        /// Expects ten cells: width, length, position x, position y, angle in degrees, four style
        /// cells, and a flag for the cross lines. The oblong is built around the origin from two
        /// half-circle arcs and two side lines. The position and the angle are applied afterwards
        /// by convertToPLine.
        /// </summary>
        private void DrawOblong(List<FarPoint.Win.Spread.Cell> cells)
        {
            try
            {
                #region verifications
                if (cells.Count != 10) { return; }
                if (cells[0].Value == null) { return; }
                if (cells[1].Value == null) { return; }
                #endregion

                #region layout
                string width = cells[0].Value.ToString().Trim();
                string length = cells[1].Value.ToString().Trim();
                #endregion

                #region convert to values
                #region convert width
                double width_ = 0;
                double.TryParse(width, out width_);
                #endregion
                #region convert length
                double length_ = 0;
                double.TryParse(length, out length_);
                #endregion
                #endregion
                // pos_x and pos_y stay 0, so the shape is drawn around the origin. The parsed
                // offsets pos_x_ and pos_y_ are used only when the shape is moved later.
                double pos_x = 0;
                double pos_y = 0;
                double pos_x_ = 0;
                double pos_y_ = 0;
                if (cells[2].Value != null)
                {
                    double.TryParse(cells[2].Value.ToString().Trim(), out pos_x_);
                }
                if (cells[3].Value != null)
                {
                    double.TryParse(cells[3].Value.ToString().Trim(), out pos_y_);
                }
                double angle = 0.0;
                if (cells[4].Value != null)
                {
                    double.TryParse(cells[4].Value.ToString().Trim(), out angle);
                }

                // The top arc is centred half the length above the origin, with a radius of half
                // the width, and runs from 0° to 180°. For example, width 10 and length 20 give
                // centre (0,10), radius 5, spanning from (5,10) to (-5,10).
                VectorDraw.Geometry.gPoint toppos = new VectorDraw.Geometry.gPoint(pos_x, pos_y + 0.5 * length_);
                VectorDraw.Professional.vdFigures.vdArc topArc = new VectorDraw.Professional.vdFigures.vdArc();
                topArc.SetUnRegisterDocument(_vdDoc);
                topArc.setDocumentDefaults();
                topArc.Center = toppos;
                topArc.Radius = 0.5 * width_;
                topArc.StartAngle = VectorDraw.Geometry.Globals.DegreesToRadians(0);
                topArc.EndAngle = VectorDraw.Geometry.Globals.DegreesToRadians(180);

                // The bottom arc runs from 180° to 0° around (0,-length/2), which closes the lower
                // end. With width 10 and length 20 it spans from (-5,-10) to (5,-10).
                VectorDraw.Geometry.gPoint botpos = new VectorDraw.Geometry.gPoint(pos_x, pos_y - 0.5 * length_);
                VectorDraw.Professional.vdFigures.vdArc botArc = new VectorDraw.Professional.vdFigures.vdArc();
                botArc.SetUnRegisterDocument(_vdDoc);
                botArc.setDocumentDefaults();
                botArc.Center = botpos;
                botArc.Radius = 0.5 * width_;
                botArc.StartAngle = VectorDraw.Geometry.Globals.DegreesToRadians(180);
                botArc.EndAngle = VectorDraw.Geometry.Globals.DegreesToRadians(0);

                // The left side runs from (-width/2, -length/2) to (-width/2, length/2), which
                // joins the ends of the two arcs; with width 10 and length 20 that is (-5,-10) to
                // (-5,10).
                VectorDraw.Geometry.gPoint StartPt = new VectorDraw.Geometry.gPoint(pos_x - 0.5 * width_, pos_y - 0.5 * length_);
                VectorDraw.Geometry.gPoint endPt = new VectorDraw.Geometry.gPoint(pos_x - 0.5 * width_, pos_y + 0.5 * length_);
                VectorDraw.Professional.vdFigures.vdLine Leftline = new VectorDraw.Professional.vdFigures.vdLine(StartPt, endPt);
                Leftline.SetUnRegisterDocument(_vdDoc);
                Leftline.setDocumentDefaults();

                // The right side mirrors the left one at x = +width/2. The four figures together
                // enclose the oblong.
                VectorDraw.Geometry.gPoint a_StartPt = new VectorDraw.Geometry.gPoint(pos_x + 0.5 * width_, pos_y - 0.5 * length_);
                VectorDraw.Geometry.gPoint a_endPt = new VectorDraw.Geometry.gPoint(pos_x + 0.5 * width_, pos_y + 0.5 * length_);
                VectorDraw.Professional.vdFigures.vdLine Rightline = new VectorDraw.Professional.vdFigures.vdLine(a_StartPt, a_endPt);
                Rightline.SetUnRegisterDocument(_vdDoc);
                Rightline.setDocumentDefaults();

                List<VectorDraw.Professional.vdPrimaries.vdFigure> oblong = new List<VectorDraw.Professional.vdPrimaries.vdFigure>()
                {
                    topArc,
                    botArc,
                    Leftline,
                    Rightline,
                };

                List<FarPoint.Win.Spread.Cell> cellvalues = new List<FarPoint.Win.Spread.Cell>()
                {
                        cells[5],
                        cells[6],
                        cells[7],
                        cells[8]
                };

                // The four pieces are passed to convertToPLine together with the angle, the target
                // position and the style cells. The cross lines below are positioned separately,
                // through assignLocationRotation.
                convertToPLine(oblong, angle, pos_x_, pos_y_, cellvalues);

                int cross_view;
                // Cross lines are drawn only when the flag cell parses to exactly 1. An empty
                // cell, text or any other number skips them.
                if (cells[9].Value != null && int.TryParse(cells[9].Value.ToString().Trim(), out cross_view) && cross_view == 1)
                {
                    // The horizontal line extends 3.5 beyond each side. With width 10 it runs from
                    // x = -8.5 to 8.5 at y = 0.
                    VectorDraw.Geometry.gPoint hor1pos = new VectorDraw.Geometry.gPoint(pos_x - 0.5 * width_ - 3.5, pos_y);
                    VectorDraw.Geometry.gPoint hor2pos = new VectorDraw.Geometry.gPoint(pos_x + 0.5 * width_ + 3.5, pos_y);
                    VectorDraw.Professional.vdFigures.vdLine hor = new VectorDraw.Professional.vdFigures.vdLine(hor1pos, hor2pos);
                    hor.SetUnRegisterDocument(_vdDoc);
                    hor.setDocumentDefaults();

                    // The vertical line extends 3.5 beyond the tip of each arc. With width 10 and
                    // length 20 it runs from y = -18.5 to 18.5.
                    VectorDraw.Geometry.gPoint ver1pos = new VectorDraw.Geometry.gPoint(pos_x, pos_y - 0.5 * length_ - 0.5 * width_ - 3.5);
                    VectorDraw.Geometry.gPoint ver2pos = new VectorDraw.Geometry.gPoint(pos_x, pos_y + 0.5 * length_ + 0.5 * width_ + 3.5);
                    VectorDraw.Professional.vdFigures.vdLine ver = new VectorDraw.Professional.vdFigures.vdLine(ver1pos, ver2pos);
                    ver.SetUnRegisterDocument(_vdDoc);
                    ver.setDocumentDefaults();

                    List<VectorDraw.Professional.vdPrimaries.vdFigure> crosslines = new List<VectorDraw.Professional.vdPrimaries.vdFigure>()
                    {
                        hor,
                        ver,
                    };
                    // The angle and position given here match those passed to convertToPLine, so
                    // the cross lines stay centred on the moved oblong.
                    assignLocationRotation(crosslines, angle, pos_x_, pos_y_);

                    // The second style cell's value is saved, then temporarily replaced with "4"
                    // so that assignFigure gives both cross lines that style. It is restored
                    // afterwards, so the sheet shows the value it had before. If the saved value
                    // was empty, null is written back.
                    string lineStyle = null;
                    if (cellvalues[1].Value != null)
                    {
                        lineStyle = cellvalues[1].Value.ToString();
                    }
                    cellvalues[1].Value = "4";
                    foreach (VectorDraw.Professional.vdPrimaries.vdFigure crossline in crosslines)
                    {
                        assignFigure(crossline, cellvalues);
                    }
                    cellvalues[1].Value = lineStyle;
                }
            }
            catch (Exception ex)
            {
                new Utilities.Diagnostic.ErrorLogger(ex);
            }
        }
        #endregion
    }
}
