/*
 * Calls SQL Server stored procedures for a document store and passes the results back to callers.
 * It covers creating projects, links, revisions and objects, checking objects in and out, listing
 * paths, dictionary entries and sequences, generating names, and reading the server date and user
 * data. Every method first calls Reconnect. Each method except StartTrans then reuses the shared
 * myCommand, clearing its parameters and setting new command text, so calls on one instance must
 * not overlap. StartTrans stores a transaction in sqlTransaction, and later methods attach it to
 * myCommand under differing rules. Failures do not throw to the caller; they come back as a
 * message in desc, an error number (or -50) in error, and a -1, 0, "", -2 or zero-tick return.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using System.Net.Mail;
using Microsoft.Win32;
using System.Net.Sockets;
using System.Collections;
using System.CodeDom.Compiler;
using NorriLix_Class = NorriLix.ArchiDMSNET_Class;

namespace NorriLix
{
    public partial class KernelNET
    {


        #region ProjectOperations

        /// <summary>
        /// Creates a project under Parent_ID through spcxdb_createproject and returns the
        /// procedure's return value, or -1 when execution throws. desc is cleared first, so a
        /// non-empty desc afterwards tells an exception apart from a procedure that itself returns
        /// -1.
        /// </summary>
        public int CreateProject(ref String desc, int Parent_ID, String Name, String Title, int usrID, int Showtype = 0, String ObjectSeqName = "ADMSDefou")
        {
            Reconnect();
            desc = "";
            myCommand.CommandText = "spcxdb_createproject";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int).Value = usrID;
            myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int).Value = Parent_ID;
            myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 64).Value = Name;
            myCommand.Parameters.Add("@Title", SqlDbType.VarChar, 255).Value = Title;
            // Only Showtype 2 reaches the procedure; any other value, for example 1, is sent as
            // @Type 0.
            if (Showtype == 2)
            {
                myCommand.Parameters.Add("@Type", SqlDbType.Int, 4).Value = Showtype;
            }
            else
            {
                myCommand.Parameters.Add("@Type", SqlDbType.Int, 4).Value = 0;
            }
            // The language comes from the static NorriLix_Class.language_id, not from a parameter,
            // so every project created in this process uses the same language.
            myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2).Value = NorriLix_Class.language_id;
            myCommand.Parameters.Add("@ObjectSeqName", SqlDbType.VarChar, 255).Value = ObjectSeqName;
            try
            { myCommand.ExecuteNonQuery(); }
            catch (SqlException e)
            { desc = e.Message; return -1; }
            catch (Exception e)
            { desc = e.Message; return -1; }

            // The return value is read only after ExecuteNonQuery has finished, when SqlClient has
            // filled the ReturnValue parameter.
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }
        #endregion ProjectOperations
        #region moving

        public void GetDocPaths(ref int error, ref DataTable dt, int Doc_ID, int obType, int EmailObjectType, short EmailType)
        {
            Reconnect();
            if (obType == 2)
            {
                myCommand.CommandText = "spCASE_enumObjFromAllPaths";
            }
            else
            {
                myCommand.CommandText = "spcxdb_enumobjpaths";
            }
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int).Value = Doc_ID;
            if (obType != 2)
            {
                myCommand.Parameters.Add("@obType", SqlDbType.Int).Value = obType;
            }
            else
            {
                myCommand.Parameters.Add("@EmailObjectType", SqlDbType.Int).Value = EmailObjectType;
                // EmailType -1 leaves @EmailType out entirely; for example, obType 2 with
                // EmailType -1 sends only @Object_ID and @EmailObjectType.
                if (EmailType != -1)
                {
                    myCommand.Parameters.Add("@EmailType", SqlDbType.Bit).Value = EmailType;
                }
            }
            // dt is replaced before filling, so on failure the caller gets a new table holding
            // whatever Fill loaded, not the table passed in.
            dt = new DataTable();
            SqlDataAdapter adp = new SqlDataAdapter(myCommand);
            try
            { adp.Fill(dt); }
            catch (SqlException e2)
            {
                error = e2.Number;
            }
            catch (Exception)
            {
                error = -50;
            }
        }

        public void GetDocPaths(ref String desc, ref DataTable dt, int object_id, int objtype = 0)
        {
            Reconnect();
            if (objtype == 2)
            {
                myCommand.CommandText = "spCASE_enumObjFromAllPaths";
            }
            else
            {
                myCommand.CommandText = "spcxdb_enumobjpaths";
            }
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int).Value = object_id;
            if (objtype != 2)
            {
                myCommand.Parameters.Add("@obType", SqlDbType.Int).Value = objtype;
            }
            dt = new DataTable();
            SqlDataAdapter adp = new SqlDataAdapter(myCommand);
            try
            { adp.Fill(dt); }
            catch (SqlException e2)
            {
                desc = e2.Message;
            }
            catch (Exception e)
            {
                desc = e.Message;
            }
        }

        public String getObjectSeqName(ref int error, int Object_Id, String GetFromStr = "", String sep = "")
        {
            Reconnect();
            myCommand.CommandText = "spCXDB_getObjectSeqName";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("@Object_Id", SqlDbType.Int).Value = Object_Id;
            myCommand.Parameters.Add("@ObjectSeqName", SqlDbType.VarChar, 255).Direction = ParameterDirection.Output;
            myCommand.Parameters.Add("@GetFromStr", SqlDbType.VarChar, 255).Value = GetFromStr;
            myCommand.Parameters.Add("@sep", SqlDbType.VarChar, 20).Value = sep;
            try
            { myCommand.ExecuteNonQuery(); }
            catch (SqlException e2)
            {
                // On failure the error number is also returned as text; for example, -50 comes
                // back as "-50". Only the error variable tells a failure from a name, and error is
                // not reset on success.
                error = e2.Number;
                int Number = e2.Number;
                return Number.ToString();
            }
            catch (Exception)
            {
                error = -50;
                return error.ToString();
            }

            // Convert.ToString turns a DBNull output into an empty string instead of throwing.
            return Convert.ToString(myCommand.Parameters["@ObjectSeqName"].Value);
        }
        #endregion moving


        #region Grupy_dokumentów_i_transakcje
        /// <summary>
        /// Opens a transaction on the shared connection at the given isolation level and keeps it
        /// in sqlTransaction. While it is pending, SqlClient refuses commands on this connection
        /// that do not carry it, which is why the methods below assign sqlTransaction to
        /// myCommand.Transaction before executing.
        /// </summary>
        public void StartTrans(IsolationLevel islev = IsolationLevel.ReadCommitted)
        {
            Reconnect();
            this.sqlTransaction = sqlConnection.BeginTransaction(islev);
        }

        /// <summary>
        /// Loads the rows of one sequence into a new dt. The command is always bound to
        /// sqlTransaction, so the read runs inside the transaction from StartTrans, or outside any
        /// transaction when the field is null.
        /// </summary>
        public void getSequence(ref String error_desc, ref DataTable dt, int Sequence_ID)
        {
            Reconnect();
            myCommand.CommandText = "spcxdb_getsequence";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("@Sequence_ID", SqlDbType.Int).Value = Sequence_ID;
            dt = new DataTable();
            myCommand.Transaction = this.sqlTransaction;
            SqlDataAdapter adp = new SqlDataAdapter(myCommand);
            try
            {
                adp.Fill(dt);
            }
            catch (SqlException e2)
            {
                error_desc = e2.Message;
            }
            catch (Exception e)
            {
                error_desc = e.Message;
            }
        }

        /// <summary>
        /// Loads dictionary entries for an attribute into a new dt. Every optional filter is sent
        /// even at its default; for example, Parent_id 0 and Language_id 0 go out as zeros rather
        /// than being omitted. Like getSequence, it always binds sqlTransaction and reports
        /// failures only through desc.
        /// </summary>
        public void Enumdictentries(ref String desc, ref DataTable dt, int attrib_id, String IfIsOnlyOne = "0", int Parent_id = 0, int Language_id = 0, int object_id = 0)
        {
            Reconnect();
            myCommand.CommandText = "spcxdb_enumdictentries";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("@attrib_id", SqlDbType.Int).Value = attrib_id;
            myCommand.Parameters.Add("@IfIsOnlyOne", SqlDbType.VarChar, 1).Value = IfIsOnlyOne;
            myCommand.Parameters.Add("@Parent_id", SqlDbType.Int).Value = Parent_id;
            myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 2).Value = Language_id;
            myCommand.Parameters.Add("@object_id", SqlDbType.Int).Value = object_id;
            dt = new DataTable();
            myCommand.Transaction = this.sqlTransaction;
            SqlDataAdapter adp = new SqlDataAdapter(myCommand);
            try
            {
                adp.Fill(dt);
            }
            catch (SqlException e2)
            {
                desc = e2.Message;
            }
            catch (Exception e)
            {
                desc = e.Message;
            }
        }

        public DateTime GetSerwerDate(ref int error, int Datetype = 0, int Datecount = 0)
        {
            Reconnect();
            DataTable dt = new DataTable();
            // The command is bound to sqlConnection explicitly here, while the other methods rely
            // on the connection myCommand already carries.
            myCommand.Connection = sqlConnection;
            myCommand.CommandText = "spCXDB_getDate";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            if (Datetype == 1)
            {
                myCommand.Parameters.Add("@type", SqlDbType.VarChar).Value = "addD";
            }
            else if (Datetype == 2)
            {
                myCommand.Parameters.Add("@type", SqlDbType.VarChar).Value = "addW";
            }
            else if (Datetype == 3)
            {
                myCommand.Parameters.Add("@type", SqlDbType.VarChar).Value = "addM";
            }
            else if (Datetype == 4)
            {
                myCommand.Parameters.Add("@type", SqlDbType.VarChar).Value = "GetC";
            }
            else if (Datetype == 5)
            {
                myCommand.Parameters.Add("@type", SqlDbType.VarChar).Value = "addMin";
            }
            // A non-zero Datetype outside 1 to 5, such as 7, sends @count without any @type.
            if (Datetype != 0)
            {
                myCommand.Parameters.Add("@count", SqlDbType.VarChar).Value = Datecount;
            }
            SqlDataAdapter adp = new SqlDataAdapter(myCommand);
            try
            {
                adp.Fill(dt);
            }
            catch (SqlException e3)
            {
                // Both failure paths and an empty result return a DateTime of zero ticks, so only
                // error tells a failure from a missing row. error is untouched on success.
                error = e3.Number;
                return new DateTime(0);
            }
            catch (Exception )
            {
                error = -50;
                return new DateTime(0);
            }

            if (dt.Rows.Count != 0)
            {
                // Only the first column of the first row is used, even if the procedure returns
                // more.
                return Convert.ToDateTime(dt.Rows[0][0]);
            }
            return new DateTime(0);
        }

        /// <summary>
        /// Runs spCXDB_checkOutBlob for one object and returns its return value, or -1 with the
        /// message in desc when execution throws. Parent_Id defaults to -11 and is always sent.
        /// </summary>
        public int checkOutBlob(ref String desc, int CheckType, int Object_ID, int Parent_Id = -11)
        {
            Reconnect();
            desc = "";
            myCommand.CommandText = "spCXDB_checkOutBlob";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@CheckType", SqlDbType.Int).Value = CheckType;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int).Value = Object_ID;
            myCommand.Parameters.Add("@Parent_Id", SqlDbType.Int).Value = Parent_Id;
            try
            { myCommand.ExecuteNonQuery(); }
            catch (SqlException e)
            { desc = e.Message; return -1; }
            catch (Exception e)
            { desc = e.Message; return -1; }

            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }

        public String GenerateNameFromFormatS(ref String desc, String FormatString, String Skok, String Seed, String IsDoc = "")
        {
            string res;
            Reconnect();
            myCommand.CommandText = "spCXDB_GenerateNameFromFormatS";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@a", SqlDbType.VarChar, 100).Value = FormatString;
            myCommand.Parameters.Add("@Skok", SqlDbType.VarChar, 10).Value = Skok;
            myCommand.Parameters.Add("@Seed", SqlDbType.VarChar, 10).Value = Seed;
            if (IsDoc != "")
            {
                myCommand.Parameters.Add("@Isdoc", SqlDbType.VarChar, 1).Value = IsDoc;
            }
            // Always bound to sqlTransaction, so the reader runs in the pending transaction or,
            // when the field is null, in none.
            myCommand.Transaction = this.sqlTransaction;
            SqlDataReader dr;
            try
            { dr = myCommand.ExecuteReader(); }
            catch (SqlException e)
            { desc = e.Message; return ""; }
            catch (Exception e)
            { desc = e.Message; return ""; }
            // "-1" is returned when the procedure yields no row. An empty string is returned only
            // when execution or reading the row throws.
            res = "-1";
            try
            {
                // GetString throws when the column is DBNull or not a string; the catch below then
                // closes the reader and returns "".
                if (dr.Read())
                {
                    res = dr.GetString(0);
                }
            }
            catch (Exception e)
            { dr.Close(); desc = e.Message; return ""; }
            // The reader must be closed before RETURN_VALUE is read, because SqlClient fills
            // return values only once the reader is closed.
            dr.Close();
            // A procedure return of -1 sets a fixed message in desc but still returns res. The
            // caller must therefore check desc as well as the returned name.
            if ((int)myCommand.Parameters["RETURN_VALUE"].Value == -1)
            {
                desc = "Skończył się zakres numerów.";
            }
            return res;
        }

        /// <summary>
        /// Checks an object in as the current usrID through spcxdb_checkin, passing LowDateTime and
        /// HighDateTime unchanged. Returns the procedure's return value, or -1 with desc set when
        /// execution throws. desc is not cleared first, so an older message may remain after
        /// success.
        /// </summary>
        public int CheckIn(ref String desc, int Object_ID, int fKeepCheckedOut, String Comment, int LowDateTime, int HighDateTime, int CM_RestoreRelations, bool WithTrans)
        {
            Reconnect();
            myCommand.CommandText = "spcxdb_checkin";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int).Value = usrID;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int).Value = Object_ID;
            myCommand.Parameters.Add("@fKeepCheckedOut", SqlDbType.Int).Value = fKeepCheckedOut;
            myCommand.Parameters.Add("@Comment", SqlDbType.VarChar, 255).Value = Comment;
            myCommand.Parameters.Add("@LowDateTime", SqlDbType.Int).Value = LowDateTime;
            myCommand.Parameters.Add("@HighDateTime", SqlDbType.Int).Value = HighDateTime;
            myCommand.Parameters.Add("@CM_RestoreRelations", SqlDbType.Int).Value = CM_RestoreRelations;
            // The command joins the transaction only when WithTrans is true and StartTrans has set
            // one. Otherwise myCommand.Transaction keeps whatever an earlier call assigned to the
            // shared command.
            if ((WithTrans) && (sqlTransaction != null))
            {
                myCommand.Transaction = sqlTransaction;
            }
            try
            { myCommand.ExecuteNonQuery(); }
            catch (SqlException e)
            { desc = e.Message; return -1; }
            catch (Exception e)
            { desc = e.Message; return -1; }

            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }

        /// <summary>
        /// Calls spcxdb_checkinstatic with the same user, object, flag, comment, LowDateTime and
        /// HighDateTime values as CheckIn. It follows the same WithTrans rule and returns -1 when
        /// execution throws.
        /// </summary>
        public int CheckInStatic(ref String desc, int Object_ID, int fKeepCheckedOut, String Comment, int LowDateTime, int HighDateTime, int CM_RestoreRelations, bool WithTrans)
        {
            Reconnect();
            myCommand.CommandText = "spcxdb_checkinstatic";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int).Value = usrID;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int).Value = Object_ID;
            myCommand.Parameters.Add("@fKeepCheckedOut", SqlDbType.Int).Value = fKeepCheckedOut;
            myCommand.Parameters.Add("@Comment", SqlDbType.VarChar, 255).Value = Comment;
            myCommand.Parameters.Add("@LowDateTime", SqlDbType.Int).Value = LowDateTime;
            myCommand.Parameters.Add("@HighDateTime", SqlDbType.Int).Value = HighDateTime;

            if ((WithTrans) && (sqlTransaction != null))
            {
                myCommand.Transaction = sqlTransaction;
            }
            try
            { myCommand.ExecuteNonQuery(); }
            catch (SqlException e)
            { desc = e.Message; return -1; }
            catch (Exception e)
            { desc = e.Message; return -1; }

            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }

        public int CheckOut(ref String desc, int Object_ID, String CurrentPath, bool WithTrans)
        {
            Reconnect();
            myCommand.CommandText = "spcxdb_checkout";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_Id", SqlDbType.Int).Value = usrID;
            myCommand.Parameters.Add("@Object_Id", SqlDbType.Int).Value = Object_ID;
            myCommand.Parameters.Add("@CurrentPath", SqlDbType.VarChar, 255).Value = CurrentPath;
            myCommand.Parameters.Add("@IsNewCurrentPath", SqlDbType.SmallInt).Value = 1;
            if ((WithTrans) && (sqlTransaction != null))
            {
                myCommand.Transaction = sqlTransaction;
            }
            try
            { myCommand.ExecuteNonQuery(); }
            catch (SqlException e)
            { desc = e.Message; return -1; }
            catch (Exception e)
            { desc = e.Message; return -1; }

            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }

        /// <summary>
        /// Undoes the check-out of an object for usrID. No transaction is assigned here, so the
        /// command runs with whatever myCommand.Transaction an earlier call left.
        /// </summary>
        public int UndoCheckOut(ref String desc, int Object_ID)
        {
            Reconnect();
            myCommand.CommandText = "spCXDB_undoCheckout";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_Id", SqlDbType.Int).Value = usrID;
            myCommand.Parameters.Add("@Object_Id", SqlDbType.Int).Value = Object_ID;

            try
            { myCommand.ExecuteNonQuery(); }
            catch (SqlException e)
            { desc = e.Message; return -1; }
            catch (Exception e)
            { desc = e.Message; return -1; }

            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }

        /// <summary>
        /// Deletes the relations between one object revision and version and a child, through
        /// spCM_deleteRelations. Nothing is returned; error_desc is cleared first, so an empty
        /// error_desc afterwards means the call did not throw.
        /// </summary>
        public void CM_DeleteRelations(ref String error_desc, int Object_id, String objectRevision, int objectVersion, int child_id, String child_Indication)
        {
            Reconnect();
            error_desc = "";
            myCommand.CommandText = "spCM_deleteRelations";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("@Object_id", SqlDbType.Int).Value = Object_id;
            myCommand.Parameters.Add("@objectRevision", SqlDbType.VarChar, 8).Value = objectRevision;
            myCommand.Parameters.Add("@objectVersion", SqlDbType.Int).Value = objectVersion;
            myCommand.Parameters.Add("@child_id", SqlDbType.Int).Value = child_id;
            myCommand.Parameters.Add("@child_Indication", SqlDbType.VarChar, 255).Value = child_Indication;
            // Always bound to sqlTransaction, which detaches the command from any transaction when
            // the field is null.
            myCommand.Transaction = sqlTransaction;
            try
            { myCommand.ExecuteNonQuery(); }
            catch (SqlException e)
            { error_desc = e.Message; }
            catch (Exception e)
            { error_desc = e.Message; }

        }

        /// <summary>
        /// Creates a revision of an object for usrID and returns the procedure's return value, or
        /// -1 on an exception. desc is cleared first.
        /// </summary>
        public int CreateRevision(ref String desc, int Object_ID, String Revision, String Description, int FileSize, int CM_RestoreRelations, int Blob_Id, bool WithTrans)
        {
            Reconnect();
            desc = "";
            myCommand.CommandText = "spcxdb_createrevision";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int).Value = usrID;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int).Value = Object_ID;
            myCommand.Parameters.Add("@Revision", SqlDbType.VarChar, 8).Value = Revision;
            myCommand.Parameters.Add("@Description", SqlDbType.VarChar, 255).Value = Description;
            myCommand.Parameters.Add("@FileSize", SqlDbType.Int).Value = FileSize;
            // A negative Blob_Id, for example -1, leaves @Blob_Id out of the call; 0 and above are
            // sent.
            if (Blob_Id >= 0)
            {
                myCommand.Parameters.Add("@Blob_Id", SqlDbType.Int).Value = Blob_Id;
            }
            myCommand.Parameters.Add("@CM_RestoreRelations", SqlDbType.Int).Value = CM_RestoreRelations;
            if ((WithTrans) && (sqlTransaction != null))
            {
                myCommand.Transaction = sqlTransaction;
            }
            try
            { myCommand.ExecuteNonQuery(); }
            catch (SqlException e)
            { desc = e.Message; return -1; }
            catch (Exception e)
            { desc = e.Message; return -1; }

            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }

        /// <summary>
        /// Calls spCM_createObjectIfNoExist with the object's id, revision, name, title and
        /// isDocument flag. The single catch of Exception also covers SqlException, so any failure
        /// gives -1 with its message in desc. No transaction is assigned here.
        /// </summary>
        public int CreateObjectIfNoExist(ref string desc, int Object_Id, string objectRevision, string objectName, string objectTitle, int isDocument)
        {
            Reconnect();
            desc = "";
            myCommand.CommandText = "spCM_createObjectIfNoExist";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Object_id", SqlDbType.Int).Value = Object_Id;
            myCommand.Parameters.Add("@objectRevision", SqlDbType.VarChar, 8).Value = objectRevision;
            myCommand.Parameters.Add("@objectName", SqlDbType.VarChar, 255).Value = objectName;
            myCommand.Parameters.Add("@objectTitle", SqlDbType.VarChar, 255).Value = objectTitle;
            myCommand.Parameters.Add("@isDocument", SqlDbType.Int).Value = isDocument;

            try
            { myCommand.ExecuteNonQuery(); }
            catch (Exception e)
            { desc = e.Message; return -1; }

            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }

        public int Createlink(ref String desc, int User_ID, int Object_Id, int Parent_ID, int Mtype = 0)
        {
            Reconnect();
            desc = "";
            myCommand.CommandText = "spcxdb_createlink";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int).Value = User_ID;
            myCommand.Parameters.Add("@Object_id", SqlDbType.Int).Value = Object_Id;
            myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int).Value = Parent_ID;
            if (Mtype != 0)
            {
                myCommand.Parameters.Add("@Mtype", SqlDbType.Int).Value = Mtype;
            }
            // There is no WithTrans switch here: the command joins any pending transaction from
            // StartTrans.
            if (sqlTransaction != null)
            {
                myCommand.Transaction = sqlTransaction;
            }
            try
            { myCommand.ExecuteNonQuery(); }
            catch (Exception e)
            { desc = e.Message; return -1; }

            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }

        /// <summary>
        /// Moves the link of Object_Id to Parent_ID as User_ID. Parent_ID_prev is always sent, -1
        /// by default, and any failure gives -1 with desc set.
        /// </summary>
        public int Movelink(ref String desc, int User_ID, int Object_Id, int Parent_ID, int Parent_ID_prev = -1)
        {
            Reconnect();
            desc = "";
            myCommand.CommandText = "spcxdb_movelink";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int).Value = User_ID;
            myCommand.Parameters.Add("@Object_id", SqlDbType.Int).Value = Object_Id;
            myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int).Value = Parent_ID;
            myCommand.Parameters.Add("@Parent_ID_prev", SqlDbType.Int).Value = Parent_ID_prev;
            try
            { myCommand.ExecuteNonQuery(); }
            catch (Exception e)
            { desc = e.Message; return -1; }

            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Returns the UserAppPrivs column of the first row that spcxdb_getuserdata yields for
        /// usrID. Returns -2 when no row comes back, or -1 with desc set when Fill throws.
        /// </summary>
        public int Getuserdata(ref String desc)
        {
            Reconnect();
            desc = "";
            DataTable dt = new DataTable();
            myCommand.Parameters.Clear();
            // The adapter holds a reference to myCommand itself, so the command text and
            // parameters set after constructing it still apply when Fill runs.
            SqlDataAdapter adp = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_getuserdata";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int).Value = usrID;
            try
            { adp.Fill(dt); }
            catch (Exception e)
            {
                desc = e.Message;
                return -1;
            }
            if (dt.Rows.Count > 0)
            {
                return Convert.ToInt32(dt.Rows[0]["UserAppPrivs"]);
            }
            return -2;
        }

        /// <summary>
        /// Fills a new dt with one user's data and returns the procedure's return value. id_user 0
        /// means the current user: 0 becomes this.usrID, while 12 is sent as 12.
        /// </summary>
        public int Getuserdata(ref String desc, ref DataTable dt, int id_user = 0)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter adp = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_getuserdata";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            if (id_user == 0)
            {
                id_user = this.usrID;
            }
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int).Value = id_user;
            try
            { adp.Fill(dt); }
            catch (Exception e)
            {
                desc = e.Message;
                return -1;
            }
            // RETURN_VALUE is available here because Fill has read all results and closed the
            // reader it opened.
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }

        /// <summary>
        /// Runs spCXDB_OnStartup for a user, with id_user 0 standing for usrID. Returns true on
        /// success, or false with desc set on failure.
        /// </summary>
        private bool OnStartup(ref String desc, int id_user = 0)
        {
            Reconnect();
            desc = "";
            myCommand.Parameters.Clear();
            SqlDataAdapter adp = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_OnStartup";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            if (id_user == 0)
            {
                id_user = this.usrID;
            }
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int).Value = id_user;
            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }
            return true;
        }


        /// <summary>
        /// Rebuilds usr_col from the Vsysusers_ALL view as a Hashtable that maps "U" plus each uid
        /// to that user's name; for example, uid 7 becomes key "U7".
        /// </summary>
        private bool build_usrs_col(ref String desc)
        {
            Reconnect();
            desc = "";
            DataTable dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter adp = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "select * from Vsysusers_ALL";
            myCommand.CommandType = CommandType.Text;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            try
            {
                adp.Fill(dt);
                usr_col = new Hashtable();
                // The bare key "U" holds a fixed placeholder name, so a lookup built from an empty
                // id still finds an entry.
                usr_col.Add("U", "***** NIEZNANY ******");
                foreach (DataRow dr in dt.Rows)
                {
                    // Hashtable.Add throws on a duplicate key. A repeated uid, or a DBNull uid
                    // whose empty text collides with "U", ends in the catch with false and usr_col
                    // left partly filled.
                    usr_col.Add("U" + dr["uid"].ToString(), dr["name"].ToString());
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
        /// Sets an object's title for usrID in the given language, -1 by default, and joins any
        /// pending transaction from StartTrans.
        /// </summary>
        public int UpdateCXDBObjectsTitle(ref String desc, int object_ID, string Title, int Language_id = -1)
        {
            Reconnect();
            desc = "";
            myCommand.CommandText = "spCXDB_updateCXDBObjectsTitle";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_Id", SqlDbType.Int, 4).Value = usrID;
            myCommand.Parameters.Add("@Object_Id", SqlDbType.Int, 4).Value = object_ID;
            myCommand.Parameters.Add("@Title", SqlDbType.VarChar, 255).Value = Title;
            myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4).Value = Language_id;
            if (sqlTransaction != null)
            {
                myCommand.Transaction = sqlTransaction;
            }
            // Failures here return 0 rather than -1, so callers must not reuse the -1 check from
            // the other methods; desc carries the message.
            try
            { myCommand.ExecuteNonQuery(); }
            catch (SqlException e)
            { desc = e.Message; return 0; }
            catch (Exception e)
            { desc = e.Message; return 0; }

            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }
        #endregion Grupy_dokumentów_i_transakcje

    }
}
