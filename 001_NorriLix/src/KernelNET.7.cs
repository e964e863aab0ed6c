/*
 * Runs database operations on document classes, revisions, rejection, access entries, ownership,
 * notifications and projects, each through the one shared myCommand object. Every method first
 * calls Reconnect, clears the parameters left by the previous call, sets either a text query or a
 * stored procedure name, binds its inputs, and then executes. Results come back through ref
 * arguments: desc carries an exception message, and a return code or row count comes back through
 * wynik or the method's return value. Exceptions from execution are caught and turned into -1 or,
 * in two methods, -100, so callers check these codes rather than expect throws. Where a language
 * is sent it comes from ArchiDMSNET_Class.language_id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace NorriLix
{
    public partial class KernelNET
    {
        /// <summary>
        /// Loads the class tree for the current language into a new DataTable and returns the row
        /// count, or -1 with the message in desc if the query fails. Rows whose Showtype equals the
        /// Showtype argument are left out. With OnlyWithCaseDesc other than 1 the view alone is
        /// read. With 1 it is joined to CASEClassExtendProp, so only classes with case properties
        /// remain. For any user whose ArchiDMSNET_Class.kernel.usrID is not 1, the result is
        /// further limited through VUsersCreateCase to classes the user or one of the user's groups
        /// may create cases in.
        /// </summary>
        public int GetClassTree(ref string desc, ref DataTable dt, int Showtype = 1, int OnlyWithCaseDesc = 0, string ShowCaseName = "")
        {
            Reconnect();

            desc = "";
            // dt is replaced rather than filled in place, so any table the caller passed in is
            // dropped from this reference.
            dt = new DataTable();

            int wynik = 0;

            // myCommand is shared, so clearing here ensures that only the parameter added in the
            // ShowCaseName branch, if any, goes out with this text query.
            myCommand.Parameters.Clear();

            string cmd = string.Empty;
            if (OnlyWithCaseDesc == 1)
            {
                // User 1 skips the VUsersCreateCase join and gets every class with case
                // properties; for example usrID 1 with OnlyWithCaseDesc 1 takes the else branch
                // below.
                if (ArchiDMSNET_Class.kernel.usrID != 1)
                {

                    if (ShowCaseName != "")
                    {
                        // The trailing "AND AC.Name = Upper(@ShowCaseName)" narrows the classes the
                        // user may use in this language and Showtype to the one with that name.
                        cmd = "SELECT * FROM CX_ClassTreeView AC INNER JOIN CASEClassExtendProp CP ON (AC.Class_id = CP.Class_id) " +
                               " INNER JOIN VUsersCreateCase V ON (V.Class_id = CP.Class_id) WHERE AC.Language_id =" + ArchiDMSNET_Class.language_id + " AND AC.Showtype <> '" + Showtype + "' AND (V.user_id = '" + ArchiDMSNET_Class.kernel.usrID + "' OR (V.user_id IN (SELECT groupuid FROM sysmembers WHERE memberuid = '" + ArchiDMSNET_Class.kernel.usrID + "')))" + 
                               " AND AC.Name = Upper(@ShowCaseName) " +
                               " ORDER BY AC.Class_ID";
                        // ShowCaseName is bound as a parameter here rather than concatenated. A
                        // null value passes the != "" test above and is sent as DBNull.
                        myCommand.Parameters.AddWithValue("@ShowCaseName", (object)ShowCaseName ?? DBNull.Value);
                    }
                    else
                        cmd = "SELECT DISTINCT AC.Class_ID, AC.Parent_ID, AC.Name, AC.title, AC.static,AC.Showtype,AC.Language_id,CP.Class_ID,CP.IstrObject_ID,CP.DeadLine,CP.CreatedBy,CP.CreatedAt,CP.ModifiedBy,CP.ModifiedAt,CP.SzabObject_ID,V.Class_id FROM CX_ClassTreeView AC INNER JOIN CASEClassExtendProp CP ON (AC.Class_id = CP.Class_id) " +
                              " INNER JOIN VUsersCreateCase V ON (V.Class_id = CP.Class_id) WHERE AC.Language_id =" + ArchiDMSNET_Class.language_id + " AND AC.Showtype <> '" + Showtype + "' AND (V.user_id = '" + ArchiDMSNET_Class.kernel.usrID + "' OR (V.user_id IN (SELECT groupuid FROM sysmembers WHERE memberuid = '" + ArchiDMSNET_Class.kernel.usrID + "'))) " +
                              " ORDER BY AC.Class_ID";
                }
                else 
                    cmd = "SELECT * FROM CX_ClassTreeView AC INNER JOIN CASEClassExtendProp CP ON (AC.Class_id = CP.Class_id) " +
                                " WHERE AC.Language_id =" + ArchiDMSNET_Class.language_id + " AND AC.Showtype <> '" + Showtype + "' " +
                                " ORDER BY AC.Class_ID";
            }
            else
                cmd = "SELECT * FROM CX_ClassTreeView WHERE Language_id =" + ArchiDMSNET_Class.language_id + " AND Showtype <> '" + Showtype + "' ORDER BY Class_ID";

            // Whichever branch ran, cmd holds one of four SELECT statements, each ordered by
            // Class_ID.
            myCommand.CommandText = cmd;
            myCommand.CommandType = CommandType.Text;

            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            try
            {
                // Fill returns the number of rows added, which becomes the method's result; zero
                // means no class matched, not an error.
                wynik = da.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return -1;
            }

            return wynik;
        }

        public int GetDocAppRev(ref string desc, ref string ControlRev, int object_id)
        {

            Reconnect();

            desc = "";

            myCommand.Parameters.Clear();
            myCommand.CommandText = "spCXDB_GetDocAppRev";
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4).Value = object_id;
            myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2).Value = ArchiDMSNET_Class.language_id;
            // @ControlRev carries at most 10 characters in each direction.
            SqlParameter p4 = myCommand.Parameters.Add("@ControlRev", SqlDbType.VarChar, 10);
            p4.Direction = ParameterDirection.InputOutput; p4.Value = ControlRev;

            try
            {
                myCommand.ExecuteNonQuery();
                // A database NULL arrives as DBNull rather than null, and DBNull.ToString gives an
                // empty string, so either branch leaves ControlRev empty in that case.
                if (myCommand.Parameters["@ControlRev"].Value == null)
                    ControlRev = "";
                else
                    ControlRev = myCommand.Parameters["@ControlRev"].Value.ToString();
            }
            catch (Exception e)
            {
                desc = e.Message;
                return -1;
            }

            // RETURN_VALUE is read only on the success path, after ExecuteNonQuery has completed
            // without throwing.
            return (int)myCommand.Parameters["RETURN_VALUE"].Value;

        }


      

        /// <summary>
        /// Runs spcxdb_reject for object_id as usrID with a comment in the current language. It
        /// puts the procedure's return code in wynik, or -1 with the message in desc if execution
        /// throws. desc is not cleared here, so on success it keeps whatever the caller passed in.
        /// </summary>
        public void Reject(ref string desc, ref int wynik, int object_id, string comment)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_reject";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter p1 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input; p1.Value = usrID;

            SqlParameter p2 = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input; p2.Value = object_id;

            // @Comment is declared VarChar 255, and no shortening is done here before binding,
            // unlike in SetNotification.
            SqlParameter p3 = myCommand.Parameters.Add("@Comment", SqlDbType.VarChar, 255);
            p3.Direction = ParameterDirection.Input; p3.Value = comment;

            SqlParameter p4 = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            p4.Direction = ParameterDirection.Input; p4.Value = ArchiDMSNET_Class.language_id;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException e)
            {
                desc = e.Message;
                wynik = -1;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -1;
            }
        }

        /// <summary>
        /// Sends one access-entry change to spcxdb_aceupdate: trustee Trustee gets privileges Privs
        /// on object_id. Recursive, Subdocs and All are passed through as integers and default to
        /// 0. The return code goes to wynik, or -1 with desc set if execution throws.
        /// </summary>
        public void AceUpdate(ref string desc, ref int wynik, int object_id, int Trustee, int Privs, int Recursive = 0, int Subdocs = 0, int All = 0)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_aceupdate";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter p1 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input; p1.Value = usrID;

            SqlParameter p2 = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input; p2.Value = object_id;

            SqlParameter p3 = myCommand.Parameters.Add("@Trustee", SqlDbType.Int, 4);
            p3.Direction = ParameterDirection.Input; p3.Value = Trustee;

            SqlParameter p4 = myCommand.Parameters.Add("@Privs", SqlDbType.Int, 4);
            p4.Direction = ParameterDirection.Input; p4.Value = Privs;

            // The three flag parameters are sent exactly as given; nothing here checks that they
            // are 0 or 1.
            SqlParameter p5 = myCommand.Parameters.Add("@Recursive", SqlDbType.Int, 4);
            p5.Direction = ParameterDirection.Input; p5.Value = Recursive;

            SqlParameter p6 = myCommand.Parameters.Add("@Subdocs", SqlDbType.Int, 4);
            p6.Direction = ParameterDirection.Input; p6.Value = Subdocs;

            SqlParameter p7 = myCommand.Parameters.Add("@All", SqlDbType.Int, 4);
            p7.Direction = ParameterDirection.Input; p7.Value = All;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException e)
            {
                desc = e.Message;
                wynik = -1;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -1;
            }
        }

        /// <summary>
        /// Removes an access entry through spcxdb_acedelete. It sends the same user, object,
        /// trustee and flag parameters as AceUpdate, but no privileges, and reports through wynik
        /// and desc the same way.
        /// </summary>
        public void AceDelete(ref string desc, ref int wynik, int object_id, int Trustee, int Recursive = 0, int Subdocs = 0, int All = 0)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_acedelete";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter p1 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input; p1.Value = usrID;

            SqlParameter p2 = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input; p2.Value = object_id;

            SqlParameter p3 = myCommand.Parameters.Add("@Trustee", SqlDbType.Int, 4);
            p3.Direction = ParameterDirection.Input; p3.Value = Trustee;

            SqlParameter p4 = myCommand.Parameters.Add("@Recursive", SqlDbType.Int, 4);
            p4.Direction = ParameterDirection.Input; p4.Value = Recursive;

            SqlParameter p5 = myCommand.Parameters.Add("@Subdocs", SqlDbType.Int, 4);
            p5.Direction = ParameterDirection.Input; p5.Value = Subdocs;

            SqlParameter p6 = myCommand.Parameters.Add("@All", SqlDbType.Int, 4);
            p6.Direction = ParameterDirection.Input; p6.Value = All;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException e)
            {
                desc = e.Message;
                wynik = -1;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -1;
            }
        }

        public int ChangeCaseProOwner(ref string desc, ref int wynik, int object_id, string comment, int NewUserID, bool FromClassChange = false)
        {
            Reconnect();

            myCommand.CommandText = "spCXDB_changeCaseProOwner";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter p1 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input; p1.Value = usrID;

            SqlParameter p2 = myCommand.Parameters.Add("@NewUser_Id", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input; p2.Value = NewUserID;

            SqlParameter p3 = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            p3.Direction = ParameterDirection.Input; p3.Value = object_id;

            SqlParameter p4 = myCommand.Parameters.Add("@Comment", SqlDbType.VarChar, 255);
            p4.Direction = ParameterDirection.Input; p4.Value = comment;

            // The bool becomes SmallInt 1 or 0. Both branches add the same parameter, so
            // @FromClassChange is always sent.
            if (FromClassChange)
            {
                SqlParameter p6 = myCommand.Parameters.Add("@FromClassChange", SqlDbType.SmallInt, 2);
                p6.Direction = ParameterDirection.Input; p6.Value = 1;
            }
            else
            {
                SqlParameter p6 = myCommand.Parameters.Add("@FromClassChange", SqlDbType.SmallInt, 2);
                p6.Direction = ParameterDirection.Input; p6.Value = 0;
            }

            // With CommandType.StoredProcedure, parameters are matched by name, so adding
            // @Language_id after @FromClassChange does not affect the call.
            SqlParameter p5 = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            p5.Direction = ParameterDirection.Input; p5.Value = ArchiDMSNET_Class.language_id;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException e)
            {
                desc = e.Message;
                wynik = -1;
                return wynik;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -1;
                return wynik;
            }

            return wynik;
        }

        /// <summary>
        /// Records a notification from usrID to reciverID about ObjectID through
        /// spcxdb_setNotification. It sends a type, comment, date, deadline, the inspect value and
        /// RodzajPowiadomienia. The return code is written to wynik and returned; both are -1 if
        /// execution throws.
        /// </summary>
        public int SetNotification(ref string desc, ref int wynik, int reciverID, int ObjectID, int type_, string Comment, DateTime date1, DateTime NotifiDeadline, int inspect = 0,int RodzajPowiadomienia = 0)
        
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_setNotification";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter p1 = myCommand.Parameters.Add("@SenderID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input; p1.Value = usrID;

            SqlParameter p2 = myCommand.Parameters.Add("@ReciverID", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input; p2.Value = reciverID;

            SqlParameter p3 = myCommand.Parameters.Add("@ObjectID", SqlDbType.Int, 4);
            p3.Direction = ParameterDirection.Input; p3.Value = ObjectID;

            SqlParameter p4 = myCommand.Parameters.Add("@Type", SqlDbType.VarChar, 255);
            p4.Direction = ParameterDirection.Input; p4.Value = type_;

            // Comments longer than 255 characters are cut to 250 and marked with "(...)", so the
            // result fits @Comment exactly. A 300-character comment becomes 250 + 5 = 255
            // characters, while one of exactly 255 passes unchanged. This runs before the try, so
            // a null Comment throws NullReferenceException to the caller instead of setting desc.
            if (Comment.Length > 255)
                Comment = Comment.Substring(0, 250) + "(...)";
            
            SqlParameter p5 = myCommand.Parameters.Add("@Comment", SqlDbType.VarChar, 255);
            p5.Direction = ParameterDirection.Input; p5.Value = Comment;
           
            // Both dates are sent as SQL DateTime. A .NET DateTime outside that type's range, such
            // as DateTime.MinValue, makes execution fail, and the method returns -1.
            SqlParameter p6 = myCommand.Parameters.Add("@Date", SqlDbType.DateTime, 8);
            p6.Direction = ParameterDirection.Input; p6.Value = date1;

            SqlParameter p7 = myCommand.Parameters.Add("@inspect", SqlDbType.SmallInt, 2);
            p7.Direction = ParameterDirection.Input; p7.Value = inspect;

            SqlParameter p8 = myCommand.Parameters.Add("@NotifiDeadline", SqlDbType.DateTime, 8);
            p8.Direction = ParameterDirection.Input; p8.Value = NotifiDeadline;

            SqlParameter p9 = myCommand.Parameters.Add("@RodzajPowiadomienia", SqlDbType.SmallInt, 2);
            p9.Direction = ParameterDirection.Input; p9.Value = RodzajPowiadomienia;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException e)
            {
                desc = e.Message;
                wynik = -1;
                return wynik;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -1;
                return wynik;
            }

            return wynik;
        }

        public int Movedocumenttoedit(ref string desc, ref int wynik, int object_id, string Comment, int NewUserID)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_Movedocumenttoedit";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter p1 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input; p1.Value = usrID;

            SqlParameter p2 = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input; p2.Value = object_id;

            SqlParameter p3 = myCommand.Parameters.Add("@NewUser_Id", SqlDbType.Int, 4);
            p3.Direction = ParameterDirection.Input; p3.Value = NewUserID;
 
            SqlParameter p4 = myCommand.Parameters.Add("@Comment", SqlDbType.VarChar, 255);
            p4.Direction = ParameterDirection.Input; p4.Value = Comment;

            SqlParameter p5 = myCommand.Parameters.Add("@Language_id", SqlDbType.SmallInt, 2);
            p5.Direction = ParameterDirection.Input; p5.Value = ArchiDMSNET_Class.language_id;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException e)
            {
                desc = e.Message;
                wynik = -1;
                return wynik;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -1;
                return wynik;
            }

            return wynik;
        }

        /// <summary>
        /// Fills the caller's DataTable with the rows spCXDB_enumGenForUser returns for usrID,
        /// ObjectID, Only1type and Showrestrict, and returns the procedure's return code. Failures
        /// return -100 with desc set, unlike the -1 used by most methods here.
        /// </summary>
        public int EnumGenForUser(ref string desc, ref DataTable dt, int ObjectID = -1, int Only1type = 0, int Showrestrict = 3)
        {
            Reconnect();

            myCommand.CommandText = "spCXDB_enumGenForUser";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter p1 = myCommand.Parameters.Add("@UserID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input; p1.Value = usrID;

            SqlParameter p2 = myCommand.Parameters.Add("@ObjectID", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input; p2.Value = ObjectID;

            SqlParameter p3 = myCommand.Parameters.Add("@Only1type", SqlDbType.Int, 4);
            p3.Direction = ParameterDirection.Input; p3.Value = Only1type;

            SqlParameter p4 = myCommand.Parameters.Add("@Showrestrict", SqlDbType.Int, 4);
            p4.Direction = ParameterDirection.Input; p4.Value = Showrestrict;

            int wynik;
            SqlDataAdapter da = new SqlDataAdapter(myCommand);

            try
            {
                // Unlike GetClassTree, dt is not recreated, so rows are added to whatever the
                // caller's table already holds. A return parameter is only populated once the
                // result set is closed, which Fill does before returning, so RETURN_VALUE is read
                // after Fill.
                da.Fill(dt);

                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException e)
            {
                desc = e.Message;
                // -100 rather than -1 marks a failure here, so callers comparing against -1 would
                // miss it.
                wynik = -100;
                return wynik;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -100;
                return wynik;
            }

            return wynik;
        }

        public void UpdateDocProject(ref string desc, ref int wynik, int Project_id, string name, string title, ref object tstamp
            , string ObjectSeqName, string Order_by)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_updatedocproject";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter p3 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            p3.Direction = ParameterDirection.Input; p3.Value = usrID;

            SqlParameter p1 = myCommand.Parameters.Add("@Project_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input; p1.Value = Project_id;

            SqlParameter p2 = myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 64);
            p2.Direction = ParameterDirection.Input; p2.Value = name;

            SqlParameter p4 = myCommand.Parameters.Add("@Title", SqlDbType.VarChar, 255);
            p4.Direction = ParameterDirection.Input; p4.Value = title;

            // @TStamp is an 8-byte binary parameter used in both directions.
            SqlParameter p5 = myCommand.Parameters.Add("@TStamp", SqlDbType.Binary, 8);
            p5.Direction = ParameterDirection.InputOutput; p5.Value = tstamp;

            SqlParameter p6 = myCommand.Parameters.Add("@Language_id", SqlDbType.Int, 2);
            p6.Direction = ParameterDirection.Input; p6.Value = ArchiDMSNET_Class.language_id;

            SqlParameter p7 = myCommand.Parameters.Add("@ObjectSeqName", SqlDbType.VarChar, 255);
            p7.Direction = ParameterDirection.Input; p7.Value = ObjectSeqName;

            // @Order_by is declared with a size of 7 characters.
            SqlParameter p8 = myCommand.Parameters.Add("@Order_by", SqlDbType.VarChar, 7);
            p8.Direction = ParameterDirection.Input; p8.Value = Order_by;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
                // tstamp is overwritten only after ExecuteNonQuery has run and the return code has
                // been read without throwing.
                tstamp = myCommand.Parameters["@TStamp"].Value;
            }
            catch (SqlException e)
            {
                desc = e.Message;
                wynik = -100;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -100;
            }
        }

        /// <summary>
        /// Calls spcxdb_takeownership for ObjectID as usrID, passing SubProj and Documents as
        /// integers, and adds any rows the procedure returns to the caller's dt. wynik gets the
        /// return code after Fill has closed the result, or -1 with desc set.
        /// </summary>
        public void TakeOwnership(ref string desc, ref int wynik, ref DataTable dt, int ObjectID, int SubProj, int Documents)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_takeownership";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter p1 = myCommand.Parameters.Add("@UserId", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input; p1.Value = usrID;

            SqlParameter p2 = myCommand.Parameters.Add("@ObjectID", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input; p2.Value = ObjectID;

            SqlParameter p3 = myCommand.Parameters.Add("@SubProj", SqlDbType.Int, 4);
            p3.Direction = ParameterDirection.Input; p3.Value = SubProj;

            SqlParameter p4 = myCommand.Parameters.Add("@Documents", SqlDbType.Int, 4);
            p4.Direction = ParameterDirection.Input; p4.Value = Documents;

            SqlDataAdapter da = new SqlDataAdapter(myCommand);
            try
            {
                da.Fill(dt);
                // As in EnumGenForUser, the return code can only be read here because Fill has
                // already consumed and closed the result set.
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException e)
            {
                desc = e.Message;
                wynik = -1;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -1;
            }
        }

        /// <summary>
        /// Creates a lead document for object_id through spcxdb_createleaddocument, as usrID, with
        /// the given revision, description and Blob_Id (default 0). It reports the return code in
        /// wynik, or -1 with the message in desc.
        /// </summary>
        public void CreateLeadDocument(ref string desc, ref int wynik, int object_id, string revision, string Description, int Blob_Id = 0)
        {
            Reconnect();

            myCommand.CommandText = "spcxdb_createleaddocument";
            myCommand.Parameters.Clear();
            myCommand.CommandType = CommandType.StoredProcedure;

            myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;

            SqlParameter p1 = myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            p1.Direction = ParameterDirection.Input; p1.Value = usrID;

            SqlParameter p2 = myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            p2.Direction = ParameterDirection.Input; p2.Value = object_id;

            // @Revision is declared VarChar 8.
            SqlParameter p3 = myCommand.Parameters.Add("@Revision", SqlDbType.VarChar, 8);
            p3.Direction = ParameterDirection.Input; p3.Value = revision;

            SqlParameter p4 = myCommand.Parameters.Add("@Description", SqlDbType.VarChar, 255);
            p4.Direction = ParameterDirection.Input; p4.Value = Description;

            SqlParameter p5 = myCommand.Parameters.Add("@Blob_ID", SqlDbType.Int, 4);
            p5.Direction = ParameterDirection.Input; p5.Value = Blob_Id;

            // When sqlTransaction is set, the call runs inside that transaction, so its effects
            // commit or roll back together with the caller's other work in it.
            if (sqlTransaction != null)
                myCommand.Transaction = sqlTransaction;

            try
            {
                myCommand.ExecuteNonQuery();
                wynik = (int)myCommand.Parameters["RETURN_VALUE"].Value;
            }
            catch (SqlException e)
            {
                desc = e.Message;
                wynik = -1;
            }
            catch (Exception e)
            {
                desc = e.Message;
                wynik = -1;
            }
        }        
    }
}
