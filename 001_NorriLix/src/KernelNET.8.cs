using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using NorriLix_Class = NorriLix.ArchiDMSNET_Class;

namespace NorriLix
{
    public partial class KernelNET
    {

        ///////////////////////////////////////////////////////////////////////////////////////////////////////
        // CASE management

        #region Case Management

        // Creates a case (object of type document or file that represents a case within the application)
        //
        // Parameters:
        //    desc (output) - Error description (returned by the method call)
        //    wynik (output) - Result (setting to 0 means success)
        //    Parent_id - the ID of the parent object. If the parent object is 0 the new object will be attached to the root node of the selected system.
        //    name -  sets the name of an object that is to be created. It may be up to 64 characters long.
        //    PUser_ID - ID of the official.
        //    PFirm_ID - ID of the company.
        //    MainPetent - a user type.
        //    Class_ID - the value of the Class_ID property of the object class to which the title is assigned.
        //    title - the title of the case. Its maximum length is 255 characters.
        //    notice - the notice of the case. Its maximum length is 255 characters.
        //    revision - the revision number. Its maximum length is 8 characters.
        //    deadline - the deadline for handling the case.
        public void CreateCase(ref string desc, ref int wynik,
             Int32 Parent_id,
             string name, Int32 PUser_ID,
             Int32 PFirm_ID, Int32 MainPetent, Int32 Class_ID,
             string title = "", string notice = "", string revision = "", DateTime? Deadline = null)
        {
            // Reconnect runs first so myCommand is bound to a live connection before its text and
            // parameters are replaced; every method here reuses that one shared command object.
            Reconnect();

            myCommand.CommandText = "spCASE_create";
            // The shared command keeps the parameters of the previous call, so they are cleared
            // before new ones are added; without this, Add would fail on a duplicate name or send
            // stale values.
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            // The return value parameter is read back by the name "RETURN_VALUE" after execution,
            // so that name must stay in step with the lookup below.
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction=ParameterDirection.ReturnValue;

            SqlParameter param;
            param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            // The owner of the new case is always the logged in user held in usrID, not PUser_ID,
            // which only names the official.
            param.Value = usrID;

            param = myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = Parent_id;

            // A name longer than 64 characters is cut to the parameter size by ADO.NET rather than
            // rejected here.
            param = myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 64);
            param.Direction = ParameterDirection.Input;
            param.Value = name;

            param = myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = Class_ID;

            param = myCommand.Parameters.Add("@Title", SqlDbType.VarChar, 255);
            param.Direction = ParameterDirection.Input;
            param.Value = title;

            // An empty notice is sent as a null value, while a non-empty one goes through
            // unchanged; both branches add the same parameter so the procedure always receives
            // @notice.
            if (notice != "")
            {
                param = myCommand.Parameters.Add("@notice", SqlDbType.VarChar, 255);
                param.Direction = ParameterDirection.Input;
                param.Value = notice;
            }
            else
            {
                param = myCommand.Parameters.Add("@notice", SqlDbType.VarChar, 255);
                param.Direction = ParameterDirection.Input;
                // When a parameter's Value is null, ADO.NET omits it from the call, so the
                // procedure falls back to its own default for @notice instead of receiving an
                // explicit SQL NULL.
                param.Value = null;
            }

            // The revision follows the same rule as the notice: "" means no revision and is sent
            // as a null value.
            if (revision != "")
            {
                param = myCommand.Parameters.Add("@Revision", SqlDbType.VarChar, 8);
                param.Direction = ParameterDirection.Input;
                param.Value = revision;
            }
            else
            {
                param = myCommand.Parameters.Add("@Revision", SqlDbType.VarChar, 8);
                param.Direction = ParameterDirection.Input;
                param.Value = null;
            }

            param = myCommand.Parameters.Add("@Deadline", SqlDbType.DateTime, 8);
            param.Direction = ParameterDirection.Input;
            // A null Deadline leaves the parameter value null, so the case is created with
            // whatever deadline the procedure defaults to.
            param.Value = Deadline;

