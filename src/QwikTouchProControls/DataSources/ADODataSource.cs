using System.Data;
using System.Data.OleDb;

namespace QwikTouchProControls.DataSources
{
    /// <summary>
    /// Runs the user's command on the connection at once and keeps the rows in DataTable. A failed
    /// connection or command leaves DataTable null.
    /// </summary>
    public class ADODataSource
    {
        public DataTable DataTable { get; private set; }

        public ADODataSource(string connection, string command)
        {
            try
            {
                using (OleDbDataAdapter adapter = new OleDbDataAdapter(command, connection))
                {
                    DataTable table = new DataTable();
                    adapter.Fill(table);
                    DataTable = table;
                }
            }
            catch (System.Exception)
            {
                // DataTable stays null; the callers test for that.
            }
        }
    }
}
