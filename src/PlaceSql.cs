/*
 * Reads, adds, changes and removes rows in whichever place table the caller names. It serves
 * tables sharing the Id, Address, Name, Rank, Description, contact, coordinate, province,
 * four-image and View layout. Each public method reopens the connection through Place_Sql,
 * bracket-quotes tableName with DBAccess.QuoteName and runs its statement. The write methods
 * return objDA.isSuccess.
 */
using System.Data;
using Travel_Object;
using System.Data.SqlClient;
namespace DataAccess
{
    public class PlaceSql
    {
        private string strConnection = Common.DBConst.CONNECTIONSTRING;
        DBAccess objDA = new DBAccess();
        /// <summary>
        /// Opens a fresh connection on each call after closing the previous one. An open failure
        /// is seen only through objDA.isSuccess.
        /// </summary>
        public void Place_Sql()
        {
            objDA.Connect(strConnection);
            objDA.Open();
        }
        public DataTable select(int Id, string tableName)
        {
            Place_Sql();
            // An Id of 0 returns the whole table. Any other value selects the row with that Id, or
            // no row.
            if (Id == 0)
            {
                // QuoteName turns "Hotels" into "[Hotels]" and doubles any "]", so the whole
                // argument is read as one table name.
                return objDA.CreatTable("SELECT * FROM " + DBAccess.QuoteName(tableName));
            }
            else
                return objDA.CreatTable("SELECT * FROM " + DBAccess.QuoteName(tableName) + " WHERE Id="+ Id);
        }
        public bool insert(Place objPlace, string tableName)
        {
            Place_Sql();
            // The values omit Id and put a constant 0 third, so by position it lands in the column
            // after Name. The import sheets list that column as Rank, so a new place always starts
            // with rank 0.
            objDA.Execute("INSERT INTO " + DBAccess.QuoteName(tableName)
                + " VALUES(@Address,@Name,0,@Description,@PhoneNumber,@Fax,@X,@Y,@ProvinceId,@Image1,@Image2,@Image3,@Image4,@View)",
                DBAccess.Parameter("@Address", objPlace.Address),
                DBAccess.Parameter("@Name", objPlace.Name),
                DBAccess.Parameter("@Description", objPlace.Description),
                DBAccess.Parameter("@PhoneNumber", objPlace.PhoneNumber),
                DBAccess.Parameter("@Fax", objPlace.Fax),
                DBAccess.Parameter("@X", objPlace.X),
                DBAccess.Parameter("@Y", objPlace.Y),
                DBAccess.Parameter("@ProvinceId", objPlace.ProvinceId),
                DBAccess.Parameter("@Image1", objPlace.Image1),
                DBAccess.Parameter("@Image2", objPlace.Image2),
                DBAccess.Parameter("@Image3", objPlace.Image3),
                DBAccess.Parameter("@Image4", objPlace.Image4),
                DBAccess.Parameter("@View", objPlace.View));
            
            return objDA.isSuccess;
        }
        public bool update(Place objPlace, string tableName)
        {
            Place_Sql();
            // Rank is not in the SET list, so an update keeps the stored rank. View is bracketed
            // because VIEW is a reserved word in T-SQL.
            objDA.Execute("UPDATE " + DBAccess.QuoteName(tableName) + " SET Address =@Address,Name =@Name, Description = @Description"
                + ",PhoneNumber =@PhoneNumber,Fax = @Fax, X=@X, Y=@Y, ProvinceId=@ProvinceId"
                + ", Image1 =@Image1,Image2 =@Image2,Image3 =@Image3,Image4 =@Image4, [View] =@View WHERE Id=@Id",
                DBAccess.Parameter("@Address", objPlace.Address),
                DBAccess.Parameter("@Name", objPlace.Name),
                DBAccess.Parameter("@Description", objPlace.Description),
                DBAccess.Parameter("@PhoneNumber", objPlace.PhoneNumber),
                DBAccess.Parameter("@Fax", objPlace.Fax),
                DBAccess.Parameter("@X", objPlace.X),
                DBAccess.Parameter("@Y", objPlace.Y),
                DBAccess.Parameter("@ProvinceId", objPlace.ProvinceId),
                DBAccess.Parameter("@Image1", objPlace.Image1),
                DBAccess.Parameter("@Image2", objPlace.Image2),
                DBAccess.Parameter("@Image3", objPlace.Image3),
                DBAccess.Parameter("@Image4", objPlace.Image4),
                DBAccess.Parameter("@View", objPlace.View),
                DBAccess.Parameter("@Id", objPlace.Id));
            return objDA.isSuccess;
        }
        public bool delete(Place objPlace, string tableName)
        {
            Place_Sql();
            // An Id with no matching row deletes nothing and still returns true.
            objDA.Execute("DELETE FROM " + DBAccess.QuoteName(tableName) + " WHERE Id=@Id",
                DBAccess.Parameter("@Id", objPlace.Id));
            return objDA.isSuccess;
        }
    }
}
