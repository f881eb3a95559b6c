/*
 * Reads, adds, changes and removes rows of the Languages table through a per-instance DBAccess
 * object. Each public method reopens the connection at its start. select returns a DataTable, and
 * the write methods return objDA.isSuccess from Execute.
 */
using System.Data;
using Travel_Object;
using System.Data.SqlClient;
namespace DataAccess
{
    public class LanguagesSql
    {
        private string strConnection = Common.DBConst.CONNECTIONSTRING;
        DBAccess objDA = new DBAccess();
        /// <summary>
        /// Opens a new connection on each call, closing and replacing the previous one. An
        /// open failure shows only in objDA.isSuccess.
        /// </summary>
        public void Language_Sql()
        {
            objDA.Connect(strConnection);
            objDA.Open();
        }
        public DataTable select(int Id)
        {
            Language_Sql();
            // An Id of 0 returns all languages. Any other value filters on LanguageId, giving an
            // empty table when no row matches.
            if (Id == 0)
            {
                return objDA.CreatTable("SELECT * FROM Languages");
            }
            else
                return objDA.CreatTable("SELECT * FROM Languages WHERE LanguageId=" + Id);
        }
        public bool insert(Languages objLanguages)
        {
            Language_Sql();
            // With no column list, the name and flag fill the table's columns by position. A null
            // Flag is sent as an empty string by DBAccess.Parameter.
            objDA.Execute("INSERT INTO Languages VALUES(@LanguageName,@Flag)",
                DBAccess.Parameter("@LanguageName", objLanguages.LanguageName),
                DBAccess.Parameter("@Flag", objLanguages.Flag));
            // This is false only after Execute caught an exception. The detail is in objDA.exp.
            return objDA.isSuccess;
        }
        public bool update(Languages objLanguages)
        {
            Language_Sql();
            objDA.Execute("UPDATE Languages SET LanguageName =@LanguageName,Flag =@Flag WHERE LanguageId=@LanguageId",
                DBAccess.Parameter("@LanguageName", objLanguages.LanguageName),
                DBAccess.Parameter("@Flag", objLanguages.Flag),
                DBAccess.Parameter("@LanguageId", objLanguages.LanguageId));
            return objDA.isSuccess;
        }
        public bool delete(Languages objLanguages)
        {
            Language_Sql();
            // Deleting an id that does not exist affects no rows and still returns true.
            objDA.Execute("DELETE FROM Languages WHERE LanguageId=@LanguageId",
                DBAccess.Parameter("@LanguageId", objLanguages.LanguageId));
            return objDA.isSuccess;
        }
    }
}
