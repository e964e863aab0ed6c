/*
 * Wraps a set of stored-procedure calls for document classes, class privileges, group membership
 * and numbering sequences, all run through the one shared myCommand. Every method follows the same
 * order: Reconnect, set CommandText, clear the parameters left by the previous call, switch to
 * StoredProcedure, add a RETURN_VALUE slot and then the inputs. Each call then runs through
 * ExecuteNonQuery or a SqlDataAdapter.Fill. Results come back through ref arguments: the return
 * code goes in wynik or a bool, and any exception message goes in desc, with wynik set to -100 or
 * the method returning false. The current user id usrID and the session language
 * NorriLix_Class.language_id fill in inputs the caller leaves at their sentinel values.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using NorriLix_Class = NorriLix.ArchiDMSNET_Class;

namespace NorriLix
{
  /// <summary>
  /// Класс, содержащий все методы работы с базой данных
  /// </summary>
  public partial class KernelNET
  {
    /// <summary>
    /// Checks whether the current user (usrID) belongs to a group, given by name, by id or both;
    /// unused arguments go to the procedure as "" and 0. Only a procedure return code of exactly 1
    /// yields true, so codes 0, 2 or -1 all read as "not a member". desc is written only when the
    /// call throws. If RETURN_VALUE comes back as DBNull, the int cast throws inside the try and
    /// the method returns false with that message.
    /// </summary>
    public bool IsGroupMember(ref string desc, string GroupName = "", int Group_ID = 0)
    {
      Reconnect();
      myCommand.CommandText = "spcxdb_IsGroupMember";
      // myCommand is shared by every method here, so the parameters of the previous call must be
      // cleared first, or Add would fail on a duplicate name.
      myCommand.Parameters.Clear();
      myCommand.CommandType = CommandType.StoredProcedure;
      myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
      SqlParameter param = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = usrID;
      SqlParameter param1 = myCommand.Parameters.Add("@GroupName", SqlDbType.VarChar, 255);
      param1.Direction = ParameterDirection.Input;
      param1.Value = GroupName;
      SqlParameter param2 = myCommand.Parameters.Add("@Group_ID", SqlDbType.Int, 4);
      param2.Direction = ParameterDirection.Input;
      param2.Value = Group_ID;
      int result;
      try
      {
        myCommand.ExecuteNonQuery();
        result = (int)myCommand.Parameters["RETURN_VALUE"].Value;
      }
      catch (SqlException exe)
      {
        desc = exe.Message;
        return false;
      }
      catch (Exception ex)
      {
        desc = ex.Message;
        return false;
      }
      if (result != 1)
      {
        return false;
      }
      return true;
    }
    public void CreateDocClass(ref string desc, ref int wynik, int Parent_id, string name, int bStatic, int ShowType = 0)
    {
      Reconnect();
      myCommand.CommandText = "spcxdb_createdocclass";
      myCommand.Parameters.Clear();
      myCommand.CommandType = CommandType.StoredProcedure;
      myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
      SqlParameter param = myCommand.Parameters.Add("@Parent_ID", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = Parent_id;
      SqlParameter param1 = myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32);
      param1.Direction = ParameterDirection.Input;
      param1.Value = name;
      SqlParameter param2 = myCommand.Parameters.Add("@Static", SqlDbType.Int, 4);
      param2.Direction = ParameterDirection.Input;
      param2.Value = bStatic;
      SqlParameter param3 = myCommand.Parameters.Add("@ShowType", SqlDbType.Int, 4);
      param3.Direction = ParameterDirection.Input;
      param3.Value = ShowType;
      SqlParameter param4 = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
      param4.Direction = ParameterDirection.Input;
      // The new class is created for the session language, NorriLix_Class.language_id.
      param4.Value = NorriLix_Class.language_id;
      try
      {
        myCommand.ExecuteNonQuery();
        wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
      }
      catch (SqlException exe)
      {
        desc = exe.Message;
        wynik = -100;
      }
      catch (Exception ex)
      {
        desc = ex.Message;
        wynik = -100;
      }
    }

    /// <summary>
    /// Deletes one class by id; wynik receives the procedure's return code, or -100 with desc set
    /// when the call throws.
    /// </summary>
    public void DeleteDocClass(ref string desc, ref int wynik, int Class_ID)
    {
      Reconnect();
      myCommand.CommandText = "spCXDB_deleteDocClass";
      myCommand.Parameters.Clear();
      myCommand.CommandType = CommandType.StoredProcedure;
      myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
      SqlParameter param = myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = Class_ID;
      try
      {
        myCommand.ExecuteNonQuery();
        wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
      }
      catch (SqlException exe)
      {
        desc = exe.Message;
        wynik = -100;
      }
      catch (Exception ex)
      {
        desc = ex.Message;
        wynik = -100;
      }
    }

    /// <summary>
    /// Fills dt with the users holding privileges on a class for the given DMSType. wynik ends as
    /// the return code when rows came back, -100 on an exception, or -1 whenever dt is empty.
    /// </summary>
    public void GetClassPrivsUsers(ref string desc, ref DataTable dt, ref int wynik, int Class_ID, int DMSType)
    {
      Reconnect();
      dt = new DataTable();
      // The adapter keeps a reference to myCommand, not a copy, so the command text and parameters
      // set after this line are the ones Fill runs.
      SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
      this.myCommand.CommandText = "spcxdb_getClassPrivsUsers";
      this.myCommand.Parameters.Clear();
      this.myCommand.CommandType = CommandType.StoredProcedure;
      this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
      SqlParameter param = this.myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = Class_ID;
      param = this.myCommand.Parameters.Add("@DMSType", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = DMSType;
      try
      {
        da.Fill(dt);
        // SqlClient fills the return-value parameter only after the result set is read, which Fill
        // has already done here.
        wynik = (int)this.myCommand.Parameters["RETURN_VALUE"].Value;
      }
      catch (SqlException exe)
      {
        desc = exe.Message;
        wynik = -100;
      }
      catch (Exception ex)
      {
        desc = ex.Message;
        wynik = -100;
      }
      // This check runs after the catch blocks too, and an empty table overrides whatever code the
      // call set.
      if (dt.Rows.Count == 0)
      {
        wynik = -1;
      }
    }

    /// <summary>
    /// Reads the privilege a user has on a class. The procedure's return code is the method's
    /// return value, wynik carries the privilege level, inherited tells whether the first row
    /// belongs to a different class, and dt keeps every row. Callers use user_id -1 for the current
    /// user and -2 for the value -1 at the procedure. status, withMembership and DMSType are passed
    /// through unchanged.
    /// </summary>
    public int GetClassPrivs(ref string desc, ref DataTable dt, ref int wynik, int Class_ID, int user_id, int status, ref bool inherited, int withMembership, int DMSType)
    {
      Reconnect();
      int Syswynik = 0;
      dt = new DataTable();
      SqlDataAdapter da = new SqlDataAdapter(this.myCommand);
      this.myCommand.CommandText = "spcxdb_getclassprivs";
      this.myCommand.Parameters.Clear();
      this.myCommand.CommandType = CommandType.StoredProcedure;
      this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
      SqlParameter param = this.myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = Class_ID;
      if (user_id == -1)
      {
        // indeks usera
        user_id = usrID;
      }
      else if (user_id == -2)
      {
        // The procedure itself receives -1 here, so callers that want that value must pass -2; a
        // plain -1 is already taken as "current user".
        user_id = -1;
      }
      param = this.myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = user_id;
      param = this.myCommand.Parameters.Add("@Status", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = status;
      param = this.myCommand.Parameters.Add("@withMembership", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = withMembership;

      param = this.myCommand.Parameters.Add("@DMSType", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = DMSType;

      try
      {
        da.Fill(dt);
        wynik = (int)this.myCommand.Parameters["RETURN_VALUE"].Value;
        Syswynik = wynik;
      }
      catch (SqlException exe)
      {
        desc = exe.Message;
        wynik = -100;
        return Syswynik;
      }
      catch (Exception ex)
      {
        desc = ex.Message;
        wynik = -100;
        return Syswynik;
      }
      // A failed call returned above with -100, so -1 here means a class with no privileges.
      if (dt.Rows.Count == 0)
      {
        inherited = false;
        wynik = -1;
      }
      else
      {
        // The privilege is read from the first row only and its sign is dropped, so a stored Priv
        // of -3 gives wynik 3.
        wynik = Math.Abs(Convert.ToInt32(dt.Rows[0]["Priv"]));
        // A first row whose Class_ID is smaller than the requested one marks the privilege as
        // inherited. For example, asking for class 40 and getting a row for class 12 sets
        // inherited to true, while a row for class 40 sets it to false.
        if (Convert.ToInt32(dt.Rows[0]["Class_ID"]) < Class_ID)
        {
          inherited = true;
        }
        else
        {
          inherited = false;
        }
      }
      // The caller gets the procedure's return code, while wynik holds the privilege from the
      // first row or -1. If the call throws, Syswynik stays 0 and wynik is -100.
      return Syswynik;
    }

    /// <summary>
    /// Writes a privilege value for one user and status on a class under the given DMSType. Unlike
    /// GetClassPrivs, user_id goes to the procedure as given, with no -1 or -2 mapping. wynik holds
    /// the return code, or -100 with desc set on an exception.
    /// </summary>
    public void SetClassPrivs(ref string desc, ref int wynik, int Class_ID, int user_id, int Status, int Priv, int DMSType)
    {
      Reconnect();
      this.myCommand.CommandText = "spcxdb_setclassprivs";
      this.myCommand.Parameters.Clear();
      this.myCommand.CommandType = CommandType.StoredProcedure;
      this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
      SqlParameter param = this.myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = Class_ID;
      param = this.myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = user_id;
      param = this.myCommand.Parameters.Add("@Status", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = Status;
      param = this.myCommand.Parameters.Add("@Priv", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = Priv;

      param = this.myCommand.Parameters.Add("@DMSType", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = DMSType;

      try
      {
        this.myCommand.ExecuteNonQuery();
        wynik = (int)this.myCommand.Parameters["RETURN_VALUE"].Value;
      }
      catch (SqlException exe)
      {
        desc = exe.Message;
        wynik = -100;
      }
      catch (Exception ex)
      {
        desc = ex.Message;
        wynik = -100;
      }
    }
    public void RemoveClassPrivs(ref string desc, ref int wynik, int Class_ID, int user_id = -1, int Status = 255)
    {
      Reconnect();
      this.myCommand.CommandText = "spcxdb_removeclassprivs";
      this.myCommand.Parameters.Clear();
      this.myCommand.CommandType = CommandType.StoredProcedure;
      this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
      if (user_id == -1)
      {
        user_id = usrID;
      }
      SqlParameter param = this.myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = user_id;
      param = this.myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = Class_ID;

      // 255 acts as "no status given". Any other value, including 0, is sent as @Status, while 255
      // sends no @Status parameter at all.
      if (Status != 255)
      {
        param = this.myCommand.Parameters.Add("@Status", SqlDbType.Int, 4);
        param.Direction = ParameterDirection.Input;
        param.Value = Status;
      }
      try
      {
        this.myCommand.ExecuteNonQuery();
        wynik = (int)this.myCommand.Parameters["RETURN_VALUE"].Value;
      }
      catch (SqlException exe)
      {
        desc = exe.Message;
        wynik = -100;
      }
      catch (Exception ex)
      {
        desc = ex.Message;
        wynik = -100;
      }
    }
    /// <summary>
    /// Runs the procedure that creates an instruction document for a class from SzabObject_ID. The
    /// return code is registered but never read, so the caller sees only desc, which is set when
    /// the call throws for any reason.
    /// </summary>
    public void CreateInstructionDocument(ref string desc, int Class_ID, int SzabObject_ID)
    {
      Reconnect();
      this.myCommand.CommandText = "spCASE_createInstructionDocument";
      this.myCommand.Parameters.Clear();
      this.myCommand.CommandType = CommandType.StoredProcedure;
      this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
      SqlParameter param = this.myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = Class_ID;
      param = this.myCommand.Parameters.Add("@SzabObject_ID", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = SzabObject_ID;
      try
      {
        this.myCommand.ExecuteNonQuery();
      }
      catch (Exception ex)
      {
        desc = ex.Message;
      }
    }

    /// <summary>
    /// Updates a class's name, description, retention fields, PubBip, AddPdf and Export flags for
    /// one language, and writes the return code to wynik, or -100 on an exception. The sizes limit
    /// what is sent: Name to 32 characters, Descr to 255, StrRetention to 100 and AddPdf to 1.
    /// </summary>
    public void RenameDocClass(ref string desc, ref int wynik, int Class_ID, string name, string Descr, int Retention, string StrRetention, int PubBip, string AddPdf
      , int Export, int lang = -1)
    {
      Reconnect();
      this.myCommand.CommandText = "spcxdb_renamedocclass";
      this.myCommand.Parameters.Clear();
      this.myCommand.CommandType = CommandType.StoredProcedure;
      this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
      SqlParameter param = this.myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = Class_ID;
      param = this.myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32);
      param.Direction = ParameterDirection.Input;
      param.Value = name;
      param = this.myCommand.Parameters.Add("@Descr", SqlDbType.VarChar, 255);
      param.Direction = ParameterDirection.Input;
      param.Value = Descr;
      param = this.myCommand.Parameters.Add("@Retention", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = Retention;
      param = this.myCommand.Parameters.Add("@StrRetention", SqlDbType.VarChar, 100);
      param.Direction = ParameterDirection.Input;
      param.Value = StrRetention;
      param = this.myCommand.Parameters.Add("@PubBip", SqlDbType.SmallInt, 2);
      param.Direction = ParameterDirection.Input;
      param.Value = PubBip;
      param = this.myCommand.Parameters.Add("@AddPdf", SqlDbType.VarChar, 1);
      param.Direction = ParameterDirection.Input;
      param.Value = AddPdf;
      // Export is an int sent as a Bit, so SqlClient turns 0 into false and any other value into
      // true.
      param = this.myCommand.Parameters.Add("@Export", SqlDbType.Bit);
      param.Direction = ParameterDirection.Input;
      param.Value = Export;

      // -1 means the session language, NorriLix_Class.language_id, which CreateDocClass always
      // sends.
      if (lang == -1)
      {
        lang = NorriLix_Class.language_id;
      }

      param = this.myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
      param.Direction = ParameterDirection.Input;
      param.Value = lang;
      try
      {
        this.myCommand.ExecuteNonQuery();
        wynik = (int)this.myCommand.Parameters["RETURN_VALUE"].Value;
      }
      catch (SqlException exe)
      {
        desc = exe.Message;
        wynik = -100;
      }
      catch (Exception ex)
      {
        desc = ex.Message;
        wynik = -100;
      }
    }

    /// <summary>
    /// Loads a class's language-specific descriptions into dt and returns true unless the call
    /// throws. The procedure's return code is never inspected, so an empty table with true is a
    /// normal outcome.
    /// </summary>
    public bool LangEnumClassDesc(ref string desc, ref DataTable dt, int Class_ID, bool Attribs = false)
    {
      Reconnect();
      dt = new DataTable();

      SqlDataAdapter da = new SqlDataAdapter(this.myCommand);

      this.myCommand.CommandText = "spcxdb_LangenumClassDesc";
      this.myCommand.Parameters.Clear();
      this.myCommand.CommandType = CommandType.StoredProcedure;
      this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
      SqlParameter param = this.myCommand.Parameters.Add("@Class_id", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = Class_ID;

      // @Attribs is sent only as 1 and only when requested; with false the parameter is left out
      // rather than sent as 0.
      if (Attribs)
      {
        param = this.myCommand.Parameters.Add("@Attribs", SqlDbType.Bit, 1);
        param.Direction = ParameterDirection.Input;
        param.Value = 1;
      }

      try
      {
        da.Fill(dt);
      }
      catch (SqlException exe)
      {
        desc = exe.Message;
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
    /// Lists numbering sequences into dt; the defaults send Class_ID 0 and show_all 0. It returns
    /// false with desc set only when the call throws, and it does not read the return code.
    /// </summary>
    public bool EnumSequences(ref string desc, ref DataTable dt, int Class_ID = 0, int show_all = 0)
    {
      Reconnect();
      dt = new DataTable();

      SqlDataAdapter da = new SqlDataAdapter(this.myCommand);

      this.myCommand.CommandText = "spcxdb_enumsequences";
      this.myCommand.Parameters.Clear();
      this.myCommand.CommandType = CommandType.StoredProcedure;
      this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
      SqlParameter param = this.myCommand.Parameters.Add("@Class_ID", SqlDbType.Int, 4);


      param.Direction = ParameterDirection.Input;
      param.Value = Class_ID;
      param = this.myCommand.Parameters.Add("@show_all", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = show_all;
      try
      {
        da.Fill(dt);
      }
      catch (SqlException exe)
      {
        desc = exe.Message;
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
    /// Loads one sequence's row or rows into dt by its id; false with desc on an exception, true
    /// otherwise, even when no row matches.
    /// </summary>
    public bool GetSequence(ref string desc, ref DataTable dt, int Sequence_ID)
    {
      Reconnect();
      dt = new DataTable();

      SqlDataAdapter da = new SqlDataAdapter(this.myCommand);

      this.myCommand.CommandText = "spcxdb_getsequence";
      this.myCommand.Parameters.Clear();
      this.myCommand.CommandType = CommandType.StoredProcedure;
      this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
      SqlParameter param = this.myCommand.Parameters.Add("@Sequence_ID", SqlDbType.Int, 4);

      param.Direction = ParameterDirection.Input;
      param.Value = Sequence_ID;
      try
      {
        da.Fill(dt);
      }
      catch (SqlException exe)
      {
        desc = exe.Message;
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
    /// Lists into dt the users tied to a sequence through spCXDB_enumUsersForGen; the same
    /// true/false and desc pattern as GetSequence applies.
    /// </summary>
    public bool GetUsersForGen(ref string desc, ref DataTable dt, int Sequence_ID)
    {
      Reconnect();
      dt = new DataTable();

      SqlDataAdapter da = new SqlDataAdapter(this.myCommand);

      this.myCommand.CommandText = "spCXDB_enumUsersForGen";
      this.myCommand.Parameters.Clear();
      this.myCommand.CommandType = CommandType.StoredProcedure;
      this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
      SqlParameter param = this.myCommand.Parameters.Add("@Sequence_ID", SqlDbType.Int, 4);

      param.Direction = ParameterDirection.Input;
      param.Value = Sequence_ID;
      try
      {
        da.Fill(dt);
      }
      catch (SqlException exe)
      {
        desc = exe.Message;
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
    /// Saves a sequence's settings and stores the return code in wynik, or -100 on an exception.
    /// The five layout fields from Pozycja to Zarostek are used only when SeqType is 1; any other
    /// type sends them as database NULL. Showrestrict defaults to 3 and UseObjectSeq to 0, and both
    /// go out as SmallInt.
    /// </summary>
    public void UpdateSequence(ref string desc, ref int wynik, int Sequence_ID, string name, string Format, int Increment, string Description
      , int SeqType = 0, string Pozycja = "", string Dlugosc = "", string Sep1 = "", string Sep2 = "", string Zarostek = ""
      , int Showrestrict = 3, int UseObjectSeq = 0
      )
    {
      Reconnect();
      this.myCommand.CommandText = "spcxdb_updatesequence";
      this.myCommand.Parameters.Clear();
      this.myCommand.CommandType = CommandType.StoredProcedure;
      this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
      SqlParameter param = this.myCommand.Parameters.Add("@Sequence_ID", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = Sequence_ID;
      param = this.myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32);
      param.Direction = ParameterDirection.Input;
      param.Value = name;
      param = this.myCommand.Parameters.Add("@Format", SqlDbType.VarChar, 32);
      param.Direction = ParameterDirection.Input;
      param.Value = Format;
      param = this.myCommand.Parameters.Add("@Increment", SqlDbType.Int, 4);
      param.Direction = ParameterDirection.Input;
      param.Value = Increment;

      param = this.myCommand.Parameters.Add("@Description", SqlDbType.VarChar, 50);
      param.Direction = ParameterDirection.Input;
      param.Value = Description;

      param = this.myCommand.Parameters.Add("@SeqType", SqlDbType.SmallInt, 2);
      param.Direction = ParameterDirection.Input;
      param.Value = SeqType;
      // Both branches add the same five parameter names, so the procedure always receives the full
      // parameter set, either with values or with NULLs.
      if (SeqType == 1)
      {
        param = this.myCommand.Parameters.Add("@Pozycja", SqlDbType.VarChar, 3);
        param.Direction = ParameterDirection.Input;
        param.Value = Pozycja;

        param = this.myCommand.Parameters.Add("@Dlugosc", SqlDbType.Int, 4);
        param.Direction = ParameterDirection.Input;
        // This conversion runs before the try, so with SeqType 1 a Dlugosc that is not an integer,
        // such as the default "", throws FormatException to the caller instead of setting desc. A
        // null string converts to 0.
        param.Value = Convert.ToInt32(Dlugosc);

        param = this.myCommand.Parameters.Add("@Sep1", SqlDbType.VarChar, 5);
        param.Direction = ParameterDirection.Input;
        param.Value = Sep1;

        param = this.myCommand.Parameters.Add("@Sep2", SqlDbType.VarChar, 5);
        param.Direction = ParameterDirection.Input;
        param.Value = Sep2;

        param = this.myCommand.Parameters.Add("@Zarostek", SqlDbType.VarChar, 32);
        param.Direction = ParameterDirection.Input;
        param.Value = Zarostek;
      }
      else
      {
        // DBNull.Value, not a C# null, is needed to send SQL NULL; a parameter whose Value is null
        // is treated as not supplied.
        param = this.myCommand.Parameters.Add("@Pozycja", SqlDbType.VarChar, 3);
        param.Direction = ParameterDirection.Input;
        param.Value = DBNull.Value;

        param = this.myCommand.Parameters.Add("@Dlugosc", SqlDbType.Int, 4);
        param.Direction = ParameterDirection.Input;
        param.Value = DBNull.Value;

        param = this.myCommand.Parameters.Add("@Sep1", SqlDbType.VarChar, 5);
        param.Direction = ParameterDirection.Input;
        param.Value = DBNull.Value;

        param = this.myCommand.Parameters.Add("@Sep2", SqlDbType.VarChar, 5);
        param.Direction = ParameterDirection.Input;
        param.Value = DBNull.Value;

        param = this.myCommand.Parameters.Add("@Zarostek", SqlDbType.VarChar, 32);
        param.Direction = ParameterDirection.Input;
        param.Value = DBNull.Value;
      }

      param = this.myCommand.Parameters.Add("@Showrestrict", SqlDbType.SmallInt, 2);
      param.Direction = ParameterDirection.Input;
      param.Value = Showrestrict;

      param = this.myCommand.Parameters.Add("@UseObjectSeq", SqlDbType.SmallInt, 2);
      param.Direction = ParameterDirection.Input;
      param.Value = UseObjectSeq;

      try
      {
        this.myCommand.ExecuteNonQuery();
        // The cast expects an int return code; a missing value makes the cast throw, which the
        // general catch turns into -100.
        wynik = (int)this.myCommand.Parameters["RETURN_VALUE"].Value;
      }
      catch (SqlException exe)
      {
        desc = exe.Message;
        wynik = -100;
      }
      catch (Exception ex)
      {
        desc = ex.Message;
        wynik = -100;
      }
    }

  }
}
