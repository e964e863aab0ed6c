/*
 * Wraps SQL Server stored procedures for numbering conventions (sequences and their users and
 * linked objects), user rights to functions, and case, document and revision data behind plain C#
 * calls. Every method calls Reconnect, then rewrites the text, type and parameter list of the one
 * shared myCommand, so each call's setup replaces the previous one's, and the command must be
 * fully configured before it runs. Results come back through ref arguments: wynik carries the
 * procedure's RETURN_VALUE, or -100 when any exception is caught, and desc receives the exception
 * message only on failure. Reading methods fill a fresh DataTable through a SqlDataAdapter built
 * around that same myCommand.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace NorriLix {
	public partial class KernelNET {
        #region KONWENCJE NUMERACJI

        /// <summary>
        /// Metoda tworzy nową konwencję numeracji
        /// </summary>
        public void CreateSequence(ref string desc, ref int wynik, string name, string Format, int Seed, int Increment, string Description, int SeqType = 0,
            string Pozycja = "", string Dlugosc = "", string Sep1 = "", string Sep2 = "", string Zarostek = "", int Showrestrict = 3,
            int UseObjectSeq = 0) {
            // Reconnect runs before anything touches myCommand, and the command text, parameter
            // list and command type are then set from scratch, so nothing configured by an earlier
            // call on this shared command carries over.
            Reconnect();
            myCommand.CommandText = "spcxdb_createsequence";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            // Sizes here cap the declared VarChar lengths: 32 characters for the name, format and
            // suffix, 50 for the description, 5 for each separator and 3 for the position field.
            SqlParameter param = myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32);
            param.Direction = ParameterDirection.Input;
            param.Value = name;

            param = myCommand.Parameters.Add("@Format", SqlDbType.VarChar, 32);
            param.Direction = ParameterDirection.Input;
            param.Value = Format;

            param = myCommand.Parameters.Add("@Seed", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = Seed;

            param = myCommand.Parameters.Add("@Increment", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = Increment;

            param = myCommand.Parameters.Add("@Description", SqlDbType.VarChar, 50);
            param.Direction = ParameterDirection.Input;
            param.Value = Description;

            param = myCommand.Parameters.Add("@SeqType", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = SeqType;

            // Only SeqType 1 sends the position, length, separators and suffix given by the
            // caller; every other type sends them as database nulls, so those arguments have no
            // effect unless SeqType is 1.
            if (SeqType == 1) {
                param = myCommand.Parameters.Add("@Pozycja", SqlDbType.VarChar, 3);
                param.Direction = ParameterDirection.Input;
                param.Value = Pozycja;

                // An empty or zero length is raised to 1 after trimming, so for example "" or " 0
                // " is sent as 1, while " 5" is sent as 5 because Convert.ToInt32 accepts
                // surrounding white space. The single | evaluates both comparisons, which gives
                // the same result here as || would.
                if (Dlugosc.Trim() == "" | Dlugosc.Trim() == "0")
                    Dlugosc = "1";
                param = myCommand.Parameters.Add("@Dlugosc", SqlDbType.Int, 4);
                param.Direction = ParameterDirection.Input;
                // A length that is not numeric, for example "2a", makes Convert.ToInt32 throw
                // FormatException, which sets wynik = -100 like the errors of the call itself.
                try {
                    param.Value = Convert.ToInt32(Dlugosc);
                }
                catch (Exception ex) {
                    desc = ex.Message;
                    wynik = -100;
                    // Returning here means the procedure is never executed; the parameters already
                    // added stay on myCommand until the next call clears them.
                    return;
                }

                param = myCommand.Parameters.Add("@Sep1", SqlDbType.VarChar, 5);
                param.Direction = ParameterDirection.Input;
                param.Value = Sep1;

                param = myCommand.Parameters.Add("@Sep2", SqlDbType.VarChar, 5);
                param.Direction = ParameterDirection.Input;
                param.Value = Sep2;

                param = myCommand.Parameters.Add("@Zarostek", SqlDbType.VarChar, 32);
                param.Direction = ParameterDirection.Input;
                param.Value = Zarostek;
            }
            else {
                // The same five parameter names are still added with DBNull.Value, so the
                // procedure always receives the full parameter list whatever the sequence type.
                param = myCommand.Parameters.Add("@Pozycja", SqlDbType.VarChar, 3);
                param.Direction = ParameterDirection.Input;
                param.Value = DBNull.Value;

                param = myCommand.Parameters.Add("@Dlugosc", SqlDbType.Int, 4);
                param.Direction = ParameterDirection.Input;
                param.Value = DBNull.Value;

                param = myCommand.Parameters.Add("@Sep1", SqlDbType.VarChar, 5);
                param.Direction = ParameterDirection.Input;
                param.Value = DBNull.Value;

                param = myCommand.Parameters.Add("@Sep2", SqlDbType.VarChar, 5);
                param.Direction = ParameterDirection.Input;
                param.Value = DBNull.Value;

                param = myCommand.Parameters.Add("@Zarostek", SqlDbType.VarChar, 32);
                param.Direction = ParameterDirection.Input;
                param.Value = DBNull.Value;
            }

            // Showrestrict (default 3) and UseObjectSeq (default 0) are declared as SmallInt; an
            // int outside the SmallInt range only fails when the command runs, inside the try
            // below, and so ends as wynik = -100.
            param = myCommand.Parameters.Add("@Showrestrict", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = Showrestrict;

            param = myCommand.Parameters.Add("@UseObjectSeq", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = UseObjectSeq;

            // Both catch blocks do the same thing: desc takes the message and wynik becomes -100.
            // On success desc is left as the caller passed it, so a caller has to judge the
            // outcome by wynik.
            try {
                myCommand.ExecuteNonQuery();
                // The meaning of each return code is set by the stored procedure; this method only
                // passes it through unchanged.
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
            catch (Exception ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
        }

        /// <summary>
        /// Metoda usuwa konwencję numerującą
        /// </summary>
        public void DeleteSequence(ref string desc, ref int wynik, int Sequence_ID) {
            // Same pattern as CreateSequence with a single key: the sequence identifier is the
            // only input, and its result code or -100 comes back in wynik.
            Reconnect();
            myCommand.CommandText = "spcxdb_deletesequence";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param = myCommand.Parameters.Add("@Sequence_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = Sequence_ID;

            try {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
            catch (Exception ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
        }

        /// <summary>
        /// Metoda dodaje użytkownika do konwencji numerującą 
        /// </summary>
        public void AddUserToGen(ref string desc, ref int wynik, int UserID, int Sequence_ID) {
            // Links one user to one sequence; both identifiers are required arguments here, unlike
            // DeleteUserFromGen, where they default to -1.
            Reconnect();
            myCommand.CommandText = "spCXDB_addUserToGen";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param = myCommand.Parameters.Add("@UserID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = UserID;

            param = myCommand.Parameters.Add("@Sequence_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = Sequence_ID;

            try {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
            catch (Exception ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
        }

        /// <summary>
        /// Metoda usuwa użytkownika z konwencji numerującą 
        /// </summary>
        public void DeleteUserFromGen(ref string desc, ref int wynik, int UserID = -1, int Sequence_ID = -1) {
            // The default -1 for either identifier is sent to the procedure as an ordinary value,
            // not as a database null, so how -1 is treated is decided on the server.
            Reconnect();
            myCommand.CommandText = "spCXDB_deleteUserFromGen";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param = myCommand.Parameters.Add("@UserID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = UserID;

            param = myCommand.Parameters.Add("@Sequence_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = Sequence_ID;

            try {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
            catch (Exception ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
        }

        /// <summary>
        /// Metoda pobiera obiekty przyłączone do konwencji numerującej
        /// </summary>
        public bool GetLinkObjectsForGen(ref string desc, ref DataTable dt, int Sequence_ID) {
            Reconnect();
            dt = new DataTable();
            // The adapter is built around myCommand before its text and parameters are set; this
            // works because the adapter keeps a reference to the command object, and Fill uses
            // whatever state the command has when it runs.
            SqlDataAdapter DataSet = new SqlDataAdapter(myCommand);

            myCommand.CommandText = "spCXDB_enumLinkObjectsForGen";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param = myCommand.Parameters.Add("@Sequence_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = Sequence_ID;       

            try {
                // Fill opens a reader on the procedure and loads the returned rows into dt. On
                // failure the method returns false with the message in desc, and dt stays the new
                // table created above, possibly empty or holding rows read before the error.
                DataSet.Fill(dt);
            }
            catch (SqlException ex) {
                desc = ex.Message;
                return false;
            }
            catch (Exception ex) {
                desc = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Metoda dodaje obiekty przyłączone do konwencji numerującej
        /// </summary>
        public void AddLinkToGen(ref string desc, ref int wynik, int linkObject_ID = -1, int Sequence_ID = -1, short ObjectType = 0) {
            // Adds a link between an object and a sequence; all three arguments have defaults, -1
            // for both identifiers and 0 for the object type, and these are sent as given.
            Reconnect();
            myCommand.CommandText = "spCXDB_addLinkToGen";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param = myCommand.Parameters.Add("@LinkObject_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = linkObject_ID;

            param = myCommand.Parameters.Add("@Sequence_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = Sequence_ID;

            param = myCommand.Parameters.Add("@ObjectType", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            // ObjectType is a short in the signature but is declared as an Int parameter, so the
            // value is widened when sent, and every short fits.
            param.Value = ObjectType;

            try {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
            catch (Exception ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
        }

        /// <summary>
        /// Metoda usuwa obiekty przyłączone do konwencji numerującej
        /// </summary>
        public void DeleteLinkFromGen(ref string desc, ref int wynik, int linkObject_ID = -1, int Sequence_ID = -1, short ObjectType = 0) {
            Reconnect();
            myCommand.CommandText = "spCXDB_deleteLinkFromGen";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            // The object identifier goes out under the name @Object_ID here, while AddLinkToGen
            // sends the same argument as @LinkObject_ID; each name has to match what its own
            // procedure declares.
            SqlParameter param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = linkObject_ID;

            param = myCommand.Parameters.Add("@Sequence_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = Sequence_ID;

            param = myCommand.Parameters.Add("@ObjectType", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = ObjectType;

            try {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
            catch (Exception ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
        }

        /// <summary>
        /// Metoda pobierająca nazwę obiektu według konwencji numerującej
        /// </summary>
        public string GetObjectSeqName(ref string desc, ref int wynik, int object_id, string GetFromStr = "", string sep = "") {
            Reconnect();
            // Starts empty and is returned as is when the call fails or the procedure leaves the
            // output parameter null, so an empty string is returned both on error and on a missing
            // name; wynik tells the two apart.
            string ObjectSeqName = "";
            myCommand.CommandText = "spCXDB_getObjectSeqName";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param = myCommand.Parameters.Add("@Object_Id", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = object_id;

            // An output parameter needs no input value; its declared size of 255 limits how many
            // characters of the composed name can come back.
            param = myCommand.Parameters.Add("@ObjectSeqName", SqlDbType.VarChar, 255);
            param.Direction = ParameterDirection.Output;

            param = myCommand.Parameters.Add("@GetFromStr", SqlDbType.VarChar, 255);
            param.Direction = ParameterDirection.Input;
            param.Value = GetFromStr;

            param = myCommand.Parameters.Add("@sep", SqlDbType.VarChar, 255);
            param.Direction = ParameterDirection.Input;
            param.Value = sep;

            try {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
                // The output is checked for DBNull before ToString, so a null result keeps
                // ObjectSeqName as "" instead of turning into a string built from DBNull.
                if (!Convert.IsDBNull(myCommand.Parameters["@ObjectSeqName"].Value)) {
                    ObjectSeqName = myCommand.Parameters["@ObjectSeqName"].Value.ToString();
                }
            }
            catch (SqlException ex) {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception ex) {
                desc = ex.Message;
                wynik = -100;
            }

            return ObjectSeqName;
        }

        /// <summary>
        /// Metoda ustawiająca kolejność składania nazwy w konwencji numerującej
        /// </summary>
        public void SetSeqParseName(ref string desc, ref int wynik, int Sequence_ID, string OrderList) {
            Reconnect();
            myCommand.CommandText = "spCXDB_SetSeqParseName";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param = myCommand.Parameters.Add("@Sequence_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = Sequence_ID;

            // OrderList is passed as one VarChar of up to 8000 characters; how the procedure
            // splits it into an order is defined on the server side.
            param = myCommand.Parameters.Add("@OrderList", SqlDbType.VarChar, 8000);
            param.Direction = ParameterDirection.Input;
            param.Value = OrderList;            

            // Unlike the other methods, these catch blocks have no return, but since nothing
            // follows the try the effect is the same: desc set and wynik = -100.
            try {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex) {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception ex) {
                desc = ex.Message;
                wynik = -100;
            }
        }
        #endregion
        #region USER FUNCTIONS

        /// <summary>
        /// Metoda wyszukuje wszystkie funkcje
        /// </summary>
        public bool EnumFunctions(ref string desc, ref int wynik, ref DataTable dt) {
            Reconnect();
            dt = new DataTable();
            // Takes no input parameters apart from the return value slot; Fill runs the procedure
            // and loads every row it returns into dt.
            SqlDataAdapter DataSet = new SqlDataAdapter(myCommand);

            myCommand.CommandText = "spCXDB_enumFunctions";
            myCommand.Parameters.Clear();

            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            try {
                // Only the boolean result and desc report the outcome here; the return value is
                // not read back into wynik.
                DataSet.Fill(dt);
            }
            catch (SqlException ex) {
                desc = ex.Message;
                return false;
            }
            catch (Exception ex) {
                desc = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Metoda wyszukuje wszystkich użytkowników lub grupy użytkowników uprawnionych do danej funkcji
        /// </summary>
        public bool EnumFunctionUsers(ref string desc, ref int wynik, ref DataTable dt, int ID_function) {
            Reconnect();
            dt = new DataTable();
            SqlDataAdapter DataSet = new SqlDataAdapter(myCommand);

            myCommand.CommandText = "spCXDB_enumFunctionUsers";
            myCommand.Parameters.Clear();

            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            // Restricts the listing to one function identifier; otherwise the read follows
            // EnumFunctions, returning false with desc set on any exception.
            SqlParameter param = myCommand.Parameters.Add("@ID_function", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = ID_function;

            try {
                DataSet.Fill(dt);
            }
            catch (SqlException ex) {
                desc = ex.Message;
                return false;
            }
            catch (Exception ex) {
                desc = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Metoda dodaje informację o tym że użytkownik jest uprawniony do danej funkcji
        /// </summary>
        public void UpInsertFunctionsUsers(ref string desc, ref int wynik, int ID_function, int user_id) {
            Reconnect();
            // Sends a function identifier and a user identifier; which rows are inserted or
            // updated is decided inside the procedure, and its result code comes back in wynik.
            myCommand.CommandText = "spCXDB_upinsertFunctionUsers";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param = myCommand.Parameters.Add("@ID_function", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = ID_function;

            param = myCommand.Parameters.Add("@User_id", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = user_id;

            try {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
            catch (Exception ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
        }

        /// <summary>
        /// Metoda modyfikuje uprawnienie użytkownika do funkcji
        /// </summary>
        public void UpdateFunctionStates(ref string desc, ref int wynik, int ID_function, int user_id, int State) {
            Reconnect();
            myCommand.CommandText = "spCXDB_updateFunctionStates";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param = myCommand.Parameters.Add("@ID_function", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = ID_function;

            param = myCommand.Parameters.Add("@User_id", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = user_id;

            // State is an int sent as SmallInt; a value outside that range fails when
            // ExecuteNonQuery runs inside the try, so it surfaces as wynik = -100 with the message
            // in desc.
            param = myCommand.Parameters.Add("@State", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = State;

            try {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
            catch (Exception ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
        }

        /// <summary>
        /// Metoda usuwa uprawnienia użytkownika do funkcji
        /// </summary>
        public void DeleteUserFromFunction(ref string desc, ref int wynik, int ID_function, int user_id) {
            Reconnect();
            // Mirrors UpInsertFunctionsUsers with the same two identifiers, calling the deletion
            // procedure instead and passing its result code back through wynik.
            myCommand.CommandText = "spCXDB_deleteUserFromFunction";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;          

            SqlParameter param = myCommand.Parameters.Add("@ID_function", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = ID_function;

            param = myCommand.Parameters.Add("@User_id", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = user_id;

            try {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
            catch (Exception ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
        }
        #endregion
        #region BIEŻĄCA SPRAWA 

        /// <summary>
        /// Metoda pobierająca historię sprawy bieżącej zadanego typu
        /// </summary>
        public bool GetCaseHistory(ref string desc, ref DataTable dt, int object_id, int SType = 1) {
            Reconnect();
            dt = new DataTable();

            SqlDataAdapter DataSet = new SqlDataAdapter(myCommand);

            myCommand.CommandText = "spCASE_enumHistory";
            myCommand.Parameters.Clear();

            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = object_id;

            // SType defaults to 1 and is sent under the name @Type, so callers that omit it get
            // the history of type 1.
            param = myCommand.Parameters.Add("@Type", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = SType;

            try {
                DataSet.Fill(dt);
            }
            catch (SqlException ex) {
                desc = ex.Message;
                return false;
            }
            catch (Exception ex) {
                desc = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Metoda pobierająca sprawy powiązane ze wskazanym obiektem
        /// </summary>
        public void EnumCaseToLink(ref string desc, ref DataTable dt, int object_id) {
            Reconnect();
            dt = new DataTable();
            SqlDataAdapter DataSet = new SqlDataAdapter(myCommand);

            myCommand.CommandText = "spCase_EnumCaseToLink";
            myCommand.Parameters.Clear();

            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param = myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = object_id;

            // This method returns nothing, so a failure shows only through desc; a caller that
            // wants to detect it has to reset desc before the call, and dt is then the new table,
            // possibly empty.
            try {
                DataSet.Fill(dt);
            }
            catch (SqlException ex) {
                desc = ex.Message;
            }
            catch (Exception ex) {
                desc = ex.Message;
            }
        }

        /// <summary>
        /// Metoda pobierająca listę zatwierdzonych dokumentów do zmiany najnowszej rewizji w danym projekcie
        /// </summary>
        public void EnumAllApprovedDocWithRevInProject(ref string desc, ref int wynik, ref DataTable dt, int object_id, string revision = "") {
            Reconnect();
            dt = new DataTable();
            SqlDataAdapter DataSet = new SqlDataAdapter(myCommand);

            myCommand.CommandText = "spCXDB_enumallaproveddocswithrevinproject";
            myCommand.Parameters.Clear();

            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            // The user identifier is not an argument but the class's usrID field, so the listing
            // is requested for whatever user that field holds at call time.
            SqlParameter param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = usrID;

            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = object_id;

            param = myCommand.Parameters.Add("@Revision", SqlDbType.VarChar, 8);
            param.Direction = ParameterDirection.Input;
            param.Value = revision;

            try {
                DataSet.Fill(dt);
                // RETURN_VALUE is read after Fill has finished reading the results, which is when
                // the procedure's return value becomes available to the parameter.
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex) {
                desc = ex.Message;
                wynik = -100;
            }
            catch (Exception ex) {
                desc = ex.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Metoda pobierająca rozmiar obiektu pliku
        /// </summary>
        public void GetObjectSize(ref string desc, ref int wynik, int object_id, string revision = "", short version = -1) {
            Reconnect();
            myCommand.CommandText = "spcxdb_GetObjectSize";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = object_id;

            param = myCommand.Parameters.Add("@Rev", SqlDbType.VarChar, 8);
            param.Direction = ParameterDirection.Input;
            param.Value = revision;

            // version is a short with default -1 and revision defaults to ""; both are sent as
            // given, so those defaults reach the procedure as ordinary values.
            param = myCommand.Parameters.Add("@Ver", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = version;

            try {
                myCommand.ExecuteNonQuery();
                // Only the procedure's integer return value comes back, in wynik; no rows or
                // output parameters are read, so any result this call carries has to fit in that
                // integer.
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
            catch (Exception ex) {
                desc = ex.Message;
                wynik = -100;
                return;
            }
        }

        /// <summary>
        /// Metoda tworzy nową rewizję obiektu pliku
        /// </summary>
        public int CreateRevisionBefore(ref string desc, ref DataTable dt, int object_id) {
            Reconnect();
            dt = new DataTable();
            SqlDataAdapter DataSet = new SqlDataAdapter(myCommand);

            myCommand.CommandText = "spCXDB_createRevisionBefore";
            myCommand.Parameters.Clear();

            myCommand.CommandType = CommandType.StoredProcedure;

            // wartość zwracana
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            // As in EnumAllApprovedDocWithRevInProject, the user identifier comes from the usrID
            // field, and the language identifier below comes from the static language_id of
            // ArchiDMSNET_Class.
            SqlParameter param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = usrID;

            param = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            param.Direction = ParameterDirection.Input;
            param.Value = object_id;

            param = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            param.Direction = ParameterDirection.Input;
            param.Value = ArchiDMSNET_Class.language_id;

            try {
                DataSet.Fill(dt);
                // The procedure's return value becomes the method's own return value, and the rows
                // it produced are left in dt.
                return (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException ex) {
                // A SqlException whose Number is 2812 is mapped to 0 and leaves desc untouched;
                // any other SqlException, and every other exception, yields -100 with the message
                // in desc.
                if (ex.Number == 2812) {
                    return 0;
                }
                desc = ex.Message;
                return -100;
            }
            catch (Exception ex) {
                desc = ex.Message;
                return -100;
            }
        }

       #endregion
	}
}
