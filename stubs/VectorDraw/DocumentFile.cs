// Stand-in for the third-party CAD library (file part): reads and writes the document as a plain XML
// of its tables, blocks and layout figures, and saves raster images of the drawing. It is not the
// vendor's format: every file name that is not an image (.vdml, .pdf, .svg, .dwg, .dxf, .vds, ...) gets
// the same XML; no real PDF, DWG, DXF or script output, and the view, printer settings and selections
// are not stored.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;

namespace VectorDraw.Professional.vdObjects
{
    internal static class DocumentFile
    {
        private const string RootName = "vdml";
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        internal static bool Save(vdDocument doc, string fileName)
        {
            try
            {
                ImageFormat format = ImageFormatOf(fileName);
                if (format == null)
                {
                    return SaveXml(doc, fileName);
                }
                using (Bitmap bmp = new Bitmap(1000, 700))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.Clear(Color.White);
                        vdEntities entities = doc.ActiveLayOut.Entities;
                        Box ext = entities.GetBoundingBox(true, true);
                        if (!ext.IsEmpty)
                        {
                            double margin = Math.Max(Math.Max(ext.Width, ext.Height) * 0.02, 1e-3);
                            Box view = new Box(ext.Left - margin, ext.Bottom - margin, ext.Right + margin, ext.Top + margin);
                            new FigurePainter(view, new Rectangle(0, 0, bmp.Width, bmp.Height)).Draw(g, entities);
                        }
                    }
                    bmp.Save(fileName, format);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static bool SaveXml(vdDocument doc, string fileName)
        {
            try
            {
                new Writer(doc).WriteDocument().Save(fileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Replaces the document's tables and figures by the file's; false (document untouched) when the file can't be read.</summary>
        internal static bool Open(vdDocument doc, string fileName)
        {
            XElement root;
            try
            {
                root = XDocument.Load(fileName).Root;
                if (root == null || root.Name.LocalName != RootName)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            try
            {
                vdLayer oldLayer = doc.ActiveLayer;
                vdTextstyle oldTextStyle = doc.ActiveTextStyle;
                vdDimstyle oldDimStyle = doc.ActiveDimStyle;
                doc.Selections.RemoveAll();
                doc.ActiveLayOut.Entities.RemoveAll();
                doc.ActiveLayOut.ViewBox = null;
                doc.Blocks.RemoveAll();
                doc.Layers.RemoveAll();
                doc.TextStyles.RemoveAll();
                doc.DimStyles.RemoveAll();
                doc.LineTypes.RemoveAll();
                doc.Images.RemoveAll();
                doc.HatchPatterns.RemoveAll();

                new Reader(doc).ReadDocument(root, doc.ActiveLayOut.Entities);

                doc.ActiveLayer = Restore(doc.Layers, (string)root.Attribute("ActiveLayer"), oldLayer);
                doc.ActiveTextStyle = Restore(doc.TextStyles, (string)root.Attribute("ActiveTextStyle"), oldTextStyle);
                doc.ActiveDimStyle = Restore(doc.DimStyles, (string)root.Attribute("ActiveDimStyle"), oldDimStyle);
                doc.RaiseChanged();
                return true;
            }
            catch (Exception)
            {
                doc.RaiseChanged();
                return false;
            }
        }

        /// <summary>
        /// Reads a file as one new block named after the file (its layout figures become the block's
        /// entities); the file's table items and blocks are added when the document has none of that name.
        /// </summary>
        internal static vdBlock ReadBlock(vdDocument doc, string fileName)
        {
            try
            {
                XElement root = XDocument.Load(fileName).Root;
                if (root == null || root.Name.LocalName != RootName)
                {
                    return null;
                }
                vdBlock block = new vdBlock();
                block.SetUnRegisterDocument(doc);
                block.Name = Path.GetFileNameWithoutExtension(fileName);
                new Reader(doc).ReadDocument(root, block.Entities);
                doc.Blocks.AddItem(block);
                return block;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static T Restore<T>(vdTable<T> table, string name, T old) where T : class, INamedItem
        {
            T found = table.FindName(name);
            if (found != null)
            {
                return found;
            }
            // The file lacks the item that was current: keep the document's one.
            if (old != null && table.FindName(old.Name) == null)
            {
                table.AddItem(old);
            }
            return old != null ? table.FindName(old.Name) : (table.Count > 0 ? table[0] : null);
        }

        private static ImageFormat ImageFormatOf(string fileName)
        {
            switch ((Path.GetExtension(fileName) ?? "").ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return ImageFormat.Jpeg;
                case ".png":
                    return ImageFormat.Png;
                case ".bmp":
                    return ImageFormat.Bmp;
                default:
                    return null;
            }
        }

        // Public read/write properties in declaration order (base class first), without indexers.
        private static IEnumerable<PropertyInfo> DataProperties(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (p.CanRead && p.GetIndexParameters().Length == 0)
                    {
                        yield return p;
                    }
                }
            }
        }

        private static bool CanSet(PropertyInfo p)
        {
            return p.GetSetMethod() != null;
        }

        private static bool IsSimple(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);
        }

        private static bool IsOwnedList(Type t)
        {
            return t == typeof(vdXProperties) || t == typeof(vdCurvesList) || t == typeof(vdEntities);
        }

        private static string FormatSimple(object value)
        {
            if (value is double)
            {
                return ((double)value).ToString("R", Inv);
            }
            if (value is float)
            {
                return ((float)value).ToString("R", Inv);
            }
            return Convert.ToString(value, Inv);
        }

        private static object ParseSimple(string text, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            return Convert.ChangeType(text, type, Inv);
        }

        private static string FormatPoint(gPoint p)
        {
            return FormatSimple(p.x) + "," + FormatSimple(p.y) + "," + FormatSimple(p.z);
        }

        private static gPoint ParsePoint(string text)
        {
            string[] parts = text.Split(',');
            return new gPoint(double.Parse(parts[0], Inv), double.Parse(parts[1], Inv), parts.Length > 2 ? double.Parse(parts[2], Inv) : 0.0);
        }

        private sealed class Writer
        {
            private readonly vdDocument _doc;
            private readonly HashSet<object> _open = new HashSet<object>();

            internal Writer(vdDocument doc)
            {
                _doc = doc;
            }

            internal XDocument WriteDocument()
            {
                XElement root = new XElement(RootName);
                AddName(root, "ActiveLayer", _doc.ActiveLayer);
                AddName(root, "ActiveTextStyle", _doc.ActiveTextStyle);
                AddName(root, "ActiveDimStyle", _doc.ActiveDimStyle);
                root.Add(List("LineTypes", _doc.LineTypes), List("Layers", _doc.Layers), List("TextStyles", _doc.TextStyles),
                    List("DimStyles", _doc.DimStyles), List("Images", _doc.Images), List("HatchPatterns", _doc.HatchPatterns),
                    List("Blocks", _doc.Blocks), List("Entities", _doc.ActiveLayOut.Entities));
                return new XDocument(root);
            }

            private static void AddName(XElement e, string attribute, INamedItem item)
            {
                if (item != null && item.Name != null)
                {
                    e.SetAttributeValue(attribute, item.Name);
                }
            }

            private XElement List(string name, IEnumerable items)
            {
                XElement e = new XElement(name);
                foreach (object item in items)
                {
                    if (item != null)
                    {
                        e.Add(Object(item));
                    }
                }
                return e;
            }

            private XElement Object(object obj)
            {
                XElement e = new XElement(obj.GetType().FullName.Replace('+', '-'));
                _open.Add(obj);
                foreach (PropertyInfo p in DataProperties(obj.GetType()))
                {
                    Type t = p.PropertyType;
                    if (!CanSet(p) && !IsOwnedList(t))
                    {
                        continue;
                    }
                    object value = p.GetValue(obj, null);
                    if (value == null || _open.Contains(value))
                    {
                        continue;
                    }
                    if (IsSimple(t))
                    {
                        e.SetAttributeValue(p.Name, FormatSimple(value));
                    }
                    else if (t == typeof(byte[]))
                    {
                        e.SetAttributeValue(p.Name, Convert.ToBase64String((byte[])value));
                    }
                    else if (t == typeof(gPoint))
                    {
                        e.SetAttributeValue(p.Name, FormatPoint((gPoint)value));
                    }
                    else if (t == typeof(vdColor))
                    {
                        vdColor c = (vdColor)value;
                        e.SetAttributeValue(p.Name, c.SystemColor.ToArgb().ToString("X8", Inv)
                            + (c.ByBlock ? " ByBlock" : "") + (c.ByLayer ? " ByLayer" : ""));
                    }
                    else if (typeof(INamedItem).IsAssignableFrom(t) && !(value is vdBlock && _doc.Blocks.FindName(((vdBlock)value).Name) == null))
                    {
                        AddName(e, p.Name, (INamedItem)value);
                    }
                    else if (t == typeof(Vertexes))
                    {
                        XElement list = new XElement(p.Name);
                        foreach (gPoint v in (Vertexes)value)
                        {
                            Vertex vx = v as Vertex;
                            list.Add(new XElement("Vertex", new XAttribute("Point", FormatPoint(v)),
                                new XAttribute("Bulge", FormatSimple(vx != null ? vx.Bulge : 0.0))));
                        }
                        e.Add(list);
                    }
                    else if (t == typeof(vdXProperties))
                    {
                        XElement list = new XElement(p.Name);
                        foreach (vdXProperty x in (vdXProperties)value)
                        {
                            XElement xe = new XElement("XProperty", new XAttribute("Name", x.Name ?? ""));
                            if (x.PropValue != null)
                            {
                                Type vt = x.PropValue.GetType();
                                bool typed = vt.IsPrimitive || vt == typeof(string) || vt == typeof(decimal);
                                xe.SetAttributeValue("Type", typed ? vt.FullName : typeof(string).FullName);
                                xe.SetAttributeValue("Value", FormatSimple(x.PropValue));
                            }
                            list.Add(xe);
                        }
                        e.Add(list);
                    }
                    else if (t == typeof(vdCurvesList))
                    {
                        XElement list = new XElement(p.Name);
                        foreach (vdCurves loop in (vdCurvesList)value)
                        {
                            list.Add(List("Curves", loop.Items));
                        }
                        e.Add(list);
                    }
                    else if (t == typeof(vdEntities))
                    {
                        e.Add(List(p.Name, (vdEntities)value));
                    }
                    else if (t.Assembly == typeof(DocumentFile).Assembly && t.IsClass && t != typeof(vdDocument))
                    {
                        // Owned object (leader text, hatch settings, a block not in the table).
                        e.Add(new XElement(p.Name, Object(value)));
                    }
                }
                _open.Remove(obj);
                return e;
            }
        }

        private sealed class Reader
        {
            private readonly vdDocument _doc;

            internal Reader(vdDocument doc)
            {
                _doc = doc;
            }

            /// <summary>Adds the file's table items and blocks missing by name, then its layout figures to the target.</summary>
            internal void ReadDocument(XElement root, vdEntities target)
            {
                ReadTable(root, "LineTypes", _doc.LineTypes);
                ReadTable(root, "Layers", _doc.Layers);
                ReadTable(root, "TextStyles", _doc.TextStyles);
                ReadTable(root, "DimStyles", _doc.DimStyles);
                ReadTable(root, "Images", _doc.Images);
                ReadTable(root, "HatchPatterns", _doc.HatchPatterns);

                // Blocks are registered by name first so that figures may refer to blocks further down.
                List<KeyValuePair<vdBlock, XElement>> newBlocks = new List<KeyValuePair<vdBlock, XElement>>();
                foreach (XElement be in Children(root, "Blocks"))
                {
                    string name = (string)be.Attribute("Name");
                    if (_doc.Blocks.FindName(name) == null)
                    {
                        vdBlock block = new vdBlock();
                        block.SetUnRegisterDocument(_doc);
                        block.Name = name;
                        _doc.Blocks.AddItem(block);
                        newBlocks.Add(new KeyValuePair<vdBlock, XElement>(block, be));
                    }
                }
                foreach (KeyValuePair<vdBlock, XElement> pair in newBlocks)
                {
                    Fill(pair.Key, pair.Value);
                }
                foreach (XElement fe in Children(root, "Entities"))
                {
                    target.AddItem((vdFigure)Object(fe));
                }
            }

            private static IEnumerable<XElement> Children(XElement parent, string name)
            {
                XElement list = parent.Element(name);
                return list != null ? list.Elements() : new XElement[0];
            }

            private void ReadTable<T>(XElement root, string name, vdTable<T> table) where T : class, INamedItem
            {
                foreach (XElement e in Children(root, name))
                {
                    if (table.FindName((string)e.Attribute("Name")) == null)
                    {
                        table.AddItem((T)Object(e));
                    }
                }
            }

            private object Object(XElement e)
            {
                Type type = typeof(DocumentFile).Assembly.GetType(e.Name.LocalName.Replace('-', '+'), true);
                object obj = Activator.CreateInstance(type);
                vdPrimary primary = obj as vdPrimary;
                if (primary != null)
                {
                    primary.SetUnRegisterDocument(_doc);
                }
                Fill(obj, e);
                return obj;
            }

            private void Fill(object obj, XElement e)
            {
                foreach (PropertyInfo p in DataProperties(obj.GetType()))
                {
                    Type t = p.PropertyType;
                    XAttribute a = e.Attribute(p.Name);
                    XElement child = e.Element(p.Name);
                    if (a != null && CanSet(p))
                    {
                        p.SetValue(obj, ParseAttribute(t, a.Value), null);
                    }
                    else if (child != null)
                    {
                        ReadChild(obj, p, child);
                    }
                }
            }

            private object ParseAttribute(Type t, string text)
            {
                if (IsSimple(t))
                {
                    return ParseSimple(text, t);
                }
                if (t == typeof(byte[]))
                {
                    return Convert.FromBase64String(text);
                }
                if (t == typeof(gPoint))
                {
                    return ParsePoint(text);
                }
                if (t == typeof(vdColor))
                {
                    string[] parts = text.Split(' ');
                    vdColor c = new vdColor(Color.FromArgb(int.Parse(parts[0], NumberStyles.HexNumber, Inv)));
                    c.ByBlock = Array.IndexOf(parts, "ByBlock") > 0;
                    c.ByLayer = Array.IndexOf(parts, "ByLayer") > 0;
                    return c;
                }
                return FindItem(t, text);
            }

            private object FindItem(Type t, string name)
            {
                if (t == typeof(vdLayer))
                {
                    return _doc.Layers.FindName(name);
                }
                if (t == typeof(vdTextstyle))
                {
                    return _doc.TextStyles.FindName(name);
                }
                if (t == typeof(vdDimstyle))
                {
                    return _doc.DimStyles.FindName(name);
                }
                if (t == typeof(vdLineType))
                {
                    return _doc.LineTypes.FindName(name);
                }
                if (t == typeof(vdBlock))
                {
                    return _doc.Blocks.FindName(name);
                }
                if (t == typeof(vdImageDef))
                {
                    return _doc.Images.FindName(name);
                }
                if (t == typeof(vdHatchPattern))
                {
                    return _doc.HatchPatterns.FindName(name);
                }
                return null;
            }

            private void ReadChild(object obj, PropertyInfo p, XElement child)
            {
                Type t = p.PropertyType;
                object current = p.GetValue(obj, null);
                if (t == typeof(Vertexes))
                {
                    Vertexes verts = new Vertexes();
                    foreach (XElement v in child.Elements("Vertex"))
                    {
                        verts.Add(new Vertex(ParsePoint((string)v.Attribute("Point")), double.Parse((string)v.Attribute("Bulge"), Inv)));
                    }
                    p.SetValue(obj, verts, null);
                }
                else if (t == typeof(vdXProperties))
                {
                    vdXProperties list = (vdXProperties)current;
                    list.RemoveAll();
                    foreach (XElement x in child.Elements("XProperty"))
                    {
                        vdXProperty prop = list.Add((string)x.Attribute("Name"));
                        string typeName = (string)x.Attribute("Type");
                        if (typeName != null)
                        {
                            prop.PropValue = ParseSimple((string)x.Attribute("Value") ?? "", Type.GetType(typeName, true));
                        }
                    }
                }
                else if (t == typeof(vdCurvesList))
                {
                    vdCurvesList list = (vdCurvesList)current;
                    list.RemoveAll();
                    foreach (XElement ce in child.Elements("Curves"))
                    {
                        vdCurves loop = new vdCurves();
                        foreach (XElement fe in ce.Elements())
                        {
                            loop.AddItem((vdCurve)Object(fe));
                        }
                        list.AddItem(loop);
                    }
                }
                else if (t == typeof(vdEntities))
                {
                    vdEntities list = (vdEntities)current;
                    list.RemoveAll();
                    foreach (XElement fe in child.Elements())
                    {
                        list.AddItem((vdFigure)Object(fe));
                    }
                }
                else if (CanSet(p) && child.HasElements)
                {
                    p.SetValue(obj, Object((XElement)child.FirstNode), null);
                }
            }
        }
    }
}
