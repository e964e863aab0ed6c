/*
 * Wraps a set of SQL Server stored procedures for user settings, user groups, document class
 * attributes and attribute dictionary entries, with one public method per procedure. Every method
 * calls Reconnect and then reuses the shared myCommand: it clears the old parameters, sets
 * CommandText and CommandType, adds a RETURN_VALUE parameter and the inputs, and runs the
 * procedure with ExecuteNonQuery or through a SqlDataAdapter that fills a DataTable. Results come
 * back through ref arguments. wynik carries the return code or a row value, -100 is the usual
 * failure code, and desc gets the exception message only on failure. Because every call overwrites
 * myCommand's text and parameters, two calls running at once on one instance would corrupt each
 * other. GetClassInfo is the one method that returns a bool instead of filling wynik.
 */
using NorriLix;
using System;
using System.Data;
using System.Data.SqlClient;

namespace NorriLix
{
    public partial class KernelNET
    {
        //Funkcja zmieniajaca parametry uzytkownika
        public void ChangeUserSettings(ref string desc, ref int wynik, int user_id,
            string username, string emailname, string emailprofile, string emailpwd,  byte userappprivs)
        {
            // Sends user_id and the settings to spcxdb_changeusersettings. On success wynik is the
            // procedure's return code and desc keeps whatever the caller passed in. userappprivs
            // is widened from byte to a 4-byte Int parameter, so every value from 0 to 255 arrives
            // unchanged.
            Reconnect();
            myCommand.CommandText = "spcxdb_changeusersettings";
            // myCommand still holds the parameters of whichever method ran before, so clearing
            // them is required. Without it the stale parameters would be sent along with the new
            // ones, and the same applies in every method below.
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            // This parameter is what later lets wynik be read through Parameters["RETURN_VALUE"].
            // With ReturnValue direction the name is only a lookup key in the collection and is
            // not sent to the procedure.
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p_user_id = myCommand.Parameters.Add("@user_id", SqlDbType.Int, 4); p_user_id.Direction = ParameterDirection.Input; p_user_id.Value = user_id;
            SqlParameter p_username = myCommand.Parameters.Add("@username", SqlDbType.VarChar, 50); p_username.Direction = ParameterDirection.Input; p_username.Value = username;
            // The VarChar sizes set how much is transmitted: only the first 64 characters of
            // emailname reach the server, and the same holds for username at 50, and for
            // emailprofile and emailpwd at 32.
            SqlParameter p_emailname = myCommand.Parameters.Add("@emailname", SqlDbType.VarChar, 64); p_emailname.Direction = ParameterDirection.Input; p_emailname.Value = emailname;
            SqlParameter p_emailprofile = myCommand.Parameters.Add("@emailprofile", SqlDbType.VarChar, 32); p_emailprofile.Direction = ParameterDirection.Input; p_emailprofile.Value = emailprofile;
            SqlParameter p_emailpwd = myCommand.Parameters.Add("@emailpwd", SqlDbType.VarChar, 32); p_emailpwd.Direction = ParameterDirection.Input; p_emailpwd.Value = emailpwd;
            SqlParameter p_userappprivs = myCommand.Parameters.Add("@userappprivs", SqlDbType.Int, 4); p_userappprivs.Direction = ParameterDirection.Input; p_userappprivs.Value = userappprivs;
            // Reconnect and the parameter setup run outside the try, so any exception they raise
            // reaches the caller directly instead of being turned into -100.
            try
            {
                // The return value is read only after ExecuteNonQuery has completed, because
                // SqlClient fills return parameters when the call finishes.
                myCommand.ExecuteNonQuery();
                wynik = (int)(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                // On failure the message goes to desc, and wynik then holds a negative code in
                // place of a return value.
                desc = ex.Message;
                // SQL error 15023 sets wynik to -15023, which keeps it apart from the generic
                // -100 that any other SQL error sets.
                if (ex.Number == 15023)
                    wynik = -ex.Number;
                else
                    wynik = -100;
            }
            catch (System.Exception ex)
            {
                // Catches anything else raised inside the try, including an InvalidCastException
                // from the (int) cast above, and reports it as -100 just like a generic SQL error.
                desc = ex.Message;
                wynik = -100;
            }
        }
        //Funkcja dodajaca uzytkownika do grupy
        public void AddGroupMember(ref string desc, ref int wynik, int user_id, int Group_ID)
        {
            // Passes user_id and Group_ID to spcxdb_addgroupmember. Unlike ChangeUserSettings,
            // every SQL error here collapses to -100, so callers can tell error kinds apart only
            // through desc.
            Reconnect();
            myCommand.CommandText = "spcxdb_addgroupmember";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            // Group_ID is added before User_ID. With CommandType.StoredProcedure, SqlClient binds
            // values by parameter name, so this order need not match the procedure's declaration.
            SqlParameter p_Group_ID = myCommand.Parameters.Add("@Group_ID", SqlDbType.Int, 4); p_Group_ID.Direction = ParameterDirection.Input; p_Group_ID.Value = Group_ID;
            SqlParameter p_User_ID = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4); p_User_ID.Direction = ParameterDirection.Input; p_User_ID.Value = user_id;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }
        //Funkcja usuwajaca zdefiniowana grupe 
        public void DeleteUserGroup(ref string desc, ref int wynik, int Group_ID)
        {
            // Passes only Group_ID to spcxdb_deleteusergroup. wynik is the return code on success
            // and -100 on any caught failure.
            Reconnect();
            myCommand.CommandText = "spcxdb_deleteusergroup";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p_Group_ID = myCommand.Parameters.Add("@Group_ID", SqlDbType.Int, 4); p_Group_ID.Direction = ParameterDirection.Input; p_Group_ID.Value = Group_ID;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }
        //Funkcja pozwalajaca stworzyc nowa grupe uzytkownikow
        public void CreateUserGroup(ref string desc, ref int wynik, string GroupName)
        {
            // Sends only a name to spcxdb_createusergroup, with no ID. On success whatever the
            // procedure returns becomes wynik.
            Reconnect();
            myCommand.CommandText = "spcxdb_createusergroup";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            // @groupname is VarChar(50), so a name longer than 50 characters is cut to its first
            // 50 before it reaches the procedure.
            SqlParameter p_groupname = myCommand.Parameters.Add("@groupname", SqlDbType.VarChar, 50); p_groupname.Direction = ParameterDirection.Input; p_groupname.Value = GroupName;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                desc = ex.Message;
                // As in ChangeUserSettings, SQL error 15023 is mapped to -15023 and other SQL
                // errors to -100.
                if (ex.Number == 15023)
                    wynik = -ex.Number;
                else
                    wynik = -100;
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }
        //Funkcja pobierajaca informacje o danej klasie dokumentu
        public bool GetClassInfo(ref string desc, ref DataTable dt, int Class_ID, int language_id = -1)
        {
            // Reports success as its bool result and hands the rows back in dt. The RETURN_VALUE
            // parameter is added but never read, so the procedure's return code plays no part in
            // the outcome.
            Reconnect();
            // dt is replaced before anything can fail, so after a false result the caller holds
            // this new table, never the one it passed in.
            dt = new DataTable();
            myCommand.Parameters.Clear();
            // The adapter is built before CommandText and the parameters are set. It keeps the
            // same myCommand object as its SelectCommand, so those later settings still apply when
            // Fill runs.
            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_getclassinfo";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(
                "@Class_ID", SqlDbType.Int, 4).Value = Class_ID;
            // -1 marks "no language given" and is swapped for ArchiDMSNET_Class.language_id. So
            // GetClassInfo(ref d, ref t, 7) sends that current value, while GetClassInfo(ref d,
            // ref t, 7, 2) sends 2.
            if (language_id == -1)
            {
                language_id = ArchiDMSNET_Class.language_id;
            }
            myCommand.Parameters.Add(
                "@Language_id", SqlDbType.SmallInt, 2).Value = language_id;
            try
            {
                // Fill loads the procedure's first result set into dt. Any exception, SQL or not,
                // is caught below and becomes a false result with desc set.
                myDataAdapter.Fill(dt);
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes a full attribute definition for class Class_ID to spCXDB_addDocClassAttrib. wynik
        /// is taken from the Attrib_ID column of the first returned row rather than from the return
        /// code. The language always comes from ArchiDMSNET_Class.language_id, with no per-call
        /// override as UpdateAttInfo has, and RecentId defaults to 0 when omitted.
        /// </summary>
        public void AddDocClassAttrib(ref string desc, ref int wynik, int Class_ID, string name, int Type_ID, string mask, int Dictionary, int DictType, string QueryText, int req,
                                        int EditApproved, int MultiSelect, int RecentId = 0)
        {
            Reconnect();
            // dt is local, so the returned rows are dropped once wynik has been taken from them.
            DataTable dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_addDocClassAttrib";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter p_Class_ID = myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4); p_Class_ID.Direction = ParameterDirection.Input; p_Class_ID.Value = Class_ID;
            SqlParameter p_name = myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32); p_name.Direction = ParameterDirection.Input; p_name.Value = name;
            // Type_ID, req, EditApproved and MultiSelect are int arguments sent as SmallInt
            // parameters, so their values have to fit the range -32768 to 32767.
            SqlParameter p_Type_ID = myCommand.Parameters.Add("@Type", SqlDbType.SmallInt, 2); p_Type_ID.Direction = ParameterDirection.Input; p_Type_ID.Value = Type_ID;
            SqlParameter p_mask = myCommand.Parameters.Add("@Mask", SqlDbType.VarChar, 255); p_mask.Direction = ParameterDirection.Input; p_mask.Value = mask;
            SqlParameter p_Dictionary = myCommand.Parameters.Add("@Dictionary", SqlDbType.Int, 4); p_Dictionary.Direction = ParameterDirection.Input; p_Dictionary.Value = Dictionary;
            SqlParameter p_DictType = myCommand.Parameters.Add("@DictType", SqlDbType.Int, 4); p_DictType.Direction = ParameterDirection.Input; p_DictType.Value = DictType;
            SqlParameter p_QueryText = myCommand.Parameters.Add("@QueryText", SqlDbType.VarChar, 255); p_QueryText.Direction = ParameterDirection.Input; p_QueryText.Value = QueryText;
            SqlParameter p_Req = myCommand.Parameters.Add("@Req", SqlDbType.SmallInt, 2); p_Req.Direction = ParameterDirection.Input; p_Req.Value = req;
            SqlParameter p_EditApproved = myCommand.Parameters.Add("@EditApproved", SqlDbType.SmallInt, 2); p_EditApproved.Direction = ParameterDirection.Input; p_EditApproved.Value = EditApproved;
            SqlParameter p_MultiSelect = myCommand.Parameters.Add("@MultiSelect", SqlDbType.SmallInt, 2); p_MultiSelect.Direction = ParameterDirection.Input; p_MultiSelect.Value = MultiSelect;
            SqlParameter p_RecentId = myCommand.Parameters.Add("@RecentId", SqlDbType.SmallInt, 4); p_RecentId.Direction = ParameterDirection.Input; p_RecentId.Value = RecentId;
            // The language is read from ArchiDMSNET_Class.language_id at the moment of the call,
            // so changing that field between calls changes what is sent.
            SqlParameter p_Ln = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2); p_Ln.Direction = ParameterDirection.Input; p_Ln.Value = ArchiDMSNET_Class.language_id;

