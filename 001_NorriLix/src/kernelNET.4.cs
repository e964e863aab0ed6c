/*
 * Wraps a set of SQL Server stored procedures as methods of a partial class that all share one
 * command object, myCommand. Each method calls Reconnect, clears the command's parameters, names a
 * procedure and binds its inputs plus a RETURN_VALUE parameter. It then runs the command with
 * ExecuteNonQuery or, for reads, fills a new DataTable through an SqlDataAdapter built on that
 * same command. No exception reaches the caller: every catch puts the message into the ref desc
 * and returns 0, -1 or false, and otherwise the procedure's return value is passed back. Because
 * the command and its parameter list are reused, calls must run one at a time; usrID, User and
 * sqlTransaction are supplied by the rest of the class.
 */
namespace NorriLix {
using System;
using System.Data;
using System.Data.SqlClient;


    public partial class KernelNET
    {

        /// <summary>
        /// Updates a document's name, title, paths, internal flag and language through
        /// spcxdb_updatedocinfo1 on behalf of usrID. Returns the procedure's return value, or 0
        /// with desc set if the call fails, so a caller that gets 0 must check whether desc is
        /// empty to tell a real result of 0 from an error.
        /// </summary>
        public int Updatedocinfo1(ref string desc, int object_ID, string DocName, string Title, string CurrentPath, 
            string Location, int Internal, object TStamp, int Language_id)
        {

            Reconnect();

            // desc is cleared first so that a message left from an earlier call is not still there
            // after a successful one.
            desc = "";
            myCommand.CommandText = "spcxdb_updatedocinfo1";
            // myCommand is shared by every method here, so without this the previous call's
            // parameters would also be sent to this procedure.
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // The final line looks this parameter up by the name "RETURN_VALUE", so the two names
            // must stay identical.
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_Id", SqlDbType.Int, 4).Value = usrID;
            myCommand.Parameters.Add("@Object_Id", SqlDbType.Int, 4).Value = object_ID;
            myCommand.Parameters.Add("@DocName", SqlDbType.VarChar, 255).Value = DocName;
            myCommand.Parameters.Add("@Title", SqlDbType.VarChar, 255).Value = Title;
            myCommand.Parameters.Add("@CurrentPath", SqlDbType.VarChar, 255).Value = CurrentPath;
            myCommand.Parameters.Add("@Location", SqlDbType.VarChar, 255).Value = Location;
            myCommand.Parameters.Add("@Internal", SqlDbType.Int, 4).Value = Internal;
            // TStamp is typed object and goes as is into an 8-byte Binary parameter; here it is
            // input only, so unlike UpdateCaseinfo1 the caller gets no new value back.
            myCommand.Parameters.Add("@TStamp", SqlDbType.Binary, 8).Value = TStamp;
            myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4).Value = Language_id;

            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (SqlException exSQL)
            {
                desc = exSQL.Message;
                return 0;
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return 0;
            }

            // Reached only after a successful execution; a stored procedure's return value in SQL
            // Server is an int, so the cast holds.
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Renames a case through spcxdb_updateCaseinfo1 and reports success as a bool, with the
        /// procedure's return value in wynik. On failure it returns false with desc set, and wynik
        /// and TStamp are left as the caller passed them.
        /// </summary>
        public bool UpdateCaseinfo1(ref string desc, ref int wynik, int object_ID, string CaseName, byte[] TStamp)
        {
            Reconnect();

            desc = "";
            myCommand.CommandText = "spcxdb_updateCaseinfo1";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_Id", SqlDbType.Int, 4).Value = usrID;
            myCommand.Parameters.Add("@Object_Id", SqlDbType.Int, 4).Value = object_ID;
            myCommand.Parameters.Add("@CaseName", SqlDbType.VarChar, 255).Value = CaseName;

            // TStamp is sent in both directions: the caller's 8-byte row version goes in, and
            // after a successful call the one the procedure writes back is copied into it.
            SqlParameter param2 = myCommand.Parameters.Add("@TStamp", SqlDbType.Binary, 8);
            param2.Direction = ParameterDirection.InputOutput;
            param2.Value = TStamp;

            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (SqlException exSQL)
            {
                desc = exSQL.Message;
                return false;
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return false;
            }
            // wynik is assigned only on this success path.
            wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            (param2.Value as byte[])?.CopyTo(TStamp, 0);
            return true;
        }


