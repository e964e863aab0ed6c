/*
 * Wraps a set of stored procedures for documents, cases, notices, attributes and user privileges
 * behind methods that all reuse the one SqlCommand field, myCommand. A method calls Reconnect,
 * clears the parameters left by the previous call, and points the command at its procedure. It
 * usually registers a RETURN_VALUE parameter for a status code. It then runs the command either
 * through a SqlDataAdapter into a new DataTable or through ExecuteNonQuery. Exceptions raised
 * inside the try blocks are caught, their text goes into the ref desc string, and the method
 * answers with a sentinel such as false, -100 or -1. The current user's usrID, the static
 * ArchiDMSNET_Class.language_id and, for several write methods, the open sqlTransaction come from
 * shared state, so calls on one instance must not overlap.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;

namespace NorriLix
{
    public partial class KernelNET
    {
        /// <summary>
        /// Fills dt with the rows spCASE_enumInstructionDocument returns for a class, narrowed by
        /// InstrName. It returns the procedure's integer status, or -100 when Fill throws, with the
        /// message in desc. dt is replaced by a new table first, so the table the caller passed in
        /// is not filled.
        /// </summary>
        public int EnumInstructionDocument(ref string desc, ref DataTable dt, int Class_ID, string InstrName = "")
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            // Without this, parameters from whatever procedure myCommand ran last would still be
            // attached and would be sent to this one.
            myCommand.Parameters.Clear();
            // The adapter holds a reference to myCommand itself. The CommandText and parameters
            // assigned on the following lines are therefore what Fill executes, even though they
            // are set after the adapter is built.
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCASE_enumInstructionDocument";
            myCommand.CommandType = CommandType.StoredProcedure;
            // Captures the value of the procedure's RETURN statement. ADO.NET fills it only once
            // the result reader is closed, which Fill does before it returns.
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input;
            p1.Value = Class_ID;
            // The size is 64, so an InstrName longer than 64 characters is cut to its first 64
            // when sent.
            SqlParameter p2 = myCommand.Parameters.Add("@InstrName", SqlDbType.VarChar, 64);
            p2.Direction = ParameterDirection.Input;
            p2.Value = InstrName;
            SqlParameter p3 = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            p3.Direction = ParameterDirection.Input;
            // The language comes from the static ArchiDMSNET_Class.language_id, not from an
            // argument, so results follow the process-wide language setting.
            p3.Value = ArchiDMSNET_Class.language_id;
            try
            {
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                return -100;
            }
            // This is read after the try block, so an exception from this conversion reaches the
            // caller instead of becoming -100.
            return Convert.ToInt32(myCommand.Parameters["RETURN_VALUE"].Value);
        }
        /// <summary>
        /// Follows the same flow as EnumInstructionDocument but calls
        /// spCASE_enumInstructionDocument_new and sends only the class and the language. It returns
        /// the procedure's status, or -100 with desc set when Fill throws.
        /// </summary>
        public int EnumInstructionDocument_New(ref string desc, ref DataTable dt, int Class_ID, string InstrName = "")
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCASE_enumInstructionDocument_new";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input;
            p1.Value = Class_ID;
            SqlParameter p2 = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            p2.Direction = ParameterDirection.Input;
            p2.Value = ArchiDMSNET_Class.language_id;
            try
            {
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                return -100;
            }
            return Convert.ToInt32(myCommand.Parameters["RETURN_VALUE"].Value);
        }
        /// <summary>
        /// Reports whether spcxdb_getObjInfo returns at least one row for the current user (usrID)
        /// and object_id. The RETURN_VALUE is registered, but the answer is judged only by the row
        /// count.
        /// </summary>
        public bool HaveAccess(ref string desc, int object_id)
        {
            Reconnect();
            desc = "";
            DataTable dt = new DataTable();
            myCommand.CommandText = "spcxdb_getObjInfo";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input;
            p1.Value = usrID;
            SqlParameter p2 = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input;
            p2.Value = object_id;
            SqlParameter p3 = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            p3.Direction = ParameterDirection.Input;
            p3.Value = ArchiDMSNET_Class.language_id;
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            try
            {
                da.Fill(dt);
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return false;
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                return false;
            }
            // Zero rows means no access. One or more rows, whatever their content, means access.
            if (dt.Rows.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs spcxdb_checkconsultant and passes its status back through the ref wynik, with -100
        /// marking an exception. desc is not cleared here, so on success it keeps whatever the
        /// caller passed in.
        /// </summary>
        public void CheckConsultant(ref string desc, ref int wynik, int object_id, int Consultant_ID = -1)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_checkconsultant";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input;
            p1.Value = object_id;
            SqlParameter p2 = myCommand.Parameters.Add("@Consultant_ID", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input;
            // The default Consultant_ID of -1 is sent as an ordinary value; no substitution
            // happens on this side.
            p2.Value = Consultant_ID;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = Convert.ToInt32(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Fills dt from spCXDB_GetCaseStatus for one object and a status filter. It returns the
        /// procedure's status, or -100 on any exception, with the message in desc.
        /// </summary>
        public int GetCaseStatus(ref string desc, ref DataTable dt, object object_id, int Status = 0)
        {
            Reconnect();
            int wynik = 0;
            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_GetCaseStatus";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input;
            // object_id is typed object, so its conversion to int happens when the command
            // executes. A value that cannot convert fails inside Fill and is reported as -100.
            p1.Value = object_id;
            SqlParameter p2 = myCommand.Parameters.Add("@status", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input;
            p2.Value = Status;
            SqlParameter p3 = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            p3.Direction = ParameterDirection.Input;
            p3.Value = ArchiDMSNET_Class.language_id;
            try
            {
                da.Fill(dt);
                // The status is read only after Fill succeeds. On an exception wynik is set to
                // -100 instead.
                wynik = Convert.ToInt32(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            return wynik;
        }
        /// <summary>
        /// Adds a notice text to an object through spCASE_AddNotice and returns the procedure's
        /// status, or -100 on an exception. desc is written only on failure.
        /// </summary>
        public int AddCaseNotice(ref string desc, int object_id, string notice)
        {
            Reconnect();
            int wynik = 0;
            myCommand.CommandText = "spCASE_AddNotice";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input;
            p1.Value = object_id;
            // The size is 255, so a notice longer than 255 characters is cut at 255 before it is
            // sent.
            SqlParameter p2 = myCommand.Parameters.Add("@notice", SqlDbType.VarChar, 255);
            p2.Direction = ParameterDirection.Input;
            p2.Value = notice;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = Convert.ToInt32(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            return wynik;
        }

        /// <summary>
        /// Lists the notices of one object into a new dt. true means Fill completed, even with zero
        /// rows; false means it threw and desc holds the message.
        /// </summary>
        public bool EnumNotice(ref string desc, ref DataTable dt, int object_id)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCASE_enumNotice";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input;
            p1.Value = object_id;
            try
            {
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills dt with the functions listed for user_id, which need not be the logged-in usrID.
        /// It returns false with desc set only when Fill throws.
        /// </summary>
        public bool EnumUserFunctionsIdUser(ref string desc, ref DataTable dt, int user_id)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_enumUserFunctionsIduser";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@User_id", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input;
            p1.Value = user_id;
            try
            {
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes a document description through spCXDB_UpdateDocDescription. No RETURN_VALUE is
        /// registered, so true means only that ExecuteNonQuery did not throw.
        /// </summary>
        public bool UpdateDocTextInfo(ref string desc, string description, int object_id)
        {
            Reconnect();
            desc = "";
            myCommand.Parameters.Clear();
            myCommand.CommandText = "spCXDB_UpdateDocDescription";
            myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter p1 = myCommand.Parameters.Add("@description", SqlDbType.Text);
            p1.Direction = ParameterDirection.Input;
            p1.Value = description;
            SqlParameter p2 = myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input;
            p2.Value = object_id;
            // Enlists the write in the open sqlTransaction so it commits or rolls back with it.
            // SqlClient refuses to run a command whose Transaction is unset while its connection
            // has a pending local transaction.
            if (sqlTransaction != null)
                myCommand.Transaction = sqlTransaction;
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Asks spCXDB_verifyUserPrivs about RequestedPriv for the current user on object_id and
        /// returns the procedure's integer answer. A failure returns 0, so desc, cleared at entry,
        /// is what separates an error from a plain 0 result.
        /// </summary>
        public int VerifyUserPrivs(ref string desc, int object_id, int RequestedPriv)
        {
            Reconnect();
            desc = "";
            myCommand.Parameters.Clear();
            myCommand.CommandText = "spCXDB_verifyUserPrivs";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@User_id", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input;
            p1.Value = usrID;
            SqlParameter p2 = myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input;
            p2.Value = object_id;
            SqlParameter p3 = myCommand.Parameters.Add("@RequestedPriv", SqlDbType.Int, 4);
            p3.Direction = ParameterDirection.Input;
            p3.Value = RequestedPriv;
            try
            {
                myCommand.ExecuteNonQuery();
                return Convert.ToInt32(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                return 0;
            }
        }
        /// <summary>
        /// Records a document history entry from identifiers and change flags. It returns the
        /// procedure status converted to bool: any non-zero status gives true and 0 gives false. An
        /// exception also gives false, so desc, cleared at entry, tells the two apart.
        /// </summary>
        public bool InsertWholeDocHistory(ref string desc, int object_id, int Class_ID, string revision, int version, string name, int name_has_changed, string class_name, int class_name_has_changed, int title_has_changed, int class_attribs_has_changed)
        {
            Reconnect();
            desc = "";
            myCommand.Parameters.Clear();
            myCommand.CommandText = "spCXDB_insertWholeDocHistory";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input;
            p1.Value = object_id;
            SqlParameter p2 = myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input;
            p2.Value = Class_ID;
            // revision is VarChar(8), so only its first 8 characters reach the procedure.
            SqlParameter p3 = myCommand.Parameters.Add("@revision", SqlDbType.VarChar, 8);
            p3.Direction = ParameterDirection.Input;
            p3.Value = revision;
            SqlParameter p4 = myCommand.Parameters.Add("@version", SqlDbType.Int, 4);
            p4.Direction = ParameterDirection.Input;
            p4.Value = version;
            SqlParameter p5 = myCommand.Parameters.Add("@name", SqlDbType.VarChar, 255);
            p5.Direction = ParameterDirection.Input;
            p5.Value = name;
            SqlParameter p6 = myCommand.Parameters.Add("@name_has_changed", SqlDbType.SmallInt, 2);
            p6.Direction = ParameterDirection.Input;
            p6.Value = name_has_changed;
            SqlParameter p7 = myCommand.Parameters.Add("@class_name", SqlDbType.VarChar, 255);
            p7.Direction = ParameterDirection.Input;
            p7.Value = class_name;
            SqlParameter p8 = myCommand.Parameters.Add("@class_name_has_changed", SqlDbType.SmallInt, 2);
            p8.Direction = ParameterDirection.Input;
            p8.Value = class_name_has_changed;
            SqlParameter p9 = myCommand.Parameters.Add("@title_has_changed", SqlDbType.SmallInt, 2);
            p9.Direction = ParameterDirection.Input;
            p9.Value = title_has_changed;
            SqlParameter p10 = myCommand.Parameters.Add("@class_attribs_has_changed", SqlDbType.SmallInt, 2);
            p10.Direction = ParameterDirection.Input;
            p10.Value = class_attribs_has_changed;
            if (sqlTransaction != null)
                myCommand.Transaction = sqlTransaction;
            try
            {
                myCommand.ExecuteNonQuery();
                // Convert.ToBoolean on the boxed int maps, for example, a status of 2 to true and
                // 0 to false.
                return Convert.ToBoolean(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                return false;
            }
        }
        public int ValidateObjName(ref string desc, ref int wynik, string name, int Type_ID, int IlDoc = -1)
        {
            Reconnect();
            myCommand.CommandText = "spcxdb_validateobjname";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 255);
            p1.Direction = ParameterDirection.Input;
            p1.Value = name;
            SqlParameter p2 = myCommand.Parameters.Add("@Type", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input;
            p2.Value = Type_ID;
            // An output-only parameter that the procedure sets; its value becomes the method's
            // return value after execution.
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4).Direction = ParameterDirection.Output;
            // @Project_ID is added only when the caller supplies IlDoc. With the default of -1,
            // the parameter is left out of the call entirely.
            if (IlDoc != -1)
            {
                SqlParameter p4 = myCommand.Parameters.Add("@Project_ID", SqlDbType.Int, 4);
                p4.Direction = ParameterDirection.Input;
                p4.Value = IlDoc;
            }
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = Convert.ToInt32(myCommand.Parameters["RETURN_VALUE"].Value);
                IlDoc = 0;
                // A status above 1 is collapsed to 1 for the caller. For example, a status of 3
                // sets IlDoc to 3 and wynik to 1.
                if (wynik > 1)
                {
                    IlDoc = wynik;
                    wynik = 1;
                }
                else
                {
                    // The character checks run only when the status is 1 or lower. Each later
                    // match overwrites an earlier one, so the last listed character present wins.
                    // For example, a:b*c sets 4 for the colon, then 5 for the asterisk, leaving
                    // wynik at 5. A name with none of these characters keeps the procedure's
                    // status.
                    if (name.Contains(@"\"))
                        wynik = 2;
                    if (name.Contains("/"))
                        wynik = 3;
                    if (name.Contains(":"))
                        wynik = 4;
                    if (name.Contains("*"))
                        wynik = 5;
                    if (name.Contains("?"))
                        wynik = 6;
                    if (name.Contains("\""))
                        wynik = 7;
                    if (name.Contains("<"))
                        wynik = 8;
                    if (name.Contains(">"))
                        wynik = 9;
                    if (name.Contains("|"))
                        wynik = 10;
                }
                // DBNull in the output means the procedure supplied no object id. That case
                // returns -1, the same value used for failures, where wynik is -100 instead.
                if (!Convert.IsDBNull(myCommand.Parameters["@Object_ID"].Value))
                    return (Convert.ToInt32(myCommand.Parameters["@Object_ID"].Value));
                else
                    return -1;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
                return -1;
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
                return -1;
            }
        }
        /// <summary>
        /// Runs spCXDB_checkOutName for the trimmed name and returns its status, or -100 when
        /// execution throws.
        /// </summary>
        public int CheckOutName(ref string desc, string name)
        {
            Reconnect();
            desc = "";
            myCommand.Parameters.Clear();
            myCommand.CommandText = "spCXDB_checkOutName";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 255);
            p1.Direction = ParameterDirection.Input;
            // Trim runs before the try block, so a null name raises NullReferenceException to the
            // caller instead of producing -100. Surrounding spaces are dropped, so "  Doc1 " is
            // sent as "Doc1".
            p1.Value = name.Trim();
            if (sqlTransaction != null)
                myCommand.Transaction = sqlTransaction;
            try
            {
                myCommand.ExecuteNonQuery();
                return Convert.ToInt32(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                return -100;
            }
        }

        /// <summary>
        /// Updates a document's name, title, path, location and internal flag for the current user
        /// through spcxdb_updatedocinfo1. It reports the status through wynik, with -100 on an
        /// exception, and returns the procedure's stamp through Tstamp.
        /// </summary>
        public void UpdateDocInfo(ref string desc, ref int wynik, int object_id, string DocName, string title, string CurrentPath, string Location, int Internal, ref Object Tstamp)
        {
            Reconnect();
            myCommand.CommandText = "spcxdb_updatedocinfo1";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input;
            p1.Value = usrID;
            SqlParameter p2 = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input;
            p2.Value = object_id;
            SqlParameter p3 = myCommand.Parameters.Add("@DocName", SqlDbType.VarChar, 255);
            p3.Direction = ParameterDirection.Input;
            p3.Value = DocName;
            SqlParameter p4 = myCommand.Parameters.Add("@Title", SqlDbType.VarChar, 255);
            p4.Direction = ParameterDirection.Input;
            p4.Value = title;
            SqlParameter p5 = myCommand.Parameters.Add("@CurrentPath", SqlDbType.VarChar, 255);
            p5.Direction = ParameterDirection.Input;
            p5.Value = CurrentPath;
            SqlParameter p6 = myCommand.Parameters.Add("@Location", SqlDbType.VarChar, 255);
            p6.Direction = ParameterDirection.Input;
            p6.Value = Location;
            SqlParameter p7 = myCommand.Parameters.Add("@Internal", SqlDbType.Int, 4);
            p7.Direction = ParameterDirection.Input;
            p7.Value = Internal;
            // The caller's 8-byte stamp is sent in. Because the parameter is InputOutput, the
            // value the procedure leaves in it can be read back after execution.
            SqlParameter p8 = myCommand.Parameters.Add("@TStamp", SqlDbType.Binary, 8);
            p8.Direction = ParameterDirection.InputOutput;
            p8.Value = Tstamp;
            SqlParameter p9 = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            p9.Direction = ParameterDirection.Input;
            p9.Value = ArchiDMSNET_Class.language_id;
            if (sqlTransaction != null)
                myCommand.Transaction = sqlTransaction;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = Convert.ToInt32(myCommand.Parameters["RETURN_VALUE"].Value);
                // The stamp is copied back only after a successful ExecuteNonQuery; after an
                // exception Tstamp keeps the caller's value. It is stored as object, so a DBNull
                // result passes through unchanged.
                Tstamp = myCommand.Parameters["@TStamp"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Moves a document (Original_ID) under NewParentClass_ID through spcxdb_changedocclass for
        /// the current user. It returns the status in wynik and the procedure's stamp in Tstamp,
        /// with -100 on any exception.
        /// </summary>
        public void Changedocclass(ref string desc, ref int wynik, int Original_ID, int NewParentClass_ID, ref object Tstamp)
        {
            Reconnect();
            myCommand.CommandText = "spcxdb_changedocclass";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input;
            p1.Value = usrID;
            SqlParameter p2 = myCommand.Parameters.Add("@Original_ID", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input;
            p2.Value = Original_ID;
            SqlParameter p3 = myCommand.Parameters.Add("@NewParentClass_ID", SqlDbType.Int, 4);
            p3.Direction = ParameterDirection.Input;
            p3.Value = NewParentClass_ID;
            SqlParameter p4 = myCommand.Parameters.Add("@TStamp", SqlDbType.Binary, 8);
            p4.Direction = ParameterDirection.InputOutput;
            p4.Value = Tstamp;
            if (sqlTransaction != null)
                myCommand.Transaction = sqlTransaction;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = Convert.ToInt32(myCommand.Parameters["RETURN_VALUE"].Value);
                // Unlike UpdateDocInfo, this casts to byte[]. A DBNull in @TStamp therefore throws
                // InvalidCastException after the procedure has run, and the general catch replaces
                // the status already read with -100.
                Tstamp = (Byte[])myCommand.Parameters["@TStamp"].Value;
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Uses the same status pattern as Changedocclass, but for a case: wynik gets the
        /// spCASE_changeCaseClass status, or -100 on an exception. No stamp is exchanged, and this
        /// method does not assign myCommand.Transaction.
        /// </summary>
        public void ChangeCaseClass(ref string desc, ref int wynik, int Original_ID, int NewParentClass_ID)
        {
            Reconnect();
            myCommand.CommandText = "spCASE_changeCaseClass";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input;
            p1.Value = usrID;
            SqlParameter p2 = myCommand.Parameters.Add("@Original_ID", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input;
            p2.Value = Original_ID;
            SqlParameter p3 = myCommand.Parameters.Add("@NewParentClass_ID", SqlDbType.Int, 4);
            p3.Direction = ParameterDirection.Input;
            p3.Value = NewParentClass_ID;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = Convert.ToInt32(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }
        /// <summary>
        /// Fills dt with object titles for the current user and one object. It uses the language_id
        /// argument instead of the static setting the other methods send, and writes desc only when
        /// Fill throws.
        /// </summary>
        public bool EnumCXDBObjectsTitle(ref string desc, ref DataTable dt, int Object_ID, int language_id)
        {
            Reconnect();
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_enumCXDBObjectsTitle";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            // Parameters.Add(...).Value leaves Direction at its default of Input, so these three
            // lines match the longer pattern used elsewhere.
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4).Value = usrID;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4).Value = Object_ID;
            myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2).Value = language_id;
            try
            {
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Removes one attribute from an object through spCXDB_DelObjectAtrib. true means
        /// ExecuteNonQuery completed and false means it threw, with the message in desc; the
        /// procedure's status is not consulted.
        /// </summary>
        public bool DelObjectAtrib(ref string desc, int Object_Id, int Attrib_ID)
        {
            Reconnect();
            myCommand.CommandText = "spCXDB_DelObjectAtrib";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input;
            p1.Value = usrID;
            SqlParameter p2 = myCommand.Parameters.Add("@Object_Id", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input;
            p2.Value = Object_Id;
            SqlParameter p3 = myCommand.Parameters.Add("@Attrib_ID", SqlDbType.Int, 4);
            p3.Direction = ParameterDirection.Input;
            p3.Value = Attrib_ID;
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                return false;
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies attribute values from an XML string to an object through
        /// spCXDB_updateAttribValueFromXml and returns the procedure's status. Failures use -1 and
        /// -2 rather than the -100 used by the other methods, so callers must test for these values
        /// here.
        /// </summary>
        public int UpdateAttribValueFromXml(ref string desc, int object_id, string dataset_xml)
        {
            Reconnect();
            int wynik = 0;
            myCommand.CommandText = "spCXDB_updateAttribValueFromXml";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p1 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input;
            p1.Value = usrID;
            SqlParameter p2 = myCommand.Parameters.Add("@Object_Id", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input;
            p2.Value = object_id;
            // The string is sent as SQL Server xml, so text that is not well-formed XML is
            // rejected by the server and ends in the -1 path.
            SqlParameter p3 = myCommand.Parameters.Add("@DataSet_xml", SqlDbType.Xml);
            p3.Direction = ParameterDirection.Input;
            p3.Value = dataset_xml;
            // Enlisted in the open sqlTransaction, if any, for the same reason as the other write
            // methods.
            if (sqlTransaction != null)
                myCommand.Transaction = sqlTransaction;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = Convert.ToInt32(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (SqlException ex)
            {
                desc = ex.Message;
                wynik = -1;
                // SQL Server error number 266 is singled out and reported as -2, so the caller can
                // tell it apart from every other SqlException, which gives -1.
                if (ex.Number == 266)
                    wynik = -2;
            }
            catch (Exception ex)
            {
                desc = ex.Message;
                wynik = -1;
            }
            return wynik;
        }
    }
}
