/*
 * Exposes LISP-callable functions (Teigha LispFunction attributes) that send a drawing host's
 * calls to one shared ArchiDMSNET_Class connection and a Dictionaries object, and return results
 * as ResultBuffers. GetAdmsSessionData reads a semicolon-separated session string from a named
 * memory-mapped file. It connects or reconnects with it, then chains three library queries keyed
 * by a row id to find the poklad, poziom and skala values. The dictionary functions pick text
 * arguments by position and return a list of strings, or nil when the constructor left desc
 * non-empty. ObjectToTypedValue turns .NET values into TypedValues, recursing into collections
 * through dynamic overload dispatch.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO.MemoryMappedFiles;
using AdmsDictionaries;

using Teigha.Runtime;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using System.Collections;

using NorriLix;

public class LispWrapper
{
  /// <summary>
  /// Filled by the Dictionaries constructor, which may write error text into desc; the dictionary
  /// functions test desc before using it.
  /// </summary>
  private Dictionaries dic;

  /// <summary>
  /// One connection object shared by every LISP function of this instance; later calls read its
  /// connectionState, LoginName, UserName and DataBaseName.
  /// </summary>
  NorriLix.ArchiDMSNET_Class zenriRel;

  public LispWrapper()
  {
    desc = string.Empty;
    // desc is passed by ref, so it must be set first; any text left in it makes GetAdmsDictionary
    // and both Telberio functions return nil for the life of the instance.
    dic = new Dictionaries(ref desc);

    zenriRel = new ArchiDMSNET_Class();
  }

  private string desc;

  #region Lisp Functions
  [Teigha.Runtime.LispFunction("AdmsConnectionOpen")]
  public Teigha.DatabaseServices.ResultBuffer AdmsConnectionOpen(ResultBuffer rbArgs)
  {
    // The outcome of Login is not inspected; the reply is always a single 0, and the real state
    // comes from GetAdmsConnectionState.
    zenriRel.Login();
    ResultBuffer rb = new ResultBuffer();
    rb.Add(new TypedValue((Int32)LispDataType.Int32, 0)); //komunikat - 0 jesli ok
    return rb;
  }

  [Teigha.Runtime.LispFunction("AdmsConnectionClose")]
  public Teigha.DatabaseServices.ResultBuffer AdmsConnectionClose(ResultBuffer rbArgs)
  {
    zenriRel.LoginOut();
    ResultBuffer rb = new ResultBuffer();
    rb.Add(new TypedValue((Int32)LispDataType.Int32, 0)); //komunikat - 0 jesli ok
    return rb;
  }

  [Teigha.Runtime.LispFunction("GetAdmsConnectionState")]
  public Teigha.DatabaseServices.ResultBuffer GetAdmsConnectionState(ResultBuffer rbArgs)
  {
    ResultBuffer rb = new ResultBuffer();
    // The state enum goes to LISP as its integer value.
    rb.Add(new TypedValue((Int32)LispDataType.Int32, (int)zenriRel.connectionState));
    return rb;
  }

  [Teigha.Runtime.LispFunction("GetAdmsSessionData")]
  public Teigha.DatabaseServices.ResultBuffer GetAdmsSessionData(ResultBuffer rbArgs)
  {
    // This call's errors stay in this call, so they never disable the dictionary functions.
    string desc = string.Empty;
    // Takes the sixth field of the session string and is later parsed as the document row id; it
    // stays empty when the string has fewer than six fields.
    string token = string.Empty;

    //sprawdzenie stanu połaczenia z bibliotekami, jesli polacz odczytaj dane sesji z pliku mapowanego w pamieci, i postac danych dostepowych do bazy
    if (zenriRel.connectionState != ConnectionState.Open)
    {
      // Fields by position: moniker, password, login name, path, product name, token. With fewer
      // than six fields the connect attempt is skipped and only the fallback Login below runs.
      string[] sArr = readToMappedFile().Split(';');
      if (sArr.Length >= 6)
      {
        string object_Moniker_WCF = sArr[0];
        string login_pwd = sArr[1];
        string loginName = sArr[2];
        string map_request_SRC_path = sArr[3];
        string product_name = sArr[4];
        // An empty login-name field switches Connect into its pre_1_4_6 mode.
        bool pre_1_4_6 = loginName == "";
        token = sArr[5];
        zenriRel.Connect(ref desc, object_Moniker_WCF, login_pwd, loginName, map_request_SRC_path, pre_1_4_6);
      }

      // jesli nie udalo sie polaczyc sesja nie jest uruchomiona, to przestarzaly sposob logowania 
      if (zenriRel.connectionState != ConnectionState.Open)
      {
        // Fallback when the mapped file was missing or Connect did not open the connection.
        zenriRel.Login();
      }
    }
    else //polaczenie jest, jesli inne dane logowania to ponow
    {
      string[] sArr = readToMappedFile().Split(';');
      if (sArr.Length >= 6)
      {
        string object_Moniker_WCF = sArr[0];
        string login_pwd = sArr[1];
        string loginName = sArr[2];
        string map_request_SRC_path = sArr[3];
        string product_name = sArr[4];
        bool pre_1_4_6 = loginName == "";
        token = sArr[5];

        // Only a change of login name forces DisConnect plus Connect; with the same login the open
        // connection is kept even if other fields differ.
        if (zenriRel.LoginName != loginName)
        {
          zenriRel.DisConnect();
          zenriRel.Connect(ref desc, object_Moniker_WCF, login_pwd, loginName, map_request_SRC_path, pre_1_4_6);
        }
      }
    }

    //jesli połączenie nieuzyskane, zakoncz
    if (zenriRel.connectionState != ConnectionState.Open)
    {
      // Returns nil rather than a coded list, so LISP cannot read an error text in this case.
      return null;
    }

    DataTable table = null;
    int rowId = -10;
    // TryParse sets rowId to 0 when token is empty or not a number, so the -10 start value is
    // replaced before GetDocInfo sees it.
    int.TryParse(token, out rowId);

    //pobierz informacje o obiekcie dokumentacji po ROWID
    zenriRel.GetDocInfo(ref desc, ref table, rowId);
    // desc is set by the library; any non-empty text is treated as an error and returned with
    // code -1.
    if(desc != "") //sprawdzenie czy ok
    {
      // Reply codes: -1 passes the library's text on, -2 means no document row, 0 is success.
      return NewResultBuffer(-1, desc);
    }

    if (table.Rows.Count == 0)
    {
      return NewResultBuffer(-2, "Nie znaleziono dokumentu.");
    }

    string name = table.Rows[0]["name"].ToString();

    //pobierz z bazy atrybuty dokumentacji - tu bedzie polozenie i skala
    zenriRel.GetDocAttribs(ref desc, ref table, rowId);
    if(desc != "") //sprawdzenie czy ok
    {
      return NewResultBuffer(-1, desc);
    }

    int rowidAttribu = -1;
    string val = string.Empty;
    string poklad = string.Empty;
    string poziom = string.Empty;
    string skala = string.Empty;

    foreach(DataRow dr in table.Rows)
    {
      // Picks the attribute whose upper-cased name contains both POK and POZ, e.g.
      // "Pokład/Poziom". If several rows match, the last one wins; if none does, rowidAttribu
      // stays -1 and that is passed to EnumDictEntries.
      if(dr["Name"].ToString().ToUpper().Contains("POK") && dr["Name"].ToString().ToUpper().Contains("POZ"))
      {
        rowidAttribu = Convert.ToInt32(dr["attrib_id"]);
        val = dr["DispValue"].ToString(); //tu bedzie PK23
      }
      else if(dr["Name"].ToString().ToUpper() == "SKALA")
      {
        // Matches "Skala" in any letter case, but only as the whole name.
        skala = dr["DispValue"].ToString();
      }
    }

    //pobierz z bazy slownik dla znalezionego atrybutu, polozenie jest slownikowane
    int skip = 0;
    zenriRel.EnumDictEntries(ref desc, ref table, ref skip, rowidAttribu);
    if(desc != "") //sprawdzenie czy ok
    {
      return NewResultBuffer(-1, desc);
    }

    // Finds the first dictionary entry whose Value equals val ignoring case. Its GrupTile decides
    // the slot: containing POK puts val into poklad, otherwise containing POZ puts it into poziom.
    // Because POK is tested first, a group title containing both goes to poklad; with no match
    // both stay empty.
    foreach(DataRow dr in table.Rows)
    {
      // zakladamy (wiemy czy tak jest) ze w slowniku pierwsza litera odpowiada tak jak w nazwie polozenia (PK - przyziemne, PP piętrowe)
      if(dr["Value"].ToString().ToUpper() == val.ToUpper())
      {
        if(dr["GrupTile"].ToString().ToUpper().Contains("POK"))
        {
          poklad = val;
          poziom = "";
          break;
        }
        else if(dr["GrupTile"].ToString().ToUpper().Contains("POZ"))
        {
          poziom = val;
          poklad = "";
          break;
        }
      }
    }

    return NewResultBuffer(0, "", poklad, poziom, skala);
  }

  /// <summary>
  /// Always builds an eight-item list: code, message, login, user name, poklad, poziom, skala,
  /// database name. Error replies still carry the login, user and database name from zenriRel.
  /// </summary>
  private Teigha.DatabaseServices.ResultBuffer NewResultBuffer(int message_id, string message_str, string poklad = "", string poziom = "", string skala = "")
  {
    ResultBuffer rb = new ResultBuffer();
    rb.Add(new TypedValue((Int32)LispDataType.ListBegin));
    rb.Add(new TypedValue((Int32)LispDataType.Int32, message_id )); //komunikat - 0 jesli ok
    rb.Add(new TypedValue((Int32)LispDataType.Text, message_str )); //komunikat
    rb.Add(new TypedValue((Int32)LispDataType.Text, zenriRel.LoginName )); //login
    rb.Add(new TypedValue((Int32)LispDataType.Text, zenriRel.UserName )); //user name
    rb.Add(new TypedValue((Int32)LispDataType.Text, poklad )); //poklad
    rb.Add(new TypedValue((Int32)LispDataType.Text, poziom )); //poziom
    rb.Add(new TypedValue((Int32)LispDataType.Text, skala )); //skala
    rb.Add(new TypedValue((Int32)LispDataType.Text, zenriRel.DataBaseName )); //nazwa bazy archidms
    
    rb.Add(new TypedValue((Int32)LispDataType.ListEnd));
    return rb;
  }

  /// <summary>
  /// BinaryReader.ReadString expects a length-prefixed string at the start of the view. Any failure
  /// is logged and leaves an empty string, which splits into one field, so callers skip their
  /// connect step.
  /// </summary>
  private string readToMappedFile()
  {
    string values = string.Empty;
    try
    {
      using (var mmf = MemoryMappedFile.OpenExisting("admsMappedFile"))
      {
          using (var view = mmf.CreateViewStream())
          {
            BinaryReader reader = new BinaryReader(view);
            values = reader.ReadString();
          }
      }
    }
    catch(System.Exception ex)
    {
      AddLog(ex.Message);
    }
    // The second field (the password) is replaced by *** before the session string is written to
    // the log; the returned value is unchanged.
    string[] logItems = values.Split(';');
    if (logItems.Length > 1) logItems[1] = "***";
    AddLog(string.Join(";", logItems));
    return values;
  }

  private void AddLog(string str)
  {
    // Appends one time-stamped line to a file in the user's temp folder, opening and closing it on
    // every call.
    StreamWriter sw = new StreamWriter(Path.Combine(Path.GetTempPath(), "AdmsDictionariesError_log.txt"), true);
    sw.WriteLine(DateTime.Now.ToString() + "   " + str);
    sw.Close();
  }

  [Teigha.Runtime.LispFunction("GetAdmsDictionary")]
  public Teigha.DatabaseServices.ResultBuffer GetAdmsDictionary(ResultBuffer rbArgs)
  {
    // A call with no arguments returns nil here, while the Telberio variants go on with empty
    // names.
    if(rbArgs == null)
    {
      return null;
    }

    // A non-empty desc, left by the Dictionaries constructor, makes every dictionary function
    // return nil.
    if(desc != "")
    {
      return null;
    }

    string tableName = "";
    string atribName = "";
    int i = 0;
    // Only values with type code 5005 count: the first is the table name, the second the attribute
    // name, and later ones are ignored. Values of other types are skipped without advancing i.
    foreach (TypedValue tv in rbArgs)
    {
      // [(5005 . "ORGANIZACJA") (5005 . "ACAD_DRAWING_TYPE")]
      if(tv.TypeCode == 5005)
      {
        switch(i)
        {
          case 0:
            tableName = tv.Value.ToString();
            break;
          case 1:
            atribName = tv.Value.ToString();
            break;
        }
        i++;
      }
    }

    ResultBuffer rb = new ResultBuffer();
    var list = dic.GetAdmsDictionary(tableName, atribName);
    // nil from the dictionary layer becomes nil for LISP; an empty list still gives an empty LISP
    // list.
    if(list == null) { return null; }
    // start
    rb.Add(new TypedValue((Int32)LispDataType.ListBegin));

    foreach(string str in list)
    {
      rb.Add(new TypedValue((Int32)LispDataType.Text, str));
    }

    // end    
    rb.Add(new TypedValue((Int32)LispDataType.ListEnd));

    return rb;
  }

  [Teigha.Runtime.LispFunction("TelberioGetAdmsDictionary")]
  public Teigha.DatabaseServices.ResultBuffer TelberioGetAdmsDictionary(ResultBuffer rbArgs)
  {
    if(desc != "")
    {
      return null;
    }

    string tableName = "";
    string atribName = "";
    string namePart = "";
    string code = "";
    // With no arguments all four parameters stay empty and the query still runs.
    if(rbArgs != null)
    {
      int i = 0;
      foreach(TypedValue tv in rbArgs)
      {
        // [(5005 . "ORGANIZACJA") (5005 . "ACAD_DRAWING_TYPE")]
        if(tv.TypeCode == 5005)
        {
          switch(i)
          {
            case 0:
              tableName = tv.Value.ToString();
              break;
            case 1:
              atribName = tv.Value.ToString();
              break;
            case 2:
              namePart = tv.Value.ToString();
              break;
            case 3:
              code = tv.Value.ToString();
              break;

          }
          i++;
        }
      }
    }

    ResultBuffer rb = new ResultBuffer();
    // namePart and code are the third and fourth text arguments; any not supplied are passed as
    // empty strings.
    var list = dic.MjzGetAdmsDictionary(tableName, atribName, namePart, code);
    if(list == null) { return null; }
    rb.Add(new TypedValue((int)LispDataType.ListBegin));

    foreach(string str in list)
    {
      rb.Add(new TypedValue((int)LispDataType.Text, str));
    }

    rb.Add(new TypedValue((int)LispDataType.ListEnd));
    return rb;
  }

  [Teigha.Runtime.LispFunction("TelberioUpdateAdmsDictionary")]
  public Teigha.DatabaseServices.ResultBuffer TelberioUpdateAdmsDictionary(ResultBuffer rbArgs)
  {
    if(desc != "")
    {
      return null;
    }

    string tableName = "";
    string atribName = "";
    if(rbArgs != null)
    {
      int i = 0;
      foreach (TypedValue tv in rbArgs)
      {
        // [(5005 . "ORGANIZACJA") (5005 . "ACAD_DRAWING_TYPE")]
        if(tv.TypeCode == 5005)
        {
          switch(i)
          {
            case 0:
              tableName = tv.Value.ToString();
              break;
            case 1:
              atribName = tv.Value.ToString();
              break;
          }
          i++;
        }
      }
    }

    ResultBuffer rb = new ResultBuffer();
    // Same argument rules as GetAdmsDictionary, but the call goes to MjzUpdateDictEntriess and the
    // returned strings become the list.
    var list = dic.MjzUpdateDictEntriess(tableName, atribName);
    if(list == null) { return null; }
    rb.Add(new TypedValue((int)LispDataType.ListBegin));

    foreach(string str in list)
    {
      rb.Add(new TypedValue((int)LispDataType.Text, str));
    }

    rb.Add(new TypedValue((int)LispDataType.ListEnd));
    return rb;
  }
    
  #endregion
}


/// <summary>
/// Maps .NET values to LISP typed values. Values held as object (list items, dictionary keys and
/// values) are dispatched on their runtime type.
/// </summary>
public static class ObjectToTypedValue
{
  /// <summary>
  /// A call with no value gives a None typed value.
  /// </summary>
  public static object Convert()
  {
    return new TypedValue((int)LispDataType.None);
  }
  public static object Convert(int value)
  {
    return new TypedValue((Int32)LispDataType.Int32, value);
  }
  public static object Convert(short value)
  {
    return new TypedValue((int)LispDataType.Int16, value);
  }
  public static object Convert(double value)
  {
    return new TypedValue((int)LispDataType.Double, value);
  }
  public static object Convert(string value)
  {
    return new TypedValue((int)LispDataType.Text, value);
  }
  public static object Convert(bool value)
  {
    // true maps to the T atom and false to Nil, the two LISP truth values.
    if (value) return new TypedValue((int)LispDataType.T_atom, null);
    else return new TypedValue((int)LispDataType.Nil, null);
  }
  public static object Convert(Point2d value)
  {
    return new TypedValue((int)LispDataType.Point2d, value);
  }
  public static object Convert(Point3d value)
  {
    return new TypedValue((int)LispDataType.Point3d, value);
  }
  /// <summary>
  /// The string test must come before the IEnumerable test because a string is enumerable; without
  /// it "AB" would become a list of two characters.
  /// </summary>
  public static object Convert(object value)
  {
    if (value == null) return new TypedValue((int)LispDataType.Nil);
    if (value is string) return Convert((string)value);
    if (value is System.Collections.IEnumerable) // Including all array like types and Hashtable
    {
      ResultBuffer rb = new ResultBuffer();
      // The dynamic cast picks the AddToRB overload at run time. A Hashtable goes to the
      // IDictionary overload, as IDictionary is more specific than IEnumerable, and a List to the
      // IEnumerable one.
      AddToRB(rb, (dynamic)value);
      return rb;
    }
    // A value with an overload of its own goes to it; any other type gives its text.
    if (value is int || value is short || value is double || value is bool || value is Point2d || value is Point3d)
      return Convert((dynamic)value);
    return Convert(value.ToString());
  }
  private static void AddToRB(ResultBuffer rb, object value)
  {
    // Converts one item through the Convert overload for its run-time type, e.g. the int 5 becomes
    // an Int32 typed value.
    rb.Add(Convert((dynamic)value));
  }
  private static void AddToRB(ResultBuffer rb, Tuple<object, object> value)
  {
    rb.Add(new TypedValue((int)LispDataType.ListBegin));
    AddToRB(rb, value.Item1);
    AddToRB(rb, value.Item2);
    // Ends with DottedPair instead of ListEnd, so (Item1 Item2) is read as the pair (Item1 .
    // Item2).
    rb.Add(new TypedValue((int)LispDataType.DottedPair));
  }
  private static void AddToRB(ResultBuffer rb, System.Collections.DictionaryEntry value)
  {
    // A non-enumerable value gives a dotted pair (key . value), ended by DottedPair; an enumerable
    // value gives a list (key items...), ended by ListEnd.
    System.Collections.IEnumerable enumerable = value.Value is string ? null : value.Value as System.Collections.IEnumerable;
    if (enumerable == null)
    {
      rb.Add(new TypedValue((int)LispDataType.ListBegin));
      AddToRB(rb, value.Key);
      AddToRB(rb, value.Value);
    }
    else
    {
      rb.Add(new TypedValue((int)LispDataType.ListBegin));
      rb.Add(Convert(value.Key));
      foreach(var v in enumerable) AddToRB(rb, v);
    }
    rb.Add(new TypedValue(enumerable == null ? (int)LispDataType.DottedPair : (int)LispDataType.ListEnd));
  }
  private static void AddToRB(ResultBuffer rb, System.Collections.IDictionary value)
  {
    rb.Add(new TypedValue((int)LispDataType.ListBegin));
    // Each entry goes through the DictionaryEntry overload inside one outer list, e.g. a Hashtable
    // holding "A"→1 gives (("A" . 1)).
    var e = value.GetEnumerator();
    while (e.MoveNext()) AddToRB(rb, e.Entry);
    rb.Add(new TypedValue((int)LispDataType.ListEnd));
  }
  private static void AddToRB(ResultBuffer rb, System.Collections.IEnumerable value)
  {
    // Every item becomes a direct child of the bracketed list, in enumeration order.
    rb.Add(new TypedValue((int)LispDataType.ListBegin));
    foreach(var v in value) AddToRB(rb, v);
    rb.Add(new TypedValue((int)LispDataType.ListEnd));
  }
}
