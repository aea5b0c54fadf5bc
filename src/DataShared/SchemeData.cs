/*
 * Holds permissions as group name to a set of item names. Add creates a group's set on first use,
 * and a repeated item is ignored. Contains answers false for a null or unknown group or item.
 */
using System.Collections.Generic;

namespace DataShared
{
    /// <summary>
    /// A user's permission scheme: the items granted within each group.
    /// </summary>
    public class SchemeData
    {
        /// <summary>
        /// Item names compared exactly and case-sensitively by Contains, since the sets use the
        /// default string comparer.
        /// </summary>
        public static readonly string ExportDrawings = "ExportDrawings";
        public static readonly string ExportVDML = "ExportVDML";
        public static readonly string ExportDWG = "ExportDWG";
        public static readonly string ExportDXF = "ExportDXF";
        public static readonly string ExportPDF = "ExportPDF";

        /// <summary>
        /// A group is present only once Add has granted it something.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> _granted = new Dictionary<string, HashSet<string>>();

        public void Add(string group, string item)
        {
            HashSet<string> items;
            if (!_granted.TryGetValue(group, out items))
            {
                items = new HashSet<string>();
                _granted.Add(group, items);
            }
            items.Add(item);
        }

        public bool Contains(string group, string item)
        {
            HashSet<string> items;
            // The null checks come first because Dictionary throws on a null key. Add has no such
            // guard and throws for a null group.
            return group != null && item != null && _granted.TryGetValue(group, out items) && items.Contains(item);
        }
    }
}