            // Zero is taken to mean "no official", so the ID is sent as a null value rather than
            // as 0.
            if (PUser_ID != 0)
            {
                param = myCommand.Parameters.Add("@PUser_ID", SqlDbType.Int, 4);
                param.Direction = ParameterDirection.Input;
                param.Value = PUser_ID;
            }
            else
            {
                param = myCommand.Parameters.Add("@PUser_ID", SqlDbType.Int, 4);
                param.Direction = ParameterDirection.Input;
                param.Value = null;
            }

            // Zero is likewise taken to mean "no company" and is sent as a null value.
            if (PFirm_ID != 0)
            {
                param = myCommand.Parameters.Add("@PFirm_ID", SqlDbType.Int, 4);
                param.Direction = ParameterDirection.Input;
                param.Value = PFirm_ID;
            }
            else
            {
                param = myCommand.Parameters.Add("@PFirm_ID", SqlDbType.Int, 4);
                param.Direction = ParameterDirection.Input;
                param.Value = null;
            }

            // MainPetent goes out as a SmallInt, so values outside the 16-bit range fail when the
            // command executes and are reported through the catch blocks below.
            param = myCommand.Parameters.Add("@MainPetent", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = MainPetent;

            param = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            // The language comes from the shared NorriLix_Class setting, so messages from the
            // procedure follow the language chosen for the whole application.
            param.Value = NorriLix_Class.language_id;

            // Only this method attaches an open transaction to the command; the other calls in
            // this region do not set it.
            if (sqlTransaction != null)
            {
                myCommand.Transaction = sqlTransaction;
            }

            try
            {
                myCommand.ExecuteNonQuery();
                // The return value is read only after ExecuteNonQuery completes; 0 means the case
                // was created.
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException sqle)
            {
                desc = sqle.Message;
                // Every failure, SQL or not, is reduced to -100, and the text is kept in desc;
                // desc is left unchanged on success, so callers should test wynik, not desc.
                wynik = -100;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -100;
            }
        }

        //This procedure notifies the system that a user changed her own password.
        // Parameters:
        //  desc  - An output parameter. It is used to return an error description.
        //  wynik - An output parameter of type Integer. To check whether the procedure finished successfully or not, verify the value of this parameter. If the parameter equals 0, the procedure finished successfully.
        //  OldPassword - A string containing the password that needs to be changed.
        //  NewPassword - a string containing the new password.
        // Return Value:
        //The function returns the same value as wynik: the result of the stored procedure, the SQL error number or -1 on other errors.
        public Int32 changeuserpassword(ref string desc, ref Int32 wynik, string OldPassword, string NewPassword)
        {

            Reconnect();

            myCommand.CommandText = "spcxdb_changeuserpassword";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;

            // Both null and "" become an empty string, so the procedure always receives an
            // @OldPassword value and never a null one.
            if (OldPassword == null || OldPassword == "")
            {
                // Passwords are sent as VarChar(14); longer values are cut to 14 characters by
                // ADO.NET before they reach the procedure.
                param = myCommand.Parameters.Add("@OldPassword", SqlDbType.VarChar, 14);
                param.Direction = ParameterDirection.Input;
                param.Value = "";
            }
            else
            {
                param = myCommand.Parameters.Add("@OldPassword", SqlDbType.VarChar, 14);
                param.Direction = ParameterDirection.Input;
                param.Value = OldPassword;
            }

            param = myCommand.Parameters.Add("@NewPassword", SqlDbType.VarChar, 14);
            param.Direction = ParameterDirection.Input;
            // NewPassword is passed as given; a null value here makes ADO.NET leave the parameter
            // out of the call.
            param.Value = NewPassword;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException sqle)
            {
                desc = sqle.Message;
                // Unlike the other methods, a SQL error here returns the server's error number,
                // not -100, so callers can tell the kinds of failure apart.
                wynik = sqle.Number;
            }
            catch (Exception e)
            {
                desc = e.Message;
                // Non-SQL failures return -1, which keeps them apart from positive SQL error
                // numbers.
                wynik = -1;
            }

