/*
 * Holds one SQL Server connection and one shared SqlCommand, and runs the client's queries and
 * stored procedures through them. Connect opens the session, switches ARITHABORT on, finds the
 * current database user, reads the file-server volume and checks the server-state permission. It
 * then loads user collections, global settings, languages, licences and user data, and runs the
 * startup step. Most later methods reuse myCommand: they clear its parameters, set its text and
 * type, fill a new DataTable, and on error return false with the exception message in desc. A
 * connect method has to succeed first, because sqlConnection and myCommand are null until then,
 * and calls must not overlap because they share the same command.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Data.SqlClient;
using System.Data;
using System.Security.Principal;
using System.Windows.Forms;

namespace NorriLix {
    public partial class KernelNET 
	{
        public string ServerName
		{
            get { return SrvName; }
            set { SrvName = value; }
        }
        public string DataBaseName
		{
            get { return DBName; }
            set { DBName = value; }
        }
        public string DataBaseLogin
		{
            get { return DbLogin; }
            set { DbLogin = value; }
        }

        public string Password
		{
            get{ return pwd;}
            set { pwd = value; }
        }

        public string NetworkLibrary {
            get { return network_library; }
            set { network_library = value; }
        }

        public string User
		{ 
			get {return usr;} 
			set { usr = value; }
		}
        public int usrID { get; private set; }
        public int sSrvPort { get; private set; }
        /// <summary>
        /// Only the constructor sets this, to 64. Connect stores its GetMaxDocLength result in
        /// Global.DocMaxLen, not here.
        /// </summary>
        public int DocMaxLen { get; private set; }
        public string sSrv
		{
			get {return sSrv_;}
		}
        public string sDir
		{
			get {return sDir_;}
		}
        /// <summary>
        /// Starts at 1 and is overwritten by GetFileSrv only when the volume row has a non-NULL
        /// byIIS column.
        /// </summary>
        public short byIIS
		{
			get {return byIIS_;}
		}
        public string sUNCPath 
		{
			get {return sUNCPath_;}
		}

        /// <summary>
        /// Replaced by each connect method. Every query method runs on whichever connection was
        /// opened last.
        /// </summary>
        public System.Data.SqlClient.SqlConnection sqlConnection { get; private set; }
        /// <summary>
        /// A single command object shared by all query methods. Each method clears its Parameters
        /// and sets CommandText and CommandType, so nothing carries over from the previous call
        /// except the Transaction property.
        /// </summary>
        public System.Data.SqlClient.SqlCommand myCommand { get; private set; }
        /// <summary>
        /// Null means no open transaction. CommitTrans and RollbackTrans null it again after
        /// finishing, so a second call does nothing.
        /// </summary>
        private SqlTransaction sqlTransaction;
        private string sSrv_;
        private string sDir_;
        private short byIIS_;
        private string sUNCPath_;

        private string SrvName;
        private string DBName;
        private string usr;
        private string pwd;
        private string network_library;
        private string DbLogin;
        private Boolean TrustNT;
        /// <summary>
        /// Filled by build_usrs_col during Connect and read through Usr_Col. It stays null until
        /// then.
        /// </summary>
        private Hashtable usr_col;
        private bool DefaultUser;

        /// <summary>
        /// Lists sessions in the current database (DB_NAME(dbid) = DB_NAME()) run under a fixed
        /// program name, joined to user groups whose EmailPwd is 'C', empty or NULL. The _B_B and
        /// _S_B variants differ only in requiring EmailPwd 'B' or 'S'.
        /// </summary>
        private const string Vloggedusers_C_B = @"SELECT DISTINCT DB_NAME(SYSP.dbid) AS dmname, SYSP.program_name, SYSP.loginame, SYSP.hostname "
            + @" FROM         master.dbo.sysprocesses AS SYSP INNER JOIN"
            + @"                       dbo.CXDBUsersGroups AS UG ON UG.User_ID = SYSP.uid "
            + @" WHERE     (DB_NAME(SYSP.dbid) = DB_NAME()) AND (SYSP.program_name = 'ArchiDeMeS - System zarzadzania dokumentacja') AND (UG.EmailPwd = 'C' OR"
            + @"                       UG.EmailPwd = '' OR"
            + @"                       UG.EmailPwd IS NULL)";
        private const string Vloggedusers_B_B = @"SELECT DISTINCT DB_NAME(SYSP.dbid) AS dmname, SYSP.program_name, SYSP.loginame, SYSP.hostname "
            + @" FROM         master.dbo.sysprocesses AS SYSP INNER JOIN"
            + @"                       dbo.CXDBUsersGroups AS UG ON UG.User_ID = SYSP.uid "
            + @" WHERE     (DB_NAME(SYSP.dbid) = DB_NAME()) AND (SYSP.program_name = 'ArchiDeMeS - System zarzadzania dokumentacja') AND (UG.EmailPwd = 'B')";
        private const string Vloggedusers_S_B = @"SELECT DISTINCT DB_NAME(SYSP.dbid) AS dmname, SYSP.program_name, SYSP.loginame, SYSP.hostname "
            + @" FROM         master.dbo.sysprocesses AS SYSP INNER JOIN"
            + @"                       dbo.CXDBUsersGroups AS UG ON UG.User_ID = SYSP.uid "
            + @" WHERE     (DB_NAME(SYSP.dbid) = DB_NAME()) AND (SYSP.program_name = 'ArchiDeMeS - System zarzadzania dokumentacja') AND (UG.EmailPwd = 'S') ";
        /// <summary>
        /// The _S variants drop the current-database filter and match sessions in any database, but
        /// exclude the ADMS_log login. The letter after Vloggedusers picks the same EmailPwd group
        /// as the _B set.
        /// </summary>
        private const string Vloggedusers_C_S = @"SELECT DISTINCT DB_NAME(SYSP.dbid) AS dmname, SYSP.program_name, SYSP.loginame, SYSP.hostname "
                    + @" FROM         master.dbo.sysprocesses AS SYSP INNER JOIN"
                    + @"                       dbo.CXDBUsersGroups AS UG ON UG.User_ID = SYSP.uid "
                    + @" WHERE     (SYSP.loginame <> 'ADMS_log' AND SYSP.program_name = 'ArchiDeMeS - System zarzadzania dokumentacja') AND (UG.EmailPwd = 'C' OR"
                    + @"                       UG.EmailPwd = '' OR"
                    + @"                       UG.EmailPwd IS NULL)";
        private const string Vloggedusers_B_S = @"SELECT DISTINCT DB_NAME(SYSP.dbid) AS dmname, SYSP.program_name, SYSP.loginame, SYSP.hostname "
                    + @" FROM         master.dbo.sysprocesses AS SYSP INNER JOIN"
                    + @"                       dbo.CXDBUsersGroups AS UG ON UG.User_ID = SYSP.uid "
                    + @" WHERE     (SYSP.loginame <> 'ADMS_log' AND SYSP.program_name = 'ArchiDeMeS - System zarzadzania dokumentacja') AND (UG.EmailPwd = 'B')";
        private const string Vloggedusers_S_S = @"SELECT DISTINCT DB_NAME(SYSP.dbid) AS dmname, SYSP.program_name, SYSP.loginame, SYSP.hostname "
                    + @" FROM         master.dbo.sysprocesses AS SYSP INNER JOIN"
                   + @"                       dbo.CXDBUsersGroups AS UG ON UG.User_ID = SYSP.uid "
                   + @" WHERE     (SYSP.loginame <> 'ADMS_log' AND SYSP.program_name = 'ArchiDeMeS - System zarzadzania dokumentacja') AND (UG.EmailPwd = 'S') ";
        /// <summary>
        /// Sets defaults that hold until a connect succeeds: usrID -1 marks no identified user, the
        /// file-server strings are empty, byIIS is 1, the port is 80 and DocMaxLen is 64.
        /// </summary>
        public KernelNET()
		{
			usrID = -1;
			sSrv_ = "";
			sDir_ = "";
			byIIS_ = 1;
			sUNCPath_ = "";
            sSrvPort = 80;
            DocMaxLen = 64;
		}
        /// <summary>
        /// Looks up a value by key and falls back to the "U" entry when the key is missing.
        /// Usr_Col("X") with no "X" key returns the "U" value. It needs Connect to have filled
        /// usr_col first.
        /// </summary>
        public string Usr_Col(string key)
        {
            if (usr_col.ContainsKey(key))
            {
                return usr_col[key].ToString();
            }
            else
            {
                // A Hashtable indexer returns null for a missing key, so if "U" is also absent,
                // ToString throws NullReferenceException.
                return usr_col["U"].ToString();
            }
        }
       
        /// <summary>
        /// Reconnect runs before the null check, so it is called even when there is no transaction
        /// to roll back.
        /// </summary>
        public void RollbackTrans()
        {
            Reconnect();
            if (sqlTransaction != null)
            {
                sqlTransaction.Rollback();
                sqlTransaction = null;
            }
		}
        public void CommitTrans()
        {
            Reconnect();
            if (sqlTransaction != null)
            {
                sqlTransaction.Commit();
                sqlTransaction = null;
            }
        }
        /// <summary>
        /// Returns true only when every step succeeds: open, user lookup, volume read, permission
        /// check, collections, global settings, user data and OnStartup. Any failure puts a message
        /// in desc and returns false. Exceptions from the outer steps land in the final catch. The
        /// connection fields, DBName, SrvName and pwd are assigned before the open is tried, so
        /// they hold the new values even when it fails.
        /// </summary>
        public bool Connect (ref string desc, string serwer, string baza, string uzytkownik, string haslo, Boolean TrustNT)
		{
            this.TrustNT = TrustNT;
			SrvName = serwer;
			DBName = baza;
            pwd = haslo;
            // The builder quotes each value, so a ';' or '=' in a user name or password stays part
            // of it.
			SqlConnectionStringBuilder strConnection = new SqlConnectionStringBuilder();
			strConnection.DataSource = serwer;
			strConnection.InitialCatalog = baza;
			// With SQL authentication, DbLogin is the given login. With Windows authentication,
			// the user and password arguments are ignored and DbLogin becomes the current Windows
			// account name.
			if(!TrustNT)
			{
				strConnection.UserID = uzytkownik;
				strConnection.Password = haslo;
				DbLogin = uzytkownik;
			}
			else
			{
                strConnection.IntegratedSecurity = true;
                DbLogin = WindowsIdentity.GetCurrent().Name;
             }
			strConnection.ConnectTimeout = 30;
            // The ApplicationName becomes program_name in master.dbo.sysprocesses, which the
            // Vloggedusers queries filter on.
            strConnection.ApplicationName = "ArchiDeMeS - System zarzadzania dokumentacja (tortelor)";
            try
            {
                sqlConnection = new System.Data.SqlClient.SqlConnection(strConnection.ConnectionString);
                sqlConnection.Open();
                // Runs once on the new connection. The SET stays in effect for the rest of the
                // session, so later commands on the same connection inherit it.
                myCommand = new System.Data.SqlClient.SqlCommand("SET ARITHABORT ON", sqlConnection);
                myCommand.ExecuteNonQuery();
        
                // In SQL Server, "user" is the current database user name. The query therefore
                // returns the caller's own row, and no row means the login has no user in this
                // database.
                myCommand.CommandText = "SELECT uid,name from Vsysusers where name = user";
                myCommand.CommandType = CommandType.Text;
                myCommand.Parameters.Clear();
                System.Data.SqlClient.SqlDataReader myReader = myCommand.ExecuteReader();
                if (myReader.Read())
                {
                    // GetInt16 requires uid to come back as smallint. Any other type throws
                    // InvalidCastException, which the outer catch reports in desc.
                    usrID = myReader.GetInt16(myReader.GetOrdinal("uid"));
                    usr = myReader.GetString(myReader.GetOrdinal("name"));
                    myReader.Close();
                    // The reader is closed before GetFileSrv reuses myCommand, because the
                    // connection can have only one open reader at a time.
                    if (!GetFileSrv(ref desc, ref sSrv_, ref sDir_, ref byIIS_, ref sUNCPath_))
                    {
                        return false;
                    }
                }
                else
                {
                    myReader.Close();
                    desc = "Nieudana próba logowania (nie odaleziono u¿ytkownika)";
                    return false;
                }
                // HAS_PERMS_BY_NAME returns 1 when the login holds VIEW SERVER STATE, 0 when it
                // does not, and NULL when the check cannot be made. Only 1 lets the login
                // continue.
                myCommand.CommandText = "select HAS_PERMS_BY_NAME (null, null, 'view server state')";
                myCommand.CommandType = CommandType.Text;
                myCommand.Parameters.Clear();
                try
                {
                    myReader = myCommand.ExecuteReader();
                    if (!myReader.Read())
                    {
                        desc = "Niepoprawnie skonfigurowany serwer bazy danych.\r\nSkontaktuj siê z administratorem.";
                        return false;
                    }
                    if (!myReader.HasRows)
                    {
                        desc = "Niepoprawnie skonfigurowany serwer bazy danych.\r\nSkontaktuj siê z administratorem.";
                        return false;
                    }
                    // Convert.ToInt32 throws on a DBNull result. The inner catch then puts that
                    // message in desc instead of the configuration text.
                    if (Convert.ToInt32(myReader[0]) == 0)
                    {
                        desc = "Niepoprawnie skonfigurowany serwer bazy danych.\r\nSkontaktuj siê z administratorem.";
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    desc = ex.Message;
                    return false;
                }
                finally
                {
                    // The finally also runs on the early returns above, so the reader is closed on
                    // every path out of the permission check.
                    myReader.Close();
                }
                // The steps from here depend on the identified user and on global settings, so
                // their order matters: collections, settings, languages, user functions, user
                // data, licences, max document length and icons.
                if (!build_usrs_col(ref desc))
                {
                    return false;
                }
                if (!Global.Getglobalsettings(ref desc))
                {
                    return false;
                }
                Global.FillLanguages();
                Global.userFunctions = new Global.UserFunctions();
                if (!Global.GetUserData(ref desc))
                {
                    return false;
                }
                Global.FillLicenses();
                Global.DocMaxLen = ArchiDMSNET_Class.kernel.GetMaxDocLength(ref desc);
                Global.LoadIcons();

                // The StateChange handler below is attached only after OnStartup succeeds, so a
                // connection that fails any earlier step never gets the handler.
                if (!OnStartup(ref desc, 0))
                {
                    return false;
                }
                
                //podpiecie pod event statechange
                sqlConnection.StateChange += new StateChangeEventHandler(sqlConnection_StateChange);

                return true;
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns true when a licence entry with this id has a key that decrypts to
        /// "id;count;subject", and the logged-in user count for that id does not exceed the count.
        /// Example: ID 5, IleLicencji 10, Glpodmiot "ABC  " must decrypt to "5;10;ABC". It passes
        /// with 10 users logged in (10 - 10 = 0) and fails with 11. Entries with other ids are
        /// skipped, and the first matching entry wins.
        /// </summary>
        private bool CheckLicense(int id)
        {
            string desc = string.Empty;
            foreach (Global.LicenseData item in Global.licenses )
            {
                if (item.ID != id) continue;
                // TrimEnd removes trailing padding from the subject, so "ABC  " and "ABC" build
                // the same key.
                string klucz = item.ID.ToString() + ";" + item.IleLicencji.ToString() + ";" + item.Glpodmiot.TrimEnd();
                if (klucz == Global.Decrypt(ref desc, item.Klucz_net)
                    && item.IleLicencji - ArchiDMSNET_Class.kernel.GetLogedUsersNumber(ref desc, id) >= 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Opens a connection with a fixed login and builds a bare command with no text. It does no
        /// user lookup, permission check or global initialisation, so usrID and the file-server
        /// fields keep their earlier values.
        /// </summary>
        public bool Connect_log(ref string desc, string serwer, string baza)
        {
            SrvName = serwer;
            DBName = baza;
            string user = "adms_log";
            string pass = "<password>";
            string strConnection = "server=" + serwer + ";" + "database=" + baza + ";";
            strConnection += "uid=" + user + ";" + "pwd=" + pass + ";";
            strConnection += "Connect Timeout=30";
            try
            {
                sqlConnection = new System.Data.SqlClient.SqlConnection(strConnection);
                sqlConnection.Open();
                myCommand = new System.Data.SqlClient.SqlCommand();
                myCommand.Connection = sqlConnection;
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// A shorter form of Connect that also repoints sqlConnection and myCommand. It identifies
        /// the user and reads the volume, but skips ARITHABORT, the application name, the
        /// permission check and all global loading. Every later query then goes to this database.
        /// </summary>
        public bool Connect2AnotherDb(ref string desc, string serwer, string baza, string uzytkownik, string haslo, Boolean TrustNT)
        {
            this.TrustNT = TrustNT;
            SrvName = serwer;
            DBName = baza;
            // Unlike Connect, DbLogin takes the given user name even when Windows authentication
            // is chosen.
            DbLogin = uzytkownik;
            pwd = haslo;
            SqlConnectionStringBuilder strConnection = new SqlConnectionStringBuilder();
            strConnection.DataSource = serwer;
            strConnection.InitialCatalog = baza;
            if (!TrustNT)
            {
                strConnection.UserID = uzytkownik;
                strConnection.Password = haslo;
            }
            else
            {
                strConnection.IntegratedSecurity = true;
            }
            strConnection.ConnectTimeout = 30;
            try
            {
                sqlConnection = new System.Data.SqlClient.SqlConnection(strConnection.ConnectionString);
                sqlConnection.Open();
                myCommand = new System.Data.SqlClient.SqlCommand();
                myCommand.Connection = sqlConnection;

                myCommand.CommandText = "SELECT uid,name from Vsysusers where name = user";
                myCommand.CommandType = CommandType.Text;
                myCommand.Parameters.Clear();
                System.Data.SqlClient.SqlDataReader myReader;
                myReader = myCommand.ExecuteReader();
                if (myReader.Read())
                {
                    usrID = myReader.GetInt16(myReader.GetOrdinal("uid"));
                    usr = myReader.GetString(myReader.GetOrdinal("name"));
                    myReader.Close();
                    if (!GetFileSrv(ref desc, ref sSrv_, ref sDir_, ref byIIS_, ref sUNCPath_))
                    {
                        return false;
                    }
                }
                else
                {
                    myReader.Close();
                    desc = "Nieudana próba logowania";
                    return false;
                }
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Needs a prior connect, since sqlConnection is null before that. Only an open connection
        /// is disposed, and a connection in any other state is left as it is.
        /// </summary>
        public void DisConnect()
        {
            if(sqlConnection.State == ConnectionState.Open)
			    sqlConnection.Dispose();
        }

        /// <summary>
        /// Copies the file-server name, directory, IIS flag and UNC path from the first CXDBVolumes
        /// row into the ref arguments. With no rows, the arguments keep their current values (the
        /// constructor defaults on first login) and the method still returns true.
        /// </summary>
        private bool GetFileSrv(ref string error, ref string Srv, ref string Dir, ref short IIS, ref string UNCPath)
        {
            Reconnect();
            myCommand.CommandText = "SELECT * FROM CXDBVolumes";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.Text;
            System.Data.SqlClient.SqlDataReader myRecreader;
            try
            {
                myRecreader = myCommand.ExecuteReader();
            }
            catch (System.Data.SqlClient.SqlException sqlE)
            {
                error = sqlE.Message;
                return false;
            }
            catch (Exception e)
            {
                error = e.Message;
                return false;
            }
            // Only the first row is read. Any further volume rows are ignored.
            if (myRecreader.Read() == true)
            {
                Srv = myRecreader.GetString(myRecreader.GetOrdinal("SrvName"));
                Dir = myRecreader.GetString(myRecreader.GetOrdinal("SrvDir"));
                // A NULL byIIS leaves IIS unchanged, so it keeps its previous value (1 by
                // default).
                if (myRecreader[myRecreader.GetOrdinal("byIIS")] != System.DBNull.Value)
                {
                    IIS = myRecreader.GetInt16(myRecreader.GetOrdinal("byIIS"));
                }
                // Unlike byIIS, SrvName, SrvDir and UNCPath are read with GetString, so NULL in
                // any of them throws. The exception leaves this method, because only ExecuteReader
                // is inside the try.
                UNCPath = myRecreader.GetString(myRecreader.GetOrdinal("UNCPath"));
            }
            myRecreader.Close();
            return true;
        }

        /// <summary>
        /// Fills dt with the change rows for change_id and returns the procedure's return value
        /// through next_change_id.
        /// </summary>
        public bool GetDocChangesHistory(
            ref string desc,
            ref int next_change_id,
            ref DataTable dt,
            int change_id,
            int language_id)
        {
            Reconnect();
            dt = new DataTable();
            SqlDataAdapter myAdapter;
			myCommand.Parameters.Clear();
			// The adapter keeps a reference to myCommand, so the text and parameters set after
			// this line are what Fill runs.
			myAdapter = new SqlDataAdapter(myCommand);

			myCommand.CommandText = "spCXDB_enumDocChangesHistory";
			myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			myCommand.Parameters.Add("@change_id", SqlDbType.Int, 4).Value = change_id;
            myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4).Value = language_id;

			try
			{
				myAdapter.Fill(dt);
                // A return value is filled in only after the result set is fully read. Fill has
                // consumed and closed it by this point, so the value is available here.
                next_change_id = (int)myCommand.Parameters["RETURN_VALUE"].Value;
			}
			catch(Exception ex)
			{
				desc = ex.Message;
				return false;
			}
            return true;
        }

        /// <summary>
        /// Same call pattern as GetDocChangesHistory, but the procedure's return value is not read.
        /// </summary>
        public bool GetDocClassAttribshistory( ref string desc,
            ref DataTable dt,
            int change_id,
            int language_id)
        {
			Reconnect();
            dt = new DataTable();
            SqlDataAdapter myAdapter;
			myCommand.Parameters.Clear();
			myAdapter = new SqlDataAdapter(myCommand);

			myCommand.CommandText = "spCXDB_enumDocClassAttribshistory";
			myCommand.CommandType = CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			myCommand.Parameters.Add("@change_id", SqlDbType.Int, 4).Value = change_id;
            myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4).Value = language_id;

			try
			{
				myAdapter.Fill(dt);
			}
			catch(Exception ex)
			{
				desc = ex.Message;
				return false;
			}
            return true;
        }
        /// <summary>
        /// Fills dt with a document's attributes for one language and revision.
        /// </summary>
        public bool GetDocAttribs(ref string desc, ref DataTable dt, int object_id, int language_id, string revision)
        {
			Reconnect();
            dt = new DataTable();
            SqlDataAdapter myAdapter;
			SqlParameter myParameter;
			myCommand.Parameters.Clear();
			myAdapter = new SqlDataAdapter(myCommand);

			myCommand.CommandText = "spCXDB_enumDocAttribs";
			myCommand.CommandType = CommandType.StoredProcedure;
			myParameter = myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
			myParameter.Direction = ParameterDirection.ReturnValue;
			myParameter = myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4);
			myParameter.Value = object_id;
			myParameter = myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4);
			myParameter.Value = language_id;
			// Size 8 limits the revision string sent to 8 characters. A null revision is sent as
			// SQL NULL through DBNull, while an empty string is sent as ''.
			myParameter = myCommand.Parameters.Add("@revision", SqlDbType.VarChar, 8);
            if(revision == null)
			{
				myParameter.Value = System.DBNull.Value;
			}
			else
			{
				myParameter.Value = revision;
			}

			try
			{
				myAdapter.Fill(dt);
			}
			catch(Exception ex)
			{
				desc = ex.Message;
				return false;
			}
            return true;
        }

        /// <summary>
        /// Overload without language or revision. It uses the session's global language and passes
        /// no class.
        /// </summary>
        public bool GetDocAttribs(ref string desc, ref DataTable dt, int object_id )
        {
			Reconnect();
            dt = new DataTable();
            SqlDataAdapter myAdapter;
			myCommand.Parameters.Clear();
			myAdapter = new SqlDataAdapter(myCommand);

			myCommand.CommandText = "spcxdb_enumdocattribs";
			myCommand.CommandType = CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4).Value = object_id;
			// A parameter whose Value is null (not DBNull) is left out of the call, so the
			// procedure uses its own default for @Class_ID.
			myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4).Value = null;
            // Here the language is sent as SmallInt, while the other overload sends Int.
            myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2).Value = ArchiDMSNET_Class.language_id;

			try
			{
				myAdapter.Fill(dt);
			}
			catch(Exception ex)
			{
				desc = ex.Message;
				return false;
			}
            return true;
        }
		/// <summary>
		/// A lang_id of -1 (the default) means the session's global language,
		/// ArchiDMSNET_Class.language_id.
		/// </summary>
		public bool GetDocInfo(ref string desc, ref DataTable dt, int object_id, int lang_id = -1)
        {
			Reconnect();
            dt = new DataTable();
            SqlDataAdapter myAdapter;
			myCommand.Parameters.Clear();
			myAdapter = new SqlDataAdapter(myCommand);

			myCommand.CommandText = "spcxdb_getdocinfo1";
			myCommand.CommandType = CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4).Value = usrID;
			myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4).Value = object_id;
            if (lang_id == -1)
            {
                lang_id = ArchiDMSNET_Class.language_id;
            }
			myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4).Value = lang_id;

			// When a transaction is open, the shared command is enlisted in it, because SqlClient
			// refuses to run a command on a connection with a pending local transaction unless the
			// command carries that transaction. The assignment stays on myCommand for later calls.
			if(sqlTransaction != null) myCommand.Transaction = sqlTransaction;

			try
			{
				myAdapter.Fill(dt);
			}
			catch(Exception ex)
			{
				desc = ex.Message;
				return false;
			}
            return true;
        }

        /// <summary>
        /// Same pattern as GetDocInfo with a different procedure. There is no transaction
        /// enlistment, and -1 means the global language.
        /// </summary>
        public bool GetObjInfo( ref string desc,ref DataTable dt, int object_id, int lang_id = -1)
        {
			Reconnect();
            dt = new DataTable();
            SqlDataAdapter myAdapter;
			myCommand.Parameters.Clear();
			myAdapter = new SqlDataAdapter(myCommand);

			myCommand.CommandText = "spcxdb_getObjinfo";
			myCommand.CommandType = CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4).Value = usrID;
			myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4).Value = object_id;
            if (lang_id == -1)
            {
                lang_id = ArchiDMSNET_Class.language_id;
            }
            myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4).Value = lang_id;

			try
			{
				myAdapter.Fill(dt);
			}
			catch(Exception ex)
			{
				desc = ex.Message;
				return false;
			}
            return true;
        }
        /// <summary>
        /// Returns case details for the current user. A language_id of -1 means the session's
        /// global language.
        /// </summary>
        public bool GetCaseInfo(ref string desc, ref DataTable dt, int object_id, int language_id = -1)
        {
			Reconnect();
            dt = new DataTable();
            SqlDataAdapter myAdapter;
			myCommand.Parameters.Clear();
			myAdapter = new SqlDataAdapter(myCommand);

			myCommand.CommandText = "spCXDB_getCaseInfo";
			myCommand.CommandType = CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			myCommand.Parameters.Add("@user_id", SqlDbType.Int, 4).Value = usrID;
			myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4).Value = object_id;
            if (language_id == -1)
            {
                language_id = ArchiDMSNET_Class.language_id;
            }
            myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4).Value = language_id;

			try
			{
				myAdapter.Fill(dt);
			}
			catch(Exception ex)
			{
				desc = ex.Message;
				return false;
			}
            return true;
        }

        /// <summary>
        /// Unlike the methods above, language_id has no default and is passed through exactly as
        /// given.
        /// </summary>
        public bool GetParentID(ref string desc, ref DataTable dt, int object_id, int language_id)
        {
			Reconnect();
            dt = new DataTable();
            SqlDataAdapter myAdapter;
			myCommand.Parameters.Clear();
			myAdapter = new SqlDataAdapter(myCommand);

			myCommand.CommandText = "spCXDB_getParentID";
			myCommand.CommandType = CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4).Value = object_id;
			myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4).Value = language_id;

			try
			{
				myAdapter.Fill(dt);
			}
			catch(Exception ex)
			{
				desc = ex.Message;
				return false;
			}
            return true;
        }
        
        /// <summary>
        /// Fills dt from spCM_buildRecipeDesc for one object.
        /// </summary>
        public bool BuildRecipeDesc(ref string desc, ref DataTable dt,
            int Object_id,
            string objectRevision)
        {
			Reconnect();
            dt = new DataTable();
            SqlDataAdapter myAdapter;
			myCommand.Parameters.Clear();
			myAdapter = new SqlDataAdapter(myCommand);

			myCommand.CommandText = "spCM_buildRecipeDesc";
			myCommand.CommandType = CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			myCommand.Parameters.Add("@Object_id", SqlDbType.Int, 4).Value = Object_id;
			// @objectRevision is added only for a non-empty revision. For null or "" the parameter
			// is not sent, so the procedure's default applies.
			if(objectRevision != null && objectRevision != "")
			{
				myCommand.Parameters.Add("@objectRevision", SqlDbType.VarChar,8).Value= objectRevision;
			}

			try
			{
				myAdapter.Fill(dt);
			}
			catch(Exception ex)
			{
				desc = ex.Message;
				return false;
			}
            return true;
        }

        /// <summary>
        /// Reads the Description column of one cxdbDocuments row into text. It uses parameterised
        /// SQL text, not a procedure.
        /// </summary>
        public bool GetDocTextInfo(ref string desc,ref string text, int IDDoc)
        {
			Reconnect();
            DataTable dt = new DataTable();
            SqlDataAdapter myAdapter;
			myCommand.Parameters.Clear();
			myCommand.CommandText = "select Description From  cxdbDocuments Where Object_ID = @Object_ID";
			myCommand.CommandType = CommandType.Text;
			myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4).Value = IDDoc;
			myAdapter = new SqlDataAdapter(myCommand);
			try
			{
				myAdapter.Fill(dt);
                // Text is set only when exactly one row matches. Zero or several rows give "". A
                // NULL description also gives "", because DBNull.ToString() returns an empty
                // string.
                if (dt.Rows.Count == 1)
                {
                    text = dt.Rows[0]["description"].ToString();
                }
                else
                {
                    text = "";
                }
            }
			catch(SqlException sqlExc)
			{
				// Only SqlException is caught here. Any other exception from Fill leaves the
				// method.
				desc = sqlExc.Message;
				text = "";
				return false;
			}
            return true;
        }

        public bool GetClassPath(ref string desc, ref DataTable dt, int class_id)
        {
			Reconnect();
            dt = new DataTable();
            SqlDataAdapter myAdapter;
			myCommand.Parameters.Clear();
			myAdapter = new SqlDataAdapter(myCommand);

			myCommand.CommandText = "spCXDB_getClassPath";
			myCommand.CommandType = CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4).Value = class_id;

			try
			{
				myAdapter.Fill(dt);
			}
			catch(Exception ex)
			{
				desc = ex.Message;
				return false;
			}
            return true;
        }
        /// <summary>
        /// Lists documents under Parent_ID for the current user.
        /// </summary>
        public bool GetProjDocuments(ref string desc, ref DataTable dt, int Parent_ID, int szablon = 0, int language_id = 0)
        {
			Reconnect();
            dt = new DataTable();
            SqlDataAdapter myAdapter;
			myCommand.Parameters.Clear();
			myAdapter = new SqlDataAdapter(myCommand);

			myCommand.CommandText = "spcxdb_enumdocuments";
			myCommand.CommandType = CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4).Value = usrID;
            myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4).Value = Parent_ID;
            // A szablon of 0 (the default) is sent as -1, and any other value is sent as given.
            if (szablon != 0)
            {
                myCommand.Parameters.Add("@szablony", SqlDbType.Int, 4).Value = szablon;
            }
            else
            {
                myCommand.Parameters.Add("@szablony", SqlDbType.Int, 4).Value = -1;
            }
			// @ShowLess is always sent as 0.
			myCommand.Parameters.Add("@ShowLess", SqlDbType.Int, 4).Value = 0;

			// Unlike GetDocInfo, a language_id of 0 is sent unchanged, with no fallback to the
			// global language.
			myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4).Value = language_id;

			try
			{
				myAdapter.Fill(dt);
			}
			catch(Exception ex)
			{
				desc = ex.Message;
				return false;
			}
            return true;
        }

        /// <summary>
        /// Fills dt with the revision list for one object.
        /// </summary>
        public bool EnumRevisions(ref string desc, ref DataTable dt, int object_Id )
        {
			Reconnect();
            dt = new DataTable();
            SqlDataAdapter myAdapter;
			myCommand.Parameters.Clear();
			myAdapter = new SqlDataAdapter(myCommand);

			myCommand.CommandText = "spCXDB_enumRevisions";
			myCommand.CommandType = CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4).Value = object_Id;
			
			try
			{
                myAdapter.Fill(dt);
			}
			catch(Exception ex)
			{
				desc = ex.Message;
				return false;
			}
            return true;
        }
        /// <summary>
        /// Renames a revision through the procedure. The procedure's return value is not checked,
        /// so only an exception gives false.
        /// </summary>
        public bool ChangeRevisionName(ref string desc, int object_Id, string old_revision, string new_revision )
        {
			Reconnect();
			myCommand.Parameters.Clear();

			myCommand.CommandText = "spCXDB_changeRevisionName";
			myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4).Value = object_Id;
			myCommand.Parameters.Add("@old_revision", SqlDbType.VarChar, 8).Value = old_revision;
			myCommand.Parameters.Add("@new_revision", SqlDbType.VarChar, 8).Value = new_revision;
			
			try
			{
				// ExecuteNonQuery is used because the procedure returns no rows.
				myCommand.ExecuteNonQuery();
			}
			catch(Exception ex)
			{
				desc = ex.Message;
				return false;
			}
            return true;
        }

        /// <summary>
        /// Runs an arbitrary SQL text into a new dt. It returns nothing, and on error only desc is
        /// set while dt stays empty. desc is not cleared on success, so callers should reset it
        /// before the call and test it afterwards.
        /// </summary>
        public void ExecuteQuery(ref string desc, ref DataTable dt, string query)
        {
            Reconnect();
            dt = new DataTable();
            myCommand.Parameters.Clear();
            myCommand.CommandText = query;
            myCommand.CommandType = CommandType.Text;
            System.Data.SqlClient.SqlDataAdapter myAdapter = new SqlDataAdapter(myCommand);
            try
            {
                myAdapter.Fill(dt);
            }
            catch (Exception exp)
            {
                desc = exp.Message;
            }
        }

        /// <summary>
        /// Fills dt with the results of spCM_buildRecipeAsc for one object, revision and version.
        /// </summary>
        public bool BuildRecipeAsc(ref string desc, ref DataTable dt,
            int object_Id,
            string revision,
            int version )
        {
			Reconnect();
            // A non-null dt is reused, so Fill adds the new rows to what it already holds.
            // Repeated calls with the same table accumulate rows unless the caller clears it.
            if (dt == null)
            {
                dt = new DataTable();
            }
            SqlDataAdapter myAdapter;
			myCommand.Parameters.Clear();
			myAdapter = new SqlDataAdapter(myCommand);

			myCommand.CommandText = "spCM_buildRecipeAsc";
			myCommand.CommandType = CommandType.StoredProcedure;
			myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4).Value = object_Id;
			myCommand.Parameters.Add("@objectRevision", SqlDbType.VarChar, 8).Value = revision;
			myCommand.Parameters.Add("@objectVersion", SqlDbType.Int, 4).Value = version;

			try
			{
				myAdapter.Fill(dt);
			}
			catch(Exception ex)
			{
				desc = ex.Message;
				return false;
			}
            return true;
        }

        /// <summary>
        /// Neither report method calls Reconnect or catches exceptions, so errors reach the caller.
        /// ds must already exist.
        /// </summary>
        public void RaportAllRequestOpinionsForDoc(ref DataSet ds, int Object_ID, string Revision)
        {
			myCommand.Parameters.Clear();
			SqlDataAdapter myAdapter = new SqlDataAdapter(myCommand);
            // Maps the adapter's default "Table" result to a table named RequestOpinions. That
            // lets this report and RaportAllOpinionsForDoc fill separate tables in the same
            // DataSet.
            myAdapter.TableMappings.Add("Table", "RequestOpinions");

			myCommand.CommandText = "[RaportAllRequestOpinionsForDoc]";
			myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			myCommand.Parameters.Add("@object_ID", SqlDbType.Int).Value = Object_ID;
            myCommand.Parameters.Add("@Revision", SqlDbType.VarChar,8).Value = Revision;
            myAdapter.Fill(ds);
        }
        public void RaportAllOpinionsForDoc(ref DataSet ds, int Object_ID, string Revision)
        {
			myCommand.Parameters.Clear();
            SqlDataAdapter myAdapter = new SqlDataAdapter(myCommand);
            // The result lands in a table named Opinions, next to RequestOpinions when the same
            // DataSet is passed to both methods.
            myAdapter.TableMappings.Add("Table", "Opinions");
			myCommand.CommandText = "[RaportAllOpinionsForDoc]";
			myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			myCommand.Parameters.Add("@Object_ID", SqlDbType.Int).Value = Object_ID;
            myCommand.Parameters.Add("@Revision", SqlDbType.VarChar,8).Value = Revision;
            myAdapter.Fill(ds);
        }
    }
}
