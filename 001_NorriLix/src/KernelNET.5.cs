using System;
using System.Data;
using System.Data.SqlClient;

namespace NorriLix
{
    /// <summary>
    /// Klasa zawieraj¹ca procedury na obiektach KernelNet zwi¹zane z systemem wymiany poufnych informacji
    /// </summary>
    // 00002 OPINION
    public partial class KernelNET
    {
        /// <summary>
        /// Procedura usuwaj¹ca u¿ytkownika z grupy opiniuj¹cych
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="Group_ID">identyfikator grupy opiniuj¹cej</param>
        /// <param name="User_ID">identyfikator usuwanego u¿ytkownika</param>
        /// <returns>true - udalo usunac sie uzytkownika z grupy opiniujacej, false - wystapil blad (opisany w desc) podczas wykonania procedury</returns>
        public bool Deleteopiniongroupuser(ref String desc, Int32 Group_ID, Int32 User_ID)
        {

            // Every method reuses one shared command, so its parameters are cleared and rebuilt on
            // each call. Two calls must not run on the same instance at the same time.
            this.Reconnect();

            desc = "";
            this.myCommand.Parameters.Clear();
            // The adapter is created but never used to fill anything; the command runs through
            // ExecuteNonQuery below.
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spcxdb_deleteopiniongroupuser";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            // The return value slot is added first, but this method never reads it; the result is
            // only true or false.
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter6 = this.myCommand.Parameters.Add("@Group_ID", SqlDbType.Int, 4);
            parameter6.Value = Group_ID;
            SqlParameter parameter7 = this.myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            parameter7.Value = User_ID;
            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                //handling exception
                desc = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Procedury usuwajaca grupe opiniujaca
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="Group_ID">identyfikator grupy opiniuj¹cej</param>
        /// <returns>true - udalo usunac sie uzytkownika z grupy opiniujacej, false - wystapil blad (opisany w desc) podczas wykonania procedury</returns>
        public bool Deleteopiniongroup(ref String desc, Int32 Group_ID)
        {

            this.Reconnect();

            // Unlike the neighbouring methods, desc is not cleared here, so a message left over
            // from an earlier call stays when this call succeeds.
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spcxdb_deleteopiniongroup";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter6 = this.myCommand.Parameters.Add("@Group_ID", SqlDbType.Int, 4);
            parameter6.Value = Group_ID;
            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                //handling exception
                desc = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Procedura usuwajaca wszystkie prawa nalezace do grupy opiniujacej
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="Group_ID">identyfikator grupy opiniuj¹cej</param>
        /// <param name="User_ID">identyfikator usuwanego u¿ytkownika</param>
        /// <param name="privType">rodzaj usuwanego uprawnienia grupy...</param>
        /// <returns>true - udalo usunac sie uzytkownika z grupy opiniujacej, false - wystapil blad (opisany w desc) podczas wykonania procedury</returns>
        public bool DeleteGroupPrivToOpinionGroup(ref String desc, Int32 Group_ID, Int32 User_ID, Int32 privType)
        {

            this.Reconnect();

            desc = "";
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_deleteGroupPrivToOpinionGroup";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter6 = this.myCommand.Parameters.Add("@Group_ID", SqlDbType.Int, 4);
            parameter6.Value = Group_ID;
            SqlParameter parameter7 = this.myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            parameter7.Value = User_ID;
            SqlParameter parameter8 = this.myCommand.Parameters.Add("@privType", SqlDbType.Int, 4);
            parameter8.Value = privType;
            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                //handling exception
                desc = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Procedura wykorzystywana do dodania grupy do listy czlonkow grupy opiniujacej
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="Group_ID">identyfikator grupy opiniuj¹cej</param>
        /// <param name="Member_ID">identyfikator grupy doadawanej do grupy opiniujacej</param>
        /// <returns>true - udalo sie dodac grupe do grupy czlonkowskiej, false - wystapi³ blad (opisany w desc) podczas wykonywania procedury</returns>
        public bool Addopiniongroupmember(ref String desc, Int32 Group_ID, Int32 Member_ID)
        {

            this.Reconnect();

            desc = "";
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spcxdb_addopiniongroupmember";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter6 = this.myCommand.Parameters.Add("@Group_ID", SqlDbType.Int, 4);
            parameter6.Value = Group_ID;
            SqlParameter parameter7 = this.myCommand.Parameters.Add("@Member_ID", SqlDbType.Int, 4);
            parameter7.Value = Member_ID;

            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (SqlException e)
            {
                //handling exception
                if (e.Number != 2627) //violation of primary key constraint
                {
                    desc = e.Message;
                    return false;
                }
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Procedura wykorzystywana do dodania uzytkownika do listy czlonkow grupy opiniujacej
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="Group_ID">identyfikator grupy opiniuj¹cej</param>
        /// <param name="User_ID">identyfikator uzytkownika doadawanego do grupy opiniujacej</param>
        /// <returns>true - udalo sie dodac grupe do grupy czlonkowskiej, false - wystapi³ blad (opisany w desc) podczas wykonywania procedury</returns>
        public bool Addusertoopiniongroup(ref String desc, Int32 Group_ID, Int32 User_ID)
        {

            this.Reconnect();

            desc = "";
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spcxdb_addusertoopiniongroup";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter6 = this.myCommand.Parameters.Add("@Group_ID", SqlDbType.Int, 4);
            parameter6.Value = Group_ID;
            SqlParameter parameter7 = this.myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            parameter7.Value = User_ID;

            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (SqlException e)
            {
                //handling exception
                if (e.Number != 2627) //violation of primary key constraint
                {
                    desc = e.Message;
                    return false;
                }

            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Procedura wykorzystywana do dodania onego z uprawnien do grupy opiniujacej
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="Group_ID">identyfikator grupy opiniuj¹cej</param>
        /// <param name="User_ID">identyfikator grupy lub uzytkownika doadawanego do grupy opiniujacej</param>
        /// <param name="privType">uprawnienie do dodania</param>
        /// <returns>true - udalo sie dodac uzytkownika lub grupe do grupy uzytkownikow z danym uprawnieniem, false - wystapi³ blad (opisany w desc) podczas wykonywania procedury</returns>
        public bool AddGroupPrivToOpinionGroup(ref String desc, Int32 Group_ID, Int32 User_ID, Int32 privType)
        {

            this.Reconnect();

            desc = "";
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_addGroupPrivToOpinionGroup";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter6 = this.myCommand.Parameters.Add("@Group_ID", SqlDbType.Int, 4);
            parameter6.Value = Group_ID;
            SqlParameter parameter7 = this.myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            parameter7.Value = User_ID;
            SqlParameter parameter8 = this.myCommand.Parameters.Add("@privType", SqlDbType.Int, 4);
            parameter8.Value = privType;

            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (SqlException e)
            {
                //handling exception
                if (e.Number != 2627) //violation of primary key constraint
                {
                    desc = e.Message;
                    return false;
                }

            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Procedura wykorzystywana przy tworzeniu grupy opiniujacej
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="Name">nazwa grupy</param>
        /// <param name="Description">opis grupy opiniujacej</param>
        /// <param name="Deadline">ilosc godzin na wystawienie opinii, gdy brak, wpisac -1</param>
        public int Createopiniongroup(ref String desc, String Name, String Description, Int32 Deadline)
        {

            this.Reconnect();

            desc = "";

            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spcxdb_createopiniongroup";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            // Name is capped at 32 characters and Description at 255; longer text is truncated
            // when sent.
            SqlParameter parameter5 = this.myCommand.Parameters.Add("@Name", SqlDbType.VarChar, 32);
            parameter5.Value = Name;
            SqlParameter parameter8 = this.myCommand.Parameters.Add("@Description", SqlDbType.VarChar, 255);
            parameter8.Value = Description;
            // @Deadline is added only for zero or positive values; for a negative Deadline such as
            // -1 the parameter is left out, so the procedure falls back to its own default for it.
            if (Deadline >= 0)
            {
                SqlParameter parameter9 = this.myCommand.Parameters.Add("@Deadline", SqlDbType.Int, 4);
                parameter9.Value = Deadline;
            }
            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                //handling exception
                desc = e.Message;
                return 0;
            }

            // RETURN_VALUE is filled only after ExecuteNonQuery completes, so it is read here and
            // not before; 0 is also the value returned on an exception, so a caller cannot tell a
            // failure from a procedure that returned 0 without checking desc.
            return (int)this.myCommand.Parameters["RETURN_VALUE"].Value;
        }

        /// <summary>
        /// Procedura wystawia obiektowi prosbe o dostarczenie opinii
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="Object_ID">identyfikator obiektu</param>
        /// <param name="Adviser_ID">identyfikator doradcy, uzytkownika lub grupy</param>
        /// <param name="Request">tresc prosby</param>
        /// <param name="Blob_Id">znacznik pliku do zalaczenia do opinii, gdy 0 - brak</param>
        /// <param name="OpinGroupName">jesli opiniuj¹cy to grupa, nazwa tej grupy, wpp -1</param>
        /// <param name="deadline">reguluje wymagania w stosunku do opiniuj¹cego, gdy brak podaæ pust¹ wartoœæ ("")</param>
        /// <param name="operation">znak decyzji, czy przeprowadza sie te operacje cxdb, czy te¿ jest to case (min 1000)</param>
        /// <returns>znak, czy procedura udana = 0</returns>
        public int Requestopinion(ref String desc, Int32 Object_ID, Int32 Adviser_ID, String Request, Int32 Blob_Id, String OpinGroupName, String deadline, Int32 operation)
        {

            this.Reconnect();

            desc = "";

            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spcxdb_requestopinion";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter2 = this.myCommand.Parameters.Add("@OpinUser_ID", SqlDbType.Int, 4);
            // The requesting user is always the connected user taken from usrID, never a
            // caller-supplied id.
            parameter2.Value = this.usrID;
            SqlParameter parameter6 = this.myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            parameter6.Value = Object_ID;
            SqlParameter parameter7 = this.myCommand.Parameters.Add("@Adviser_ID", SqlDbType.Int, 4);
            parameter7.Value = Adviser_ID;
            // The request text is capped at 1000 characters; longer text is truncated when sent.
            SqlParameter parameter8 = this.myCommand.Parameters.Add("@Request", SqlDbType.VarChar, 1000);
            parameter8.Value = Request;
            // @Blob_Id is sent only for a positive id; with 0, meaning no attached file, the
            // parameter is left out so the procedure's default applies.
            if (Blob_Id > 0)
            {
                SqlParameter parameter12 = this.myCommand.Parameters.Add("@Blob_Id", SqlDbType.Int, 4);
                parameter12.Value = Blob_Id;
            }
            // An empty group name leaves @OpinGroupName out. A null OpinGroupName is not equal to
            // "", so it is added with a null value, which also leaves the parameter unset.
            if (OpinGroupName != "")
            {
                SqlParameter parameter13 = this.myCommand.Parameters.Add("@OpinGroupName", SqlDbType.VarChar, 255);
                parameter13.Value = OpinGroupName;
            }
            // The deadline string is sent as DateTime only when it is not empty; the text is
            // converted by the provider at execution, so a string that is not a valid date fails
            // inside the try and is reported through desc.
            if (deadline != "")
            {
                SqlParameter parameter14 = this.myCommand.Parameters.Add("@deadline", SqlDbType.DateTime);
                parameter14.Value = deadline;
            }
            // @operation is always sent, unlike the optional parameters above.
            SqlParameter parameter15 = this.myCommand.Parameters.Add("@operation", SqlDbType.Int);
            parameter15.Value = operation;

            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                //handling exception
                desc = e.Message;
                return 0;
            }

            return (int)this.myCommand.Parameters["RETURN_VALUE"].Value;
        }

        /// <summary>
        /// Procedura wywo³ywana przy wy³¹czonym mailu w adms
        /// </summary>
        /// <param name="NotifiDeadline">how far is workflow close to the end in specific phases</param>
        public int SendDMSMail(
            ref string desc,
            int event_type,
            int reciverID,
            int object_id,
            string comment,
            int obj_type = 0,
            int WorkFlowOwner = -1,
            string Phase_name = "",
            string Path_Name = "",
             DateTime? NotifiDeadline = null
            )
        {

            this.Reconnect();

            desc = "";

            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);

            // A non-null NotifiDeadline switches the call to the second procedure, which is the
            // only one given the extra @NotifiDeadline parameter further down; both checks must
            // stay in step.
            if (NotifiDeadline != null) {
                this.myCommand.CommandText = "spNET_SendDMSMail2";
            }
            else {
                this.myCommand.CommandText = "spNET_SendDMSMail";
            }
                
            
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter sqlPara5 = this.myCommand.Parameters.Add("@event_type", SqlDbType.Int, 4);
            sqlPara5.Value = event_type;
            SqlParameter sqlPara2 = this.myCommand.Parameters.Add("@reciverID", SqlDbType.Int, 4);
            sqlPara2.Value = reciverID;

            SqlParameter sqlPara6 = this.myCommand.Parameters.Add("@object_id", SqlDbType.Int, 4);
            sqlPara6.Value = object_id;
            SqlParameter sqlPara7 = this.myCommand.Parameters.Add("@comment", SqlDbType.VarChar, 1024);
            sqlPara7.Value = comment;

            SqlParameter sqlPara8 = this.myCommand.Parameters.Add("@obj_type", SqlDbType.Int, 4);
            sqlPara8.Value = obj_type; //optional
            // With the default of -1, the value -1 is sent, not NULL; the procedure has to treat
            // -1 as the absence of an owner.
            SqlParameter sqlPara9 = this.myCommand.Parameters.Add("@WorkFlowOwner", SqlDbType.Int, 4);
            sqlPara9.Value = WorkFlowOwner; //optional

            SqlParameter sqlPara10 = this.myCommand.Parameters.Add("@Phase_name", SqlDbType.VarChar, 255);
            sqlPara10.Value = Phase_name; //optional
            SqlParameter sqlPara11 = this.myCommand.Parameters.Add("@path_name", SqlDbType.VarChar, 255);
            sqlPara11.Value = Path_Name; //optional


            // This parameter is added only when the second procedure was chosen above; sending it
            // to the first procedure would not match its signature.
            if (NotifiDeadline != null) {
                SqlParameter sqlP = this.myCommand.Parameters.Add("@NotifiDeadline", SqlDbType.DateTime);
                sqlP.Value = NotifiDeadline; 
            }


            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                //handling exception
                desc = e.Message;
                return 0;
            }

            // The method returns 0 whether the call succeeded or failed, so only desc tells the
            // caller that an error happened.
            return 0;
        }

        /// <summary>
        /// Procedura wykorzystywana do dodania sesji z gruop¹ opiniuj¹cych
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="Session_ID">identyfikator sesji po etapie etapie sesja zawsze jest przypisana do obiektu</param>
        /// <param name="User_ID">identyfikator grupy lub uzytkownika doadawanego do grupy opiniujacej</param>
        /// <param name="privType">uprawnienie do dodania</param>
        /// <returns>true - udalo sie dodac uzytkownika lub grupe do grupy uzytkownikow z danym uprawnieniem, false - wystapi³ blad (opisany w desc) podczas wykonywania procedury</returns>
        public bool AddGroupPrivToOpinionSession(ref String desc, Int32 Session_ID, Int32 User_ID, Int32 privType)
        {

            this.Reconnect();

            desc = "";
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_addGroupPrivToOpinionSession";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter6 = this.myCommand.Parameters.Add("@Session_ID", SqlDbType.Int, 4);
            parameter6.Value = Session_ID;
            SqlParameter parameter7 = this.myCommand.Parameters.Add("@User_ID", SqlDbType.Int, 4);
            parameter7.Value = User_ID;
            SqlParameter parameter8 = this.myCommand.Parameters.Add("@privType", SqlDbType.Int, 4);
            parameter8.Value = privType;

            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                //handling exception
                desc = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Procedura pobiera opinie o danym obiekcie
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="dt">tabela wynikowa: PK, ^FK, username, time added, comment, type, version, full name </param>
        /// <param name="Object_ID">identyfikator obiektu</param>
        /// <returns>true - proceudra zakonczona sukcesem, false - wystapil blad (opisany w desc) podczas wykonania procedury</returns>
        public bool Getopinions(ref String desc, ref System.Data.DataTable dt, Int32 Object_ID)
        {

            this.Reconnect();

            desc = "";
            // dt is replaced with a fresh table before the call, so on failure the caller gets an
            // empty table rather than old rows.
            dt = new DataTable();
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spcxdb_getopinions";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter3 = this.myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            parameter3.Value = Object_ID;

            try
            {
                // On failure dt keeps whatever rows were loaded before the error, and desc holds
                // the message.
                sqlDataAdapter1.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Procedura pobiera opinie z sesji
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="dt">tabela wynikowa: PK, ^FK, username, time added, comment, type, version, full name </param>
        /// <param name="Session_ID">identyfikator sesji</param>
        /// <returns>true - proceudra zakonczona sukcesem, false - wystapil blad (opisany w desc) podczas wykonania procedury</returns>
        public bool Getopinionsfromhistory(ref String desc, ref System.Data.DataTable dt, Int32 Session_ID)
        {

            this.Reconnect();

            desc = "";
            dt = new DataTable();
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_getopinionsfromhistory";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter3 = this.myCommand.Parameters.Add("@Session_ID", SqlDbType.Int, 4);
            parameter3.Value = Session_ID;

            try
            {
                sqlDataAdapter1.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }

            return true;
        }


        /// <summary>
        /// Procedura pobiera uzytkownikow/grupy uzytkownikow, ktore dostalo zapotrzebowanie na opinie
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="dt">tabela wynikowa: PK, ^FK, username, time added, comment, type, version, full name </param>
        /// <param name="Object_ID">identyfikator obiektu</param>
        /// <returns>true - proceudra zakonczona sukcesem, false - wystapil blad (opisany w desc) podczas wykonania procedury</returns>
        public bool Getopinionrequest(ref String desc, ref System.Data.DataTable dt, Int32 Object_ID)
        {


            this.Reconnect();

            desc = "";

            dt = new DataTable();

            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spcxdb_getopinionrequest";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter3 = this.myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            parameter3.Value = Object_ID;

            try
            {
                sqlDataAdapter1.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }

            return true;
        }


        /// <summary>
        /// Procedura pobiera uzytkownikow/grupy uzytkownikow, do ktorych bylo wystawione zapotrzebowanie na opinie w danej sesji
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="dt">tabela wynikowa: PK, ^FK, username, time added, comment, type, version, full name </param>
        /// <param name="Session_ID">identyfikator sesji</param>
        /// <returns>true - proceudra zakonczona sukcesem, false - wystapil blad (opisany w desc) podczas wykonania procedury</returns>
        public bool GetOpinionRequestFromHistory(ref String desc, ref System.Data.DataTable dt, Int32 Session_ID)
        {


            this.Reconnect();

            desc = "";

            dt = new DataTable();

            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_getOpinionRequestFromHistory";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter3 = this.myCommand.Parameters.Add("@Session_ID", SqlDbType.Int, 4);
            parameter3.Value = Session_ID;

            try
            {
                sqlDataAdapter1.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Procedr pobierajaca informacje o uprawnieniach grup opiniujacych dla danej sesji
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="dt">tabela wynikowa: uprawnienia grup opiniujacych</param>
        /// <param name="Session_ID">identyfikator obiektu sesji opiniuj¹cej</param>
        public bool EnumOpinionSessionPrivs(ref String desc, ref System.Data.DataTable dt, Int32 Session_ID, Int32 privType)
        {


            this.Reconnect();

            desc = "";

            dt = new DataTable();

            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_enumOpinionSessionPrivs";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter3 = this.myCommand.Parameters.Add("@Session_ID", SqlDbType.Int, 4);
            parameter3.Value = Session_ID;
            // privType is always sent, so the listing is filtered by the procedure on that
            // privilege type.
            SqlParameter parameter4 = this.myCommand.Parameters.Add("@privType", SqlDbType.Int, 4);
            parameter4.Value = privType;

            try
            {
                sqlDataAdapter1.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Procedura dodajaca opinie o danym obiekcie
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="Object_ID">identyfikator obiektu</param>
        /// <param name="Opinion">opinia</param>
        /// <param name="OpinionType">typ opinii</param>
        /// <param name="Blob_ID">identyfikator pliku, gdy brak 0</param>
        /// <returns>true - proceudra zakonczona sukcesem, false - wystapil blad (opisany w desc) podczas wykonania procedury</returns>
        public bool Makeopinion(ref String desc, Int32 Object_ID, String Opinion, Int32 OpinionType, Int32 Blob_ID)
        {
            this.Reconnect();

            desc = "";

            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spcxdb_makeopinion";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter3 = this.myCommand.Parameters.Add("@Adviser_ID", SqlDbType.Int, 4);
            // The adviser is always the connected user; the caller cannot give an opinion on
            // behalf of someone else through this method.
            parameter3.Value = this.usrID;
            SqlParameter parameter4 = this.myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            parameter4.Value = Object_ID;
            SqlParameter parameter5 = this.myCommand.Parameters.Add("@Opinion", SqlDbType.VarChar, 1000);
            parameter5.Value = Opinion;
            SqlParameter parameter6 = this.myCommand.Parameters.Add("@OpinionType", SqlDbType.Int, 4);
            parameter6.Value = OpinionType;
            // @Blob_ID is added only for a positive id, so 0 or a negative value means no attached
            // file.
            if (Blob_ID > 0)
            {
                SqlParameter parameter7 = this.myCommand.Parameters.Add("@Blob_ID", SqlDbType.Int, 4);
                parameter7.Value = Blob_ID;
            }
            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Procedura dodajaca opinie o danym obiekcie
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="Object_ID">identyfikator obiektu</param>
        /// <param name="Opinion">opinia</param>
        /// <param name="Blob_ID">identyfikator pliku, gdy brak 0</param>
        /// <returns>0 w przypadku sukcesu</returns>
        public int Afteropinion(ref String desc, Int32 Object_ID, String Opinion, Int32 Blob_ID)
        {
            this.Reconnect();

            desc = "";
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spcxdb_afteropinion";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter2 = this.myCommand.Parameters.Add("@OpinUser_ID", SqlDbType.Int, 4);
            parameter2.Value = this.usrID;
            SqlParameter parameter4 = this.myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            parameter4.Value = Object_ID;
            SqlParameter parameter5 = this.myCommand.Parameters.Add("@Opinion", SqlDbType.VarChar, 1000);
            parameter5.Value = Opinion;
            // @Blob_ID is added only for a positive id, so 0 means no attached file.
            if (Blob_ID > 0)
            {
                SqlParameter parameter6 = this.myCommand.Parameters.Add("@Blob_ID", SqlDbType.Int, 4);
                parameter6.Value = Blob_ID;
            }

            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                desc = e.Message;
                // -1 marks an exception; otherwise the procedure's own return value is passed
                // back, and 0 means success.
                return -1;
            }

            return (int)this.myCommand.Parameters["RETURN_VALUE"].Value;
        }

        /// <summary>
        /// Procedura dodajaca rekord do tabeli z histori¹ systemu opiniowania
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="Object_ID">identyfikator obiektu</param>
        /// <param name="revision">etykieta obiektu</param>
        /// <param name="version">wersja obiektu</param>
        /// <param name="Optype">data systemu</param>
        /// <param name="Comments">przyczyna dodania rekordu</param>
        /// <param name="Session_ID">identyfikator sesji, gdy brak 0 i dzisiejsza data</param>
        /// <returns>0 w przypadku sukcesu</returns>
        public int Addhistoryrec(ref String desc, Int32 Object_ID, String revision, Int32 version, Int32 Optype, String Comments, Int32 Session_ID)
        {
            this.Reconnect();

            desc = "";
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spcxdb_addhistoryrec";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter2 = this.myCommand.Parameters.Add("@User_Id", SqlDbType.Int, 4);
            parameter2.Value = this.usrID;
            SqlParameter parameter4 = this.myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            parameter4.Value = Object_ID;
            // revision is capped at 8 characters, so a longer label is truncated when sent.
            SqlParameter parameter5 = this.myCommand.Parameters.Add("@revision", SqlDbType.VarChar, 8);
            parameter5.Value = revision;
            SqlParameter parameter6 = this.myCommand.Parameters.Add("@version", SqlDbType.Int, 4);
            parameter6.Value = version;
            // The size 2 has no effect on an Int parameter; the value is still sent as a 32-bit
            // int.
            SqlParameter parameter7 = this.myCommand.Parameters.Add("@Optype", SqlDbType.Int, 2);
            parameter7.Value = Optype;
            SqlParameter parameter8 = this.myCommand.Parameters.Add("@Comments", SqlDbType.VarChar, 255);
            parameter8.Value = Comments;
            // Any Session_ID of zero or less sends a null value. A null Value on a SqlParameter
            // leaves the parameter unset, so the procedure uses its own default for @Session_ID
            // rather than receiving a database NULL.
            if (Session_ID <= 0)
            {
                SqlParameter parameter9 = this.myCommand.Parameters.Add("@Session_ID", SqlDbType.Int, 4);
                parameter9.Value = null;
            }
            else
            {
                SqlParameter parameter9 = this.myCommand.Parameters.Add("@Session_ID", SqlDbType.Int, 4);
                parameter9.Value = Session_ID;
            }

            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                desc = e.Message;
                // -1 marks an exception here; any other value comes straight from the procedure,
                // with 0 meaning success.
                return -1;
            }

            return (int)this.myCommand.Parameters["RETURN_VALUE"].Value;
        }



        /// <summary>
        /// Procedura dodajaca rekord do tabeli z histori¹ systemu opiniowania
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="Object_ID">identyfikator obiektu case </param>
        /// <param name="revision">etykieta obiektu</param>
        /// <param name="Optype">data systemu</param>
        /// <param name="Comments">przyczyna dodania rekordu</param>
        /// <param name="Session_ID">identyfikator sesji, gdy brak 0 i dzisiejsza data</param>
        /// <returns>0 w przypadku sukcesu</returns>
        public int CaseAddhistoryrec(ref String desc, Int32 Object_ID, String revision, Int32 Optype, String Comments, Int32 Session_ID)
        {
            this.Reconnect();

            desc = "";
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCASE_addhistoryrec";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter2 = this.myCommand.Parameters.Add("@User_Id", SqlDbType.Int, 4);
            parameter2.Value = this.usrID;
            SqlParameter parameter4 = this.myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            parameter4.Value = Object_ID;
            SqlParameter parameter5 = this.myCommand.Parameters.Add("@revision", SqlDbType.VarChar, 8);
            parameter5.Value = revision;
            SqlParameter parameter7 = this.myCommand.Parameters.Add("@Optype", SqlDbType.Int, 2);
            parameter7.Value = Optype;
            SqlParameter parameter8 = this.myCommand.Parameters.Add("@Comments", SqlDbType.VarChar, 255);
            parameter8.Value = Comments;
            // A Session_ID of zero or less sends a null value, which leaves the parameter unset so
            // the procedure's default applies; a positive id is passed through unchanged.
            if (Session_ID <= 0)
            {
                SqlParameter parameter9 = this.myCommand.Parameters.Add("@Session_ID", SqlDbType.Int, 4);
                parameter9.Value = null;
            }
            else
            {
                SqlParameter parameter9 = this.myCommand.Parameters.Add("@Session_ID", SqlDbType.Int, 4);
                parameter9.Value = Session_ID;
            }

            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                desc = e.Message;
                return -1;
            }

            return (int)this.myCommand.Parameters["RETURN_VALUE"].Value;
        }



        /// <summary>
        /// Procedura sprawdzajaca uprawnienie uzytkownika wzgledem opinii
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="Object_ID">identyfikator obiektu</param>
        /// <param name="Session_id">identyfikator sesji</param>
        /// <param name="RequestedPriv">Requested_priv uprawnienie do sprawdzenia (otherwise needs specific group rights)</param>
        /// <returns>-1 w przypadku niepowodzenia i 0, gdy ok</returns>
        public int VerifyOpinionPrivs(ref String desc, Int32 Object_ID, Int32 Session_id, Int32 RequestedPriv)
        {
            this.Reconnect();

            desc = "";
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_verifyOpinionPrivs";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter2 = this.myCommand.Parameters.Add("@User_Id", SqlDbType.Int, 4);
            parameter2.Value = this.usrID;
            SqlParameter parameter4 = this.myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            parameter4.Value = Object_ID;
            SqlParameter parameter5 = this.myCommand.Parameters.Add("@Session_id", SqlDbType.Int, 4);
            parameter5.Value = Session_id;
            SqlParameter parameter6 = this.myCommand.Parameters.Add("@RequestedPriv", SqlDbType.Int, 4);
            parameter6.Value = RequestedPriv;

            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                desc = e.Message;
                // -1 is returned on an exception. The procedure may also return -1 itself when the
                // privilege is missing, so desc is the only way to tell the two apart.
                return -1;
            }

            return (int)this.myCommand.Parameters["RETURN_VALUE"].Value;
        }

        /// <summary>
        /// Procedura zwracajaca otwarty identyfikator sesji opiniujacej, jesli jest taka sesja
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="Object_ID">identyfikator obiektu</param>
        /// <returns>w przypadku niepowodzenia -1 i 0, gdy brak otwartej sesji opiniujacej</returns>
        public int GetCurrentOpinionSessionID(ref String desc, Int32 Object_ID)
        {
            this.Reconnect();

            desc = "";
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_getCurrentOpinionSessionID";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter2 = this.myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            parameter2.Value = Object_ID;
            // The output parameter is declared without a value; the procedure sets it, and it is
            // read only after the call.
            SqlParameter parameter3 = this.myCommand.Parameters.Add("@Session_ID", SqlDbType.Int, 4);
            parameter3.Direction = ParameterDirection.Output;

            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                desc = e.Message;
                return -1;
            }

            // The output parameter is DBNull when the object has no open session, and that case
            // maps to 0; a real session id is cast to int, and -1 is kept for exceptions.
            if (this.myCommand.Parameters["@Session_ID"].Value != DBNull.Value)
            {
                return (int)this.myCommand.Parameters["@Session_ID"].Value;
            }
            return 0;
        }

        /// <summary>
        /// Procedura updateuje obiekt email stuff
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="object_id">identyfikator obiektu</param>
        /// <param name="EmailType">reprezentacja nazwy uzytkownika z adresem poczty w formacie "nazwa uzytkownika" &lt;adres&gt;, wpp tylko address</param>
        /// <param name="Object_Type">typ obiektu, na razie obsluzony tylko case i obiek=0</param>
        /// <param name="Email_Adress">adres email, zarezerwowane tylko dla obiektow typu case</param>
        /// <param name="DefaultChild_id">zwiazany z noteifynotifiprocedury maila, default to 0</param>
        /// <param name="IsActive"> czy dana powiadomienie e maila jest aktywne</param>
        public bool UpdateObjectEmailStuff(
            ref String desc,
            Int32 object_id,
            Boolean EmailType = false,
            Int32 Object_Type = 0,
            String Email_Adress = "",
            Int32 DefaultChild_id = 0,
            Boolean IsActive = false
            )
        {

            this.Reconnect();

            desc = "";

            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spcxdb_UpdateObjectEmailStuff";

            this.myCommand.CommandType = CommandType.StoredProcedure;

            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;

            SqlParameter parameter9 = this.myCommand.Parameters.Add("@Object_id", SqlDbType.Int, 4);
            parameter9.Value = object_id;
            // Both flags are sent as bits: true becomes 1 and false becomes 0.
            SqlParameter parameter10 = this.myCommand.Parameters.Add("@EmailType", SqlDbType.Bit, 1);
            parameter10.Value = EmailType;



            SqlParameter parameter3 = this.myCommand.Parameters.Add("@Object_Type", SqlDbType.Int, 4);
            parameter3.Value = Object_Type;

            // With the default empty address, an empty string is sent rather than a database NULL.
            SqlParameter parameter5 = this.myCommand.Parameters.Add("@Email_Adress", SqlDbType.VarChar, 255);
            parameter5.Value = Email_Adress;



            // The parameter name is spelled differently from the argument, and it must match the
            // procedure's parameter name exactly for the value to bind.
            SqlParameter parameter14 = this.myCommand.Parameters.Add("@DeafoultChild_id", SqlDbType.Int, 4);
            parameter14.Value = DefaultChild_id;

            SqlParameter parameter15 = this.myCommand.Parameters.Add("@IsActive", SqlDbType.Bit, 1);
            parameter15.Value = IsActive;

            try
            {
                this.myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Procedura aktualizuje ustawienie globalne
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="wynik">0 gdy wartosc zmieniona</param>
        /// <param name="Prop_ID">identyfikator ustawienia</param>
        /// <param name="value">nowa wartosc ustawienia</param>
        public void UpdateGlobalSetting(ref String desc, ref Int32 wynik, Int32 Prop_ID, Byte[] value)
        {
            this.Reconnect();

            // Unlike the other methods, this one does not clear desc, so a message already in it
            // survives a successful call.
            this.myCommand.CommandText = "spcxdb_updateglobalsetting";
            this.myCommand.Parameters.Clear();
            this.myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter5 = this.myCommand.Parameters.Add("@Prop_ID", SqlDbType.Int, 4);
            parameter5.Direction = ParameterDirection.Input;
            parameter5.Value = Prop_ID;
            // The setting value is capped at 64 bytes; a longer array is truncated to the
            // parameter size when sent.
            SqlParameter parameter9 = this.myCommand.Parameters.Add("@value", SqlDbType.VarBinary, 64);
            parameter9.Direction = ParameterDirection.Input;
            parameter9.Value = value;

            try
            {
                this.myCommand.ExecuteNonQuery();
                // wynik is set only after the call completes; on any exception it becomes -100 so
                // callers can tell an exception from a value returned by the procedure.
                wynik = (int)this.myCommand.Parameters["RETURN_VALUE"].Value;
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
        /// Procedura pobiera listê ustawieñ globalnych systemu
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="dt">tabela wynikowa: Property_id, Name, Description, Value</param>
        /// <returns>true - proceudra zakonczona sukcesem, false - wystapil blad (opisany w desc) podczas wykonania procedury</returns>
        public bool Getglobalsettings(ref String desc, ref System.Data.DataTable dt)
        {
            this.Reconnect();

            desc = "";

            dt = new DataTable();
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spcxdb_getglobalsettings";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            // No input parameters are needed; the whole settings list is returned.
            SqlParameter parameter5 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter5.Direction = ParameterDirection.ReturnValue;

            try
            {
                sqlDataAdapter1.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Procedura sprawdzajaca czy uzytkownik jest dopuszczony w procesie wymiany informacji do danego obiektu
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="dt">z reguly wypelniona jest pierwsza wiersza, data dl odpowiedzi na zapotrzebowanie na opinie, gdy brak zwracana jest wartosc null, pusta tablica nie jest mozliwa</param>
        /// <param name="Object_ID">identyfikator obiektu</param>
        /// <returns>1 - gdy podoczas wykonywania procedury nie wystapil blad, gdy wystapil zwracana jest wartosc -1</returns>
        public int Checkadviser(ref String desc, ref System.Data.DataTable dt, Int32 Object_ID)
        {

            this.Reconnect();

            desc = "";

            dt = new DataTable();
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spcxdb_checkadviser";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter2 = this.myCommand.Parameters.Add("@Adviser_ID", SqlDbType.Int, 4);
            parameter2.Value = this.usrID;
            SqlParameter parameter3 = this.myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            parameter3.Value = Object_ID;

            try
            {
                // Fill runs the procedure and reads its result set. The return value is read only
                // after Fill completes and the reader is closed; before that it is not yet
                // available.
                sqlDataAdapter1.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return -1;
            }

            // A successful call returns the procedure's own value, and -1 is returned only on an
            // exception.
            return (int)this.myCommand.Parameters["RETURN_VALUE"].Value;
        }

        /// <summary>
        /// Procedura sprawdzajaca czy mozna wystawic opinie z serwera
        /// </summary>
        /// <param name="desc">zawiera opis ewentualnego b³edu</param>
        /// <param name="dt">tablica wynikowa: P.data do wystawienia opinii, O.Requested_priv, OG.member_id, U.username, U.full_name z wskazaniem na tabele zrodlowa danych</param>
        /// <param name="Object_ID">identyfikator obiektu</param>
        /// <returns>-1 w przypadku niepowodzenia, wartosc zgodna z wartoscia CXDB_MASTERKEY_VERIFIER  </returns>
        public int Checkgiveadvise(ref String desc, ref System.Data.DataTable dt, Int32 Object_ID)
        {

            this.Reconnect();

            desc = "";

            dt = new DataTable();
            this.myCommand.Parameters.Clear();
            SqlDataAdapter sqlDataAdapter1 = new SqlDataAdapter(this.myCommand);
            this.myCommand.CommandText = "spCXDB_checkgiveadvise";
            this.myCommand.CommandType = CommandType.StoredProcedure;
            SqlParameter parameter1 = this.myCommand.Parameters.Add("RETURN_VALUE", SqlDbType.Int);
            parameter1.Direction = ParameterDirection.ReturnValue;
            SqlParameter parameter2 = this.myCommand.Parameters.Add("@Adviser_ID", SqlDbType.Int, 4);
            parameter2.Value = this.usrID;
            SqlParameter parameter3 = this.myCommand.Parameters.Add("@Object_ID", SqlDbType.Int, 4);
            parameter3.Value = Object_ID;

            try
            {
                // Fill both loads the result rows into dt and completes the call, so RETURN_VALUE
                // can be read afterwards.
                sqlDataAdapter1.Fill(dt);
            }
            catch (Exception e)
            {
                desc = e.Message;
                return -1;
            }

            // The value returned is whatever the procedure gives back; -1 is used here only for an
            // exception.
            return (int)this.myCommand.Parameters["RETURN_VALUE"].Value;
        }
    }
}