            // The result is both stored in wynik and returned, so either may be checked.
            return wynik;
        }

        //Start a new circuit based on a circuit path
        //Parameters:
        //  desc (output) - Error description (returned by the method call)
        //  wynik (output) - Result (setting to 0 means success)
        //  object_id - the ID of the object for which the procedure will be executed                
        //  Path_id  - The Path_id property of the np_DvrPath object
        //  Comment - comment text
        //  PhaseUser_ID - User-phase assignment. Property ID_prev of the np_DvrPhaseHistory object
        public void StartDeliver(ref string desc, ref Int32 wynik, Int32 object_id,
            Int32 Path_id, string Comment = "", Int32 PhaseUser_ID = -1)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_startdeliver";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;

            param = myCommand.Parameters.Add("@Owner_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            // The circuit is started in the name of the logged in user held in usrID.
            param.Value = usrID;

            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = object_id;

            param = myCommand.Parameters.Add("@Path_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = Path_id;

            param = myCommand.Parameters.Add("@Comment", SqlDbType.VarChar, 255);
            param.Direction = ParameterDirection.Input;
            param.Value = Comment;

            // The default -1 means no phase user; the @User_ID parameter is then not added at all,
            // and the procedure applies its own default.
            if (PhaseUser_ID != -1)
            {
                param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
                param.Direction = ParameterDirection.Input;
                param.Value = PhaseUser_ID;
            }


            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException sqle)
            {
                desc = sqle.Message;
                wynik = -100;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -100;
            }
        }

        // Creates a deadline for a phase of a circuit
        //
        // Parameters:
        //    desc (output) - Error description (returned by the method call)
        //    wynik (output) - Result (setting to 0 means success)
        //    Phase_id - the ID of the phase for which the deadline will be created.
        //    object_id - the ID of the object for which the procedure will be executed
        //    FirstPhase - indicates whether the phase is the first phase in the circuit.
        //    Deadline - the date by which the phase ends
        //    CurUser_ID - the ID of the user who starts and creates the deadline.
        public void CreateDvrPhaseDeadline(ref string desc, ref Int32 wynik,
            Int32 Phase_id, string object_id, Int32 FirstPhase, string Deadline, Int32 CurUser_ID)
        {
            Reconnect();

            myCommand.CommandText = "spCASE_createDvrPhaseDeadline";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;

            param = myCommand.Parameters.Add("@Phase_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = Phase_id;

            // The object ID is passed here as a string in a VarChar(32), unlike the Int parameter
            // the other methods use for the same ID.
            param = myCommand.Parameters.Add("@object_id", SqlDbType.VarChar, 32);
            param.Direction = ParameterDirection.Input;
            param.Value = object_id;

            param = myCommand.Parameters.Add("@FirstPhase", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = FirstPhase;

            // CurUser_ID is an integer but goes out as VarChar(255), so it is converted to text
            // when the command is sent.
            param = myCommand.Parameters.Add("@CurUser_ID", SqlDbType.VarChar, 255);
            param.Direction = ParameterDirection.Input;
            param.Value = CurUser_ID;



            DateTime Deadline_val;
            // The deadline is parsed with the current culture; if the text does not parse,
            // @Deadline is not added and the procedure applies its own default. For example, "2"
            // parses only where the culture accepts it as a date, while "" never does.
            if (DateTime.TryParse(Deadline, out Deadline_val))
            {
                param = myCommand.Parameters.Add("@Deadline", SqlDbType.DateTime, 8);
                param.Direction = ParameterDirection.Input;
                param.Value = Deadline_val;
            }


            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException sqle)
            {
                desc = sqle.Message;
                wynik = -100;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -100;
            }
        }


        //End a circuit.
        //Parameters:
        //desc (output) - Error description (returned by the method call)
        //wynik (output) - Result (setting to 0 means success)
        //object_id - the ID of the object for which the procedure will be executed                 
        //Comment - comment text
        public void StopDeliver(ref string desc, ref Int32 wynik, Int32 object_id, string Comment)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_stopdeliver";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;

            param = myCommand.Parameters.Add("@User_Id", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            // The circuit is stopped in the name of the logged in user held in usrID.
            param.Value = usrID;

            param = myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = object_id;

            param = myCommand.Parameters.Add("@Comment", SqlDbType.VarChar, 255);
            param.Direction = ParameterDirection.Input;
            param.Value = Comment;

            param = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = NorriLix_Class.language_id;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException sqle)
            {
                desc = sqle.Message;
                wynik = -100;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -100;
            }

        }

