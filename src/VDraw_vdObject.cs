using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Utilities.Diagnostic;
using VectorDraw;
using VectorDraw.Geometry;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using vdControls;
using static Helper.epsilon;
using static System.Math;

namespace VDrawHelper
{
	public partial class VDraw
	{
		/// <summary>
		/// Builds one linear-type dimension from a 14-cell slice of a sheet row. Cell 0 supplies
		/// only the row index. Cells 1–6 hold the two definition points and the line position, cell
		/// 7 optional text, cell 8 the comma-separated setting string, cells 9–10 an optional text
		/// position, and cell 11 an optional 1-based block row. Cells 12–13 are read only for their
		/// back colors.
		/// </summary>
		private void DrawDimension(List<FarPoint.Win.Spread.Cell> cells, VdConstDimType dimType)
		{
			try
			{
				// Any other count means the slice does not match this layout, so the method
				// returns silently and draws nothing.
				if (cells.Count != 14)
				{
					return;
				}
				// A false result from verifyCells(cells, 7) stops the method before cells 1 to 6
				// are read below without null checks.
				if (!verifyCells(cells, 7))
				{
					return;
				}
				// The setting string in cell 8 is read later with ToString() and no null check, so
				// a missing value ends the method here.
				if (cells[8].Value == null)
				{
					return;
				}
				// The entity is tied to the document without being registered, then given document
				// defaults and then the active dimension style; everything set afterwards,
				// including setDimSetting, overrides these.
				vdDimstyle vdDimstyle = _vdDoc.ActiveDimStyle;
				vdDimension vdDimension = new vdDimension();
				vdDimension.SetUnRegisterDocument(_vdDoc);
				vdDimension.setDocumentDefaults();
				vdDimension.Style = vdDimstyle;
				vdDimension.dimType = dimType;
				// When the style supplies an arrow block, a single clone is assigned to both ends,
				// so both arrowheads share one block that is separate from the original.
				if (vdDimension.ArrowBlock != null)
				{
					vdBlock arrowBlock = (vdBlock)vdDimension.ArrowBlock.Clone(_vdDoc);
					vdDimension.ArrowBlock2 = arrowBlock;
					vdDimension.ArrowBlock = arrowBlock;
				}
				string stX1 = cells[1].Value.ToString().Trim();
				string stY1 = cells[2].Value.ToString().Trim();
				string stX2 = cells[3].Value.ToString().Trim();
				string stY2 = cells[4].Value.ToString().Trim();
				string stLineX = cells[5].Value.ToString().Trim();
				string stLineY = cells[6].Value.ToString().Trim();
				// Failed parses are ignored: an unparsable coordinate leaves its out value at 0,
				// so "abc" in cell 1 puts DefPoint1 at x = 0 instead of skipping the dimension.
				// Parsing uses the current culture.
				double.TryParse(stX1, out var x1);
				double.TryParse(stY1, out var y1);
				double.TryParse(stX2, out var x2);
				double.TryParse(stY2, out var y2);
				gPoint defPoint = new gPoint(x1, y1);
				gPoint defPoint2 = new gPoint(x2, y2);
				vdDimension.DefPoint1 = defPoint;
				vdDimension.DefPoint2 = defPoint2;
				double.TryParse(stLineX, out var lineX);
				double.TryParse(stLineY, out var lineY);
				gPoint linePosition = new gPoint(lineX, lineY);
				vdDimension.LinePosition = linePosition;
				string text = "";
				if (cells[7].Value != null)
				{
					text = cells[7].Value.ToString().Trim();
				}
				// Empty or whitespace-only text leaves dimText at whatever setDocumentDefaults and
				// the style gave it.
				if (text != "")
				{
					vdDimension.dimText = text;
				}
				// The text position strings stay empty when their cells are null; setDimSetting
				// uses them only if setting field 10 is 1 and both strings parse.
				string stTextPosX = "";
				string stTextPosY = "";
				if (cells[9].Value != null)
				{
					stTextPosX = cells[9].Value.ToString().Trim();
				}
				if (cells[10].Value != null)
				{
					stTextPosY = cells[10].Value.ToString().Trim();
				}
				string stDimSetting = cells[8].Value.ToString().Trim();
				// Runs after the points are set, so the settings override any style values; fields
				// left as "A" or unparsable keep the style's values.
				setDimSetting(stDimSetting, stTextPosX, stTextPosY, ref vdDimension);
				// Colors come from the cells' background colors, not their values: cell 12 for the
				// text and cell 13 for the figure.
				Color textColor = cells[12].BackColor;
				Color figureColor = cells[13].BackColor;
				updateTextColor(vdDimension, textColor);
				assignColor(vdDimension, figureColor);
				// Trailing zeros are dropped whatever DecimalPrecision is; with precision 3, a
				// value of 2.5 shows as 2.5 rather than 2.500.
				vdDimension.DimZin = LUnits.LZeroSuppression.SuppressTrailingZeros;
				updateRowTag(vdDimension, cells[0].Row.Index);
				vdDimension.Update();
				string stBlockRow = "";
				if (cells[11].Value != null)
				{
					stBlockRow = cells[11].Value.ToString().Trim();
				}
				// The block row is 1-based in the sheet and is decremented to the 0-based index
				// searched under "Object Row", so "5" finds row 4. An empty or non-numeric cell 11
				// leaves the dimension standalone.
				if (int.TryParse(stBlockRow, out var blockRow))
				{
					blockRow--;
					vdInsert vdInsert = getVdInsert(getEntities(), "Object Row", blockRow);
					if (vdInsert != null)
					{
						// A clone goes into the insert's block and the insert is refreshed.
						// vdDimension is then nulled, so the original is not also added as a free
						// figure; when no insert matches, the dimension falls through to
						// AddFigure.
						vdDimension dimensionCopy = vdDimension.Clone(_vdDoc) as vdDimension;
						vdInsert.Block.Entities.Add(dimensionCopy);
						vdInsert.Update();
						vdDimension = null;
					}
				}
				if (vdDimension != null)
				{
					AddFigure(vdDimension);
				}
			}
			catch (Exception ex)
			{
				// A thrown exception is passed to ErrorLogger and the row is skipped. Any copy
				// already placed in an insert block stays there.
				new ErrorLogger(ex);
			}
		}

