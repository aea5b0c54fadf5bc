// Stand-in for the third-party CAD library (figures): the drawable entities the program creates. They
// hold what is set on them, compute rough extents (text width is estimated from the character count,
// not from font metrics), transform by 2D matrices and clone. No rendering, hit testing, grips or
// dimension/leader geometry generation.
using System;
using System.Collections.Generic;
using System.Globalization;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace VectorDraw.Professional.vdFigures
{
    internal static class Geo
    {
        // Estimated character width relative to the text height.
        internal const double CharWidth = 0.7;

        internal static double NormalizeSweep(double start, double end)
        {
            double sweep = end - start;
            while (sweep <= 0)
            {
                sweep += 2 * Math.PI;
            }
            while (sweep > 2 * Math.PI)
            {
                sweep -= 2 * Math.PI;
            }
            return sweep;
        }

        internal static gPoint Polar(gPoint center, double angle, double radius)
        {
            return new gPoint(center.x + radius * Math.Cos(angle), center.y + radius * Math.Sin(angle), center.z);
        }

        /// <summary>Adds a counter-clockwise arc from start to end to the box.</summary>
        internal static void AddArc(Box box, gPoint center, double radius, double start, double end)
        {
            double sweep = NormalizeSweep(start, end);
            box.AddPoint(Polar(center, start, radius));
            box.AddPoint(Polar(center, start + sweep, radius));
            for (int k = -8; k <= 8; k++)
            {
                double a = k * Math.PI / 2;
                double rel = a - start;
                while (rel < 0)
                {
                    rel += 2 * Math.PI;
                }
                while (rel >= 2 * Math.PI)
                {
                    rel -= 2 * Math.PI;
                }
                if (rel <= sweep)
                {
                    box.AddPoint(Polar(center, a, radius));
                }
            }
        }

        /// <summary>Adds the segment p1-p2 with the given bulge to the box.</summary>
        internal static void AddBulgeSegment(Box box, gPoint p1, gPoint p2, double bulge)
        {
            box.AddPoint(p1);
            box.AddPoint(p2);
            if (Math.Abs(bulge) < 1e-12)
            {
                return;
            }
            double dx = p2.x - p1.x;
            double dy = p2.y - p1.y;
            double chord = Math.Sqrt(dx * dx + dy * dy);
            if (chord < 1e-12)
            {
                return;
            }
            double radius = chord * (1 + bulge * bulge) / (4 * Math.Abs(bulge));
            double off = (1 - bulge * bulge) / (4 * bulge);
            gPoint center = new gPoint(0.5 * (p1.x + p2.x) - dy * off, 0.5 * (p1.y + p2.y) + dx * off, p1.z);
            double a1 = Math.Atan2(p1.y - center.y, p1.x - center.x);
            double a2 = Math.Atan2(p2.y - center.y, p2.x - center.x);
            if (bulge > 0)
            {
                AddArc(box, center, radius, a1, a2);
            }
            else
            {
                AddArc(box, center, radius, a2, a1);
            }
        }

        internal static void AddVertexes(Box box, Vertexes verts)
        {
            if (verts == null)
            {
                return;
            }
            for (int i = 0; i < verts.Count; i++)
            {
                Vertex v = verts.GetVertex(i);
                if (i + 1 < verts.Count)
                {
                    AddBulgeSegment(box, v, verts.GetVertex(i + 1), v.Bulge);
                }
                else
                {
                    box.AddPoint(v);
                }
            }
        }

        internal static void TransformVertexes(Vertexes verts, Matrix m)
        {
            if (verts == null)
            {
                return;
            }
            for (int i = 0; i < verts.Count; i++)
            {
                Vertex v = verts.GetVertex(i);
                gPoint t = m.Transform(v);
                v.x = t.x;
                v.y = t.y;
                v.z = t.z;
                if (m.IsMirror)
                {
                    v.Bulge = -v.Bulge;
                }
            }
        }

        /// <summary>
        /// Adds a rotated text rectangle of the given width and height anchored at the insertion point
        /// according to the justification.
        /// </summary>
        internal static void AddTextRect(Box box, gPoint ip, double rotation, double width, double height,
            VdConstHorJust hor, VdConstVerJust ver)
        {
            if (ip == null)
            {
                return;
            }
            double x0 = 0;
            if (hor == VdConstHorJust.vdTextCenter || hor == VdConstHorJust.vdTextAlignMentCenter)
            {
                x0 = -0.5 * width;
            }
            else if (hor == VdConstHorJust.vdTextRight)
            {
                x0 = -width;
            }
            double y0 = 0;
            if (ver == VdConstVerJust.vdTextVerCenter || ver == VdConstVerJust.vdTextVerMedium)
            {
                y0 = -0.5 * height;
            }
            else if (ver == VdConstVerJust.vdTextTop)
            {
                y0 = -height;
            }
            AddRect(box, ip, rotation, x0, y0, width, height);
        }

        internal static void AddRect(Box box, gPoint origin, double rotation, double x0, double y0, double width, double height)
        {
            double cos = Math.Cos(rotation);
            double sin = Math.Sin(rotation);
            double[] xs = { x0, x0 + width, x0 + width, x0 };
            double[] ys = { y0, y0, y0 + height, y0 + height };
            for (int i = 0; i < 4; i++)
            {
                box.AddPoint(new gPoint(origin.x + xs[i] * cos - ys[i] * sin, origin.y + xs[i] * sin + ys[i] * cos, origin.z));
            }
        }

        /// <summary>Rotation of a transformed text kept readable under a mirror; flips left/right justification then.</summary>
        internal static double TextRotation(Matrix m, double rotation, ref VdConstHorJust hor)
        {
            double result = m.TransformAngle(rotation);
            if (m.IsMirror && Math.Cos(result) * Math.Cos(rotation) < 0)
            {
                result += Math.PI;
                if (hor == VdConstHorJust.vdTextLeft)
                {
                    hor = VdConstHorJust.vdTextRight;
                }
                else if (hor == VdConstHorJust.vdTextRight)
                {
                    hor = VdConstHorJust.vdTextLeft;
                }
            }
            return result;
        }

        internal static string[] Lines(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new[] { "" };
            }
            return text.Replace("\\P", "\n").Replace("\r\n", "\n").Split('\n');
        }
    }

    /// <summary>Base of the curve figures (line, arc, circle, rectangle, polyline).</summary>
    public abstract class vdCurve : vdFigure
    {
    }

    public class vdLine : vdCurve
    {
        private gPoint _start = new gPoint();
        private gPoint _end = new gPoint();

        public vdLine()
        {
        }

        public vdLine(gPoint start, gPoint end)
        {
            StartPoint = start;
            EndPoint = end;
        }

        public gPoint StartPoint
        {
            get { return _start; }
            set { _start = new gPoint(value); }
        }

        public gPoint EndPoint
        {
            get { return _end; }
            set { _end = new gPoint(value); }
        }

        internal override void AddExtents(Box box)
        {
            box.AddPoint(_start);
            box.AddPoint(_end);
        }

        public override void Transformby(Matrix m)
        {
            _start = m.Transform(_start);
            _end = m.Transform(_end);
        }

        protected override void CopyInternals(vdDocument doc)
        {
            base.CopyInternals(doc);
            _start = new gPoint(_start);
            _end = new gPoint(_end);
        }
    }

    /// <summary>Circular arc, counter-clockwise from StartAngle to EndAngle (radians).</summary>
    public class vdArc : vdCurve
    {
        private gPoint _center = new gPoint();

        public gPoint Center
        {
            get { return _center; }
            set { _center = new gPoint(value); }
        }

        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }

        public gPoint getStartPoint()
        {
            return Geo.Polar(_center, StartAngle, Radius);
        }

        public gPoint getEndPoint()
        {
            return Geo.Polar(_center, EndAngle, Radius);
        }

        internal override void AddExtents(Box box)
        {
            Geo.AddArc(box, _center, Radius, StartAngle, EndAngle);
        }

        public override void Transformby(Matrix m)
        {
            _center = m.Transform(_center);
            Radius *= m.ScaleFactor;
            double start = m.TransformAngle(StartAngle);
            double end = m.TransformAngle(EndAngle);
            if (m.IsMirror)
            {
                StartAngle = end;
                EndAngle = start;
            }
            else
            {
                StartAngle = start;
                EndAngle = end;
            }
        }

        protected override void CopyInternals(vdDocument doc)
        {
            base.CopyInternals(doc);
            _center = new gPoint(_center);
        }
    }

    public class vdCircle : vdCurve
    {
        private gPoint _center = new gPoint();

        public gPoint Center
        {
            get { return _center; }
            set { _center = new gPoint(value); }
        }

        public double Radius { get; set; }

        internal override void AddExtents(Box box)
        {
            box.AddPoint(new gPoint(_center.x - Radius, _center.y - Radius));
            box.AddPoint(new gPoint(_center.x + Radius, _center.y + Radius));
        }

        public override void Transformby(Matrix m)
        {
            _center = m.Transform(_center);
            Radius *= m.ScaleFactor;
        }

        protected override void CopyInternals(vdDocument doc)
        {
            base.CopyInternals(doc);
            _center = new gPoint(_center);
        }
    }

    /// <summary>Rectangle from its lower-left corner, width along Rotation and height across it.</summary>
    public class vdRect : vdCurve
    {
        private gPoint _insertionPoint = new gPoint();

        public gPoint InsertionPoint
        {
            get { return _insertionPoint; }
            set { _insertionPoint = new gPoint(value); }
        }

        public double Width { get; set; }
        public double Height { get; set; }
        public double Rotation { get; set; }

        internal override void AddExtents(Box box)
        {
            Geo.AddRect(box, _insertionPoint, Rotation, 0, 0, Width, Height);
        }

        public override void Transformby(Matrix m)
        {
            _insertionPoint = m.Transform(_insertionPoint);
            double s = m.ScaleFactor;
            Width *= s;
            Height *= m.IsMirror ? -s : s;
            Rotation = m.TransformAngle(Rotation);
        }

        protected override void CopyInternals(vdDocument doc)
        {
            base.CopyInternals(doc);
            _insertionPoint = new gPoint(_insertionPoint);
        }
    }

    public class vdPolyline : vdCurve
    {
        private Vertexes _vertexList = new Vertexes();

        public vdPolyline()
        {
        }

        public vdPolyline(vdDocument doc)
        {
            SetUnRegisterDocument(doc);
            setDocumentDefaults();
        }

        public Vertexes VertexList
        {
            get { return _vertexList; }
            set { _vertexList = value ?? new Vertexes(); }
        }

        internal override void AddExtents(Box box)
        {
            Geo.AddVertexes(box, _vertexList);
        }

        public override void Transformby(Matrix m)
        {
            Geo.TransformVertexes(_vertexList, m);
        }

        protected override void CopyInternals(vdDocument doc)
        {
            base.CopyInternals(doc);
            _vertexList = _vertexList.Copy();
        }

        private sealed class Segment
        {
            public gPoint Start;
            public gPoint End;
            public double Bulge;

            public void Reverse()
            {
                gPoint t = Start;
                Start = End;
                End = t;
                Bulge = -Bulge;
            }
        }

        private static bool Touches(Segment s, gPoint p, double tolerance)
        {
            return s.Start.DistanceTo(p) <= tolerance || s.End.DistanceTo(p) <= tolerance;
        }

        /// <summary>
        /// Replaces the vertices by the selected lines and arcs chained end to end (within the tolerance,
        /// either direction), starting from the first figure. Returns false when nothing could be joined.
        /// </summary>
        public bool JoinEntities(vdSelection selection, double tolerance)
        {
            List<Segment> pending = new List<Segment>();
            foreach (vdFigure f in selection)
            {
                vdLine line = f as vdLine;
                vdArc arc = f as vdArc;
                if (line != null)
                {
                    pending.Add(new Segment { Start = new gPoint(line.StartPoint), End = new gPoint(line.EndPoint) });
                }
                else if (arc != null)
                {
                    double sweep = Geo.NormalizeSweep(arc.StartAngle, arc.EndAngle);
                    pending.Add(new Segment { Start = arc.getStartPoint(), End = arc.getEndPoint(), Bulge = Math.Tan(sweep / 4) });
                }
            }
            if (pending.Count == 0)
            {
                return false;
            }
            Segment first = pending[0];
            pending.RemoveAt(0);
            // The first figure may run the other way round than the rest.
            if (!pending.Exists(s => Touches(s, first.End, tolerance)) && pending.Exists(s => Touches(s, first.Start, tolerance)))
            {
                first.Reverse();
            }
            List<Segment> chain = new List<Segment> { first };
            bool found = true;
            while (pending.Count > 0 && found)
            {
                found = false;
                gPoint tail = chain[chain.Count - 1].End;
                gPoint head = chain[0].Start;
                for (int i = 0; i < pending.Count && !found; i++)
                {
                    Segment s = pending[i];
                    if (Touches(s, tail, tolerance))
                    {
                        if (s.Start.DistanceTo(tail) > tolerance)
                        {
                            s.Reverse();
                        }
                        chain.Add(s);
                        pending.RemoveAt(i);
                        found = true;
                    }
                }
                for (int i = 0; i < pending.Count && !found; i++)
                {
                    Segment s = pending[i];
                    if (Touches(s, head, tolerance))
                    {
                        if (s.End.DistanceTo(head) > tolerance)
                        {
                            s.Reverse();
                        }
                        chain.Insert(0, s);
                        pending.RemoveAt(i);
                        found = true;
                    }
                }
            }
            _vertexList = new Vertexes();
            foreach (Segment s in chain)
            {
                _vertexList.Add(new Vertex(s.Start, s.Bulge));
            }
            _vertexList.Add(new Vertex(chain[chain.Count - 1].End, 0.0));
            return true;
        }
    }

    /// <summary>What single-line and multi-line text share (an invented base of the stand-in).</summary>
    public abstract class vdTextFigure : vdFigure
    {
        private gPoint _insertionPoint = new gPoint();

        public string TextString { get; set; } = "";
        public double Height { get; set; } = 1.0;
        public double Rotation { get; set; }
        public VdConstHorJust HorJustify { get; set; }
        public VdConstVerJust VerJustify { get; set; }
        public vdTextstyle Style { get; set; }

        public gPoint InsertionPoint
        {
            get { return _insertionPoint; }
            set { _insertionPoint = new gPoint(value); }
        }

        public override void setDocumentDefaults()
        {
            base.setDocumentDefaults();
            if (Document != null && Document.ActiveTextStyle != null)
            {
                Style = Document.ActiveTextStyle;
                if (Style.Height > 0)
                {
                    Height = Style.Height;
                }
            }
        }

        /// <summary>Adds the text's rectangle of the given width and height to the box.</summary>
        protected void AddTextExtents(Box box, double width, double height)
        {
            Geo.AddTextRect(box, _insertionPoint, Rotation, width, height, HorJustify, VerJustify);
        }

        public override void Transformby(Matrix m)
        {
            _insertionPoint = m.Transform(_insertionPoint);
            Height *= m.ScaleFactor;
            VdConstHorJust hor = HorJustify;
            Rotation = Geo.TextRotation(m, Rotation, ref hor);
            HorJustify = hor;
        }

        protected override void CopyInternals(vdDocument doc)
        {
            base.CopyInternals(doc);
            _insertionPoint = new gPoint(_insertionPoint);
        }
    }

    public class vdText : vdTextFigure
    {
        public double WidthFactor { get; set; } = 1.0;
        public bool Bold { get; set; }
        public grTextStyleExtra.TextLineFlags TextLine { get; set; }

        internal override void AddExtents(Box box)
        {
            int chars = TextString == null ? 0 : TextString.Length;
            AddTextExtents(box, chars * Height * WidthFactor * Geo.CharWidth, Height);
        }
    }

    public class vdMText : vdTextFigure
    {
        public enum LineSpaceFlag
        {
            AtLeast = 1,
            Exact = 2,
        }

        public double BoxWidth { get; set; }
        public double LineSpacingFactor { get; set; } = 1.0;
        public LineSpaceFlag LineSpaceStyle { get; set; } = LineSpaceFlag.AtLeast;

        /// <summary>
        /// Width comes only from the longest line here, and BoxWidth is never read, so text is
        /// measured as one unbroken line per line break; VectorDraw instead wraps multi-line text
        /// at a nonzero BoxWidth, which gives it a narrower and taller box.
        /// </summary>
        internal override void AddExtents(Box box)
        {
            string[] lines = Geo.Lines(TextString);
            int chars = 0;
            foreach (string line in lines)
            {
                chars = Math.Max(chars, line.Length);
            }
            double widthFactor = Style != null && Style.WidthFactor > 0 ? Style.WidthFactor : 1.0;
            double width = chars * Height * widthFactor * Geo.CharWidth;
            AddTextExtents(box, width, Height + (lines.Length - 1) * Height * 1.667 * LineSpacingFactor);
        }
    }

    public class vdLeader : vdFigure
    {
        public enum DimLeaderType
        {
            Straight = 0,
            Spline = 1,
            NoLanding = 2,
            vdNoHook = NoLanding,
            Hook = 3,
        }

        private Vertexes _vertexList = new Vertexes();

        public Vertexes VertexList
        {
            get { return _vertexList; }
            set { _vertexList = value ?? new Vertexes(); }
        }

        public vdMText LeaderMText { get; set; }
        public vdBlock ArrowBlock { get; set; }
        public double ArrowSize { get; set; } = 2.5;
        public DimLeaderType LeaderType { get; set; }
        public VdConstDimTextVerJust TextIsAbove { get; set; }
        public double TextOffset { get; set; }

        internal override void AddExtents(Box box)
        {
            Geo.AddVertexes(box, _vertexList);
            if (LeaderMText != null)
            {
                box.AddBox(LeaderMText.BoundingBox);
            }
        }

        public override void Transformby(Matrix m)
        {
            Geo.TransformVertexes(_vertexList, m);
            if (LeaderMText != null)
            {
                LeaderMText.Transformby(m);
            }
        }

        protected override void CopyInternals(vdDocument doc)
        {
            base.CopyInternals(doc);
            _vertexList = _vertexList.Copy();
            if (LeaderMText != null)
            {
                LeaderMText = (vdMText)LeaderMText.Clone(doc);
            }
        }
    }

    public class vdDimension : vdFigure
    {
        private gPoint _defPoint1 = new gPoint();
        private gPoint _defPoint2 = new gPoint();
        private gPoint _defPoint3 = new gPoint();
        private gPoint _defPoint4 = new gPoint();
        private gPoint _linePosition = new gPoint();
        private gPoint _textPosition;
        private vdColor _textColor = new vdColor();

        public VdConstDimType dimType { get; set; }
        public vdDimstyle Style { get; set; }
        public vdBlock ArrowBlock { get; set; }
        public vdBlock ArrowBlock2 { get; set; }
        public double ArrowSize { get; set; } = 2.5;
        public short DecimalPrecision { get; set; } = 2;
        public string dimText { get; set; }
        public LUnits.LZeroSuppression DimZin { get; set; }
        public double ExtLineDist1 { get; set; }
        public double ExtLineDist2 { get; set; }
        public bool ExtLineVisible { get; set; } = true;
        public string PostString { get; set; } = "";
        public double Rotation { get; set; }
        public double TextDist { get; set; } = 0.6;
        public double TextHeight { get; set; } = 2.5;
        public VdConstDimTextHorRot TextHorRotation { get; set; }
        public VdConstDimTextMovement TextMovement { get; set; }
        public VdConstDimTextVerJust TextVerJust { get; set; } = VdConstDimTextVerJust.vdDimTextVerAbove;

        public gPoint DefPoint1
        {
            get { return _defPoint1; }
            set { _defPoint1 = new gPoint(value); }
        }

        public gPoint DefPoint2
        {
            get { return _defPoint2; }
            set { _defPoint2 = new gPoint(value); }
        }

        public gPoint DefPoint3
        {
            get { return _defPoint3; }
            set { _defPoint3 = new gPoint(value); }
        }

        public gPoint DefPoint4
        {
            get { return _defPoint4; }
            set { _defPoint4 = new gPoint(value); }
        }

        public gPoint LinePosition
        {
            get { return _linePosition; }
            set { _linePosition = new gPoint(value); }
        }

        /// <summary>Custom text position; null when the text sits at its default place.</summary>
        public gPoint TextPosition
        {
            get { return _textPosition; }
            set { _textPosition = gPoint.Copy(value); }
        }

        public vdColor TextColor
        {
            get { return _textColor; }
            set { _textColor = value == null ? new vdColor() : value.Copy(); }
        }

        /// <summary>Style values copied onto the dimension (the active dimension style).</summary>
        public override void setDocumentDefaults()
        {
            base.setDocumentDefaults();
            vdDimstyle style = Document != null ? Document.ActiveDimStyle : null;
            if (style == null)
            {
                return;
            }
            Style = style;
            ArrowSize = style.ArrowSize;
            DecimalPrecision = style.DecimalPrecision;
            DimZin = style.DimZin;
            ExtLineDist1 = style.ExtLineDist1;
            ExtLineDist2 = style.ExtLineDist2;
            ExtLineVisible = style.ExtLineVisible;
            PostString = style.PostString;
            TextDist = style.TextDist;
            TextHeight = style.TextHeight;
            TextHorRotation = style.TextHorRotation;
            TextMovement = style.TextMovement;
            TextVerJust = style.TextVerJust;
            TextColor = style.TextColor;
            PenColor = style.DimLineColor;
        }

        private bool IsLinear
        {
            get { return dimType == VdConstDimType.dim_Aligned || dimType == VdConstDimType.dim_Rotated; }
        }

        private double LineAngle
        {
            get
            {
                if (dimType == VdConstDimType.dim_Rotated)
                {
                    return Rotation;
                }
                return Math.Atan2(_defPoint2.y - _defPoint1.y, _defPoint2.x - _defPoint1.x);
            }
        }

        private static gPoint ProjectOnLine(gPoint p, gPoint linePoint, double angle)
        {
            double ux = Math.Cos(angle);
            double uy = Math.Sin(angle);
            double t = (p.x - linePoint.x) * ux + (p.y - linePoint.y) * uy;
            return new gPoint(linePoint.x + t * ux, linePoint.y + t * uy, p.z);
        }

        /// <summary>Measured value (length, diameter or degrees) as text, with the override and suffix.</summary>
        internal string GetText()
        {
            double value;
            if (dimType == VdConstDimType.dim_Angular3P)
            {
                double a1 = Math.Atan2(_defPoint1.y - _defPoint3.y, _defPoint1.x - _defPoint3.x);
                double a2 = Math.Atan2(_defPoint4.y - _defPoint3.y, _defPoint4.x - _defPoint3.x);
                value = Globals.RadiansToDegrees(Math.Abs(Math.IEEERemainder(a2 - a1, 2 * Math.PI)));
            }
            else if (IsLinear)
            {
                double angle = LineAngle;
                value = Math.Abs((_defPoint2.x - _defPoint1.x) * Math.Cos(angle) + (_defPoint2.y - _defPoint1.y) * Math.Sin(angle));
            }
            else
            {
                value = _defPoint1.DistanceTo(_defPoint2);
            }
            string measure = value.ToString("F" + Math.Max((short)0, DecimalPrecision), CultureInfo.InvariantCulture);
            if (((int)DimZin & 8) != 0 && measure.Contains("."))
            {
                measure = measure.TrimEnd('0').TrimEnd('.');
            }
            string text = string.IsNullOrEmpty(dimText) ? measure : dimText.Replace("<>", measure);
            return text + (PostString ?? "");
        }

        internal override void AddExtents(Box box)
        {
            box.AddPoint(_defPoint1);
            box.AddPoint(_defPoint2);
            double textAngle = 0;
            gPoint textCenter;
            if (IsLinear)
            {
                double angle = LineAngle;
                gPoint p1 = ProjectOnLine(_defPoint1, _linePosition, angle);
                gPoint p2 = ProjectOnLine(_defPoint2, _linePosition, angle);
                box.AddPoint(p1);
                box.AddPoint(p2);
                textCenter = new gPoint(0.5 * (p1.x + p2.x), 0.5 * (p1.y + p2.y));
                if (TextVerJust == VdConstDimTextVerJust.vdDimTextVerAbove)
                {
                    double off = TextDist + 0.5 * TextHeight;
                    textCenter = new gPoint(textCenter.x - off * Math.Sin(angle), textCenter.y + off * Math.Cos(angle));
                }
                if (TextHorRotation == VdConstDimTextHorRot.vdDimTextHorAligned)
                {
                    textAngle = angle;
                }
            }
            else
            {
                box.AddPoint(_linePosition);
                if (dimType == VdConstDimType.dim_Angular3P)
                {
                    box.AddPoint(_defPoint3);
                    box.AddPoint(_defPoint4);
                }
                textCenter = new gPoint(_linePosition);
            }
            if (_textPosition != null)
            {
                textCenter = _textPosition;
            }
            double width = GetText().Length * TextHeight * Geo.CharWidth;
            Geo.AddRect(box, textCenter, textAngle, -0.5 * width, -0.5 * TextHeight, width, TextHeight);
        }

        public override void Transformby(Matrix m)
        {
            _defPoint1 = m.Transform(_defPoint1);
            _defPoint2 = m.Transform(_defPoint2);
            _defPoint3 = m.Transform(_defPoint3);
            _defPoint4 = m.Transform(_defPoint4);
            _linePosition = m.Transform(_linePosition);
            _textPosition = m.Transform(_textPosition);
            Rotation = m.TransformAngle(Rotation);
        }

        protected override void CopyInternals(vdDocument doc)
        {
            base.CopyInternals(doc);
            _defPoint1 = new gPoint(_defPoint1);
            _defPoint2 = new gPoint(_defPoint2);
            _defPoint3 = new gPoint(_defPoint3);
            _defPoint4 = new gPoint(_defPoint4);
            _linePosition = new gPoint(_linePosition);
            _textPosition = gPoint.Copy(_textPosition);
            _textColor = _textColor.Copy();
        }
    }

    /// <summary>Block reference: the block's figures scaled, rotated and moved to the insertion point.</summary>
    public class vdInsert : vdFigure
    {
        private gPoint _insertionPoint = new gPoint();

        public vdBlock Block { get; set; }
        public double Xscale { get; set; } = 1.0;
        public double Yscale { get; set; } = 1.0;
        public double Rotation { get; set; }

        public gPoint InsertionPoint
        {
            get { return _insertionPoint; }
            set { _insertionPoint = new gPoint(value); }
        }

        /// <summary>Scale, then rotation, then translation to the insertion point.</summary>
        internal Matrix InsertMatrix()
        {
            Matrix m = new Matrix();
            m.ScaleMatrix(Xscale, Yscale);
            m.RotateZMatrix(Rotation);
            m.TranslateMatrix(_insertionPoint);
            return m;
        }

        internal override void AddExtents(Box box)
        {
            if (Block == null)
            {
                return;
            }
            Matrix m = InsertMatrix();
            foreach (vdFigure f in Block.Entities)
            {
                Box fb = f.BoundingBox;
                if (fb.IsEmpty)
                {
                    continue;
                }
                foreach (gPoint corner in fb.Corners())
                {
                    box.AddPoint(m.Transform(corner));
                }
            }
        }

        public override void Transformby(Matrix m)
        {
            _insertionPoint = m.Transform(_insertionPoint);
            double s = m.ScaleFactor;
            Xscale *= s;
            Yscale *= s;
            Rotation = m.TransformAngle(Rotation);
            if (m.IsMirror)
            {
                Rotation += Math.PI;
                Xscale = -Xscale;
            }
        }

        /// <summary>Copies of the block's figures placed as the insert shows them (XProperties kept).</summary>
        public override vdEntities Explode()
        {
            vdEntities result = new vdEntities();
            if (Block == null)
            {
                return result;
            }
            Matrix m = InsertMatrix();
            foreach (vdFigure f in Block.Entities)
            {
                vdFigure copy = (vdFigure)f.Clone(Document ?? f.Document);
                copy.Transformby(m);
                result.AddItem(copy);
            }
            return result;
        }

        protected override void CopyInternals(vdDocument doc)
        {
            base.CopyInternals(doc);
            _insertionPoint = new gPoint(_insertionPoint);
        }
    }

    public class vdImage : vdFigure
    {
        private gPoint _insertionPoint = new gPoint();

        public vdImageDef ImageDefinition { get; set; }
        public double ImageScale { get; set; } = 1.0;

        public gPoint InsertionPoint
        {
            get { return _insertionPoint; }
            set { _insertionPoint = new gPoint(value); }
        }

        internal override void AddExtents(Box box)
        {
            box.AddPoint(_insertionPoint);
            if (ImageDefinition != null)
            {
                box.AddPoint(new gPoint(_insertionPoint.x + ImageDefinition.Width * ImageScale,
                    _insertionPoint.y + ImageDefinition.Height * ImageScale));
            }
        }

        public override void Transformby(Matrix m)
        {
            _insertionPoint = m.Transform(_insertionPoint);
            ImageScale *= m.ScaleFactor;
        }

        protected override void CopyInternals(vdDocument doc)
        {
            base.CopyInternals(doc);
            _insertionPoint = new gPoint(_insertionPoint);
        }
    }

    /// <summary>Hatch bounded by curve loops.</summary>
    public class vdPolyhatch : vdFigure
    {
        private vdHatchProperties _hatchProperties = new vdHatchProperties();
        private vdCurvesList _polyCurves = new vdCurvesList();

        public vdHatchProperties HatchProperties
        {
            get { return _hatchProperties; }
            set { _hatchProperties = value ?? new vdHatchProperties(); }
        }

        public vdCurvesList PolyCurves
        {
            get { return _polyCurves; }
        }

        internal override void AddExtents(Box box)
        {
            foreach (vdCurves loop in _polyCurves)
            {
                foreach (vdCurve c in loop)
                {
                    box.AddBox(c.BoundingBox);
                }
            }
        }

        public override void Transformby(Matrix m)
        {
            foreach (vdCurves loop in _polyCurves)
            {
                foreach (vdCurve c in loop)
                {
                    c.Transformby(m);
                }
            }
            _hatchProperties.HatchAngle = m.TransformAngle(_hatchProperties.HatchAngle);
            _hatchProperties.HatchScale *= m.ScaleFactor;
        }

        protected override void CopyInternals(vdDocument doc)
        {
            base.CopyInternals(doc);
            _hatchProperties = _hatchProperties.Copy();
            vdCurvesList list = new vdCurvesList();
            foreach (vdCurves loop in _polyCurves)
            {
                vdCurves copy = new vdCurves();
                foreach (vdCurve c in loop)
                {
                    copy.AddItem((vdCurve)c.Clone(doc));
                }
                list.AddItem(copy);
            }
            _polyCurves = list;
        }
    }
}
