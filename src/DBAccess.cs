/*
 * Wraps one SqlConnection per instance for running statements and filling tables. Callers call
 * Connect, then Open, then Execute, CreatTable or CreateDataset on the same instance. Open, Close
 * and Execute catch exceptions and report the outcome in isSuccess, and Execute also keeps the
 * exception text in exp. CreatTable and CreateDataset catch nothing, so their failures reach the
 * caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DataAccess
{
	public class DBAccess
	{
        /// <summary>
        /// Open, Close and Execute each overwrite this, so it reflects only the latest of those
        /// calls.
        /// </summary>
        public Boolean isSuccess = true;
		public DBAccess()
		{

		}
		//Global Variables
		SqlConnection sqlCon;
        /// <summary>
        /// Holds the text of the last exception caught by Execute. It is never cleared on
        /// success.
        /// </summary>
        public string exp;

        static void Main()
        {
        }

        public SqlConnection Connect(string strConnectionString)
		{
			// Closes any earlier connection, returning it to the pool, before replacing it.
			sqlCon?.Close();
			return sqlCon = new SqlConnection(strConnectionString);
		}
        public Boolean Open()
        {
            try
            {
                // If Connect was never called, sqlCon is null; the resulting exception is caught
                // here and reported as false.
                sqlCon.Open();
                this.isSuccess = true;
            }
            catch (Exception)
            {
                this.isSuccess = false;
            }
            return this.isSuccess;
		}
        public Boolean Close()
        {
            try
            {
                sqlCon.Close();
                this.isSuccess = true;
            }
            catch (Exception)
            {
                this.isSuccess = false;
            }
           
		    return this.isSuccess;
		}
       
		public void Execute(string strQuery)
		{
			SqlCommand command = new SqlCommand(strQuery,sqlCon);
			try
			{
				command.ExecuteNonQuery();
                this.isSuccess = true;
			}
			catch(Exception ex)
			{
                this.isSuccess = false;
                this.exp = ex.ToString();
			}
            finally
            {
                command.Dispose();
            }
		}
		public void Execute(string strQuery, params SqlParameter[] parameters)
		{
			SqlCommand command = new SqlCommand(strQuery, sqlCon);
			if (parameters != null)
				command.Parameters.AddRange(parameters);
			try
			{
				command.ExecuteNonQuery();
                this.isSuccess = true;
			}
			catch(Exception ex)
			{
                this.isSuccess = false;
                this.exp = ex.ToString();
			}
            finally
            {
                command.Dispose();
            }
		}
		public static SqlParameter Parameter(string name, object value)
		{
			// A null value becomes an empty string instead of DBNull, so a null Fax, for example,
			// is sent as '' rather than NULL.
			return new SqlParameter(name, value ?? string.Empty);
		}
		public static string QuoteName(string name)
		{
			// Example: "a]b" becomes "[a]]b]", and null becomes "[]".
			return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
		}
		public DataTable CreatTable(string sql)
		{
			SqlDataAdapter dta = new SqlDataAdapter(sql, sqlCon);
			DataTable dt = new DataTable();
			dta.Fill(dt);
			return dt;
		}
		public DataSet CreateDataset(string sql)
		{
			SqlDataAdapter dta = new SqlDataAdapter(sql,sqlCon);
			DataSet ds = new DataSet();
			dta.Fill(ds);
			return ds;
		}
	}
}
