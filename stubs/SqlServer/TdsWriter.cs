// Stands in for Microsoft SQL Server: writes the TDS tokens of its answers and sends them as
// tabular-result packets.
using System;
using System.IO;
using System.Text;

namespace SqlServer
{
    public class TdsWriter : BinaryWriter
    {
        /// <summary>Latin1_General_CI_AS, the collation that every nvarchar value is marked with.</summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;
        /// <summary>
        /// Messages are always cut into 4096-byte packets, and the login answer sends no
        /// packet-size ENVCHANGE; SQL Server uses the packet size agreed at login.
        /// </summary>
        private const int PacketSize = 4096;

        public TdsWriter() : base(new MemoryStream())
        {
        }

        public void BVarChar(string text)
        {
            Write((byte)text.Length);
            Write(Encoding.Unicode.GetBytes(text));
        }

        /// <summary>A token whose body is preceded by its length in bytes.</summary>
        public void Token(byte token, Action<TdsWriter> body)
        {
            TdsWriter inner = new TdsWriter();
            body(inner);
            byte[] bytes = ((MemoryStream)inner.BaseStream).ToArray();
            Write(token);
            Write((ushort)bytes.Length);
            Write(bytes);
        }

        public void EnvChange(byte type, string newValue)
        {
            Token(0xE3, w => { w.Write(type); w.BVarChar(newValue); w.BVarChar(""); });
        }

        public void Done(ushort status, long rowCount)
        {
            Write((byte)0xFD);
            Write(status);
            Write((ushort)0);
            Write(rowCount);
        }

        public void Error(string message)
        {
            Token(0xAA, w =>
            {
                w.Write(50000);
                w.Write((byte)1);
                w.Write((byte)16);
                w.Write((ushort)message.Length);
                w.Write(Encoding.Unicode.GetBytes(message));
                w.BVarChar("localhost");
                w.BVarChar("");
                w.Write(1);
            });
            Done(DoneError, 0);
        }

        /// <summary>COLMETADATA, a ROW token a row, then DONE with the row count.</summary>
        public void Result(ResultSet result, ushort status)
        {
            Write((byte)0x81);
            Write((ushort)result.Columns.Count);
            foreach (Column column in result.Columns)
            {
                Write(0);
                Write((ushort)(column.Identity ? 0x10 : 0x09));
                Write(column.Type);
                if (column.Type == Column.NVarChar)
                {
                    Write((ushort)column.Length);
                    Write(Collation);
                }
                else
                    Write((byte)column.Length);
                BVarChar(column.Name);
            }
            foreach (object[] row in result.Rows)
            {
                Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++)
                    Value(result.Columns[i], row[i]);
            }
            Done((ushort)(status | DoneCount), result.Rows.Count);
        }

        private void Value(Column column, object value)
        {
            if ((value == null || value is DBNull) && column.Type == Column.NVarChar)
                Write((ushort)0xFFFF);
            else if (value == null || value is DBNull)
                Write((byte)0);
            else if (column.Type == Column.NVarChar)
            {
                byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                Write((ushort)text.Length);
                Write(text);
            }
            else if (column.Type == Column.FltN)
            {
                Write((byte)8);
                Write(Convert.ToDouble(value));
            }
            else
            {
                Write((byte)4);
                Write(Convert.ToInt32(value));
            }
        }

        /// <summary>Sends what was written as one message of tabular-result packets.</summary>
        public void Send(Stream stream)
        {
            byte[] message = ((MemoryStream)BaseStream).ToArray();
            int sent = 0;
            byte packetId = 0;
            do
            {
                int length = Math.Min(PacketSize - 8, message.Length - sent);
                byte[] header = { 0x04, (byte)(sent + length == message.Length ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, ++packetId, 0 };
                stream.Write(header);
                stream.Write(message, sent, length);
                sent += length;
            } while (sent < message.Length);
        }
    }
}
