/*
 * Adds data-access methods to KernelNET that all run through one shared command object, myCommand,
 * on the class's sqlConnection. Each method first clears the command's parameters and then sets
 * the command text, type and new parameters, so two calls must not overlap on one instance: a
 * second call would overwrite the setup of the first. Report methods wrap the command in a
 * SqlDataAdapter and fill a caller's DataSet, renaming result sets through table mappings. The
 * logging methods run it with ExecuteNonQuery and put any exception's message in the desc argument
 * instead of throwing.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Data;

namespace NorriLix
{
    public partial class KernelNET
    {
        /// <summary>
        /// Fills ds from the RaportDeletedObjects procedure. The adapter is built before
        /// CommandText is set; this still works because it uses myCommand itself as its select
        /// command, so settings made afterwards apply when Fill runs.
        /// </summary>
        public void GetDeletedObjects(ref System.Data.DataSet ds, int objectType, string strUser, string strDate1, string strDate2)
        {
            // Without this, parameters from the previous call on the shared command would still be
            // attached and sent to this procedure.
            myCommand.Parameters.Clear();
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCommand);
            // "Table" and "Table1" are the adapter's default names for the first and second result
            // sets; these mappings rename them to DeletedObjects1 and DeletedObjects2.
            da.TableMappings.Add("Table", "DeletedObjects1");
            da.TableMappings.Add("Table1", "DeletedObjects2");

            myCommand.CommandText = "RaportDeletedObjects";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Type", SqlDbType.Int).Value = objectType;
            myCommand.Parameters.Add("@del_user_name", SqlDbType.VarChar).Value = strUser;
            // The dates travel as strings, so reading their format is left to the procedure.
            myCommand.Parameters.Add("@del_dateOd", SqlDbType.VarChar).Value = strDate1;
            myCommand.Parameters.Add("@del_dateDo", SqlDbType.VarChar).Value = strDate2;

            // Fill opens the connection if it is closed and closes it again afterwards, so this
            // works whether or not the connection is already open.
            da.Fill(ds);
        }

        /// <summary>
        /// Loads the single result set of spCXDB_getOutOfDateOpinions, which takes no arguments,
        /// into table OutOfDateOpinions.
        /// </summary>
        public void GetOutOfDateOpinions (ref System.Data.DataSet ds)
        {
            myCommand.Parameters.Clear();
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCommand);
            da.TableMappings.Add("Table", "OutOfDateOpinions");
            myCommand.CommandText = "[spCXDB_getOutOfDateOpinions]";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            da.Fill(ds);
        }

        public void GetCorrectLogged (ref System.Data.DataSet ds, string strDate1, string strDate2, string strUser)
        {
            myCommand.Parameters.Clear();
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCommand);
            da.TableMappings.Add("Table", "RaportCorrectLog");
            da.TableMappings.Add("Table1", "Users");

            myCommand.CommandText = "RaportCorrectLog";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@dateOd", SqlDbType.VarChar).Value = strDate1;
            myCommand.Parameters.Add("@dateDo", SqlDbType.VarChar).Value = strDate2;
            myCommand.Parameters.Add("@strUser", SqlDbType.VarChar).Value = strUser;
            myCommand.Parameters.Add("@version", SqlDbType.VarChar, 10).Value = "4";
            da.Fill(ds);
        }

        /// <summary>
        /// Takes the same arguments as GetCorrectLogged but runs RaportInCorrectLog, and it uses
        /// the same table names. Filling one DataSet with both methods therefore adds both results
        /// to the same tables.
        /// </summary>
        public void GetUnCorrectLogged(ref System.Data.DataSet ds, string strDate1, string strDate2, string strUser)
        {
            myCommand.Parameters.Clear();
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCommand);
            da.TableMappings.Add("Table", "RaportCorrectLog");
            da.TableMappings.Add("Table1", "Users");

            myCommand.CommandText = "RaportInCorrectLog";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@dateOd", SqlDbType.VarChar).Value = strDate1;
            myCommand.Parameters.Add("@dateDo", SqlDbType.VarChar).Value = strDate2;
            myCommand.Parameters.Add("@strUser", SqlDbType.VarChar).Value = strUser;
            myCommand.Parameters.Add("@version", SqlDbType.VarChar, 10).Value = "4";
            da.Fill(ds);
        }

        /// <summary>
        /// Same shape as GetCorrectLogged, but it reads RaportCorrectOpenDoc into tables
        /// RaportCorrectOpenDoc and Users.
        /// </summary>
        public void GetCorrectOpenDoc(ref System.Data.DataSet ds, string strDate1, string strDate2, string strUser)
        {
            myCommand.Parameters.Clear();
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCommand);
            da.TableMappings.Add("Table", "RaportCorrectOpenDoc");
            da.TableMappings.Add("Table1", "Users");

            myCommand.CommandText = "RaportCorrectOpenDoc";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@dateOd", SqlDbType.VarChar).Value = strDate1;
            myCommand.Parameters.Add("@dateDo", SqlDbType.VarChar).Value = strDate2;
            myCommand.Parameters.Add("@strUser", SqlDbType.VarChar).Value = strUser;
            myCommand.Parameters.Add("@version", SqlDbType.VarChar, 10).Value = "4";
            da.Fill(ds);
        }

        /// <summary>
        /// Runs RaportGroup for the date range. Its two result sets go to CorrrectLoggedForGroup1
        /// and CorrrectLoggedForGroup2, and callers must use these names exactly as spelled.
        /// </summary>
        public void GetCorrectLoggedForGroup(ref System.Data.DataSet ds, string strDate1, string strDate2, string strUser)
        {
            myCommand.Parameters.Clear();
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCommand);
            da.TableMappings.Add("Table", "CorrrectLoggedForGroup1");
            da.TableMappings.Add("Table1", "CorrrectLoggedForGroup2");

            myCommand.CommandText = "RaportGroup";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@dateOd", SqlDbType.VarChar).Value = strDate1;
            myCommand.Parameters.Add("@dateDo", SqlDbType.VarChar).Value = strDate2;
            myCommand.Parameters.Add("@version", SqlDbType.VarChar, 10).Value = "4";
            da.Fill(ds);
        }

        /// <summary>
        /// Reads the rodzaj_id and nazwa columns of CXDBPowRodzaj, sent as plain SQL text, into
        /// table RodzajPowiadomienia of dsr.
        /// </summary>
        public void GetRodzajPowiadomienia(ref System.Data.DataSet dsr)
        {
            myCommand.Parameters.Clear();
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCommand);
            da.TableMappings.Add("Table", "RodzajPowiadomienia");

            myCommand.CommandText = "select rodzaj_id, nazwa from CXDBPowRodzaj";
            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue; ;
            da.Fill(dsr);
        }

        /// <summary>
        /// Returns the oddzial value from the first row of CXDB_licenses, or an empty string when
        /// there are no rows. DISTINCT can still give several rows, and only the first is read. A
        /// database NULL arrives as DBNull, which passes the null check and whose ToString is
        /// empty, so it also gives "".
        /// </summary>
        public string GetOddzial()
        {
            DataTable dt = new DataTable();
            myCommand.Parameters.Clear();
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCommand);
            myCommand.CommandText = "select distinct oddzial from CXDB_licenses ";
            myCommand.CommandType = CommandType.Text;
            da.Fill(dt);
            if (dt.Rows.Count > 0 && dt.Rows[0]["oddzial"] != null)
            {
                return dt.Rows[0]["oddzial"].ToString();
            }else
            return "";
        }

        /// <summary>
        /// Writes one login record through spLOG_UpdateLoggingInfo. Unlike the report methods, this
        /// needs a connection that is already open, because ExecuteNonQuery does not open one. Any
        /// failure, a closed connection included, is caught and its message stored in desc; on
        /// success desc keeps what the caller passed.
        /// </summary>
        public void UpdateLoggingInfo(ref string desc, string SqlUserName, string WinUserName, int NtTrust, string LoggedIP, string LoggedHostName,int UserID)
        {
            myCommand.Parameters.Clear();
            myCommand.CommandText = "spLOG_UpdateLoggingInfo";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@SqlUserName", SqlDbType.VarChar, 255).Value = SqlUserName;
            myCommand.Parameters.Add("@WinUserName", SqlDbType.VarChar, 255).Value = WinUserName;
            // NtTrust is an int but is sent as SmallInt, so a value outside -32768..32767 fails
            // when the command runs, and the message lands in desc.
            myCommand.Parameters.Add("@NtTrust", SqlDbType.SmallInt, 2).Value = NtTrust;
            myCommand.Parameters.Add("@LoggedIP", SqlDbType.VarChar, 255).Value = LoggedIP;
            myCommand.Parameters.Add("@LoggedHostName", SqlDbType.VarChar, 255).Value = LoggedHostName;
            myCommand.Parameters.Add("@UserID", SqlDbType.Int, 4).Value = UserID;
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                desc = ex.Message;
            }
        }

        /// <summary>
        /// Records through spLOG_UpdateLoggingOpen that user UserID opened blob BlobID. It has the
        /// same open-connection need and the same error-to-desc handling as UpdateLoggingInfo.
        /// </summary>
        public void UpdateLoggingOpen(ref string desc, int UserID, int BlobID)
        {
            myCommand.Parameters.Clear();
            myCommand.CommandText = "spLOG_UpdateLoggingOpen";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@UserID", SqlDbType.Int, 4).Value = UserID;
            myCommand.Parameters.Add("@BlobID", SqlDbType.Int, 4).Value = BlobID;
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                desc = ex.Message;
            }
        }

        private void sqlConnection_StateChange(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Probes the connection by running a query on CXDB_licenses, and reopens the connection
        /// only if that query throws and the state is Closed. ExecuteNonQuery is used just to see
        /// whether the command runs; no rows are read.
        /// </summary>
        private void Reconnect()
        {
            bool zcz = false;
            try
            {
                myCommand.Parameters.Clear();
                myCommand.CommandText = "select * from CXDB_licenses";
                myCommand.CommandType = CommandType.Text;
                myCommand.ExecuteNonQuery();
            }
            catch 
            {
                // Any exception here counts as a lost connection, whatever its cause.
                zcz = true;
            }
            if (zcz)
            {
                // Open is tried only from Closed, and an exception from Open itself is not caught,
                // so it reaches the caller.
                if (sqlConnection.State == ConnectionState.Closed) sqlConnection.Open();
            }
        }
        /// <summary>
        /// Looks up a document by path for the current user, taken from the class field usrID, and
        /// returns the procedure's return code. dt is replaced by a new table that holds the result
        /// rows, so a table passed in is never filled. On failure desc gets the message and 0 is
        /// returned, so a 0 alone cannot tell an error from a procedure result of 0.
        /// </summary>
        public int FinddocbyPath(ref string desc, ref System.Data.DataTable dt, string Path)
        {
            dt = new DataTable();
            myCommand.Parameters.Clear();
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(myCommand);
            myCommand.CommandText = "[spCXDB_findDocByPath]";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4).Value = usrID;
            // The parameter size is fixed at 255, so a longer path is cut to 255 characters when
            // it is sent.
            myCommand.Parameters.Add("@Path", SqlDbType.VarChar, 255).Value = Path;
            try
            {
                da.Fill(dt);
            }

            catch (Exception ex)
            {
                desc = ex.Message;
                return 0;
            }
            // The return value is only available after Fill has read all results, which is why it
            // is read here and not earlier.
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;;
        }

        /// <summary>
        /// Reports the connection's state and treats a missing connection as Closed, so callers
        /// need no null check.
        /// </summary>
        public ConnectionState connectionState
        {
            get
            {
                if (sqlConnection != null)
                {
                    return sqlConnection.State;
                }
                return ConnectionState.Closed;
            }
        }
    }
}
