// Stand-in for SQL Server: a small TDS listener that Mono's SqlConnection can open. PRELOGIN is
// answered with encryption not supported, LOGIN7 with a login acknowledgement, and a SQL batch
// "SELECT * FROM <schema>.<table>" with the rows of stubs/<schema>.<table>.tsv (tab-separated, first
// line the column names), all columns as nvarchar. Any other batch, or a table with no file, is
// answered with a TDS error.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Stubs
{
    public class TdsListener
    {
        private const byte PreLogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, TabularResult = 0x04;
        private const int PacketSize = 4096;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly Regex SelectAll = new Regex(@"^\s*SELECT\s+\*\s+FROM\s+(\w+\.\w+)\s*;?\s*$", RegexOptions.IgnoreCase);

        private readonly TcpListener listener;
        private readonly string dataPath;

        public TdsListener(int port, string dataPath)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            this.dataPath = dataPath;
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    byte type;
                    byte[] message;
                    // Messages from one client are handled strictly in turn. An attention (cancel)
                    // message gets an error here, where SQL Server would answer with a DONE token
                    // acknowledging the attention.
                    while ((message = ReadMessage(stream, out type)) != null)
                    {
                        if (type == PreLogin)
                            Send(stream, PreLoginResponse());
                        else if (type == Login7)
                            Send(stream, LoginResponse());
                        else if (type == SqlBatch)
                            Send(stream, BatchResponse(Encoding.Unicode.GetString(message, BitConverter.ToInt32(message, 0), message.Length - BitConverter.ToInt32(message, 0))));
                        else
                            Send(stream, Error("Unsupported request type " + type + "."));
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>Reads the packets of one message up to the one marked end of message.</summary>
        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            var message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFully(stream, header, 8))
                    return null;
                type = header[0];
                byte[] payload = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFully(stream, payload, payload.Length))
                    return null;
                message.Write(payload, 0, payload.Length);
            }
            while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(buffer, read, count - read)) == 0)
                    return false;
            return true;
        }

        private static void Send(Stream stream, byte[] message)
        {
            int offset = 0;
            byte packetID = 1;
            do
            {
                int length = Math.Min(PacketSize - 8, message.Length - offset);
                byte[] packet = new byte[length + 8];
                packet[0] = TabularResult;
                packet[1] = (byte)(offset + length == message.Length ? 0x01 : 0x00);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                packet[6] = packetID++;
                Array.Copy(message, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                offset += length;
            }
            while (offset < message.Length);
        }

        private static byte[] PreLoginResponse()
        {
            // Options VERSION (6 bytes) and ENCRYPTION (1 byte: not supported), then the terminator.
            return new byte[] { 0x00, 0x00, 0x0B, 0x00, 0x06, 0x01, 0x00, 0x11, 0x00, 0x01, 0xFF, 0x0B, 0x00, 0x00, 0x00, 0x00, 0x00, 0x02 };
        }

        /// <summary>
        /// Any login succeeds, because the LOGIN7 body with its user name and password is never
        /// read. SQL Server checks the credentials and also sends environment-change tokens, such
        /// as database and packet size; this stub sends only LOGINACK and DONE.
        /// </summary>
        private static byte[] LoginResponse()
        {
            return Write(response =>
            {
                WriteToken(response, 0xAD, loginAck =>
                {
                    loginAck.Write((byte)0x01);
                    loginAck.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                    WriteBVarChar(loginAck, "Stand-in SQL Server");
                    loginAck.Write(new byte[] { 0x0B, 0x00, 0x00, 0x00 });
                });
                WriteDone(response, 0x00, 0, 0);
            });
        }

        private byte[] BatchResponse(string sql)
        {
            Match select = SelectAll.Match(sql);
            if (!select.Success)
                return Error("The stand-in answers only SELECT * FROM <schema>.<table>.");
            string file = Path.Combine(dataPath, select.Groups[1].Value + ".tsv");
            if (!File.Exists(file))
                return Error("Invalid object name '" + select.Groups[1].Value + "'.");

            string[][] lines = File.ReadAllLines(file).Where(line => line.Length > 0).Select(line => line.Split('\t')).ToArray();
            return Write(response =>
            {
                response.Write((byte)0x81);
                response.Write((ushort)lines[0].Length);
                foreach (string column in lines[0])
                {
                    response.Write(0);
                    response.Write((ushort)0x0001);
                    response.Write((byte)0xE7);
                    response.Write((ushort)8000);
                    response.Write(Collation);
                    WriteBVarChar(response, column);
                }
                foreach (string[] row in lines.Skip(1))
                {
                    response.Write((byte)0xD1);
                    foreach (string value in row)
                    {
                        response.Write((ushort)(value.Length * 2));
                        response.Write(Encoding.Unicode.GetBytes(value));
                    }
                }
                WriteDone(response, 0x10, 0xC1, lines.Length - 1);
            });
        }

        private static byte[] Error(string text)
        {
            return Write(response =>
            {
                WriteToken(response, 0xAA, error =>
                {
                    error.Write(208);
                    error.Write((byte)1);
                    error.Write((byte)16);
                    error.Write((ushort)text.Length);
                    error.Write(Encoding.Unicode.GetBytes(text));
                    WriteBVarChar(error, "localhost");
                    WriteBVarChar(error, "");
                    error.Write(1);
                });
                WriteDone(response, 0x02, 0, 0);
            });
        }

        private static byte[] Write(Action<BinaryWriter> write)
        {
            var stream = new MemoryStream();
            write(new BinaryWriter(stream));
            return stream.ToArray();
        }

        /// <summary>Writes a token whose body is preceded by its length.</summary>
        private static void WriteToken(BinaryWriter writer, byte type, Action<BinaryWriter> body)
        {
            byte[] bytes = Write(body);
            writer.Write(type);
            writer.Write((ushort)bytes.Length);
            writer.Write(bytes);
        }

        private static void WriteBVarChar(BinaryWriter writer, string text)
        {
            writer.Write((byte)text.Length);
            writer.Write(Encoding.Unicode.GetBytes(text));
        }

        private static void WriteDone(BinaryWriter writer, ushort status, ushort command, long rowCount)
        {
            writer.Write((byte)0xFD);
            writer.Write(status);
            writer.Write(command);
            writer.Write(rowCount);
        }
    }
}
