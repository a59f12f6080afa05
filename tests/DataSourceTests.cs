/*
 * Checks three data sources against files written into a fresh temporary folder: a CSV table read
 * with and without a header row and with one type name per column, a folder listing filtered by a
 * wildcard mask, and a line-item file read through KSDataPort. Each test makes its own folder
 * through NewTempFolder, so no test reads another's files, and deletes that folder at its end.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using QwikTouchProControls;
using QwikTouchProControls.DataSources;
using Xunit;

namespace DorbeNex.Tests
{
    public class DataSourceTests
    {
        /// <summary>
        /// The GUID in "N" form is 32 hex digits with no hyphens, which makes the folder name
        /// practically unique for every call.
        /// </summary>
        private static string NewTempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dsTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void CsvTableHasNamesTypesAndEmptiesABadValue()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The CSV holds 2.5 and dates, so the invariant culture keeps their parsing from
            // depending on the machine's regional settings; the saved culture is put back at the
            // end.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string folder = NewTempFolder();
            string file = Path.Combine(folder, "items.csv");
            // The first data row quotes a field that holds a comma, so it must stay one value; the
            // second row has "many" in the Number column, which cannot be read as an integer.
            File.WriteAllText(file, "Name,Qty,Price,Sold\n\"Tea, green\",3,2.5,2020-01-31\nCoffee,many,1.25,2020-02-01\n");
            // One type name per column, in column order: Text, Number, Decimal and DateTime come
            // out as string, int, decimal and DateTime, as the next assertions check.
            var types = new System.Collections.Generic.List<string> { "Text", "Number", "Decimal", "DateTime" };

            CSVDataSource withHeaders = new CSVDataSource(file, true, null, types);
            DataTable table = withHeaders.ReturnTable;
            Assert.Equal(new[] { "Name", "Qty", "Price", "Sold" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new[] { typeof(string), typeof(int), typeof(decimal), typeof(DateTime) }, table.Columns.Cast<DataColumn>().Select(c => c.DataType));
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("Tea, green", table.Rows[0][0]);
            Assert.Equal(3, table.Rows[0][1]);
            Assert.Equal(2.5m, table.Rows[0][2]);
            Assert.Equal(new DateTime(2020, 1, 31), table.Rows[0][3]);
            // The unreadable "many" becomes DBNull instead of failing the load, and its row is
            // still kept, as the count of 2 shows.
            Assert.Equal(DBNull.Value, table.Rows[1][1]);

            // Without headers the first line counts as data: columns are named Column1 to Column4,
            // the rows rise to 3 and row 0 holds the header text.
            CSVDataSource noHeaders = new CSVDataSource(file, false, null, null);
            Assert.Equal(new[] { "Column1", "Column2", "Column3", "Column4" }, noHeaders.ReturnTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(3, noHeaders.ReturnTable.Rows.Count);
            Assert.Equal("Name", noHeaders.ReturnTable.Rows[0][0]);
            Directory.Delete(folder, true);
            CultureInfo.CurrentCulture = culture;
        }

        [Fact]
        public void FolderListsTheFilesMatchingTheMask()
        {
            string folder = NewTempFolder();
            File.WriteAllText(Path.Combine(folder, "a.jpg"), "12345");
            File.WriteAllText(Path.Combine(folder, "b.png"), "1");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "sub", "c.jpg"), "1");

            // The mask matches a.jpg but not b.png, and c.jpg in sub is not listed, so the search
            // stays at the top level; Assert.Single fails unless exactly one item comes back.
            FolderDataSource source = new FolderDataSource(folder, "*.jpg");
            FolderDataSourceItem item = Assert.Single(source.FileItems);
            Assert.Equal("a.jpg", item.Name);
            Assert.Equal(Path.Combine(folder, "a.jpg"), item.Path);
            Assert.Equal(".jpg", item.Extension);
            // Size is the length in bytes: the five ASCII characters of "12345" give 5.
            Assert.Equal(5L, item.Size);
            Assert.Equal(folder, item.SourceFolder);
            Assert.Equal("*.jpg", source.ExtensionFilter);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DataPortFileGivesItsLineItems()
        {
            string folder = NewTempFolder();
            // Each line is key=value; every LineItem_LINENUM starts a new item, and the LineItem
            // lines after it fill that item until the next LINENUM, while Company_Name adds no
            // item.
            File.WriteAllLines(Path.Combine(folder, "doc.KFO"), new[]
            {
                "Company_Name=Corner Shop",
                "LineItem_LINENUM=1",
                "LineItem_Description=Tea",
                "LineItem_Price=2.50",
                "LineItem_Profit_$=0.40",
                "LineItem_LINENUM=2",
                "LineItem_Description=Cake = sweet",
            });

            // The first argument is passed as null; the file is found from the folder and the file
            // name.
            KSDataPort port = new KSDataPort(null, folder, "doc.KFO");
            Assert.Equal(2, port.LineItems.Count);
            Assert.Equal("1", port.LineItems[0].LINENUM);
            Assert.Equal("Tea", port.LineItems[0].Description);
            Assert.Equal("2.50", port.LineItems[0].Price);
            // The key suffix _$ is read into Profit_Dollar.
            Assert.Equal("0.40", port.LineItems[0].Profit_Dollar);
            // Only the first equals sign splits key from value, so "Cake = sweet" keeps its inner
            // one.
            Assert.Equal("Cake = sweet", port.LineItems[1].Description);
            // A field missing from the second item stays null instead of taking the first item's
            // value.
            Assert.Null(port.LineItems[1].Price);
            Directory.Delete(folder, true);
        }
    }
}
