/*
 * Wraps a set of SQL Server stored procedures as methods of KernelNET, and every method drives the
 * one shared command object, myCommand. Each method calls Reconnect, clears the previous call's
 * parameters and sets the procedure name. Most then add a RETURN_VALUE parameter and their inputs,
 * and run the command either through a SqlDataAdapter that fills a fresh DataTable or through
 * ExecuteNonQuery. Rows come back through a ref DataTable, and status codes through the return
 * value or a ref wynik. Most exception messages go into ref desc instead of being thrown. Every
 * call rewrites the same command's text and parameters, so RETURN_VALUE only reflects a method's
 * own execution when it is read right after that execution.
 */
using System;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

namespace NorriLix
{
    public partial class KernelNET
    {
        /// <summary>
        /// IsGroup returns true only when the procedure's return code is exactly 1. Any other code,
        /// or an exception during Fill, gives false, and only the exception case puts text in desc.
        /// dt still receives whatever rows the procedure selects when the answer is false. For
        /// example, return code 0 gives false with desc "" and rows left in dt.
        /// </summary>
        public bool IsGroup(ref string desc, ref DataTable dt, string GroupName, int Group_ID)
        {
            Reconnect();
            // desc and dt are reset before the call, so a caller reusing its variables never sees
            // text or rows left from an earlier call.
            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            // The adapter keeps a reference to myCommand itself as its select command. The
            // CommandText and parameters set on the following lines are therefore what Fill runs,
            // even though the adapter is created before them.
            SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_isGroup";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            // A ReturnValue parameter receives the integer from the procedure's RETURN statement.
            // With Fill, it is populated once the adapter has finished reading and has closed the
            // result reader.
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            this.myCommand.Parameters.Add("@GroupName", System.Data.SqlDbType.VarChar, 255).Value = GroupName;
            this.myCommand.Parameters.Add("@Group_ID", System.Data.SqlDbType.Int, 4).Value = Group_ID;
            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                return false;
            }
            // Unboxing straight to int works because an Int return parameter comes back as a boxed
            // Int32.
            if (((int) myCommand.Parameters["RETURN_VALUE"].Value) != 1)
            {
                return false;
            }
            else return true;
        }

        /// <summary>
        /// Unlike IsGroup, this uses ExecuteNonQuery, so any rows the procedure selects are
        /// discarded and only the return code matters: 1 means true, anything else false. An
        /// exception also yields false, and only a non-empty desc tells the two cases apart.
        /// </summary>
        public bool IsLastProjectRevision(ref string desc, int Parent_id)
        {
            Reconnect();
            desc = "";
            bool blnOut = false;
            myCommand.Parameters.Clear();
            this.myCommand.CommandText = "spCXDB_IsLastProjRevision";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            this.myCommand.Parameters.Add("@Parent_id", System.Data.SqlDbType.Int, 4).Value = Parent_id;
            try
            {
                this.myCommand.ExecuteNonQuery();
                blnOut = ((int) this.myCommand.Parameters["RETURN_VALUE"].Value) == 1 ? true : false;
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                return false;
            }
            return blnOut;
        }

