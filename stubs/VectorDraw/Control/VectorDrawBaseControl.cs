// Stand-in for the third-party CAD library (drawing control): shows the active document's layout as
// outlines, selects the figure under a left click and runs the interactive zoom-window and pan commands.
// It is not the vendor's control: no grips, no rubber-band feedback, no snaps, no mouse-wheel zoom, no
// keyboard commands and no other command than "zw" and "pan".
using System;
using System.Drawing;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace VectorDraw.Professional.Control
{
    public class VectorDrawBaseControl : System.Windows.Forms.Control
    {
        // Pick tolerance around figure boxes, in pixels.
        private const int PickPixels = 4;
        private vdDocument _document;
        // Pending interactive command ("zw" or "pan") and its first point.
        private string _command;
        private gPoint _firstPoint;

        public VectorDrawBaseControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            SetActiveDocument(new vdDocument());
        }

        public vdDocument ActiveDocument
        {
            get { return _document; }
        }

        /// <summary>Shows the given document (and repaints when it changes).</summary>
        public void SetActiveDocument(vdDocument doc)
        {
            if (_document != null)
            {
                _document.Changed -= OnDocumentChanged;
            }
            _document = doc;
            _command = null;
            _firstPoint = null;
            if (_document != null)
            {
                _document.Changed += OnDocumentChanged;
            }
            Invalidate();
        }

        /// <summary>Client pixel where the world point is shown.</summary>
        public Point WorldToPixel(gPoint p)
        {
            PointF px = CreatePainter().ToPixel(p);
            return new Point((int)Math.Round(px.X), (int)Math.Round(px.Y));
        }

        /// <summary>World point shown at the client pixel.</summary>
        public gPoint PixelToWorld(Point pixel)
        {
            return CreatePainter().ToWorld(pixel);
        }

        /// <summary>
        /// What a left click does: gives the next point of a pending zoom-window / pan, otherwise selects
        /// the figure under the pixel (or clears the selection on empty space).
        /// </summary>
        public void ClickAt(Point pixel)
        {
            if (_document == null)
            {
                return;
            }
            gPoint world = PixelToWorld(pixel);
            if (_command != null)
            {
                if (_firstPoint == null)
                {
                    _firstPoint = world;
                    return;
                }
                string command = _command;
                gPoint first = _firstPoint;
                _command = null;
                _firstPoint = null;
                if (command == "zw")
                {
                    if (first.x != world.x && first.y != world.y)
                    {
                        _document.ActiveLayOut.ViewBox = new Box(first.x, first.y, world.x, world.y);
                    }
                }
                else
                {
                    Box v = CurrentView();
                    double dx = first.x - world.x;
                    double dy = first.y - world.y;
                    _document.ActiveLayOut.ViewBox = new Box(v.Left + dx, v.Bottom + dy, v.Right + dx, v.Top + dy);
                }
                _document.RaiseChanged();
                return;
            }
            Select(world, PickPixels / CreatePainter().Scale);
        }

        /// <summary>Starts an interactive command; the next clicks give its points. Unknown names cancel.</summary>
        internal void StartCommand(string name)
        {
            string command = (name ?? "").Trim().ToLowerInvariant();
            _command = command == "zw" || command == "pan" ? command : null;
            _firstPoint = null;
        }

        private void Select(gPoint world, double tolerance)
        {
            vdFigure best = null;
            double bestArea = double.MaxValue;
            foreach (vdFigure f in _document.ActiveLayOut.Entities)
            {
                Box b = f.BoundingBox;
                if (b.IsEmpty || f.visibility == vdFigure.VisibilityEnum.Invisible)
                {
                    continue;
                }
                if (world.x < b.Left - tolerance || world.x > b.Right + tolerance
                    || world.y < b.Bottom - tolerance || world.y > b.Top + tolerance)
                {
                    continue;
                }
                double area = (b.Width + tolerance) * (b.Height + tolerance);
                if (area <= bestArea)
                {
                    best = f;
                    bestArea = area;
                }
            }
            _document.Selections.RemoveAll();
            if (best != null)
            {
                vdSelection selection = new vdSelection();
                selection.AddItem(best);
                _document.Selections.AddItem(selection);
            }
            Invalidate();
        }

        // The layout's view, or the extents when no zoom has set one.
        private Box CurrentView()
        {
            Box view = _document != null ? _document.ActiveLayOut.ViewBox : null;
            if (view != null)
            {
                return view;
            }
            Box ext = _document != null ? _document.ActiveLayOut.Entities.GetBoundingBox(true, true) : null;
            if (ext == null || ext.IsEmpty)
            {
                return new Box(0, 0, 1, 1);
            }
            double margin = Math.Max(Math.Max(ext.Width, ext.Height) * 0.02, 1e-3);
            return new Box(ext.Left - margin, ext.Bottom - margin, ext.Right + margin, ext.Top + margin);
        }

        private FigurePainter CreatePainter()
        {
            return new FigurePainter(CurrentView(), ClientRectangle);
        }

        private void OnDocumentChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_document != null)
            {
                CreatePainter().Draw(e.Graphics, _document.ActiveLayOut.Entities);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                ClickAt(e.Location);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _document != null)
            {
                _document.Changed -= OnDocumentChanged;
            }
            base.Dispose(disposing);
        }
    }
}
