// Stand-in for the third-party CAD library (document objects): the document with its tables and layout,
// colours, extended properties, hatch settings, printer settings and the command actions the program
// calls. Printing is not done (the request is only recorded); views are a box kept by the layout; file
// reading and writing are delegated to DocumentFile.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Professional.vdObjects
{
    public class vdDocument : IDisposable
    {
        [Flags]
        public enum ExportScriptFlags
        {
            None = 0,
        }

        private readonly vdLayers _layers = new vdLayers();
        private readonly vdTextstyles _textStyles = new vdTextstyles();
        private readonly vdDimstyles _dimStyles = new vdDimstyles();
        private readonly vdLineTypes _lineTypes = new vdLineTypes();
        private readonly vdBlocks _blocks = new vdBlocks();
        private readonly vdImages _images = new vdImages();
        private readonly vdHatchPatterns _hatchPatterns = new vdHatchPatterns();
        private readonly vdSelections _selections = new vdSelections();
        private readonly vdLayout _layout = new vdLayout();
        private readonly vdCommandAction _commandAction;

        public vdDocument()
        {
            _blocks.Document = this;
            _lineTypes.Document = this;
            _hatchPatterns.Document = this;
            _layout.SetUnRegisterDocument(this);
            _commandAction = new vdCommandAction(this);

            vdLayer layer = new vdLayer();
            layer.SetUnRegisterDocument(this);
            layer.Name = "0";
            _layers.AddItem(layer);
            ActiveLayer = layer;

            vdTextstyle textStyle = new vdTextstyle();
            textStyle.SetUnRegisterDocument(this);
            textStyle.Name = "Standard";
            textStyle.Height = 1.0;
            _textStyles.AddItem(textStyle);
            ActiveTextStyle = textStyle;

            vdDimstyle dimStyle = new vdDimstyle();
            dimStyle.SetUnRegisterDocument(this);
            dimStyle.Name = "Standard";
            _dimStyles.AddItem(dimStyle);
            ActiveDimStyle = dimStyle;
        }

        /// <summary>Raised when the views should repaint (redraw, regen, zooms, after a file is opened).</summary>
        public event EventHandler Changed;

        public void RaiseChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public vdLayers Layers
        {
            get { return _layers; }
        }

        public vdTextstyles TextStyles
        {
            get { return _textStyles; }
        }

        public vdDimstyles DimStyles
        {
            get { return _dimStyles; }
        }

        public vdLineTypes LineTypes
        {
            get { return _lineTypes; }
        }

        public vdBlocks Blocks
        {
            get { return _blocks; }
        }

        public vdImages Images
        {
            get { return _images; }
        }

        public vdHatchPatterns HatchPatterns
        {
            get { return _hatchPatterns; }
        }

        public vdSelections Selections
        {
            get { return _selections; }
        }

        public vdLayer ActiveLayer { get; set; }
        public vdTextstyle ActiveTextStyle { get; set; }
        public vdDimstyle ActiveDimStyle { get; set; }

        /// <summary>The (only) layout; ActiveLayOut, ActionLayout and Model are the same object.</summary>
        public vdLayout ActiveLayOut
        {
            get { return _layout; }
        }

        public vdLayout ActionLayout
        {
            get { return _layout; }
        }

        public vdLayout Model
        {
            get { return _layout; }
        }

        public vdCommandAction CommandAction
        {
            get { return _commandAction; }
        }

        public bool EnableAutoGripOn { get; set; } = true;

        /// <summary>Folders (separated by ';') searched by FindFile.</summary>
        public string SupportPath { get; set; } = "";

        public bool IsDisposed { get; private set; }

        public void SetActiveLayer(vdLayer layer)
        {
            if (layer != null)
            {
                ActiveLayer = layer;
            }
        }

        public void SetActiveTextStyle(vdTextstyle style)
        {
            if (style != null)
            {
                ActiveTextStyle = style;
            }
        }

        /// <summary>The name as given when that file exists, otherwise the first match under SupportPath.</summary>
        public bool FindFile(string fileName, out string foundPath)
        {
            foundPath = null;
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            if (File.Exists(fileName))
            {
                foundPath = fileName;
                return true;
            }
            if (string.IsNullOrEmpty(SupportPath))
            {
                return false;
            }
            foreach (string dir in SupportPath.Split(';'))
            {
                if (dir.Trim().Length == 0)
                {
                    continue;
                }
                foreach (string candidate in new[] { fileName, Path.GetFileName(fileName) })
                {
                    try
                    {
                        string path = Path.Combine(dir.Trim(), candidate);
                        if (File.Exists(path))
                        {
                            foundPath = path;
                            return true;
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
            return false;
        }

        public void Redraw(bool b)
        {
            RaiseChanged();
        }

        public void ZoomAll()
        {
            _layout.ZoomExtents();
        }

        public bool SaveAs(string fileName)
        {
            return DocumentFile.Save(this, fileName);
        }

        public bool SaveAs(string fileName, object unknown)
        {
            return DocumentFile.Save(this, fileName);
        }

        public bool Open(string fileName)
        {
            return DocumentFile.Open(this, fileName);
        }

        public bool ExportScript(string fileName, ExportScriptFlags flags, int a, object b, int c, object d)
        {
            return DocumentFile.SaveXml(this, fileName);
        }

        /// <summary>Drops the blocks no insert, arrow or hatch of the drawing (or of a used block) refers to.</summary>
        public void Purge()
        {
            HashSet<vdBlock> used = new HashSet<vdBlock>();
            Stack<vdEntities> todo = new Stack<vdEntities>();
            todo.Push(_layout.Entities);
            while (todo.Count > 0)
            {
                foreach (vdFigure f in todo.Pop())
                {
                    List<vdBlock> refs = new List<vdBlock>();
                    if (f is vdInsert)
                    {
                        refs.Add(((vdInsert)f).Block);
                    }
                    else if (f is vdDimension)
                    {
                        refs.Add(((vdDimension)f).ArrowBlock);
                        refs.Add(((vdDimension)f).ArrowBlock2);
                    }
                    else if (f is vdLeader)
                    {
                        refs.Add(((vdLeader)f).ArrowBlock);
                    }
                    else if (f is vdPolyhatch)
                    {
                        refs.Add(((vdPolyhatch)f).HatchProperties.HatchBlock);
                    }
                    foreach (vdBlock blk in refs)
                    {
                        if (blk != null && used.Add(blk))
                        {
                            todo.Push(blk.Entities);
                        }
                    }
                }
            }
            List<vdBlock> unused = new List<vdBlock>();
            foreach (vdBlock blk in _blocks)
            {
                if (!used.Contains(blk))
                {
                    unused.Add(blk);
                }
            }
            foreach (vdBlock blk in unused)
            {
                _blocks.RemoveItem(blk);
            }
        }

        public void Dispose()
        {
            IsDisposed = true;
            Changed = null;
            _selections.RemoveAll();
        }
    }

    /// <summary>Colour: a system colour, or "by block" / "by layer".</summary>
    public class vdColor
    {
        private bool _byBlock;
        private bool _byLayer;

        public vdColor()
        {
            SystemColor = Color.Black;
        }

        public vdColor(Color color)
        {
            SystemColor = color;
        }

        public Color SystemColor { get; set; }

        /// <summary>Follows the containing block; setting it true clears ByLayer.</summary>
        public bool ByBlock
        {
            get { return _byBlock; }
            set
            {
                _byBlock = value;
                if (value)
                {
                    _byLayer = false;
                }
            }
        }

        /// <summary>Follows the layer; setting it true clears ByBlock.</summary>
        public bool ByLayer
        {
            get { return _byLayer; }
            set
            {
                _byLayer = value;
                if (value)
                {
                    _byBlock = false;
                }
            }
        }

        /// <summary>Makes it a plain colour.</summary>
        public void FromSystemColor(Color c)
        {
            SystemColor = c;
            _byBlock = false;
            _byLayer = false;
        }

        public vdColor Copy()
        {
            return (vdColor)MemberwiseClone();
        }
    }

    public class vdXProperty : INamedItem
    {
        public string Name { get; set; }
        public object PropValue { get; set; }

        public object Clone()
        {
            return new vdXProperty { Name = Name, PropValue = PropValue };
        }
    }

    public class vdHatchProperties
    {
        private vdColor _fillColor = new vdColor();
        private vdColor _fillBkColor = new vdColor(Color.White);

        public bool DrawBoundary { get; set; }
        public VdConstFill FillMode { get; set; } = VdConstFill.VdFillModeSolid;
        public double HatchAngle { get; set; }
        public vdBlock HatchBlock { get; set; }
        public vdHatchPattern HatchPattern { get; set; }
        public double HatchScale { get; set; } = 1.0;

        public vdColor FillColor
        {
            get { return _fillColor; }
            set { _fillColor = value == null ? new vdColor() : value.Copy(); }
        }

        public vdColor FillBkColor
        {
            get { return _fillBkColor; }
            set { _fillBkColor = value == null ? new vdColor() : value.Copy(); }
        }

        public void Update()
        {
        }

        internal vdHatchProperties Copy()
        {
            vdHatchProperties copy = (vdHatchProperties)MemberwiseClone();
            copy._fillColor = _fillColor.Copy();
            copy._fillBkColor = _fillBkColor.Copy();
            return copy;
        }
    }

    /// <summary>Printer settings. Nothing is printed; what was asked is kept for reading back.</summary>
    public class vdPrint
    {
        public string PaperName { get; private set; }
        public bool LandScape { get; set; }
        public bool OutInBlackWhite { get; set; }
        public bool PrintExtentsSet { get; private set; }
        public bool ScaleToFitSet { get; private set; }
        public bool CenterToPaperSet { get; private set; }
        public int UpdateCount { get; private set; }
        public bool[] PreviewFormProperties { get; private set; }

        public void SelectPaper(string paperName)
        {
            PaperName = paperName;
        }

        public void PrintExtents()
        {
            PrintExtentsSet = true;
        }

        public void PrintScaleToFit()
        {
            ScaleToFitSet = true;
        }

        public void CenterDrawingToPaper()
        {
            CenterToPaperSet = true;
        }

        public void Update()
        {
            UpdateCount++;
        }

        public void InitializePreviewFormProperties(bool a, bool b, bool c, bool d)
        {
            PreviewFormProperties = new[] { a, b, c, d };
        }
    }

    /// <summary>Command-style operations on the document.</summary>
    public class vdCommandAction
    {
        private readonly vdDocument _doc;

        internal vdCommandAction(vdDocument doc)
        {
            _doc = doc;
        }

        /// <summary>Arguments of the last print dialog request ("a,b"); null when none was asked. Nothing is printed.</summary>
        public string LastPrintRequest { get; private set; }

        public int PrintRequestCount { get; private set; }

        public void RegenAll()
        {
            _doc.RaiseChanged();
        }

        /// <summary>
        /// Copies each selected figure xCount more times along x (step dx) and yCount more times along y
        /// (step dy), i.e. a (xCount + 1) by (yCount + 1) grid with the original at its first cell. The copies
        /// go into the entity list that holds the original.
        /// </summary>
        public void CmdArrayRectangular(vdSelection selection, int xCount, int yCount, double dx, double dy)
        {
            List<vdFigure> figures = new List<vdFigure>(selection);
            for (int j = 0; j <= Math.Max(0, yCount); j++)
            {
                for (int i = 0; i <= Math.Max(0, xCount); i++)
                {
                    if (i == 0 && j == 0)
                    {
                        continue;
                    }
                    Matrix m = new Matrix();
                    m.TranslateMatrix(new gPoint(i * dx, j * dy));
                    foreach (vdFigure f in figures)
                    {
                        vdFigure copy = (vdFigure)f.Clone(_doc);
                        copy.Transformby(m);
                        OwnerOf(f).AddItem(copy);
                    }
                }
            }
        }

        /// <summary>Mirrors across the line p1-p2; "yes" keeps the originals and adds mirrored copies, otherwise mirrors in place.</summary>
        public void CmdMirror(vdSelection selection, gPoint p1, gPoint p2, string keepOriginal)
        {
            if (p1 == null || p2 == null || p1.DistanceTo(p2) < 1e-12)
            {
                return;
            }
            Matrix m = new Matrix();
            m.MirrorMatrix(p1, p2);
            bool keep = string.Equals(keepOriginal, "yes", StringComparison.OrdinalIgnoreCase);
            foreach (vdFigure f in new List<vdFigure>(selection))
            {
                if (keep)
                {
                    vdFigure copy = (vdFigure)f.Clone(_doc);
                    copy.Transformby(m);
                    OwnerOf(f).AddItem(copy);
                }
                else
                {
                    f.Transformby(m);
                }
            }
        }

        /// <summary>("E", _, _) zooms to the extents; ("S", factor, _) scales the view about its centre (factor &lt; 1 shows more).</summary>
        public void Zoom(string mode, double a, double b)
        {
            vdLayout layout = _doc.ActiveLayOut;
            string m = (mode ?? "").Trim().ToUpperInvariant();
            if (m == "E")
            {
                layout.ZoomExtents();
                return;
            }
            if (m == "S" && a > 0)
            {
                if (layout.ViewBox == null)
                {
                    layout.ZoomExtents();
                }
                Box v = layout.ViewBox;
                if (v != null)
                {
                    double halfW = 0.5 * v.Width / a;
                    double halfH = 0.5 * v.Height / a;
                    gPoint c = v.MidPoint;
                    layout.ViewBox = new Box(c.x - halfW, c.y - halfH, c.x + halfW, c.y + halfH);
                }
            }
            _doc.RaiseChanged();
        }

        /// <summary>Printing is a device: the request is recorded and nothing is printed.</summary>
        public void CmdPrintDialog(string a, string b)
        {
            LastPrintRequest = a + "," + b;
            PrintRequestCount++;
        }

        private vdEntities OwnerOf(vdFigure f)
        {
            return f.Owner ?? _doc.ActiveLayOut.Entities;
        }
    }
}
