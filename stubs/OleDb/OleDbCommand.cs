// Stands in for System.Data.OleDb's command with the Jet 4.0 provider, which exists only on
// Windows. It runs the one form of query that Jet's Excel driver is given here:
// Select col, col ... FROM [Sheet$].
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    public class OleDbCommand
    {
        private readonly string commandText;
        private readonly OleDbConnection connection;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            this.commandText = commandText;
            this.connection = connection;
        }

        /// <summary>
        /// Gives the sheet's rows with the selected columns in the order selected, the names matched
        /// without regard to case, as Jet does. A sheet or a column that isn't there throws.
        /// </summary>
        public OleDbDataReader ExecuteReader()
        {
            if (connection.Sheets == null)
                throw new InvalidOperationException("ExecuteReader requires an open connection.");
            Match query = Regex.Match(commandText, @"^\s*select\s+(.+?)\s+from\s+\[(.+)\$\]\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!query.Success)
                throw new InvalidOperationException("Syntax error in query: " + commandText);
            string sheetName = query.Groups[2].Value;
            DataTable sheet = connection.Sheets.Tables.Cast<DataTable>()
                .FirstOrDefault(t => string.Equals(t.TableName, sheetName, StringComparison.OrdinalIgnoreCase));
            if (sheet == null)
                throw new InvalidOperationException("The sheet '" + sheetName + "$' is not in the workbook.");
            DataTable result = new DataTable(sheetName);
            foreach (string name in query.Groups[1].Value.Split(',').Select(c => c.Trim()))
            {
                if (!sheet.Columns.Contains(name))
                    throw new InvalidOperationException("No value given for one or more required parameters: no column " + name + " in " + sheetName + "$.");
                result.Columns.Add(sheet.Columns[name].ColumnName, typeof(object));
            }
            foreach (DataRow row in sheet.Rows)
                result.Rows.Add(result.Columns.Cast<DataColumn>().Select(c => row[c.ColumnName]).ToArray());
            return new OleDbDataReader(result.CreateDataReader());
        }
    }
}
