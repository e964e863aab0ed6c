/*
 * Calls SQL Server stored procedures, plus one inline query, for the partial KernelNET class. They
 * cover print-history records, PDF-version checks, project copying, dependency links, version
 * purge and rollback, licences, password reset and report datasets. Every method reuses the single
 * myCommand member: it clears the parameters, sets CommandText and CommandType, adds parameters,
 * then runs ExecuteNonQuery or fills through a SqlDataAdapter, so calls must not overlap on one
 * instance. Most methods call Reconnect first; most report fillers, GetPrintObjectInfo and
 * isInspectPrint don't. Failures either come back as the exception message in a ref desc argument
 * with a -100, -1 or false result, or propagate as exceptions.
 */
using System.Data.SqlClient;
using System.Windows.Forms;
using System;
using System.Data;
using System.Xml;
using System.Drawing.Printing;
using System.Linq;

using System.Linq.Expressions;
using NorriLix_Class = NorriLix.ArchiDMSNET_Class;

namespace NorriLix
{
    public partial class KernelNET
    {
        #region "Fields"


        #endregion

        #region "Methods"

        /// <summary>
        /// Looks up the localization XML for key and returns the xml column of the first row. It
        /// returns an empty string when the procedure gives no rows or the fill throws, and only
        /// the throw case writes desc. dt is replaced with a new table, so the caller receives
        /// every row the procedure returned.
        /// </summary>
        public string GetLocalization_XML(ref string desc, ref DataTable dt, String key)
        {
            Reconnect();
            dt = new DataTable();
            // Clearing first removes the previous call's parameters from the shared command;
            // otherwise they would be sent to this procedure as well.
            myCommand.Parameters.Clear();
            // The adapter holds myCommand itself, not a copy of its settings, so the CommandText,
            // type and parameters set on the following lines are the ones Fill uses.
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_getLocalization_XML";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;
            // A key longer than 50 characters is cut to the declared size before it is sent.
            myCommand.Parameters.Add("@key", SqlDbType.VarChar, 50).Value = key;
            try
            {
                da.Fill(dt);
                if (dt.Rows.Count > 0)
                {
                    // The column is read by name; a result without an xml column throws here and
                    // is caught below, giving an empty string with desc set.
                    return dt.Rows[0]["xml"].ToString();
                }
            }
            catch (Exception e1)
            {
                desc = e1.Message;
            }
            return "";
        }

        public int GetMaxHistoryPrintRec(int user_id, int Object_ID, string Revision, int Version)
        {
            Reconnect();

            // myCommand
            myCommand.CommandText = "spCXDB_GetMaxHistoryPrintRec";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_Id", SqlDbType.Int).Value = user_id;
            myCommand.Parameters.Add("@objectid", SqlDbType.Int).Value = Object_ID;
            // Revision is sent as VarChar(8), so a longer revision string is shortened to eight
            // characters.
            myCommand.Parameters.Add("@Revision", SqlDbType.VarChar, 8).Value = Revision;
            myCommand.Parameters.Add("@Version", SqlDbType.Int).Value = Version;

            SqlParameter param = myCommand.Parameters.Add("@Printid", SqlDbType.Int);
            param.Direction = ParameterDirection.Output;


            // When a transaction is pending on the connection, SqlClient rejects ExecuteNonQuery
            // unless the command is enlisted in it; with a null sqlTransaction the command runs
            // outside any transaction.
            myCommand.Transaction = sqlTransaction;
            myCommand.ExecuteNonQuery();

            // Output parameters are filled only once ExecuteNonQuery has finished, so this read
            // must follow the call.
            return (int)myCommand.Parameters["@Printid"].Value;

        }


