/*
 * Tests DBAccess directly: Connect takes a connection string, Open reports success as a bool, and
 * CreateDataset and Execute run SQL. Failures surface in two ways: Execute and insert set
 * isSuccess and exp or return false, while select lets SqlException reach the caller.
 */
using System.Data.SqlClient;
using Common;
using Travel_Object;
using Xunit;

namespace DataAccess.Tests
{
    public class DBAccessTests
    {
        [Fact]
        public void CreateDataset_FillsOneTableAResult()
        {
            DBAccess access = new DBAccess();
            access.Connect(DBConst.CONNECTIONSTRING);
            Assert.True(access.Open());
            // A batch of two SELECTs yields one DataTable per result set.
            Assert.Equal(2, access.CreateDataset("SELECT * FROM Countries; SELECT * FROM Languages").Tables.Count);
        }

        [Fact]
        public void Failures_ShowInIsSuccessAndExpOrReachTheCaller()
        {
            Assert.False(new PlaceSql().insert(new Place { Name = "Nowhere" }, "Airports"));
            DBAccess access = new DBAccess();
            access.Connect(DBConst.CONNECTIONSTRING);
            access.Open();
            access.Execute("INSERT INTO [Airports] VALUES(@Name)", DBAccess.Parameter("@Name", "Nowhere"));
            Assert.False(access.isSuccess);
            Assert.Contains("no such table: Airports", access.exp);
            Assert.Throws<SqlException>(() => new PlaceSql().select(0, "Airports"));

            DBAccess nobody = new DBAccess();
            nobody.Connect("Data Source=localhost,1;User ID=travel;Password=travel;Connect Timeout=2");
            // Nothing listens on port 1, so Open returns false within the two-second timeout
            // instead of throwing.
            Assert.False(nobody.Open());
        }
    }
}
