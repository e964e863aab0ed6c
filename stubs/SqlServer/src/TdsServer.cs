// Stand-in for Microsoft SQL Server holding the document-management database, which cannot be had
// here. A small TDS server on 127.0.0.1 that System.Data.SqlClient connects to unchanged:
// PRELOGIN (no encryption), LOGIN7 against the `logins` table, SQL batches, RPC calls by procedure
// name, sp_executesql and transaction-manager requests. The data lives in Database (SQLite).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    public sealed class TdsServer
    {
        readonly TcpListener listener;
        public readonly Database Db;
        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        TdsServer(int port, string dbFolder)
        {
            Db = new Database(dbFolder);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "tds-accept" }.Start();
        }

        /// <summary>Starts a server on 127.0.0.1; port 0 takes a free port.</summary>
        public static TdsServer Start(int port, string dbFolder) { return new TdsServer(port, dbFolder); }

        public void Stop() { listener.Stop(); }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch { return; }
                new Thread(() => new Session(this, client).Run()) { IsBackground = true, Name = "tds-session" }.Start();
            }
        }

        static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
            string folder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db");
            var server = Start(port, folder);
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + server.Port + ", database " + server.Db.Name);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }

    /// <summary>An error sent to the client as an ERROR token (SqlException.Number on its side).</summary>
    public sealed class SqlError : Exception
    {
        public readonly int Number; public readonly byte Class;
        public SqlError(int number, string message, byte cls = 16) : base(message) { Number = number; Class = cls; }
    }

    /// <summary>One client connection.</summary>
    sealed class Session
    {
        static int lastSpid = 50;
        readonly TdsServer server;
        readonly TcpClient client;
        readonly Stream stream;
        int packetSize = 4096;
        byte packetId;
        public readonly int Spid = Interlocked.Increment(ref lastSpid);
        public string Login, DbUser;
        public bool InTransaction;

        public Session(TdsServer server, TcpClient client)
        {
            this.server = server; this.client = client; stream = client.GetStream();
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    byte type;
                    var msg = ReadMessage(out type);
                    if (msg == null) break;
                    var w = new TokenWriter();
                    switch (type)
                    {
                        case 0x12: Prelogin(msg); continue;
                        case 0x10: if (!Login7(msg, w)) { Send(w); return; } break;
                        case 0x01: Batch(msg, w); break;
                        case 0x03: Rpc(msg, w); break;
                        case 0x0E: TransactionManager(msg, w); break;
                        // An attention request only gets its acknowledgement. Each request has run
                        // to its end before the next message is read, so nothing is cancelled,
                        // whereas SQL Server stops the running batch.
                        case 0x06: w.Done(0xFD, 0x0020, 0); break;
                        default: w.Error(new SqlError(4002, "The incoming tabular data stream (TDS) protocol stream is incorrect.", 20)); w.Done(0xFD, 0x0002, 0); break;
                    }
                    Send(w);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally
            {
                server.Db.EndSession(this);
                client.Close();
            }
        }

        byte[] ReadMessage(out byte type)
        {
            type = 0;
            var body = new MemoryStream();
            var header = new byte[8];
            while (true)
            {
                if (!ReadExactly(header, 8)) return null;
                type = header[0];
                int length = (header[2] << 8) | header[3];
                var data = new byte[length - 8];
                if (!ReadExactly(data, data.Length)) return null;
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0) return body.ToArray();
            }
        }

        bool ReadExactly(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        void Send(TokenWriter w) { SendMessage(0x04, w.ToArray()); }

        void SendMessage(byte type, byte[] data)
        {
            int max = packetSize - 8, offset = 0;
            do
            {
                int n = Math.Min(max, data.Length - offset);
                bool last = offset + n >= data.Length;
                var packet = new byte[n + 8];
                packet[0] = type; packet[1] = (byte)(last ? 1 : 0);
                packet[2] = (byte)((n + 8) >> 8); packet[3] = (byte)(n + 8);
                packet[4] = (byte)(Spid >> 8); packet[5] = (byte)Spid;
                packet[6] = ++packetId; packet[7] = 0;
                Buffer.BlockCopy(data, offset, packet, 8, n);
                stream.Write(packet, 0, packet.Length);
                offset += n;
            } while (offset < data.Length);
            stream.Flush();
        }

        void Prelogin(byte[] msg)
        {
            // VERSION, ENCRYPTION (not supported, so nothing is encrypted), INSTOPT, THREADID, MARS
            var options = new[] { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[] { 0, 0, 0, 0 }, new byte[] { 0 } };
            var ms = new MemoryStream();
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                ms.WriteByte((byte)i);
                ms.WriteByte((byte)(offset >> 8)); ms.WriteByte((byte)offset);
                ms.WriteByte(0); ms.WriteByte((byte)options[i].Length);
                offset += options[i].Length;
            }
            ms.WriteByte(0xFF);
            foreach (var o in options) ms.Write(o, 0, o.Length);
            SendMessage(0x04, ms.ToArray());
        }

        static string Login7Field(byte[] msg, int pos)
        {
            int offset = BitConverter.ToUInt16(msg, pos), length = BitConverter.ToUInt16(msg, pos + 2);
            return Encoding.Unicode.GetString(msg, offset, length * 2);
        }

        bool Login7(byte[] msg, TokenWriter w)
        {
            int requested = BitConverter.ToInt32(msg, 8);
            string user = Login7Field(msg, 40);
            // the password is obfuscated as the protocol defines: each byte XOR 0xA5, nibbles swapped
            int pwOffset = BitConverter.ToUInt16(msg, 44), pwLength = BitConverter.ToUInt16(msg, 46) * 2;
            var pw = new byte[pwLength];
            for (int i = 0; i < pwLength; i++)
            {
                int b = msg[pwOffset + i] ^ 0xA5;
                pw[i] = (byte)(((b & 0x0F) << 4) | (b >> 4));
            }
            string password = Encoding.Unicode.GetString(pw);
            string database = Login7Field(msg, 68);
            try
            {
                // Only SQL logins are accepted. An empty user name, as integrated authentication
                // sends, fails with 18452, whereas SQL Server would go on to Windows
                // authentication.
                if (user == "") throw new SqlError(18452, "Login failed. The login is from an untrusted domain and cannot be used with Integrated authentication.", 14);
                server.Db.Login(this, user, password, database);
            }
            catch (SqlError e)
            {
                w.Error(e);
                w.Done(0xFD, 0x0002, 0);
                return false;
            }
            w.EnvChange(1, server.Db.Name, "master");
            w.EnvChangeCollation();
            // The language is reported as polski whatever the login asked for. SQL Server sets the
            // requested language.
            w.EnvChange(2, "polski", "");
            w.LoginAck();
            if (requested >= 512 && requested <= 32767)
            {
                w.EnvChange(4, requested.ToString(), packetSize.ToString());
                packetSize = requested;
            }
            w.Done(0xFD, 0, 0);
            return true;
        }

        static int SkipAllHeaders(byte[] msg) { return BitConverter.ToInt32(msg, 0); }

        void Batch(byte[] msg, TokenWriter w)
        {
            int start = SkipAllHeaders(msg);
            string text = Encoding.Unicode.GetString(msg, start, msg.Length - start);
            try
            {
                var r = server.Db.ExecuteText(this, text, new List<Param>());
                foreach (var set in r.Sets) { w.ResultSet(set); w.Done(0xFD, 0x0011, set.Rows.Count); }
                w.Done(0xFD, 0x0010, r.RowsAffected);
            }
            catch (SqlError e) { w.Error(e); w.Done(0xFD, 0x0002, 0); }
        }

        void Rpc(byte[] msg, TokenWriter w)
        {
            var r = new ParamReader(msg, SkipAllHeaders(msg));
            string proc;
            int nameLength = r.UShort();
            // Of the procedure ids that SQL Server defines, only 10 (sp_executesql) is mapped. Any
            // other id is turned into a #proc name and looked up among the procedure scripts like
            // a call by name.
            if (nameLength == 0xFFFF) { int id = r.UShort(); proc = id == 10 ? "sp_executesql" : "#proc" + id; }
            else proc = r.Chars(nameLength);
            r.UShort(); // option flags
            var ps = new List<Param>();
            while (!r.End && r.Peek != 0x80 && r.Peek != 0xFF) ps.Add(r.ReadParam());
            try
            {
                ExecResult result;
                if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                {
                    var stmt = ps.Count > 0 ? ps[0].Value as string : null;
                    if (stmt == null) throw new SqlError(8144, "Procedure or function sp_executesql has too many arguments specified.");
                    // after the statement, its declarations (@params) and then the named values
                    var named = ps.Skip(1).Where(p => !p.Name.Equals("@params", StringComparison.OrdinalIgnoreCase)).ToList();
                    // The @params declarations are discarded, so values are bound by name only.
                    // SQL Server checks their types and OUTPUT markers against those declarations.
                    result = server.Db.ExecuteText(this, stmt, named);
                }
                else result = server.Db.ExecuteProcedure(this, proc, ps);
                foreach (var set in result.Sets) { w.ResultSet(set); w.Done(0xFF, 0x0011, set.Rows.Count); }
                w.ReturnStatus(result.ReturnStatus);
                for (int i = 0; i < ps.Count; i++)
                {
                    if (!ps[i].Output) continue;
                    object v;
                    if (!result.Outputs.TryGetValue(ps[i].Name.ToLowerInvariant(), out v)) v = ps[i].Value;
                    w.ReturnValue(i, ps[i], v);
                }
                w.Done(0xFE, 0x0010, result.RowsAffected);
            }
            catch (SqlError e) { w.Error(e); w.Done(0xFE, 0x0002, 0); }
        }

        void TransactionManager(byte[] msg, TokenWriter w)
        {
            int pos = SkipAllHeaders(msg);
            int request = BitConverter.ToUInt16(msg, pos);
            var descriptor = BitConverter.GetBytes((long)Spid);
            try
            {
                switch (request)
                {
                    // Only begin, commit and rollback are served. The isolation level and name in
                    // a begin request are not read, and save-point or promote requests fail with
                    // 40000.
                    case 5: server.Db.Begin(this); w.EnvChangeBytes(8, descriptor, new byte[0]); break;
                    case 7: server.Db.Commit(this); w.EnvChangeBytes(9, new byte[0], descriptor); break;
                    case 8: server.Db.Rollback(this); w.EnvChangeBytes(10, new byte[0], descriptor); break;
                    default: throw new SqlError(40000, "Unsupported transaction manager request " + request + ".");
                }
                w.Done(0xFD, 0, 0);
            }
            catch (SqlError e) { w.Error(e); w.Done(0xFD, 0x0002, 0); }
        }
    }

    /// <summary>A parameter of an RPC call, with the type information the client sent.</summary>
    public sealed class Param
    {
        public string Name;
        public bool Output, Default;
        public byte Type;
        public int MaxLength;
        public object Value;
    }

    /// <summary>Reads the parameters of an RPC request (TYPE_INFO and value of each).</summary>
    sealed class ParamReader
    {
        readonly byte[] b; int p;
        public ParamReader(byte[] data, int pos) { b = data; p = pos; }
        public bool End { get { return p >= b.Length; } }
        public byte Peek { get { return b[p]; } }
        public byte Byte() { return b[p++]; }
        public int UShort() { int v = BitConverter.ToUInt16(b, p); p += 2; return v; }
        int Int() { int v = BitConverter.ToInt32(b, p); p += 4; return v; }
        public string Chars(int n) { var s = Encoding.Unicode.GetString(b, p, n * 2); p += n * 2; return s; }
        byte[] Bytes(int n) { var r = new byte[n]; Buffer.BlockCopy(b, p, r, 0, n); p += n; return r; }

        static Encoding CollationEncoding(byte[] collation)
        {
            int lcid = collation[0] | (collation[1] << 8) | ((collation[2] & 0x0F) << 16);
            try { return Encoding.GetEncoding(new System.Globalization.CultureInfo(lcid).TextInfo.ANSICodePage); }
            catch { return Encoding.GetEncoding(1250); }
        }

        byte[] Plp()
        {
            ulong total = BitConverter.ToUInt64(b, p); p += 8;
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            while (true)
            {
                int chunk = Int();
                if (chunk == 0) break;
                ms.Write(b, p, chunk); p += chunk;
            }
            return ms.ToArray();
        }

        public Param ReadParam()
        {
            var prm = new Param { Name = Chars(Byte()) };
            byte status = Byte();
            prm.Output = (status & 0x01) != 0; prm.Default = (status & 0x02) != 0;
            byte t = prm.Type = Byte();
            switch (t)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E: case 0x24: // INTN BITN FLTN DATETIMN MONEYN GUID
                    {
                        prm.MaxLength = Byte();
                        int len = Byte();
                        if (len == 0) { prm.Value = null; break; }
                        var v = Bytes(len);
                        if (t == 0x26) prm.Value = len == 1 ? v[0] : len == 2 ? BitConverter.ToInt16(v, 0) : len == 4 ? BitConverter.ToInt32(v, 0) : (object)BitConverter.ToInt64(v, 0);
                        else if (t == 0x68) prm.Value = v[0] != 0;
                        else if (t == 0x6D) prm.Value = len == 4 ? BitConverter.ToSingle(v, 0) : BitConverter.ToDouble(v, 0);
                        else if (t == 0x6F) prm.Value = new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v, 0)).AddMilliseconds(BitConverter.ToUInt32(v, 4) * 10.0 / 3);
                        else if (t == 0x6E) prm.Value = len == 4 ? BitConverter.ToInt32(v, 0) / 10000m : ((long)BitConverter.ToUInt32(v, 0) << 32 | BitConverter.ToUInt32(v, 4)) / 10000m;
                        else prm.Value = new Guid(v);
                        break;
                    }
                case 0x6A: case 0x6C: // DECIMALN NUMERICN
                    {
                        prm.MaxLength = Byte(); Byte(); int scale = Byte();
                        int len = Byte();
                        if (len == 0) break;
                        int sign = Byte();
                        var mag = Bytes(len - 1);
                        var bits = new int[4];
                        for (int i = 0; i < mag.Length && i < 12; i++) bits[i / 4] |= mag[i] << (8 * (i % 4));
                        prm.Value = new decimal(bits[0], bits[1], bits[2], sign == 0, (byte)scale);
                        break;
                    }
                case 0x28: // DATEN
                    {
                        int len = Byte();
                        if (len == 0) break;
                        var v = Bytes(3);
                        prm.Value = new DateTime(1, 1, 1).AddDays(v[0] | v[1] << 8 | v[2] << 16);
                        break;
                    }
                case 0x2A: // DATETIME2N
                    {
                        int scale = Byte(); int len = Byte();
                        if (len == 0) break;
                        var v = Bytes(len);
                        long ticks = 0;
                        for (int i = len - 4; i >= 0; i--) ticks = (ticks << 8) | v[i];
                        for (int i = scale; i < 7; i++) ticks *= 10;
                        prm.Value = new DateTime(1, 1, 1).AddDays(v[len - 3] | v[len - 2] << 8 | v[len - 1] << 16).AddTicks(ticks);
                        break;
                    }
                case 0xA7: case 0xAF: case 0xE7: case 0xEF: // BIGVARCHAR BIGCHAR NVARCHAR NCHAR
                    {
                        prm.MaxLength = UShort();
                        var collation = Bytes(5);
                        var enc = t == 0xE7 || t == 0xEF ? Encoding.Unicode : CollationEncoding(collation);
                        byte[] v;
                        if (prm.MaxLength == 0xFFFF) v = Plp();
                        else { int len = UShort(); v = len == 0xFFFF ? null : Bytes(len); }
                        prm.Value = v == null ? null : enc.GetString(v);
                        break;
                    }
                case 0xA5: case 0xAD: // BIGVARBINARY BIGBINARY
                    {
                        prm.MaxLength = UShort();
                        if (prm.MaxLength == 0xFFFF) prm.Value = Plp();
                        else { int len = UShort(); prm.Value = len == 0xFFFF ? null : Bytes(len); }
                        break;
                    }
                case 0x23: case 0x63: case 0x22: // TEXT NTEXT IMAGE
                    {
                        prm.MaxLength = Int();
                        Encoding enc = t == 0x63 ? Encoding.Unicode : null;
                        if (t != 0x22) { var collation = Bytes(5); if (enc == null) enc = CollationEncoding(collation); }
                        int len = Int();
                        if (len == -1) break;
                        var v = Bytes(len);
                        prm.Value = enc == null ? (object)v : enc.GetString(v);
                        break;
                    }
                case 0xF1: // XML
                    {
                        if (Byte() != 0) { Chars(Byte()); Chars(Byte()); Chars(UShort()); }
                        var v = Plp();
                        if (v == null) break;
                        int skip = v.Length >= 2 && v[0] == 0xFF && v[1] == 0xFE ? 2 : 0;
                        prm.Value = Encoding.Unicode.GetString(v, skip, v.Length - skip);
                        break;
                    }
                default:
                    throw new SqlError(8016, "The incoming TDS RPC protocol stream is incorrect. Parameter \"" + prm.Name + "\": type 0x" + t.ToString("X2") + " is not supported by this stand-in.");
            }
            return prm;
        }
    }

    /// <summary>Writes the tokens of a tabular result message.</summary>
    sealed class TokenWriter
    {
        // Polish_CI_AS: code page 1250 for the varchar parameters the client sends
        static readonly byte[] Collation = { 0x15, 0x04, 0xD0, 0x00, 0x00 };
        readonly MemoryStream ms = new MemoryStream();
        readonly BinaryWriter w;
        public TokenWriter() { w = new BinaryWriter(ms, Encoding.Unicode); }
        public byte[] ToArray() { return ms.ToArray(); }

        void BVarChar(string s) { w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
        void UsVarChar(string s) { w.Write((ushort)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

        void Token(byte token, Action<BinaryWriter> body)
        {
            var inner = new MemoryStream();
            body(new BinaryWriter(inner, Encoding.Unicode));
            w.Write(token); w.Write((ushort)inner.Length); w.Write(inner.ToArray());
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            Token(0xE3, x => { x.Write(type); x.Write((byte)newValue.Length); x.Write(Encoding.Unicode.GetBytes(newValue)); x.Write((byte)oldValue.Length); x.Write(Encoding.Unicode.GetBytes(oldValue)); });
        }

        public void EnvChangeBytes(byte type, byte[] newValue, byte[] oldValue)
        {
            Token(0xE3, x => { x.Write(type); x.Write((byte)newValue.Length); x.Write(newValue); x.Write((byte)oldValue.Length); x.Write(oldValue); });
        }

        public void EnvChangeCollation() { EnvChangeBytes(7, Collation, new byte[0]); }

        public void LoginAck()
        {
            Token(0xAD, x =>
            {
                x.Write((byte)1);
                x.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                var name = "Microsoft SQL Server";
                x.Write((byte)name.Length); x.Write(Encoding.Unicode.GetBytes(name));
                x.Write(new byte[] { 15, 0, 0x07, 0xD0 });
            });
        }

        public void Error(SqlError e)
        {
            Token(0xAA, x =>
            {
                x.Write(e.Number); x.Write((byte)1); x.Write(e.Class);
                x.Write((ushort)e.Message.Length); x.Write(Encoding.Unicode.GetBytes(e.Message));
                // The server name and procedure name are always empty and the line number is
                // always 1. SQL Server reports where the error arose.
                x.Write((byte)0); x.Write((byte)0); x.Write(1);
            });
        }

        public void Done(byte token, int status, long rows)
        {
            w.Write(token); w.Write((ushort)status); w.Write((ushort)0xC1); w.Write(rows);
        }

        public void ReturnStatus(int value) { w.Write((byte)0x79); w.Write(value); }

        void TypeInfo(ColType t, bool max)
        {
            switch (t)
            {
                case ColType.TinyInt: w.Write((byte)0x26); w.Write((byte)1); break;
                case ColType.SmallInt: w.Write((byte)0x26); w.Write((byte)2); break;
                case ColType.Int: w.Write((byte)0x26); w.Write((byte)4); break;
                case ColType.BigInt: w.Write((byte)0x26); w.Write((byte)8); break;
                case ColType.Bit: w.Write((byte)0x68); w.Write((byte)1); break;
                // Decimal, numeric and money columns, and output parameters declared with those
                // types, reach the client as 8-byte float. SqlClient therefore reads them as
                // double, not as the decimal it gets from SQL Server.
                case ColType.Float: w.Write((byte)0x6D); w.Write((byte)8); break;
                case ColType.DateTime: w.Write((byte)0x6F); w.Write((byte)8); break;
                case ColType.NVarChar: w.Write((byte)0xE7); w.Write((ushort)(max ? 0xFFFF : 8000)); w.Write(Collation); break;
                case ColType.VarBinary: w.Write((byte)0xA5); w.Write((ushort)(max ? 0xFFFF : 8000)); break;
            }
        }

        void Value(ColType t, object v, bool max)
        {
            bool isNull = v == null || v is DBNull;
            switch (t)
            {
                case ColType.TinyInt: if (isNull) w.Write((byte)0); else { w.Write((byte)1); w.Write(Convert.ToByte(v)); } break;
                case ColType.SmallInt: if (isNull) w.Write((byte)0); else { w.Write((byte)2); w.Write(Convert.ToInt16(v)); } break;
                case ColType.Int: if (isNull) w.Write((byte)0); else { w.Write((byte)4); w.Write(Convert.ToInt32(v)); } break;
                case ColType.BigInt: if (isNull) w.Write((byte)0); else { w.Write((byte)8); w.Write(Convert.ToInt64(v)); } break;
                case ColType.Bit: if (isNull) w.Write((byte)0); else { w.Write((byte)1); w.Write((byte)(Convert.ToBoolean(v) ? 1 : 0)); } break;
                case ColType.Float: if (isNull) w.Write((byte)0); else { w.Write((byte)8); w.Write(Convert.ToDouble(v)); } break;
                case ColType.DateTime:
                    if (isNull) { w.Write((byte)0); break; }
                    var d = v is DateTime ? (DateTime)v : DateTime.Parse(v.ToString(), System.Globalization.CultureInfo.InvariantCulture);
                    w.Write((byte)8); w.Write((int)(d.Date - new DateTime(1900, 1, 1)).TotalDays);
                    w.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
                case ColType.NVarChar:
                case ColType.VarBinary:
                    byte[] bytes = isNull ? null : t == ColType.NVarChar ? Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)) : (byte[])v;
                    if (!max) { if (bytes == null) w.Write((ushort)0xFFFF); else { w.Write((ushort)bytes.Length); w.Write(bytes); } break; }
                    if (bytes == null) { w.Write(ulong.MaxValue); break; }
                    w.Write((ulong)bytes.Length);
                    if (bytes.Length > 0) { w.Write(bytes.Length); w.Write(bytes); }
                    w.Write(0);
                    break;
            }
        }

        public void ResultSet(ResultSet set)
        {
            w.Write((byte)0x81); w.Write((ushort)set.Names.Length);
            for (int i = 0; i < set.Names.Length; i++)
            {
                w.Write(0); w.Write((ushort)0x0009);
                // Every column is described with its widest type. Text and binary columns
                // therefore go out as nvarchar(max) and varbinary(max) with PLP values, whatever
                // length the table declares, unlike the declared lengths SQL Server sends.
                TypeInfo(set.Types[i], true);
                BVarChar(set.Names[i]);
            }
            foreach (var row in set.Rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++) Value(set.Types[i], row[i], true);
            }
        }

        /// <summary>An output parameter, sent back in the type family the client declared it with.</summary>
        public void ReturnValue(int ordinal, Param p, object v)
        {
            ColType t;
            switch (p.Type)
            {
                case 0x26: t = p.MaxLength == 1 ? ColType.TinyInt : p.MaxLength == 2 ? ColType.SmallInt : p.MaxLength == 8 ? ColType.BigInt : ColType.Int; break;
                case 0x68: t = ColType.Bit; break;
                case 0x6D: case 0x6A: case 0x6C: case 0x6E: t = ColType.Float; break;
                case 0x6F: case 0x28: case 0x2A: t = ColType.DateTime; break;
                case 0xA5: case 0xAD: case 0x22: t = ColType.VarBinary; break;
                default: t = ColType.NVarChar; break;
            }
            w.Write((byte)0xAC); w.Write((ushort)ordinal); BVarChar(p.Name); w.Write((byte)0x01);
            w.Write(0); w.Write((ushort)0x0009);
            TypeInfo(t, false);
            Value(t, v, false);
        }
    }
}