		/// <summary>
		/// Three-point angular variant of DrawDimension, using a 16-cell slice. Cells 1–6 are three
		/// points, 7–8 the line position, 9 text, 10 settings, 11–12 the text position, 13 the
		/// block row, and 14–15 the colors. The remaining flow matches DrawDimension.
		/// </summary>
		private void DrawDimensionAngle(List<FarPoint.Win.Spread.Cell> cells)
		{
			try
			{
				if (cells.Count != 16)
				{
					return;
				}
				// A false result from verifyCells(cells, 9) stops the method before cells 1 to 8
				// are read without null checks.
				if (!verifyCells(cells, 9))
				{
					return;
				}
				if (cells[10].Value == null)
				{
					return;
				}
				vdDimstyle vdDimstyle = _vdDoc.ActiveDimStyle;
				vdDimension vdDimension = new vdDimension();
				vdDimension.SetUnRegisterDocument(_vdDoc);
				vdDimension.setDocumentDefaults();
				vdDimension.Style = vdDimstyle;
				vdDimension.dimType = VdConstDimType.dim_Angular3P;
				if (vdDimension.ArrowBlock != null)
				{
					vdBlock arrowBlock = (vdBlock)vdDimension.ArrowBlock.Clone(_vdDoc);
					vdDimension.ArrowBlock2 = arrowBlock;
					vdDimension.ArrowBlock = arrowBlock;
				}
				string stX1 = cells[1].Value.ToString().Trim();
				string stY1 = cells[2].Value.ToString().Trim();
				string stX2 = cells[3].Value.ToString().Trim();
				string stY2 = cells[4].Value.ToString().Trim();
				string stX4 = cells[5].Value.ToString().Trim();
				string stY4 = cells[6].Value.ToString().Trim();
				string stLineX = cells[7].Value.ToString().Trim();
				string stLineY = cells[8].Value.ToString().Trim();
				double.TryParse(stX1, out var x1);
				double.TryParse(stY1, out var y1);
				double.TryParse(stX2, out var x2);
				double.TryParse(stY2, out var y2);
				double.TryParse(stX4, out var x4);
				double.TryParse(stY4, out var y4);
				gPoint defPoint = new gPoint(x1, y1);
				gPoint defPoint2 = new gPoint(x2, y2);
				vdDimension.DefPoint1 = defPoint;
				vdDimension.DefPoint2 = defPoint2;
				// DefPoint3 gets the same value as DefPoint2, so the second and third definition
				// points coincide. The fourth point comes from cells 5 and 6.
				vdDimension.DefPoint3 = defPoint2;
				gPoint defPoint4 = new gPoint(x4, y4);
				vdDimension.DefPoint4 = defPoint4;
				double.TryParse(stLineX, out var lineX);
				double.TryParse(stLineY, out var lineY);
				gPoint linePosition = new gPoint(lineX, lineY);
				vdDimension.LinePosition = linePosition;
				string text = "";
				if (cells[9].Value != null)
				{
					text = cells[9].Value.ToString().Trim();
				}
				if (text != "")
				{
					vdDimension.dimText = text;
				}
				string stTextPosX = "";
				string stTextPosY = "";
				if (cells[11].Value != null)
				{
					stTextPosX = cells[11].Value.ToString().Trim();
				}
				if (cells[12].Value != null)
				{
					stTextPosY = cells[12].Value.ToString().Trim();
				}
				string stDimSetting = cells[10].Value.ToString().Trim();
				setDimSetting(stDimSetting, stTextPosX, stTextPosY, ref vdDimension);
				Color textColor = cells[14].BackColor;
				Color figureColor = cells[15].BackColor;
				updateTextColor(vdDimension, textColor);
				assignColor(vdDimension, figureColor);
				vdDimension.DimZin = LUnits.LZeroSuppression.SuppressTrailingZeros;
				updateRowTag(vdDimension, cells[0].Row.Index);
				vdDimension.Update();
				string stBlockRow = "";
				if (cells[13].Value != null)
				{
					stBlockRow = cells[13].Value.ToString().Trim();
				}
				if (int.TryParse(stBlockRow, out var blockRow))
				{
					blockRow--;
					vdInsert vdInsert = getVdInsert(getEntities(), "Object Row", blockRow);
					if (vdInsert != null)
					{
						vdDimension dimensionCopy = vdDimension.Clone(_vdDoc) as vdDimension;
						vdInsert.Block.Entities.Add(dimensionCopy);
						vdInsert.Update();
						vdDimension = null;
					}
				}
				if (vdDimension != null)
				{
					AddFigure(vdDimension);
				}
			}
			catch (Exception ex)
			{
				new ErrorLogger(ex);
			}
		}

