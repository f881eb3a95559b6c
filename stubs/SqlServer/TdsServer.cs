// Stands in for Microsoft SQL Server: listens for System.Data.SqlClient on this machine and serves
// the Travel database (db/Travel.sql) from memory. Run it with: dotnet run --project stubs/SqlServer
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServer
{
    public static class TdsServer
    {
        /// <summary>Where Common.DBConst.CONNECTIONSTRING points: localhost, port 1433.</summary>
        public const int Port = 1433;

        public static void Main()
        {
            Start();
            Console.WriteLine("SQL Server stand-in serving the Travel database on localhost port " + Port + "; Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Loads the schema into a new database and serves it in the background, each connection on
        /// a thread of its own.
        /// </summary>
        public static void Start()
        {
            Database database = new Database(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Travel.sql")));
            TcpListener listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => new TdsSession(client, database).Run()) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }
    }
}
