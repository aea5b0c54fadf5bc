using System.Windows.Forms;

namespace VDrawHelper
{
    public partial class VDControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (this._vdDoc != null)
                this._vdDoc.Dispose();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VDControl));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.toolStripEx1 = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.btnZoomAll = new System.Windows.Forms.ToolStripButton();
            this.btnZoomExtend = new System.Windows.Forms.ToolStripButton();
            this.btnZoomWindow = new System.Windows.Forms.ToolStripButton();
            this.btnPan = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnExplode = new System.Windows.Forms.ToolStripButton();
            this.btnExport = new System.Windows.Forms.ToolStripDropDownButton();
            this.vDMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dWGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dXFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pDFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iMAGEToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.vDSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnAddTag = new System.Windows.Forms.ToolStripButton();
            this.btnTagTable = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnSpread = new System.Windows.Forms.ToolStripButton();
            this.btnRegen = new System.Windows.Forms.ToolStripButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.toolStripEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Outset;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.toolStripEx1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(936, 526);
            this.tableLayoutPanel1.TabIndex = 24;
            // 
            // toolStripEx1
            // 
            this.toolStripEx1.AutoSize = false;
            this.toolStripEx1.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripEx1.ForeColor = System.Drawing.Color.MidnightBlue;
            this.toolStripEx1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripEx1.Image = null;
            this.toolStripEx1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStripEx1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.btnZoomAll,
            this.btnZoomExtend,
            this.btnZoomWindow,
            this.btnPan,
            this.toolStripSeparator1,
            this.btnExplode,
            this.btnExport,
            this.btnPrint,
            this.toolStripSeparator2,
            this.btnAddTag,
            this.btnTagTable,
            this.toolStripSeparator3,
            this.btnSpread,
            this.btnRegen});
            this.toolStripEx1.Location = new System.Drawing.Point(2, 2);
            this.toolStripEx1.Margin = new System.Windows.Forms.Padding(0);
            this.toolStripEx1.Name = "toolStripEx1";
            this.toolStripEx1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.toolStripEx1.ShowCaption = false;
            this.toolStripEx1.Size = new System.Drawing.Size(932, 28);
            this.toolStripEx1.TabIndex = 22;
            this.toolStripEx1.Text = "toolStripEx1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.ForeColor = System.Drawing.Color.Black;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(54, 25);
            this.toolStripLabel1.Text = " TOOLS : ";
            // 
            // btnZoomAll
            // 
            this.btnZoomAll.AutoSize = false;
            this.btnZoomAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnZoomAll.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomAll.Image")));
            this.btnZoomAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnZoomAll.Name = "btnZoomAll";
            this.btnZoomAll.Size = new System.Drawing.Size(28, 27);
            this.btnZoomAll.Text = "Zoom All";
            this.btnZoomAll.ToolTipText = "Zoom All";
            this.btnZoomAll.Click += new System.EventHandler(this.btnZoomAll_Click);
            // 
            // btnZoomExtend
            // 
            this.btnZoomExtend.AutoSize = false;
            this.btnZoomExtend.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnZoomExtend.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomExtend.Image")));
            this.btnZoomExtend.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnZoomExtend.Name = "btnZoomExtend";
            this.btnZoomExtend.Size = new System.Drawing.Size(28, 27);
            this.btnZoomExtend.Text = "Zoom Extend";
            this.btnZoomExtend.Click += new System.EventHandler(this.btnZoomExtend_Click);
            // 
            // btnZoomWindow
            // 
            this.btnZoomWindow.AutoSize = false;
            this.btnZoomWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnZoomWindow.Image = ((System.Drawing.Image)(resources.GetObject("btnZoomWindow.Image")));
            this.btnZoomWindow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnZoomWindow.Name = "btnZoomWindow";
            this.btnZoomWindow.Size = new System.Drawing.Size(28, 27);
            this.btnZoomWindow.Text = "Zoom Window";
            this.btnZoomWindow.Click += new System.EventHandler(this.btnZoomWindow_Click);
            // 
            // btnPan
            // 
            this.btnPan.AutoSize = false;
            this.btnPan.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnPan.Image = ((System.Drawing.Image)(resources.GetObject("btnPan.Image")));
            this.btnPan.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPan.Margin = new System.Windows.Forms.Padding(0, 1, 2, 2);
            this.btnPan.Name = "btnPan";
            this.btnPan.Size = new System.Drawing.Size(28, 27);
            this.btnPan.Text = "Pan";
            this.btnPan.Click += new System.EventHandler(this.btnPan_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 28);
            // 
            // btnExplode
            // 
            this.btnExplode.Checked = true;
            this.btnExplode.CheckOnClick = true;
            this.btnExplode.CheckState = System.Windows.Forms.CheckState.Checked;
            this.btnExplode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnExplode.Image = ((System.Drawing.Image)(resources.GetObject("btnExplode.Image")));
            this.btnExplode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnExplode.Name = "btnExplode";
            this.btnExplode.Size = new System.Drawing.Size(24, 25);
            this.btnExplode.Text = "Explode Drawing Before Export";
            this.btnExplode.CheckStateChanged += new System.EventHandler(this.btnExplode_CheckStateChanged);
            // 
            // btnExport
            // 
            this.btnExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.vDMLToolStripMenuItem,
            this.dWGToolStripMenuItem,
            this.dXFToolStripMenuItem,
            this.pDFToolStripMenuItem,
            this.iMAGEToolStripMenuItem,
            this.vDSToolStripMenuItem});
            this.btnExport.Image = ((System.Drawing.Image)(resources.GetObject("btnExport.Image")));
            this.btnExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnExport.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(33, 25);
            this.btnExport.Text = "Save Active Drawing";
            // 
            // vDMLToolStripMenuItem
            // 
            this.vDMLToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("vDMLToolStripMenuItem.Image")));
            this.vDMLToolStripMenuItem.Name = "vDMLToolStripMenuItem";
            this.vDMLToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
            this.vDMLToolStripMenuItem.Text = "VDML";
            this.vDMLToolStripMenuItem.Click += new System.EventHandler(this.vDMLToolStripMenuItem_Click);
            // 
            // dWGToolStripMenuItem
            // 
            this.dWGToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("dWGToolStripMenuItem.Image")));
            this.dWGToolStripMenuItem.Name = "dWGToolStripMenuItem";
            this.dWGToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
            this.dWGToolStripMenuItem.Text = "DWG";
            this.dWGToolStripMenuItem.Click += new System.EventHandler(this.dWGToolStripMenuItem_Click);
            // 
            // dXFToolStripMenuItem
            // 
            this.dXFToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("dXFToolStripMenuItem.Image")));
            this.dXFToolStripMenuItem.Name = "dXFToolStripMenuItem";
            this.dXFToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
            this.dXFToolStripMenuItem.Text = "DXF";
            this.dXFToolStripMenuItem.Click += new System.EventHandler(this.dXFToolStripMenuItem_Click);
            // 
            // pDFToolStripMenuItem
            // 
            this.pDFToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("pDFToolStripMenuItem.Image")));
            this.pDFToolStripMenuItem.Name = "pDFToolStripMenuItem";
            this.pDFToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
            this.pDFToolStripMenuItem.Text = "PDF";
            this.pDFToolStripMenuItem.Click += new System.EventHandler(this.pDFToolStripMenuItem_Click);
            // 
            // iMAGEToolStripMenuItem
            // 
            this.iMAGEToolStripMenuItem.Name = "iMAGEToolStripMenuItem";
            this.iMAGEToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
            this.iMAGEToolStripMenuItem.Text = "IMAGE";
            this.iMAGEToolStripMenuItem.Click += new System.EventHandler(this.iMAGEToolStripMenuItem_Click);
            // 
            // vDSToolStripMenuItem
            // 
            this.vDSToolStripMenuItem.Name = "vDSToolStripMenuItem";
            this.vDSToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
            this.vDSToolStripMenuItem.Text = "VDS";
            this.vDSToolStripMenuItem.Click += new System.EventHandler(this.vDSToolStripMenuItem_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.AutoSize = false;
            this.btnPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnPrint.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Image")));
            this.btnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(28, 27);
            this.btnPrint.Text = "Print";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 28);
            // 
            // btnAddTag
            // 
            this.btnAddTag.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnAddTag.Image = ((System.Drawing.Image)(resources.GetObject("btnAddTag.Image")));
            this.btnAddTag.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAddTag.Name = "btnAddTag";
            this.btnAddTag.Size = new System.Drawing.Size(24, 25);
            this.btnAddTag.Text = "Add Tag";
            this.btnAddTag.Click += new System.EventHandler(this.btnAddTag_Click);
            // 
            // btnTagTable
            // 
            this.btnTagTable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnTagTable.Image = ((System.Drawing.Image)(resources.GetObject("btnTagTable.Image")));
            this.btnTagTable.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnTagTable.Name = "btnTagTable";
            this.btnTagTable.Size = new System.Drawing.Size(24, 25);
            this.btnTagTable.Text = "Tag Table List";
            this.btnTagTable.Click += new System.EventHandler(this.btnTagTable_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 28);
            // 
            // btnSpread
            // 
            this.btnSpread.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSpread.Image = ((System.Drawing.Image)(resources.GetObject("btnSpread.Image")));
            this.btnSpread.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSpread.Name = "btnSpread";
            this.btnSpread.Size = new System.Drawing.Size(24, 25);
            this.btnSpread.Text = "Open Spread Sheet";
            this.btnSpread.ToolTipText = "Open Spread Sheet";
            this.btnSpread.Click += new System.EventHandler(this.btnSpread_Click);
            // 
            // btnRegen
            // 
            this.btnRegen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnRegen.Image = ((System.Drawing.Image)(resources.GetObject("btnRegen.Image")));
            this.btnRegen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRegen.Margin = new System.Windows.Forms.Padding(0, 1, 2, 2);
            this.btnRegen.Name = "btnRegen";
            this.btnRegen.Padding = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.btnRegen.Size = new System.Drawing.Size(28, 25);
            this.btnRegen.Text = "Regenerate";
            this.btnRegen.Click += new System.EventHandler(this.btnRegen_Click);
            // 
            // VDControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "VDControl";
            this.Size = new System.Drawing.Size(936, 526);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.toolStripEx1.ResumeLayout(false);
            this.toolStripEx1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Syncfusion.Windows.Forms.Tools.ToolStripEx toolStripEx1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripButton btnZoomAll;
        private System.Windows.Forms.ToolStripButton btnZoomExtend;
        private System.Windows.Forms.ToolStripButton btnZoomWindow;
        private System.Windows.Forms.ToolStripButton btnPan;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnExplode;
        private System.Windows.Forms.ToolStripDropDownButton btnExport;
        public System.Windows.Forms.ToolStripMenuItem vDMLToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem dWGToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem dXFToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem pDFToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem iMAGEToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem vDSToolStripMenuItem;
        public System.Windows.Forms.ToolStripButton btnPrint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton btnAddTag;
        private System.Windows.Forms.ToolStripButton btnTagTable;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton btnRegen;
        private System.Windows.Forms.ToolStripButton btnSpread;
    }
}