		/// <summary>
		/// Applies up to 14 positional fields, where the field index selects the property. Missing
		/// trailing fields leave their properties untouched, and fields past index 13 are ignored.
		/// For example, "45,2,A" sets the rotation to 45 degrees and the precision to 2, and keeps
		/// the style's text height.
		/// </summary>
		private void setDimSetting(string stDimSetting, string stTextPosX, string stTextPosY, ref vdDimension vdim)
		{
			List<string> list = stDimSetting.Split(',').ToList();
			for (int i = 0; i < list.Count; i++)
			{
				string text = list[i];
				// Every field but the last is trimmed. A final field such as " mm" reaches
				// PostString with its leading space, and because of the comma split it can never
				// contain a comma itself.
				if (i != 13)
				{
					text = text.Trim();
				}
				switch (i)
				{
				case 0:
					if (double.TryParse(text, out var rotation))
					{
						// Degrees in the sheet become radians on the entity; 90 becomes about
						// 1.5708.
						vdim.Rotation = Globals.DegreesToRadians(rotation);
					}
					break;
				case 1:
					if (short.TryParse(text, out var precision))
					{
						vdim.DecimalPrecision = precision;
					}
					break;
				case 2:
					// The trimmed value "A", or any text that fails to parse, keeps the value
					// already on the dimension.
					if (text != "A" && double.TryParse(text, out var textHeight))
					{
						vdim.TextHeight = textHeight;
					}
					break;
				case 3:
					if (text != "A" && double.TryParse(text, out var arrowSize))
					{
						vdim.ArrowSize = arrowSize;
					}
					break;
				case 4:
					if (text != "A" && double.TryParse(text, out var textDist))
					{
						vdim.TextDist = textDist;
					}
					break;
				case 5:
					if (text != "A" && double.TryParse(text, out var extLineDist1))
					{
						vdim.ExtLineDist1 = extLineDist1;
					}
					break;
				case 6:
					if (text != "A" && double.TryParse(text, out var extLineDist2))
					{
						vdim.ExtLineDist2 = extLineDist2;
					}
					break;
				case 7:
					// Only the codes 0 and 1 are mapped; any other integer leaves TextVerJust
					// unchanged. Fields 8, 9, 11 and 12 follow the same rule for their own codes.
					if (int.TryParse(text, out var verJust))
					{
						switch (verJust)
						{
						case 0:
							vdim.TextVerJust = VdConstDimTextVerJust.vdDimTextVerCentered;
							break;
						case 1:
							vdim.TextVerJust = VdConstDimTextVerJust.vdDimTextVerAbove;
							break;
						}
					}
					break;
				case 8:
					if (int.TryParse(text, out var horRotation))
					{
						switch (horRotation)
						{
						case 0:
							vdim.TextHorRotation = VdConstDimTextHorRot.vdDimTextHorAligned;
							break;
						case 1:
							vdim.TextHorRotation = VdConstDimTextHorRot.vdDimTextHorHorizontal;
							break;
						}
					}
					break;
				case 9:
					if (int.TryParse(text, out var textMovement))
					{
						switch (textMovement)
						{
						case 0:
							vdim.TextMovement = VdConstDimTextMovement.vdDimLineAndText;
							break;
						case 1:
							vdim.TextMovement = VdConstDimTextMovement.vdDimText;
							break;
						case 2:
							vdim.TextMovement = VdConstDimTextMovement.vdDimLine;
							break;
						}
					}
					break;
				case 10:
					// A custom position needs the flag to be exactly 1 and both the X and Y
					// strings to parse. Otherwise TextPosition is left as it is.
					if (int.TryParse(text, out var customTextPos) && customTextPos == 1 && stTextPosX != "" && stTextPosY != "" && double.TryParse(stTextPosX, out var textPosX) && double.TryParse(stTextPosY, out var textPosY))
					{
						gPoint textPosition = new gPoint(textPosX, textPosY);
						vdim.TextPosition = textPosition;
					}
					break;
				case 11:
					// The sheet stores a hidden flag, so 1 makes the dimension invisible and 0
					// makes it visible.
					if (int.TryParse(text, out var hidden))
					{
						switch (hidden)
						{
						case 1:
							vdim.visibility = vdFigure.VisibilityEnum.Invisible;
							break;
						case 0:
							vdim.visibility = vdFigure.VisibilityEnum.Visible;
							break;
						}
					}
					break;
				case 12:
					// A flag of 1 hides the extension lines and 0 shows them.
					if (int.TryParse(text, out var hideExtLines))
					{
						switch (hideExtLines)
						{
						case 1:
							vdim.ExtLineVisible = false;
							break;
						case 0:
							vdim.ExtLineVisible = true;
							break;
						}
					}
					break;
				case 13:
					vdim.PostString = text;
					break;
				}
			}
		}

