/*
 * Copies worksheets of an Excel workbook into SQL Server tables. Each public method fixes a sheet
 * query and a destination table and hands them to import. import opens the workbook through the
 * Jet OLE DB provider, reads the sheet with a data reader and streams the rows into the table with
 * SqlBulkCopy. The result is returned and also left in isSuccess. A failed workbook open or bulk
 * copy yields false, while a failure in running the sheet query is thrown to the caller.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using Common;

namespace DataAccess
{
    public class ImportExcelSql
    {
        /// <summary>
        /// Set by each import call; false after a failed workbook open or bulk copy.
        /// </summary>
        public Boolean isSuccess = true;

        public bool importCategory(string excelFile)
        {
            string sqlcon = DBConst.CONNECTIONSTRING;
            // "[Categories$]" names the worksheet. The column names come from the sheet's first
            // row because the connection sets HDR=YES.
            string sqlcommand = "Select CategoryId,CategoryName FROM [Categories$]";
            string tableName = "Categories";
            return this.import(excelFile, sqlcon, sqlcommand, tableName);
        }

        public bool importLanguage(string excelFile)
        {
            string sqlcon = DBConst.CONNECTIONSTRING;
            string sqlcommand = "Select LanguageId,LanguageName,Flag FROM [Languages$]";
            string tableName = "Languages";
            return this.import(excelFile, sqlcon, sqlcommand, tableName);
        }

        public bool importConversation(string excelFile)
        {
            string sqlcon = DBConst.CONNECTIONSTRING;
            // The sheet is named Conversation while the destination table is Conversations.
            string sqlcommand = "Select Id,LanguageId,CategoryId,Content,BatchId FROM [Conversation$]";
            string tableName = "Conversations";
            return this.import(excelFile, sqlcon, sqlcommand, tableName);
        }

        public bool importCountries(string excelFile)
        {
            string sqlcon = DBConst.CONNECTIONSTRING;
            string sqlcommand = "Select CountryId,CountryName,Flag,Description FROM [Countries$]";
            string tableName = "Countries";
            return this.import(excelFile, sqlcon,sqlcommand, tableName);
        }

        public bool importProvinces(string excelFile)
        {
            string sqlcon = DBConst.CONNECTIONSTRING;
            string sqlcommand = "Select ProvinceId,ProvinceName,CountryId,Description FROM [Provinces$]";
            string tableName = "Provinces";
            return this.import(excelFile, sqlcon, sqlcommand, tableName);
        }

        public bool importHospitals(string excelFile)
        {
            string sqlcon = DBConst.CONNECTIONSTRING;
            // The tab characters around the column names are plain whitespace in the query. The
            // hospital, restaurant, hotel, landscape and transportation sheets all share this
            // column list.
            string sqlcommand = "Select Id,	Address	,Name	,Rank	,Description	,PhoneNumber	,Fax	,X	,Y	,ProvinceId	,Image1	,Image2	,Image3	,Image4,View FROM [Hospitals$]";
            string tableName = "Hospitals";
            return this.import(excelFile, sqlcon, sqlcommand, tableName);
        }

        public bool importRestaurants(string excelFile)
        {
            string sqlcon = DBConst.CONNECTIONSTRING;
            string sqlcommand = "Select Id,	Address	,Name	,Rank	,Description	,PhoneNumber	,Fax	,X	,Y	,ProvinceId	,Image1	,Image2	,Image3	,Image4,View FROM [Restaurants$]";
            string tableName = "Restaurants";
            return this.import(excelFile, sqlcon, sqlcommand, tableName);
        }

        public bool importHotels(string excelFile)
        {
            string sqlcon = DBConst.CONNECTIONSTRING;
            string sqlcommand = "Select Id,	Address	,Name	,Rank	,Description	,PhoneNumber	,Fax	,X	,Y	,ProvinceId	,Image1	,Image2	,Image3	,Image4,View FROM [Hotels$]";
            string tableName = "Hotels";
            return this.import(excelFile, sqlcon, sqlcommand, tableName);
        }
        public bool importLandscapes(string excelFile)
        {
            string sqlcon = DBConst.CONNECTIONSTRING;
            string sqlcommand = "Select Id,	Address	,Name	,Rank	,Description	,PhoneNumber	,Fax	,X	,Y	,ProvinceId	,Image1	,Image2	,Image3	,Image4,View FROM [Landscapes$]";
            string tableName = "Landscapes";
            return this.import(excelFile, sqlcon, sqlcommand, tableName);
        }
        public bool importTransportation(string excelFile)
        {
            string sqlcon = DBConst.CONNECTIONSTRING;
            string sqlcommand = "Select Id,	Address	,Name	,Rank	,Description	,PhoneNumber	,Fax	,X	,Y	,ProvinceId	,Image1	,Image2	,Image3	,Image4,View FROM [Transportation$]";
            // As with conversations, the sheet and table names differ by a trailing s.
            string tableName = "Transportations";
            return this.import(excelFile, sqlcon, sqlcommand, tableName);
        }
        private bool import(string sourceFile, string sqlCon, string sqlCommand, string tableName)
        {
            // Jet 4.0 with "Excel 8.0" opens the older .xls workbook format. HDR=YES makes the
            // first row supply column names instead of data.
            string strCon = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourceFile + ";Extended Properties=\"Excel 8.0;HDR=YES;\"";
            using (OleDbConnection Econ = new OleDbConnection(strCon))
            {
                OleDbCommand Ecommand = new OleDbCommand(sqlCommand, Econ);
                try
                {
                    Econ.Open();
                    this.isSuccess = true;
                }
                catch (Exception)
                {
                    this.isSuccess = false;
                }
                // Stops with false before any query or copy when the workbook could not be opened.
                if (!this.isSuccess)
                    return this.isSuccess;
                // ExecuteReader sits outside any try, so a missing sheet or column throws to the
                // caller instead of returning false.
                using (OleDbDataReader dr = Ecommand.ExecuteReader())
                {
                    // SqlBulkCopy opens its own connection from the string. Without a transaction,
                    // rows already sent before a failure may remain in the table. KeepIdentity keeps
                    // the sheet's ids, which the other sheets refer to.
                    using (SqlBulkCopy bulkCopy =new SqlBulkCopy(sqlCon, SqlBulkCopyOptions.KeepIdentity))
                    {
                        try
                        {
                            // No ColumnMappings are set, so source and destination columns are
                            // matched by position. The select list must follow the destination
                            // table's column order, and reordering it would shift values into
                            // other columns.
                            bulkCopy.DestinationTableName = tableName;
                            bulkCopy.WriteToServer(dr);
                            this.isSuccess = true;
                        }
                        catch (Exception)
                        {
                            // The exception is discarded; only false reaches the caller.
                            this.isSuccess = false;
                        }

                    }
                }
            }
            return this.isSuccess;

        }

    }
}
