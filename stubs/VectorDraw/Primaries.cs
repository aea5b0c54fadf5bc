// Stand-in for the third-party CAD library (primaries): the common base of document objects, the figure
// base class and the table entries (blocks, layers, layouts, styles, line types, image definitions, hatch
// patterns). Properties only hold what is set; nothing is rendered here and no style is applied to
// geometry beyond the rough extents the figures compute.
using System;
using System.Drawing;
using System.IO;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;

namespace VectorDraw.Professional.vdPrimaries
{
    /// <summary>Common base of document objects (invented name).</summary>
    public abstract class vdPrimary
    {
        private vdDocument _document;

        /// <summary>Document the object is bound to (not a table membership).</summary>
        public vdDocument Document
        {
            get { return _document; }
        }

        /// <summary>Binds the object to a document without adding it to any table.</summary>
        public void SetUnRegisterDocument(vdDocument doc)
        {
            _document = doc;
        }

        public virtual void setDocumentDefaults()
        {
        }

        public virtual void Update()
        {
        }

        /// <summary>Deep copy bound to the given document; references to named table items are shared.</summary>
        public virtual object Clone(vdDocument doc)
        {
            vdPrimary copy = (vdPrimary)MemberwiseClone();
            copy._document = doc ?? _document;
            copy.CopyInternals(copy._document);
            return copy;
        }

        /// <summary>Replaces the shared mutable parts of a fresh memberwise copy by copies.</summary>
        protected virtual void CopyInternals(vdDocument doc)
        {
        }
    }

    /// <summary>Base of every drawable entity.</summary>
    public class vdFigure : vdPrimary
    {
        public enum VisibilityEnum
        {
            Visible = 0,
            Invisible = 1,
        }

        // The entity list (layout or block) that holds the figure.
        internal vdEntities Owner;
        private vdColor _penColor = new vdColor();
        private vdXProperties _xProperties = new vdXProperties();

        public vdLayer Layer { get; set; }
        public vdLineType LineType { get; set; }
        public double LineTypeScale { get; set; } = 1.0;
        public double PenWidth { get; set; }
        public VisibilityEnum visibility { get; set; }

        /// <summary>Line colour; never null. Assigning copies the colour.</summary>
        public vdColor PenColor
        {
            get { return _penColor; }
            set { _penColor = value == null ? new vdColor() : value.Copy(); }
        }

        public vdXProperties XProperties
        {
            get { return _xProperties; }
        }

        /// <summary>Rough extents of the figure (an empty box when it has no geometry).</summary>
        public Box BoundingBox
        {
            get
            {
                Box box = new Box();
                AddExtents(box);
                return box;
            }
        }

        internal virtual void AddExtents(Box box)
        {
        }

        /// <summary>Applies the matrix to the figure in place.</summary>
        public virtual void Transformby(Matrix m)
        {
        }

        /// <summary>Component figures of the figure, or null when it does not break up.</summary>
        public virtual vdEntities Explode()
        {
            return null;
        }

        public void Invalidate()
        {
        }

        /// <summary>Active layer of the document, a by-layer pen colour and the layer's line type.</summary>
        public override void setDocumentDefaults()
        {
            vdDocument doc = Document;
            if (doc == null)
            {
                return;
            }
            Layer = doc.ActiveLayer;
            vdColor color = new vdColor();
            if (Layer != null)
            {
                color.SystemColor = Layer.PenColor.SystemColor;
                LineType = Layer.LineType;
            }
            color.ByLayer = true;
            _penColor = color;
        }

        protected override void CopyInternals(vdDocument doc)
        {
            Owner = null;
            _penColor = _penColor.Copy();
            _xProperties = _xProperties.Copy();
        }
    }

    public class vdBlock : vdPrimary, INamedItem
    {
        private readonly vdEntities _entities;

        public vdBlock()
        {
            _entities = new vdEntities();
            _entities.Holder = this;
        }

        public string Name { get; set; }

        public vdEntities Entities
        {
            get { return _entities; }
        }

        /// <summary>Union of the extents of the block's entities.</summary>
        public Box BoundingBox()
        {
            return _entities.GetBoundingBox(true, true);
        }

        public override object Clone(vdDocument doc)
        {
            vdBlock copy = new vdBlock();
            copy.SetUnRegisterDocument(doc ?? Document);
            copy.Name = Name;
            foreach (vdFigure f in _entities)
            {
                copy.Entities.AddItem((vdFigure)f.Clone(doc));
            }
            return copy;
        }
    }