		/// <summary>
		/// Builds a single-line text from 11 cells. Cells 0–1 give the insertion point, 2 the
		/// height, 3–4 the justification codes, 5 the rotation in degrees, 6 the width factor, 7
		/// bold and 8 underline. Cell 9 supplies its back color and cell 10 the string. Only cells
		/// 0, 1 and 10 are required.
		/// </summary>
		private void DrawText(List<FarPoint.Win.Spread.Cell> cells)
		{
			try
			{
				if (cells.Count != 11)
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
				if (cells[10].Value == null)
				{
					return;
				}
				vdTextstyle activeTextStyle = _vdDoc.ActiveTextStyle;
				vdText vdText = new vdText();
				vdText.SetUnRegisterDocument(_vdDoc);
				vdText.setDocumentDefaults();
				vdText.Style = activeTextStyle;
				string stX = cells[0].Value.ToString().Trim();
				string stY = cells[1].Value.ToString().Trim();
				double.TryParse(stX, out var x);
				double.TryParse(stY, out var y);
				vdText.InsertionPoint = new gPoint(x, y);
				// The active style's height is the default, and a parsable cell 2 overrides it.
				vdText.Height = activeTextStyle.Height;
				if (cells[2].Value != null && double.TryParse(cells[2].Value.ToString().Trim(), out var height))
				{
					vdText.Height = height;
				}
				if (cells[3].Value != null && int.TryParse(cells[3].Value.ToString().Trim(), out var horJust))
				{
					// Codes 0 to 4 are mapped and any other code keeps the default justification;
					// the vertical codes 0 to 3 below work the same way.
					switch (horJust)
					{
					case 0:
						vdText.HorJustify = VdConstHorJust.vdTextLeft;
						break;
					case 1:
						vdText.HorJustify = VdConstHorJust.vdTextCenter;
						break;
					case 2:
						vdText.HorJustify = VdConstHorJust.vdTextRight;
						break;
					case 3:
						vdText.HorJustify = VdConstHorJust.vdTextAlignMentCenter;
						break;
					case 4:
						vdText.HorJustify = VdConstHorJust.vdTextFit;
						break;
					}
				}
				if (cells[4].Value != null && int.TryParse(cells[4].Value.ToString().Trim(), out var verJust))
				{
					switch (verJust)
					{
					case 0:
						vdText.VerJustify = VdConstVerJust.vdTextBase;
						break;
					case 1:
						vdText.VerJustify = VdConstVerJust.vdTextVerCenter;
						break;
					case 2:
						vdText.VerJustify = VdConstVerJust.vdTextTop;
						break;
					case 3:
						vdText.VerJustify = VdConstVerJust.vdTextVerMedium;
						break;
					}
				}
				if (cells[5].Value != null && double.TryParse(cells[5].Value.ToString().Trim(), out var rotation))
				{
					vdText.Rotation = Globals.DegreesToRadians(rotation);
				}
				if (cells[6].Value != null && double.TryParse(cells[6].Value.ToString().Trim(), out var widthFactor))
				{
					vdText.WidthFactor = widthFactor;
				}
				if (cells[7].Value != null && int.TryParse(cells[7].Value.ToString().Trim(), out var bold))
				{
					switch (bold)
					{
					case 0:
						vdText.Bold = false;
						break;
					case 1:
						vdText.Bold = true;
						break;
					}
				}
				if (cells[8].Value != null && int.TryParse(cells[8].Value.ToString().Trim(), out var underline))
				{
					switch (underline)
					{
					case 0:
						vdText.TextLine = grTextStyleExtra.TextLineFlags.None;
						break;
					case 1:
						vdText.TextLine = grTextStyleExtra.TextLineFlags.Underline;
						break;
					}
				}
				Color textColor = cells[9].BackColor;
				assignColor(vdText, textColor);
				string text = "";
				if (cells[10].Value != null)
				{
					text = cells[10].Value.ToString().Trim();
				}
				// The string is trimmed, so leading and trailing spaces typed in the sheet are
				// lost.
				vdText.TextString = text;
				updateRowTag(vdText, cells[0].Row.Index);
				vdText.Update();
				// Unlike the dimensions, text is always added as a free figure, because no
				// block-row lookup is made.
				AddFigure(vdText);
			}
			catch (Exception ex)
			{
				new ErrorLogger(ex);
			}
		}

