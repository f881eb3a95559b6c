// Stands in for Microsoft SQL Server's storage: one in-memory SQLite database, shared by every
// connection, that runs the T-SQL the data access layer sends once it is turned into what SQLite takes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    /// <summary>One column of a result, with the SQL Server type that its declared type gives.</summary>
    public class Column
    {
        public const byte Int4 = 0x38, IntN = 0x26, FltN = 0x6D, NVarChar = 0xE7;
        public string Name;
        public byte Type;
        /// <summary>Bytes: 4 for int, 8 for float, twice the characters for nvarchar.</summary>
        public int Length;
        public bool Identity;

        public Column(string name, string declaredType)
        {
            Name = name;
            declaredType = declaredType.ToLowerInvariant();
            Match size = Regex.Match(declaredType, @"\((\d+)\)");
            if (declaredType.Contains("int"))
                (Type, Length) = (IntN, 4);
            else if (declaredType.Contains("float"))
                (Type, Length) = (FltN, 8);
            else
                (Type, Length) = (NVarChar, size.Success ? 2 * int.Parse(size.Groups[1].Value) : 8000);
        }
    }

    public class ResultSet
    {
        public List<Column> Columns = new List<Column>();
        public List<object[]> Rows = new List<object[]>();
    }

    public class Database
    {
        private static readonly Regex Identity = new Regex(@"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s+PRIMARY\s+KEY", RegexOptions.IgnoreCase);
        private static readonly Regex PositionalInsert = new Regex(@"\bINSERT\s+INTO\s+(\[(?:[^\]]|\]\])*\]|\w+)\s+VALUES\s*\(", RegexOptions.IgnoreCase);
        private readonly SqliteConnection connection = new SqliteConnection("Data Source=:memory:");

        public Database(string schema)
        {
            connection.Open();
            Execute(schema, new Dictionary<string, object>());
        }

        /// <summary>
        /// Runs a batch and gives each of its result sets; affected is the count of rows that its
        /// inserts, updates and deletes changed. Throws SqliteException when SQLite refuses it.
        /// </summary>
        public List<ResultSet> Execute(string sql, Dictionary<string, object> parameters, out int affected)
        {
            lock (connection)
            {
                // SQL Server numbers an IDENTITY column, and a positional INSERT leaves it out;
                // SQLite numbers an INTEGER PRIMARY KEY when it is left out by name.
                sql = Identity.Replace(sql, "INTEGER PRIMARY KEY");
                sql = PositionalInsert.Replace(sql, insert =>
                {
                    List<string> columns = TableColumns(insert.Groups[1].Value).Where(c => !c.Identity).Select(c => QuoteName(c.Name)).ToList();
                    return columns.Count == 0 ? insert.Value : "INSERT INTO " + insert.Groups[1].Value + " (" + string.Join(",", columns) + ") VALUES(";
                });
                List<ResultSet> results = new List<ResultSet>();
                using (SqliteCommand command = new SqliteCommand(sql, connection))
                {
                    foreach (KeyValuePair<string, object> parameter in parameters)
                        command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount == 0)
                                continue;
                            ResultSet result = new ResultSet();
                            for (int i = 0; i < reader.FieldCount; i++)
                                result.Columns.Add(new Column(reader.GetName(i), reader.GetDataTypeName(i)));
                            while (reader.Read())
                            {
                                object[] row = new object[reader.FieldCount];
                                reader.GetValues(row);
                                result.Rows.Add(row);
                            }
                            results.Add(result);
                        } while (reader.NextResult());
                        affected = reader.RecordsAffected;
                    }
                }
                return results;
            }
        }

        public List<ResultSet> Execute(string sql, Dictionary<string, object> parameters)
        {
            return Execute(sql, parameters, out _);
        }

        /// <summary>A table's columns as a result set without rows, the identity column flagged.</summary>
        public ResultSet Describe(string table)
        {
            ResultSet result = Execute("SELECT * FROM " + table + " LIMIT 0", new Dictionary<string, object>())[0];
            lock (connection)
                foreach (var column in TableColumns(table).Where(c => c.Identity))
                    result.Columns.First(c => c.Name == column.Name).Identity = true;
            return result;
        }

        /// <summary>Inserts rows into the named columns of a table.</summary>
        public void Insert(string table, List<string> columns, List<object[]> rows)
        {
            string sql = "INSERT INTO " + table + " (" + string.Join(",", columns.Select(QuoteName))
                + ") VALUES(" + string.Join(",", columns.Select((c, i) => "@p" + i)) + ")";
            foreach (object[] row in rows)
                Execute(sql, Enumerable.Range(0, row.Length).ToDictionary(i => "@p" + i, i => row[i]));
        }

        /// <summary>A table's columns in order, SQLite's INTEGER PRIMARY KEY (SQL Server's IDENTITY) flagged.</summary>
        private List<(string Name, bool Identity)> TableColumns(string table)
        {
            if (table.StartsWith("["))
                table = table.Substring(1, table.Length - 2).Replace("]]", "]");
            List<(string, bool)> columns = new List<(string, bool)>();
            using (SqliteCommand command = new SqliteCommand("SELECT name, pk = 1 AND type = 'INTEGER' COLLATE NOCASE FROM pragma_table_info(@table)", connection))
            {
                command.Parameters.AddWithValue("@table", table);
                using (SqliteDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        columns.Add((reader.GetString(0), reader.GetBoolean(1)));
            }
            return columns;
        }

        private static string QuoteName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }
    }
}
