using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Encore.BL.Facades
{
    /// <summary>
    /// Writes a table as a CSV spreadsheet: UTF-8, a header line of the column names, one line a row.
    /// </summary>
    internal static class CsvSpreadsheet
    {
        /// <summary>
        /// The table as a CSV spreadsheet in a new stream.
        /// </summary>
        public static MemoryStream Write(DataTable table)
        {
            var text = new StringBuilder();
            text.AppendLine(string.Join(",", table.Columns.Cast<DataColumn>().Select(c => Field(c.ColumnName))));
            foreach (DataRow row in table.Rows)
            {
                text.AppendLine(string.Join(",", row.ItemArray.Select(v => Field(Convert.ToString(v, CultureInfo.InvariantCulture)))));
            }
            return new MemoryStream(new UTF8Encoding(false).GetBytes(text.ToString()));
        }

        /// <summary>
        /// A field holding a comma, quote or line break is quoted, its quotes doubled.
        /// </summary>
        private static string Field(string value)
        {
            return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