        public int addHistoryPrintRec(int user_id, int Object_ID, string Revision, int Version)
        {
            Reconnect();

            // myCommand
            myCommand.CommandText = "spCXDB_addHistoryPrintRec";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_Id", SqlDbType.Int).Value = user_id;
            myCommand.Parameters.Add("@objectid", SqlDbType.Int).Value = Object_ID;
            myCommand.Parameters.Add("@Revision", SqlDbType.VarChar, 8).Value = Revision;
            myCommand.Parameters.Add("@Version", SqlDbType.Int).Value = Version;

            SqlParameter param = myCommand.Parameters.Add("@Printid", SqlDbType.Int);
            param.Direction = ParameterDirection.Output;


            myCommand.Transaction = sqlTransaction;
            myCommand.ExecuteNonQuery();

            return (int)myCommand.Parameters["@Printid"].Value;

        }

        /// <summary>
        /// Sends the delete comment for one print record of an object revision. No RETURN_VALUE is
        /// declared, so the procedure's return code is not seen here. The only failure signal is
        /// desc receiving the exception message, and desc is left untouched on success, so a caller
        /// testing desc must pass it in empty.
        /// </summary>
        public void UpdateHistoryPrintRec(ref string desc, int Object_ID, string Revision, int Printid, string DelComment)
        {
            Reconnect();

            myCommand.CommandText = "spCXDB_UpdateHistoryPrintRec";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("@objectid", SqlDbType.Int).Value = Object_ID;
            myCommand.Parameters.Add("@Revision", SqlDbType.VarChar, 8).Value = Revision;
            myCommand.Parameters.Add("@Printid", SqlDbType.Int).Value = Printid;
            // Comments over 1000 characters are cut to that size when sent.
            myCommand.Parameters.Add("@DelComment", SqlDbType.VarChar, 1000).Value = DelComment;

            myCommand.Transaction = sqlTransaction;

            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (Exception e1)
            {
                desc = e1.Message;
            }

        }

        /// <summary>
        /// Sprawdza czy wersja obiektu rewizji objectId, revision jest bazowana na pdf'e w poprzedniej
        /// wersji obiektu. Służy do zapisu wydruków.
        /// </summary>
        /// <param name="desc">Wynik operacji</param>
        /// <param name="object_id">Id obiektu</param>
        /// <param name="revision">Rewizja wersji</param>
        /// <returns>0 - nM - nie bazowana na pdf; 1- bazowana n pdf; 2- sp spodziewana na pdf; -100 - błąd</returns>
        public Int32 IsPdfVersion(ref string desc, int object_id, string revision = "")
        {

            Reconnect();

            Int32 wynik = 0;
            // myCommand
            myCommand.CommandText = "spCXDB_isPdfVersion";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;

            SqlParameter prm = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            prm.Direction = ParameterDirection.Input;
            prm.Value = object_id;

            // Both branches add the same VarChar(8) parameter and differ only in its value. A
            // parameter whose Value is C# null rather than DBNull.Value is sent as DEFAULT, so for
            // an empty revision the procedure's own default for @revision applies. A null revision
            // argument takes the else branch with the same effect.
            if (revision == "")
            {
                SqlParameter param = myCommand.Parameters.Add("@revision", SqlDbType.VarChar, 8);
                param.Direction = ParameterDirection.Input;
                param.Value = null;
            }
            else
            {
                SqlParameter param = myCommand.Parameters.Add("@revision", SqlDbType.VarChar, 8);
                param.Direction = ParameterDirection.Input;
                param.Value = revision;
            }

            try
            {
                myCommand.ExecuteNonQuery();
                // The result is the procedure's RETURN value, readable only after execution; any
                // exception turns it into -100 with the message in desc.
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception e1)
            {
                desc = e1.Message;
                wynik = -100;
            }
            return wynik;
        }