		/// <summary>
		/// Same layout as DrawText, except that cell 6 is a required box width, cell 7 is the line
		/// spacing factor and cell 8 the spacing style. There are no bold or underline cells.
		/// </summary>
		private void DrawMText(List<FarPoint.Win.Spread.Cell> cells)
		{
			try
			{
				if (cells.Count != 11)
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
				if (cells[6].Value == null)
				{
					return;
				}
				if (cells[10].Value == null)
				{
					return;
				}
				vdTextstyle activeTextStyle = _vdDoc.ActiveTextStyle;
				vdMText vdMText = new vdMText();
				vdMText.SetUnRegisterDocument(_vdDoc);
				vdMText.setDocumentDefaults();
				vdMText.Style = activeTextStyle;
				string stX = cells[0].Value.ToString().Trim();
				string stY = cells[1].Value.ToString().Trim();
				double.TryParse(stX, out var x);
				double.TryParse(stY, out var y);
				vdMText.InsertionPoint = new gPoint(x, y);
				vdMText.Height = activeTextStyle.Height;
				if (cells[2].Value != null && double.TryParse(cells[2].Value.ToString().Trim(), out var height))
				{
					vdMText.Height = height;
				}
				if (cells[3].Value != null && int.TryParse(cells[3].Value.ToString().Trim(), out var horJust))
				{
					switch (horJust)
					{
					case 0:
						vdMText.HorJustify = VdConstHorJust.vdTextLeft;
						break;
					case 1:
						vdMText.HorJustify = VdConstHorJust.vdTextCenter;
						break;
					case 2:
						vdMText.HorJustify = VdConstHorJust.vdTextRight;
						break;
					case 3:
						vdMText.HorJustify = VdConstHorJust.vdTextAlignMentCenter;
						break;
					case 4:
						vdMText.HorJustify = VdConstHorJust.vdTextFit;
						break;
					}
				}
				if (cells[4].Value != null && int.TryParse(cells[4].Value.ToString().Trim(), out var verJust))
				{
					switch (verJust)
					{
					case 0:
						vdMText.VerJustify = VdConstVerJust.vdTextBase;
						break;
					case 1:
						vdMText.VerJustify = VdConstVerJust.vdTextVerCenter;
						break;
					case 2:
						vdMText.VerJustify = VdConstVerJust.vdTextTop;
						break;
					case 3:
						vdMText.VerJustify = VdConstVerJust.vdTextVerMedium;
						break;
					}
				}
				if (cells[5].Value != null && double.TryParse(cells[5].Value.ToString().Trim(), out var rotation))
				{
					vdMText.Rotation = Globals.DegreesToRadians(rotation);
				}
				// Cell 6 is known to be non-null from the checks above. An unparsable width leaves
				// BoxWidth at its default.
				if (double.TryParse(cells[6].Value.ToString().Trim(), out var boxWidth))
				{
					vdMText.BoxWidth = boxWidth;
				}
				if (cells[7].Value != null && double.TryParse(cells[7].Value.ToString().Trim(), out var lineSpacing))
				{
					// Values above 4.0 are capped, so 6 becomes 4. Smaller values, including zero
					// or negative ones, pass through unchanged.
					vdMText.LineSpacingFactor = Min(lineSpacing, 4.0);
				}
				if (cells[8].Value != null && int.TryParse(cells[8].Value.ToString().Trim(), out var lineSpaceStyle))
				{
					switch (lineSpaceStyle)
					{
					case 0:
						vdMText.LineSpaceStyle = vdMText.LineSpaceFlag.Exact;
						break;
					case 1:
						vdMText.LineSpaceStyle = vdMText.LineSpaceFlag.AtLeast;
						break;
					}
				}
				Color textColor = cells[9].BackColor;
				assignColor(vdMText, textColor);
				string text = "";
				if (cells[10].Value != null)
				{
					text = cells[10].Value.ToString().Trim();
				}
				vdMText.TextString = text;
				updateRowTag(vdMText, cells[0].Row.Index);
				vdMText.Update();
				AddFigure(vdMText);
			}
			catch (Exception ex)
			{
				new ErrorLogger(ex);
			}
		}

