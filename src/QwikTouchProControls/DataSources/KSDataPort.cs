using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace QwikTouchProControls.DataSources
{
    /// <summary>
    /// Reads a Keystroke DataPort file (.KFO): a text file with one "Name=Value" field a line,
    /// named as the dialogs list them. The "LineItem_" fields fill LineItems; each
    /// "LineItem_LINENUM" line starts a new item. The document fields are not read here (the
    /// designer binds only the line items), nor are names no KSDataPortLineItem property has.
    /// A missing file gives no items.
    /// </summary>
    public class KSDataPort
    {
        public List<KSDataPortLineItem> LineItems { get; private set; }

        /// <param name="owner">The host that runs the data source; the designer passes null and
        /// nothing here uses it.</param>
        public KSDataPort(object owner, string directory, string file)
        {
            LineItems = new List<KSDataPortLineItem>();
            string path = Path.Combine(directory, file);
            if (!File.Exists(path))
            {
                return;
            }
            KSDataPortLineItem item = null;
            foreach (string line in File.ReadAllLines(path))
            {
                int equals = line.IndexOf('=');
                if (equals < 0 || !line.StartsWith("LineItem_", StringComparison.Ordinal))
                {
                    continue;
                }
                string name = line.Substring(9, equals - 9).Replace("$", "Dollar").Replace("%", "Percent").Replace("-", "_");
                if (item == null || name == "LINENUM")
                {
                    item = new KSDataPortLineItem();
                    LineItems.Add(item);
                }
                PropertyInfo property = typeof(KSDataPortLineItem).GetProperty(name);
                if (property != null)
                {
                    property.SetValue(item, line.Substring(equals + 1), null);
                }
            }
        }
    }
}
