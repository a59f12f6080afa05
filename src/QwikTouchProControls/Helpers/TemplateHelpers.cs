/*
 * Maps a data source type code to the help text the data source dialog shows for it.
 */
namespace QwikTouchProControls.Helpers
{
    public static class TemplateHelpers
    {
        /// <summary>
        /// The text dlgDataSource shows for a data source type code. An unknown code gives "".
        /// </summary>
        public static string DataSourceDescription(string code)
        {
            // The match is ordinal and case-sensitive, so "csv" or "CSV " falls to the default. A
            // null code also reaches the default and gives "" rather than throwing.
            switch (code)
            {
                case "ADO":
                    return "Reads rows from a database through OLE DB: enter the connection string and the command (SQL) that returns the rows.";
                case "CSV":
                    return "Reads rows from a comma separated text file. The first line can hold the column names; each column is read as Text, Number, Decimal or DateTime.";
                case "FLDR":
                    return "Lists the files of a folder that match the file type, one row per file (path, name, size and dates).";
                case "KSDP":
                    return "Reads the document fields and line items of a Keystroke DataPort file (.KFO).";
                case "KSCD":
                    return "Reads the last customer display text from a Keystroke customer display file.";
                case "SCS":
                    return "Reads the weight from an electronic scale on a serial port, with the requests and responses the scale uses.";
                case "KSOF":
                    return "Writes the scale weight to a Keystroke scale out file.";
                case "PC":
                    return "A poker clock: levels with ante, blinds and minutes, breaks, and the master and clients that share the clock.";
                case "CALC":
                    return "A calculation whose result is worked out from the listed variables.";
                default:
                    // An empty string rather than null lets the caller put the result straight
                    // into a text display.
                    return string.Empty;
            }
        }
    }
}
