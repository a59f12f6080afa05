using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace QwikTouchProControls
{
    /// <summary>
    /// Reads a comma separated file into ReturnTable. The column names come from the first line
    /// when hasHeaders is set, else from headers, else they are "Column1", "Column2", ... The
    /// types are "Text", "Number" (int), "Decimal" or "DateTime"; a column without one is Text.
    /// A value that does not read as its column's type is left empty (DBNull). If the file cannot
    /// be read, ReturnTable is null.
    /// </summary>
    public class CSVDataSource
    {
        public DataTable ReturnTable { get; private set; }

        public string Name { get; private set; }

        public CSVDataSource(string path, bool hasHeaders, List<string> headers, List<string> types)
        {
            Name = Path.GetFileName(path);
            try
            {
                string[] lines = File.ReadAllLines(path);
                DataTable table = new DataTable();
                List<string> firstFields = lines.Length > 0 ? SplitLine(lines[0]) : new List<string>();
                for (int i = 0; i < firstFields.Count; i++)
                {
                    string columnName = "Column" + (i + 1).ToString();
                    if (hasHeaders)
                    {
                        columnName = firstFields[i];
                    }
                    else if (headers != null && i < headers.Count)
                    {
                        columnName = headers[i];
                    }
                    string columnType = types != null && i < types.Count ? types[i] : "Text";
                    table.Columns.Add(columnName, ColumnType(columnType));
                }
                for (int l = hasHeaders ? 1 : 0; l < lines.Length; l++)
                {
                    // Blank lines, such as one left at the end of the file, are no rows.
                    if (lines[l].Trim() == "")
                    {
                        continue;
                    }
                    List<string> fields = SplitLine(lines[l]);
                    DataRow row = table.NewRow();
                    for (int i = 0; i < table.Columns.Count && i < fields.Count; i++)
                    {
                        row[i] = ReadValue(fields[i], table.Columns[i].DataType);
                    }
                    table.Rows.Add(row);
                }
                ReturnTable = table;
            }
            catch (Exception)
            {
                // ReturnTable stays null; the callers test for that and show Name.
            }
        }

        private static Type ColumnType(string type)
        {
            switch (type)
            {
                case "Number":
                    return typeof(int);
                case "Decimal":
                    return typeof(decimal);
                case "DateTime":
                    return typeof(DateTime);
                default:
                    return typeof(string);
            }
        }

        private static object ReadValue(string value, Type type)
        {
            if (type == typeof(int))
            {
                int number;
                if (int.TryParse(value, out number))
                {
                    return number;
                }
                return DBNull.Value;
            }
            if (type == typeof(decimal))
            {
                decimal dec;
                if (decimal.TryParse(value, out dec))
                {
                    return dec;
                }
                return DBNull.Value;
            }
            if (type == typeof(DateTime))
            {
                DateTime date;
                if (DateTime.TryParse(value, out date))
                {
                    return date;
                }
                return DBNull.Value;
            }
            return value;
        }

        /// <summary>
        /// Splits one line at the commas outside double quotes; a quoted field loses its quotes
        /// and "" inside it reads as one quote.
        /// </summary>
        private static List<string> SplitLine(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool inQuotes = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"')
                {
                    if (inQuotes && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                    {
                        inQuotes = !inQuotes;
                    }
                }
                else if (c == ',' && !inQuotes)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }
            fields.Add(field.ToString());
            return fields;
        }
    }
}