        /// <summary>
        /// Sets one attribute's raw value and display text for an object in a given language via
        /// spcxdb_updateattribvalue. The procedure's return value is never read and every path
        /// returns 0, so the caller learns the outcome from desc: empty on success, the exception
        /// message on failure.
        /// </summary>
        public int UpdateAttribValue(ref string desc, int object_ID, int Attrib_ID, string value_, string DispValue, int Language_id)
        {
            Reconnect();

            desc = "";
            myCommand.CommandText = "spcxdb_updateattribvalue";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_Id", SqlDbType.Int, 4).Value = usrID;
            myCommand.Parameters.Add("@Object_Id", SqlDbType.Int, 4).Value = object_ID;
            myCommand.Parameters.Add("@Attrib_ID", SqlDbType.Int, 4).Value = Attrib_ID;
            // Both text values are capped at 255 characters, because a parameter's Size limits how
            // much text is transmitted.
            myCommand.Parameters.Add("@Value", SqlDbType.VarChar, 255).Value = value_;
            myCommand.Parameters.Add("@DispValue", SqlDbType.VarChar, 255).Value = DispValue;
            myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4).Value = Language_id;

            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (SqlException exSQL)
            {
                desc = exSQL.Message;
                return 0;
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return 0;
            }

            return 0;
        }


        /// <summary>
        /// Same shape as UpdateAttribValue, but the attribute is set from the dictionary entry
        /// dic_ID instead of from free text. It also returns 0 on every path, so desc is the only
        /// sign of failure.
        /// </summary>
        public int UpdateDicentAttribValue(ref string desc, int object_ID, int Attrib_ID, int dic_ID, int Language_id)
        {
            Reconnect();

            desc = "";
            myCommand.CommandText = "spCXDB_updateDicentAttribValue";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_Id", SqlDbType.Int, 4).Value = usrID;
            myCommand.Parameters.Add("@Object_Id", SqlDbType.Int, 4).Value = object_ID;
            myCommand.Parameters.Add("@Attrib_ID", SqlDbType.Int, 4).Value = Attrib_ID;
            myCommand.Parameters.Add("@dic_ID", SqlDbType.Int, 4).Value = dic_ID;
            myCommand.Parameters.Add("@Language_Id", SqlDbType.Int, 4).Value = Language_id;

            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (SqlException exSQL)
            {
                desc = exSQL.Message;
                return 0;
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return 0;
            }

            return 0;
        }


