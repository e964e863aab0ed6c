// Stand-in for the document database behind SQL Server: an in-memory SQLite database loaded from
// db/*.sql (tables and sample rows) with one SQLite script per stored procedure in db/procs.
// The few T-SQL constructs of the kernels' own SQL text are handled here, never by changing it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public enum ColType { TinyInt, SmallInt, Int, BigInt, Bit, Float, DateTime, NVarChar, VarBinary }

    public sealed class ResultSet
    {
        public string[] Names;
        public ColType[] Types;
        public List<object[]> Rows = new List<object[]>();
    }

    public sealed class ExecResult
    {
        public List<ResultSet> Sets = new List<ResultSet>();
        public int ReturnStatus;
        public Dictionary<string, object> Outputs = new Dictionary<string, object>();
        public long RowsAffected;
    }

    public sealed class Database
    {
        public const string DefaultName = "ADMS";
        readonly SqliteConnection db;
        readonly Dictionary<string, string> procs = new Dictionary<string, string>();
        readonly object gate = new object();
        Session transactionOwner;
        public string Name = DefaultName;

        /// <summary>
        /// DB_NAME returns the fixed default name whatever its arguments, even after Name is
        /// changed. In SQL Server, DB_NAME(id) looks up the database with that id.
        /// </summary>
        [SqliteFunction(Name = "DB_NAME", Arguments = -1, FuncType = FunctionType.Scalar)]
        sealed class DbNameFunction : SqliteFunction { public override object Invoke(object[] args) { return DefaultName; } }

        // HAS_PERMS_BY_NAME(securable, class, permission) gets the asking login's view_server_state
        // put before its arguments (see Translate): the one server permission the kernels ask for
        [SqliteFunction(Name = "HAS_PERMS_BY_NAME", Arguments = 4, FuncType = FunctionType.Scalar)]
        sealed class HasPermsFunction : SqliteFunction { public override object Invoke(object[] args) { return args[0]; } }

        static Database()
        {
            SqliteFunction.RegisterFunction(typeof(DbNameFunction));
            SqliteFunction.RegisterFunction(typeof(HasPermsFunction));
        }

        public Database(string folder)
        {
            db = new SqliteConnection("Data Source=:memory:");
            db.Open();
            using (var cmd = db.CreateCommand())
            {
                cmd.CommandText = "CREATE TABLE sysprocesses (spid smallint, dbid smallint, uid smallint, loginame nvarchar(128), hostname nvarchar(128), program_name nvarchar(128))";
                cmd.ExecuteNonQuery();
                foreach (var file in Directory.GetFiles(folder, "*.sql").OrderBy(f => f, StringComparer.Ordinal))
                {
                    cmd.CommandText = File.ReadAllText(file);
                    cmd.ExecuteNonQuery();
                }
            }
            var procFolder = Path.Combine(folder, "procs");
            if (Directory.Exists(procFolder))
                foreach (var file in Directory.GetFiles(procFolder, "*.sql"))
                    procs[Path.GetFileNameWithoutExtension(file).ToLowerInvariant()] = File.ReadAllText(file);
        }

        /// <summary>Checks a SQL login against the logins table; a login without a database user is the guest.</summary>
        internal void Login(Session s, string login, string password, string database)
        {
            lock (gate)
            {
                var r = Run(null, "SELECT password, db_user FROM logins WHERE lower(loginname) = lower(@l)", new[] { new Param { Name = "@l", Value = login } });
                var rows = r.Sets[0].Rows;
                if (rows.Count == 0 || !string.Equals(rows[0][0] as string, password, StringComparison.Ordinal))
                    throw new SqlError(18456, "Login failed for user '" + login + "'.", 14);
                if (database != "" && !database.Equals(Name, StringComparison.OrdinalIgnoreCase))
                    throw new SqlError(4060, "Cannot open database \"" + database + "\" requested by the login. The login failed.", 11);
                s.Login = login;
                s.DbUser = rows[0][1] as string ?? "guest";
                // The host name and program name are fixed text here, whatever the client sent in
                // its login. SQL Server records the client's own values in sysprocesses.
                Run(null, "INSERT INTO sysprocesses SELECT @spid, 1, COALESCE((SELECT uid FROM sysusers WHERE name = @u), 0), @l, 'localhost', 'ArchiDeMeS - System zarzadzania dokumentacja'",
                    new[] { new Param { Name = "@spid", Value = s.Spid }, new Param { Name = "@u", Value = s.DbUser }, new Param { Name = "@l", Value = login } });
            }
        }

        internal void EndSession(Session s)
        {
            lock (gate)
            {
                if (transactionOwner == s) { Exec("ROLLBACK"); transactionOwner = null; }
                Run(null, "DELETE FROM sysprocesses WHERE spid = @spid", new[] { new Param { Name = "@spid", Value = s.Spid } });
            }
        }

        void Exec(string sql) { using (var c = db.CreateCommand()) { c.CommandText = sql; c.ExecuteNonQuery(); } }

        internal void Begin(Session s)
        {
            lock (gate)
            {
                // Only one session at a time may hold a transaction, and a second BEGIN fails at
                // once with 1222. In SQL Server, transactions of several sessions run side by side
                // and only conflicting locks wait.
                if (transactionOwner != null) throw new SqlError(1222, "Lock request time out period exceeded.");
                Exec("BEGIN"); transactionOwner = s;
            }
        }

        internal void Commit(Session s) { lock (gate) { if (transactionOwner == s) { Exec("COMMIT"); transactionOwner = null; } } }
        internal void Rollback(Session s) { lock (gate) { if (transactionOwner == s) { Exec("ROLLBACK"); transactionOwner = null; } } }

        static readonly Regex SetOption = new Regex(@"^\s*SET\s+(ARITHABORT|NOCOUNT|ANSI_\w+|QUOTED_IDENTIFIER|XACT_ABORT|CONCAT_NULL_YIELDS_NULL|IMPLICIT_TRANSACTIONS|TEXTSIZE|LANGUAGE|DATEFORMAT|DATEFIRST|LOCK_TIMEOUT|DEADLOCK_PRIORITY|TRANSACTION\s+ISOLATION\s+LEVEL)\b[^;]*;?", RegexOptions.IgnoreCase | RegexOptions.Multiline);
        static readonly Regex Schema = new Regex(@"\b(master\s*\.\s*)?dbo\s*\.\s*", RegexOptions.IgnoreCase);
        static readonly Regex NiladicUser = new Regex(@"(?<![\w.@\[])\buser\b(?!\s*[\(\]])", RegexOptions.IgnoreCase);
        static readonly Regex HasPerms = new Regex(@"\bHAS_PERMS_BY_NAME\s*\(", RegexOptions.IgnoreCase);

        /// <summary>T-SQL of the kernels' given text that SQLite lacks: SET options, schema prefixes, the niladic user, the login's permissions.</summary>
        static string Translate(string sql, Session s)
        {
            // SET options are dropped and have no effect here. In SQL Server, NOCOUNT, XACT_ABORT,
            // the isolation level and the like change how later statements run.
            sql = SetOption.Replace(sql, "");
            var sb = new StringBuilder();
            // only outside string literals
            var parts = Regex.Split(sql, "('(?:[^']|'')*')");
            foreach (var part in parts)
            {
                if (part.StartsWith("'")) { sb.Append(part); continue; }
                // Dropping dbo. and master.dbo. sends every schema-qualified name, master's system
                // tables included, to the one SQLite database. So master.dbo.sysprocesses reads
                // the table created in the constructor.
                var t = Schema.Replace(part, "");
                if (s != null) t = NiladicUser.Replace(t, "'" + s.DbUser.Replace("'", "''") + "'");
                if (s != null) t = HasPerms.Replace(t, "HAS_PERMS_BY_NAME((SELECT view_server_state FROM logins WHERE lower(loginname) = lower('" + s.Login.Replace("'", "''") + "')), ");
                sb.Append(t);
            }
            return sb.ToString();
        }

        internal ExecResult ExecuteText(Session s, string sql, List<Param> ps)
        {
            lock (gate) return Run(s, Translate(sql, s), ps);
        }

        internal ExecResult ExecuteProcedure(Session s, string name, List<Param> ps)
        {
            var key = Regex.Replace(name, @"[\[\]]", "");
            key = Schema.Replace(key, "").ToLowerInvariant();
            string script;
            if (!procs.TryGetValue(key, out script))
                throw new SqlError(2812, "Could not find stored procedure '" + name + "'.");
            lock (gate)
            {
                var r = Run(s, Translate(script, s), ps);
                var sets = r.Sets;
                r.Sets = new List<ResultSet>();
                foreach (var set in sets)
                {
                    if (set.Names.Length == 1 && set.Names[0].Equals("RETURN_VALUE", StringComparison.OrdinalIgnoreCase))
                    {
                        if (set.Rows.Count > 0 && set.Rows[set.Rows.Count - 1][0] != null && !(set.Rows[set.Rows.Count - 1][0] is DBNull))
                            r.ReturnStatus = Convert.ToInt32(set.Rows[set.Rows.Count - 1][0]);
                    }
                    else if (set.Names.All(n => n.StartsWith("@")))
                    {
                        if (set.Rows.Count > 0)
                            for (int i = 0; i < set.Names.Length; i++) r.Outputs[set.Names[i].ToLowerInvariant()] = set.Rows[set.Rows.Count - 1][i];
                    }
                    else r.Sets.Add(set);
                }
                return r;
            }
        }

        static object Bindable(object v)
        {
            if (v == null) return DBNull.Value;
            if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
            if (v is bool) return (bool)v ? 1L : 0L;
            if (v is decimal) return (double)(decimal)v;
            if (v is Guid) return v.ToString();
            return v;
        }

        ExecResult Run(Session s, string sql, IEnumerable<Param> ps)
        {
            var result = new ExecResult();
            if (sql.Trim() == "") return result;
            using (var cmd = db.CreateCommand())
            {
                cmd.CommandText = sql;
                // bind by the spelling the script uses; names are matched without regard to case
                var given = ps.Where(p => !p.Default && p.Name != "").GroupBy(p => p.Name.ToLowerInvariant()).ToDictionary(g => g.Key, g => g.First());
                foreach (var name in Regex.Matches(sql, @"@\w+").Cast<Match>().Select(m => m.Value).Distinct(StringComparer.OrdinalIgnoreCase))
                {
                    Param p;
                    given.TryGetValue(name.ToLowerInvariant(), out p);
                    // A parameter that the script names but the client did not send, or sent as
                    // default, is bound as NULL. SQL Server instead rejects an undeclared variable
                    // and uses a procedure's declared default.
                    cmd.Parameters.Add(new SqliteParameter(name, Bindable(p == null ? null : p.Value)));
                }
                try
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount == 0) continue;
                            var set = new ResultSet { Names = new string[reader.FieldCount], Types = new ColType[reader.FieldCount] };
                            for (int i = 0; i < reader.FieldCount; i++) set.Names[i] = reader.GetName(i);
                            while (reader.Read())
                            {
                                var row = new object[reader.FieldCount];
                                for (int i = 0; i < row.Length; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                                set.Rows.Add(row);
                            }
                            for (int i = 0; i < reader.FieldCount; i++) set.Types[i] = TypeOf(reader.GetDataTypeName(i), set.Rows.Select(r => r[i]));
                            result.Sets.Add(set);
                        } while (reader.NextResult());
                        result.RowsAffected = Math.Max(0, reader.RecordsAffected);
                    }
                }
                catch (SqliteException e)
                {
                    var m = Regex.Match(e.Message, @"no such table: (\S+)");
                    if (m.Success) throw new SqlError(208, "Invalid object name '" + m.Groups[1].Value + "'.");
                    // Every other SQLite failure becomes error 50000 with SQLite's message.
                    // Clients therefore never see the numbers SQL Server gives for constraint,
                    // syntax or conversion errors.
                    throw new SqlError(50000, e.Message.Replace("\r", "").Replace("\n", " "));
                }
            }
            return result;
        }

        /// <summary>The wire type: from the declared SQLite type, else from the values.</summary>
        static ColType TypeOf(string declared, IEnumerable<object> values)
        {
            var d = (declared ?? "").ToLowerInvariant();
            if (d.Contains("tinyint")) return ColType.TinyInt;
            if (d.Contains("smallint")) return ColType.SmallInt;
            if (d.Contains("bigint")) return ColType.BigInt;
            if (d.Contains("int")) return ColType.Int;
            if (d == "bit") return ColType.Bit;
            if (d.Contains("float") || d.Contains("real") || d.Contains("double") || d.Contains("decimal") || d.Contains("numeric") || d.Contains("money")) return ColType.Float;
            if (d.Contains("date")) return ColType.DateTime;
            if (d.Contains("binary") || d.Contains("blob") || d.Contains("image")) return ColType.VarBinary;
            if (d.Contains("char") || d.Contains("text") || d.Contains("xml")) return ColType.NVarChar;
            var first = values.FirstOrDefault(v => v != null);
            if (first is long || first is int || first is short)
                return values.All(v => v == null || (Convert.ToInt64(v) >= int.MinValue && Convert.ToInt64(v) <= int.MaxValue)) ? ColType.Int : ColType.BigInt;
            if (first is double || first is float || first is decimal) return ColType.Float;
            if (first is byte[]) return ColType.VarBinary;
            if (first is DateTime) return ColType.DateTime;
            if (first is bool) return ColType.Bit;
            return ColType.NVarChar;
        }
    }
}