        // Retrieves a list of circuit paths.
        //
        // Parameters:
        //   desc  - An output parameter. It is used to return an error description.
        //   dt    - A data set to which the list of paths will be assigned.
        // Return Value:
        //  The return value of the stored procedure, or -100 on error.
        public Int32 EnumDvrPaths(ref string desc, ref DataTable dt)
        {
            Reconnect();
            desc = "";
            // A new DataTable is always assigned, so on failure the caller gets an empty table,
            // not the one it passed in.
            dt = new DataTable();

            myCommand.Parameters.Clear();
            // The adapter is built from the shared command before its text is set; it holds a
            // reference to the command, not a copy, so the settings below still apply when Fill
            // runs.
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            myCommand.CommandText = "spCXDB_enumDvrPaths";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            try
            {
                // Fill opens and closes the connection if it is closed; if it was already open,
                // Fill leaves it open.
                da.Fill(dt);
            }
            catch (Exception e)
            {
                // All errors, SQL or not, become -100, and the message goes to desc, which is
                // cleared at the start so it holds only text from this call.
                desc = e.Message;
                return -100;
            }

            // The return value is read only after Fill has consumed all result sets, because an
            // output or return parameter is filled only once the results have been read.
            return (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        //Retrieves all circuit phases.
        //Parameters:
        //  desc  - An output parameter. It is used to return an error description.
        //  dt    - A data set to which the list of phases will be assigned.
        //Return Value:
        //The return value of the stored procedure, or -100 on error.
        public Int32 EnumAllDvrPhases(ref string desc, ref  DataTable dt)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();

            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            myCommand.CommandText = "spCXDB_enumAllDvrPhases";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            try
            {
                // As in EnumDvrPaths, the return value below is only valid once Fill has read all
                // the results.
                da.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return -100;
            }

            return (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
        }

        //Proceed to the next phase of a circuit.        
        //Parameters:
        //  desc (output) - Error description (returned by the method call)
        //  wynik (output) - Result (setting to 0 means success) 
        //  object_id - the ID of the object for which the procedure will be executed   
        //  Comment - comment text
        //  NewUser_ID    - the ID of the user to whom the document will be delivered when the phase expires.
        //  NewDeadline   - the deadline for the phase executed by a new user
        //  DeadlineComment - comment 
        public void Deliver(ref string desc, ref Int32 wynik, Int32 object_id,
            string Comment = "", Int32 NewUser_ID = -1, string NewDeadline = "", string DeadlineComment = "")
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_deliver";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;

            param = myCommand.Parameters.Add("@CurrUser_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            // The current user is always the logged in user held in usrID.
            param.Value = usrID;


            param = myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = object_id;


            param = myCommand.Parameters.Add("@Comment", SqlDbType.VarChar, 255);
            param.Direction = ParameterDirection.Input;
            param.Value = Comment;


            param = myCommand.Parameters.Add("@NewUser_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            // NewUser_ID is always sent, and the default -1 reaches the procedure as -1, not as a
            // missing value.
            param.Value = NewUser_ID;

            // When a deadline is given, its text is sent as a DateTime parameter and is converted
            // when the command runs, so text that cannot be read as a date fails there and is
            // reported as -100.
            if (NewDeadline != "")
            {
                param = myCommand.Parameters.Add("@NewDeadline", SqlDbType.DateTime, 8);
                param.Direction = ParameterDirection.Input;
                param.Value = NewDeadline;

                param = myCommand.Parameters.Add("@DeadlineComment", SqlDbType.VarChar, 255);
                param.Direction = ParameterDirection.Input;
                param.Value = DeadlineComment;
            }
            else
            {
                // With no deadline, both the deadline and its comment are sent as explicit SQL
                // NULLs (DBNull) so the parameters still reach the procedure; a given
                // DeadlineComment is dropped in that case.
                param = myCommand.Parameters.Add("@NewDeadline", SqlDbType.DateTime, 8);
                param.Direction = ParameterDirection.Input;
                param.Value = DBNull.Value;

                param = myCommand.Parameters.Add("@DeadlineComment", SqlDbType.VarChar, 255);
                param.Direction = ParameterDirection.Input;
                param.Value = DBNull.Value;
            }



            param = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = NorriLix_Class.language_id;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException sqle)
            {
                desc = sqle.Message;
                wynik = -100;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -100;
            }
        }

        //  Retrieves a list of languages.
        // Parameters:
        //   desc  - An output parameter. It is used to return an error description.
        //   dt    - A data set to which the list will be assigned.
        // Return Value:
        //   The return value of the stored procedure, or -100 on error.
        public Int32 EnumLanguages(ref string desc, ref DataTable dt)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();

            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            // The brackets are part of the procedure name as sent to the server, where they quote
            // the identifier.
            myCommand.CommandText = "[spCXDB_enumLanguages]";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            try
            {
                da.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return -100;
            }

            return (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
        }

        //This procedure is used to request a consultation.
        //Parameters:
        //  desc (output) - Error description (returned by the method call)
        //  wynik (output) - Result (setting to 0 means success)
        //  object_id - the ID of the object for which the procedure will be executed
        //  Consultant_ID - the ID of the consultant
        //  Request - the text of the consultation request
        public void RequestConsult(ref string desc, ref Int32 wynik, Int32 object_id,
            Int32 Consultant_ID, string Request = "")
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_requestconsult";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;

            param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            // The request is made in the name of the logged in user held in usrID.
            param.Value = usrID;

            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = object_id;

            param = myCommand.Parameters.Add("@Consultant_ID", SqlDbType.VarChar, 255);
            param.Direction = ParameterDirection.Input;
            // The consultant ID is an integer but is sent as VarChar(255) and converted to text.
            param.Value = Consultant_ID;

            // The request text is limited to 1000 characters; longer text is cut to that size by
            // ADO.NET.
            param = myCommand.Parameters.Add("@Request", SqlDbType.VarChar, 1000);
            param.Direction = ParameterDirection.Input;
            param.Value = Request;


            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException sqle)
            {
                desc = sqle.Message;
                wynik = -100;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -100;
            }
        }

