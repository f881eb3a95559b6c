namespace Common
{
    public static class DBConst
    {
        /// <summary>
        /// The SQL Server database that every class of the library connects to. It points at this
        /// machine, where stubs/SqlServer stands in for SQL Server; change it to use another server.
        /// </summary>
        public const string CONNECTIONSTRING = "Data Source=localhost,1433;Initial Catalog=Travel;User ID=travel;Password=travel";
    }
}
