/*
 * Wraps a set of stored procedures and ad hoc SQL queries for cases, filters, searches, history,
 * settings, images, deletion and revisions as methods on the shared KernelNET command object.
 * Every method calls Reconnect first, then clears and refills the parameters of the one myCommand,
 * sets its text and type, and runs it either through a SqlDataAdapter into a fresh DataTable or
 * through ExecuteNonQuery. Because myCommand is shared, the next call here discards the previous
 * call's parameters, so output values must be read before another method runs. Exceptions raised
 * while running the command are caught: the message goes into the ref desc, and the method returns
 * false, reports -100 through its int result, or, for GetGlobalSetting_XML, only sets desc.
 */
using System;
using System.Data.SqlClient;
using System.Data;

namespace NorriLix
{
	public partial class KernelNET
	{

        #region Caseman

        /// <summary>
        /// Runs spCASE_IsOpinInCase for the given object, session and opinion group name, fills dt
        /// with whatever rows it returns and returns the procedure's return code. On any exception
        /// the message goes to desc and -100 is returned, so -100 is the failure marker a caller
        /// checks for.
        /// </summary>
        public int IsOpinInCase(ref string desc, ref DataTable dt, Int32 object_id, Int32 Session_ID, string OpinGroupName)
        {
            Reconnect();
            int wynik = 0;
            // dt is replaced before the call, so on failure the caller gets an empty table rather
            // than its previous one.
            dt = new DataTable();
            // The adapter holds a reference to myCommand as its select command, so the text and
            // parameters set below are the ones Fill uses.
            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);

            myCommand.CommandText = "spCASE_IsOpinInCase";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            // The return value parameter has to be registered for the procedure's return code to
            // be readable afterwards; the name RETURN_VALUE is only the key used to look it up
            // after Fill.
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input; param.Value = object_id;
            SqlParameter param_sess = myCommand.Parameters.Add("@Session_ID", SqlDbType.Int, 4);
            param_sess.Direction = ParameterDirection.Input; param_sess.Value = Session_ID;
            SqlParameter param_ogn = myCommand.Parameters.Add("@OpinGroupName", SqlDbType.VarChar, 255);
            param_ogn.Direction = ParameterDirection.Input; param_ogn.Value = OpinGroupName;
            
            try
            {
                myDataAdapter.Fill(dt);
                // The return value can be read here because Fill closes its data reader once the
                // rows are read; if it was not set, the cast throws and the general catch turns
                // that into -100.
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ee)
            {
                desc = ee.Message;
                return -100;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                return -100;
            }
            return wynik;
        }
        #endregion

        #region DATA section

        /// <summary>
        /// Fills dt from spCXDB_getAllCause for the current usrID and the given object in the
        /// ArchiDMSNET_Class language, and reports the procedure's return code through wynik, or
        /// -100 with the message in desc on any exception.
        /// </summary>
        public void GetAllCause(ref string desc, ref int wynik, ref DataTable dt, Int32 object_id)
        {
            Reconnect();
            dt = new DataTable();
            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);

            myCommand.CommandText = "spCXDB_getAllCause";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input; param.Value = usrID;
            SqlParameter paramObj_id = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            paramObj_id.Direction = ParameterDirection.Input; paramObj_id.Value = object_id;
            SqlParameter langParam = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            // The language comes from the static ArchiDMSNET_Class.language_id, not from an
            // argument of this method.
            langParam.Direction = ParameterDirection.Input; langParam.Value = ArchiDMSNET_Class.language_id;
            try
            {
                myDataAdapter.Fill(dt);
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
        }