        //Use this procedure to check what consultations a given consultant should give.
        //Parameters:        
        //  desc (output) - Error description (returned by the method call)
        //  dt    - A data set to which the list of consultations will be assigned.
        //  Consultant_ID - the ID of the consultant. If it is not specified the ID of the logged in user is used.
        //  object_id - the ID of the object for which the procedure will be executed
        public Int32 GetConsultantsForConsultant(ref string desc, ref DataTable dt, Int32 Consultant_ID = -1, Int32 object_id = -1)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();

            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            SqlParameter param;

            myCommand.CommandText = "spCXDB_getconsultsforconsultant";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            // The default -1 stands for the logged in user, so it is replaced by usrID before it
            // is sent.
            if (Consultant_ID == -1)
            {
                Consultant_ID = usrID;
            }

            param = myCommand.Parameters.Add("@Consultant_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = Consultant_ID;

            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            // object_id is always sent; the default -1 reaches the procedure as -1.
            param.Value = object_id;
            try
            {
                da.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return -100;
            }

            return (Int32)myCommand.Parameters["RETURN_VALUE"].Value;

        }

        //    Use this procedure to retrieve the content of a consultation request.
        //    Parameters:        
        //    desc (output) - Error description (returned by the method call)
        //    dt    - A data set to which the requests will be assigned.        
        //    object_id - the ID of an object for which you want to retrieve consultation requests.
        //    user_id  - the ID of the consulted employee for whom you want to retrieve consultation requests.
        public Int32 GetConsultRequest(ref string desc, ref DataTable dt, Int32 object_id, Int32 user_id = -1)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();

            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            SqlParameter param;

