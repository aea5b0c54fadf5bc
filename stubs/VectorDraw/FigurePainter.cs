// Stand-in for the third-party CAD library (drawing part): paints figures as thin outlines with
// System.Drawing, mapping a world box (y up) onto a pixel rectangle. It is not the vendor's renderer: no
// line types, pen widths, fills, hatch patterns, arrow heads, raster image contents or real font files;
// text uses a plain sans-serif font sized from the text height.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Render
{
    internal sealed class FigurePainter
    {
        private const int MaxDepth = 16;
        private readonly double _left;
        private readonly double _bottom;
        private readonly double _scale;
        private readonly double _originX;
        private readonly double _originY;
        private Graphics _g;
        // Transforms of the inserts being drawn, innermost first.
        private readonly List<Matrix> _chain = new List<Matrix>();

        /// <summary>Fits the world box into the pixel rectangle (same scale on both axes, centred).</summary>
        internal FigurePainter(Box view, Rectangle pixels)
        {
            double w = Math.Max(view.Width, 1e-9);
            double h = Math.Max(view.Height, 1e-9);
            _scale = Math.Min(Math.Max(pixels.Width, 1) / w, Math.Max(pixels.Height, 1) / h);
            _left = view.Left;
            _bottom = view.Bottom;
            _originX = pixels.Left + 0.5 * (pixels.Width - w * _scale);
            _originY = pixels.Top + 0.5 * (pixels.Height + h * _scale);
        }

        /// <summary>Pixels per world unit.</summary>
        internal double Scale
        {
            get { return _scale; }
        }

        internal PointF ToPixel(gPoint p)
        {
            return new PointF((float)(_originX + (p.x - _left) * _scale), (float)(_originY - (p.y - _bottom) * _scale));
        }

        internal gPoint ToWorld(Point p)
        {
            return new gPoint(_left + (p.X - _originX) / _scale, _bottom + (_originY - p.Y) / _scale);
        }

        internal void Draw(Graphics g, IEnumerable figures)
        {
            _g = g;
            foreach (vdFigure f in figures)
            {
                DrawFigure(f, null);
            }
        }

        // World point of the current insert chain.
        private gPoint Map(gPoint p)
        {
            foreach (Matrix m in _chain)
            {
                p = m.Transform(p);
            }
            return p;
        }

        private PointF Px(gPoint p)
        {
            return ToPixel(Map(p));
        }

        private static Color ColorOf(vdFigure f, Color? blockColor)
        {
            vdColor pen = f.PenColor;
            Color c = pen.SystemColor;
            if (pen.ByLayer && f.Layer != null)
            {
                c = f.Layer.PenColor.SystemColor;
            }
            else if (pen.ByBlock && blockColor.HasValue)
            {
                c = blockColor.Value;
            }
            // Unset or white (on the white paper) colours draw black.
            if (c.IsEmpty || c.A == 0 || (c.R == 255 && c.G == 255 && c.B == 255))
            {
                return Color.Black;
            }
            return c;
        }

        private void DrawFigure(vdFigure f, Color? blockColor)
        {
            if (f == null || f.visibility == vdFigure.VisibilityEnum.Invisible)
            {
                return;
            }
            Color color = ColorOf(f, blockColor);
            using (Pen pen = new Pen(color))
            {
                if (f is vdLine)
                {
                    vdLine l = (vdLine)f;
                    Lines(pen, l.StartPoint, l.EndPoint);
                }
                else if (f is vdArc)
                {
                    vdArc a = (vdArc)f;
                    double sweep = a.EndAngle - a.StartAngle;
                    while (sweep <= 0)
                    {
                        sweep += 2 * Math.PI;
                    }
                    Arc(pen, a.Center, a.Radius, a.StartAngle, sweep);
                }
                else if (f is vdCircle)
                {
                    vdCircle c = (vdCircle)f;
                    Arc(pen, c.Center, c.Radius, 0, 2 * Math.PI);
                }
                else if (f is vdRect)
                {
                    vdRect r = (vdRect)f;
                    double cos = Math.Cos(r.Rotation);
                    double sin = Math.Sin(r.Rotation);
                    gPoint p = r.InsertionPoint;
                    gPoint w = new gPoint(r.Width * cos, r.Width * sin);
                    gPoint h = new gPoint(-r.Height * sin, r.Height * cos);
                    Lines(pen, p, p + w, p + w + h, p + h, p);
                }
                else if (f is vdPolyline)
                {
                    Polyline(pen, ((vdPolyline)f).VertexList);
                }
                else if (f is vdLeader)
                {
                    vdLeader l = (vdLeader)f;
                    Polyline(pen, l.VertexList);
                    if (l.LeaderMText != null)
                    {
                        DrawFigure(l.LeaderMText, blockColor);
                    }
                }
                else if (f is vdTextFigure)
                {
                    vdTextFigure t = (vdTextFigure)f;
                    Text(color, string.Join("\n", Geo.Lines(t.TextString)), t.InsertionPoint, t.Height, t.Rotation, t.HorJustify, t.VerJustify);
                }
                else if (f is vdDimension)
                {
                    Dimension(pen, (vdDimension)f, blockColor);
                }
                else if (f is vdPolyhatch)
                {
                    foreach (vdCurves loop in ((vdPolyhatch)f).PolyCurves)
                    {
                        foreach (vdCurve c in loop)
                        {
                            DrawFigure(c, color);
                        }
                    }
                }
                else if (f is vdImage)
                {
                    Box b = f.BoundingBox;
                    if (!b.IsEmpty)
                    {
                        gPoint[] c = b.Corners();
                        Lines(pen, c[0], c[1], c[2], c[3], c[0]);
                    }
                }
                else if (f is vdInsert)
                {
                    vdInsert ins = (vdInsert)f;
                    if (ins.Block != null && _chain.Count < MaxDepth)
                    {
                        _chain.Insert(0, ins.InsertMatrix());
                        foreach (vdFigure child in ins.Block.Entities)
                        {
                            DrawFigure(child, color);
                        }
                        _chain.RemoveAt(0);
                    }
                }
            }
        }

        private void Lines(Pen pen, params gPoint[] points)
        {
            if (points.Length < 2)
            {
                return;
            }
            PointF[] px = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                px[i] = Px(points[i]);
            }
            _g.DrawLines(pen, px);
        }

        private void Arc(Pen pen, gPoint center, double radius, double start, double sweep)
        {
            Lines(pen, ArcPoints(center, radius, start, sweep).ToArray());
        }

        private static List<gPoint> ArcPoints(gPoint center, double radius, double start, double sweep)
        {
            int n = Math.Max(2, (int)Math.Ceiling(Math.Abs(sweep) / (2 * Math.PI) * 72));
            List<gPoint> pts = new List<gPoint>(n + 1);
            for (int i = 0; i <= n; i++)
            {
                double a = start + sweep * i / n;
                pts.Add(new gPoint(center.x + radius * Math.Cos(a), center.y + radius * Math.Sin(a)));
            }
            return pts;
        }

        private void Polyline(Pen pen, Vertexes verts)
        {
            List<gPoint> pts = new List<gPoint>();
            for (int i = 0; i < verts.Count; i++)
            {
                gPoint p = verts[i];
                Vertex v = p as Vertex;
                double bulge = v != null ? v.Bulge : 0.0;
                pts.Add(p);
                if (i + 1 < verts.Count && Math.Abs(bulge) > 1e-12)
                {
                    pts.AddRange(BulgePoints(p, verts[i + 1], bulge));
                }
            }
            Lines(pen, pts.ToArray());
        }

        // Inner points of the arc segment p1-p2 with the given bulge.
        private static IEnumerable<gPoint> BulgePoints(gPoint p1, gPoint p2, double bulge)
        {
            double dx = p2.x - p1.x;
            double dy = p2.y - p1.y;
            double chord = Math.Sqrt(dx * dx + dy * dy);
            if (chord < 1e-12)
            {
                return new gPoint[0];
            }
            double radius = chord * (1 + bulge * bulge) / (4 * Math.Abs(bulge));
            double off = (1 - bulge * bulge) / (4 * bulge);
            gPoint center = new gPoint(0.5 * (p1.x + p2.x) - dy * off, 0.5 * (p1.y + p2.y) + dx * off);
            double start = Math.Atan2(p1.y - center.y, p1.x - center.x);
            List<gPoint> pts = ArcPoints(center, radius, start, 4 * Math.Atan(bulge));
            pts.RemoveAt(pts.Count - 1);
            pts.RemoveAt(0);
            return pts;
        }

        private void Dimension(Pen pen, vdDimension d, Color? blockColor)
        {
            gPoint textAt;
            if (d.dimType == VdConstDimType.dim_Aligned || d.dimType == VdConstDimType.dim_Rotated)
            {
                double angle = d.dimType == VdConstDimType.dim_Rotated
                    ? d.Rotation
                    : Math.Atan2(d.DefPoint2.y - d.DefPoint1.y, d.DefPoint2.x - d.DefPoint1.x);
                gPoint p1 = Project(d.DefPoint1, d.LinePosition, angle);
                gPoint p2 = Project(d.DefPoint2, d.LinePosition, angle);
                if (d.ExtLineVisible)
                {
                    Lines(pen, d.DefPoint1, p1);
                    Lines(pen, d.DefPoint2, p2);
                }
                Lines(pen, p1, p2);
                textAt = new gPoint(0.5 * (p1.x + p2.x), 0.5 * (p1.y + p2.y));
            }
            else
            {
                Lines(pen, d.DefPoint1, d.DefPoint2);
                textAt = d.LinePosition;
            }
            Color textColor = d.TextColor.ByBlock && blockColor.HasValue ? blockColor.Value : d.TextColor.SystemColor;
            if (textColor.IsEmpty || textColor.A == 0 || d.TextColor.ByLayer)
            {
                textColor = pen.Color;
            }
            Text(textColor, d.GetText(), d.TextPosition ?? textAt, d.TextHeight, 0, VdConstHorJust.vdTextCenter, VdConstVerJust.vdTextBase);
        }

        private static gPoint Project(gPoint p, gPoint linePoint, double angle)
        {
            double ux = Math.Cos(angle);
            double uy = Math.Sin(angle);
            double t = (p.x - linePoint.x) * ux + (p.y - linePoint.y) * uy;
            return new gPoint(linePoint.x + t * ux, linePoint.y + t * uy);
        }

        /// <summary>Text with its baseline at the insertion point (or its box placed by the justification).</summary>
        private void Text(Color color, string text, gPoint ip, double height, double rotation,
            VdConstHorJust hor, VdConstVerJust ver)
        {
            if (string.IsNullOrEmpty(text) || ip == null)
            {
                return;
            }
            PointF p0 = Px(ip);
            PointF pRight = Px(new gPoint(ip.x + Math.Cos(rotation), ip.y + Math.Sin(rotation)));
            PointF pUp = Px(new gPoint(ip.x - height * Math.Sin(rotation), ip.y + height * Math.Cos(rotation)));
            double size = Math.Sqrt((pUp.X - p0.X) * (pUp.X - p0.X) + (pUp.Y - p0.Y) * (pUp.Y - p0.Y));
            if (size < 1 || size > 4000)
            {
                return;
            }
            double angle = Math.Atan2(pRight.Y - p0.Y, pRight.X - p0.X) * 180 / Math.PI;
            // The em size is a bit larger than the capital height.
            using (Font font = new Font(FontFamily.GenericSansSerif, (float)(size * 1.35), GraphicsUnit.Pixel))
            using (Brush brush = new SolidBrush(color))
            {
                SizeF box = _g.MeasureString(text, font);
                float x = 0;
                if (hor == VdConstHorJust.vdTextCenter || hor == VdConstHorJust.vdTextAlignMentCenter)
                {
                    x = -0.5f * box.Width;
                }
                else if (hor == VdConstHorJust.vdTextRight)
                {
                    x = -box.Width;
                }
                float y = -box.Height;
                if (ver == VdConstVerJust.vdTextTop)
                {
                    y = 0;
                }
                else if (ver == VdConstVerJust.vdTextVerCenter || ver == VdConstVerJust.vdTextVerMedium)
                {
                    y = -0.5f * box.Height;
                }
                System.Drawing.Drawing2D.GraphicsState state = _g.Save();
                _g.TranslateTransform(p0.X, p0.Y);
                _g.RotateTransform((float)angle);
                _g.DrawString(text, font, brush, x, y);
                _g.Restore(state);
            }
        }
    }
}
