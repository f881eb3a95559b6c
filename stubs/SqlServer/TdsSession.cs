// Stands in for Microsoft SQL Server: one client connection, answering the TDS messages that
// System.Data.SqlClient sends for logins, SQL batches, sp_executesql calls and SqlBulkCopy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServer
{
    public class TdsSession
    {
        private const byte SqlBatch = 0x01, Rpc = 0x03, BulkLoad = 0x07, Login7 = 0x10, PreLogin = 0x12;
        private static readonly Regex BulkMetadata = new Regex(@"SET\s+FMTONLY\s+ON\s+select\s+\*\s+from\s+(.+?)\s+SET\s+FMTONLY\s+OFF", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex InsertBulk = new Regex(@"^\s*insert\s+bulk\s+(\S+)", RegexOptions.IgnoreCase);
        private readonly TcpClient client;
        private readonly Stream stream;
        private readonly Database database;
        /// <summary>The table that the last insert bulk named; the bulk-load message that follows fills it.</summary>
        private string bulkTable;

        public TdsSession(TcpClient client, Database database)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.database = database;
        }

        public void Run()
        {
            using (client)
            {
                try
                {
                    for (byte[] message; (message = ReadMessage(out byte type)) != null;)
                        Answer(type, new BinaryReader(new MemoryStream(message))).Send(stream);
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>The packets of one message joined, or null once the client has gone.</summary>
        private byte[] ReadMessage(out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (stream.ReadAtLeast(header, 8, false) < 8)
                    return null;
                type = header[0];
                byte[] data = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(data);
                message.Write(data);
            } while ((header[1] & 1) == 0);
            return message.ToArray();
        }

        /// <summary>The answer to one message; a failure, SQLite's refusal among them, is answered with an ERROR token.</summary>
        private TdsWriter Answer(byte type, BinaryReader request)
        {
            TdsWriter answer = new TdsWriter();
            try
            {
                Answer(type, request, answer);
            }
            catch (Exception e)
            {
                answer = new TdsWriter();
                answer.Error(e.Message);
            }
            return answer;
        }

        private void Answer(byte type, BinaryReader request, TdsWriter answer)
        {
            switch (type)
            {
                case PreLogin:
                    // VERSION, then ENCRYPTION 0x02 (not supported): the client goes on without TLS.
                    answer.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 0x02 });
                    break;
                // Accepts every login without reading it and always puts the session in Travel, so
                // the user name, password and requested database go unchecked; SQL Server checks
                // the credentials and switches to the database asked for.
                case Login7:
                    answer.EnvChange(1, "Travel");
                    answer.Token(0xE3, w => { w.Write((byte)7); w.Write((byte)5); w.Write(TdsWriter.Collation); w.Write((byte)0); });
                    answer.Token(0xAD, w => { w.Write((byte)1); w.Write(new byte[] { 0x74, 0, 0, 4 }); w.BVarChar("Microsoft SQL Server"); w.Write(new byte[] { 15, 0, 7, 0xD0 }); });
                    answer.Done(0, 0);
                    break;
                case SqlBatch:
                    SkipAllHeaders(request);
                    Batch(Encoding.Unicode.GetString(request.ReadBytes((int)(request.BaseStream.Length - request.BaseStream.Position))), answer);
                    break;
                case Rpc:
                    SkipAllHeaders(request);
                    ExecuteSql(request, answer);
                    break;
                case BulkLoad:
                    Load(request, answer);
                    break;
                default:
                    throw new NotSupportedException("The stand-in does not serve TDS messages of type " + type + ".");
            }
        }

        private static void SkipAllHeaders(BinaryReader request)
        {
            request.BaseStream.Position = request.ReadUInt32();
        }

        private void Batch(string sql, TdsWriter answer)
        {
            Match bulkMetadata = BulkMetadata.Match(sql);
            Match insertBulk = InsertBulk.Match(sql);
            if (bulkMetadata.Success)
            {
                // SqlBulkCopy asks for @@trancount, the table's columns and their collations.
                ResultSet trancount = new ResultSet();
                trancount.Columns.Add(new Column("", "int"));
                // @@trancount is always 0 here, where SQL Server reports how many transactions the
                // connection has open.
                trancount.Rows.Add(new object[] { 0 });
                answer.Result(trancount, TdsWriter.DoneMore);
                ResultSet table = database.Describe(bulkMetadata.Groups[1].Value);
                answer.Result(table, TdsWriter.DoneMore);
                ResultSet collations = new ResultSet();
                foreach (string name in new[] { "colid", "name", "tds_collation", "collation" })
                    collations.Columns.Add(new Column(name, name == "colid" ? "int" : "nvarchar(128)"));
                // Both collation columns are null for every column here, where SQL Server gives
                // each character column's collation.
                collations.Rows.AddRange(table.Columns.Select((c, i) => new object[] { i + 1, c.Name, null, null }));
                answer.Result(collations, 0);
            }
            else if (insertBulk.Success)
            {
                // Only the table name is kept, and the column list and WITH options that follow it
                // in the statement are ignored, where SQL Server applies them to the load.
                bulkTable = insertBulk.Groups[1].Value;
                answer.Done(0, 0);
            }
            else
                Execute(sql, new Dictionary<string, object>(), answer);
        }

        /// <summary>An RPC to sp_executesql: the statement, the parameters' declarations, then their values.</summary>
        private void ExecuteSql(BinaryReader request, TdsWriter answer)
        {
            if (request.ReadUInt16() != 0xFFFF || request.ReadUInt16() != 10)
                throw new NotSupportedException("The stand-in serves only sp_executesql.");
            request.ReadUInt16();
            List<(string Name, object Value)> parameters = new List<(string, object)>();
            while (request.BaseStream.Position < request.BaseStream.Length)
            {
                string name = Encoding.Unicode.GetString(request.ReadBytes(2 * request.ReadByte()));
                request.ReadByte();
                parameters.Add((name, ReadValue(request, ReadTypeInfo(request))));
            }
            Execute((string)parameters[0].Value, parameters.Skip(2).ToDictionary(p => p.Name, p => p.Value), answer);
        }

        private void Execute(string sql, Dictionary<string, object> parameters, TdsWriter answer)
        {
            List<ResultSet> results = database.Execute(sql, parameters, out int affected);
            foreach (ResultSet result in results)
                answer.Result(result, TdsWriter.DoneMore);
            answer.Done(affected < 0 ? (ushort)0 : TdsWriter.DoneCount, Math.Max(affected, 0));
        }

        /// <summary>A bulk-load message: COLMETADATA, ROW tokens, DONE. The rows go into the last insert bulk's table.</summary>
        private void Load(BinaryReader request, TdsWriter answer)
        {
            List<(string Name, Column Type)> columns = new List<(string, Column)>();
            List<object[]> rows = new List<object[]>();
            for (byte token; (token = request.ReadByte()) != 0xFD;)
            {
                if (token == 0x81)
                    for (int count = request.ReadUInt16(); count > 0; count--)
                    {
                        request.ReadBytes(6);
                        Column type = ReadTypeInfo(request);
                        columns.Add((Encoding.Unicode.GetString(request.ReadBytes(2 * request.ReadByte())), type));
                    }
                else
                    rows.Add(columns.Select(c => ReadValue(request, c.Type)).ToArray());
            }
            database.Insert(bulkTable, columns.Select(c => c.Name).ToList(), rows);
            answer.Done(TdsWriter.DoneCount, rows.Count);
        }

        /// <summary>TYPE_INFO of the types the client sends here: intn, int (a kept identity), fltn and nvarchar.</summary>
        private static Column ReadTypeInfo(BinaryReader request)
        {
            byte type = request.ReadByte();
            Column column = new Column("", type == Column.NVarChar ? "nvarchar" : type == Column.FltN ? "float" : "int");
            if (type == Column.NVarChar)
            {
                column.Length = request.ReadUInt16();
                request.ReadBytes(5);
            }
            else if (type == Column.IntN || type == Column.FltN)
                column.Length = request.ReadByte();
            else if (type == Column.Int4)
                column.Type = Column.Int4;
            else
                throw new NotSupportedException("The stand-in does not take values of TDS type " + type + ".");
            return column;
        }

        private static object ReadValue(BinaryReader request, Column type)
        {
            if (type.Type == Column.NVarChar && type.Length == 0xFFFF)
            {
                // nvarchar(max) comes in chunks: the total length, then length-prefixed parts.
                if (request.ReadUInt64() == ulong.MaxValue)
                    return null;
                MemoryStream text = new MemoryStream();
                for (uint length; (length = request.ReadUInt32()) > 0;)
                    text.Write(request.ReadBytes((int)length));
                return Encoding.Unicode.GetString(text.ToArray());
            }
            if (type.Type == Column.NVarChar)
            {
                int length = request.ReadUInt16();
                return length == 0xFFFF ? null : Encoding.Unicode.GetString(request.ReadBytes(length));
            }
            if (type.Type == Column.Int4)
                return request.ReadInt32();
            switch (request.ReadByte())
            {
                case 4: return type.Type == Column.FltN ? (object)request.ReadSingle() : request.ReadInt32();
                case 8: return type.Type == Column.FltN ? (object)request.ReadDouble() : request.ReadInt64();
                default: return null;
            }
        }
    }
}
