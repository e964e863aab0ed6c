/*
 * Wraps a set of SQL Server stored procedures and one plain query behind methods that all drive
 * the same shared myCommand object. Each method calls Reconnect, clears the command's parameters,
 * names the procedure, adds a RETURN_VALUE parameter plus typed inputs, and then executes.
 * Write-style methods report through ref arguments: wynik receives the procedure's integer return
 * code, or -100 (AddLogin: -1) when the call throws, in which case desc receives the exception
 * message. Read-style methods fill a DataTable or DataSet through a SqlDataAdapter and return
 * false with desc set on failure. Because the command and its parameters are shared state, calls
 * run one at a time, each rebuilding the command from scratch.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;
using NorriLix;
using System.Collections.Generic;

namespace NorriLix
{
	public partial class KernelNET
	{
        /// <summary>
        /// Sends path id, sequence, name, creating user and an optional deadline to
        /// spcxdb_createdvrphase. Name is declared as VarChar(32), so a longer name is cut to 32
        /// characters when sent. On success wynik holds the procedure's return code and desc is
        /// left untouched, so a caller should reset desc before the call.
        /// </summary>
        public void CreateDvrPhase(ref string desc, ref int wynik, Int32 Path_id, Int32 Sequence, Int32 User_id, string name, string deadline)
        {//Dodaje nowy stos ftaz do obiegu
            Reconnect();
            myCommand.CommandText = "spcxdb_createdvrphase";
            // myCommand is reused by every method, so without this clear the parameters of
            // whichever call ran before would be sent along with this procedure's own.
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            // A ReturnValue parameter captures the integer the procedure RETURNs; it is read only
            // after ExecuteNonQuery completes.
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Path_ID", SqlDbType.Int, 4).Value = Path_id;
            myCommand.Parameters.Add("@Sequence", SqlDbType.Int, 4).Value = Sequence;
            myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32).Value = name;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4).Value = User_id;
            DateTime d;
            // The deadline is parsed with the current culture; when it is null or unparsable the
            // @deadline parameter is simply not added, so the procedure runs without that argument
            // instead of the method failing.
            if (DateTime.TryParse(deadline, out d)) myCommand.Parameters.Add("@deadline", SqlDbType.DateTime).Value = d;
            try
            {
                myCommand.ExecuteNonQuery();
                // The return value comes back boxed as an int, so the direct cast matches the
                // RETURN_VALUE parameter declared as SqlDbType.Int.
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (System.Data.SqlClient.SqlException ex) { desc = ex.Message; wynik = -100; }
            catch (Exception f){ desc = f.Message; wynik = -100; }
        }
        /// <summary>
        /// Removes one phase by its id through spCXDB_deleteDvrPhase, reporting the procedure's
        /// return code in wynik or -100 with desc on an exception.
        /// </summary>
        public void DeleteDvrPhase(ref string desc, ref int wynik, Int32 Phase_ID)
        {//Usunięcie fazy obiegu
            Reconnect();
            myCommand.CommandText = "spCXDB_deleteDvrPhase";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Phase_ID", SqlDbType.Int, 4).Value = Phase_ID;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (System.Data.SqlClient.SqlException ex) { desc = ex.Message; wynik = -100; }
            catch (Exception f) { desc = f.Message; wynik = -100; }
        }
        /// <summary>
        /// Sends id, user, sequence and name for an existing phase; unlike CreateDvrPhase there is
        /// no deadline argument, and the name is again limited to 32 characters.
        /// </summary>
        public void UpdateDvrPhase(ref string desc, ref int wynik, Int32 Phase_ID, Int32 User_ID, Int32 Sequence, string Name)
        {//Modyfikacja fazy obiegu
            Reconnect();
            myCommand.CommandText = "spCXDB_updateDvrPhase";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Phase_Id", SqlDbType.Int, 4).Value = Phase_ID;
            myCommand.Parameters.Add("@User_Id", SqlDbType.Int, 4).Value = User_ID;
            myCommand.Parameters.Add("@Sequence", SqlDbType.Int, 4).Value = Sequence;
            myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32).Value = Name;            
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (System.Data.SqlClient.SqlException ex) { desc = ex.Message; wynik = -100; }
            catch (Exception f) { desc = f.Message; wynik = -100; }
        }
        /// <summary>
        /// Associates a user with a path; both ids go to spcxdb_addusertodvrpath and its return
        /// code comes back in wynik.
        /// </summary>
        public void AddUserToDvrPath(ref string desc, ref int wynik, Int32 UserID, Int32 PathID)
        {//Dodanie użytkownika do stosu faz obiegowych
            Reconnect();
            myCommand.CommandText = "spcxdb_addusertodvrpath";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4).Value = UserID;
            myCommand.Parameters.Add("@Path_ID", SqlDbType.Int, 4).Value = PathID;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (System.Data.SqlClient.SqlException ex) { desc = ex.Message; wynik = -100; }
            catch (Exception f) { desc = f.Message; wynik = -100; }
        }
        /// <summary>
        /// Reverses AddUserToDvrPath with the same pair of ids, sent to
        /// spcxdb_deleteuserfromdvrpath.
        /// </summary>
        public void DeleteUserFromDvrPath(ref string desc, ref int wynik, Int32 UserID, Int32 PathID)
        {//Usuwa użytkownika z wyznaczonego stosu
            Reconnect();
            myCommand.CommandText = "spcxdb_deleteuserfromdvrpath";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4).Value = UserID;
	        myCommand.Parameters.Add("@Path_ID", SqlDbType.Int, 4).Value = PathID;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (System.Data.SqlClient.SqlException ex) { desc = ex.Message; wynik = -100; }
            catch (Exception f) { desc = f.Message; wynik = -100; }
        }
        public void DeleteLinkFromDvrPath(ref string desc, ref int wynik, Int32 linkObject_ID, Int32 Path_id, Int16 Type = 0)
        {//Usuwa obiekt dowiązany do ścieżki obiegu
            Reconnect();
            myCommand.CommandText = "spcxdb_deletelinkfromdvrpath";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4).Value = linkObject_ID;
	        myCommand.Parameters.Add("@Path_ID", SqlDbType.Int, 4).Value = Path_id;
            myCommand.Parameters.Add("@ObjectType", SqlDbType.Int, 4).Value = Type;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (System.Data.SqlClient.SqlException ex) { desc = ex.Message; wynik = -100; }
            catch (Exception f) { desc = f.Message; wynik = -100; }
        }        
        /// <summary>
        /// Removes a whole path by id through spcxdb_deletedvrpath; what else the procedure removes
        /// with it is decided on the database side.
        /// </summary>
        public void DeleteDvrPath(ref string desc, ref int wynik, Int32 Path_id)
        {//Usunięcie ścieżki obiegu
            Reconnect();
            myCommand.CommandText = "spcxdb_deletedvrpath";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Path_ID", SqlDbType.Int, 4).Value = Path_id;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (System.Data.SqlClient.SqlException ex) { desc = ex.Message; wynik = -100; }
            catch (Exception f) { desc = f.Message; wynik = -100; }
        }
        /// <summary>
        /// Replaces dt with a new table and fills it with the rows spcxdb_enumlinkobjectsfordvrpath
        /// returns for one path. It returns true on success and false with desc set on any
        /// exception.
        /// </summary>
        public bool GetLinkObjectsForDvrPath(ref string desc, ref DataTable dt, Int32 Path_id)
        {//Zwraca obiekty dowiązane do ścieżki obiegu        
            Reconnect();
            dt = new DataTable();
            myCommand.Parameters.Clear();
            // The adapter is built before CommandText is set, which works because it keeps a
            // reference to the same myCommand as its select command, so every later change to the
            // command is seen when Fill runs.
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_enumlinkobjectsfordvrpath";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Path_ID", SqlDbType.Int, 4).Value = Path_id;
            // On failure dt keeps the fresh table, holding no rows or whichever rows were loaded
            // before the error, never the caller's earlier table.
            try { sda.Fill(dt); }
            catch (Exception e) { desc = e.Message; return false; }
            return true;
        }
        /// <summary>
        /// Links an object of the given Type to a path. Every argument is required here, unlike
        /// DeleteLinkFromDvrPath, where Type defaults to 0.
        /// </summary>
        public void AddLinkToDvrPath(ref string desc, ref int wynik, Int32 linkObject_ID, Int32 Path_id, Int16 Type)
        {//Tworzy kojarzenie obiektu to stosu obiegu
            Reconnect();
            myCommand.CommandText = "spcxdb_addlinktodvrpath";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@LinkObject_ID", SqlDbType.Int, 4).Value = linkObject_ID;
            myCommand.Parameters.Add("@Path_ID", SqlDbType.Int, 4).Value = Path_id;
            myCommand.Parameters.Add("@ObjectType", SqlDbType.Int, 4).Value = Type;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (System.Data.SqlClient.SqlException ex) { desc = ex.Message; wynik = -100; }
            catch (Exception f) { desc = f.Message; wynik = -100; }
        }
        /// <summary>
        /// Same fill pattern as GetLinkObjectsForDvrPath, but lists the users attached to the path
        /// through spcxdb_enumusersfordvrpath.
        /// </summary>
        public bool GetUsersForDvrPath(ref string desc, ref DataTable dt, Int32 PathID)
        {//Zwraca użytkonwików dowiązanych do ścieżki obiegu        
            Reconnect();
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_enumusersfordvrpath";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Path_ID", SqlDbType.Int, 4).Value = PathID;
            try { sda.Fill(dt); }
            catch (Exception e) { desc = e.Message; return false; }
            return true;
        }
        /// <summary>
        /// Volume_ID defaults to -1 and is passed through unchanged; which rows that value selects
        /// is decided by spCXDB_GetVolumes.
        /// </summary>
        public bool GetVolumes(ref string desc, ref DataTable dt, Int32 Volume_ID = -1)
        {//Zwraca listę wolumenów        
            Reconnect();
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spCXDB_GetVolumes";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Volume_ID", SqlDbType.Int, 4).Value = Volume_ID;
            try { sda.Fill(dt); }
            catch (Exception e) { desc = e.Message; return false; }
            return true;
        }
        /// <summary>
        /// Passes a volume id to spCXDB_SetActiveVolume; its return code lands in wynik, or -100
        /// with desc when the call throws.
        /// </summary>
        public void SetActiveVolume(ref string desc, ref int wynik, Int32 Volume_ID)
        {//Aktywacja wolumenu
            Reconnect();
            myCommand.CommandText = "spCXDB_SetActiveVolume";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Volume_ID", SqlDbType.Int, 4).Value = Volume_ID;
            
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (System.Data.SqlClient.SqlException ex) { desc = ex.Message; wynik = -100; }
            catch (Exception f) { desc = f.Message; wynik = -100; }
        }
        /// <summary>
        /// Removes a volume by id; the procedure's return code decides the outcome seen in wynik.
        /// </summary>
        public void DelVolume(ref string desc, ref int wynik, Int32 Volume_ID)
        {//Usunięcie wolumenu
            Reconnect();
            myCommand.CommandText = "spCXDB_delVolume";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Volume_ID", SqlDbType.Int, 4).Value = Volume_ID;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (System.Data.SqlClient.SqlException ex) { desc = ex.Message; wynik = -100; }
            catch (Exception f) { desc = f.Message; wynik = -100; }
        }
        /// <summary>
        /// Registers a volume from its name (up to 64 characters), UNC path (255), server name and
        /// directory (64 each) and the byIIS flag; longer strings are cut to those sizes when sent.
        /// </summary>
        public void AddVolume(ref string desc, ref int wynik, string name, string UNCPath, string srvName, string srvDir, Int16 byIIS)
        {//Dodanie nowego wolumenu
            Reconnect();
            myCommand.CommandText = "spCXDB_AddVolume";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 64).Value = name;
            myCommand.Parameters.Add("@uncPath", SqlDbType.VarChar, 255).Value = UNCPath;
            myCommand.Parameters.Add("@srvName", SqlDbType.VarChar, 64).Value = srvName;
            myCommand.Parameters.Add("@srvDir", SqlDbType.VarChar, 64).Value = srvDir;
            // byIIS is an Int16 sent as SmallInt, so the value arrives at the database without
            // conversion.
            myCommand.Parameters.Add("@byIIS", SqlDbType.SmallInt, 2).Value = byIIS;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (System.Data.SqlClient.SqlException ex) { desc = ex.Message; wynik = -100; }
            catch (Exception f) { desc = f.Message; wynik = -100; }
        }
        /// <summary>
        /// Updates only the name and UNC path of an existing volume; server name, directory and
        /// byIIS cannot be changed through this method.
        /// </summary>
        public void ChangeVolumeData(ref string desc, ref int wynik, Int32 Volume_ID, string name, string UNCPath)
        {
            Reconnect();
            myCommand.CommandText = "spCXDB_ChangeVolumeData";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Volume_ID", SqlDbType.Int, 4).Value = Volume_ID;
            myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 64).Value = name;
            myCommand.Parameters.Add("@uncPath", SqlDbType.VarChar, 255).Value = UNCPath;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (System.Data.SqlClient.SqlException ex) { desc = ex.Message; wynik = -100; }
            catch (Exception f) { desc = f.Message; wynik = -100; }
        }
        /// <summary>
        /// Moves document ownership from OldOwnerId to NewOwnerId through spcxdb_changedocsowner.
        /// </summary>
        public void ChangeDocsOwner(ref string desc, ref int wynik, Int32 OldOwnerId, Int32 NewOwnerId)
        {//Zmiana użytkownika opiekuna dokumentów        
            Reconnect();
            myCommand.CommandText = "spcxdb_changedocsowner";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            // @User_ID is not taken from the arguments but from the class field usrID, so the same
            // call sends a different user depending on that field's current value.
            myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4).Value = usrID;
            myCommand.Parameters.Add("@OldOwnerId", SqlDbType.Int, 4).Value = OldOwnerId;
            myCommand.Parameters.Add("@NewOwnerId", SqlDbType.Int, 4).Value = NewOwnerId;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (System.Data.SqlClient.SqlException ex) { desc = ex.Message; wynik = -100; }
            catch (Exception f) { desc = f.Message; wynik = -100; }
        }
        /// <summary>
        /// Fills a fresh table from spcxdb_enumloginnames, which takes no input parameters besides
        /// the return value.
        /// </summary>
        public bool EnumLoginNames(ref string desc, ref DataTable dt)
        {//Zwraca listę loginów
            Reconnect();
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_enumloginnames";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            try { sda.Fill(dt); }
            catch (Exception e) { desc = e.Message; return false; }
            return true;
        }
        /// <summary>
        /// Same pattern as EnumLoginNames, but calls spcxdb_enumgroup.
        /// </summary>
        public bool EnumGroup(ref string desc, ref DataTable dt)
        {//Zwraca listę group
            Reconnect();
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_enumgroup";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            try { sda.Fill(dt); }
            catch (Exception e) { desc = e.Message; return false; }
            return true;
        }
        /// <summary>
        /// Fills the caller's DataSet instead of a new DataTable, so ds must already exist. Unlike
        /// the other methods it does not call Reconnect first.
        /// </summary>
        public bool RaportOpinionsStatisticts(ref string desc, ref DataSet ds, string dateOd, string dateDo)
        {//Zwraca raport z opiniowania dokumentów
            myCommand.Parameters.Clear();
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            // The mapping makes the first result set land in a table named OpinionsStatisticts
            // instead of the adapter's default name Table.
            sda.TableMappings.Add("Table", "OpinionsStatisticts");
	        myCommand.CommandText = "[RaportOpinionsStatisticts]";
            myCommand.CommandType = CommandType.StoredProcedure;		            
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            // Both bounds are passed as VarChar(20) strings without parsing, so their format has
            // to be one the procedure accepts.
            myCommand.Parameters.Add("@dateOd", SqlDbType.VarChar, 20).Value = dateOd;
            myCommand.Parameters.Add("@dateDo", SqlDbType.VarChar, 20).Value = dateDo;            
            try { sda.Fill(ds); }
            catch (Exception e) { desc = e.Message; return false; } 
            return true;
        }
        /// <summary>
        /// Creates a system user from login, display name, group and mail settings. Each string is
        /// cut to its declared size when sent: 50 for login and user name, 30 for group name, 64
        /// for mail name, 32 for profile and password.
        /// </summary>
        public void CreateUser(ref string desc, ref Int32 wynik, string loginname, string username, string GroupName, string emailname, string emailprofile, string emailpwd, Byte userappprivs)
        {//Procedura tworzy nowego użytkownika systemu - wersja 2007-06-27
            Reconnect();
            myCommand.CommandText = "spcxdb_createuser";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            // The explicit Input direction repeats the parameter default; these parameters behave
            // the same as those added with .Value in the other methods.
            SqlParameter s_parm = myCommand.Parameters.Add("@loginname", SqlDbType.VarChar, 50);
            s_parm.Direction = ParameterDirection.Input;
            s_parm.Value = loginname;
            s_parm = myCommand.Parameters.Add("@username", SqlDbType.VarChar, 50);
            s_parm.Direction = ParameterDirection.Input;
            s_parm.Value = username;
            s_parm = myCommand.Parameters.Add("@groupname", SqlDbType.VarChar, 30);
            s_parm.Direction = ParameterDirection.Input;
            s_parm.Value = GroupName;
            s_parm = myCommand.Parameters.Add("@emailname", SqlDbType.VarChar, 64);
            s_parm.Direction = ParameterDirection.Input;
            s_parm.Value = emailname;
            s_parm = myCommand.Parameters.Add("@emailprofile", SqlDbType.VarChar, 32);
            s_parm.Direction = ParameterDirection.Input;
            s_parm.Value = emailprofile;
            s_parm = myCommand.Parameters.Add("@emailpwd", SqlDbType.VarChar, 32);
            s_parm.Direction = ParameterDirection.Input;
            s_parm.Value = emailpwd;
            // userappprivs is a Byte widened into an Int parameter, so only the values 0 to 255
            // can be sent.
            s_parm = myCommand.Parameters.Add("@userappprivs", SqlDbType.Int, 4);
            s_parm.Direction = ParameterDirection.Input;
            s_parm.Value = userappprivs;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (System.Data.SqlClient.SqlException ex) { desc = ex.Message; wynik = -100; }
            catch (Exception f) { desc = f.Message; wynik = -100; }
        }
        /// <summary>
        /// Creates a login with a password through spCXDB_createLogin, using NVarChar parameters of
        /// 128 and 256 characters.
        /// </summary>
        public void AddLogin(ref string desc, ref Int32 wynik, string UserLogin, string UserPass)
        {//Dodaje login z hasłem
            Reconnect();
            myCommand.Parameters.Clear();
            myCommand.CommandText = "[spCXDB_createLogin]";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@UserLogin", SqlDbType.NVarChar, 128).Value = UserLogin;
            myCommand.Parameters.Add("@UserPass", SqlDbType.NVarChar, 256).Value = UserPass;
            try
            {
                myCommand.ExecuteNonQuery();
                // Success is fixed at 0 and RETURN_VALUE is never read, so a nonzero code returned
                // by the procedure is not reported; any exception gives -1 instead of the -100
                // used elsewhere.
                wynik = 0;
            }
            catch (Exception ex) { desc = ex.Message; wynik = -1; }
        }
        /// <summary>
        /// Reads every row of CXDB_Licenses with a plain text query and appends one LicenseData per
        /// row to licenses. The list is not cleared, so it must be non-null and repeated calls add
        /// duplicates.
        /// </summary>
        public bool FillLicenses(ref string desc, ref List<Global.LicenseData> licenses)
        {//odczyt danych licencyjnych
            Reconnect();
            DataTable licTable = new DataTable();
            myCommand.CommandText = "select * from CXDB_Licenses";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.Text;
            // This parameter is added the same way as in the procedure calls, but nothing reads it
            // after the query.
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            try { sda.Fill(licTable); }
            catch (System.Data.SqlClient.SqlException e) { desc = e.Message; return false; }
            catch (Exception e) { desc = e.Message; return false; }
            // With zero rows nothing is appended and the method still returns true.
            if (licTable.Rows.Count > 0)
                for (int i = 0; i < licTable.Rows.Count; i++)
                {                    
                    licenses.Add(new Global.LicenseData 
                    {
                        ID = Convert.ToInt32(licTable.Rows[i]["id"]),
                        Wersja = licTable.Rows[i]["wersja"].ToString(),
                        Wersja_net = licTable.Columns.Contains("wersja_net") ? licTable.Rows[i]["wersja_net"].ToString() : "",
                        Podmiot = licTable.Rows[i]["nazwa_pod"].ToString(),
                        IleLicencji = Convert.ToInt32(licTable.Rows[i]["number"]),
                        Glpodmiot = licTable.Rows[i]["podmiot"].ToString(),
                        Klucz = licTable.Rows[i]["klucz"].ToString(),
                        Klucz_net = licTable.Rows[i]["klucz_net"].ToString()
                    });
                }
            return true;
        }
        /// <summary>
        /// Lists users outside the given group; mode defaults to 0 and is sent unchanged to
        /// spcxdb_enumnongroupmembers.
        /// </summary>
        public bool EnumNonGroupMembers(ref string desc, ref DataTable dt, Int32 Group_ID, Int32 mode = 0)
        {//Procedura zwraca użytkowników nienależących do grupy systemu - wersja 2007-06-18
            Reconnect();
            dt = new DataTable();
            myCommand.Parameters.Clear();
            SqlDataAdapter sda = new SqlDataAdapter(myCommand);
            myCommand.CommandText = "spcxdb_enumnongroupmembers";
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@group_id", SqlDbType.Int, 4).Value = Group_ID;
            myCommand.Parameters.Add("@mode", SqlDbType.Int, 4).Value = mode;
            try { sda.Fill(dt); }
            catch (Exception e) { desc = e.Message; return false; }
            return true;
        }
        /// <summary>
        /// Removes one user from one group through spcxdb_deletegroupmember; its return code lands
        /// in wynik, or -100 with desc on an exception.
        /// </summary>
        public void DeleteGroupMember(ref string desc, ref Int32 wynik, Int32 user_id, Int32 Group_ID)
        {//Procedura usuwa użytkownika z grupy systemu - wersja 2007-06-14
            Reconnect();
            myCommand.CommandText = "spcxdb_deletegroupmember";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            // The group parameter is added before the user parameter, the reverse of the method's
            // argument order; parameters bind to the procedure by name, so this order does not
            // matter.
            SqlParameter s_parm = myCommand.Parameters.Add("@Group_ID", SqlDbType.Int, 4);
            s_parm.Direction = ParameterDirection.Input;
            s_parm.Value = Group_ID;
            s_parm = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            s_parm.Direction = ParameterDirection.Input;
            s_parm.Value = user_id;
            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (System.Data.SqlClient.SqlException ex) { desc = ex.Message; wynik = -100; }
            catch (Exception f) { desc = f.Message; wynik = -100; }
        }        
	}
}
