using System.Runtime.CompilerServices;
using SqlServer;

namespace DataAccess.Tests
{
    internal static class Server
    {
        /// <summary>Starts the SQL Server stand-in where DBConst points before any test runs.</summary>
        [ModuleInitializer]
        internal static void Start()
        {
            TdsServer.Start();
        }
    }
}