    public class vdLayer : vdPrimary, INamedItem
    {
        private vdColor _penColor = new vdColor(Color.Black);

        public string Name { get; set; }
        public vdLineType LineType { get; set; }

        public vdColor PenColor
        {
            get { return _penColor; }
            set { _penColor = value == null ? new vdColor() : value.Copy(); }
        }

        protected override void CopyInternals(vdDocument doc)
        {
            _penColor = _penColor.Copy();
        }
    }

    public class vdLayout : vdPrimary, INamedItem
    {
        private readonly vdEntities _entities;
        private readonly vdPrint _printer = new vdPrint();

        public vdLayout()
        {
            _entities = new vdEntities();
            _entities.Holder = this;
            Name = "Model";
        }

        public string Name { get; set; }

        public vdEntities Entities
        {
            get { return _entities; }
        }

        public vdPrint Printer
        {
            get { return _printer; }
        }

        /// <summary>Area shown by the views; null until a zoom sets it.</summary>
        public Box ViewBox { get; set; }

        /// <summary>Sets the view to the extents of the entities (with a small margin).</summary>
        public void ZoomExtents()
        {
            Box ext = _entities.GetBoundingBox(true, true);
            if (!ext.IsEmpty)
            {
                double margin = Math.Max(Math.Max(ext.Width, ext.Height) * 0.02, 1e-3);
                ViewBox = new Box(ext.Left - margin, ext.Bottom - margin, ext.Right + margin, ext.Top + margin);
            }
            if (Document != null)
            {
                Document.RaiseChanged();
            }
        }
    }

    public class vdTextstyle : vdPrimary, INamedItem
    {
        public string Name { get; set; }
        public string FontFile { get; set; }
        public double Height { get; set; }
        public double WidthFactor { get; set; } = 1.0;
    }

    public class vdDimstyle : vdPrimary, INamedItem
    {
        private vdColor _dimLineColor = new vdColor();
        private vdColor _textColor = new vdColor();

        public string Name { get; set; }
        public double ArrowSize { get; set; } = 2.5;
        public short DecimalPrecision { get; set; } = 2;
        public LUnits.LZeroSuppression DimZin { get; set; }
        public double ExtLineDist1 { get; set; }
        public double ExtLineDist2 { get; set; }
        public bool ExtLineVisible { get; set; } = true;
        public string PostString { get; set; } = "";
        public double TextDist { get; set; } = 0.6;
        public double TextHeight { get; set; } = 2.5;
        public VdConstDimTextHorRot TextHorRotation { get; set; }
        public VdConstDimTextMovement TextMovement { get; set; }
        public VdConstDimTextVerJust TextVerJust { get; set; } = VdConstDimTextVerJust.vdDimTextVerAbove;

        public vdColor DimLineColor
        {
            get { return _dimLineColor; }
            set { _dimLineColor = value == null ? new vdColor() : value.Copy(); }
        }

        public vdColor TextColor
        {
            get { return _textColor; }
            set { _textColor = value == null ? new vdColor() : value.Copy(); }
        }

        protected override void CopyInternals(vdDocument doc)
        {
            _dimLineColor = _dimLineColor.Copy();
            _textColor = _textColor.Copy();
        }
    }

    public class vdLineType : vdPrimary, INamedItem
    {
        public string Name { get; set; }
    }

    public class vdHatchPattern : vdPrimary, INamedItem
    {
        public string Name { get; set; }
    }

    /// <summary>Raster image definition: keeps the file's bytes and, when readable, its pixel size.</summary>
    public class vdImageDef : vdPrimary, INamedItem
    {
        public string Name { get; set; }
        public string FileName { get; set; }
        public byte[] ImageData { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        /// <summary>
        /// Despite the name, READS the image file in (as the program uses it): keeps the path, the bytes and
        /// the pixel size. Fails silently.
        /// </summary>
        public void Save(string fileName)
        {
            try
            {
                FileName = fileName;
                ImageData = File.ReadAllBytes(fileName);
                using (MemoryStream ms = new MemoryStream(ImageData))
                using (Image img = Image.FromStream(ms))
                {
                    Width = img.Width;
                    Height = img.Height;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
