/*
 * Hosts a VDComp drawing view under a toolbar and routes the toolbar's buttons to VDraw helpers
 * for zooming, panning, printing and exporting the document fetched from that view at
 * construction. Callers configure it after construction: UpdateScheme decides which export formats
 * show, SetExportDrawingLayers picks layers per format, SetDatabase enables the tag tools that
 * save back into a database archive, and SetLanguage sets the dialog language. The explode
 * toggle's state is held in _explode and passed to every export except the image one. Spread and
 * regenerate clicks are handed on to the btnSpreadClick and btnRegenClick events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using vdControls;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using vdSelect = VectorDraw.Professional.vdCollections.vdSelection;
using VectorDraw.Professional.vdPrimaries;
using DataShared;
using Utilities;
using FarPoint.Win.Spread;

namespace VDrawHelper
{
    public partial class VDControl : System.Windows.Forms.UserControl
    {
        #region Class Variables

        /// <summary>
        /// Drawing view placed in the lower table cell; _vdFrameControl and _vdDoc are read from it
        /// once in the constructor and used by every tool handler.
        /// </summary>
        private VDComp _vdComp;
        private vdFramedControl _vdFrameControl;
        private vdDocument _vdDoc;
        /// <summary>
        /// Mirrors the explode button's checked state; it starts false.
        /// </summary>
        private bool _explode;

        /// <summary>
        /// Relative base name for per-export temporary folders; it is also handed to the tag list
        /// dialog.
        /// </summary>
        private string _tempFolder = "temp";
        private DataShared.LanguageEnum _selectedLanguage;
        private string _dbFilePath;
        private string _dbZipCode;
        private string _zipFileEntry;
        private bool _isTester;
        private Dictionary<string, List<string>> _exportDrawingLayers;
        private SheetView _svDrawing;
        #endregion

        public VDControl()
        {
            InitializeComponent();

            _vdComp = new VDComp();
            _vdComp.Dock = DockStyle.Fill;
            _vdFrameControl = _vdComp.GetVDFrame();
            VDraw.getDefaultVDFrameControl(_vdFrameControl);
            _vdDoc = _vdComp.vdDoc;
            // Row 1 is the percent-sized row under the 28-pixel toolbar row, so the drawing fills
            // the rest of the control.
            this.tableLayoutPanel1.Controls.Add(this._vdComp, 0, 1);
            // The tag tools stay hidden until SetDatabase receives a non-empty path.
            btnTagTable.Visible = btnAddTag.Visible = toolStripSeparator2.Visible = false;
            toolStripEx1.ShowItemToolTips = true;
            // The designer starts the button checked; assigning the false _explode unchecks it,
            // which raises CheckStateChanged and keeps _explode false, so exports start
            // unexploded.
            btnExplode.Checked = _explode;
            // Shows every export item until UpdateScheme narrows them.
            update();
        }
        private void update()
        {
            bool vml = true, img = true, dwg = true, dxf = true, pdf = true, vds = true;

            vDMLToolStripMenuItem.Visible = vml;
            dWGToolStripMenuItem.Visible = dwg;
            dXFToolStripMenuItem.Visible = dxf;
            pDFToolStripMenuItem.Visible = pdf;
            iMAGEToolStripMenuItem.Visible = img;
            vDSToolStripMenuItem.Visible = vds;

            // The export drop-down, explode toggle and separator are shown together only when at
            // least one format item is visible.
            this.btnExport.Visible = vml || dwg || dxf || pdf || img || vds;
            this.btnExplode.Visible = this.btnExport.Visible;
            this.toolStripSeparator1.Visible = this.btnExport.Visible;
        }
        public string DefaultFileName { get; set; }
        public VDComp VdComp { get { return this._vdComp; } }

        public void SetSheetView(SheetView svDrawing)
        {
            this._svDrawing = svDrawing;
        }
        public void SetLanguage(DataShared.LanguageEnum language)
        {
            this._selectedLanguage = language;
        }
        /// <summary>
        /// The database archive the tag tools save the drawing into (entry zipFileEntry, pass code
        /// dbZipCode). The tag tools are shown while a database path is set.
        /// </summary>
        public void SetDatabase(string dbFilePath, string dbZipCode, string zipFileEntry)
        {
            this._dbFilePath = dbFilePath;
            this._dbZipCode = dbZipCode;
            this._zipFileEntry = zipFileEntry;
            btnTagTable.Visible = btnAddTag.Visible = toolStripSeparator2.Visible = !string.IsNullOrEmpty(dbFilePath);
        }
        /// <summary>
        /// Layers to keep per export format, keyed "vdml", "dwg", "dxf", "pdf", "vds"; a missing
        /// key or a null dictionary keeps all layers.
        /// </summary>
        public void SetExportDrawingLayers(Dictionary<string, List<string>> exportDrawingLayers)
        {
            this._exportDrawingLayers = exportDrawingLayers;
        }
        public void UpdateScheme(SchemeData sd, bool isTester)
        {
            _isTester = isTester;
            bool vml = false, img = false, dwg = false, dxf = false, pdf = false, vds = false;
            // With a null scheme, the four scheme-driven formats stay hidden.
            if (sd != null)
            {
                vml = sd.Contains(SchemeData.ExportDrawings, SchemeData.ExportVDML);
                dwg = sd.Contains(SchemeData.ExportDrawings, SchemeData.ExportDWG);
                dxf = sd.Contains(SchemeData.ExportDrawings, SchemeData.ExportDXF);
                pdf = sd.Contains(SchemeData.ExportDrawings, SchemeData.ExportPDF);
            }

            // Image and VDS export are offered only to testers, whatever the scheme says.
            vds = img = isTester;

            vDMLToolStripMenuItem.Visible = vml;
            dWGToolStripMenuItem.Visible = dwg;
            dXFToolStripMenuItem.Visible = dxf;
            pDFToolStripMenuItem.Visible = pdf;
            iMAGEToolStripMenuItem.Visible = img;
            vDSToolStripMenuItem.Visible = vds;

            // The chained assignment gives all three items the same visibility: shown when any
            // format is.
            this.btnExport.Visible = this.btnExplode.Visible = this.toolStripSeparator1.Visible
                = vml | dwg | dxf | pdf | img | vds;
        }

        #region tool event

        private void btnZoomAll_Click(object sender, EventArgs e)
        {
            VDraw.ZoomAll(_vdDoc);
        }

        private void btnZoomExtend_Click(object sender, EventArgs e)
        {
            VDraw.ZoomExtend(_vdDoc);
        }

        private void btnZoomWindow_Click(object sender, EventArgs e)
        {
            VDraw.ZoomWindow(_vdFrameControl);
        }

        private void btnPan_Click(object sender, EventArgs e)
        {
            VDraw.Pan(_vdFrameControl);
        }

        private void vDMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<string> layers = null;
            if (_exportDrawingLayers != null)
            {
                // ContainsKey guards the lookup so that a missing key leaves layers null instead
                // of throwing KeyNotFoundException.
                if (_exportDrawingLayers.ContainsKey("vdml"))
                {
                    layers = _exportDrawingLayers["vdml"];
                }
            }

            string tempFolder = _tempFolder;
            // The fffffff format adds seven fraction-of-second digits, giving "temp_" plus 21
            // digits, so quick successive exports get separate folders under the current working
            // directory.
            tempFolder += "_" + DateTime.Now.ToString("yyyyMMddHHmmssfffffff");
            {
                if (!System.IO.Directory.Exists(tempFolder))
                    System.IO.Directory.CreateDirectory(tempFolder);
            }
            try
            {
                // Only the VDML export gets a temporary folder; the other formats pass null.
                VDraw.SaveVDMLDialog(_vdDoc, DefaultFileName, _explode, layers, tempFolder);
            }
            finally
            {
                // Deletes recursively, so anything the save left in the folder is lost, also when
                // the save throws.
                if (System.IO.Directory.Exists(tempFolder))
                    System.IO.Directory.Delete(tempFolder, true);
            }
        }

        private void dWGToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<string> layers = null;
            if (_exportDrawingLayers != null)
            {
                if (_exportDrawingLayers.ContainsKey("dwg"))
                {
                    layers = _exportDrawingLayers["dwg"];
                }
            }
            VDraw.SaveDWGDialog(_vdDoc, DefaultFileName, _explode, layers, null);
        }

        private void dXFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<string> layers = null;
            if (_exportDrawingLayers != null)
            {
                if (_exportDrawingLayers.ContainsKey("dxf"))
                {
                    layers = _exportDrawingLayers["dxf"];
                }
            }
            VDraw.SaveDXFDialog(_vdDoc, DefaultFileName, _explode, layers, null);
        }

        private void pDFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<string> layers = null;
            if (_exportDrawingLayers != null)
            {
                if (_exportDrawingLayers.ContainsKey("pdf"))
                {
                    layers = _exportDrawingLayers["pdf"];
                }
            }

            VDraw.SavePDFDialog(_vdDoc, DefaultFileName, _explode, layers, null);
        }
        private void vDSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<string> layers = null;
            if (_exportDrawingLayers != null)
            {
                if (_exportDrawingLayers.ContainsKey("vds"))
                {
                    layers = _exportDrawingLayers["vds"];
                }
            }

            VDraw.SaveVDSDialog(_vdDoc, DefaultFileName, _explode, layers, null);
        }
        private void btnPrint_Click(object sender, EventArgs e)
        {
            // The "A4" adjustment is applied before Print is called on the same document.
            VDraw.AdjustPrint(_vdDoc, "A4");
            VDraw.Print(_vdDoc);
        }

        private void iMAGEToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Image export ignores the explode toggle and the layer settings, always passing false
            // and no layers.
            VDraw.SaveImageDialog(_vdDoc, DefaultFileName, false, null, null);
        }
        #endregion

        #region Button Events
        private void btnSpread_Click(object sender, EventArgs e)
        {
            // Disables the control during the handler so repeated clicks cannot start a second
            // request; it is enabled again even if a handler throws.
            this.Enabled = false;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // With no subscriber, the control is still briefly disabled and shows the wait
                // cursor.
                if (btnSpreadClick != null)
                    btnSpreadClick(sender, e);
            }
            finally
            {
                this.Cursor = Cursors.Default;
                this.Enabled = true;
            }
        }
        public event EventHandler btnSpreadClick;
        #endregion

        #region Button Explode
        private void btnExplode_CheckStateChanged(object sender, EventArgs e)
        {
            // Each export handler reads this at click time, so a toggle takes effect on the next
            // export.
            this._explode = this.btnExplode.Checked;
        }
        #endregion
        #region Contract Tag
        private void btnAddTag_Click(object sender, EventArgs e)
        {
            // Figures are gathered from every selection set of the document, and the tag is edited
            // only when exactly one figure results.
            List<vdFigure> selectedFigures = new List<vdFigure>();

            vdSelections selections = _vdDoc.Selections;
            if (selections != null)
            {
                foreach (vdSelect selection in selections)
                {
                    foreach (vdFigure figure in selection)
                    {
                        selectedFigures.Add(figure);
                    }
                }
            }
            string errorMessage = "";
            // Zero figures and several figures both yield "err_noselect"; with several, for
            // example two, every selection set is also emptied.
            if (selectedFigures.Count == 0 || selectedFigures.Count > 1)
            {
                errorMessage = "err_noselect";
                if (selectedFigures.Count > 1)
                {
                    _vdDoc.Selections.RemoveAll();
                }
            }

            DialogResult res = DialogResult.Cancel;
            if (errorMessage == "")
            {
                vdFigure vdf = selectedFigures[0];


                string txtTag = null;
                // An existing "TAG" extended property, trimmed, pre-fills the dialog; without one
                // the dialog gets null.
                vdXProperty xProperty = vdf.XProperties.FindName("TAG");
                if (xProperty != null)
                {
                    txtTag = xProperty.PropValue.ToString().Trim();
                }
                string tag;
                // On OK the tag is written to the figure, the whole document is saved to the
                // archive set by SetDatabase, and a success message follows; on Cancel nothing is
                // saved or shown.
                res = VDrawUIHelper.ShowDrawTagDialog(this._selectedLanguage, txtTag, out tag);
                if (res == DialogResult.OK)
                {
                    VDrawUIHelper.UpdateTag(vdf, tag);
                    VDrawUIHelper.SaveDoc(this.FindForm(), this._vdDoc, this._dbFilePath, this._dbZipCode, this._zipFileEntry, null);
                }
            }

            if (errorMessage != "")
            {
                MessageBoxUtil.GetDialogResult(errorMessage, (string)null);
            }
            else
            {
                if (res == DialogResult.OK)
                {
                    MessageBoxUtil.GetDialogResult("success_save", (string)null);
                }
            }
        }

        private void btnTagTable_Click(object sender, EventArgs e)
        {
            // The using block disposes the dialog once ShowDialog returns.
            using (var frm = new InterfaceHelper.Dialogs.EmptyDialog())
            {
                frm.Text = "Object Properties List Table (TAG)";
                frm.WindowState = FormWindowState.Normal;
                frm.MaximizeBox = false;
                frm.showFormClosing = false;

                var ctrl = new VDrawHelper.Controls.DrawTagListControl();
                // The size follows the control; for example, a 400x300 control gives a 405x325
                // dialog.
                frm.Size = new System.Drawing.Size(ctrl.Width + 5, ctrl.Height + 25);

                // Reload receives the dialog, the document and the database settings before the
                // control is docked and added.
                ctrl.Reload(frm, _selectedLanguage, this._vdDoc, this._dbFilePath, this._zipFileEntry, this._dbZipCode, this._tempFolder);
                ctrl.Dock = DockStyle.Fill;
                frm.Controls.Add(ctrl);

                InterfaceShared.Interface.ChangeLanguageForm(frm, _selectedLanguage);
                frm.ShowDialog();
            }
        }
        #endregion

        private void btnRegen_Click(object sender, EventArgs e)
        {
            // Forwards to btnRegenClick; with no subscriber, the click does nothing.
            if (this.btnRegenClick != null)
            {
                this.btnRegenClick(sender, e);
            }
        }
        public event EventHandler btnRegenClick;
    }
}
