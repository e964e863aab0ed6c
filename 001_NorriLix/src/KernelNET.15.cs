/*
 * Calls SQL Server stored procedures that create revisions and document copies, check projects out
 * and back, save and list dependents, and query case phases. Every method that talks to the
 * database calls Reconnect and then reprograms the shared myCommand: it sets the procedure name,
 * clears the previous call's parameters and binds new ones. Two calls on one instance therefore
 * cannot run at once without overwriting each other's parameters. Results come back as the
 * procedure's RETURN_VALUE, as rows filled into a fresh DataTable through a SqlDataAdapter on that
 * same command, or both. Exceptions are caught and reported through the ref desc string plus a
 * sentinel code, usually -100, instead of being rethrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Net.Sockets;

namespace NorriLix
{
    public partial class KernelNET
    {
        /// <summary>
        /// Runs spcxdb_createrevision for object_id with the given revision label and description
        /// and stores the procedure's return code in wynik. desc is written only when an exception
        /// occurs, and wynik is then -100. The optional FileSize, DocExt, Blob_Id and ClearAttribs
        /// default to zero or an empty string and are sent as those values when the caller leaves
        /// them out.
        /// </summary>
        public void CreateRevision(
                ref string desc, ref Int32 wynik, Int32 object_id, String revision, String Description,
                Int32 FileSize = 0, string DocExt = "", Int32 Blob_Id = 0, Int32 ClearAttribs = 0)
        {
            // Reconnect runs before the command is touched so that myCommand has a usable
            // connection; every database method below opens the same way.
            Reconnect();

            //Create and execute SP
            myCommand.CommandText = "spcxdb_createrevision";
            // Clearing is required because myCommand is shared: without it the previous call's
            // parameters would still be attached, and this procedure would receive foreign or
            // duplicate arguments.
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // The return-value parameter must be added for RETURN_VALUE to be readable after
            // execution. Its name is only a client-side key for the lookup and is not sent to the
            // procedure.
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            // Each parameter gets an explicit SqlDbType and size, so the wire types are fixed here
            // rather than inferred from the .NET values.
            param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            // usrID is the user id stored on this instance, not a caller argument, so every call
            // made through one instance carries the same user.
            param.Value = (object)usrID;


            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)object_id;

            // The size 8 bounds the VarChar parameter; ADO.NET truncates a longer input string to
            // that size before sending it, and the 255 on the description works the same way.
            param = myCommand.Parameters.Add("@Revision", SqlDbType.VarChar, 8);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)revision;

            param = myCommand.Parameters.Add("@Description", SqlDbType.VarChar, 255);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)Description;

            param = myCommand.Parameters.Add("@FileSize", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)FileSize;

            param = myCommand.Parameters.Add("@DocExt", SqlDbType.VarChar, 64);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)DocExt;

            param = myCommand.Parameters.Add("@DiffOpHist", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            // @DiffOpHist is always sent as 0; callers of this method cannot set it.
            param.Value = (object)0;

            param = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            // The language comes from the static ArchiDMSNET_Class.language_id, so it reflects
            // whatever that value holds at the moment of the call.
            param.Value = (object)(ArchiDMSNET_Class.language_id);

            param = myCommand.Parameters.Add("@Blob_Id", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)(Blob_Id);
            param = myCommand.Parameters.Add("@ClearAttribs", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)(ClearAttribs);

            try
            {
                myCommand.ExecuteNonQuery();
                // Read only after ExecuteNonQuery completes. SQL Server always gives a procedure
                // call an integer status, so the cast to Int32 matches what the return parameter
                // holds.
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                // -100 marks a client-side exception rather than a procedure result, and desc then
                // carries the exception message.
                wynik = -100;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Calls spCXDB_createRevisionAfter for object_id and returns its RETURN_VALUE as the
        /// method result instead of through a ref argument.
        /// </summary>
        public int CreateRevisionAfter(
                            ref string desc, Int32 object_id
                                        )
        {
            Reconnect();

            //Create and execute SP
            myCommand.CommandText = "spCXDB_createRevisionAfter";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)usrID;

            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)object_id;

            param = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)(ArchiDMSNET_Class.language_id);

            try
            {
                myCommand.ExecuteNonQuery();
                return (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                // A SqlException with Number 2812 is treated as success: the method returns 0 and
                // leaves desc untouched, so the caller sees the same result as a procedure that
                // returned 0. Any other SQL error number gives -100 with the message in desc.
                if (ex.Number == 2812)
                {
                    return 0;
                }
                else
                {
                    desc = ex.Message;
                    return -100;
                }
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                return -100;
            }
        }

        /// <summary>
        /// Runs spcxdb_incseqnumber for the sequence called name and hands back whatever rows it
        /// selects in dt. A true result only means no exception was thrown; the procedure's return
        /// code is never read.
        /// </summary>
        public bool IncSeqNumber(ref string desc, ref DataTable dt, String name)
        {
            Reconnect();

            // dt is replaced before anything else, so the caller's previous table is dropped even
            // when the call later fails, leaving dt empty or partly filled.
            dt = new DataTable();
            // The adapter wraps this same myCommand object, so the procedure name and parameters
            // assigned on the following lines are what Fill executes, even though they are set
            // after the adapter is built.
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            //Create and execute SP
            myCommand.CommandText = "spcxdb_incseqnumber";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            // Names longer than 32 characters are truncated to the parameter size.
            param = myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)name;

            try
            {
                // Fill opens the connection if it is closed and closes it again afterwards; it
                // runs the procedure and loads the first result set into dt.
                da.Fill(dt);
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return false;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                return false;
            }

            return true;
        }

        public void CreateDocCopy(ref string desc, ref Int32 wynik, Int32 SelectedDocID, Int32 SelectedProjID,
                                        String NewName, Int32 RevCtrld, String Revision, String Description,
                                        String title, Int32 Blob_Id, Int32 TypDoc, Int16 new_History
                                        )
        {
            Reconnect();

            //Create and execute SP
            myCommand.CommandText = "spcxdb_createdoccopy";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)usrID;

            param = myCommand.Parameters.Add("@Document_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)SelectedDocID;

            param = myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)SelectedProjID;

            param = myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 64);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)NewName;

            param = myCommand.Parameters.Add("@CurrentPath", SqlDbType.VarChar, 255);
            param.Direction = ParameterDirection.Input;
            // @CurrentPath is always sent as an empty string; callers have no way to supply a
            // path.
            param.Value = (object)"";

            // RevCtrld is bound to the parameter spelled @RevCtld, and that spelling has to match
            // the procedure's parameter name exactly for the call to bind.
            param = myCommand.Parameters.Add("@RevCtld", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)RevCtrld;

            param = myCommand.Parameters.Add("@Revision", SqlDbType.VarChar, 8);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)Revision;

            param = myCommand.Parameters.Add("@Description", SqlDbType.VarChar, 255);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)Description;

            param = myCommand.Parameters.Add("@title", SqlDbType.VarChar, 255);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)title;

            param = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)(ArchiDMSNET_Class.language_id);

            param = myCommand.Parameters.Add("@Blob_Id", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)Blob_Id;
            param = myCommand.Parameters.Add("@TypDoc", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)TypDoc;
            param = myCommand.Parameters.Add("@new_History", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            // new_History is an Int16 bound to an Int parameter, so every Int16 value widens
            // without loss.
            param.Value = (object)new_History;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Wraps IsLinkSprOpen and folds its three outputs into desc and a bool; the Phase_ID it
        /// reports is discarded. On success desc receives the text that IsLinkSprOpen returned in
        /// wynik.
        /// </summary>
        public bool IsLinkSprawaOpen(ref string desc, Int32 object_id)
        {
            Int32 Phase_ID = 0;
            String wynik = "";
            String Blad = "";
            if (!IsLinkSprOpen(ref Blad, ref Phase_ID, ref wynik, object_id))
            {
                // When IsLinkSprOpen fails without its own error text, desc becomes the
                // Global.GetMessage label followed by wynik. For example, an empty Blad with wynik
                // "closed" gives that label plus "closed". A non-empty Blad is passed through
                // unchanged.
                if (Blad == "")
                {
                    desc = Global.GetMessage("B³¹d:") + wynik;
                }
                else
                {
                    desc = Blad;
                }
                return false;
            }
            desc = wynik;
            return true;
        }

        /// <summary>
        /// Returns the first column of the first row that spCXDB_getMaxdoclength selects, converted
        /// to int, or -1 when no row comes back.
        /// </summary>
        public int GetMaxDocLength(ref string desc)
        {
            Reconnect();


            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            //Create and execute SP
            myCommand.CommandText = "spCXDB_getMaxdoclength";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            try
            {
                da.Fill(dt);
            }
            catch (SqlException ex)
            {
                // Unlike the other methods, an exception here does not return at once: desc is set
                // and execution falls through to the row check below.
                desc = ex.Message;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
            }

            // An empty table covers both a procedure that selected nothing and a Fill that failed,
            // so -1 alone does not say which; only whether desc was written does.
            if (dt.Rows.Count == 0)
                return -1;

            // This line sits outside the try, so a DBNull in that cell makes Convert.ToInt32 throw
            // InvalidCastException straight to the caller.
            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// Fills dt with the rows that spCXDB_enumDependant returns for object_id and the current
        /// user. depType defaults to 0 and is passed through unchanged, and any exception gives
        /// false with desc set.
        /// </summary>
        public bool EnumDependent(ref string desc, ref DataTable dt, Int32 object_id, int depType = 0)
        {
            Reconnect();

            dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            //Create and execute SP
            myCommand.CommandText = "spCXDB_enumDependant";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)usrID;

            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)object_id;

            param = myCommand.Parameters.Add("@depType", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)depType;

            try
            {
                da.Fill(dt);
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return false;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs spCXDB_IsToExport with no arguments and no return-value parameter. The cleared
        /// collection is what makes the call argument-free, and the rows it selects land in dt.
        /// </summary>
        public bool EnumDoc2Export(ref string desc, ref DataTable dt)
        {
            Reconnect();

            dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            //Create and execute SP
            myCommand.CommandText = "spCXDB_IsToExport";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            try
            {
                da.Fill(dt);
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return false;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike most methods here, the language comes from the language_id argument, which
        /// defaults to 0, and not from ArchiDMSNET_Class.language_id.
        /// </summary>
        public bool GetDocSzablon(ref string desc, ref DataTable dt, Int32 object_id, int language_id = 0)
        {
            Reconnect();

            dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            //Create and execute SP
            myCommand.CommandText = "spcxdb_enumdocszablon";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            // Both ids are bound as VarChar(32), so the integers are converted to their text form
            // and the procedure receives strings.
            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.VarChar, 32);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)(object_id);
            param = myCommand.Parameters.Add("@Language_id", SqlDbType.VarChar, 32);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)(language_id);

            try
            {
                da.Fill(dt);
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return false;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                return false;
            }

            return true;
        }

        public Int32 CheckOutProj_New(ref string desc, ref DataTable dt, Int32 object_id, String CurPath, Int32 DocSysName)
        {
            Reconnect();

            Int32 wynik = 0;
            dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            //Create and execute SP
            myCommand.CommandText = "spCXDB_checkoutProj_new";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)(usrID);


            param = myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)object_id;

            param = myCommand.Parameters.Add("@CurPath", SqlDbType.VarChar, 255);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)CurPath;

            // DocSysName is an Int32 bound to a VarChar(255) parameter, so it reaches the
            // procedure as digits in text form.
            param = myCommand.Parameters.Add("@Sysname", SqlDbType.VarChar, 255);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)DocSysName;

            param = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)(ArchiDMSNET_Class.language_id);

            try
            {
                da.Fill(dt);
                // The return value is read after Fill because SQL Server delivers it only once the
                // result rows are consumed; Fill reads and closes the result before returning, so
                // the value is present here.
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return -100;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                return -100;
            }

            return wynik;
        }

        /// <summary>
        /// Same pattern as CheckOutProj_New, but for spCXDB_UndocheckoutProj_new: user, parent and
        /// language only, without a path or system name, with the same return code or -100
        /// convention.
        /// </summary>
        public Int32 UndoCheckOutProj(ref string desc, ref DataTable dt, Int32 object_id)
        {
            Reconnect();

            Int32 wynik = 0;
            dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            //Create and execute SP
            myCommand.CommandText = "spCXDB_UndocheckoutProj_new";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            param = myCommand.Parameters.Add("@User_Id", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)usrID;


            param = myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)object_id;

            param = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)(ArchiDMSNET_Class.language_id);

            try
            {
                da.Fill(dt);
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return -100;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                return -100;
            }

            return wynik;
        }

        /// <summary>
        /// Returns true only when spcxdb_IsImported returns exactly 1. Any other code, such as 0 or
        /// 2, and any exception give false, so only a written desc separates an error from a plain
        /// no.
        /// </summary>
        public bool IsImported(ref string desc, Int32 doc_id)
        {
            Reconnect();

            //Create and execute SP
            myCommand.CommandText = "spcxdb_IsImported";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            param = myCommand.Parameters.Add("@Doc_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)(doc_id);

            param = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)(ArchiDMSNET_Class.language_id);

            try
            {
                myCommand.ExecuteNonQuery();
                return ((Int32)myCommand.Parameters["RETURN_VALUE"].Value == 1 ? true : false);
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return false;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                return false;
            }
        }

        public int SaveDependent(ref string desc, ref DataTable dt, Int32 object_id, Int32 IsLastRev)
        {
            Reconnect();

            Int32 wynik = 0;
            dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            //Create and execute SP
            myCommand.CommandText = "spCXDB_SaveDependant";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            param = myCommand.Parameters.Add("@User_Id", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)usrID;


            param = myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)object_id;

            param = myCommand.Parameters.Add("@IsLastRev", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)IsLastRev;

            param = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)(ArchiDMSNET_Class.language_id);

            try
            {
                da.Fill(dt);
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return -100;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                return -100;
            }

            return wynik;
        }

        /// <summary>
        /// Calls spCASE_IsDocCreateInCasePos for case_id and reports through three channels: the
        /// return code goes both into wynik and out as the method result, and the procedure's
        /// message comes back in Blad. An exception returns -1 rather than -100.
        /// </summary>
        public int IsDocCreateInCasePos(ref string desc, ref Int32 wynik, Int32 case_id, ref string Blad)
        {
            Reconnect();
            //Create and execute SP
            myCommand.CommandText = "spCASE_IsDocCreateInCasePos";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            param = myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)case_id;

            param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)usrID;

            param = myCommand.Parameters.Add("@Blad", SqlDbType.VarChar, 255);
            // InputOutput sends the caller's current Blad in and lets the procedure overwrite it;
            // the VarChar(255) size also caps the text read back.
            param.Direction = ParameterDirection.InputOutput;
            param.Value = (object)Blad;

            try
            {
                myCommand.ExecuteNonQuery();

                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
                // If the procedure leaves @Blad NULL, the value is DBNull and this cast throws.
                // The general catch then returns -1, while wynik already holds the return code
                // from the line above and Blad keeps its old value.
                Blad = (string)myCommand.Parameters["@Blad"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return -1;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                return -1;
            }

            return wynik;
        }

        public int SaveSubProjects(ref string desc, ref DataTable dt, Int32 object_id, Int32 isAppRev)
        {
            Reconnect();

            Int32 wynik = 0;
            dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            //Create and execute SP
            myCommand.CommandText = "spCXDB_SaveSubProjects";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            param = myCommand.Parameters.Add("@User_Id", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)usrID;


            param = myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)object_id;

            param = myCommand.Parameters.Add("@IsLastRev", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)isAppRev;

            param = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)(ArchiDMSNET_Class.language_id);

            try
            {
                da.Fill(dt);
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return -100;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                return -100;
            }

            return wynik;
        }

        /// <summary>
        /// Runs spcxdb_canceldocument with only the object id and the global language; no user id
        /// is sent. The code goes to wynik, or -100 with desc on an exception.
        /// </summary>
        public void CancelDocument(ref string desc, ref Int32 wynik, Int32 object_id)
        {
            Reconnect();

            //Create and execute SP
            myCommand.CommandText = "spcxdb_canceldocument";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)object_id;
            param = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)(ArchiDMSNET_Class.language_id);

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Sends xmlbody for id to spCXDB_insertXmlInstructions_new; class_id is sent as -1 when
        /// the caller omits it.
        /// </summary>
        public void InsertXmlInstructions(ref string desc, ref Int32 wynik, Int32 id, String xmlbody, Int32 class_id = -1)
        {
            Reconnect();

            //Create and execute SP
            myCommand.CommandText = "spCXDB_insertXmlInstructions_new";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            param = myCommand.Parameters.Add("@ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)id;
            // The parameter size is taken from xmlbody.Length, so the whole text goes through
            // without truncation. This line runs before the try, so xmlbody must not be null: a
            // null throws NullReferenceException straight to the caller instead of setting desc.
            param = myCommand.Parameters.Add("@xmlbody", SqlDbType.VarChar, xmlbody.Length);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)xmlbody;
            param = myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)class_id;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Queries spCASE_IsAppPhaseInCase with object_id, Phase_id and AppSession_ID, returning
        /// its code and any rows in dt. No user or language argument is sent, and an exception
        /// gives -100 with desc.
        /// </summary>
        public int IsAppCaseInPhase(ref string desc, ref DataTable dt, Int32 object_id, Int32 Phase_id, Int32 AppSession_ID)
        {
            Reconnect();

            Int32 wynik = 0;
            dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            //Create and execute SP
            myCommand.CommandText = "spCASE_IsAppPhaseInCase";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)object_id;

            param = myCommand.Parameters.Add("@Phase_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)Phase_id;

            param = myCommand.Parameters.Add("@AppSession_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)AppSession_ID;

            try
            {
                da.Fill(dt);
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return -100;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                return -100;
            }

            return wynik;
        }

        public int IsDvrCaseInPhase(ref string desc, ref DataTable dt, Int32 object_id, Int32 Phase_id, Int32 DvrSession_ID)
        {
            Reconnect();

            Int32 wynik = 0;
            dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            //Create and execute SP
            myCommand.CommandText = "spCASE_IsDvrPhaseInCase";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)object_id;

            param = myCommand.Parameters.Add("@Phase_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)Phase_id;

            param = myCommand.Parameters.Add("@DvrSession_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = (object)DvrSession_ID;

            try
            {
                da.Fill(dt);
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return -100;
            }
            catch (Exception ex1)
            {
                desc = ex1.Message;
                return -100;
            }

            return wynik;
        }
    }
}
