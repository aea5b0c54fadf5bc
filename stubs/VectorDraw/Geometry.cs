// Stand-in for the third-party CAD library (geometry part): points, vertex lists, boxes and 2D affine
// matrices, written from what the program calls. It is not the vendor's code: no 3D transforms, no UCS,
// and z is only carried along.
using System;
using System.Collections;
using System.Collections.Generic;

namespace VectorDraw.Geometry
{
    public class gPoint
    {
        public gPoint()
        {
        }

        public gPoint(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public gPoint(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public gPoint(gPoint source)
        {
            if (source != null)
            {
                x = source.x;
                y = source.y;
                z = source.z;
            }
        }

        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }

        public void Offset(double dx, double dy, double dz)
        {
            x += dx;
            y += dy;
            z += dz;
        }

        public static gPoint operator +(gPoint a, gPoint b)
        {
            return new gPoint(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static gPoint operator -(gPoint a, gPoint b)
        {
            return new gPoint(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        internal double DistanceTo(gPoint p)
        {
            double dx = p.x - x;
            double dy = p.y - y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        internal static gPoint Copy(gPoint p)
        {
            return p == null ? null : new gPoint(p);
        }

        public override string ToString()
        {
            return x + "," + y + "," + z;
        }
    }

    /// <summary>Polyline / leader vertex: a point with the bulge of the segment that starts at it.</summary>
    public class Vertex : gPoint
    {
        public Vertex()
        {
        }

        public Vertex(gPoint p, double bulge) : base(p)
        {
            Bulge = bulge;
        }

        public Vertex(double x, double y, double z, double bulge) : base(x, y, z)
        {
            Bulge = bulge;
        }

        /// <summary>tan(sweep / 4) of the arc to the next vertex; positive counter-clockwise.</summary>
        public double Bulge { get; set; }
    }

    public class gPoints
    {
        private readonly List<gPoint> _items = new List<gPoint>();

        public gPoint this[int index]
        {
            get { return _items[index]; }
        }

        public void Add(gPoint p)
        {
            _items.Add(p);
        }
    }

    public class Vertexes : IEnumerable<gPoint>
    {
        private const double MatchTolerance = 1e-6;
        private readonly List<Vertex> _items = new List<Vertex>();

        public int Count
        {
            get { return _items.Count; }
        }

        public gPoint this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = ToVertex(value); }
        }

        /// <summary>Stores a copy of the point as a Vertex (a Vertex keeps its bulge).</summary>
        public void Add(gPoint p)
        {
            _items.Add(ToVertex(p));
        }

        public void AddItem(gPoint p)
        {
            Add(p);
        }

        public void RemoveAll()
        {
            _items.Clear();
        }

        public Box GetBox()
        {
            Box box = new Box();
            foreach (Vertex v in _items)
            {
                box.AddPoint(v);
            }
            return box;
        }

        public int FindVertexPoint(gPoint p)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (Math.Abs(_items[i].x - p.x) <= MatchTolerance && Math.Abs(_items[i].y - p.y) <= MatchTolerance
                    && Math.Abs(_items[i].z - p.z) <= MatchTolerance)
                {
                    return i;
                }
            }
            return -1;
        }

        internal Vertex GetVertex(int index)
        {
            return _items[index];
        }

        internal Vertexes Copy()
        {
            Vertexes copy = new Vertexes();
            foreach (Vertex v in _items)
            {
                copy.Add(v);
            }
            return copy;
        }

        private static Vertex ToVertex(gPoint p)
        {
            Vertex source = p as Vertex;
            return new Vertex(p, source != null ? source.Bulge : 0.0);
        }

        public IEnumerator<gPoint> GetEnumerator()
        {
            foreach (Vertex v in _items)
            {
                yield return v;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>Axis-aligned box, y up. A box made with the parameterless constructor is empty until a point is added.</summary>
    public class Box
    {
        private double _left;
        private double _bottom;
        private double _right;
        private double _top;

        public Box()
        {
            IsEmpty = true;
        }

        public Box(double left, double bottom, double right, double top)
        {
            _left = Math.Min(left, right);
            _right = Math.Max(left, right);
            _bottom = Math.Min(bottom, top);
            _top = Math.Max(bottom, top);
        }

        public bool IsEmpty { get; private set; }

        public double Left
        {
            get { return _left; }
            set { _left = value; IsEmpty = false; }
        }

        public double Bottom
        {
            get { return _bottom; }
            set { _bottom = value; IsEmpty = false; }
        }

        public double Right
        {
            get { return _right; }
            set { _right = value; IsEmpty = false; }
        }

        public double Top
        {
            get { return _top; }
            set { _top = value; IsEmpty = false; }
        }

        public double Width
        {
            get { return _right - _left; }
        }

        public double Height
        {
            get { return _top - _bottom; }
        }

        public gPoint MidPoint
        {
            get { return new gPoint(0.5 * (_left + _right), 0.5 * (_bottom + _top)); }
        }

        public void AddPoint(gPoint p)
        {
            if (p == null)
            {
                return;
            }
            if (IsEmpty)
            {
                _left = _right = p.x;
                _bottom = _top = p.y;
                IsEmpty = false;
                return;
            }
            _left = Math.Min(_left, p.x);
            _right = Math.Max(_right, p.x);
            _bottom = Math.Min(_bottom, p.y);
            _top = Math.Max(_top, p.y);
        }

        public void AddBox(Box b)
        {
            if (b == null || b.IsEmpty)
            {
                return;
            }
            AddPoint(new gPoint(b.Left, b.Bottom));
            AddPoint(new gPoint(b.Right, b.Top));
        }

        internal gPoint[] Corners()
        {
            return new[]
            {
                new gPoint(_left, _bottom), new gPoint(_right, _bottom), new gPoint(_right, _top), new gPoint(_left, _top)
            };
        }

        public override string ToString()
        {
            return IsEmpty ? "(empty)" : "(" + _left + "," + _bottom + ")-(" + _right + "," + _top + ")";
        }
    }

    /// <summary>
    /// 2D affine transform (x' = A x + B y + E, y' = C x + D y + F; z is only translated).
    /// A new matrix is the identity; each operation is applied after the ones before it.
    /// </summary>
    public class Matrix
    {
        private double _a, _b, _c, _d, _e, _f, _tz;

        public Matrix()
        {
            IdentityMatrix();
        }

        public void IdentityMatrix()
        {
            _a = _d = 1.0;
            _b = _c = _e = _f = _tz = 0.0;
        }

        public void RotateZMatrix(double radians)
        {
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            Apply(cos, -sin, sin, cos, 0, 0);
        }

        public void TranslateMatrix(gPoint offset)
        {
            _e += offset.x;
            _f += offset.y;
            _tz += offset.z;
        }

        public void ScaleMatrix(double sx, double sy)
        {
            Apply(sx, 0, 0, sy, 0, 0);
        }

        /// <summary>Reflection across the line through p1 and p2.</summary>
        public void MirrorMatrix(gPoint p1, gPoint p2)
        {
            double theta = Math.Atan2(p2.y - p1.y, p2.x - p1.x);
            double cos2 = Math.Cos(2 * theta);
            double sin2 = Math.Sin(2 * theta);
            TranslateMatrix(new gPoint(-p1.x, -p1.y));
            Apply(cos2, sin2, sin2, -cos2, 0, 0);
            TranslateMatrix(new gPoint(p1.x, p1.y));
        }

        public gPoint Transform(gPoint p)
        {
            if (p == null)
            {
                return null;
            }
            gPoint result = new gPoint(_a * p.x + _b * p.y + _e, _c * p.x + _d * p.y + _f, p.z + _tz);
            Vertex v = p as Vertex;
            if (v != null)
            {
                return new Vertex(result, IsMirror ? -v.Bulge : v.Bulge);
            }
            return result;
        }

        /// <summary>Direction angle after the linear part of the matrix.</summary>
        public double TransformAngle(double radians)
        {
            double dx = Math.Cos(radians);
            double dy = Math.Sin(radians);
            return Math.Atan2(_c * dx + _d * dy, _a * dx + _b * dy);
        }

        internal bool IsMirror
        {
            get { return _a * _d - _b * _c < 0; }
        }

        /// <summary>Length scale of the matrix (square root of the absolute determinant).</summary>
        internal double ScaleFactor
        {
            get { return Math.Sqrt(Math.Abs(_a * _d - _b * _c)); }
        }

        // this = op * this
        private void Apply(double a, double b, double c, double d, double e, double f)
        {
            double na = a * _a + b * _c;
            double nb = a * _b + b * _d;
            double nc = c * _a + d * _c;
            double nd = c * _b + d * _d;
            double ne = a * _e + b * _f + e;
            double nf = c * _e + d * _f + f;
            _a = na;
            _b = nb;
            _c = nc;
            _d = nd;
            _e = ne;
            _f = nf;
        }
    }

    public static class Globals
    {
        public static double DegreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        public static double RadiansToDegrees(double radians)
        {
            return radians * 180.0 / Math.PI;
        }
    }

    public class LUnits
    {
        public enum LZeroSuppression
        {
            None = 0,
            SuppressTrailingZeros = 8,
        }
    }
}
