/*
 * Wraps database calls for notifications, licences and logged-user counts, case deadlines, and
 * approval paths with their phases, subscribers, users and linked objects. Every method calls
 * Reconnect and then reuses the shared myCommand. It clears the old parameters, sets a stored
 * procedure name or SQL text, adds fresh parameters and executes. Reading methods fill a new
 * DataTable through a SqlDataAdapter and report success as true or false, with the exception
 * message put in desc on failure. The other methods read the procedure's RETURN_VALUE into wynik,
 * or return it, and use -100 with desc when any exception is caught. Because every call rewrites
 * myCommand, two calls must not overlap on one instance.
 */
namespace NorriLix
{
	using System;
	using System.Data;
	using System.Windows.Forms;
	using System.Data.SqlClient;

	using System.Drawing.Imaging;

	using System.Xml.Serialization;
	using System.Security.Cryptography;
	using System.Net.NetworkInformation;

	public partial class KernelNET
	{
		#region Powiadomienia
        /// <summary>
        /// Loads the notification list into dt. The stored procedure receives the mode, the current
        /// user, an optional kind filter, a date range, a comment text and two integer switches.
        /// The defaults are -1 for FiltrRodzaj, empty strings for the text arguments and 0 for both
        /// switches, and they are sent exactly as given. Returns true with the rows in dt, or false
        /// with the error text in desc.
        /// </summary>
        public bool GetNotifications(ref string desc, ref DataTable dt, Int32 mode, Int32 FiltrRodzaj = -1, string dateOd = "", string dateDo = "", string Comment = "",Int32 InspectedAndDone = 0, Int32 afterDeadline = 0)
		{
			Reconnect();

			// The table is replaced before anything runs, so a failed call still hands back an
			// empty table rather than the caller's old rows.
			dt = new DataTable();

			// myCommand is shared by every method in the class, so parameters left by the previous
			// call must be removed. If they were not, they would be sent along with this call's
			// parameters.
			myCommand.Parameters.Clear();
			// The adapter keeps a reference to the same command object, so the CommandText and
			// parameters set after this line are the ones Fill uses.
			SqlDataAdapter adapter = new SqlDataAdapter(this.myCommand);
			myCommand.CommandText = "spCXDB_getNotifications";
			myCommand.CommandType = CommandType.StoredProcedure;

			myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

			myCommand.Parameters.Add("@Mode", SqlDbType.Int, 4).Value = mode;
            // The caller cannot pick the user. @UserID always comes from the class field usrID as
            // it stands at call time.
            myCommand.Parameters.Add("@UserID", SqlDbType.Int, 4).Value = usrID;
            myCommand.Parameters.Add("@FiltrRodzaj", SqlDbType.Int, 4).Value = FiltrRodzaj;

            // Both dates travel as text of up to 20 characters, so any parsing happens in the
            // procedure. An empty default is sent as an empty string, not as NULL.
            myCommand.Parameters.Add("@dateOd", SqlDbType.VarChar, 20).Value = (string)dateOd;
            myCommand.Parameters.Add("@dateDo", SqlDbType.VarChar, 20).Value = (string)dateDo;

            myCommand.Parameters.Add("@comment", SqlDbType.VarChar, 255).Value = (string)Comment;

            // InspectedAndDone and afterDeadline are plain integers passed through unchanged, with
            // 0 as the default for each.
            myCommand.Parameters.Add("@InspectedAndDone", SqlDbType.Int, 4).Value = InspectedAndDone;
            myCommand.Parameters.Add("@afterDeadline", SqlDbType.Int, 4).Value = afterDeadline;
            
			try
			{
				// On success dt receives the procedure's result rows and desc is left as the
				// caller set it. Callers should therefore clear desc beforehand if they read it.
				adapter.Fill(dt);
				return true;
			}
			catch (Exception e)
			{
				desc = e.Message;
				return false;
			}
		}

