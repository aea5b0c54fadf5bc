/*
 * Helpers for a VectorDraw document, covering style sizes, lookups of figures by extended property
 * or TAG, exporting to several file formats, and running drawing commands listed in a spreadsheet.
 * Lookups over an entity list scan from the last entity to the first, so the highest-index match
 * wins, and block searches recurse depth-first through nested inserts. Each SaveX method purges
 * the live document first. With no layer filter and no explode it writes directly; otherwise it
 * goes through Save, which round-trips a temporary VDML copy, edits the copy and writes the final
 * file from it. The dialog methods only pick a path, call the matching SaveX method and report the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using vdControls;
using DataShared;
using FarPoint.Win.Spread;
using FarPointHelper;

namespace VDrawHelper
{
    public partial class VDraw
    {
        /// <summary>
        /// Sets the height of a text style and calls Update on it; an empty style name falls back
        /// to the class-level textName, and an unknown name leaves everything unchanged.
        /// </summary>
        public static void AdjustTextHeight(vdDocument vdDoc, double textHeight, string stTextStyle = "")
        {
            if (stTextStyle == "") stTextStyle = textName;
            vdTextstyle vdTextStyle = vdDoc.TextStyles.FindName(stTextStyle);
            if (vdTextStyle != null)
            {
                vdTextStyle.Height = textHeight;
                vdTextStyle.Update();
            }
        }

        /// <summary>
        /// Same pattern as AdjustTextHeight, applied to a dimension style's arrow size; an empty
        /// name resolves to dimName.
        /// </summary>
        public static void AdjustArrowSize(vdDocument vdDoc, double arrowSize, string stDimStyle = "")
        {
            if (stDimStyle == "") stDimStyle = dimName;
            vdDimstyle vdDimstyle = vdDoc.DimStyles.FindName(stDimStyle);
            if (vdDimstyle != null)
            {
                vdDimstyle.ArrowSize = arrowSize;
                vdDimstyle.Update();
            }
        }

        /// <summary>
        /// Sets the text height of a dimension style, which controls the size of dimension labels
        /// and is separate from the plain text style changed by AdjustTextHeight.
        /// </summary>
        public static void AdjustDimTextSize(vdDocument vdDoc, double textSize, string stDimStyle = "")
        {
            if (stDimStyle == "") stDimStyle = dimName;
            vdDimstyle vdDimstyle = vdDoc.DimStyles.FindName(stDimStyle);
            if (vdDimstyle != null)
            {
                vdDimstyle.TextHeight = textSize;
                vdDimstyle.Update();
            }
        }

        /// <summary>
        /// Zero means "leave unchanged". A nonzero textSize is applied both to the default text
        /// style and to the default dimension style's text, so the two stay the same size.
        /// </summary>
        public static void InitializeSetting(vdDocument vdDoc, double textSize = 0, double ArrowSize = 0)
        {
            if (textSize != 0)
            {
                VDraw.AdjustTextHeight(vdDoc, textSize);
                VDraw.AdjustDimTextSize(vdDoc, textSize);
            }

            if (ArrowSize != 0) VDraw.AdjustArrowSize(vdDoc, ArrowSize);
        }

        /// <summary>
        /// Returns the last vdMText in the list whose named extended property holds exactly the int
        /// rowIdx. A value boxed as long, short or string never matches, because the type test
        /// compares against typeof(int) exactly.
        /// </summary>
        public static vdMText getVdMText(vdEntities entities, string propName, int rowIdx)
        {
            // Iterating backwards means that when several texts carry the same row index, the one
            // added last is returned.
            for (int i = entities.Count - 1; i >= 0; i--)
            {
                vdFigure vdFig = entities[i];
                if (vdFig is vdMText)
                {
                    vdMText vdMText = vdFig as vdMText;
                    vdXProperty vdXp = vdMText.XProperties.FindName(propName);
                    if (vdXp != null)
                    {
                        if (vdXp.PropValue.GetType() == typeof(int))
                        {
                            if ((int)vdXp.PropValue == rowIdx)
                            {
                                return vdMText;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Like getVdMText, but any figure type can match. Only the first hit from the end is
        /// returned, and callers such as getVdInsert depend on that.
        /// </summary>
        public static vdFigure getVdFigure(vdEntities entities, string propName, int rowIdx)
        {
            for (int i = entities.Count - 1; i >= 0; i--)
            {
                vdFigure vdFig = entities[i];
                vdXProperty vdXp = vdFig.XProperties.FindName(propName);
                if (vdXp != null)
                {
                    if (vdXp.PropValue.GetType() == typeof(int))
                    {
                        if ((int)vdXp.PropValue == rowIdx)
                        {
                            return vdFig;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when the highest-index figure carrying rowIdx is not an insert, even if an
        /// earlier insert carries the same value, because getVdFigure stops at its first hit.
        /// </summary>
        public static vdInsert getVdInsert(vdEntities entities, string propName, int rowIdx)
        {
            vdFigure vdFig = getVdFigure(entities, propName, rowIdx);

            if (vdFig is vdInsert)
            {
                return vdFig as vdInsert;
            }

            return null;
        }

        /// <summary>
        /// Collects every top-level insert in this list whose block name equals blkName under an
        /// exact, case-sensitive comparison; inserts nested inside other blocks are not entered.
        /// The list comes out in reverse entity order.
        /// </summary>
        public static List<vdInsert> getVdInsert(vdEntities entities, string blkName)
        {
            List<vdInsert> lstInsert = new List<vdInsert>();
            for (int i = entities.Count - 1; i >= 0; i--)
            {
                vdFigure vdFig = entities[i];
                if (vdFig is vdInsert)
                {
                    vdInsert vdInsert = vdFig as vdInsert;
                    if (vdInsert.Block.Name == blkName)
                    {
                        lstInsert.Add(vdInsert);
                    }
                }
            }
            return lstInsert;
        }

        /// <summary>
        /// Searches the entities of every block definition in index order, then the active layout.
        /// Inserts nested inside blocks are therefore found here, and they come before the layout's
        /// inserts in the result.
        /// </summary>
        public static List<vdInsert> getVdInsert(vdDocument vdDoc, string blkName)
        {
            List<vdInsert> lstInsert = new List<vdInsert>();
            for (int i = 0; i < vdDoc.Blocks.Count; i++)
            {
                List<vdInsert> lstInsertBlk = VDraw.getVdInsert(vdDoc.Blocks[i].Entities, blkName);
                lstInsert.AddRange(lstInsertBlk);
            }
            List<vdInsert> lstInsertDoc = VDraw.getVdInsert(vdDoc.ActiveLayOut.Entities, blkName);
            lstInsert.AddRange(lstInsertDoc);
            return lstInsert;
        }

        /// <summary>
        /// Explodes a clone of the insert rather than the insert itself, so the original stays
        /// intact. The figure returned belongs to the clone's exploded set, not to the drawing.
        /// </summary>
        public static vdFigure getVdFigure(vdDocument vdDoc, vdInsert vdInsert, string TagValue)
        {
            vdInsert newVdInsert = vdInsert.Clone(vdDoc) as vdInsert;

            vdEntities vdEntities = newVdInsert.Explode();

            foreach (vdFigure vdFig in vdEntities)
            {
                vdXProperty vdxPropTag = vdFig.XProperties.FindName("TAG");
                if (vdxPropTag != null)
                {
                    // Only the stored TAG value is trimmed. A TagValue with leading or trailing
                    // spaces can never match.
                    if (vdxPropTag.PropValue.ToString().Trim() == TagValue)
                    {
                        return vdFig;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike getVdFigure above, this explodes the given insert directly with no clone. The
        /// figure returned is one of the exploded pieces, matched by trimmed TAG text.
        /// </summary>
        public static vdFigure getVdInsertFigure(vdDocument vdDoc, vdInsert vdInsert, string TagValue)
        {
            vdEntities vdEntities = vdInsert.Explode();

            foreach (vdFigure vdFig in vdEntities)
            {
                vdXProperty vdxPropTag = vdFig.XProperties.FindName("TAG");
                if (vdxPropTag != null)
                {
                    if (vdxPropTag.PropValue.ToString().Trim() == TagValue)
                    {
                        return vdFig;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Depth-first search by TAG through a block and its nested inserts. When an insert is met,
        /// its block is searched before the insert's own TAG is checked. So if an insert and a
        /// figure inside it both carry the tag, the inner figure is returned.
        /// </summary>
        public static vdFigure GetVdFigureBlock(vdBlock vdBlock, string TagValue)
        {
            vdEntities vdEntities = vdBlock.Entities;

            foreach (vdFigure vdFig in vdEntities)
            {
                // Search inner insert recursively and return found value
                if (vdFig is vdInsert)
                {
                    vdFigure nestedFig = VDraw.GetVdFigureBlock((vdFig as vdInsert).Block, TagValue);
                    if (nestedFig != null)
                        return nestedFig;
                }

                vdXProperty vdxPropTag = vdFig.XProperties.FindName("TAG");
                if (vdxPropTag != null)
                {
                    if (vdxPropTag.PropValue.ToString().Trim() == TagValue)
                    {
                        return vdFig;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Collects every figure with the TAG rather than the first one. Matches from a nested
        /// block come before the insert that holds them. A block inserted twice contributes its
        /// figures twice, so the list can hold duplicates.
        /// </summary>
        public static List<vdFigure> GetVdFigureListBlock(vdBlock vdBlock, string TagValue)
        {
            List<vdFigure> lstvdFigure = new List<vdFigure>();
            vdEntities vdEntities = vdBlock.Entities;
            foreach (vdFigure vdFig in vdEntities)
            {
                // Search inner insert recursively and return found value
                if (vdFig is vdInsert)
                {
                    List<vdFigure> lstNestedFigure = VDraw.GetVdFigureListBlock((vdFig as vdInsert).Block, TagValue);
                    if (lstNestedFigure.Count > 0)
                        lstvdFigure.AddRange(lstNestedFigure);
                }

                vdXProperty vdxPropTag = vdFig.XProperties.FindName("TAG");
                if (vdxPropTag != null)
                {
                    if (vdxPropTag.PropValue.ToString().Trim() == TagValue)
                    {
                        lstvdFigure.Add(vdFig);
                    }
                }
            }

            return lstvdFigure;
        }

        /// <summary>
        /// Finds the first insert, at any depth, whose block is named blkName. Each insert's own
        /// block name is checked before its contents are searched, so an outer match wins over a
        /// nested one.
        /// </summary>
        public static vdFigure getVdFigureBlock1(vdBlock vdBlock, string blkName)
        {
            vdEntities vdEntities = vdBlock.Entities;
            for (int i = 0; i < vdEntities.Count; i++)
            {
                vdFigure vdFig = vdEntities[i];
                if (vdFig is vdInsert)
                {
                    vdBlock insBlock = (vdFig as vdInsert).Block;
                    if (insBlock.Name == blkName)
                    {
                        return vdFig;
                    }
                    // Search inner insert recursively and return found value
                    vdFigure nestedFig = VDraw.getVdFigureBlock1(insBlock, blkName);
                    if (nestedFig != null)
                        return nestedFig;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches leaders by the string form of the property value with no trimming, scanning from
        /// last to first like the other entity-list lookups.
        /// </summary>
        public static vdLeader getVdLeader(vdEntities entities, string propName, string propValue)
        {
            for (int i = entities.Count - 1; i >= 0; i--)
            {
                vdFigure vdFig = entities[i];
                if (vdFig is vdLeader)
                {
                    vdLeader vdLeader = vdFig as vdLeader;
                    vdXProperty vdXp = vdLeader.XProperties.FindName(propName);
                    if (vdXp != null)
                    {
                        if (vdXp.PropValue.ToString() == propValue)
                        {
                            return vdLeader;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces each insert in the layout with its exploded pieces. Because the pieces are
        /// appended at the end of the list, the loop reaches them later, and nested inserts are
        /// exploded in turn.
        /// </summary>
        public static void ExplodeDrawing(vdDocument vdDoc)
        {
            vdEntities entities = vdDoc.ActionLayout.Entities; 
            for (int i = 0; i < entities.Count; i++)
            {
                vdFigure vdFig = entities[i];
                if (vdFig is vdInsert)
                {
                    vdEntities newEntities = vdFig.Explode(); // explode entities
                    if (newEntities != null)
                    {
                        vdDoc.ActionLayout.Entities.RemoveAt(i);
                        for (int j = 0; j < newEntities.Count; j++)
                            vdDoc.ActionLayout.Entities.AddItem(newEntities[j]);
                        i--;
                    }
                }
            }
        }

        public static void ZoomAll(vdDocument vdDoc)
        {
            vdDoc.ZoomAll();
            vdDoc.Redraw(true);
        }

        /// <summary>
        /// Zooms to the drawing extents through the command action with the "E" option, then forces
        /// a redraw.
        /// </summary>
        public static void ZoomExtend(vdDocument vdDoc)
        {
            vdDoc.CommandAction.Zoom("E", 0, 0);
            vdDoc.Redraw(true);
        }

        /// <summary>
        /// Posts the command to the control's command line instead of calling a zoom method, so the
        /// user picks the window interactively.
        /// </summary>
        public static void ZoomWindow(vdFramedControl vdControl)
        {
            vdControl.CommandLine.PostExecuteCommand("zw");
        }

        /// <summary>
        /// Posts "pan" to the control's command line so the user pans interactively, the same way
        /// ZoomWindow starts its zoom.
        /// </summary>
        public static void Pan(vdFramedControl vdControl)
        {
            vdControl.CommandLine.PostExecuteCommand("pan");
        }

        /// <summary>
        /// The document is saved as VDML into a temp folder and reopened in a separate VDComp.
        /// Explode and layer filtering then change only that copy, and the copy is written to
        /// filePath in the format chosen by extension. Returns false as soon as the temp save
        /// fails.
        /// </summary>
        private static bool Save(string filePath, string tempFolder, vdDocument vdDoc, List<string> layers, bool explode)
        {
            string stExt = Path.GetExtension(filePath);
            string stTempFileName = null;
            // Example: "plan.dwg" gives the temp name "plan.vdml"; "plan.vdml" keeps its name.
            if (stExt != ".vdml")
            {
                stTempFileName = Path.GetFileNameWithoutExtension(filePath);
                stTempFileName += ".vdml";
            }
            else
            {
                stTempFileName = Path.GetFileName(filePath);
            }

            // When the caller gives no folder, a fresh one is made next to the system temp path,
            // named "_" plus a timestamp down to fractions of a second, so that separate calls do
            // not collide.
            if (tempFolder == null)
            {
                tempFolder = Path.GetTempPath();
                tempFolder = tempFolder + "_" + DateTime.Now.ToString("yyyyMMddHHmmss.fffffff");
                if (!Directory.Exists(tempFolder))
                    Directory.CreateDirectory(tempFolder);
            }

            string stTempFilePath = Path.Combine(tempFolder, stTempFileName);

            // The live document is saved only to this temp path. Everything after this line works
            // on the reopened copy.
            bool isSaved = vdDoc.SaveAs(stTempFilePath);

            if (isSaved)
            {
                VDComp vdComp = new VDComp();

                vdComp.OpenVDML(stTempFilePath);

                vdDocument vdCopyDoc = vdComp.vdDoc;

                if (explode)
                {
                    // Exploding comes before the layer filter. Pieces of an exploded insert are
                    // then judged by their own layers, not by the layer of the insert they came
                    // from.
                    VDraw.ExplodeDrawing(vdCopyDoc);
                }

                VDraw.KeepOnlyLayers(vdCopyDoc, layers);
                
                vdCopyDoc.Purge();
                
                // The extension comparisons are case-sensitive, so ".DWG" or ".PDF" falls through
                // to the final SaveAs branch.
                if (stExt == ".dxf" || stExt == ".dwg")
                {
                    isSaved = vdxFcnv.ConversionUtilities.SaveDwg(vdCopyDoc, filePath);
                }
                else if (stExt == ".pdf")
                {
                    isSaved = vdCopyDoc.SaveAs(filePath, null);
                }
                else if (stExt == ".vds")
                {
                    isSaved = vdCopyDoc.ExportScript(filePath, default(vdDocument.ExportScriptFlags), 6, null, 1024, null);
                }
                else
                {
                    isSaved = vdCopyDoc.SaveAs(filePath);
                }
                
                // The temp VDML file is removed and the copy disposed only in the success branch.
                // The folder delete below runs either way.
                if (File.Exists(stTempFilePath))
                    File.Delete(stTempFilePath);
                
                vdCopyDoc.Dispose();
            }

            // Deletes the temp folder recursively in every case, whether it was created above or
            // passed in by the caller, so anything else inside it is removed too.
            Directory.Delete(tempFolder, true);

            return isSaved;
        }

        /// <summary>
        /// Does nothing for a null or empty list. Otherwise it passes the first listed layer to
        /// SetActiveLayer and then filters the layout's top-level entities.
        /// </summary>
        private static void KeepOnlyLayers(vdDocument vdDoc, List<string> layers)
        {
            if (layers != null)
            {
                if (layers.Count > 0)
                {
                    VDraw.SetActiveLayer(vdDoc, layers[0]);
                    vdEntities vdEntities = vdDoc.ActionLayout.Entities;
                    VDraw.KeepOnlyLayers(layers, vdEntities);
                }
            }
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift entities that are still unvisited. A figure
        /// on an unlisted layer is removed whole, contents included. An insert on a listed layer is
        /// kept, its block's entities are filtered recursively, and the insert is updated
        /// afterwards.
        /// </summary>
        private static void KeepOnlyLayers(List<string> layers, vdEntities entities)
        {
            if (layers != null)
            {
                if (layers.Count > 0)
                {
                    for (int i = entities.Count - 1; i >= 0; i--)
                    {
                        vdFigure vdFig = entities[i];
                        string stLayerName = vdFig.Layer.Name;
                        // List.Contains compares layer names exactly and case-sensitively.
                        if (layers.Contains(stLayerName))
                        {

                            if (vdFig is vdInsert)
                            {
                                vdInsert vdInsert = vdFig as vdInsert;
                                // The block definition is shared, so filtering it changes every
                                // insert of that block in this document. Inside Save this document
                                // is the temporary copy.
                                vdEntities blkEntities = vdInsert.Block.Entities;
                                VDraw.KeepOnlyLayers(layers, blkEntities);
                                vdInsert.Update();
                            }
                        }
                        else
                        {
                            entities.RemoveAt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the localized dialog and reports the result through the "success_save" or
        /// "err_save" message keys. The explode, layer and temp-folder options are passed on
        /// unchanged.
        /// </summary>
        public static void SaveVDMLDialog(vdDocument vdDoc, string defaultFileName = null, bool explode = false, List<string> layers = null, string tempFolder = null)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.ShowHelp = true;
                sfd.InitialDirectory = "";
                sfd.Title = "Save as vdml file";
                sfd.DefaultExt = "vdml";
                sfd.Filter = "vdml file (*.vdml)|*.vdml";
                sfd.FilterIndex = 0;
                sfd.RestoreDirectory = true;

                if (defaultFileName != null)
                {
                    sfd.FileName = defaultFileName;
                }

                InterfaceHelper.InterfaceHelper.ChangeLanguageFileDialog(sfd);
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    if (VDraw.SaveVDML(vdDoc, sfd.FileName, explode, layers, tempFolder))
                    {
                        Utilities.MessageBoxUtil.GetDialogResult("success_save");
                    }
                    else
                    {
                        Utilities.MessageBoxUtil.GetDialogResult("err_save");
                    }
                }
            }
        }

        /// <summary>
        /// Offers image extensions but hands the chosen path to SaveVDML, the same route the VDML
        /// dialog uses, so the output comes from SaveAs or Save with that extension.
        /// </summary>
        public static void SaveImageDialog(vdDocument vdDoc, string defaultFileName = null, bool explode = false, List<string> layers = null, string tempFolder = null)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.ShowHelp = true;
                sfd.InitialDirectory = "";
                sfd.Title = "Save as image file";
                sfd.DefaultExt = "jpg";
                sfd.Filter = "JPEG Image (*.jpg)|*.jpg|SVG Image (*.svg)|*.svg|Bitmap Image (.bmp)|*.bmp|Png Image (.png)|*.png";
                sfd.FilterIndex = 0;
                sfd.RestoreDirectory = true;

                if (defaultFileName != null)
                {
                    sfd.FileName = defaultFileName;
                }

                InterfaceHelper.InterfaceHelper.ChangeLanguageFileDialog(sfd);
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    // With no layers and no explode, this becomes a plain vdDoc.SaveAs on the
                    // image path.
                    if (VDraw.SaveVDML(vdDoc, sfd.FileName, explode, layers, tempFolder))
                    {
                        Utilities.MessageBoxUtil.GetDialogResult("success_save");
                    }
                    else
                    {
                        Utilities.MessageBoxUtil.GetDialogResult("err_save");
                    }
                }
            }
        }

        /// <summary>
        /// Routes to the five-parameter SaveVDS overload, because it passes all five arguments
        /// explicitly.
        /// </summary>
        public static void SaveVDSDialog(vdDocument vdDoc, string defaultFileName = null, bool explode = false, List<string> layers = null, string tempFolder = null)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.ShowHelp = true;
                sfd.InitialDirectory = "";
                sfd.Title = "Save as vds file";
                sfd.DefaultExt = "vds";
                sfd.Filter = "VDS File (*.vds)|*.vds";
                sfd.FilterIndex = 0;
                sfd.RestoreDirectory = true;

                if (defaultFileName != null)
                {
                    sfd.FileName = defaultFileName;
                }

                InterfaceHelper.InterfaceHelper.ChangeLanguageFileDialog(sfd);
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    if (VDraw.SaveVDS(vdDoc, sfd.FileName, explode, layers, tempFolder))
                    {
                        Utilities.MessageBoxUtil.GetDialogResult("success_save");
                    }
                    else
                    {
                        Utilities.MessageBoxUtil.GetDialogResult("err_save");
                    }
                }
            }
        }

        /// <summary>
        /// Uses the control's active document with the default options: no explode, no layer
        /// filter, a direct SaveAs.
        /// </summary>
        public static bool SaveVDML(vdFramedControl vdCtr, string filePath) // Default VDML
        {
            return SaveVDML(vdCtr.BaseControl.ActiveDocument, filePath);
        }

        /// <summary>
        /// Purge runs on the caller's live document in both branches, including the branch where
        /// Save then works on a copy.
        /// </summary>
        public static bool SaveVDML(vdDocument vdDoc, string filePath, bool explode = false, List<string> layers = null, string tempFolder = null) // Default VDML
        {
            vdDoc.Purge();
            // A non-empty layer list or explode = true sends the call through the temp-copy route.
            // Otherwise the document is saved as it stands.
            if ((layers != null && layers.Count > 0) | explode)
            {
                return Save(filePath, tempFolder, vdDoc, layers, explode);
            }
            else
            {
                return vdDoc.SaveAs(filePath);
            }
        }

        /// <summary>
        /// Same flow as the other save dialogs, restricted to the dwg filter, and it ends in
        /// SaveDWG.
        /// </summary>
        public static void SaveDWGDialog(vdDocument vdDoc, string defaultFileName = null, bool explode = false, List<string> layers = null, string tempFolder = null)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.ShowHelp = true;
                sfd.InitialDirectory = "";
                sfd.Title = "Save as dwg file";
                sfd.DefaultExt = "dwg";
                sfd.Filter = "dwg file (*.dwg)|*.dwg";
                sfd.FilterIndex = 0;
                sfd.RestoreDirectory = true;

                if (defaultFileName != null)
                {
                    sfd.FileName = defaultFileName;
                }

                InterfaceHelper.InterfaceHelper.ChangeLanguageFileDialog(sfd);
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    if (VDraw.SaveDWG(vdDoc, sfd.FileName, explode, layers, tempFolder))
                    {
                        Utilities.MessageBoxUtil.GetDialogResult("success_save");
                    }
                    else
                    {
                        Utilities.MessageBoxUtil.GetDialogResult("err_save");
                    }
                }
            }
        }

        public static bool SaveDWG(vdFramedControl vdCtr, string filePath, bool explode = false, List<string> layers = null, string tempFolder = null)
        {
            return SaveDWG(vdCtr.BaseControl.ActiveDocument, filePath, explode, layers, tempFolder);
        }

        /// <summary>
        /// The direct branch writes through vdxFcnv.ConversionUtilities.SaveDwg, the same converter
        /// Save uses for .dwg and .dxf, so the DXF dialog also ends here.
        /// </summary>
        public static bool SaveDWG(vdDocument vdDoc, string filePath, bool explode = false, List<string> layers = null, string tempFolder = null)
        {
            vdDoc.Purge();
            if ((layers != null && layers.Count > 0) | explode)
            {
                return Save(filePath, tempFolder, vdDoc, layers, explode);
            }
            else
            {
                return vdxFcnv.ConversionUtilities.SaveDwg(vdDoc, filePath);
            }
        }

        /// <summary>
        /// Calls SaveDWG rather than a DXF-specific method. The converter receives the .dxf path as
        /// chosen.
        /// </summary>
        public static void SaveDXFDialog(vdDocument vdDoc, string defaultFileName = null, bool explode = false, List<string> layers = null, string tempFolder = null)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.ShowHelp = true;
                sfd.InitialDirectory = "";
                sfd.Title = "Save as dxf file";
                sfd.DefaultExt = "dxf";
                sfd.Filter = "dxf file (*.dxf)|*.dxf";
                sfd.FilterIndex = 0;
                sfd.RestoreDirectory = true;

                if (defaultFileName != null)
                {
                    sfd.FileName = defaultFileName;
                }

                InterfaceHelper.InterfaceHelper.ChangeLanguageFileDialog(sfd);
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    if (VDraw.SaveDWG(vdDoc, sfd.FileName, explode, layers, tempFolder))
                    {
                        Utilities.MessageBoxUtil.GetDialogResult("success_save");
                    }
                    else
                    {
                        Utilities.MessageBoxUtil.GetDialogResult("err_save");
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the other save dialogs, with the pdf filter, ending in SavePDF.
        /// </summary>
        public static void SavePDFDialog(vdDocument vdDoc, string defaultFileName = null, bool explode = false, List<string> layers = null, string tempFolder = null)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.ShowHelp = true;
                sfd.InitialDirectory = "";
                sfd.Title = "Save as pdf file";
                sfd.DefaultExt = "pdf";
                sfd.Filter = "pdf file (*.pdf)|*.pdf";
                sfd.FilterIndex = 0;
                sfd.RestoreDirectory = true;

                if (defaultFileName != null)
                {
                    sfd.FileName = defaultFileName;
                }

                InterfaceHelper.InterfaceHelper.ChangeLanguageFileDialog(sfd);
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    if (VDraw.SavePDF(vdDoc, sfd.FileName, explode, layers, tempFolder))
                    {
                        Utilities.MessageBoxUtil.GetDialogResult("success_save");
                    }
                    else
                    {
                        Utilities.MessageBoxUtil.GetDialogResult("err_save");
                    }
                }
            }
        }

        /// <summary>
        /// The call resolves to the vdDocument overload below with its defaults, so it never
        /// explodes or filters layers.
        /// </summary>
        public static bool SavePDF(vdFramedControl vdCtr, string filePath)
        {
            return SavePDF(vdCtr.BaseControl.ActiveDocument, filePath);
        }

        /// <summary>
        /// The direct branch calls SaveAs with a second, null argument, matching the .pdf branch in
        /// Save.
        /// </summary>
        public static bool SavePDF(vdDocument vdDoc, string filePath, bool explode = false, List<string> layers = null, string tempFolder = null)
        {
            vdDoc.Purge();
            if ((layers != null && layers.Count > 0) | explode)
            {
                return Save(filePath, tempFolder, vdDoc, layers, explode);
            }
            else
            {
                return vdDoc.SaveAs(filePath, null);
            }
        }

        /// <summary>
        /// The direct branch exports a script with the same arguments as the .vds branch in Save.
        /// The overload at the end of the file passes 0 instead of 1024 in the fifth argument.
        /// </summary>
        public static bool SaveVDS(vdDocument vdDoc, string filePath, bool explode = false, List<string> layers = null, string tempFolder = null)
        {
            vdDoc.Purge();
            if ((layers != null && layers.Count > 0) | explode)
            {
                return Save(filePath, tempFolder, vdDoc, layers, explode);
            }
            else
            {
                return vdDoc.ExportScript(filePath, default(vdDocument.ExportScriptFlags), 6, null, 1024, null);
            }
        }

        /// <summary>
        /// Purges the document, then sets up the model's printer: paper by name (default "A4"),
        /// landscape, black and white, extents as the print area, scale to fit, centred. Update
        /// comes after those settings, and the preview form is initialised last.
        /// </summary>
        public static void AdjustPrint(vdDocument vdDoc, string paperSize = "A4")
        {
            vdDoc.Purge();
            vdPrint vdPrint = vdDoc.Model.Printer;
            vdPrint.SelectPaper(paperSize);
            vdPrint.LandScape = true;
            vdPrint.OutInBlackWhite = true;
            vdPrint.PrintExtents();
            vdPrint.PrintScaleToFit();
            vdPrint.CenterDrawingToPaper();
            vdPrint.Update();

            vdPrint.InitializePreviewFormProperties(true, true, false, false);
        }

        /// <summary>
        /// Opens the library's print dialog on the active document through the command action.
        /// </summary>
        public static void Print(vdDocument vdDoc)
        {
            vdDoc.CommandAction.CmdPrintDialog("E", "F");
        }

        /// <summary>
        /// A two-argument call like this one resolves to the exact two-parameter SaveVDS overload
        /// below, not to the one with optional parameters.
        /// </summary>
        public static bool SaveVDS(vdFramedControl vdCtr, string filePath)
        {
            return SaveVDS(vdCtr.BaseControl.ActiveDocument, filePath);
        }

        /// <summary>
        /// Purges the document and exports with 0 where the five-parameter overload passes 1024.
        /// The two overloads therefore write with different settings.
        /// </summary>
        public static bool SaveVDS(vdDocument vdDoc, string filePath)
        {
            vdDoc.Purge();
            return vdDoc.ExportScript(filePath, default(vdDocument.ExportScriptFlags), 6, null, 0, null);
        }

        /// <summary>
        /// Recursively walks the whole control tree. Every VDControl found gets the scheme, and its
        /// own children are still visited afterwards.
        /// </summary>
        public static void UpdateVDScheme(Control ctr, SchemeData sd, bool isTester)
        {
            if (ctr is VDControl)
            {
                (ctr as VDControl).UpdateScheme(sd, isTester);
            }

            if (ctr.Controls.Count > 0)
            {
                foreach (Control item in ctr.Controls)
                {
                    VDraw.UpdateVDScheme(item, sd, isTester);
                }
            }
        }

        /// <summary>
        /// Loads every .PAT file in the folder into the active document's hatch patterns. A file
        /// that throws is logged and skipped, so the rest still load. A missing folder loads
        /// nothing.
        /// </summary>
        public static void LoadHatchProperties(vdFramedControl vdFControl, string hatchFolder)
        {
            if (Directory.Exists(hatchFolder))
            {
                List<string> lstPatFiles = Directory.GetFiles(hatchFolder, "*.PAT").ToList<string>();
                foreach (string stPatFile in lstPatFiles)
                {
                    try
                    {
                        vdFControl.BaseControl.ActiveDocument.HatchPatterns.Load(stPatFile, true);
                    }
                    catch (Exception ex)
                    {
                        new Utilities.Diagnostic.ErrorLogger(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the "draw_start_&lt;title&gt;" and "draw_end_&lt;title&gt;" tag cells. The
        /// checkbox column is one to the right of the start cell, and the action column one
        /// further. Example: a start tag at row 10, column 3 gives a checkbox column of 4 and
        /// ptActionColIdx 5. Without both tags, the result is an empty list and ptActionColIdx
        /// stays 2.
        /// </summary>
        public static List<int> returnDrawingRows(SheetView svDrawing, Dictionary<string, Cell> dicTagCell, string stTitle, out int ptActionColIdx)
        {
            ptActionColIdx = 2;

            //Generate draw rows
            List<int> lstDrawRows = new List<int>();
            string stStartTitle = "draw_start_" + stTitle;
            string stEndTitle = "draw_end_" + stTitle;
            if (dicTagCell.ContainsKey(stStartTitle) && dicTagCell.ContainsKey(stEndTitle))
            {
                Cell ptcStart = dicTagCell[stStartTitle];
                Cell ptcEnd = dicTagCell[stEndTitle];

                // The Point holds X as the row and Y as the column, so Y + 1 is the column to the
                // right of the checkbox column.
                Point ptCBShowIsSelected = new Point(ptcStart.Row.Index, ptcStart.Column.Index + 1);
                ptActionColIdx = ptCBShowIsSelected.Y + 1;

                // The returned rows are whatever GetCheckBoxValues reports for the checkbox
                // column, from the start row down to the end tag's row.
                lstDrawRows = SheetViewHelper.GetCheckBoxValues(svDrawing, ptCBShowIsSelected, ptcEnd.Row.Index);
            }

            return lstDrawRows;
        }

        /// <summary>
        /// Runs the "setting" section row by row, raising a progress event before each row. A
        /// "DRAW_xxx" action starts the nested script section "xxx"; any other action is passed to
        /// RunCommand.
        /// </summary>
        public static void ExecuteDrawSetting(VDraw vdraw, SheetView svDrawing, Dictionary<string, Cell> dicTagCell)
        {
            List<int> lstDrawSetting = VDraw.returnDrawingRows(svDrawing, dicTagCell, "setting", out int ptActionColIdx);
            for (int i = 0; i < lstDrawSetting.Count; i++)
            {
                // Integer percentage of rows started. With 4 rows the values are 25, 50, 75 and
                // 100.
                int intPercentage = ((i + 1) * 100) / lstDrawSetting.Count;
                Utilities.Event.Throw("Execute Drawing Command", "", intPercentage);
                int rowIdx = lstDrawSetting[i];
                Cell ptcAction = svDrawing.Cells[rowIdx, ptActionColIdx];
                string stAction = ptcAction.Value.ToString();
                if (stAction.Contains("DRAW_"))
                {
                    // Takes the three cells right of the action column as the script's arguments.
                    // Example: "DRAW_Frame" gives the lowercase title "frame", so its tags must be
                    // "draw_start_frame" and "draw_end_frame".
                    List<Cell> lstCell = SheetViewHelper.returnCells(svDrawing, rowIdx, ptActionColIdx + 1, 3);
                    string stDrawTitle = stAction.Replace("DRAW_", "").ToLower();
                    VDraw.ExecuteDrawingScript(vdraw, svDrawing, dicTagCell, stDrawTitle, lstCell);
                }
                else 
                    vdraw.RunCommand(ptcAction, svDrawing);
            }
        }

        /// <summary>
        /// Needs exactly three argument cells and a non-empty row list, and returns silently
        /// otherwise. The section's commands run between CreateBlock, with the first cell, and
        /// EndBlock, and then InsertBlock receives all three cells.
        /// </summary>
        public static void ExecuteDrawingScript(VDraw vdraw, SheetView svDrawing, Dictionary<string, Cell> dicTagCell, string stTitle, List<Cell> cells)
        {
            if (cells.Count != 3)
                return;

            int ptActionColIdx;
            //Generate draw rows
            List<int> lstDrawRows = VDraw.returnDrawingRows(svDrawing, dicTagCell, stTitle, out ptActionColIdx);
            
            //Run drawing command.
            if (lstDrawRows.Count == 0)
                return;

            vdBlock vdBlock = vdraw.CreateBlock(cells[0]);
            
            // If CreateBlock returns null, no command runs, and neither EndBlock nor InsertBlock
            // is called.
            if (vdBlock != null)
            {
                for (int i = 0; i < lstDrawRows.Count; i++)
                {
                    int rowIdx = lstDrawRows[i];
                    Cell ptcAction = svDrawing.Cells[rowIdx, ptActionColIdx];
                
                    vdraw.RunCommand(ptcAction, svDrawing);
                }

                vdraw.EndBlock();
                vdraw.InsertBlock(cells);
            }
        }
    }
}