		/// <summary>
		/// Builds a leader from 11 cells. Cell 1 is a coordinate list "x1,y1,x2,y2,...". Cells 2,
		/// 3, 4 and 10 are passed to update_vdFigure, cells 5–8 are the arrow size, type, text
		/// position code and text offset, and cell 9 is the 1-based row of the MTEXT used as the
		/// leader's text.
		/// </summary>
		private void DrawLeader(FarPoint.Win.Spread.SheetView svDrawing, List<FarPoint.Win.Spread.Cell> cells)
		{
			try
			{
				if (cells.Count != 11)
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
				if (cells[9].Value == null)
				{
					return;
				}
				List<string> coordinates = cells[1].Value.ToString().Split(',').ToList();
				List<gPoint> points = new List<gPoint>();
				int i;
				// Values are read in pairs and a trailing odd value is ignored. A pair in which
				// either half fails to parse is skipped, so "0,0,5,x,10,2" yields (0,0) and
				// (10,2).
				for (i = 0; i < coordinates.Count - 1; i += 2)
				{
					if (double.TryParse(coordinates[i], out var x) && double.TryParse(coordinates[i + 1], out var y))
					{
						gPoint item = new gPoint(x, y);
						points.Add(item);
					}
				}
				vdLeader vdLeader = new vdLeader();
				vdLeader.SetUnRegisterDocument(_vdDoc);
				vdLeader.setDocumentDefaults();
				foreach (gPoint item in points)
				{
					vdLeader.VertexList.Add(item);
				}
				List<FarPoint.Win.Spread.Cell> figureCells = new List<FarPoint.Win.Spread.Cell>
				{
					cells[2],
					cells[3],
					cells[4],
					cells[10]
				};
				update_vdFigure(vdLeader, figureCells);
				// The leader's arrow block is replaced by a clone made in this document.
				if (vdLeader.ArrowBlock != null)
				{
					vdBlock arrowBlock = (vdBlock)vdLeader.ArrowBlock.Clone(_vdDoc);
					vdLeader.ArrowBlock = arrowBlock;
				}
				if (cells[5].Value != null && double.TryParse(cells[5].Value.ToString().Trim(), out var arrowSize))
				{
					vdLeader.ArrowSize = arrowSize;
				}
				if (cells[6].Value != null && int.TryParse(cells[6].Value.ToString().Trim(), out var leaderType))
				{
					switch (leaderType)
					{
					case 0:
						vdLeader.LeaderType = vdLeader.DimLeaderType.Straight;
						break;
					case 1:
						vdLeader.LeaderType = vdLeader.DimLeaderType.Spline;
						break;
					case 2:
						vdLeader.LeaderType = vdLeader.DimLeaderType.NoLanding;
						break;
					case 3:
						vdLeader.LeaderType = vdLeader.DimLeaderType.Hook;
						break;
					}
				}
				if (cells[7].Value != null && int.TryParse(cells[7].Value.ToString().Trim(), out var textVerJust))
				{
					switch (textVerJust)
					{
					case 0:
						vdLeader.TextIsAbove = VdConstDimTextVerJust.vdDimTextVerCentered;
						break;
					case 1:
						vdLeader.TextIsAbove = VdConstDimTextVerJust.vdDimTextVerAbove;
						break;
					}
				}
				if (cells[8].Value != null && double.TryParse(cells[8].Value.ToString().Trim(), out var textOffset))
				{
					// The offset is stored as an absolute value, so -2 becomes 2.
					vdLeader.TextOffset = Abs(textOffset);
				}
				FarPoint.Win.Spread.Cell typeCell = cells[0];
				string stTextRow = cells[9].Value.ToString().Trim();
				vdMText vdMText = null;
				// The row number becomes a 0-based index. That row counts only if the column of
				// cells[0] holds "MTEXT" after trimming, with exactly that case.
				if (int.TryParse(stTextRow, out var textRow))
				{
					textRow--;
					if (svDrawing.Cells[textRow, typeCell.Column.Index].Value.ToString().Trim() == "MTEXT")
					{
						vdEntities vdFigures = getEntities();
						vdMText = getVdMText(vdFigures, "Object Row", textRow);
						// If no MText is found for that row yet, it is drawn from the sheet first,
						// using the 11 cells just right of the type column. It is then looked up
						// again, so the leader works whatever the row order is.
						if (vdMText == null)
						{
							List<FarPoint.Win.Spread.Cell> textCells = FarPointHelper.SheetViewHelper.returnCells(svDrawing, textRow, typeCell.Column.Index + 1, 11);
							DrawMText(textCells);
						}
						vdMText = getVdMText(vdFigures, "Object Row", textRow);
					}
				}
				// The MText is cloned and the original is removed from the entities. The clone
				// becomes LeaderMText and is also added as its own figure after the leader.
				vdMText textCopy = vdMText.Clone(_vdDoc) as vdMText;
				getEntities().RemoveItem(vdMText);
				vdLeader.LeaderMText = textCopy;
				updateRowTag(vdLeader, cells[0].Row.Index);
				vdLeader.Update();
				vdLeader.Invalidate();
				AddFigure(vdLeader);
				AddFigure(textCopy);
			}
			catch (Exception ex)
			{
				new ErrorLogger(ex);
			}
		}

