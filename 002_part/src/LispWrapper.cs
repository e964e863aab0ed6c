/*
 * Bridges AutoLISP and two helper objects. Dictionary lookups go to a Dictionaries instance, and
 * their string lists come back as Lisp lists. The session functions drive the zenriRel connection
 * object, taking its parameters from a named memory-mapped file. That file holds one
 * length-prefixed string of semicolon-separated fields, and each read is logged to a temp-folder
 * text file with the fourth field masked. GetAdmsSessionData connects or reconnects from those
 * fields, chains three queries that pass tables by ref, and reports an eight-item list built by
 * NewResultBuffer. ObjectToTypedValue separately converts CLR values into TypedValue items or
 * ResultBuffers, using overloads picked at run time through dynamic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using AdmsDictionaries;

using Microsoft.Win32.SafeHandles;

using System.IO;
using System.IO.MemoryMappedFiles;

using System.Data;

using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;

public class LispWrapper
{
    /// <summary>
    /// Created in the constructor and used by GetAdmsDictionary, MjzGetAdmsDictionary and
    /// MjzUpdateAdmsDictionary.
    /// </summary>
    private Dictionaries dic;
    /// <summary>
    /// Connection object for the session functions and Test2; its connectionState, LoginName,
    /// UserName and DataBaseName are read directly to decide on reconnecting and to fill result
    /// lists.
    /// </summary>
    private NorriLix.ArchiDMSNET_Class zenriRel;

    /// <summary>
    /// desc receives any error text from the Dictionaries constructor. The dictionary functions
    /// check it and return nil while it is non-empty; the session functions keep their own errors.
    /// </summary>
    public LispWrapper()
    {
        desc = string.Empty;
        dic = new Dictionaries(ref desc);
        zenriRel = new NorriLix.ArchiDMSNET_Class();
    }

    #region AdmsDictionaries

    /// <summary>
    /// Only the constructor writes this field; Test2 and GetAdmsSessionData declare a local desc
    /// that hides it.
    /// </summary>
    private string desc;

    //moja funkcja testowa
    [LispFunction("Test")]
    public ResultBuffer Test(ResultBuffer rbArgs)
    {
        // Returns the fixed list ("test1" "test2") and ignores its arguments.
        ResultBuffer outRvValue = new ResultBuffer();

        outRvValue.Add(new TypedValue((int)LispDataType.ListBegin));
        outRvValue.Add(new TypedValue((int)LispDataType.Text, "test1"));
        outRvValue.Add(new TypedValue((int)LispDataType.Text, "test2"));
        outRvValue.Add(new TypedValue((int)LispDataType.ListEnd));

        return outRvValue;
    }

    /// <summary>
    /// Performs the same connect-or-login steps as GetAdmsSessionData but returns nothing;
    /// CommandFlags.Session runs it in the application context.
    /// </summary>
    [CommandMethod("Test2", CommandFlags.Session)]
    public void Test2()
    {
        string desc = string.Empty;
        string baseNumer = string.Empty;
        //sprawdzam czy połączony
        if (zenriRel.connectionState != ConnectionState.Open)
        {
            // Fields are dbName;provider;loginName;password;prevDocId;docId; with fewer than six,
            // Connect is skipped and the code falls through to Login.
            string data = readToMappedFile();
            string[] str = data.Split(';');
            if (str.Length >= 6)
            {
                string dbName = str[0];
                string provider = str[1];
                string loginName = str[2];
                string password = str[3];
                string prevDocId = str[4];
                // An empty login name selects a trusted connection, e.g. "db;prov;;;5;42" splits
                // into six fields with loginName empty, so trustedConnection is true.
                bool trustedConnection = loginName == "";
                string docIdStr = str[5];

                zenriRel.Connect(ref desc, dbName, provider, loginName, password, trustedConnection);
            }
            // Login is the fallback when Connect was skipped or did not open the connection.
            if (zenriRel.connectionState != ConnectionState.Open)
            {
                zenriRel.Login();
                string podmiot = zenriRel.Podmiot;
            }
        }
        else
        {
            // When already open, the data is only read and split; unlike GetAdmsSessionData,
            // nothing is compared or reconnected.
            string data = readToMappedFile();
            string[] str = data.Split(';');
            if (str.Length >= 6)
            {
                string dbName = str[0];
                string provider = str[1];
                string loginName = str[2];
                string password = str[3];
                string prevDocId = str[4];
                bool trustedConnection = loginName == "";
                string docIdStr = str[5];
            }
        }
    }

    //otwarcie połączenia z bazą danych
    [LispFunction("AdmsConnectionOpen")]
    public ResultBuffer AdmsConnectionOpen(ResultBuffer rbArgs)
    {
        // The integer 0 is returned whatever Login did; callers read the actual state through
        // GetAdmsConnectionState.
        zenriRel.Login();

        ResultBuffer outRvValue = new ResultBuffer();

        outRvValue.Add(new TypedValue((int)LispDataType.Int32, 0));

        return outRvValue;
    }

    //zamkniecie połączenia z bazą danych
    [LispFunction("AdmsConnectionClose")]
    public ResultBuffer AdmsConnectionClose(ResultBuffer rbArgs)
    {
        zenriRel.LoginOut();

        ResultBuffer outRvValue = new ResultBuffer();

        outRvValue.Add(new TypedValue((int)LispDataType.Int32, 0));

        return outRvValue;
    }

    [LispFunction("GetAdmsConnectionState")]
    public ResultBuffer GetAdmsConnectionState(ResultBuffer rbArgs)
    {
        ResultBuffer outRvValue = new ResultBuffer();

        // The System.Data ConnectionState value as an integer, e.g. Closed is 0, Open is 1 and
        // Broken is 16.
        outRvValue.Add(new TypedValue((int)LispDataType.Int32, (int)zenriRel.connectionState));

        return outRvValue;
    }

    [LispFunction("GetAdmsSessionData")]
    public ResultBuffer GetAdmsSessionData(ResultBuffer rbArgs)
    {
        // This call's errors stay in this call, so they never disable the dictionary functions.
        string desc = string.Empty;
        string admsDocId = string.Empty;

        //sprawdzam czy połączony
        if (zenriRel.connectionState != ConnectionState.Open)
        {
            // Not yet open: connect from the mapped-file fields and, if that does not open the
            // connection, fall back to Login.
            string data = readToMappedFile();
            string[] str = data.Split(';');
            if (str.Length >= 6)
            {
                string dbName = str[0];
                string provider = str[1];
                string loginName = str[2];
                string password = str[3];
                string prevDocId = str[4];
                bool trustedConnection = loginName == "";
                admsDocId = str[5];

                zenriRel.Connect(ref desc, dbName, provider, loginName, password, trustedConnection);
            }
            if (zenriRel.connectionState != ConnectionState.Open)
            {
                zenriRel.Login();
            }
        }
        else
        {
            string data = readToMappedFile();
            string[] str = data.Split(';');
            if (str.Length >= 6)
            {
                string dbName = str[0];
                string provider = str[1];
                string loginName = str[2];
                string password = str[3];
                string prevDocId = str[4];
                bool trustedConnection = loginName == "";
                admsDocId = str[5];

                // An open session is reused unless the mapped file names a different login; then
                // it disconnects and connects with the new fields. A change in any other field,
                // such as dbName, does not cause a reconnect.
                if (zenriRel.LoginName != loginName)
                {
                    zenriRel.DisConnect();
                    zenriRel.Connect(ref desc, dbName, provider, loginName, password, trustedConnection);
                }
            }
        }

        // Still not open after either path: the function returns nil with no status list.
        if (zenriRel.connectionState != ConnectionState.Open)
        {
            return null;
        }

        // Cleared because Connect may have written into desc, and each later step treats any
        // non-empty desc as its own failure.
        desc = string.Empty;
        DataTable admsDocTable = null;
        int searchId = -10;

        // TryParse sets searchId to 0 when the text is not a number, so the -10 start value never
        // reaches GetDocInfo; an empty sixth field queries id 0.
        int.TryParse(admsDocId, out searchId);

        zenriRel.GetDocInfo(ref desc, ref admsDocTable, searchId);

        if (desc != "")
        {
            return NewResultBuffer(-1, desc);
        }
        // An empty table gives status -2; row 0 is read only after this check.
        if (admsDocTable.Rows.Count == 0)
        {
            return NewResultBuffer(-2, "Nie znaleziono dokumentu.");
        }

        string nr = admsDocTable.Rows[0]["name"].ToString();

        // The attribute query receives the document table reference by ref; the loop below reads
        // whatever table it holds after the call, using its Name, attrib_id and DispValue columns.
        DataTable admsAttTable = admsDocTable;
        zenriRel.GetDocAttribs(ref desc, ref admsAttTable, searchId);

        if (desc != "")
        {
            return NewResultBuffer(-1, desc);
        }

        int attPokladId = -1;
        string pokladStr = string.Empty;
        string nrPokStr = string.Empty;
        string nrPozStr = string.Empty;
        string skalaStr = string.Empty;

        // Names are upper-cased before matching, so case is ignored. A name containing both POK
        // and POZ supplies attPokladId and pokladStr, and with several such rows the last one wins
        // because the loop does not break.
        foreach (DataRow dr in admsAttTable.Rows)
        {
            if (dr["Name"].ToString().ToUpper().Contains("POK") && dr["Name"].ToString().ToUpper().Contains("POZ"))
            {
                attPokladId = Convert.ToInt32(dr["attrib_id"]);
                pokladStr = dr["DispValue"].ToString();
            }
            else if (dr["Name"].ToString().ToUpper() == "SKALA")
            {
                // Only a name equal to SKALA after upper-casing gives the scale text.
                skalaStr = dr["DispValue"].ToString();
            }
        }

        // If no POK/POZ attribute matched, attPokladId is still -1 when passed to EnumDictEntries.
        int dictTable = 0;
        zenriRel.EnumDictEntries(ref desc, ref admsAttTable, ref dictTable, attPokladId);

        if (desc != "")
        {
            return NewResultBuffer(-1, desc);
        }

        // The first row whose Value equals pokladStr, ignoring case, decides the slot. A GrupTile
        // containing POK fills the poklad slot and clears poziom; one containing POZ does the
        // reverse. POK is tested first, so a GrupTile containing both counts as POK; with no
        // match, both stay empty.
        foreach (DataRow dr in admsAttTable.Rows)
        {
            if (dr["Value"].ToString().ToUpper() == pokladStr.ToUpper())
            {
                if (dr["GrupTile"].ToString().ToUpper().Contains("POK"))
                {
                    nrPokStr = pokladStr;
                    nrPozStr = "";
                    break;
                }
                else if (dr["GrupTile"].ToString().ToUpper().Contains("POZ"))
                {
                    nrPozStr = pokladStr;
                    nrPokStr = "";
                    break;
                }
            }
        }
        return NewResultBuffer(0, "", nrPokStr, nrPozStr, skalaStr);
    }
    
    /// <summary>
    /// Builds the eight-item list (status message loginName userName poklad poziom skala dbName);
    /// Lisp callers depend on this order, e.g. (nth 6 result) is the scale. Error paths pass only
    /// status and message, so items 4 to 6 are empty strings.
    /// </summary>
    private ResultBuffer NewResultBuffer(int message_id, string message_str, string poklad = "", string poziom = "", string skala = "")
    {
        ResultBuffer outRvValue = new ResultBuffer();

        outRvValue.Add(new TypedValue((int)LispDataType.ListBegin));

        outRvValue.Add(new TypedValue((int)LispDataType.Int32, message_id));
        outRvValue.Add(new TypedValue((int)LispDataType.Text, message_str));
        outRvValue.Add(new TypedValue((int)LispDataType.Text, zenriRel.LoginName));
        outRvValue.Add(new TypedValue((int)LispDataType.Text, zenriRel.UserName));
        outRvValue.Add(new TypedValue((int)LispDataType.Text, poklad));
        outRvValue.Add(new TypedValue((int)LispDataType.Text, poziom));
        outRvValue.Add(new TypedValue((int)LispDataType.Text, skala));
        outRvValue.Add(new TypedValue((int)LispDataType.Text, zenriRel.DataBaseName));

        outRvValue.Add(new TypedValue((int)LispDataType.ListEnd));

        return outRvValue;
    }

    /// <summary>
    /// BinaryReader.ReadString expects a length-prefixed string at the start of the view named
    /// admsMappedFile. If the mapping is missing or unreadable, the exception message is logged and
    /// an empty string is returned. That string splits into one field and fails every caller's
    /// six-field check.
    /// </summary>
    private string readToMappedFile()
    {
        string str = string.Empty;
        try
        {
            using (MemoryMappedFile mMFile = MemoryMappedFile.OpenExisting("admsMappedFile"))
            using (MemoryMappedViewStream stream = mMFile.CreateViewStream())
            {
                BinaryReader reader = new BinaryReader(stream);
                str = reader.ReadString();
            }
        }
        catch (Exception ex)
        {
            AddLog(ex.Message);
        }
        // Only the logged copy is masked, e.g. "db;prov;user;pw;1;2" is logged as
        // "db;prov;user;***;1;2" while the caller still receives the original.
        string[] logParts = str.Split(';');
        if (logParts.Length >= 4)
        {
            logParts[3] = "***";
        }
        AddLog(string.Join(";", logParts));
        return str;
    }

    /// <summary>
    /// Appends one line, the local time, three spaces, then the text, to a fixed file in the temp
    /// folder, opening and closing it on each call.
    /// </summary>
    private void AddLog(string str)
    {
        StreamWriter tw = new StreamWriter(Path.Combine(Path.GetTempPath(), "AdmsDictionariesError_log.txt"), true);
        tw.WriteLine(DateTime.Now.ToString() + "   " + str);
        tw.Close();
    }

    [LispFunction("GetAdmsDictionary")]
    public ResultBuffer GetAdmsDictionary(ResultBuffer rbArgs)
    {
        // Unlike the Mjz functions, a call with no arguments returns nil here instead of querying
        // with empty names.
        if (rbArgs == null)
        {
            return null;
        }
        if (desc != "")
        {
            return null;
        }

        int i = 0;
        string dictName = "";
        string attName = "";

        // Only text arguments are counted: ("A" 5 "B") gives dictName A and attName B, and text
        // arguments after the second are ignored.
        foreach (TypedValue arg in rbArgs)
        {
            if (arg.TypeCode == (int)LispDataType.Text)
            {
                switch (i)
                {
                    case 0:
                        dictName = arg.Value.ToString();
                        break;
                    case 1:
                        attName = arg.Value.ToString();
                        break;
                }
                ++i;
            }
        }

        ResultBuffer outRvValue = new ResultBuffer();

        ArrayList outArray = dic.GetAdmsDictionary(dictName, attName);

        // A null list becomes nil; an empty list becomes an empty Lisp list, which AutoLISP also
        // reads as nil.
        if (outArray == null)
        {
            return null;
        }

        //przygotowanie do przekazania stringów w Lispie
        outRvValue.Add(new TypedValue((int)LispDataType.ListBegin));

        // The foreach casts each element to string, so the list must hold only strings.
        foreach (string arg in outArray)
        {
            outRvValue.Add(new TypedValue((int)LispDataType.Text, arg));
        }

        outRvValue.Add(new TypedValue((int)LispDataType.ListEnd));

        return outRvValue;
    }

    [LispFunction("MjzGetAdmsDictionary")]
    public ResultBuffer MjzGetAdmsDictionary(ResultBuffer rbArgs)
    {
        if (desc != "")
        {
            return null;
        }

        string dictName = string.Empty;
        string attName = string.Empty;
        string attName2 = string.Empty;
        string attName3 = string.Empty;

        // Null arguments are allowed here; all four names then stay empty and are still passed to
        // Dictionaries.
        if (rbArgs != null)
        {
            int i = 0;
            // Up to four text arguments fill dictName, attName, attName2 and attName3 in order;
            // non-text ones are skipped without advancing the position.
            foreach (TypedValue arg in rbArgs)
            {
                if (arg.TypeCode == (int)LispDataType.Text)
                {
                    switch (i)
                    {
                        case 0:
                            dictName = arg.Value.ToString();
                            break;
                        case 1:
                            attName = arg.Value.ToString();
                            break;
                        case 2:
                            attName2 = arg.Value.ToString();
                            break;
                        case 3:
                            attName3 = arg.Value.ToString();
                            break;
                    }
                    ++i;
                }
            }
        }

        ResultBuffer outRvValue = new ResultBuffer();

        ArrayList outArray = dic.MjzGetAdmsDictionary(dictName, attName, attName2, attName3);

        if (outArray == null)
        {
            return null;
        }

        //przygotowanie do przekazania stringów w Lispie
        outRvValue.Add(new TypedValue((int)LispDataType.ListBegin));

        foreach (string arg in outArray)
        {
            outRvValue.Add(new TypedValue((int)LispDataType.Text, arg));
        }

        outRvValue.Add(new TypedValue((int)LispDataType.ListEnd));

        return outRvValue;
    }

    [LispFunction("MjzUpdateAdmsDictionary")]
    public ResultBuffer MjzUpdateAdmsDictionary(ResultBuffer rbArgs)
    {
        if (desc != "")
        {
            return null;
        }

        string dictName = string.Empty;
        string attName = string.Empty;

        // Same argument rule as GetAdmsDictionary, but null arguments query with two empty names
        // instead of returning nil.
        if (rbArgs != null)
        {
            int i = 0;
            foreach (TypedValue arg in rbArgs)
            {
                if (arg.TypeCode == (int)LispDataType.Text)
                {
                    switch (i)
                    {
                        case 0:
                            dictName = arg.Value.ToString();
                            break;
                        case 1:
                            attName = arg.Value.ToString();
                            break;
                    }
                    ++i;
                }
            }
        }

        ResultBuffer outRvValue = new ResultBuffer();

        ArrayList outArray = dic.MjzUpdateDictEntriess(dictName, attName);

        if (outArray == null)
        {
            return null;
        }

        //przygotowanie do przekazania stringów w Lispie
        outRvValue.Add(new TypedValue((int)LispDataType.ListBegin));

        foreach (string arg in outArray)
        {
            outRvValue.Add(new TypedValue((int)LispDataType.Text, arg));
        }

        outRvValue.Add(new TypedValue((int)LispDataType.ListEnd));

        return outRvValue;
    }
    #endregion
}

/// <summary>
/// Turns CLR values into AutoLISP TypedValue items: scalars map one-to-one through the typed
/// overloads, and Convert(object) routes strings, collections and other objects at run time.
/// </summary>
public static class ObjectToTypedValue
{
    public static object Convert()
    {
        // LispDataType.None, distinct from the Nil that null and false produce.
        return new TypedValue((int)LispDataType.None);
    }

    public static object Convert(int value)
    {
        return new TypedValue((int)LispDataType.Int32, value);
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
        // true becomes the T atom and false becomes Nil.
        return value ? new TypedValue((int)LispDataType.T_atom) : new TypedValue((int)LispDataType.Nil);
    }

    public static object Convert(Point2d value)
    {
        return new TypedValue((int)LispDataType.Point2d, value);
    }

    public static object Convert(Point3d value)
    {
        return new TypedValue((int)LispDataType.Point3d, value);
    }

    public static object Convert(object value)
    {
        if (value == null)
        {
            return new TypedValue((int)LispDataType.Nil);
        }
        // Strings are tested before IEnumerable because a string is also enumerable and would
        // otherwise be split into its characters.
        string string_value = value as string;
        if (string_value != null)
        {
            return Convert(string_value);
        }
        IEnumerable enumerable_value = value as IEnumerable;
        if (enumerable_value != null)
        {
            // The dynamic argument lets the runtime pick the most specific AddToRB overload, so a
            // Hashtable takes the IDictionary path and a List<int> the IEnumerable path.
            ResultBuffer rb = new ResultBuffer();
            AddToRB(rb, (dynamic)enumerable_value);
            return rb;
        }
        // A value with an overload of its own goes to it; any other type gives its text.
        if (value is int || value is short || value is double || value is bool || value is Point2d || value is Point3d)
        {
            // Dynamic resolves to the typed overload, e.g. 3.5 reaches Convert(double) and yields
            // a Double item; an unlisted type would resolve to Convert(object) again, so only
            // listed types reach this line.
            return Convert((dynamic)value);
        }
        return Convert(value.ToString());
    }

    private static void AddToRB(ResultBuffer rb, object value)
    {
        // The dynamic call picks a typed Convert overload from the runtime type, so 5 is added as
        // an Int32 item and "x" as Text.
        rb.Add(Convert((dynamic)value));
    }

    /// <summary>
    /// Emitted as a dotted pair (Item1 . Item2): ListBegin, the items, then DottedPair as its end.
    /// </summary>
    private static void AddToRB(ResultBuffer rb, Tuple<object, object> value)
    {
        rb.Add(new TypedValue((int)LispDataType.ListBegin));
        // Item1 and Item2 are statically object, so each goes through the object overload and its
        // dynamic Convert.
        AddToRB(rb, value.Item1);
        AddToRB(rb, value.Item2);
        rb.Add(new TypedValue((int)LispDataType.DottedPair));
    }

    /// <summary>
    /// A key with a non-enumerable value becomes a dotted pair (key . value), ended by DottedPair.
    /// An enumerable value becomes a list with the key first and its items after it.
    /// </summary>
    private static void AddToRB(ResultBuffer rb, DictionaryEntry value)
    {
        // A string value is excluded first so that a key with a text value stays a pair instead of
        // a list of characters.
        IEnumerable enumerable_value = value.Value is string ? null : value.Value as IEnumerable;
        if (enumerable_value == null)
        {
            // e.g. key "a" with value 1 gives ListBegin, Text a, Int32 1, then DottedPair.
            rb.Add(new TypedValue((int)LispDataType.ListBegin));
            AddToRB(rb, value.Key);
            AddToRB(rb, value.Value);
        }
        else
        {
            rb.Add(new TypedValue((int)LispDataType.ListBegin));
            // e.g. key "k" with value {1, 2} gives ListBegin, Text k, Int32 1, Int32 2, ListEnd,
            // i.e. ("k" 1 2).
            rb.Add(Convert(value.Key));
            foreach (object o in enumerable_value)
            {
                AddToRB(rb, o);
            }
        }
        rb.Add(new TypedValue(enumerable_value == null ? (int)LispDataType.DottedPair : (int)LispDataType.ListEnd));
    }

    private static void AddToRB(ResultBuffer rb, IDictionary value)
    {
        rb.Add(new TypedValue((int)LispDataType.ListBegin));
        // Entry is typed DictionaryEntry, so each entry binds to the DictionaryEntry overload at
        // compile time; a Hashtable {x: 1} yields (("x" . 1)), in the dictionary's own enumeration
        // order.
        IDictionaryEnumerator enumerator = value.GetEnumerator();
        while (enumerator.MoveNext())
        {
            AddToRB(rb, enumerator.Entry);
        }
        rb.Add(new TypedValue((int)LispDataType.ListEnd));
    }

    private static void AddToRB(ResultBuffer rb, IEnumerable value)
    {
        rb.Add(new TypedValue((int)LispDataType.ListBegin));
        // Each element goes through the object overload, so scalar items become one TypedValue
        // each between the list markers.
        foreach (var v in value)
        {
            AddToRB(rb, v);
        }
        rb.Add(new TypedValue((int)LispDataType.ListEnd));
    }
}