        /// <summary>
        /// Sends sixteen event-type settings for the current user to spcxdb_updateiventtypes and
        /// returns the procedure's return value, or 0 with desc set. Most settings are bound as
        /// SmallInt, so an int outside -32768..32767 fails when the command runs and comes back as
        /// 0 with desc set rather than as an exception.
        /// </summary>
        public int UpdateEventTypes(ref string desc, int PrzekDoEdycji, int PrzekDoEdycjiD, int ZapPrzekDoEdycji, int PrzekWlasciciela,
                                    int PrzekDoZatwierdzenia, int Zatwierdzono, int odrzucono, int PopOopinie, int WystOopinie, int WystOopinieWlasc,
                                    int KolFazaZtw, string NumIlZD, int LateDate, string LateUser, int Wystkons, int PopOkons)
        {
            Reconnect();

            desc = "";
            myCommand.CommandText = "spcxdb_updateiventtypes";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_Id", SqlDbType.Int, 4).Value = usrID;

            // Input is already the default direction, so these explicit Direction lines do not
            // change what is sent.
            SqlParameter param1 = myCommand.Parameters.Add("@PrzekDoEdycji", SqlDbType.SmallInt, 2);
            param1.Direction = ParameterDirection.Input;
            param1.Value = PrzekDoEdycji;

            SqlParameter param2 = myCommand.Parameters.Add("@PrzekDoEdycjiD", SqlDbType.SmallInt, 2);
            param2.Direction = ParameterDirection.Input;
            param2.Value = PrzekDoEdycjiD;

            SqlParameter param3 = myCommand.Parameters.Add("@ZapPrzekDoEdycji", SqlDbType.SmallInt, 2);
            param3.Direction = ParameterDirection.Input;
            param3.Value = ZapPrzekDoEdycji;

            SqlParameter param4 = myCommand.Parameters.Add("@PrzekWlasciciela", SqlDbType.SmallInt, 2);
            param4.Direction = ParameterDirection.Input;
            param4.Value = PrzekWlasciciela;

            // Zatwierdzono is added before PrzekDoZatwierdzenia, the reverse of the signature
            // order. With CommandType.StoredProcedure, parameters are bound by name, so this order
            // has no effect.
            SqlParameter param5 = myCommand.Parameters.Add("@Zatwierdzono", SqlDbType.SmallInt, 2);
            param5.Direction = ParameterDirection.Input;
            param5.Value = Zatwierdzono;

            SqlParameter param6 = myCommand.Parameters.Add("@PrzekDoZatwierdzenia", SqlDbType.SmallInt, 2);
            param6.Direction = ParameterDirection.Input;
            param6.Value = PrzekDoZatwierdzenia;

            SqlParameter param7 = myCommand.Parameters.Add("@odrzucono", SqlDbType.SmallInt, 2);
            param7.Direction = ParameterDirection.Input;
            param7.Value = odrzucono;

            SqlParameter param8 = myCommand.Parameters.Add("@PopOopinie", SqlDbType.SmallInt, 2);
            param8.Direction = ParameterDirection.Input;
            param8.Value = PopOopinie;

            SqlParameter param9 = myCommand.Parameters.Add("@WystOopinie", SqlDbType.SmallInt, 2);
            param9.Direction = ParameterDirection.Input;
            param9.Value = WystOopinie;

            SqlParameter param10 = myCommand.Parameters.Add("@WystOopinieWlasc", SqlDbType.SmallInt, 2);
            param10.Direction = ParameterDirection.Input;
            param10.Value = WystOopinieWlasc;

            SqlParameter param11 = myCommand.Parameters.Add("@KolFazaZtw", SqlDbType.SmallInt, 2);
            param11.Direction = ParameterDirection.Input;
            param11.Value = KolFazaZtw;

            // A Size of 2 caps the text that is transmitted, so only the first two characters of
            // NumIlZD reach the procedure.
            SqlParameter param12 = myCommand.Parameters.Add("@NumIlZD", SqlDbType.VarChar, 2);
            param12.Direction = ParameterDirection.Input;
            param12.Value = NumIlZD;

            SqlParameter param13 = myCommand.Parameters.Add("@LateDate", SqlDbType.Int, 4);
            param13.Direction = ParameterDirection.Input;
            param13.Value = LateDate;

            // ADO.NET does not send a parameter whose Value is null, and the procedure would then
            // need its own default for @LateUser. Converting null to an empty string means the
            // parameter is always sent.
            if (LateUser == null)
            {
                LateUser = "";
            }

            SqlParameter param14 = myCommand.Parameters.Add("@LateUser", SqlDbType.VarChar, 2);
            param14.Direction = ParameterDirection.Input;
            param14.Value = LateUser;

            SqlParameter param15 = myCommand.Parameters.Add("@Wystkons", SqlDbType.SmallInt, 2);
            param15.Direction = ParameterDirection.Input;
            param15.Value = Wystkons;

            SqlParameter param16 = myCommand.Parameters.Add("@PopOkons", SqlDbType.SmallInt, 2);
            param16.Direction = ParameterDirection.Input;
            param16.Value = PopOkons;

            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (SqlException exSQL)
            {
                desc = exSQL.Message;
                return 0;
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return 0;
            }

            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Runs spcxdb_addpdftodoc for one object and language inside the class's current
        /// transaction. Unlike the update methods above, it sends no user id. Returns the
        /// procedure's return value, or -1 with desc set on failure.
        /// </summary>
        public int Addpdftodoc(ref string desc, int Object_ID, int Language_id)
        {
            Reconnect();
            desc = "";

            myCommand.CommandText = "spcxdb_addpdftodoc";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int).Value = Object_ID;
            // Language_id is an int but is bound as SmallInt, so values outside -32768..32767 fail
            // at execution and the method returns -1.
            myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt).Value = Language_id;