		/// <summary>
		/// Reads a 15-cell ordinate row and passes the values to the overload. The eight numbers
		/// from verifyDoubleCells are, in order, the from, to, starting and insertion points. Cells
		/// 13 and 14 are read only for their back colors.
		/// </summary>
		private void DrawDimOrdinateEx(List<FarPoint.Win.Spread.Cell> cells)
		{
			try
			{
				if (cells.Count != 15)
				{
					return;
				}
				if (!verifyCells(cells, 8))
				{
					return;
				}
				if (!verifyDoubleCells(cells, 8, out var returnList))
				{
					return;
				}
				double fromX = returnList[0];
				double fromY = returnList[1];
				double toX = returnList[2];
				double toY = returnList[3];
				double startingX = returnList[4];
				double startingY = returnList[5];
				double insertionX = returnList[6];
				double insertionY = returnList[7];
				List<string> list = returnStringList(cells, -1);
				// The offset, text offset and decimal count each fall back to 0 when their string
				// is null or fails to parse.
				double offset = 0.0;
				if (list[8] != null && double.TryParse(list[8], out var offsetValue))
				{
					offset = offsetValue;
				}
				double textOffset = 0.0;
				if (list[9] != null && double.TryParse(list[9], out var textOffsetValue))
				{
					textOffset = textOffsetValue;
				}
				int decimals = 0;
				if (list[10] != null && int.TryParse(list[10], out var decimalsValue))
				{
					decimals = decimalsValue;
				}
				// The format string drops trailing zeros. With 3 decimals it is "{0:0.###}", which
				// shows 2.5 as "2.5" and 2 as "2"; with 0 or fewer decimals it is "{0:0}", which
				// rounds to a whole number.
				string stFormat = "{0:0";
				if (decimals > 0)
				{
					stFormat += ".";
					for (int i = 0; i < decimals; i++)
					{
						stFormat += "#";
					}
				}
				stFormat += "}";
				// The dimension counts as vertical when the from and to X values are equal under
				// Helper.epsilon.AreEqual.
				bool isVertical = Helper.epsilon.AreEqual(fromX, toX);
				// The text height and spacing are passed as raw strings, so they are parsed by the
				// overload and not here.
				string stTextHeight = list[11];
				string stSpacing = list[12];
				Color mTextColor = cells[14].BackColor;
				Color lineColor = cells[13].BackColor;
				DrawDimOrdinateEx(isVertical, fromX, fromY, toX, toY, offset, stFormat, insertionX, insertionY, stTextHeight, stSpacing, textOffset, mTextColor, lineColor, cells[0].Row.Index, startingX, startingY);
			}
			catch (Exception ex)
			{
				new ErrorLogger(ex);
			}
		}
	}
}
