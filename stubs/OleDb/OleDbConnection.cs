// Stands in for System.Data.OleDb's connection with the Jet 4.0 provider, which exists only on
// Windows. It reads the Excel 97-2003 workbook named by Data Source through ExcelDataReader.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using ExcelDataReader;

namespace System.Data.OleDb
{
    public class OleDbConnection : IDisposable
    {
        private readonly string connectionString;

        /// <summary>Each sheet of the workbook once it is open, its first row taken as the column names (HDR=YES).</summary>
        internal DataSet Sheets { get; private set; }

        public OleDbConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>Reads the whole workbook; throws when the file can't be read.</summary>
        public void Open()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            string file = (string)new DbConnectionStringBuilder { ConnectionString = connectionString }["Data Source"];
            DataSet sheets = new DataSet();
            using (FileStream stream = File.OpenRead(file))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    DataTable sheet = sheets.Tables.Add(reader.Name);
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                            row[i] = reader.GetValue(i) ?? DBNull.Value;
                        if (sheet.Columns.Count > 0)
                            sheet.Rows.Add(row);
                        else
                            foreach (object name in row)
                                sheet.Columns.Add(Convert.ToString(name), typeof(object));
                    }
                } while (reader.NextResult());
            }
            Sheets = sheets;
        }

        public void Dispose()
        {
            Sheets = null;
        }
    }
}