            try
            {
                // Fill is used instead of ExecuteNonQuery because the result comes from the
                // returned row, not from RETURN_VALUE.
                myDataAdapter.Fill(dt);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
                // The early return skips the row reading below, so wynik stays -100 and is not
                // overwritten with 0.
                return;
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
                return;
            }
            // After a successful call wynik comes only from the Attrib_ID column of the first
            // row. No rows, or a NULL there, gives 0. For example, a first row with Attrib_ID 57
            // gives wynik = 57.
            if (dt.Rows.Count == 0)
            {
                wynik = 0;
            }
            else if (!Convert.IsDBNull(dt.Rows[0]["Attrib_ID"]))
            {
                wynik = Convert.ToInt32(dt.Rows[0]["Attrib_ID"]);
            }
            else
            {
                wynik = 0;
            }
        }
        /*
         *  Update atrybut info
         */
        public void UpdateAttInfo(ref string desc, ref int wynik, int AttribID, string name, int Type_ID, string mask, int Dictionary, int DictType, string QueryText, int req,
                                        int EditApproved, int MultiSelect, int Ln = -1)
        {
            // Sends the same descriptive fields as AddDocClassAttrib to spcxdb_updateattinfo,
            // keyed by AttribID instead of Class_ID and without RecentId. Because it runs
            // ExecuteNonQuery, wynik here is the procedure's return code, not a row value.
            Reconnect();
            myCommand.Parameters.Clear();
            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_updateattinfo";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter p_AttribID = myCommand.Parameters.Add("@AttribID", SqlDbType.Int, 4); p_AttribID.Direction = ParameterDirection.Input; p_AttribID.Value = AttribID;
            SqlParameter p_name = myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32); p_name.Direction = ParameterDirection.Input; p_name.Value = name;
            SqlParameter p_Type_ID = myCommand.Parameters.Add("@Type", SqlDbType.SmallInt, 2); p_Type_ID.Direction = ParameterDirection.Input; p_Type_ID.Value = Type_ID;
            SqlParameter p_mask = myCommand.Parameters.Add("@Mask", SqlDbType.VarChar, 255); p_mask.Direction = ParameterDirection.Input; p_mask.Value = mask;
            SqlParameter p_Dictionary = myCommand.Parameters.Add("@Dictionary", SqlDbType.SmallInt, 2); p_Dictionary.Direction = ParameterDirection.Input; p_Dictionary.Value = Dictionary;
            SqlParameter p_DictType = myCommand.Parameters.Add("@DictType", SqlDbType.Int, 4); p_DictType.Direction = ParameterDirection.Input; p_DictType.Value = DictType;
            SqlParameter p_QueryText = myCommand.Parameters.Add("@QueryText", SqlDbType.VarChar, 255); p_QueryText.Direction = ParameterDirection.Input; p_QueryText.Value = QueryText;
            SqlParameter p_Req = myCommand.Parameters.Add("@Req", SqlDbType.SmallInt, 2); p_Req.Direction = ParameterDirection.Input; p_Req.Value = req;
            SqlParameter p_EditApproved = myCommand.Parameters.Add("@EditApproved", SqlDbType.SmallInt, 2); p_EditApproved.Direction = ParameterDirection.Input; p_EditApproved.Value = EditApproved;
            SqlParameter p_MultiSelect = myCommand.Parameters.Add("@MultiSelect", SqlDbType.SmallInt, 2); p_MultiSelect.Direction = ParameterDirection.Input; p_MultiSelect.Value = MultiSelect;
            // Follows the same -1 convention as GetClassInfo: -1 becomes the current
            // ArchiDMSNET_Class.language_id, and any other value is sent as given, so Ln = 3 sends
            // 3.
            if (Ln == -1)
                Ln = ArchiDMSNET_Class.language_id;
            SqlParameter p_Ln = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2); p_Ln.Direction = ParameterDirection.Input; p_Ln.Value = Ln;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Passes Class_ID and Attrib_ID to spCXDB_deleteOneDocClassAttrib. It has the same
        /// signature and error handling as DeleteLowerDocClassAttrib and DeleteDocClassAttrib and
        /// differs only in the procedure it names, so what gets removed is decided entirely in the
        /// database.
        /// </summary>
        public void DeleteOneDocClassAttrib(ref string desc, ref int wynik, int Class_ID, int Attrib_ID)  //dziedziczace
        {
            Reconnect();
            myCommand.CommandText = "spCXDB_deleteOneDocClassAttrib";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p_Class_ID = myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4); p_Class_ID.Direction = ParameterDirection.Input; p_Class_ID.Value = Class_ID;
            SqlParameter p_Attrib_ID = myCommand.Parameters.Add("@Attrib_ID", SqlDbType.Int, 4); p_Attrib_ID.Direction = ParameterDirection.Input; p_Attrib_ID.Value = Attrib_ID;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Same call shape as DeleteOneDocClassAttrib, but against
        /// spCXDB_deleteLowerDocClassAttrib. wynik is its return code, or -100 when any exception
        /// is caught.
        /// </summary>
        public void DeleteLowerDocClassAttrib(ref string desc, ref int wynik, int Class_ID, int Attrib_ID)  //dziedziczace
        {
            Reconnect();
            myCommand.CommandText = "spCXDB_deleteLowerDocClassAttrib";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p_Class_ID = myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4); p_Class_ID.Direction = ParameterDirection.Input; p_Class_ID.Value = Class_ID;
            SqlParameter p_Attrib_ID = myCommand.Parameters.Add("@Attrib_ID", SqlDbType.Int, 4); p_Attrib_ID.Direction = ParameterDirection.Input; p_Attrib_ID.Value = Attrib_ID;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }

        //Funkcja usuwajaca atrybut dla danej klasy dokumentu
        public void DeleteDocClassAttrib(ref string desc, ref int wynik, int Class_ID, int Attrib_ID)
        {
            // Third variant of the same two-ID call, sent to spcxdb_deletedocclassattrib. On
            // success wynik is that procedure's return code.
            Reconnect();
            myCommand.CommandText = "spcxdb_deletedocclassattrib";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p_Class_ID = myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4); p_Class_ID.Direction = ParameterDirection.Input; p_Class_ID.Value = Class_ID;
            SqlParameter p_Attrib_ID = myCommand.Parameters.Add("@Attrib_ID", SqlDbType.Int, 4); p_Attrib_ID.Direction = ParameterDirection.Input; p_Attrib_ID.Value = Attrib_ID;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Sends value and AttribID to spCXDB_checkAttribDictionaryGroup and reports only the
        /// return code in wynik. Because ExecuteNonQuery is used, any result set the procedure
        /// produces is discarded.
        /// </summary>
        public void CheckAttribDictionaryGroup(ref string desc, ref int wynik, int AttribID, string value, int lang = -1)
        {
            Reconnect();
            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_checkAttribDictionaryGroup";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p_AttribID = myCommand.Parameters.Add("@AttribID", SqlDbType.Int, 4); p_AttribID.Direction = ParameterDirection.Input; p_AttribID.Value = AttribID;
            SqlParameter p_value = myCommand.Parameters.Add("@Value", SqlDbType.VarChar, 255); p_value.Direction = ParameterDirection.Input; p_value.Value = value;
            // There is no replacement step for lang, so the default of -1 reaches the procedure as
            // -1 and is left for the procedure to interpret.
            SqlParameter p_lang = myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4); p_lang.Direction = ParameterDirection.Input; p_lang.Value = lang;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }
        public void CheckAttribDictionary(ref string desc, ref DataTable dt, ref int wynik, int AttribID, string value, string grouptitle, int dic_id, int lang = -1)
        {
            Reconnect();
            dt = new DataTable();
            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_checkAttribDictionary";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p_AttribID = myCommand.Parameters.Add("@AttribID", SqlDbType.Int, 4); p_AttribID.Direction = ParameterDirection.Input; p_AttribID.Value = AttribID;
            SqlParameter p_value = myCommand.Parameters.Add("@Value", SqlDbType.VarChar, 255); p_value.Direction = ParameterDirection.Input; p_value.Value = value;
            SqlParameter p_gruptitle = myCommand.Parameters.Add("@gruptile", SqlDbType.VarChar, 255); p_gruptitle.Direction = ParameterDirection.Input; p_gruptitle.Value = grouptitle;
            SqlParameter p_dic_id = myCommand.Parameters.Add("@dic_id", SqlDbType.Int, 4); p_dic_id.Direction = ParameterDirection.Input; p_dic_id.Value = dic_id;
            SqlParameter p_lang = myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4); p_lang.Direction = ParameterDirection.Input; p_lang.Value = lang;
            try
            {
                // The return code is read only after Fill, because SqlClient sets return
                // parameters once the result set has been read to the end and the reader closed,
                // which Fill does before it returns.
                myDataAdapter.Fill(dt);
                wynik = (int)(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                // On failure dt stays the fresh table created above, wynik becomes -100 and desc
                // receives the message.
                desc = ex.Message;
                wynik = -100;
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Passes a dictionary value for AttribID to spCXDB_createDictEntry. The defaults dic_id =
        /// 0, grouptitle = "" and lang = -1 are sent as they are, so an omitted group title arrives
        /// as an empty VarChar, not as NULL.
        /// </summary>
        public void CreateDictEntry(ref string desc, ref int wynik, int AttribID, string value, int dic_id = 0, string grouptitle = "", int lang = -1)
        {
            Reconnect();
            myCommand.CommandText = "spCXDB_createDictEntry";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p_AttribID = myCommand.Parameters.Add("@AttribID", SqlDbType.Int, 4); p_AttribID.Direction = ParameterDirection.Input; p_AttribID.Value = AttribID;
            SqlParameter p_value = myCommand.Parameters.Add("@Value", SqlDbType.VarChar, 255); p_value.Direction = ParameterDirection.Input; p_value.Value = value;
            SqlParameter p_dic_id = myCommand.Parameters.Add("@Dic_id", SqlDbType.Int, 4); p_dic_id.Direction = ParameterDirection.Input; p_dic_id.Value = dic_id;
            SqlParameter p_gruptitle = myCommand.Parameters.Add("@gruptile", SqlDbType.VarChar, 255); p_gruptitle.Direction = ParameterDirection.Input; p_gruptitle.Value = grouptitle;
            // Here the language goes as SmallInt, so lang has to fit -32768 to 32767.
            SqlParameter p_lang = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2); p_lang.Direction = ParameterDirection.Input; p_lang.Value = lang;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Works like CheckAttribDictionary without the value and group title. It fills dt from
        /// spCXDB_checkAttribGroup for AttribID and dic_id, then reads the return code into wynik
        /// once Fill has finished.
        /// </summary>
        public void CheckAttribGroup(ref string desc, ref DataTable dt, ref int wynik, int AttribID, int dic_id, int lang = -1)
        {
            Reconnect();
            dt = new DataTable();
            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_checkAttribGroup";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p_AttribID = myCommand.Parameters.Add("@AttribID", SqlDbType.Int, 4); p_AttribID.Direction = ParameterDirection.Input; p_AttribID.Value = AttribID;
            SqlParameter p_dic_id = myCommand.Parameters.Add("@dic_id", SqlDbType.Int, 4); p_dic_id.Direction = ParameterDirection.Input; p_dic_id.Value = dic_id;
            SqlParameter p_lang = myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4); p_lang.Direction = ParameterDirection.Input; p_lang.Value = lang;
            try
            {
                myDataAdapter.Fill(dt);
                wynik = (int)(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Lists the dictionary entries of attribute AttribID from spCXDB_enumDictEntries into dt,
        /// with wynik as the return code. It is the only method here that passes the SQL error
        /// number through: after a SQL failure wynik is that number negated, for example error 208
        /// gives -208. Non-SQL failures still give -100.
        /// </summary>
        public void EnumDictEntries(ref string desc, ref DataTable dt, ref int wynik, int AttribID,
          string IfIsOnlyOne = "0",   //0=albo wszystkie wersje jezykowe
                                        //1=tylko w aktualnym jezyku
          int Parent_id = 0, // join to parent level
          int lang = 0, // join to language level only
          int object_id = 0) //object id
        {
            Reconnect();
            dt = new DataTable();
            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_enumDictEntries";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter p_AttribID = myCommand.Parameters.Add("@Attrib_ID", SqlDbType.Int, 4); p_AttribID.Direction = ParameterDirection.Input; p_AttribID.Value = AttribID;
            // IfIsOnlyOne is normalised to a single character. Exactly "0" sends "0", and anything
            // else, including "1", "yes" or null, sends "1".
            if (IfIsOnlyOne != "0")
            {
                SqlParameter p_IfIsOnlyOne = myCommand.Parameters.Add("@IfIsOnlyOne", SqlDbType.Char, 1); p_IfIsOnlyOne.Direction = ParameterDirection.Input; p_IfIsOnlyOne.Value = "1";
            }
            else
            {
                SqlParameter p_ifIsOnlyOne = myCommand.Parameters.Add("@IfIsOnlyOne", SqlDbType.Char, 1); p_ifIsOnlyOne.Direction = ParameterDirection.Input; p_ifIsOnlyOne.Value = "0";
            }
            SqlParameter p_Parent_id = myCommand.Parameters.Add("@Parent_id", SqlDbType.Int, 4); p_Parent_id.Direction = ParameterDirection.Input; p_Parent_id.Value = Parent_id;
            // lang defaults to 0 here, not -1, and is never replaced by
            // ArchiDMSNET_Class.language_id, so omitting it sends 0. Parent_id and object_id
            // likewise send 0 when omitted.
            SqlParameter p_Lang = myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4); p_Lang.Direction = ParameterDirection.Input; p_Lang.Value = lang;
            SqlParameter p_oid = myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4); p_oid.Direction = ParameterDirection.Input; p_oid.Value = object_id;
            try
            {
                myDataAdapter.Fill(dt);
                wynik = (int)(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                desc = ex.Message;
                wynik = -ex.Number;
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }

        public void UpdateDictGr(ref string desc, ref int wynik, int AttribID, int dic_id = -1, string grouptitle = "", string OlderGroupTitle = "", int lang = -1)
        {
            Reconnect();
            myCommand.CommandText = "spCXDB_UpdateDictGr";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p_AttribID = myCommand.Parameters.Add("@AttribID", SqlDbType.Int, 4); p_AttribID.Direction = ParameterDirection.Input; p_AttribID.Value = AttribID;
            SqlParameter p_dic_id = myCommand.Parameters.Add("@Dic_id", SqlDbType.Int, 4); p_dic_id.Direction = ParameterDirection.Input; p_dic_id.Value = dic_id;
            SqlParameter p_gruptitle = myCommand.Parameters.Add("@gruptile", SqlDbType.VarChar, 255); p_gruptitle.Direction = ParameterDirection.Input; p_gruptitle.Value = grouptitle;
            SqlParameter p_ElderGruptile = myCommand.Parameters.Add("@ElderGruptile", SqlDbType.VarChar, 255); p_ElderGruptile.Direction = ParameterDirection.Input; p_ElderGruptile.Value = OlderGroupTitle;
            SqlParameter p_lang = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2); p_lang.Direction = ParameterDirection.Input; p_lang.Value = lang;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }
        /// <summary>
        /// Passes AttribID and dic_id to spcxdb_deletedictentry. Neither has a default, so both
        /// must be given, and wynik is the return code or -100.
        /// </summary>
        public void DeleteDictEntry(ref string desc, ref int wynik, int AttribID, int dic_id)
        {
            Reconnect();
            myCommand.CommandText = "spcxdb_deletedictentry";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter p_AttribID = myCommand.Parameters.Add("@AttribID", SqlDbType.Int, 4); p_AttribID.Direction = ParameterDirection.Input; p_AttribID.Value = AttribID;
            SqlParameter p_Dic_ID = myCommand.Parameters.Add("@Dic_ID", SqlDbType.Int, 4); p_Dic_ID.Direction = ParameterDirection.Input; p_Dic_ID.Value = dic_id;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)(myCommand.Parameters["RETURN_VALUE"].Value);
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
            catch (System.Exception ex)
            {
                desc = ex.Message;
                wynik = -100;
            }
        }
    }
}