        /// <summary>
        /// Returns the procedure's return code after loading its rows into dt, or -1 with desc set
        /// when Fill throws. A procedure that itself returns -1 can be told apart from a failure
        /// only by desc being empty.
        /// </summary>
        public int GetAdviserChangesHistory(ref string desc, ref DataTable dt, int Session_ID)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();

            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_getAdviserChangesHistory";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            this.myCommand.Parameters.Add("@Session_ID", System.Data.SqlDbType.Int, 4).Value = Session_ID;

            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                return -1;
            }
            return ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);
        }

        /// <summary>
        /// This method returns nothing and adds no RETURN_VALUE parameter, so success is judged
        /// only by dt's rows and by desc. desc is not cleared first, so after a successful call it
        /// still holds whatever the caller passed in.
        /// </summary>
        public void EnumDocClasses(ref string desc, ref DataTable dt, int Parent_ID, int Showtype = 0)
        {
            Reconnect();
            this.myCommand.CommandText = "spcxdb_enumdocclasses";
            this.myCommand.Parameters.Clear();
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("@Parent_ID", System.Data.SqlDbType.Int).Value = Parent_ID;
            this.myCommand.Parameters.Add("@Showtype", System.Data.SqlDbType.Int).Value = Showtype;
            // dt is replaced before the try, so on failure the caller gets an empty table rather
            // than its old one.
            dt = new DataTable();
            try
            {
                SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
                da.Fill(dt);
                return;
            }
            catch (System.Data.SqlClient.SqlException exc)
            {
                desc = exc.Message;
                return;
            }
            catch (System.Exception exc2)
            {
                desc = exc2.Message;
                return;
            }
        }

        /// <summary>
        /// Only SqlException is caught here, so any other exception from building the adapter or
        /// filling the table reaches the caller. desc is not reset on success, and Language_id
        /// defaults to 0 when omitted.
        /// </summary>
        public void EnumClassAttribs(ref string desc, ref DataTable dt, int Class_ID, int Language_id = 0)
        {
            Reconnect();
            this.myCommand.CommandText = "spcxdb_enumclassattribs";
            this.myCommand.Parameters.Clear();
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("@Class_ID", System.Data.SqlDbType.Int, 4).Value = Class_ID;
            this.myCommand.Parameters.Add("@Language_id", System.Data.SqlDbType.SmallInt, 2).Value = Language_id;
            dt = new DataTable();
            try
            {
                SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
                da.Fill(dt);
                return;
            }
            catch (System.Data.SqlClient.SqlException exc)
            {
                desc = exc.Message;
                return;
            }
        }

        /// <summary>
        /// Returns the procedure's return code with any selected rows in dt, or -1 with desc set on
        /// an exception. desc is not cleared on success, so callers should test the return value
        /// rather than desc.
        /// </summary>
        public int CheckApprovingAbility(ref string desc, ref DataTable dt, int Object_ID)
        {
            Reconnect();
            dt = new DataTable();
            this.myCommand.CommandText = "spCM_CheckApprovingAbility";
            this.myCommand.Parameters.Clear();
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            // Input is already the default direction of a SqlParameter, so setting it explicitly
            // here and in the methods below changes nothing about what is sent.
            SqlParameter lParam = this.myCommand.Parameters.Add("@Object_ID", System.Data.SqlDbType.Int, 4);
            lParam.Direction = ParameterDirection.Input;
            lParam.Value = Object_ID;
            SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
            try
            {
                da.Fill(dt);
            }
            catch (System.Data.SqlClient.SqlException exc)
            {
                desc = exc.Message;
                return -1;
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                return -1;
            }
            return ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);
        }

        public void StartApproval(ref string desc, ref int wynik, int object_id, int Path_id, string Comment = "", int PhaseUser_ID = -1, string AllOrigin = "0")
        {
            Reconnect();
            this.myCommand.CommandText = "spcxdb_startapproval";
            this.myCommand.Parameters.Clear();
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            SqlParameter lParam = this.myCommand.Parameters.Add("@Owner_ID", System.Data.SqlDbType.Int, 4);
            lParam.Direction = ParameterDirection.Input;
            lParam.Value = this.usrID;
            SqlParameter lParam2 = this.myCommand.Parameters.Add("@Object_ID", System.Data.SqlDbType.Int, 4);
            lParam2.Direction = ParameterDirection.Input;
            lParam2.Value = object_id;
            SqlParameter lParam3 = this.myCommand.Parameters.Add("@Path_ID", System.Data.SqlDbType.Int, 4);
            lParam3.Direction = ParameterDirection.Input;
            lParam3.Value = Path_id;
            SqlParameter lParam4 = this.myCommand.Parameters.Add("@Comment", System.Data.SqlDbType.VarChar, 255);
            lParam4.Direction = ParameterDirection.Input;
            // @Comment is declared VarChar 255, so ADO.NET sends at most the first 255 characters
            // of Comment.
            lParam4.Value = Comment;
            // Both branches add @User_ID with the value PhaseUser_ID, the default -1 included. The
            // parameter is therefore always present, and the procedure receives the plain integer
            // -1 when no phase user was given.
            if (PhaseUser_ID != -1)
            {
                SqlParameter lParam5 = this.myCommand.Parameters.Add("@User_ID", System.Data.SqlDbType.Int, 4);
                lParam5.Direction = ParameterDirection.Input;
                lParam5.Value = PhaseUser_ID;
            }
            else
            {
                SqlParameter lParam6 = this.myCommand.Parameters.Add("@User_ID", System.Data.SqlDbType.Int, 4);
                lParam6.Direction = ParameterDirection.Input;
                lParam6.Value = -1;
            }
            // With a declared size of 1, only the first character of AllOrigin is sent; the
            // default "0" fits exactly.
            SqlParameter lParam7 = this.myCommand.Parameters.Add("@AppOrign", System.Data.SqlDbType.VarChar, 1);
            lParam7.Direction = ParameterDirection.Input;
            lParam7.Value = AllOrigin;

            try
            {

                this.myCommand.ExecuteNonQuery();
                wynik = ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException exc)
            {
                desc = exc.Message;
                wynik = -1;
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                wynik = -1;
            }
        }

        /// <summary>
        /// Runs spCASE_createAppPhaseDeadline for Phase_id and object_id, and sets wynik to the
        /// return code or to -1 on an exception. CurUser_ID comes in as an argument here instead of
        /// being taken from usrID.
        /// </summary>
        public int createappphaseDeadline(ref string desc, ref int wynik, int Phase_id, int object_id,
            int FirstPhase,
            string Deadline, int CurUser_ID)
        {
            Reconnect();
            this.myCommand.CommandText = "spCASE_createAppPhaseDeadline";
            this.myCommand.Parameters.Clear();
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            SqlParameter lParam = this.myCommand.Parameters.Add("@Phase_ID", System.Data.SqlDbType.Int, 4);
            lParam.Direction = ParameterDirection.Input;
            lParam.Value = Phase_id;
            SqlParameter lParam2 = this.myCommand.Parameters.Add("@Object_ID", System.Data.SqlDbType.Int, 4);
            lParam2.Direction = ParameterDirection.Input;
            lParam2.Value = object_id;
            SqlParameter lParam3 = this.myCommand.Parameters.Add("@FiersPhase", System.Data.SqlDbType.Int, 4);
            lParam3.Direction = ParameterDirection.Input;
            lParam3.Value = FirstPhase;
            SqlParameter lParam4 = this.myCommand.Parameters.Add("@CurUser_ID", System.Data.SqlDbType.Int, 4);
            lParam4.Direction = ParameterDirection.Input;
            lParam4.Value = CurUser_ID;
            DateTime parsedDate;
            // DateTime.TryParse uses the current culture, so the same Deadline text can parse
            // differently on differently configured machines. When Deadline is empty or does not
            // parse, @deadline is left out of the parameter list and no error is reported.
            if (DateTime.TryParse(Deadline, out parsedDate))
            {
                SqlParameter lParam5 = this.myCommand.Parameters.Add("@deadline", System.Data.SqlDbType.DateTime, 8);
                lParam5.Direction = ParameterDirection.Input;
                lParam5.Value = parsedDate;
            }

            try
            {
                this.myCommand.ExecuteNonQuery();
                // wynik is both written through the ref and returned by the method, so a caller
                // may use either.
                wynik = ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException exc)
            {
                desc = exc.Message;
                wynik = -1;
                return wynik;
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                wynik = -1;
                return wynik;
            }
            return wynik;
        }

        public int approve(ref string desc, ref int wynik, int object_id, string comment = "", int NewUser_ID = -1, string NewDeadline = "", string DeadlineComment = "")
        {
            Reconnect();
            this.myCommand.CommandText = "spcxdb_approve";
            this.myCommand.Parameters.Clear();
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            SqlParameter lParam = this.myCommand.Parameters.Add("@CurrUser_ID", System.Data.SqlDbType.Int, 4);
            lParam.Direction = ParameterDirection.Input;
            lParam.Value = this.usrID;
            SqlParameter lParam2 = this.myCommand.Parameters.Add("@Object_ID", System.Data.SqlDbType.Int, 4);
            lParam2.Direction = ParameterDirection.Input;
            lParam2.Value = object_id;
            SqlParameter lParam3 = this.myCommand.Parameters.Add("@Comment", System.Data.SqlDbType.VarChar, 255);
            lParam3.Direction = ParameterDirection.Input;
            lParam3.Value = comment;
            // Both branches send @NewUser_ID with NewUser_ID's value, so -1 reaches the procedure
            // as an ordinary integer rather than as NULL.
            if (NewUser_ID != -1)
            {
                SqlParameter lParam4 = this.myCommand.Parameters.Add("@NewUser_ID", System.Data.SqlDbType.Int, 4);
                lParam4.Direction = ParameterDirection.Input;
                lParam4.Value = NewUser_ID;
            }
            else
            {
                SqlParameter lParam5 = this.myCommand.Parameters.Add("@NewUser_ID", System.Data.SqlDbType.Int, 4);
                lParam5.Direction = ParameterDirection.Input;
                lParam5.Value = -1;
            }
            // Only an exact empty string counts as no deadline. A whitespace-only NewDeadline
            // still goes to DateTime.Parse and lands in the FormatException branch.
            if(NewDeadline!="")
            {
                SqlParameter lParam6 = this.myCommand.Parameters.Add("@NewDeadline", System.Data.SqlDbType.DateTime, 8);
                lParam6.Direction = ParameterDirection.Input;
                // A string that does not parse sets desc and -1, like the call's own errors.
                try
                {
                    lParam6.Value =DateTime.Parse(NewDeadline);
                }
                catch (System.FormatException exc)
                {
                    desc = exc.Message;
                    wynik = -1;
                    return wynik;
                }
                // @DeadlineComment carries DeadlineComment only when a deadline is given, and its
                // declared size cuts the text to 220 characters.
                SqlParameter lParam7 = this.myCommand.Parameters.Add("@DeadlineComment", System.Data.SqlDbType.VarChar, 220);
                lParam7.Direction = ParameterDirection.Input;
                lParam7.Value = DeadlineComment;
            }
            else
            {
                // A C# null Value, unlike DBNull.Value, makes ADO.NET send these two parameters as
                // not supplied rather than as SQL NULL.
                SqlParameter lParam6 = this.myCommand.Parameters.Add("@NewDeadline", System.Data.SqlDbType.DateTime, 8);
                lParam6.Direction = ParameterDirection.Input;
                lParam6.Value = null;
                SqlParameter lParam7 = this.myCommand.Parameters.Add("@DeadlineComment", System.Data.SqlDbType.VarChar, 220);
                lParam7.Direction = ParameterDirection.Input;
                lParam7.Value = null;
            }
            // The language comes from the static ArchiDMSNET_Class.language_id, read at call time,
            // not from an argument.
            SqlParameter lParam8 = this.myCommand.Parameters.Add("@Language_id", System.Data.SqlDbType.SmallInt, 2);
            lParam8.Direction = ParameterDirection.Input;
            lParam8.Value = ArchiDMSNET_Class.language_id;

            try
            {
                this.myCommand.ExecuteNonQuery();
                wynik = ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException exc)
            {
                desc = exc.Message;
                wynik = -1;
                return wynik;
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                wynik = -1;
                return wynik;
            }
            return wynik;
        }

        /// <summary>
        /// Builds the same procedure call and parameters as approve, but runs it through Fill, so
        /// the rows the procedure selects land in dt. wynik is read only after Fill completes, and
        /// the same value is returned.
        /// </summary>
        public int SpCaseApprove(ref string desc, ref int wynik, ref DataTable dt, int object_id, string comment = "", int NewUser_ID = -1, string NewDeadline = "", string DeadlineComment = "")
        {
            Reconnect();
            this.myCommand.CommandText = "spcxdb_approve";
            this.myCommand.Parameters.Clear();
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            SqlParameter lParam = this.myCommand.Parameters.Add("@CurrUser_ID", System.Data.SqlDbType.Int, 4);
            lParam.Direction = ParameterDirection.Input;
            lParam.Value = this.usrID;
            SqlParameter lParam2 = this.myCommand.Parameters.Add("@Object_ID", System.Data.SqlDbType.Int, 4);
            lParam2.Direction = ParameterDirection.Input;
            lParam2.Value = object_id;
            SqlParameter lParam3 = this.myCommand.Parameters.Add("@Comment", System.Data.SqlDbType.VarChar, 255);
            lParam3.Direction = ParameterDirection.Input;
            lParam3.Value = comment;
            if (NewUser_ID != -1)
            {
                SqlParameter lParam4 = this.myCommand.Parameters.Add("@NewUser_ID", System.Data.SqlDbType.Int, 4);
                lParam4.Direction = ParameterDirection.Input;
                lParam4.Value = NewUser_ID;
            }
            else
            {
                SqlParameter lParam5 = this.myCommand.Parameters.Add("@NewUser_ID", System.Data.SqlDbType.Int, 4);
                lParam5.Direction = ParameterDirection.Input;
                lParam5.Value = -1;
            }
            if (NewDeadline != "")
            {
                SqlParameter lParam6 = this.myCommand.Parameters.Add("@NewDeadline", System.Data.SqlDbType.DateTime, 8);
                lParam6.Direction = ParameterDirection.Input;
                try
                {
                    lParam6.Value = DateTime.Parse(NewDeadline);
                }
                catch (System.FormatException exc)
                {
                    desc = exc.Message;
                    wynik = -1;
                    return wynik;
                }
                SqlParameter lParam7 = this.myCommand.Parameters.Add("@DeadlineComment", System.Data.SqlDbType.VarChar, 220);
                lParam7.Direction = ParameterDirection.Input;
                lParam7.Value = DeadlineComment;
            }
            else
            {
                SqlParameter lParam6 = this.myCommand.Parameters.Add("@NewDeadline", System.Data.SqlDbType.DateTime, 8);
                lParam6.Direction = ParameterDirection.Input;
                lParam6.Value = null;
                SqlParameter lParam7 = this.myCommand.Parameters.Add("@DeadlineComment", System.Data.SqlDbType.VarChar, 220);
                lParam7.Direction = ParameterDirection.Input;
                lParam7.Value = null;
            }
            SqlParameter lParam8 = this.myCommand.Parameters.Add("@Language_id", System.Data.SqlDbType.SmallInt, 2);
            lParam8.Direction = ParameterDirection.Input;
            lParam8.Value = ArchiDMSNET_Class.language_id;
            SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
            // dt is replaced only here, after all parameters are built. An early return from the
            // NewDeadline parse error therefore leaves the caller's table exactly as it was.
            dt = new DataTable();
            try
            {
                da.Fill(dt);
                wynik = ((int)this.myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException exc)
            {
                desc = exc.Message;
                wynik = -1;
                return wynik;
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                wynik = -1;
                return wynik;
            }
            return wynik;
        }

        /// <summary>
        /// Fills dt from spCXDB_enumAppPhasesDeadline for object_id. It returns the return code, or
        /// -1 with desc set on an exception. AppSession_ID -1 is the sentinel for leaving the
        /// session out.
        /// </summary>
        public int EnumAppPhasesDeadLine(ref string desc, ref DataTable dt, int object_id, int AppSession_ID = -1)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            this.myCommand.Parameters.Clear();
            SqlParameter lParam;
            SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_enumAppPhasesDeadline";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            // lParam is reused for each parameter in turn; each assignment only changes which
            // parameter the following lines configure.
            lParam = this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int);
            lParam.Direction = ParameterDirection.ReturnValue;
            lParam = this.myCommand.Parameters.Add("@object_id", System.Data.SqlDbType.Int, 4);
            lParam.Value = object_id;
            lParam = this.myCommand.Parameters.Add("@AppSession_ID", System.Data.SqlDbType.Int, 4);
            // The sentinel -1 becomes a C# null Value, which ADO.NET sends as not supplied rather
            // than as SQL NULL or as -1.
            if (AppSession_ID == -1)
            {
                lParam.Value = null;
            }
            else
            {
                lParam.Value = AppSession_ID;
            }
            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                return -1;
            }
            return ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);
        }

        public int EnumDeliverPhasesDeadline(ref string desc, ref DataTable dt, int object_id, int DvrSession_ID = -1)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            this.myCommand.Parameters.Clear();
            SqlParameter lParam;
            SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_enumDeliverPhasesDeadline";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            lParam = this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int);
            lParam.Direction = ParameterDirection.ReturnValue;
            lParam = this.myCommand.Parameters.Add("@object_id", System.Data.SqlDbType.Int, 4);
            lParam.Value = object_id;
            lParam = this.myCommand.Parameters.Add("@DVRSession_ID", System.Data.SqlDbType.Int, 4);
            if (DvrSession_ID == -1)
            {
                lParam.Value = null;
            }
            else
            {
                lParam.Value = DvrSession_ID;
            }
            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                return -1;
            }
            return ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);
        }

        /// <summary>
        /// Returns the procedure's return code with the rows for Original_ID in dt, or -1 with desc
        /// set when anything in Fill throws. desc is "" after a successful call.
        /// </summary>
        public int EnumAccessEntries(ref string desc, ref DataTable dt, int Original_ID)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_enumaccessentries";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            this.myCommand.Parameters.Add("@Original_ID", System.Data.SqlDbType.Int, 4).Value = Original_ID;
            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                return -1;
            }
            return ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);
        }

        public int EnumLeadBlobs(ref string desc, ref DataTable dt, int object_id)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_enumleadblobs";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            this.myCommand.Parameters.Add("@Object_ID", System.Data.SqlDbType.Int, 4).Value = object_id;
            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                return -1;
            }
            return ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);
        }

        /// <summary>
        /// Uses the same pattern for spCXDB_enumdochistory. dt is a new table on every call, so
        /// rows from earlier calls never accumulate in it.
        /// </summary>
        public int EnumDocHistory(ref string desc, ref DataTable dt, int object_id)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_enumdochistory";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            this.myCommand.Parameters.Add("@Object_ID", System.Data.SqlDbType.Int, 4).Value = object_id;
            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                return -1;
            }
            return ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);
        }

        public int GetProjProp(ref string desc, ref DataTable dt, int object_id)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_GetProjProp";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            this.myCommand.Parameters.Add("@User_ID", System.Data.SqlDbType.Int, 4).Value = this.usrID;
            this.myCommand.Parameters.Add("@Object_ID", System.Data.SqlDbType.Int, 4).Value = object_id;
            this.myCommand.Parameters.Add("@Language_id", System.Data.SqlDbType.Int, 4).Value =
                ArchiDMSNET_Class.language_id;
            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                return -1;
            }
            return ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);
        }

        /// <summary>
        /// Fills dt with the rows spCXDB_EmumObjectEmailStuff returns for object_id. The procedure
        /// name is used exactly as spelled, so it must match the database object's name.
        /// </summary>
        public int EnumObjectEmailStuff(ref string desc, ref DataTable dt, int object_id)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_EmumObjectEmailStuff";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            this.myCommand.Parameters.Add("@Object_ID", System.Data.SqlDbType.Int, 4).Value = object_id;
            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                return -1;
            }
            return ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);
        }

        /// <summary>
        /// Takes no inputs, and RETURN_VALUE is the only parameter. Parameters.Clear still matters,
        /// so that inputs left from a previous call are not sent along.
        /// </summary>
        public int EnumAllUsrsAndGroups(ref string desc,ref DataTable dt)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_enumallusrsandgroups";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                return -1;
            }
            return ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);

        }

        public int LangEnumDocAttribs(ref string desc, ref DataTable dt, int object_id, bool TitleOnly = false)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_Langenumdocattribs";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            this.myCommand.Parameters.Add("@Object_ID", System.Data.SqlDbType.Int, 4).Value = object_id;
            // @TitleOnly is added only when TitleOnly is true. When it is false, the parameter is
            // left out entirely rather than sent as 0.
            if (TitleOnly)
            {
                this.myCommand.Parameters.Add("@TitleOnly", System.Data.SqlDbType.Bit, 1).Value = 1;
            }
            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                return -1;
            }
            return ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);
        }

        public int EnumDocAttribs(ref string desc, ref DataTable dt, int object_id, int language_id)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spcxdb_enumdocattribs";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            this.myCommand.Parameters.Add("@Object_ID", System.Data.SqlDbType.Int, 4).Value = object_id;
            // @Class_ID gets a C# null Value, so it is sent as not supplied. Unlike GetProjProp
            // and the approval methods, the language here comes from the caller's language_id
            // argument.
            this.myCommand.Parameters.Add("@Class_ID", System.Data.SqlDbType.Int, 4).Value = null;
            this.myCommand.Parameters.Add("@Language_id", System.Data.SqlDbType.SmallInt, 2).Value = language_id;
            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                return -1;
            }
            return ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);
        }

        public int GetRevisionInfo(ref string desc, ref DataTable dt, int object_id, string revision)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_getrevisioninfo";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            this.myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction =
                ParameterDirection.ReturnValue;
            this.myCommand.Parameters.Add("@Object_ID", System.Data.SqlDbType.Int, 4).Value = object_id;
            // @Revision has a declared size of 8, so a longer revision string is cut to its first
            // 8 characters before it is sent.
            this.myCommand.Parameters.Add("@Revision", System.Data.SqlDbType.VarChar, 8).Value = revision;
            try
            {
                da.Fill(dt);
            }
            catch (System.Exception exc)
            {
                desc = exc.Message;
                return -1;
            }
            return ((int) this.myCommand.Parameters["RETURN_VALUE"].Value);
        }
    }
}