            myCommand.CommandText = "spCXDB_getconsultrequest";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = object_id;

            param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            // user_id is always sent; unlike the consultant lookup, the default -1 is not replaced
            // by the logged in user.
            param.Value = user_id;

            try
            {
                da.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return -100;
            }

            return (Int32)myCommand.Parameters["RETURN_VALUE"].Value;

        }


        //Get consults made.
        //Parameters:        
        //  desc (output) - Error description (returned by the method call)
        //  dt    - A data set to which the consultations will be assigned.        
        //  object_id - the ID of an object for which you want to retrieve consultations.
        //  Consultant_ID - the ID of the consultant.
        //  user_id  - the ID of the consulted employee for whom you want to retrieve consultations.
        public Int32 GetConsults(ref string desc, ref DataTable dt, Int32 object_id, Int32 Consultant_ID = -1, Int32 user_id = -1)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();

            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            SqlParameter param;

            myCommand.CommandText = "spCXDB_getconsults";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = object_id;

            param = myCommand.Parameters.Add("@Consultant_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            // Both Consultant_ID and user_id are sent as given, so their defaults of -1 reach the
            // procedure unchanged.
            param.Value = Consultant_ID;

            param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = user_id;

            try
            {
                da.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return -100;
            }

            return (Int32)myCommand.Parameters["RETURN_VALUE"].Value;

        }

        //This procedure is used to make a consultation.
        //Parameters:
        //  desc  - An output parameter. It is used to return an error description.
        //  wynik - An output parameter of type Integer. To check whether the procedure finished successfully or not, verify the value of this parameter. If the parameter equals 0, the procedure finished successfully.
        //  object_id - The ID of the object for which we want to make a consultation
        //  user_id -  the ID of the consulted employee for whom you want to make a consultation.
        //  Consult -  consultation results. 
        public void MakeConsult(ref string desc, ref Int32 wynik, Int32 object_id, Int32 user_id,
             string Consult)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_makeconsult";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;

            param = myCommand.Parameters.Add("@Consultant_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            // The consultation is recorded as given by the logged in user held in usrID.
            param.Value = usrID;

            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = object_id;

            param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = user_id;

            param = myCommand.Parameters.Add("@Consult", SqlDbType.VarChar, 1000);
            param.Direction = ParameterDirection.Input;
            // The consultation text is limited to 1000 characters; longer text is cut to that size
            // by ADO.NET.
            param.Value = Consult;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException sqle)
            {
                desc = sqle.Message;
                wynik = -100;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -100;
            }
        }

        //This procedure is executed at the end of a consultation. 
        //Parameters:
        //desc  - An output parameter. It is used to return an error description.
        //wynik - An output parameter of type Integer. To check whether the procedure finished successfully or not, verify the value of this parameter. If the parameter equals 0, the procedure finished successfully.
        //  object_id - The ID of the object for which we have given a consultation.        
        public void AfterConsult(ref string desc, ref Int32 wynik, Int32 object_id)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_afterconsult";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;

            param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            // The end of consultation is recorded for the logged in user held in usrID.
            param.Value = usrID;

            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = object_id;


            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (Int32)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException sqle)
            {
                desc = sqle.Message;
                wynik = -100;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -100;
            }
        }

        //Check the closure status of a connected case.
        //Parameters:
        //  desc (output) - Error description (returned by the method call)
        //  wynik (output) - Result (returned by the method call; 0 means success, and a negative value means an error) 
        //  blad (output) - Description of the case status check operation. Used as an output value for a stored procedure. 
        //  objectid - the ID of the object
        public Boolean IsLinkSprOpen(ref string desc, ref Int32 wynik, ref string blad, Int32 objectid)
        {
            Reconnect();

            myCommand.CommandText = "spCASE_checkLinkCaseStatus";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param;
            param = myCommand.Parameters.Add("@Child_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = objectid;

            param = myCommand.Parameters.Add("@Blad", SqlDbType.VarChar, 255);
            // @Blad is an output parameter; the value set here is not sent, and the procedure's
            // text is read back after execution.
            param.Direction = ParameterDirection.Output;
            param.Value = blad;

            param = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = NorriLix_Class.language_id;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
                // If the procedure leaves @Blad as NULL, its value is DBNull, which gives "".
                blad = Convert.ToString(myCommand.Parameters["@Blad"].Value);
            }
            catch (SqlException sqle)
            {
                desc = sqle.Message;
                wynik = -100;
                return false;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -100;
                return false;
            }

            // Any negative result, including -100 from the catch blocks, gives false; zero and
            // positive results give true, so wynik must be checked for the exact status.
            if (wynik < 0) return false;
            return true;
        }

        //Retrieves a list of circuit paths to which the logged in user (or a specified user) has access.
        // Parameters:
        //   desc  - An output parameter. It is used to return an error description.
        //   dt - A data set to which the list of paths will be assigned.
        //   UserID  - A user whose paths you want to list. If this parameter is not specified, the logged in user will be used.
        //   object_id  - An object whose paths you want to list.
        // Return Value:
        //   The return value of the stored procedure, or -100 on error.
        public Int32 GetDvrPathsForUser(ref string desc, ref DataTable dt, Int32 UserID = -1, Int32 object_id = -1)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();

            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            SqlParameter param;

            myCommand.CommandText = "spCXDB_enumDvrPathsForUser_new";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            // The default -1 stands for the logged in user, so it is replaced by usrID before it
            // is sent.
            if (UserID == -1)
            {
                UserID = usrID;
            }

            param = myCommand.Parameters.Add("@UserID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = UserID;

            param = myCommand.Parameters.Add("@ObjectID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            // object_id is always sent; the default -1 reaches the procedure as -1.
            param.Value = object_id;

            try
            {
                da.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return -100;
            }

            return (Int32)myCommand.Parameters["RETURN_VALUE"].Value;


        }

        //Retrieves a list of paths to which the logged in user (or a specified user) has access.
        // Parameters:
        //   desc  - An output parameter. It is used to return an error description.
        //   dt - A data set to which the list of paths will be assigned.
        //   UserID  - A user whose paths you want to list. If this parameter is not specified, the logged in user will be used.
        //   ObjectID  - An object whose paths you want to list.
        // Return Value:
        //   The return value of the stored procedure, or -100 on error.
        public Int32 GetPathsForUser(ref  string desc, ref DataTable dt, Int32 UserID = -1, Int32 ObjectID = -1)
        {
            Reconnect();
            desc = "";
            dt = new DataTable();

            myCommand.Parameters.Clear();
            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            SqlParameter param;

            myCommand.CommandText = "spCXDB_enumpathsforuser";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            // As in GetDvrPathsForUser, -1 is replaced by the logged in user; ObjectID is sent as
            // given, including -1.
            if (UserID == -1)
            {
                UserID = usrID;
            }

            param = myCommand.Parameters.Add("@UserID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = UserID;

            param = myCommand.Parameters.Add("@ObjectID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = ObjectID;

            try
            {
                da.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return -100;
            }

            return (Int32)myCommand.Parameters["RETURN_VALUE"].Value;

        }


        #endregion
    }
}