            // Enlisting in sqlTransaction makes this call commit or roll back together with the
            // other calls that use that transaction. Methods that don't assign Transaction keep
            // whatever value the shared command last held.
            myCommand.Transaction = sqlTransaction;
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (SqlException exSQL)
            {
                desc = exSQL.Message;
                return -1;
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return -1;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Calls spCXDB_GetPdfBlobs for one object revision and version using ExecuteNonQuery. Any
        /// rows the procedure selects are therefore discarded, and only its return value reaches
        /// the caller; -1 means the call failed and desc holds the reason.
        /// </summary>
        public int GetPdfBlobs(ref string desc, int Object_ID, string revision, int version)
        {
            Reconnect();
            desc = "";

            myCommand.CommandText = "spCXDB_GetPdfBlobs";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int).Value = Object_ID;
            // The revision is capped at 8 characters, the same width used for every revision
            // parameter in this class.
            myCommand.Parameters.Add("@revision", SqlDbType.VarChar, 8).Value = revision;
            myCommand.Parameters.Add("@version", SqlDbType.Int).Value = version;

            myCommand.Transaction = sqlTransaction;
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (SqlException exSQL)
            {
                desc = exSQL.Message;
                return -1;
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return -1;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Passes Object_ID and OldBlob_Id to spCXDB_UpdateBlob inside sqlTransaction. Returns the
        /// procedure's value, or -1 with desc set on failure.
        /// </summary>
        public int UpdateBlob(ref string desc, int Object_ID, int OldBlob_Id)
        {
            Reconnect();
            desc = "";

            myCommand.CommandText = "spCXDB_UpdateBlob";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int).Value = Object_ID;
            myCommand.Parameters.Add("@OldBlob_Id", SqlDbType.Int).Value = OldBlob_Id;

            myCommand.Transaction = sqlTransaction;
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (SqlException exSQL)
            {
                desc = exSQL.Message;
                return -1;
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return -1;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Sends Blob_ID and filesize inside sqlTransaction. Returns the procedure's value, or -1
        /// with desc set on failure.
        /// </summary>
        public int UpdateBlobSize(ref string desc, int Blob_ID, int filesize)
        {
            Reconnect();
            desc = "";

            myCommand.CommandText = "spCXDB_UpdateBlob";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Blob_ID", SqlDbType.Int).Value = Blob_ID;
            myCommand.Parameters.Add("@filesize", SqlDbType.Int).Value = filesize;

            myCommand.Transaction = sqlTransaction;
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (SqlException exSQL)
            {
                desc = exSQL.Message;
                return -1;
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return -1;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Passes an object's revision and version, and optionally link_ID, to
        /// spCXDB_updateBlobLink_ID inside sqlTransaction. Returns the procedure's value, or -1
        /// with desc set on failure.
        /// </summary>
        public int UpdateBlobLink_ID(ref string desc, int object_ID, string revision, int version, int link_ID)
        {
            Reconnect();
            desc = "";

            myCommand.CommandText = "spCXDB_updateBlobLink_ID";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@object_ID", SqlDbType.Int).Value = object_ID;
            myCommand.Parameters.Add("@revision", SqlDbType.VarChar, 8).Value = revision;
            myCommand.Parameters.Add("@version", SqlDbType.Int).Value = version;
            // @link_ID is sent only for positive ids; for 0 or a negative id the parameter is left
            // out and the procedure's own default, if it has one, applies. For example, link_ID =
            // 0 sends three named inputs and link_ID = 12 sends four.
            if (link_ID > 0)
            {
                myCommand.Parameters.Add("@link_ID", SqlDbType.Int).Value = link_ID;
            }
 
            myCommand.Transaction = sqlTransaction;
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (SqlException exSQL)
            {
                desc = exSQL.Message;
                return -1;
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return -1;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        public int UpdatePdfInfo(ref string desc, int Object_ID, string revision, int version, int Pdfblob_id, string DocExt_PDF)
        {
            Reconnect();
            desc = "";

            myCommand.CommandText = "spCXDB_UpdatePdfInfo";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int).Value = Object_ID;
            myCommand.Parameters.Add("@version", SqlDbType.Int).Value = version;
            myCommand.Parameters.Add("@Done", SqlDbType.VarChar, 1).Value = "1";
            // User is transmitted as at most 32 characters, and DocExt_PDF below as at most 64.
            myCommand.Parameters.Add("@username", SqlDbType.VarChar, 32).Value = User;
            myCommand.Parameters.Add("@revision", SqlDbType.VarChar, 8).Value = revision;
            myCommand.Parameters.Add("@Pdfblob_id", SqlDbType.Int).Value = Pdfblob_id;
            myCommand.Parameters.Add("@DocExt_PDF", SqlDbType.VarChar, 64).Value = DocExt_PDF;

            myCommand.Transaction = sqlTransaction;
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (SqlException exSQL)
            {
                desc = exSQL.Message;
                return -1;
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return -1;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Links a child object revision to a parent object revision through spCM_createRelations,
        /// with child_indication describing the link. It sends no user id and does not assign
        /// Transaction itself. A single catch also handles SqlException and returns -1 with desc
        /// set.
        /// </summary>
        public int CM_createRelations(ref string desc, int ParentSelectedObject_id, string objectRevision, int objectVersion, 
            int childObject_id, string childObject_revision, int childObject_version, string child_indication)
        {
            Reconnect();
            desc = "";

            myCommand.CommandText = "spCM_createRelations";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@ParentSelectedObject_id", SqlDbType.Int).Value = ParentSelectedObject_id;
            myCommand.Parameters.Add("@objectRevision", SqlDbType.VarChar, 8).Value = objectRevision;
            myCommand.Parameters.Add("@objectVersion", SqlDbType.Int).Value = objectVersion;
            myCommand.Parameters.Add("@childObject_id", SqlDbType.Int).Value = childObject_id;
            myCommand.Parameters.Add("@childObject_revision", SqlDbType.VarChar, 8).Value = childObject_revision;
            myCommand.Parameters.Add("@childObject_version", SqlDbType.Int).Value = childObject_version;
            myCommand.Parameters.Add("@child_indication", SqlDbType.VarChar, 255).Value = child_indication;
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return -1;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Replaces dt with a fresh table filled from CM_PprojDzatw for one parent revision and
        /// version, as seen by usrID in the given language. Returns the procedure's value, or 0
        /// with desc set if Fill throws. In both cases the caller's original table has already been
        /// replaced by the new one.
        /// </summary>
        public int CM_PprojDzatw(ref string desc, ref DataTable dt, int object_Id, string revision, int version, int language_id)
        {
            Reconnect();

            dt = new DataTable();
            myCommand.Parameters.Clear();
            // The adapter holds a reference to myCommand itself, so the text, type and parameters
            // set after this line are the ones it uses when Fill runs.
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            // The square brackets quote the procedure name as a SQL Server identifier.
            myCommand.CommandText = "[CM_PprojDzatw]";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4).Value = usrID;
            myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4).Value = object_Id;
            myCommand.Parameters.Add("@Parent_Revision", SqlDbType.VarChar, 8).Value = revision;
            myCommand.Parameters.Add("@Parent_Version", SqlDbType.Int, 4).Value = version;
            myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 4).Value = language_id;

            try
            {
                // An output or return value is only populated after the result set has been read
                // and closed. Fill does both before it returns, so reading RETURN_VALUE afterwards
                // is valid.
                sda.Fill(dt);
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return 0;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Runs CM_Approve for one parent revision and version with a path id, a comment and an
        /// origin code. The User_ID used comes from the caller rather than from usrID. Any rows the
        /// procedure returns land in a new dt; the result is the procedure's value, or 0 with desc
        /// set.
        /// </summary>
        public int CM_Approve(ref string desc, ref DataTable dt, int Parent_ID, string revision, int version, 
            int Path_ID, string Comment, int User_ID, string AppOrign)
        {
            Reconnect();

            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "[CM_Approve]";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4).Value = Parent_ID;
            myCommand.Parameters.Add("@Parent_revision", SqlDbType.VarChar, 8).Value = revision;
            myCommand.Parameters.Add("@Parent_Version", SqlDbType.Int, 4).Value = version;
            myCommand.Parameters.Add("@Path_ID", SqlDbType.Int, 4).Value = Path_ID;
            myCommand.Parameters.Add("@Comment", SqlDbType.VarChar, 255).Value = Comment;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4).Value = User_ID;
            // AppOrign is transmitted as at most one character.
            myCommand.Parameters.Add("@AppOrign", SqlDbType.VarChar, 1).Value = AppOrign;

            try
            {
                sda.Fill(dt);
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return 0;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Fills a new dt from spCXDB_GetPatternsInfo, which receives no inputs besides the
        /// return-value slot. Returns that value, or 0 with desc set.
        /// </summary>
        public int GetPatternsInfo(ref string desc, ref DataTable dt)
        {
            Reconnect();

            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_GetPatternsInfo";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            try
            {
                sda.Fill(dt);
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return 0;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        public int Enumopiniongroups(ref string desc, ref DataTable dt, int User_ID = -1)
        {
            Reconnect();

            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_enumopiniongroups";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            if (User_ID > 0)
                myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4).Value = User_ID;
            
            try
            {
                sda.Fill(dt);
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return -1;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Fills a new dt with the rows spcxdb_enumopiniongroupmembers returns for Group_ID.
        /// Returns the procedure's value, or 0 with desc set.
        /// </summary>
        public int Enumopiniongroupmembers(ref string desc, ref DataTable dt, int Group_ID)
        {
            Reconnect();

            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_enumopiniongroupmembers";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Group_ID", SqlDbType.Int, 4).Value = Group_ID;

            try
            {
                sda.Fill(dt);
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return 0;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Same pattern as Enumopiniongroupmembers, but it calls spcxdb_enumopiniongroupusers for
        /// the same Group_ID.
        /// </summary>
        public int Enumopiniongroupusers(ref string desc, ref DataTable dt, int Group_ID)
        {
            Reconnect();

            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_enumopiniongroupusers";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Group_ID", SqlDbType.Int, 4).Value = Group_ID;


            try
            {
                sda.Fill(dt);
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return 0;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Fills a new dt from spCXDB_enumOpinionGroupPrivs for one group and privilege type; both
        /// ints are passed through unchecked. Returns the procedure's value, or 0 with desc set.
        /// </summary>
        public int EnumOpinionGroupPrivs(ref string desc, ref DataTable dt, int Group_ID, int privType)
        {
            Reconnect();

            dt = new System.Data.DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_enumOpinionGroupPrivs";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", System.Data.SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Group_ID", SqlDbType.Int, 4).Value = Group_ID;
            myCommand.Parameters.Add("@privType", SqlDbType.Int, 4).Value = privType;

            try
            {
                sda.Fill(dt);
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return 0;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Fills a new dt from spcxdb_enumusersgroups, with flag passed through as an int. Returns
        /// the procedure's value, or 0 with desc set.
        /// </summary>
        public int Enumusersgroups(ref string desc, ref DataTable dt, int flag)
        {
            Reconnect();

            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_enumusersgroups";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@flag", SqlDbType.Int, 4).Value = flag;


            try
            {
                sda.Fill(dt);
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return 0;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }


        /// <summary>
        /// Fills a new dt with the members of Group_ID. mode defaults to 0 and is always sent,
        /// unlike the optional ids above. Because desc is cleared first, an empty desc after the
        /// call means Fill succeeded.
        /// </summary>
        public int Enumgroupmember(ref string desc, ref DataTable dt, int Group_ID, int mode = 0)
        {
            Reconnect();

            desc = "";
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_enumgroupmember";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Group_ID", SqlDbType.Int, 4).Value = Group_ID;
            myCommand.Parameters.Add("@mode", SqlDbType.Int, 4).Value = mode;


            try
            {
                sda.Fill(dt);
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return 0;
            }
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;
        }

        /// <summary>
        /// Removes a member from an opinion group with ExecuteNonQuery. The procedure's return
        /// value is bound but never read, so true means only that no exception was raised; false
        /// means one was, and desc holds its message.
        /// </summary>
        public bool Deleteopiniongroupmember(ref string desc, int Group_ID, int Member_ID)
        {
            Reconnect();

            desc = "";
            myCommand.Parameters.Clear();
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_deleteopiniongroupmember";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Group_ID", SqlDbType.Int, 4).Value = Group_ID;
            myCommand.Parameters.Add("@Member_ID", SqlDbType.Int, 4).Value = Member_ID;

            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (Exception eX)
            {
                desc = eX.Message;
                return false;
            }
            return true;

        }
        

    }

}
