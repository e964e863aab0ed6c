/*
 * Integration tests of kernel calls 14 to 27 against the shared test database. They run in the
 * database collection with parallel runs disabled, so they never overlap with other database
 * tests. Each test logs in through the fixture and then works on the static
 * ArchiDMSNET_Class.kernel that the login fills. Most calls report through ref parameters: a
 * DataTable of rows, a desc string carrying error text and often a wynik code, where -100 marks a
 * caught failure. The renaming and title tests put their data back so later tests see the seed
 * rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using NorriLix;
using Xunit;

namespace Tests
{
    /// <summary>Groups 14-27 of the kernel, each through its representative call, logged in through the facade.</summary>
    [Collection("database")]
    public class KernelGroups14To27Tests
    {
        readonly DatabaseFixture db;
        public KernelGroups14To27Tests(DatabaseFixture db) { this.db = db; }

        /// <summary>
        /// The login comes first because the kernel is read from the static field that the login
        /// fills; calling db.Login with no arguments connects as jkowalski.
        /// </summary>
        KernelNET Kernel() { db.Login(); return ArchiDMSNET_Class.kernel; }
        /// <summary>
        /// Turns one column into strings in row order, so a whole result can be compared with a
        /// single array; DBNull becomes an empty string.
        /// </summary>
        static string[] Col(DataTable dt, string column) => dt.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray();

        [Fact]
        public void G14_CurrentOpinionSessionAndItsNullOutput()
        {
            var k = Kernel();
            string desc = "";
            // The session number is the return value itself, 32 for object 1001.
            Assert.Equal(32, k.GetCurrentOpinionSessionID(ref desc, 1001));
            // no open session: the output comes back NULL
            Assert.Equal(0, k.GetCurrentOpinionSessionID(ref desc, 1002));
        }

        [Fact]
        public void G15_ConsultRequests()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            // The return value is the row count. The optional fifth argument narrows the two
            // requests of object 1001 to the one with Request_ID 42.
            Assert.Equal(2, k.GetConsultRequest(ref desc, ref dt, 1001));
            Assert.Equal(new[] { "anowak", "jkowalski" }, Col(dt, "UserName"));
            Assert.Equal(1, k.GetConsultRequest(ref desc, ref dt, 1001, 5));
            Assert.Equal(new[] { "42" }, Col(dt, "Request_ID"));
        }

        [Fact]
        public void G16_ApprovalPhases()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            // The phases come back in their stored order, each paired with its assigned user.
            Assert.Equal(2, k.Enumappphases(ref desc, ref dt, 1));
            Assert.Equal(new[] { "Sprawdzenie:anowak", "Zatwierdzenie:jkowalski" }, dt.Rows.Cast<DataRow>().Select(r => r["Name"] + ":" + r["UserName"]).ToArray());
        }

        [Fact]
        public void G17_DeliveryPhases()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            // Three phases come back for 1 and none for 9, and the count is the return value as in
            // the other enumerations.
            Assert.Equal(3, k.Enumdvrphases(ref desc, ref dt, 1));
            Assert.Equal(new[] { "Dział mierniczy", "Dział geologiczny", "Archiwum" }, Col(dt, "Name"));
            Assert.Equal(0, k.Enumdvrphases(ref desc, ref dt, 9));
        }

        [Fact]
        public void G18_CaseStatusAndAnIdThatIsNoNumber()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            // The return value is a code as well as a row count. Case 3002 with 3 gives 3 and one
            // row, the unknown id 4242 gives -2, and the text sprawa gives -100 with desc holding
            // the error.
            Assert.Equal(3, k.GetCaseStatus(ref desc, ref dt, 3002, 3));
            Assert.Equal(new[] { "Zamknięta:1" }, dt.Rows.Cast<DataRow>().Select(r => r["StatusName"] + ":" + r["IsStatus"]).ToArray());
            Assert.Equal(-2, k.GetCaseStatus(ref desc, ref dt, 4242));
            Assert.Equal(-100, k.GetCaseStatus(ref desc, ref dt, "sprawa"));
            Assert.NotEqual("", desc);
            // a document in no closed case: the status text stays NULL
            desc = ""; int wynik = -1; string blad = "x";
            // blad starts as x and wynik as -1, so the test can see that the call cleared both.
            Assert.True(k.IsLinkSprOpen(ref desc, ref wynik, ref blad, 1001), desc);
            Assert.Equal(0, wynik);
            Assert.Equal("", blad);
            // the row version written back by a rename is the one the next rename sends
            k.ExecuteQuery(ref desc, ref dt, "select TStamp from CASECases where Object_ID = 3001");
            var stamp = (byte[])dt.Rows[0][0];
            Assert.True(k.UpdateCaseinfo1(ref desc, ref wynik, 3001, "SPR-PP-01 (poprawiona)", stamp), desc);
            Assert.Equal(0, wynik);
            // The same array goes into the second call, which restores the seed name. The variable
            // is never reassigned, so this relies on the first call having written into the
            // array's contents.
            Assert.True(k.UpdateCaseinfo1(ref desc, ref wynik, 3001, "SPR-PP-01", stamp), desc);
            Assert.Equal(0, wynik);
        }

        [Fact]
        public void G19_NotificationsOfAnObject()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            // Two notification rows come back, each pairing a user with a kind.
            Assert.Equal(2, k.EnumObjectEmailStuff(ref desc, ref dt, 1001));
            Assert.Equal(new[] { "jkowalski:Nowa wersja", "anowak:Zatwierdzenie" }, dt.Rows.Cast<DataRow>().Select(r => r["UserName"] + ":" + r["Rodzaj"]).ToArray());
        }

        [Fact]
        public void G20_NumberingNamesAndTheExhaustedRange()
        {
            var k = Kernel();
            string desc = ""; int wynik = -1;
            // a length that is no number is reported like the call's own errors
            k.CreateSequence(ref desc, ref wynik, "Z", "", 1, 1, "", 1, "+0", "2a");
            Assert.Equal(-100, wynik);
            Assert.NotEqual("", desc);
            desc = "";
            // The sequence names are joined with the given separator. Object 1001 gives Z/MP,
            // object 0 with a backslash path of ids gives B\MPZ, and the unknown 4242 gives an
            // empty name.
            Assert.Equal("Z/MP", k.GetObjectSeqName(ref desc, ref wynik, 1001, "", "/"));
            Assert.Equal(0, wynik);
            Assert.Equal(@"B\MPZ", k.GetObjectSeqName(ref desc, ref wynik, 0, @"200\210", @"\"));
            Assert.Equal("", k.GetObjectSeqName(ref desc, ref wynik, 4242));
            DataTable dt = null;
            // Sequence 2 carries the prefix DOK.
            k.getSequence(ref desc, ref dt, 2);
            Assert.Equal(new[] { "DOK" }, Col(dt, "Przedrostek"));
            // Each call takes the next number, so three calls give 5, 7 and 9. The fourth finds
            // the range used up and returns -1 with the message in desc.
            Assert.Equal("Q5", k.GenerateNameFromFormatS(ref desc, "Q%1d", "2", "5"));
            Assert.Equal("Q7", k.GenerateNameFromFormatS(ref desc, "Q%1d", "2", "5"));
            Assert.Equal("Q9", k.GenerateNameFromFormatS(ref desc, "Q%1d", "2", "5"));
            Assert.Equal("", desc);
            Assert.Equal("-1", k.GenerateNameFromFormatS(ref desc, "Q%1d", "2", "5"));
            Assert.Equal("Skończył się zakres numerów.", desc);
            // a document name is not given twice
            desc = "";
            // MP-ZOF-401-001 is already the name of document 1002, as the approval test shows, so
            // the generator moves on to 002.
            Assert.Equal("MP-ZOF-401-002", k.GenerateNameFromFormatS(ref desc, "MP-ZOF-401-%3d", "1", "1", "1"));
        }

        [Fact]
        public void G21_UsersAndGroups()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            // Group 1 lists three names and 0 lists seven entries, and the count is the return
            // value.
            Assert.Equal(3, k.Enumusersgroups(ref desc, ref dt, 1));
            Assert.Equal(new[] { "Geolodzy", "Mierniczowie", "db_owner" }, Col(dt, "name"));
            Assert.Equal(7, k.Enumusersgroups(ref desc, ref dt, 0));
            // an SQL error other than 15023 is a failure too
            int wynik = 0;
            // wynik starts at 0, so a -100 can only come from the call itself.
            k.CreateUserGroup(ref desc, ref wynik, "Geodeci");
            Assert.Equal(-100, wynik);
            wynik = 0;
            k.ChangeUserSettings(ref desc, ref wynik, 5, "jkowalski", "", "", "", 31);
            Assert.Equal(-100, wynik);
        }

        [Fact]
        public void G22_MenuStateByUserOrGroup()
        {
            var k = Kernel();
            string desc = "";
            // The last argument decides the state. 6 is allowed for the single entry 16391 and 5
            // is not, while the list 7, 5 does allow 5.
            Assert.True(k.GetMenuState(ref desc, "16391", 6));
            Assert.False(k.GetMenuState(ref desc, "16391", 5));
            Assert.True(k.GetMenuState(ref desc, "7, 5", 5));
        }

        [Fact]
        public void G23_Volumes()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            // Without an id both volumes come back; with 2 only that volume's path comes back.
            Assert.True(k.GetVolumes(ref desc, ref dt));
            Assert.Equal(new[] { "ARCHIWUM01", "ARCHIWUM02" }, Col(dt, "SrvName"));
            Assert.True(k.GetVolumes(ref desc, ref dt, 2));
            Assert.Equal(new[] { @"\\ARCHIWUM02\Wolumen2" }, Col(dt, "UNCPath"));
        }

        [Fact]
        public void G24_ReportsWithEachResultSet()
        {
            var k = Kernel();
            DataTable dt = null;
            k.EnumReports(ref dt, 1);
            Assert.Equal(new[] { "RaportCorrectLog", "RaportInCorrectLog" }, Col(dt, "ProcName"));
            var ds = new DataSet();
            // The DataSet gets one table per result set, named RaportCorrectLog and Users. An
            // empty user name gives three log rows and anowak gives only one.
            k.GetCorrectLogged(ref ds, "2024-06-01", "2024-06-30", "");
            Assert.Equal(new[] { "RaportCorrectLog:3", "Users:2" }, ds.Tables.Cast<DataTable>().Select(t => t.TableName + ":" + t.Rows.Count).ToArray());
            ds = new DataSet();
            k.GetCorrectLogged(ref ds, "2024-06-01", "2024-06-30", "anowak");
            Assert.Single(ds.Tables["RaportCorrectLog"].Rows);
            // the report calls catch nothing: a failure reaches the caller
            Assert.Throws<SqlException>(() => k.GetUnCorrectLogged(ref ds, "2024-06-01", "2024-06-30", ""));
        }

        [Fact]
        public void G25_PrintHistory()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            // The rows come back in their stored order, jkowalski first.
            Assert.True(k.EnumHistoryPrintRec(ref desc, ref dt, 1001));
            Assert.Equal(new[] { "jkowalski", "anowak" }, Col(dt, "UserName"));
        }

        [Fact]
        public void G26_TransactionRollbackLeavesNoTraceCommitKeeps()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            // The new title is visible inside the transaction and gone after the rollback, while
            // the committed change stays. A final committed change restores the seed title. desc
            // stays empty throughout, so no call reported an error.
            k.StartTrans();
            Assert.Equal(1, k.UpdateCXDBObjectsTitle(ref desc, 1002, "Tytuł roboczy"));
            k.GetDocInfo(ref desc, ref dt, 1002);
            Assert.Equal(new[] { "Tytuł roboczy" }, Col(dt, "Title"));
            k.RollbackTrans();
            k.GetDocInfo(ref desc, ref dt, 1002);
            Assert.Equal(new[] { "Mapa poziomu 900" }, Col(dt, "Title"));
            k.StartTrans();
            k.UpdateCXDBObjectsTitle(ref desc, 1002, "Mapa poziomu 900 (2024)");
            k.CommitTrans();
            k.GetDocInfo(ref desc, ref dt, 1002);
            Assert.Equal(new[] { "Mapa poziomu 900 (2024)" }, Col(dt, "Title"));
            k.StartTrans();
            k.UpdateCXDBObjectsTitle(ref desc, 1002, "Mapa poziomu 900");
            k.CommitTrans();
            Assert.Equal("", desc);
        }

        [Fact]
        public void G27_ServerDateAndItsFailurePath()
        {
            var k = Kernel();
            int error = 0;
            var now = k.GetSerwerDate(ref error);
            // The check is against the local clock within five minutes, so a server whose clock is
            // off by more fails here.
            Assert.True(Math.Abs((now - DateTime.Now).TotalMinutes) < 5);
            // With the arguments 3 and 2, the date comes back two months after today's server
            // date.
            Assert.Equal(now.Date.AddMonths(2), k.GetSerwerDate(ref error, 3, 2).Date);
            string desc = ""; DataTable dt = null;
            k.ExecuteQuery(ref desc, ref dt, "select name from Vsysusers where name = user");
            Assert.Equal(new[] { "jkowalski" }, Col(dt, "name"));
            // a pending transaction the call does not join fails it: the zero date comes back, with the error set
            k.StartTrans();
            // The zero date comes back instead of an exception. The rollback runs in finally, so a
            // failed assert does not leave the transaction open for the next test.
            try { Assert.Equal(new DateTime(0), k.GetSerwerDate(ref error)); }
            finally { k.RollbackTrans(); }
            Assert.Equal(-50, error);
        }
    }
}