        /// <summary>
        /// Fills a fresh dt with the print history rows of object_id and returns true, or returns
        /// false with the exception message in desc. dt is replaced before the fill, so even on
        /// failure the caller's earlier table is gone.
        /// </summary>
        public bool EnumHistoryPrintRec(ref string desc, ref DataTable dt, int object_id)
        {
            Reconnect();
            dt = new System.Data.DataTable();

            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_EnumHistoryPrintRec";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;
            SqlParameter prm2 = myCommand.Parameters.Add("@objectid", SqlDbType.Int, 4);
            prm2.Direction = ParameterDirection.Input;
            prm2.Value = object_id;

            try
            {
                da.Fill(dt);
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return false;
            }
            catch (Exception e1)
            {
                desc = e1.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills ds with the procedure's first result set under the table name RaportDzialTP; if ds
        /// already holds a table of that name, the rows are added to it. There is no try block, so
        /// errors propagate, and ds must not be null.
        /// </summary>
        public void RaportDzialTP(ref DataSet ds)
        {
            Reconnect();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            da.TableMappings.Add("Table", "RaportDzialTP");

            myCommand.CommandText = "RaportDzialTP";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;

            da.Fill(ds);
        }

        /// <summary>
        /// Fills the DesignQuality table of ds for the date range and biuro filter, returning false
        /// with the message in desc on any error. It does not call Reconnect; Fill opens a closed
        /// connection itself and restores its state afterwards, so only a connection on myCommand
        /// is needed.
        /// </summary>
        public bool RaportDesignQuality(ref string desc, ref DataSet ds, string dateOd, string dateDo, string biuro)
        {
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            da.TableMappings.Add("Table", "DesignQuality");

            myCommand.CommandText = "[RaportDesignQuality]";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;

            // Dates travel as strings of up to 20 characters, so their format is whatever the
            // procedure parses; no DateTime conversion happens here.
            myCommand.Parameters.Add("@dateOd", SqlDbType.VarChar, 20).Value = dateOd;
            myCommand.Parameters.Add("@dateDo", SqlDbType.VarChar, 20).Value = dateDo;
            myCommand.Parameters.Add("@biuro", SqlDbType.VarChar, 255).Value = biuro;

            try
            {
                da.Fill(ds);
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same pattern as RaportDesignQuality for the ArchivesActivity table, filtered by dates
        /// and group_id, and also without Reconnect.
        /// </summary>
        public bool RaportArchivesActivity(ref string desc, ref DataSet ds, string dateOd, string dateDo, int group_id)
        {
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            da.TableMappings.Add("Table", "ArchivesActivity");

            myCommand.CommandText = "[RaportArchivesActivity]";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;

            myCommand.Parameters.Add("@dateOd", SqlDbType.VarChar, 20).Value = dateOd;
            myCommand.Parameters.Add("@dateDo", SqlDbType.VarChar, 20).Value = dateDo;
            myCommand.Parameters.Add("@group_id", SqlDbType.Int).Value = group_id;

            try
            {
                da.Fill(ds);
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Calls spCXDB_copyProjects with the source and destination object ids and PrjName, and
        /// puts the procedure's return code in wynik, or -100 with the message in desc when
        /// execution throws. The optional PrivsFromParent and ObjectSeqName default to 0 and an
        /// empty string and are always sent.
        /// </summary>
        public void CopyProjects(ref string desc, ref int wynik,
            int Source_Object_ID, int Dest_Object_ID, string PrjName, int PrivsFromParent = 0, String ObjectSeqName = "")
        {
            Reconnect();
            myCommand.CommandText = "spCXDB_copyProjects";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;

            SqlParameter param3 = myCommand.Parameters.Add("@Source_Object_ID", SqlDbType.Int, 4);
            param3.Direction = ParameterDirection.Input;
            param3.Value = Source_Object_ID;

            SqlParameter param4 = myCommand.Parameters.Add("@Dest_Object_ID", SqlDbType.Int, 4);
            param4.Direction = ParameterDirection.Input;
            param4.Value = Dest_Object_ID;

            // Project names longer than 64 characters are shortened to that size.
            SqlParameter param1 = myCommand.Parameters.Add("@PrjName", SqlDbType.VarChar, 64);
            param1.Direction = ParameterDirection.Input;
            param1.Value = PrjName;

            SqlParameter param2 = myCommand.Parameters.Add("@PrivsFromParent", SqlDbType.Int, 4);
            param2.Direction = ParameterDirection.Input;
            param2.Value = PrivsFromParent;

            SqlParameter param5 = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            param5.Direction = ParameterDirection.Input;
            // The session-wide language id from NorriLix_Class is sent as SmallInt. It must fit in
            // 16 bits.
            param5.Value = NorriLix_Class.language_id;

            SqlParameter param6 = myCommand.Parameters.Add("@ObjectSeqName", SqlDbType.VarChar, 255);
            param6.Direction = ParameterDirection.Input;
            param6.Value = ObjectSeqName;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception e1)
            {
                desc = e1.Message;
                wynik = -100;
            }
        }

        public bool IsDocDeleteInCasePos(ref string desc, int case_id)
        {
            // This Reconnect acts on this instance, while the query runs on NorriLix_Class.kernel,
            // whose overload reconnects that instance itself.
            Reconnect();
            int wynik = 0;
            string blad = string.Empty;
            // This calls the private overload on the shared NorriLix_Class.kernel instance, not on
            // this one, so that instance's connection and usrID are used.
            if (!NorriLix_Class.kernel.IsDocDeleteInCasePos(ref desc, ref wynik, case_id, ref blad))
            {
                desc = Global.GetMessage("Błąd: ") + wynik + " - " + blad;
                return false;
            }
            else
            {
                desc = blad;
            }
            return true;
        }

        private bool IsDocDeleteInCasePos(ref string desc, ref int wynik, int case_id, ref string Blad)
        {
            Reconnect();
            // myCommand
            myCommand.CommandText = "spCASE_IsDocDeleteInCasePos";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;

            SqlParameter param3 = myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4);
            param3.Direction = ParameterDirection.Input;
            param3.Value = case_id;

            SqlParameter prm = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            prm.Direction = ParameterDirection.Input;
            prm.Value = usrID;

            // InputOutput sends the incoming Blad and lets the procedure overwrite it; at most 255
            // characters travel either way.
            SqlParameter param5 = myCommand.Parameters.Add("@Blad", SqlDbType.VarChar, 255);
            param5.Direction = ParameterDirection.InputOutput;
            param5.Value = Blad;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
                // If the procedure leaves @Blad NULL, its value is DBNull and this cast throws
                // InvalidCastException, which the catch below turns into false with that message
                // in desc.
                Blad = (string)myCommand.Parameters["@Blad"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return false;
            }
            catch (Exception e1)
            {
                desc = e1.Message;
                return false;
            }
            // A non-empty @Blad gives false even though execution succeeded, and desc is then left
            // unchanged.
            if (Blad != "")
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Calls spcxdb_UpdateLicence with the name, count, key, subject and type, and stores the
        /// return code in wynik, or -100 on an exception. Every argument has a default, so a call
        /// with only desc and wynik sends empty strings, 0 and type 1.
        /// </summary>
        public void UpdateLicenses(ref string desc, ref int wynik, string nazwa_pod = "", int IloscLic = 0, string kluczLic = "", string podmiotLic = "", int licType = 1)
        {
            Reconnect();
            // myCommand
            myCommand.CommandText = "spcxdb_UpdateLicence";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;

            SqlParameter param4 = myCommand.Parameters.Add("@nazwa_pod", SqlDbType.VarChar, 50);
            param4.Direction = ParameterDirection.Input;
            param4.Value = nazwa_pod;

            SqlParameter param5 = myCommand.Parameters.Add("@number", SqlDbType.Int, 4);
            param5.Direction = ParameterDirection.Input;
            param5.Value = IloscLic;

            SqlParameter param6 = myCommand.Parameters.Add("@klucz", SqlDbType.Char, 10);
            param6.Direction = ParameterDirection.Input;
            param6.Value = kluczLic;

            SqlParameter param7 = myCommand.Parameters.Add("@podmiot", SqlDbType.Char, 10);
            param7.Direction = ParameterDirection.Input;
            param7.Value = podmiotLic;

            // licType goes to the parameter named @id.
            SqlParameter param8 = myCommand.Parameters.Add("@id", SqlDbType.Int, 4);
            param8.Direction = ParameterDirection.Input;
            param8.Value = licType;

            // kluczLic is sent twice, as Char(10) in @klucz and Char(512) here, so a key longer
            // than 10 characters arrives whole only in @klucz_NET.
            SqlParameter param9 = myCommand.Parameters.Add("@klucz_NET", SqlDbType.Char, 512);
            param9.Direction = ParameterDirection.Input;
            param9.Value = kluczLic;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception e1)
            {
                desc = e1.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Sends child_ID and Parent_id to spCXDB_createDependant, with the return code in wynik,
        /// or -100 and the message in desc on an exception.
        /// </summary>
        public void CreateDependent(ref string desc, ref int wynik,
            int child_ID, int Parent_id)
        {
            Reconnect();
            // myCommand
            myCommand.CommandText = "spCXDB_createDependant";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;

            SqlParameter param3 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param3.Direction = ParameterDirection.Input;
            // The user id comes from the shared NorriLix_Class.kernel, not from this instance's
            // usrID as in Docrollback, which matters when this runs on another KernelNET instance.
            param3.Value = NorriLix_Class.kernel.usrID;

            SqlParameter param4 = myCommand.Parameters.Add("@Child_ID", SqlDbType.Int, 4);
            param4.Direction = ParameterDirection.Input;
            param4.Value = child_ID;

            SqlParameter param5 = myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4);
            param5.Direction = ParameterDirection.Input;
            param5.Value = Parent_id;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception e1)
            {
                desc = e1.Message;
                wynik = -100;
            }

        }

        /// <summary>
        /// Mirror of CreateDependent against spCXDB_DelDependant, with the same user source and
        /// error convention.
        /// </summary>
        public void DeleteDependent(ref string desc, ref int wynik, int child_id, int parent_id)
        {
            Reconnect();
            // myCommand
            myCommand.CommandText = "spCXDB_DelDependant";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;

            SqlParameter param3 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param3.Direction = ParameterDirection.Input;
            param3.Value = NorriLix_Class.kernel.usrID;

            SqlParameter param4 = myCommand.Parameters.Add("@Child_ID", SqlDbType.Int, 4);
            param4.Direction = ParameterDirection.Input;
            param4.Value = child_id;

            SqlParameter param5 = myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4);
            param5.Direction = ParameterDirection.Input;
            param5.Value = parent_id;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception e1)
            {
                desc = e1.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Returns the return code of spCXDB_purgeOldVersions for the object, revision and version,
        /// or -100 with the message in desc when execution throws; the user id again comes from
        /// NorriLix_Class.kernel.
        /// </summary>
        public int PurgeOldVersions(ref string desc, int object_id, string revision, int version)
        {
            Reconnect();
            // myCommand
            myCommand.CommandText = "spCXDB_purgeOldVersions";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;

            SqlParameter param3 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param3.Direction = ParameterDirection.Input;
            param3.Value = NorriLix_Class.kernel.usrID;

            SqlParameter param4 = myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4);
            param4.Direction = ParameterDirection.Input;
            param4.Value = object_id;

            SqlParameter param5 = myCommand.Parameters.Add("@revision", SqlDbType.VarChar, 8);
            param5.Direction = ParameterDirection.Input;
            param5.Value = revision;

            SqlParameter param6 = myCommand.Parameters.Add("@version", SqlDbType.Int, 4);
            param6.Direction = ParameterDirection.Input;
            param6.Value = version;

            try
            {
                myCommand.ExecuteNonQuery();
                return (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }

            catch (SqlException ex)
            {
                desc = ex.Message;
                return -100;
            }
            catch (Exception e1)
            {
                desc = e1.Message;
                return -100;
            }
        }

        public int Docrollback(ref string desc, ref int new_blob_id, int object_id,
            string revision, int version, string comment)
        {
            Reconnect();
            // myCommand
            myCommand.CommandText = "spcxdb_docrollback";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;

            SqlParameter prm = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            prm.Direction = ParameterDirection.Input;
            prm.Value = usrID;

            SqlParameter param3 = myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4);
            param3.Direction = ParameterDirection.Input;
            param3.Value = object_id;

            SqlParameter param4 = myCommand.Parameters.Add("@revision", SqlDbType.VarChar, 8);
            param4.Direction = ParameterDirection.Input;
            param4.Value = revision;

            SqlParameter param5 = myCommand.Parameters.Add("@version", SqlDbType.Int, 4);
            param5.Direction = ParameterDirection.Input;
            param5.Value = version;

            SqlParameter param6 = myCommand.Parameters.Add("@comment", SqlDbType.VarChar, 255);
            param6.Direction = ParameterDirection.Input;
            param6.Value = comment;

            // @blob_id is input only; the id comes back through RETURN_VALUE instead.
            SqlParameter param7 = myCommand.Parameters.Add("@blob_id", SqlDbType.Int, 4);
            param7.Direction = ParameterDirection.Input;
            param7.Value = new_blob_id;

            try
            {
                myCommand.ExecuteNonQuery();
                new_blob_id = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return -100;
            }
            catch (Exception e1)
            {
                desc = e1.Message;
                return -100;
            }
            return 0;
        }

        /// <summary>
        /// Adds a GetPrintObjectInfo table to ds and fills it with the object's rows for the
        /// current usrID. Tables.Add throws DuplicateNameException if ds already has that table, so
        /// a DataSet serves one call; there is no Reconnect or try block.
        /// </summary>
        public void GetPrintObjectInfo(ref DataSet ds, int Doc_ID)
        {
            ds.Tables.Add("GetPrintObjectInfo");

            // Transaction is not assigned here, so the command keeps whatever transaction the last
            // method set on myCommand.
            myCommand.CommandText = "spCXDB_GetPrintObjectInfo";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int).Value = usrID;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int).Value = Doc_ID;

            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            da.Fill(ds.Tables["GetPrintObjectInfo"]);
        }

        /// <summary>
        /// Sprawda czy z tego objecta jest coś wydrukowane
        /// </summary>
        public bool isInspectPrint(int Object_ID, string Revision, int Version)
        {
            // No Reconnect runs first, and ExecuteNonQuery, unlike Fill, needs an open connection,
            // so the connection and sqlTransaction must already be usable.
            myCommand.CommandText = "spCXDB_isInspectPrint";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_Id", SqlDbType.Int).Value = usrID;
            myCommand.Parameters.Add("@objectid", SqlDbType.Int).Value = Object_ID;
            myCommand.Parameters.Add("@Revision", SqlDbType.VarChar, 8).Value = Revision;
            myCommand.Parameters.Add("@Version", SqlDbType.Int).Value = Version;

            myCommand.Transaction = sqlTransaction;
            myCommand.ExecuteNonQuery();

            // A return code of 0 gives false; any other code, negative ones included, gives true.
            // Errors propagate as exceptions.
            if ((int)myCommand.Parameters["RETURN_VALUE"].Value == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Calls spCXDB_resetUserPassword for login and returns the procedure's return code, or -1
        /// with the message in desc on an exception. desc is cleared first, so an empty desc after
        /// the call means no exception occurred.
        /// </summary>
        public int ResetUserPassword(ref string desc, string login, string NewPassword)
        {
            Reconnect();
            desc = "";
            // myCommand
            myCommand.CommandText = "[spCXDB_resetUserPassword]";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;
            // NVarChar keeps Unicode text; values longer than 128 characters are shortened to that
            // size.
            myCommand.Parameters.Add("@login", SqlDbType.NVarChar, 128).Value = login;
            myCommand.Parameters.Add("@NewPassword", SqlDbType.NVarChar, 128).Value = NewPassword;
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return -1;
            }
            catch (Exception e1)
            {
                desc = e1.Message;
                return -1;
            }
            return Convert.ToInt32(myCommand.Parameters["RETURN_VALUE"].Value);
        }

        /// <summary>
        /// Replaces dt with the rows spCXDB_EnumRaports returns for GuidRap; without Reconnect or a
        /// try block, errors propagate.
        /// </summary>
        public void EnumReports(ref DataTable dt, int GuidRap)
        {
            dt = new System.Data.DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_EnumRaports";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@GuidRap", SqlDbType.Int).Value = GuidRap;
            da.Fill(dt);
        }

        /// <summary>
        /// The two mappings name the procedure's first and second result sets RaportMapClasses and
        /// RaportMapDoc1 inside ds; any further result set keeps its default name, such as Table2.
        /// </summary>
        public void GetRaportMapDoc(ref DataSet ds, string classesXml, int showDoc)
        {
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            da.TableMappings.Add("Table", "RaportMapClasses");
            da.TableMappings.Add("Table1", "RaportMapDoc1");
            myCommand.CommandText = "RaportMapDoc_new";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;
            // classesXml is bound as the xml type, so the server rejects text that is not
            // well-formed XML.
            myCommand.Parameters.Add("@classesXml", SqlDbType.Xml).Value = classesXml;
            myCommand.Parameters.Add("@showDoc", SqlDbType.Int).Value = showDoc;
            da.Fill(ds);
        }

        /// <summary>
        /// Fills the single result set of RaportDocReservation into ds as RaportDocReservation1.
        /// </summary>
        public void GetRaportDocReservation(ref DataSet ds)
        {
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            da.TableMappings.Add("Table", "RaportDocReservation1");
            myCommand.CommandText = "RaportDocReservation";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;
            da.Fill(ds);
        }

        /// <summary>
        /// Runs RaportDocForNotify for the object and date range and maps its three result sets to
        /// RaportForNotify, RaportForNotify1 and RaportForNotify2.
        /// </summary>
        public void GetRaportForNotify(ref DataSet ds, int object_id, string strDate1, string strDate2, int select)
        {
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            da.TableMappings.Add("Table", "RaportForNotify");
            da.TableMappings.Add("Table1", "RaportForNotify1");
            da.TableMappings.Add("Table2", "RaportForNotify2");
            myCommand.CommandText = "RaportDocForNotify";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;
            // These VarChar parameters have no size, so SqlClient infers it from each value, and
            // the int arguments object_id and select are sent as their decimal text, e.g. 42 as
            // "42".
            myCommand.Parameters.Add("@object_idd", SqlDbType.VarChar).Value = object_id;
            myCommand.Parameters.Add("@dateOd", SqlDbType.VarChar).Value = strDate1;
            myCommand.Parameters.Add("@dateDo", SqlDbType.VarChar).Value = strDate2;
            myCommand.Parameters.Add("@select", SqlDbType.VarChar).Value = select;

            da.Fill(ds);

        }

        /// <summary>
        /// Runs RaportListDoc with object_id and select, both sent as text, and maps its three
        /// result sets to RaportHistDoc, RaportHistDoc1 and RaportHistDoc2.
        /// </summary>
        public void GetRaportHistDoc(ref DataSet ds, string strUser, int object_id, int select)
        {
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            da.TableMappings.Add("Table", "RaportHistDoc");
            da.TableMappings.Add("Table1", "RaportHistDoc1");
            da.TableMappings.Add("Table2", "RaportHistDoc2");
            myCommand.CommandText = "RaportListDoc";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@object_idd", SqlDbType.VarChar).Value = object_id;
            myCommand.Parameters.Add("@select", SqlDbType.VarChar).Value = select;

            da.Fill(ds);

        }

        /// <summary>
        /// Lists rows of CXDBClasses whose parent_id equals parentNode, sorted by name, into the
        /// GetCategory table of ds.
        /// </summary>
        public void GetCategory(ref DataSet ds, string strUser, int parentNode)
        {
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            da.TableMappings.Add("Table", "GetCategory");
            // This inline query needs CommandType set to Text below, because the previous method
            // may have left StoredProcedure on the shared command.
            myCommand.CommandText = "select class_id, parent_id, name from CXDBClasses where parent_id = @parent_id order by name";
            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction =ParameterDirection.ReturnValue;
            // parentNode is sent as its decimal string, e.g. 5 as "5", and the server compares it
            // with parent_id after its own type conversion.
            myCommand.Parameters.Add("@parent_id", SqlDbType.VarChar, 20).Value = parentNode.ToString();

            da.Fill(ds);

        }


        #endregion

    }
}
