/*
 * Reads, adds, changes and removes rows of the Categories table through one DBAccess object held
 * per instance. Each public method first calls ConversationCategory_Sql to swap in and open a
 * fresh connection, then runs its statement. select returns the filled DataTable, and the write
 * methods return objDA.isSuccess as Execute left it.
 */
using System.Data;
using Travel_Object;
using System.Data.SqlClient;
namespace DataAccess
{
    public class ConversationCategorySql
    {
        private string strConnection = Common.DBConst.CONNECTIONSTRING;
        DBAccess objDA = new DBAccess();
        /// <summary>
        /// A new connection is created on every call and the old one is closed. An open failure
        /// shows only in objDA.isSuccess.
        /// </summary>
        public void ConversationCategory_Sql()
        {
            objDA.Connect(strConnection);
            objDA.Open();
        }
        public DataTable select(int Id)
        {
            ConversationCategory_Sql();
            // An Id of 0 returns every category. Any other value filters on CategoryId, so an id
            // with no matching row gives an empty table.
            if (Id == 0)
            {
                return objDA.CreatTable("SELECT * FROM Categories");
            }
            else
                return objDA.CreatTable("SELECT * FROM Categories WHERE CategoryId="+ Id);
        }
        public bool insert(ConversationCategory objCategories)
        {
            ConversationCategory_Sql();
            // No column list is given, so the single value fills the table's columns by position.
            objDA.Execute("INSERT INTO Categories VALUES(@CategoryName)",
                DBAccess.Parameter("@CategoryName", objCategories.conversationCategoryName));
            return objDA.isSuccess;
        }
        public bool update(ConversationCategory objCategories)
        {
            ConversationCategory_Sql();
            // If no row has this id, nothing changes and true is still returned.
            objDA.Execute("UPDATE Categories SET CategoryName =@CategoryName WHERE CategoryId=@CategoryId",
                DBAccess.Parameter("@CategoryName", objCategories.conversationCategoryName),
                DBAccess.Parameter("@CategoryId", objCategories.conversationCateogyId));
            return objDA.isSuccess;
        }
        public bool delete(ConversationCategory objCategories)
        {
            ConversationCategory_Sql();
            objDA.Execute("DELETE FROM Categories WHERE CategoryId=@CategoryId",
                DBAccess.Parameter("@CategoryId", objCategories.conversationCateogyId));
            return objDA.isSuccess;
        }
    }
}