        /// <summary>
        /// Fills dt with the rows from spCXDB_enumPowiadomRodzaj for the given filter, which
        /// defaults to 0. It follows the same pattern as GetNotifications: a fresh table, the
        /// parameters cleared and true or false with desc on error.
        /// </summary>
        public bool EnumPowRodzaj(ref string desc, ref DataTable dt, Int32 filtr = 0)
        {
            Reconnect();

            dt = new DataTable();

            myCommand.Parameters.Clear();
            SqlDataAdapter adapter = new SqlDataAdapter(this.myCommand);
            myCommand.CommandText = "spCXDB_enumPowiadomRodzaj";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            myCommand.Parameters.Add("@filtr", SqlDbType.Int, 4).Value = (int)filtr;

            try
            {
                adapter.Fill(dt);
                return true;
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Sends a notification id and an integer flag to spCXDB_updateNotification. wynik receives
        /// the procedure's return code, or -100 if anything throws.
        /// </summary>
        public void UpdateNotification(ref string desc,ref Int32 wynik,Int32 id, Int32 isReaded)
        {
            Reconnect();

            myCommand.CommandText = "[spCXDB_updateNotification]";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // The RETURN_VALUE parameter must be added before execution so that its Value can be
            // read back right after ExecuteNonQuery.
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @ID = myCommand.Parameters.Add("@ID", SqlDbType.Int, 4);
            ID.Direction = ParameterDirection.Input;
            ID.Value = id;

            SqlParameter @isReaded1 = myCommand.Parameters.Add("@isReaded", SqlDbType.Int, 4);
            isReaded1.Direction = ParameterDirection.Input;
            isReaded1.Value = isReaded;

            try
            {
                this.myCommand.ExecuteNonQuery();

                // A stored procedure's return value is an int, so this cast holds on success. If
                // the procedure ends without an explicit RETURN, the code read here is 0.
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex)
            {
                // The SqlException and general handlers do the same thing. Either way the caller
                // sees -100 and the message, so -100 cannot be told apart from a real return code
                // of -100.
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
        /// Passes a notification id and an integer Interval to spCXDB_moveNotificationDate. What
        /// the interval is measured in is up to the procedure. The result code goes to wynik, with
        /// -100 on any exception.
        /// </summary>
        public void MoveNotificationDate(ref string desc, ref Int32 wynik, Int32 id, Int32 Interval)
        {
            Reconnect();

            myCommand.CommandText = "spCXDB_moveNotificationDate";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @ID = myCommand.Parameters.Add("@ID", SqlDbType.Int, 4);
            ID.Direction = ParameterDirection.Input;
            ID.Value = id;

            SqlParameter @Interval1 = myCommand.Parameters.Add("@Interval", SqlDbType.Int, 4);
            Interval1.Direction = ParameterDirection.Input;
            Interval1.Value = Interval;

            try
            {
                this.myCommand.ExecuteNonQuery();

                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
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


        public void DeleteNotification(ref string desc, ref Int32 wynik, Int32 id, string delete = "0")
        {
            Reconnect();

            myCommand.CommandText = "spCXDB_deleteNotification";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @ID = myCommand.Parameters.Add("@ID", SqlDbType.Int, 4);
            ID.Direction = ParameterDirection.Input;
            ID.Value = id;

            // When delete equals "0" the @delete parameter is left out of the call completely,
            // rather than being sent as '0'.
            if (delete != "0")
            {
                SqlParameter @del = myCommand.Parameters.Add("@delete", SqlDbType.Char, 1);
                del.Direction = ParameterDirection.Input;
                del.Value = "1";
            }

            try
            {
                this.myCommand.ExecuteNonQuery();

                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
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

        #endregion

        #region Lixencje

        /// <summary>
        /// Reads every row and column of dbo.CXDB_Licenses with a plain SQL statement that has no
        /// parameters. The result comes back in dt, and the method returns true or false with desc.
        /// </summary>
        public bool EnumLicences(ref string desc, ref DataTable dt)
        {
            Reconnect();
            dt = new DataTable();

            myCommand.Parameters.Clear();
            SqlDataAdapter adapter = new SqlDataAdapter(this.myCommand);
            myCommand.CommandText = "SELECT * FROM dbo.CXDB_Licenses";
            // CommandType has to be reset to Text here, because the previous call on the shared
            // command may have left it set to StoredProcedure.
            myCommand.CommandType = CommandType.Text;

            try
            {
                adapter.Fill(dt);
                return true;
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Counts logged-in login names for one of six numeric codes, leaving out the login
        /// 'adms_log'. The code picks which stored query text is wrapped. The method returns the
        /// count, or -100 with desc if the query fails.
        /// </summary>
        public int GetLogedUsersNumber(ref string desc,int id)
        {
            string query = string.Empty;

            // The switch maps a code to one query field. For example, 12 selects Vloggedusers_B_B
            // and 4 selects Vloggedusers_S_S. Any other code, such as 3, leaves query empty.
            switch (id)
            {
                case 1: query = Vloggedusers_C_S; break;
                case 2: query = Vloggedusers_B_S; break;
                case 4: query = Vloggedusers_S_S; break;
                case 11: query = Vloggedusers_C_B; break;
                case 12: query = Vloggedusers_B_B; break;
                case 14: query = Vloggedusers_S_B; break;
                default: break;
            }

            int returnValue = 0;

            Reconnect();

            myCommand.Parameters.Clear();
            // The chosen query is embedded as a derived table named V. With an empty query the
            // text becomes "from ( ) V", which is not valid SQL, so an unknown code ends in the
            // catch block and returns -100.
            myCommand.CommandText = "SELECT COUNT(loginame) from ( " + query + ") V ";
            // Only this count filters out 'adms_log'. GetLogedUsers returns every row of the same
            // query text without that filter, so the two results can differ by those rows.
            myCommand.CommandText += " WHERE loginame <> 'adms_log'";

            myCommand.CommandType = CommandType.Text;
            try
            {
                // COUNT always yields one int row, so ExecuteScalar returns an int here. When no
                // rows match, the result is 0, not null.
                returnValue = (int)myCommand.ExecuteScalar();
            }
            catch (Exception e)
            {
                desc = e.Message;
                returnValue = -100;
            }

            return returnValue;

        }

        /// <summary>
        /// Loads the logged-in users for a licence kind ("C", "B" or "S") and a LicenseType into
        /// dt, and returns how many rows came back. The pair is mapped to one of the same six query
        /// fields that GetLogedUsersNumber uses.
        /// </summary>
        public int GetLogedUsers(ref string desc, ref DataTable dt, string license_kind, LicenseType licenseType)
		{
            string query = string.Empty;

            // Each pair of kind and type matches at most one of the six conditions below, so the
            // order of the if statements does not change the result. The first three compare
            // through int casts and the last three compare the enum directly, which gives the same
            // test.
            if (license_kind == "C" && (int)licenseType == (int)LicenseType.UserLicense)
            {
                query = Vloggedusers_C_S;
            }

            if (license_kind == "B" && (int)licenseType == (int)LicenseType.UserLicense)
            {
                query = Vloggedusers_B_S;
            }

            if (license_kind == "S" && (int)licenseType == (int)LicenseType.UserLicense)
            {
                query = Vloggedusers_S_S;
            }

            if (license_kind == "C" && licenseType == LicenseType.DatabaseLicense)
            {
                query = Vloggedusers_C_B;
            }

            if (license_kind == "B" && licenseType == LicenseType.DatabaseLicense)
            {
                query = Vloggedusers_B_B;
            }

            if (license_kind == "S" && licenseType == LicenseType.DatabaseLicense)
            {
                query = Vloggedusers_S_B;
            }

            // If no condition matched, for example with kind "X" or a lower-case "c", query stays
            // empty. The SELECT then fails when Fill runs.
            Reconnect();
            dt = new DataTable();

            myCommand.Parameters.Clear();
			SqlDataAdapter adapter = new SqlDataAdapter(myCommand);
			myCommand.CommandText = "SELECT * FROM (" + query + ") V";
			myCommand.CommandType = CommandType.Text;

			try
			{
				adapter.Fill(dt);
				// The return value is the row count. For example, three logged-in rows give 3.
				return dt.Rows.Count; 
			}
			catch (Exception e)
			{
				// On failure the method returns 0, the same value as an empty result. Only a desc
				// that the caller cleared beforehand shows that an error happened.
				desc = e.Message;
				return 0;
			}

		}
		#endregion

		#region Obiekt
		/// <summary>
		/// Calls spCASE_UpdateCaseDeadline for one object, with a deadline string of up to 20
		/// characters and a comment of up to 255. A new name and MainAttrib_id are added only when
		/// a name is supplied. wynik receives the return code, or -100 on error.
		/// </summary>
		public void UpdateCaseDeadline(ref string desc, ref int wynik,int object_id, string deadline, string notice, string NewName = "", int MainAttrib_id = 0)
		{
			Reconnect();

			myCommand.CommandText = "spCASE_UpdateCaseDeadline";
			myCommand.Parameters.Clear();
			myCommand.CommandType = CommandType.StoredProcedure;

			myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

			SqlParameter @Object_ID = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
			Object_ID.Direction = ParameterDirection.Input;
			Object_ID.Value = object_id;

			SqlParameter @TMPDeadline = myCommand.Parameters.Add("@TMPDeadline", SqlDbType.VarChar, 20);
			TMPDeadline.Direction = ParameterDirection.Input;
			TMPDeadline.Value = deadline;

			SqlParameter @Comment = myCommand.Parameters.Add("@Comment", SqlDbType.VarChar, 255);
			Comment.Direction = ParameterDirection.Input;
			Comment.Value = notice;

            // When NewName is empty, neither @NewName nor @MainAttrib_id is sent. In that case any
            // MainAttrib_id the caller passes is ignored. A non-empty name always travels together
            // with MainAttrib_id, even when that value is the default 0.
            if (NewName != "")
            {
                SqlParameter @NewName1 = myCommand.Parameters.Add("@NewName", SqlDbType.VarChar, 64);
	            NewName1.Direction = ParameterDirection.Input;
	            NewName1.Value = NewName;

                SqlParameter @MainAttrib_id1 = myCommand.Parameters.Add("@MainAttrib_id", SqlDbType.Int, 4);
                MainAttrib_id1.Direction = ParameterDirection.Input;
                MainAttrib_id1.Value = MainAttrib_id;
            }

			try
			{
				this.myCommand.ExecuteNonQuery();
				wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
			}
			catch (SqlException eSql)
			{
				desc = eSql.Message;
				wynik = -100;
			}
			catch (Exception eNet)
			{
				desc = eNet.Message;
				wynik = -100;
			}
		}
		#endregion

		#region Ścieżki zatwierdzająco-podpisujące
        /// <summary>
        /// Fills dt from spcxdb_enumappsubscribers for one phase id. It returns true on success, or
        /// false with the message in desc.
        /// </summary>
        public bool EnumAppSubscribers(ref string desc,ref DataTable dt, Int32 Phase_id)
		{
			Reconnect();

			dt = new DataTable();

			myCommand.Parameters.Clear();
			SqlDataAdapter adapter = new SqlDataAdapter(this.myCommand);
			myCommand.CommandText = "spcxdb_enumappsubscribers";
			myCommand.CommandType = CommandType.StoredProcedure;

			myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			myCommand.Parameters.Add("@Phase_ID", SqlDbType.Int, 4).Value = Phase_id;

			try
			{
				adapter.Fill(dt);
				return true;
			}
			catch (Exception e)
			{
				desc = e.Message;
				return false;
			}
		}

        /// <summary>
        /// Asks spCXDB_IsIDPresentInXMLInstructions about an id under a one-character mode and
        /// returns the procedure's return code directly. The method returns -100 if any exception
        /// is raised, and desc is set only in that case.
        /// </summary>
        public int IsIDPresentInXMLInstructions(ref string desc, int id, char mode)
        {
            Reconnect();

            int wynik = 0;

            myCommand.CommandText = "spCXDB_IsIDPresentInXMLInstructions";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @id1 = myCommand.Parameters.Add("@id", SqlDbType.Int, 4);
            id1.Direction = ParameterDirection.Input;
            id1.Value = id;

            // The mode goes as Char(1), so exactly one character is sent.
            SqlParameter @mode1 = myCommand.Parameters.Add("@mode", SqlDbType.Char, 1);
            mode1.Direction = ParameterDirection.Input;
            mode1.Value = mode;

            try
            {
                this.myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException eSql)
            {
                desc = eSql.Message;
                wynik = -100;
            }
            catch (Exception eNet)
            {
                desc = eNet.Message;
                wynik = -100;
            }

            return wynik;
        }

        /// <summary>
        /// Fills dt with the rows from spcxdb_enumusersforpath for the given path id, and returns
        /// true or false with desc.
        /// </summary>
        public bool GetUsersForPath(ref string desc, ref DataTable dt, Int32 PathID)
        {
            Reconnect();

            dt = new DataTable();

            myCommand.Parameters.Clear();
            SqlDataAdapter adapter = new SqlDataAdapter(this.myCommand);
            myCommand.CommandText = "spcxdb_enumusersforpath";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@PathID", SqlDbType.Int, 4).Value = PathID;

            try
            {
                adapter.Fill(dt);
                return true;
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Creates a path through spcxdb_createapppath from a name of up to 32 characters and an
        /// optional IsCancelType. wynik receives the procedure's return code, or -100 on error.
        /// </summary>
        public void CreateAppPath(ref string desc, ref int wynik, string name, int IsCancelType = 0)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_createapppath";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @Name1 = myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32);
            Name1.Direction = ParameterDirection.Input;
            Name1.Value = name;

            // The value is declared as SmallInt, and the size argument has no effect on
            // fixed-length types. An int outside the 16-bit range fails conversion when the
            // command runs, which the catch blocks turn into -100.
            SqlParameter @IsCancelType1 = myCommand.Parameters.Add("@IsCancelType", SqlDbType.SmallInt, 1);
            IsCancelType1.Direction = ParameterDirection.Input;
            IsCancelType1.Value = IsCancelType;

            try
            {
                this.myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException eSql)
            {
                desc = eSql.Message;
                wynik = -100;
            }
            catch (Exception eNet)
            {
                desc = eNet.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Creates a phase on a path with a sequence number, a user, a name of up to 32 characters
        /// and an optional deadline. The return code of spcxdb_createappphase goes to wynik, with
        /// -100 on failure.
        /// </summary>
        public void CreateAppPhase(ref string desc, ref int wynik, Int32 Path_id, Int32 Sequence, Int32 User_id, string name, string deadline)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_createappphase";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @Path_ID1 = myCommand.Parameters.Add("@Path_ID", SqlDbType.Int, 4);
            Path_ID1.Direction = ParameterDirection.Input;
            Path_ID1.Value = Path_id;

            SqlParameter @Sequence1 = myCommand.Parameters.Add("@Sequence", SqlDbType.Int, 4);
            Sequence1.Direction = ParameterDirection.Input;
            Sequence1.Value = Sequence;

            SqlParameter @User_ID1 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            User_ID1.Direction = ParameterDirection.Input;
            User_ID1.Value = User_id;

            SqlParameter @Name1 = myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32);
            Name1.Direction = ParameterDirection.Input;
            Name1.Value = name;

            DateTime tmpDateTime;
            // The deadline text is parsed with the current culture. When parsing fails, including
            // for an empty string, @deadline is not sent at all, so no error is raised for a bad
            // date. Only a successful parse sends a real DateTime value.
            if (DateTime.TryParse(deadline, out tmpDateTime))
            {
                SqlParameter @deadline1 = myCommand.Parameters.Add("@deadline", SqlDbType.DateTime);
                deadline1.Direction = ParameterDirection.Input;
                deadline1.Value = tmpDateTime;
            }

            try
            {
                this.myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException eSql)
            {
                desc = eSql.Message;
                wynik = -100;
            }
            catch (Exception eNet)
            {
                desc = eNet.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Deletes one phase by id through spCXDB_deleteAppPhase. The result code goes to wynik,
        /// with -100 and desc when an exception is caught.
        /// </summary>
        public void DeleteAppPhase(ref string desc, ref int wynik, int Phase_ID)
        {
            Reconnect();

            myCommand.CommandText = "spCXDB_deleteAppPhase";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @Phase_ID1 = myCommand.Parameters.Add("@Phase_ID", SqlDbType.Int, 4);
            Phase_ID1.Direction = ParameterDirection.Input;
            Phase_ID1.Value = Phase_ID;

            try
            {
                this.myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException eSql)
            {
                desc = eSql.Message;
                wynik = -100;
            }
            catch (Exception eNet)
            {
                desc = eNet.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Updates a phase's user, sequence and name (up to 32 characters), identified by Phase_ID.
        /// All four values are always sent, so the caller must pass current values for any fields
        /// that should not change.
        /// </summary>
        public void UpdateAppPhase(ref string desc, ref int wynik, int Phase_ID, int User_ID, int Sequence, string Name)
        {
            Reconnect();

            myCommand.CommandText = "spCXDB_updateAppPhase";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @Phase_Id = myCommand.Parameters.Add("@Phase_Id", SqlDbType.Int, 4);
            Phase_Id.Direction = ParameterDirection.Input;
            Phase_Id.Value = Phase_ID;

            SqlParameter @User_Id = myCommand.Parameters.Add("@User_Id", SqlDbType.Int, 4);
            User_Id.Direction = ParameterDirection.Input;
            User_Id.Value = User_ID;

            SqlParameter @Sequence1 = myCommand.Parameters.Add("@Sequence", SqlDbType.Int, 4);
            Sequence1.Direction = ParameterDirection.Input;
            Sequence1.Value = Sequence;

            SqlParameter @Name1 = myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32);
            Name1.Direction = ParameterDirection.Input;
            Name1.Value = Name;

            try
            {
                this.myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException eSql)
            {
                desc = eSql.Message;
                wynik = -100;
            }
            catch (Exception eNet)
            {
                desc = eNet.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Adds a user to a phase through spcxdb_addappsubscriber. The return code goes to wynik,
        /// or -100 with desc on error.
        /// </summary>
        public void AddAppSubscriber(ref string desc, ref int wynik, int User_id, int Phase_id)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_addappsubscriber";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @User_ID1 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            User_ID1.Direction = ParameterDirection.Input;
            User_ID1.Value = User_id;

            SqlParameter @Phase_Id1 = myCommand.Parameters.Add("@Phase_Id", SqlDbType.Int, 4);
            Phase_Id1.Direction = ParameterDirection.Input;
            Phase_Id1.Value = Phase_id;

            try
            {
                this.myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException eSql)
            {
                desc = eSql.Message;
                wynik = -100;
            }
            catch (Exception eNet)
            {
                desc = eNet.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Removes a user from a phase. The arguments are ordered phase first and then user, which
        /// is the reverse of AddAppSubscriber, although the parameters are bound by name.
        /// </summary>
        public void DeletaAppSubscriber(ref string desc, ref int wynik, int Phase_id, int user_id)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_deleteappsubscriber";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @Phase_Id1 = myCommand.Parameters.Add("@Phase_Id", SqlDbType.Int, 4);
            Phase_Id1.Direction = ParameterDirection.Input;
            Phase_Id1.Value = Phase_id;

            SqlParameter @User_ID1 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            User_ID1.Direction = ParameterDirection.Input;
            User_ID1.Value = user_id;

            try
            {
                this.myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException eSql)
            {
                desc = eSql.Message;
                wynik = -100;
            }
            catch (Exception eNet)
            {
                desc = eNet.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Links a user to a path through spcxdb_addusertopath. The outcome is reported in wynik,
        /// with -100 for any caught exception.
        /// </summary>
        public void AddUserToPath(ref string desc, ref int wynik, int UserID, int PathID)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_addusertopath";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @UserID1 = myCommand.Parameters.Add("@UserID", SqlDbType.Int, 4);
            UserID1.Direction = ParameterDirection.Input;
            UserID1.Value = UserID;

            SqlParameter @PathID1 = myCommand.Parameters.Add("@PathID", SqlDbType.Int, 4);
            PathID1.Direction = ParameterDirection.Input;
            PathID1.Value = PathID;

            try
            {
                this.myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException eSql)
            {
                desc = eSql.Message;
                wynik = -100;
            }
            catch (Exception eNet)
            {
                desc = eNet.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Removes a user from a path. Its parameters mirror AddUserToPath, and it uses the same
        /// wynik and -100 convention.
        /// </summary>
        public void DeleteUserFromPath(ref string desc, ref int wynik, int UserID, int PathID)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_deleteuserfrompath";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @UserID1 = myCommand.Parameters.Add("@UserID", SqlDbType.Int, 4);
            UserID1.Direction = ParameterDirection.Input;
            UserID1.Value = UserID;

            SqlParameter @PathID1 = myCommand.Parameters.Add("@PathID", SqlDbType.Int, 4);
            PathID1.Direction = ParameterDirection.Input;
            PathID1.Value = PathID;

            try
            {
                this.myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException eSql)
            {
                desc = eSql.Message;
                wynik = -100;
            }
            catch (Exception eNet)
            {
                desc = eNet.Message;
                wynik = -100;
            }
        }

        public void DeleteLinkFromPath(ref string desc, ref int wynik, int linkObject_ID, int Path_id, short Type = 0)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_deletelinkfrompath";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @Object_ID = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            Object_ID.Direction = ParameterDirection.Input;
            Object_ID.Value = linkObject_ID;

            SqlParameter @Path_ID1 = myCommand.Parameters.Add("@Path_ID", SqlDbType.Int, 4);
            Path_ID1.Direction = ParameterDirection.Input;
            Path_ID1.Value = Path_id;

            // The short Type is widened and sent as a four-byte Int, so every short value fits.
            SqlParameter @ObjectType = myCommand.Parameters.Add("@ObjectType", SqlDbType.Int, 4);
            ObjectType.Direction = ParameterDirection.Input;
            ObjectType.Value = Type;

            try
            {
                this.myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException eSql)
            {
                desc = eSql.Message;
                wynik = -100;
            }
            catch (Exception eNet)
            {
                desc = eNet.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Deletes a path by id through spcxdb_deleteapppath, and reports the return code or -100
        /// in wynik.
        /// </summary>
        public void DeleteAppPath(ref string desc, ref int wynik, int Path_id)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_deleteapppath";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @Path_ID1 = myCommand.Parameters.Add("@Path_ID", SqlDbType.Int, 4);
            Path_ID1.Direction = ParameterDirection.Input;
            Path_ID1.Value = Path_id;

            try
            {
                this.myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException eSql)
            {
                desc = eSql.Message;
                wynik = -100;
            }
            catch (Exception eNet)
            {
                desc = eNet.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Fills dt with the objects linked to a path, read from spcxdb_enumlinkobjectsforpath. It
        /// returns true on success, or false with the message in desc.
        /// </summary>
        public bool GetLinkObjectsForPath(ref string desc, ref DataTable dt, Int32 Path_id)
        {
            Reconnect();

            dt = new DataTable();

            myCommand.Parameters.Clear();
            SqlDataAdapter adapter = new SqlDataAdapter(this.myCommand);
            myCommand.CommandText = "spcxdb_enumlinkobjectsforpath";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Path_ID", SqlDbType.Int, 4).Value = Path_id;

            try
            {
                adapter.Fill(dt);
                return true;
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Attaches an object to a path with an object type sent as an Int. The return code goes to
        /// wynik, or -100 with desc when an exception is caught.
        /// </summary>
        public void AddLinkToPath(ref string desc, ref int wynik, int linkObject_ID, int Path_id, short Type)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_addlinktopath";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @LinkObject_ID = myCommand.Parameters.Add("@LinkObject_ID", SqlDbType.Int, 4);
            LinkObject_ID.Direction = ParameterDirection.Input;
            LinkObject_ID.Value = linkObject_ID;

            SqlParameter @Path_ID1 = myCommand.Parameters.Add("@Path_ID", SqlDbType.Int, 4);
            Path_ID1.Direction = ParameterDirection.Input;
            Path_ID1.Value = Path_id;

            SqlParameter @ObjectType = myCommand.Parameters.Add("@ObjectType", SqlDbType.Int, 4);
            ObjectType.Direction = ParameterDirection.Input;
            ObjectType.Value = Type;

            try
            {
                this.myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException eSql)
            {
                desc = eSql.Message;
                wynik = -100;
            }
            catch (Exception eNet)
            {
                desc = eNet.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Creates a path of the Dvr kind from a name of up to 32 characters through
        /// spcxdb_createdvrpath. The call matches CreateAppPath except that no IsCancelType is
        /// sent.
        /// </summary>
        public void CreateDvrPath(ref string desc, ref int wynik, string name)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_createdvrpath";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter @Name1 = myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32);
            Name1.Direction = ParameterDirection.Input;
            Name1.Value = name;

            try
            {
                this.myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException eSql)
            {
                desc = eSql.Message;
                wynik = -100;
            }
            catch (Exception eNet)
            {
                desc = eNet.Message;
                wynik = -100;
            }
        }

        #endregion
	}
}