        public Int32 EnumFilter(ref string desc, ref DataTable dt, Int32 object_id, string QueryStr, Int32 FilterSortType = 0, Int32 STType = 0
            , Int32 PrvsOnly = 1, Int32 language_id = 0, Int32 show_with_privs_and_noprivs = 1)
        {
            Reconnect();
            int wynik = 0;
            // STType is folded into the sort type by addition, so FilterSortType 2 with STType 1
            // is sent as @SortType 3; only the sum reaches the procedure.
            FilterSortType = FilterSortType + STType;
            dt = new DataTable();

            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_enumFilter";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter param = myCommand.Parameters.Add("@User_ID", System.Data.SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input; param.Value = usrID;
            
            SqlParameter paramObj_ID = myCommand.Parameters.Add("@ProjObject_ID", System.Data.SqlDbType.Int, 4);
            paramObj_ID.Direction = ParameterDirection.Input; paramObj_ID.Value = object_id;
            // An empty QueryStr is replaced by a default query selecting object_id from Vsprawa
            // rows in the current ArchiDMSNET_Class language with Status at most 1 for the current
            // usrID. Only the empty string triggers this; null does not equal it.
            if (QueryStr == "")
                QueryStr = "SELECT object_id FROM Vsprawa VSP WHERE Language_id ='" + ArchiDMSNET_Class.language_id + "' AND Status <= 1 AND (User_ID = " + usrID + ")";
            // @QueryStr is declared VarChar 2000, so a longer query string is cut to that length
            // when sent.
            SqlParameter paramQS2 = myCommand.Parameters.Add("@QueryStr", System.Data.SqlDbType.VarChar, 2000);
            paramQS2.Direction = ParameterDirection.Input; paramQS2.Value = QueryStr;
            SqlParameter paramSortType = myCommand.Parameters.Add("@SortType", System.Data.SqlDbType.Int, 4);
            paramSortType.Direction = ParameterDirection.Input; paramSortType.Value = FilterSortType;
            SqlParameter paramPrOnly = myCommand.Parameters.Add("@PrvsOnly", System.Data.SqlDbType.Int, 4);
            paramPrOnly.Direction = ParameterDirection.Input; paramPrOnly.Value = PrvsOnly;
            // @Language_id takes the language_id argument, 0 when omitted, not the
            // ArchiDMSNET_Class.language_id that the default query above uses.
            SqlParameter langParam = myCommand.Parameters.Add("@Language_id", System.Data.SqlDbType.SmallInt, 2);
            langParam.Direction = ParameterDirection.Input; langParam.Value = language_id;
            SqlParameter paramPrOnly2 = myCommand.Parameters.Add("@show_with_privs_and_noprivs", System.Data.SqlDbType.SmallInt, 2);
            paramPrOnly2.Direction = ParameterDirection.Input; paramPrOnly2.Value = show_with_privs_and_noprivs;

            try
            {
                myDataAdapter.Fill(dt);
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                wynik = -100;
            }

            return wynik;

        }

