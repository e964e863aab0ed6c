/*
 * Holds one SQL Server session: Connect opens the connection, checks that the current login maps
 * to a database user and holds server state permission, and creates the single SqlCommand that
 * every later call reuses. EnumDictEntries, MjzEnumDictEntries and MjzUpdateDictEntriess each
 * clear and rebuild that shared command's text, type and parameters before running a stored
 * procedure. They therefore need a successful Connect first and must not run at the same time.
 * Failures are reported through a ref desc string written only on failure rather than thrown, and
 * Connect also returns a numeric code.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Net.Mail;
using System.Security;
using System.Security.Principal;

namespace NorriLix
{
    //****************************************************************
    public class KernelNET
    {
        #region Zmienne

        /// <summary>
        /// Filled by Connect from the uid column of Vsysusers and read as a 16-bit value, so that
        /// column must be smallint; otherwise the read throws and Connect returns -10.
        /// </summary>
        public int usrID { get; private set; }

        public String sSrv { get; private set; }
        public String sDir { get; private set; }
        public String sUNCPath { get; private set; }

        public Int16 sbyIIS { get; private set; }
        public Int32 DocMaxLen { get; private set; }

        public bool TrustNT { get; private set; }

        private Hashtable usr_col;

        // informacje o serwerze bazy danych
        private string SrvName;
        private string DBName;
        private string usr;
        private string pwd;
        private string network_library;
        private string DbLogin;

        /// <summary>
        /// Stays null until Connect builds it, which is what callers test before querying.
        /// </summary>
        public SqlConnection sqlConnection { get; private set; }
        /// <summary>
        /// The one command shared by every database method; each call overwrites its CommandText,
        /// CommandType and Parameters, so one call must finish before the next starts.
        /// </summary>
        public SqlCommand myCommand { get; private set; }

        private SqlTransaction sqlTransaction { get; set; }
       
        public bool DefaultUser { get; set; }

        #region Vloggedusers

        /// <summary>
        /// Each query lists distinct sessions (database, program, login, host) from
        /// master.dbo.sysprocesses whose uid appears in CXDBUsersGroups and whose program_name
        /// equals a fixed application name. The middle letter selects the EmailPwd value matched,
        /// where C also accepts empty or NULL. The _B suffix limits results to the current
        /// database, while _S drops that limit and excludes one fixed login instead.
        /// </summary>
        private const String Vloggedusers_C_B = "SELECT DISTINCT DB_NAME(SYSP.dbid) AS dmname, SYSP.program_name, SYSP.loginame, SYSP.hostname " +
                                                    " FROM         master.dbo.sysprocesses AS SYSP INNER JOIN " +
                                                                  " dbo.CXDBUsersGroups AS UG ON UG.User_ID = SYSP.uid " + 
                                                    " WHERE     (DB_NAME(SYSP.dbid) = DB_NAME()) AND " +
                                                                 " (SYSP.program_name = 'ArchiDeMeS - System zarzadzania dokumentacja') AND " +
                                                                 " (UG.EmailPwd = 'C' OR " +
                                                                  " UG.EmailPwd = '' OR " +
                                                                  " UG.EmailPwd IS NULL)";

        private const String Vloggedusers_B_B = "SELECT DISTINCT DB_NAME(SYSP.dbid) AS dmname, SYSP.program_name, SYSP.loginame, SYSP.hostname " +
                                                " FROM         master.dbo.sysprocesses AS SYSP INNER JOIN " +
                                                              " dbo.CXDBUsersGroups AS UG ON UG.User_ID = SYSP.uid " + 
                                                " WHERE     (DB_NAME(SYSP.dbid) = DB_NAME()) AND " +
                                                             " (SYSP.program_name = 'ArchiDeMeS - System zarzadzania dokumentacja') AND " +
                                                             " (UG.EmailPwd = 'B')";
       
        private const String Vloggedusers_S_B = "SELECT DISTINCT DB_NAME(SYSP.dbid) AS dmname, SYSP.program_name, SYSP.loginame, SYSP.hostname " +
                                          " FROM         master.dbo.sysprocesses AS SYSP INNER JOIN " +
                                                        " dbo.CXDBUsersGroups AS UG ON UG.User_ID = SYSP.uid " +
                                          " WHERE     (DB_NAME(SYSP.dbid) = DB_NAME()) AND " +
                                                       " (SYSP.program_name = 'ArchiDeMeS - System zarzadzania dokumentacja') AND " +
                                                       " (UG.EmailPwd = 'S') ";

        private const String Vloggedusers_C_S = "SELECT DISTINCT DB_NAME(SYSP.dbid) AS dmname, SYSP.program_name, SYSP.loginame, SYSP.hostname " +
                                                    " FROM         master.dbo.sysprocesses AS SYSP INNER JOIN " +
                                                                  " dbo.CXDBUsersGroups AS UG ON UG.User_ID = SYSP.uid " + 
                                                    " WHERE     (SYSP.loginame <> 'ADMS_log' AND " +
                                                                 " SYSP.program_name = 'ArchiDeMeS - System zarzadzania dokumentacja') AND " +
                                                                 " (UG.EmailPwd = 'C' OR " +
                                                                  " UG.EmailPwd = '' OR " +
                                                                  " UG.EmailPwd IS NULL)";

        private const String Vloggedusers_B_S = "SELECT DISTINCT DB_NAME(SYSP.dbid) AS dmname, SYSP.program_name, SYSP.loginame, SYSP.hostname " +
                                                " FROM         master.dbo.sysprocesses AS SYSP INNER JOIN " +
                                                              " dbo.CXDBUsersGroups AS UG ON UG.User_ID = SYSP.uid " +
                                                " WHERE     (SYSP.loginame <> 'ADMS_log' AND " +
                                                             " SYSP.program_name = 'ArchiDeMeS - System zarzadzania dokumentacja') AND " +
                                                             " (UG.EmailPwd = 'B')";   

        private const String Vloggedusers_S_S = "SELECT DISTINCT DB_NAME(SYSP.dbid) AS dmname, SYSP.program_name, SYSP.loginame, SYSP.hostname " +
                                          " FROM         master.dbo.sysprocesses AS SYSP INNER JOIN " +
                                                        " dbo.CXDBUsersGroups AS UG ON UG.User_ID = SYSP.uid " + 
                                          " WHERE     (SYSP.loginame <> 'ADMS_log' AND " +
                                                       " SYSP.program_name = 'ArchiDeMeS - System zarzadzania dokumentacja') AND " +
                                                       " (UG.EmailPwd = 'S') ";
        #endregion

        

        #endregion

        //----------------------------------------------------
        public KernelNET() 
        {
            // The constructor only sets these two fixed values; no connection is made until
            // Connect.
            sbyIIS = 1;
            DocMaxLen = 64;
        }

        /// <summary>
        /// Returns the value stored under key, and falls back to the entry under "U" when the key
        /// is absent, e.g. Usr_Col("X") with no "X" entry returns the "U" value as a string.
        /// </summary>
        public String Usr_Col(string key)
        {
            if(usr_col.ContainsKey(key))
            {
                return usr_col[key].ToString();
            }
            return usr_col["U"].ToString();
        }

        public string ServerName
        {
            get {return SrvName;}
            set {SrvName = value;}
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
            get { return pwd; }
            set { pwd = value; }
        }

        public string NetworkLibrary
        {
            get { return network_library; }
            set { network_library = value; }
        }

        public string User
        {
            set { usr = value; }
            get { return usr; }
        }
        //--------------------ROLLBACK------------------------
        public void RollbackTrans()
        {
            // RollbackTrans and CommitTrans do nothing when no transaction is held, and they clear
            // the field afterwards, so a second call is also a no-op.
            if (sqlTransaction != null)
            {
                sqlTransaction.Rollback();
                sqlTransaction = null;
            }
        }

        //----------------------COMMIT-------------------------
        public void CommitTrans()
        {
            if (sqlTransaction != null)
            {
                sqlTransaction.Commit();
                sqlTransaction = null;
            }
        }

        ///****************************************************************
        ///Polaczenie z baza danych
        ///****************************************************************		
        public int Connect(ref string desc, string serwer, string baza, string uzytkownik, string haslo, bool TrustNT)
        {

            this.TrustNT = TrustNT;

            //zapisz wartosci parametrow (na wypadek awarii)
            SrvName = serwer;
            // These values are stored before connecting, so they stay readable through the
            // properties even when the attempt fails. The user name field is filled later from the
            // database, not from the uzytkownik argument.
            DBName = baza;
            pwd = haslo;

            // The builder quotes each value, so a ';' or '=' inside server, database, user or
            // password stays part of that value.
            SqlConnectionStringBuilder connStr = new SqlConnectionStringBuilder();
            connStr.DataSource = serwer;
            connStr.InitialCatalog = baza;

            // With TrustNT false, the SQL login and password go into the connection string;
            // otherwise Windows authentication is used and the uzytkownik and haslo arguments are
            // not sent.
            if (TrustNT == false)
            {
                connStr.UserID = uzytkownik;
                connStr.Password = haslo;
                DbLogin = uzytkownik;
            }
            else
            {
                connStr.IntegratedSecurity = true;
                DbLogin = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
            }

            // Seconds to wait before Open fails; that exception reaches the outer catch and gives
            // -10.
            connStr.ConnectTimeout = 30;

            // dodaj nazwe uzywanej aplikacji
            connStr.ApplicationName = "ArchiDeMeS - System zarzadzania dokumentacja (tortelor)";

            try
            {
                // A connection left from an earlier Connect is closed before it is replaced.
                if (sqlConnection != null) sqlConnection.Close();
                sqlConnection = new SqlConnection(connStr.ConnectionString);
                sqlConnection.Open();
                // ARITHABORT is a session option, so turning it off here applies to every later
                // statement on this connection. The command created here is the shared one that
                // the other methods reuse.
                myCommand = new SqlCommand("SET ARITHABORT OFF", sqlConnection);
                myCommand.ExecuteNonQuery();               

                //----- SPR CZY POPRAWNIE SKONFIGUROWANY SERWER  ---------
                myCommand.CommandText = "SELECT uid,name from Vsysusers where name = user";
                myCommand.CommandType = CommandType.Text;
                myCommand.Parameters.Clear();                
                // In T-SQL, user is the current database user name, so this finds the row for
                // whatever user the login maps to in the connected database. No row returns -1
                // with the connection closed.
                SqlDataReader dr = myCommand.ExecuteReader();
                if (dr.Read())
                {
                    usrID = dr.GetInt16(dr.GetOrdinal("uid"));
                    usr = dr.GetString(dr.GetOrdinal("name"));
                    dr.Close();
                }
                else
                {
                    dr.Close();
                    sqlConnection.Close();
                    desc = "Nieudana próba logowania (nie odnaleziono użytkownika)";
                    return (-1);
                }

                // HAS_PERMS_BY_NAME with null securable and class checks the server-level VIEW
                // SERVER STATE permission of the current login: 1 passes and 0 gives -2.
                string sprawdz_serwer = "select HAS_PERMS_BY_NAME (null, null, 'view server state')";
                myCommand.CommandText = sprawdz_serwer;

                try
                {
                    myCommand.CommandType = CommandType.Text;
                    myCommand.Parameters.Clear();
                    dr = myCommand.ExecuteReader();

                    if (dr.Read() == false)
                    {
                        desc = "Niepoprawnie skonfigurowany serwer bazy danych.\r\nSkontaktuj się z administratorem.";
                        sqlConnection.Close();
                        return (-2);
                    }
                    else if (dr.HasRows == false)
                    {
                        desc = "Niepoprawnie skonfigurowany serwer bazy danych.\r\nSkontaktuj się z administratorem.";
                        sqlConnection.Close();
                        return (-2);
                    }
                    else
                    {
                        // A NULL result makes Convert.ToInt32 throw InvalidCastException, which
                        // the inner catch turns into -1.
                        Int32 temp = Convert.ToInt32(dr[0]);
                        if (temp == 0)
                        {
                            desc = "Niepoprawnie skonfigurowany serwer bazy danych.\r\nSkontaktuj się z administratorem.";
                            sqlConnection.Close();
                            return (-2);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    desc = e.Message;
                    sqlConnection.Close();
                    return (-1);
                }
                finally
                {
                    // Runs on every exit from the inner try, including the early returns, so the
                    // second reader is closed even after the connection was closed.
                    dr.Close();
                }
                //---------------------------------------------------------------
            }
            catch (System.Exception e)
            {
                // Error codes: 0 success, -1 user not found or check query failed, -2 server lacks
                // the permission, -10 connect or setup failed. Each failure closes the connection.
                desc = e.Message;
                if (sqlConnection != null) sqlConnection.Close();
                return (-10);
            }

            return (0);
        }

        /// <summary>
        /// Runs spCXDB_enumDictEntries on the shared command and fills dt with its rows. wynik
        /// receives the procedure's return code on success and a negative code on failure, and desc
        /// is set only on failure.
        /// </summary>
        public void EnumDictEntries(ref string desc, 
                                    ref DataTable dt, 
                                    ref Int32 wynik, 
                                        Int32 AttribID, 
                                        string IfIsOnlyOne = "0", 
                                        Int32 Parent_id = 0,
                                        Int32 lang = 0,
                                        Int32 object_id = 0)
        {
            // Replaced before anything can fail, so callers always receive a table, which is empty
            // when the query fails.
            dt = new DataTable();
            // The adapter uses the shared command as its select command and reads the parameters
            // added below when Fill runs; Fill leaves the already open connection open.
            SqlDataAdapter dataAdapter = new SqlDataAdapter(myCommand);

            myCommand.CommandText = "spCXDB_enumDictEntries";
            myCommand.Parameters.Clear();
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            SqlParameter sqlParam;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = System.Data.ParameterDirection.ReturnValue;

            sqlParam = myCommand.Parameters.Add("@Attrib_ID", SqlDbType.Int, 4);
            sqlParam.Direction = System.Data.ParameterDirection.Input;
            sqlParam.Value = AttribID;

            // Any value other than "0" is sent as "1", e.g. "Y" and "2" both become "1".
            if(IfIsOnlyOne != "0")
            {
                sqlParam = myCommand.Parameters.Add("@IfIsOnlyOne", SqlDbType.Char, 1);
                sqlParam.Direction = System.Data.ParameterDirection.Input;
                sqlParam.Value = "1";
            }
            else
            {
                sqlParam = myCommand.Parameters.Add("@IfIsOnlyOne", SqlDbType.Char, 1);
                sqlParam.Direction = System.Data.ParameterDirection.Input;
                sqlParam.Value = "0";
            }
            
            sqlParam = myCommand.Parameters.Add("@Parent_id", SqlDbType.Int, 4);
            sqlParam.Direction = System.Data.ParameterDirection.Input;
            sqlParam.Value = Parent_id;

            sqlParam = myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4);
            sqlParam.Direction = System.Data.ParameterDirection.Input;
            sqlParam.Value = lang;

            sqlParam = myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4);
            sqlParam.Direction = System.Data.ParameterDirection.Input;
            sqlParam.Value = object_id;

            try
            {
                dataAdapter.Fill(dt);
                // Read after Fill because the return value is only available once the result rows
                // have been consumed.
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException sql_exc)
            {
                desc = sql_exc.Message;
                // A SQL error yields its server error number negated, e.g. 2812 gives -2812; any
                // other exception gives -100. desc holds the message in both cases.
                wynik = -sql_exc.Number;
            }
            catch (System.Exception e)
            {
                desc = e.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Runs spMJZ_enumDictEntries with four text filters and returns its rows in dt. Unlike
        /// EnumDictEntries, it reports failure only through desc, and dt is an empty table in that
        /// case.
        /// </summary>
        public void MjzEnumDictEntries(ref string desc,
                                        ref DataTable dt,
                                            string paleta,
                                            string zaklad_nazwa,
                                            string poklad,
                                            string ignorowane)
        {
            dt = new DataTable();
            SqlDataAdapter dataAdapter = new SqlDataAdapter(myCommand);

            myCommand.CommandText = "spMJZ_enumDictEntries";
            myCommand.Parameters.Clear();
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            SqlParameter sqlParam;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = System.Data.ParameterDirection.ReturnValue;

            // Each filter is declared VarChar(64), so a longer string is cut to 64 characters when
            // sent.
            sqlParam = myCommand.Parameters.Add("@paleta", SqlDbType.VarChar, 64);
            sqlParam.Direction = System.Data.ParameterDirection.Input;
            sqlParam.Value = paleta;

            sqlParam = myCommand.Parameters.Add("@zaklad_nazwa", SqlDbType.VarChar, 64);
            sqlParam.Direction = System.Data.ParameterDirection.Input;
            sqlParam.Value = zaklad_nazwa;

            sqlParam = myCommand.Parameters.Add("@poklad", SqlDbType.VarChar, 64);
            sqlParam.Direction = System.Data.ParameterDirection.Input;
            sqlParam.Value = poklad;

            sqlParam = myCommand.Parameters.Add("@ignoruj", SqlDbType.VarChar, 64);
            sqlParam.Direction = System.Data.ParameterDirection.Input;
            sqlParam.Value = ignorowane;

            try
            {
                dataAdapter.Fill(dt);
            }
            catch (SqlException sql_exc)
            {
                desc = sql_exc.Message;
            }
            catch (System.Exception e)
            {
                desc = e.Message;
            }
        }

        /// <summary>
        /// Runs spMJZ_updateDictEntries without reading any rows; success shows only as desc
        /// staying unchanged.
        /// </summary>
        public void MjzUpdateDictEntriess(ref string desc,
                                       string name,
                                       string ignoruj)
        {

            // Upper-cased before sending, e.g. "abc" becomes "ABC". It is declared VarChar(16)
            // below, so only the first 16 characters reach the server.
            ignoruj = ignoruj.ToUpper();

            SqlDataAdapter dataAdapter = new SqlDataAdapter(myCommand);

            myCommand.CommandText = "spMJZ_updateDictEntries";
            myCommand.Parameters.Clear();
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;

            SqlParameter sqlParam;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = System.Data.ParameterDirection.ReturnValue;

            sqlParam = myCommand.Parameters.Add("@name", SqlDbType.VarChar, 64);
            sqlParam.Direction = System.Data.ParameterDirection.Input;
            sqlParam.Value = name;
            
            sqlParam = myCommand.Parameters.Add("@ignoruj", SqlDbType.VarChar, 16);
            sqlParam.Direction = System.Data.ParameterDirection.Input;
            sqlParam.Value = ignoruj;

            try
            {
                // Executes the procedure directly on the shared command. The return-value
                // parameter is registered but not read afterwards, so only an exception counts as
                // failure.
                myCommand.ExecuteNonQuery();
            }
            catch (SqlException sql_exc)
            {
                desc = sql_exc.Message;
            }
            catch (System.Exception e)
            {
                desc = e.Message;
            }
        }

    }
}
