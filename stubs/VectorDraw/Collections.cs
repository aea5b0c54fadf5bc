// Stand-in for the third-party CAD library (collections): the document tables, entity lists, selections,
// hatch curve lists and extended-property lists the program uses. Plain in-memory lists; no undo, no
// events, no handles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace VectorDraw.Professional.vdCollections
{
    internal interface INamedItem
    {
        string Name { get; }
    }

    /// <summary>Common list behaviour of the tables and collections (invented base).</summary>
    public class vdTable<T> : IEnumerable<T> where T : class
    {
        internal readonly List<T> Items_ = new List<T>();

        public int Count
        {
            get { return Items_.Count; }
        }

        public T this[int index]
        {
            get { return Items_[index]; }
        }

        public virtual void AddItem(T item)
        {
            if (item != null && !Items_.Contains(item))
            {
                Items_.Add(item);
            }
        }

        public virtual void RemoveItem(T item)
        {
            Items_.Remove(item);
        }

        public virtual void RemoveAt(int index)
        {
            Items_.RemoveAt(index);
        }

        public virtual void RemoveAll()
        {
            Items_.Clear();
        }

        /// <summary>Item by name (case-insensitive), null when absent.</summary>
        public T FindName(string name)
        {
            if (name == null)
            {
                return null;
            }
            foreach (T item in Items_)
            {
                INamedItem named = item as INamedItem;
                if (named != null && string.Equals(named.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items_.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class vdBlocks : vdTable<vdBlock>
    {
        internal vdDocument Document;

        /// <summary>Reads a drawing file as a new block (added to the table); null on failure.</summary>
        public vdBlock AddFromFile(string fileName, bool b)
        {
            if (Document == null)
            {
                return null;
            }
            return DocumentFile.ReadBlock(Document, fileName);
        }
    }

    public class vdLayers : vdTable<vdLayer>
    {
    }

    public class vdTextstyles : vdTable<vdTextstyle>
    {
    }

    public class vdDimstyles : vdTable<vdDimstyle>
    {
    }

    public class vdImages : vdTable<vdImageDef>
    {
    }

    public class vdLineTypes : vdTable<vdLineType>
    {
        internal vdDocument Document;

        /// <summary>Adds the line types named in a .lin file ("*NAME,description" lines); known names are kept.</summary>
        public void Load(string fileName, bool b)
        {
            foreach (string name in NameFile.Read(fileName))
            {
                if (FindName(name) == null)
                {
                    vdLineType lt = new vdLineType();
                    lt.SetUnRegisterDocument(Document);
                    lt.Name = name;
                    AddItem(lt);
                }
            }
        }
    }

    public class vdHatchPatterns : vdTable<vdHatchPattern>
    {
        internal vdDocument Document;

        /// <summary>Adds the patterns named in a .pat file ("*NAME,description" lines); known names are kept.</summary>
        public void Load(string fileName, bool b)
        {
            foreach (string name in NameFile.Read(fileName))
            {
                if (FindName(name) == null)
                {
                    vdHatchPattern hp = new vdHatchPattern();
                    hp.SetUnRegisterDocument(Document);
                    hp.Name = name;
                    AddItem(hp);
                }
            }
        }
    }

    internal static class NameFile
    {
        // Names of the "*NAME,description" header lines of a .lin or .pat file.
        internal static List<string> Read(string fileName)
        {
            List<string> result = new List<string>();
            foreach (string raw in File.ReadAllLines(fileName))
            {
                string line = raw.Trim();
                if (!line.StartsWith("*"))
                {
                    continue;
                }
                int comma = line.IndexOf(',');
                string name = (comma < 0 ? line.Substring(1) : line.Substring(1, comma - 1)).Trim();
                if (name.Length > 0)
                {
                    result.Add(name);
                }
            }
            return result;
        }
    }

    /// <summary>Entities of a layout or block (or the result of an explode).</summary>
    public class vdEntities : vdTable<vdFigure>
    {
        // Layout or block that holds the list (null for a loose list).
        internal vdPrimary Holder;

        public void Add(vdFigure f)
        {
            AddItem(f);
        }

        public override void AddItem(vdFigure f)
        {
            // The owner reference stands in for a Contains check (entity lists can be long).
            if (f == null || f.Owner == this)
            {
                return;
            }
            Items_.Add(f);
            f.Owner = this;
            vdDocument doc = Holder != null ? Holder.Document : null;
            if (doc != null)
            {
                if (f.Document == null)
                {
                    f.SetUnRegisterDocument(doc);
                }
                if (f.Layer == null)
                {
                    f.Layer = doc.ActiveLayer;
                }
            }
        }

        public override void RemoveItem(vdFigure f)
        {
            if (f != null && f.Owner == this)
            {
                f.Owner = null;
            }
            base.RemoveItem(f);
        }

        public override void RemoveAt(int index)
        {
            RemoveItem(Items_[index]);
        }

        public override void RemoveAll()
        {
            foreach (vdFigure f in Items_)
            {
                if (f.Owner == this)
                {
                    f.Owner = null;
                }
            }
            base.RemoveAll();
        }

        public void EraseAll()
        {
            RemoveAll();
        }

        /// <summary>Union of the entities' boxes (an empty box when there is nothing).</summary>
        public Box GetBoundingBox(bool a, bool b)
        {
            Box box = new Box();
            foreach (vdFigure f in Items_)
            {
                box.AddBox(f.BoundingBox);
            }
            return box;
        }
    }

    public class vdSelection : vdTable<vdFigure>
    {
        public vdSelection()
        {
        }

        public vdSelection(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    public class vdSelections : vdTable<vdSelection>
    {
    }

    /// <summary>One hatch boundary loop.</summary>
    public class vdCurves : vdTable<vdCurve>
    {
        public IEnumerable Items
        {
            get { return Items_; }
        }
    }

    public class vdCurvesList : vdTable<vdCurves>
    {
    }

    public class vdXProperties : vdTable<vdXProperty>
    {
        /// <summary>Creates, attaches and returns a property with that name.</summary>
        public vdXProperty Add(string name)
        {
            vdXProperty p = new vdXProperty();
            p.Name = name;
            AddItem(p);
            return p;
        }

        internal vdXProperties Copy()
        {
            vdXProperties copy = new vdXProperties();
            foreach (vdXProperty p in Items_)
            {
                copy.AddItem((vdXProperty)p.Clone());
            }
            return copy;
        }
    }
}