        /// <summary>
        /// Fills dt from spcxdb_enumclassdocuments for a class, the current user and the current
        /// language. The return code is registered but not read: true only means Fill did not
        /// throw, and false comes with the message in desc.
        /// </summary>
        public bool GetClassDocs(ref string desc, ref DataTable dt, int Class_ID)
        {
            Reconnect();
            dt = new DataTable();
            // Parameters are cleared before the adapter is built here; the order does not matter,
            // because the adapter reads myCommand's state only when Fill runs.
            myCommand.Parameters.Clear();

            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_enumclassdocuments";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            // Values are set directly and Direction keeps its default of Input, which matches the
            // explicit Input set in the methods above.
            myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4).Value = Class_ID;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4).Value = usrID;
            myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2).Value = ArchiDMSNET_Class.language_id;
            try
            {
                myDataAdapter.Fill(dt);
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                return false;
            }
            return true;
        }//GetClassDocs

        /// <summary>
        /// Same pattern as GetClassDocs but calls spcxdb_enumClassSpraw for the class, filling dt
        /// and reporting success only as the absence of an exception.
        /// </summary>
        public bool GetClassSpraw(ref string desc, ref DataTable dt, int Class_ID)
        {
            Reconnect();
            dt = new DataTable();
            myCommand.Parameters.Clear();

            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_enumClassSpraw";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4).Value = Class_ID;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4).Value = usrID;
            myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2).Value = ArchiDMSNET_Class.language_id;
            try
            {
                myDataAdapter.Fill(dt);
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                return false;
            }
            return true;
        }//GetClassSpraw

        public bool GetDocHistory(ref string desc, ref DataTable dt, Int32 object_id)
        {
            Reconnect();
            dt = new DataTable();
            myCommand.Parameters.Clear();

            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_enumdochistory";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4).Value = object_id;
            try
            {
                myDataAdapter.Fill(dt);
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                return false;
            }
            return true;
        }//GetDocHistory

        public bool GetSprawaHistory(ref string desc, ref DataTable dt, Int32 object_id, int stype = 1)
        {
            Reconnect();
            dt = new DataTable();
            myCommand.Parameters.Clear();

            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCASE_enumHistory";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4).Value = object_id;
            myCommand.Parameters.Add("@type", SqlDbType.Int, 4).Value = stype;
            try
            {
                myDataAdapter.Fill(dt);
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                return false;
            }
            return true;
        }//GetSprawaHistory

        /// <summary>
        /// Runs a search into dt in one of two ways, chosen by SearchType. Any value other than 2
        /// calls spcxdb_dosearch with the current user, the search type, MultiParam, the current
        /// language and the two date strings; 2 ignores all of those and runs sqlpar as SQL text.
        /// Success means only that Fill did not throw.
        /// </summary>
        public bool DoSearch(ref string desc, ref DataTable dt, int SearchType, int MultiParam = -1, string sqlpar = "",
                string OpDate1V = "", string OpDate2V = "")
        {
            Reconnect();
            dt = new DataTable();
            // Clearing here leaves the text branch with no parameters at all, so sqlpar has to be
            // complete SQL with no @ placeholders.
            myCommand.Parameters.Clear();

            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            if (SearchType != 2)
            {
                myCommand.CommandText = "spcxdb_dosearch";
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
                myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4).Value = usrID;
                myCommand.Parameters.Add("@searchType", SqlDbType.Int, 4).Value = SearchType;
                myCommand.Parameters.Add("@multiparam", SqlDbType.Int, 4).Value = MultiParam;
                myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2).Value = ArchiDMSNET_Class.language_id;
                // The dates are sent as VarChar 20 strings, not typed dates, so their format is
                // whatever the caller passes; empty strings are sent when they are omitted.
                myCommand.Parameters.Add("@OpDate1V", SqlDbType.VarChar, 20).Value = OpDate1V;
                myCommand.Parameters.Add("@OpDate2V", SqlDbType.VarChar, 20).Value = OpDate2V;
            }
            else
            {
                // With SearchType 2 the command text is the caller's sqlpar unchanged; MultiParam,
                // OpDate1V and OpDate2V are not used on this path.
                myCommand.CommandText = sqlpar;
                myCommand.CommandType = CommandType.Text;
            }

            try
            {
                myDataAdapter.Fill(dt);
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                return false;
            }
            return true;
        }//Dosearch
        
        /// <summary>
        /// Runs QueryStr directly as SQL text with no parameters and fills dt. Unlike EnumFilter
        /// there is no default query, so an empty QueryStr reaches Fill, which throws, and the
        /// message ends up in desc with false returned.
        /// </summary>
        public bool EnumFilter_New(ref string desc, ref DataTable dt, string QueryStr)
        {
            Reconnect();
            dt = new DataTable();
            myCommand.Parameters.Clear();

            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = QueryStr;
            myCommand.CommandType = CommandType.Text;
            
            try
            {
                myDataAdapter.Fill(dt);
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                return false;
            }
            return true;
        }//EnumFilter_New



        #endregion //DATA

        #region ADMINISTRATION

        /// <summary>
        /// Gets from spCXDB_countFileSize a size, a count and a subfolder count for an object, with
        /// the recursive flag and docExt filter, and returns them through the three ref longs. The
        /// caller's current values are sent as the starting values of the InputOutput parameters;
        /// true means all three were read back.
        /// </summary>
        public bool CountFileSize(ref string desc, int object_id, int recursive, string docExt,
            ref long size, ref long count, ref long countSubfolders)
        {
            Reconnect();
            // desc is cleared up front, unlike the other methods here, so after a true result desc
            // is empty.
            desc = "";
            myCommand.CommandText = "spCXDB_countFileSize";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@object_id", SqlDbType.Int).Value = object_id;
            myCommand.Parameters.Add("@recursive", SqlDbType.Int).Value = recursive;
            myCommand.Parameters.Add("@docExt", SqlDbType.VarChar, 64).Value = docExt;
            SqlParameter sizeParam = myCommand.Parameters.Add("@size", SqlDbType.BigInt);
            sizeParam.Direction = ParameterDirection.InputOutput; sizeParam.Value = size;
            SqlParameter countParam = myCommand.Parameters.Add("@count", SqlDbType.BigInt);
            countParam.Direction = ParameterDirection.InputOutput; countParam.Value = count;
            SqlParameter countSubfoldersParam = myCommand.Parameters.Add("@countSubfolders", SqlDbType.BigInt);
            countSubfoldersParam.Direction = ParameterDirection.InputOutput; countSubfoldersParam.Value = countSubfolders;
            try
            {
                // ExecuteNonQuery is used because the results come back in the output parameters,
                // not as rows.
                myCommand.ExecuteNonQuery();
                // The conversions run one after another, so if a later output is NULL the Convert
                // call throws after the earlier refs were already updated, giving false with size
                // or count possibly already changed.
                size = System.Convert.ToInt64(myCommand.Parameters["@size"].Value);
                count = System.Convert.ToInt64(myCommand.Parameters["@count"].Value);
                countSubfolders = System.Convert.ToInt64(myCommand.Parameters["@countSubfolders"].Value);
            }
            catch (SqlException ee)
            {
                desc = ee.Message;
                return false;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Calls spCXDB_getMenuState with a list of user ids as text plus one user id, and turns
        /// the return code into a bool: true only when it is exactly 1. Any other code gives false
        /// with desc untouched, while an exception gives false with the message in desc, so desc is
        /// what tells the two apart. The rows Fill reads go into a local table and are discarded.
        /// </summary>
        public bool GetMenuState(ref string desc, string userIDString, int userID)
        {
            Reconnect();
            int wynik = 0;
            DataTable dt = new DataTable();
            myCommand.Parameters.Clear();

            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_getMenuState";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            // userIDString is sent as text in whatever format the caller built; the 100-character
            // size limits how many ids fit.
            myCommand.Parameters.Add("@Users_ids", SqlDbType.VarChar, 100).Value = userIDString;
            myCommand.Parameters.Add("@User_id", SqlDbType.Int, 4).Value = userID;

            try
            {
                myDataAdapter.Fill(dt);
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                return false;
            }

            if (wynik == 1)
                return true;
            return false;
        }//GetMenuState

        /// <summary>
        /// Stores an XML string under a key for a user via spCXDB_setGlobalSetting_XML and returns
        /// true once ExecuteNonQuery completes without throwing; the procedure's return code is not
        /// inspected.
        /// </summary>
        public bool SetGlobalSetting_XML(ref string desc, int user_id, string key, string xml)
        {
            Reconnect();
            myCommand.Parameters.Clear();
            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_setGlobalSetting_XML";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@key", SqlDbType.VarChar, 50).Value = key;
            // @xml is typed Xml, so a string that is not well-formed XML is rejected by the server
            // and comes back as false with the message in desc.
            myCommand.Parameters.Add("@xml", SqlDbType.Xml).Value = xml;
            // When DefaultUser is set, the caller's user_id is overridden with 0, so the setting
            // is written for user 0; GetGlobalSetting_XML applies the same rule, so reads and
            // writes agree.
            if (DefaultUser)
                user_id = 0;
            myCommand.Parameters.Add("@user_id", SqlDbType.Int, 4).Value = user_id;
            try
            {
                myCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
            }
            return false;

        }//SetGlobalSetting_XML


        /// <summary>
        /// Reads the setting rows for a key and user from spCXDB_getGlobalSetting_XML into dt. It
        /// returns nothing, so a failure is visible only through desc, and unlike most methods here
        /// no return value parameter is registered; user_id is -1 when omitted.
        /// </summary>
        public void GetGlobalSetting_XML(ref string desc, ref DataTable dt, string key, Int32 user_id = -1)
        {
            Reconnect();
            myCommand.CommandText = "spCXDB_getGlobalSetting_XML";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("@key", System.Data.SqlDbType.VarChar, 50).Value = key;
            if (DefaultUser)
                user_id = 0;
            myCommand.Parameters.Add("@user_id", System.Data.SqlDbType.Int, 4).Value = user_id;
            // dt is created after the parameters but still before Fill, so a failed call leaves
            // the caller an empty table.
            dt = new DataTable();
            
            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            try
            {
                myDataAdapter.Fill(dt);
            }
            catch (SqlException ee)
            {
                desc = ee.Message;
                return;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                return;
            }

        }//GetGlobalSetting_XML
        
        #endregion //ADMSINISTRATION

        #region EVENTS

        /// <summary>
        /// Calls spcxdb_deleteobject for the current user, the object, its parent_id and the
        /// current language, reporting the procedure's return code in wynik, or -100 with the
        /// message in desc on any exception. ExecuteNonQuery is used because no rows are read back,
        /// and the return code is available once it completes.
        /// </summary>
        public void DeleteObject(ref string desc, ref int wynik, Int32 object_id, Int32 parent_id)
        {
            Reconnect();
            myCommand.CommandText = "spcxdb_deleteobject";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter paramUsrID = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            paramUsrID.Direction = ParameterDirection.Input; paramUsrID.Value = usrID;
            SqlParameter paramObjID = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            paramObjID.Direction = ParameterDirection.Input; paramObjID.Value = object_id;
            SqlParameter paramParentID = myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4);
            paramParentID.Direction = ParameterDirection.Input; paramParentID.Value = parent_id;
            SqlParameter langParam = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            langParam.Direction = ParameterDirection.Input; langParam.Value = ArchiDMSNET_Class.language_id;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Calls spcxdb_deletelink for the current user, the object and parent_id, reporting the
        /// return code in wynik, or -100 with desc set if running it throws.
        /// </summary>
        public void DeleteLink(ref string desc, ref int wynik, Int32 object_id, Int32 parent_id, Int32 Mtype = 0)
        {
            Reconnect();
            myCommand.CommandText = "spcxdb_deletelink";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter paramUsrID = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            paramUsrID.Direction = ParameterDirection.Input; paramUsrID.Value = usrID;
            SqlParameter paramObjID = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            paramObjID.Direction = ParameterDirection.Input; paramObjID.Value = object_id;
            SqlParameter paramParentID = myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4);
            paramParentID.Direction = ParameterDirection.Input; paramParentID.Value = parent_id;
            // @Mtype is sent only when Mtype is non-zero; with the default 0 the procedure is
            // called without that parameter, so 0 itself is never passed.
            if (Mtype != 0)
            {
                SqlParameter param_type = myCommand.Parameters.Add("@Mtype", SqlDbType.Int, 4);
                param_type.Direction = ParameterDirection.Input; param_type.Value = Mtype;
            }
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Fills dt from spCXDB_enumUsedEvents for the given type and returns true when Fill
        /// succeeds; the return code is registered but not read.
        /// </summary>
        public bool EnumUsedEvents(ref string desc, ref DataTable dt, int type)
        {
            Reconnect();
            dt = new DataTable();

            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_enumUsedEvents";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter param = myCommand.Parameters.Add("@Type", System.Data.SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input; param.Value = type;
            try
            {
                myDataAdapter.Fill(dt);
            }
            catch (SqlException ee)
            {
                desc = ee.Message;
                return false;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                return false;
            }
            return true;
        }
        #endregion //EVENTS

        #region Caseman

        /// <summary>
        /// Calls spCASE_CancelCase for one object in the current language and reports the
        /// procedure's return code in wynik, or -100 with the message in desc if running it throws.
        /// </summary>
        public void CancelCase(ref string desc, ref int wynik, Int32 object_id)
        {
            Reconnect();
            myCommand.CommandText = "spCASE_CancelCase";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter paramObjID = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            paramObjID.Direction = ParameterDirection.Input; paramObjID.Value = object_id;
            SqlParameter langParam = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            langParam.Direction = ParameterDirection.Input; langParam.Value = ArchiDMSNET_Class.language_id;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
        }//CancelCase

        /// <summary>
        /// Calls spCASE_lock with only the object id; the return code in wynik is how the caller
        /// learns the result, with -100 used here for exceptions.
        /// </summary>
        public void LockCase(ref string desc, ref int wynik, int object_id)
        {
            Reconnect();
            myCommand.CommandText = "spCASE_lock";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter paramObjID = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            paramObjID.Direction = ParameterDirection.Input; paramObjID.Value = object_id;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
        }//LockCase

        /// <summary>
        /// Counterpart of LockCase: calls spCASE_unlock with the same single parameter and the same
        /// wynik and desc handling.
        /// </summary>
        public void UnlockCase(ref string desc, ref int wynik, int object_id)
        {
            Reconnect();
            myCommand.CommandText = "spCASE_unlock";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter paramObjID = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            paramObjID.Direction = ParameterDirection.Input; paramObjID.Value = object_id;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
        }//UnLockCase

        /// <summary>
        /// Inserts image bytes under an id and group name via spCXDB_insertImage and reports the
        /// return code in wynik. Both text keys are VarChar 50, and the bytes go as SqlDbType.Image
        /// with no size set here, so the whole array is sent.
        /// </summary>
        public void AddImage(ref string desc, ref int wynik, string id, string groupName, byte [] iconBytes)
        {
            Reconnect();
            myCommand.CommandText = "spCXDB_insertImage";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter paramID = myCommand.Parameters.Add("@ID", SqlDbType.VarChar, 50);
            paramID.Direction = ParameterDirection.Input; paramID.Value = id;
            SqlParameter paramGroupName = myCommand.Parameters.Add("@GroupName", SqlDbType.VarChar, 50);
            paramGroupName.Direction = ParameterDirection.Input; paramGroupName.Value = groupName;
            SqlParameter paramImage = myCommand.Parameters.Add("@Image", SqlDbType.Image);
            paramImage.Direction = ParameterDirection.Input; paramImage.Value = iconBytes;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
        }//AddImage

        /// <summary>
        /// Lists images into dt via spCXDB_enumImages with no parameters besides the return value;
        /// true only means Fill did not throw.
        /// </summary>
        public bool EnumImages(ref string desc, ref DataTable dt)
        {
            Reconnect();
            dt = new DataTable();

            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_enumImages";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            try
            {
                myDataAdapter.Fill(dt);
            }
            catch (SqlException ee)
            {
                desc = ee.Message;
                return false;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Calls spCXDB_removeImage for an id and returns true whenever ExecuteNonQuery completes,
        /// without reading the registered return code, so a non-zero code from the procedure still
        /// gives true.
        /// </summary>
        public bool RemoveImage(ref string desc, string id)
        {
            Reconnect();
            myCommand.CommandText = "spCXDB_removeImage";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter paramID = myCommand.Parameters.Add("@ID", SqlDbType.VarChar, 50);
            paramID.Direction = ParameterDirection.Input; paramID.Value = id;
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (SqlException ee)
            {
                desc = ee.Message;
                return false;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                return false;
            }
            return true;
        }
        #endregion //CASEMAN

        #region Revisions

        /// <summary>
        /// Calls spCXDB_RollbackjObjectRevision for an object in the current language and reports
        /// its return code in wynik, or -100 with desc set on an exception.
        /// </summary>
        public void RollbackObjectRevision(ref string desc, ref int wynik, int object_id)
        {
            Reconnect();
            myCommand.CommandText = "spCXDB_RollbackjObjectRevision";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlParameter param_User_ID = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            // The user id comes from ArchiDMSNET_Class.kernel.usrID, not from this instance's
            // usrID as in the other methods here; the two agree only when this instance is that
            // kernel.
            param_User_ID.Direction = ParameterDirection.Input; param_User_ID.Value = ArchiDMSNET_Class.kernel.usrID;
            SqlParameter paramObjID = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            paramObjID.Direction = ParameterDirection.Input; paramObjID.Value = object_id;
            SqlParameter langParam = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            langParam.Direction = ParameterDirection.Input; langParam.Value = ArchiDMSNET_Class.language_id;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
                wynik = -100;
            }
        }//RollbackObjectRevision
        #endregion

        #region Localization
        /// <summary>
        /// Stores an XML string under a key via spCXDB_setLocalization_XML with no user or language
        /// parameter, returning true once ExecuteNonQuery completes and false with desc set on any
        /// exception, ill-formed XML included.
        /// </summary>
        public bool SetLocalization_XML(ref string desc, string key, string xml)
        {
            Reconnect();
            myCommand.Parameters.Clear();
            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_setLocalization_XML";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@key", SqlDbType.VarChar, 50).Value = key;
            myCommand.Parameters.Add("@xml", SqlDbType.Xml).Value = xml;

            try
            {
                myCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception ee)
            {
                desc = ee.Message;
            }
            return false;

        }//SetLocalization_XML

        #endregion //Localization

    }//class

}//name_space
