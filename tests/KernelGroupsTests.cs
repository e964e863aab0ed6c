/*
 * Integration tests of kernel calls 1 to 13 against the shared test database, plus one test of
 * what a pending transaction does to calls outside it. Kernel() logs in through the fixture, as
 * jkowalski unless another user and password are passed, and returns the static kernel that the
 * login fills. Switching users within a test is therefore just a second Kernel() call. Results
 * come back through ref parameters, with counts or codes as return values and error text in desc.
 */
using System.Data;
using System.Linq;
using NorriLix;
using Xunit;

namespace Tests
{
    /// <summary>Groups 1-13 of the kernel, each through its representative call, logged in through the facade.</summary>
    [Collection("database")]
    public class KernelGroups1To13Tests
    {
        readonly DatabaseFixture db;
        public KernelGroups1To13Tests(DatabaseFixture db) { this.db = db; }

        KernelNET Kernel(string user = "jkowalski", string password = "Haslo123!") { db.Login(user, password); return ArchiDMSNET_Class.kernel; }
        /// <summary>
        /// Compares a whole column at once as strings in row order, with DBNull read as an empty
        /// string.
        /// </summary>
        static string[] Col(DataTable dt, string column) => dt.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray();

        [Fact]
        public void G01_UserData()
        {
            var k = Kernel("anowak", "Tajne456");
            string desc = ""; DataTable dt = null;
            // With 0 the call returns 0 and fills a row where UserAppPrivs is 40. Without the
            // table argument it returns that raw 40 rather than the capped Global.UserPrivs.
            Assert.Equal(0, k.Getuserdata(ref desc, ref dt, 0));
            Assert.Equal(new[] { "40" }, Col(dt, "UserAppPrivs"));
            Assert.Equal("B", dt.Rows[0]["EmailPwd"]);
            // licence B caps the privileges at 24
            Assert.Equal(24, Global.UserPrivs);
            Assert.Equal(40, k.Getuserdata(ref desc));
        }

        [Fact]
        public void G02_Licences()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            // EnumLicences returns a bool and leaves its failure text in desc. GetOddzial takes no
            // arguments.
            Assert.True(k.EnumLicences(ref desc, ref dt), desc);
            Assert.Equal(new[] { "KWK Przykładowa S.A." }, Col(dt, "podmiot"));
            Assert.Equal("Ruch Zofia", k.GetOddzial());
        }

        [Fact]
        public void G03_Languages()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            // The count is the return value, with PL first and EN second.
            Assert.Equal(2, k.EnumLanguages(ref desc, ref dt));
            Assert.Equal(new[] { "PL", "EN" }, Col(dt, "shortName"));
        }

        [Fact]
        public void G04_DocumentAttributes()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            // Object 1002 has three attributes in ascending id order; the unknown 4242 gives 0.
            Assert.Equal(3, k.EnumDocAttribs(ref desc, ref dt, 1002, 0));
            Assert.Equal(new[] { "208", "300", "301" }, Col(dt, "attrib_id"));
            Assert.Equal(0, k.EnumDocAttribs(ref desc, ref dt, 4242, 0));
        }

        [Fact]
        public void G05_ChildByName()
        {
            var k = Kernel();
            string desc = "";
            // The name match ignores case. A name that is not a child of 100 gives 0, not an error
            // code.
            Assert.Equal(110, k.GetChildIDFromName(ref desc, 100, "mapy pokładowe"));
            Assert.Equal(1002, k.GetChildIDFromName(ref desc, 210, "MP-BOR-900-001"));
            Assert.Equal(0, k.GetChildIDFromName(ref desc, 100, "Mapy poziomów"));
        }

        [Fact]
        public void G06_ObjectSize()
        {
            var k = Kernel();
            string desc = ""; int size = 0;
            // With no extra arguments 1001 totals 190004, and narrowing it to 00 and 1 gives
            // 183452. For 1002, 01 with 7 matches nothing and gives 0.
            k.GetObjectSize(ref desc, ref size, 1001);
            Assert.Equal(190004, size);
            k.GetObjectSize(ref desc, ref size, 1001, "00", 1);
            Assert.Equal(183452, size);
            k.GetObjectSize(ref desc, ref size, 1002);
            Assert.Equal(101877, size);
            k.GetObjectSize(ref desc, ref size, 1002, "00");
            Assert.Equal(95120, size);
            k.GetObjectSize(ref desc, ref size, 1002, "01", 7);
            Assert.Equal(0, size);
        }

        [Fact]
        public void G07_UndoCheckOutOnlyForTheUserWhoCheckedOut()
        {
            var k = Kernel("anowak", "Tajne456");
            string desc = "";
            // anowak gets -2 on 1001, while jkowalski's undo returns 0. A second undo gets -2
            // because nothing is checked out any more.
            Assert.Equal(-2, k.UndoCheckOut(ref desc, 1001));
            k = Kernel();
            Assert.Equal(0, k.UndoCheckOut(ref desc, 1001));
            Assert.Equal(-2, k.UndoCheckOut(ref desc, 1001));
            Assert.Equal("", desc);
        }

        [Fact]
        public void G08_MaxRevisionAndItsNullOutput()
        {
            var k = Kernel();
            string desc = "";
            // The second argument does not stop a result: an empty one gives 01 for 1002 and zz
            // gives 00 for 1001.
            Assert.Equal("01", k.GetMaxRevision(ref desc, 1002, ""));
            Assert.Equal("00", k.GetMaxRevision(ref desc, 1001, "zz"));
            // no revision: the output comes back NULL
            Assert.Equal("", k.GetMaxRevision(ref desc, 4242, "00"));
            Assert.Equal("", desc);
        }

        [Fact]
        public void G09_ApprovingAbility()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            // Object 1002 yields one approvable row and 1001 none.
            Assert.Equal(1, k.CheckApprovingAbility(ref desc, ref dt, 1002));
            Assert.Equal(new[] { "MP-ZOF-401-001" }, Col(dt, "Name"));
            Assert.Equal(0, k.CheckApprovingAbility(ref desc, ref dt, 1001));
            // the approving user and the approval's origin reach the procedure
            Assert.Equal(1, k.CM_Approve(ref desc, ref dt, 1002, "01", 1, 2, "bez uwag", 6, "K"));
            // User 6 and origin K, the last two arguments, come back in the result row.
            Assert.Equal(new[] { "6:K" }, dt.Rows.Cast<DataRow>().Select(r => r["User_ID"] + ":" + r["AppOrign"]).ToArray());
        }

        [Fact]
        public void G10_ProjectProperties()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            // The code is 0 with one row for 1001, and 200 gives anowak as manager. The unknown
            // 4242 gives -2.
            Assert.Equal(0, k.GetProjProp(ref desc, ref dt, 1001));
            Assert.Equal(new[] { "ZOF:jkowalski" }, dt.Rows.Cast<DataRow>().Select(r => r["Name"] + ":" + r["Manager"]).ToArray());
            Assert.Equal(0, k.GetProjProp(ref desc, ref dt, 200));
            Assert.Equal(new[] { "anowak" }, Col(dt, "Manager"));
            Assert.Equal(-2, k.GetProjProp(ref desc, ref dt, 4242));
        }

        [Fact]
        public void G11_ClassInfo()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            Assert.True(k.GetClassInfo(ref desc, ref dt, 11), desc);
            Assert.Equal(new[] { "Mapa poziomu" }, Col(dt, "title"));
            // A trailing 1 gives the English title of class 10.
            Assert.True(k.GetClassInfo(ref desc, ref dt, 10, 1));
            Assert.Equal(new[] { "Seam map" }, Col(dt, "title"));
            // a case class asked for by name is one the user may create cases in, in the session language
            Assert.Equal(1, k.GetClassTree(ref desc, ref dt, 1, 1, "pisma"));
            Assert.Equal(new[] { "Pisma przychodzące" }, Col(dt, "title"));
            // skargi matches no such class and gives 0.
            Assert.Equal(0, k.GetClassTree(ref desc, ref dt, 1, 1, "skargi"));
            // a failed call keeps its error code
            int wynik = 0;
            // The stored procedure the call needs is absent from the test database, so desc holds
            // the server's own message.
            k.AddDocClassAttrib(ref desc, ref wynik, 11, "Uwagi", 0, "", 0, 0, "", 0, 0, 0);
            Assert.Equal(-100, wynik);
            Assert.StartsWith("Could not find stored procedure", desc);
        }

        [Fact]
        public void G12_PrivilegesInheritedFromTheNearestEntry()
        {
            var k = Kernel("anowak", "Tajne456");
            string desc = "";
            // anowak has 8 on 1002 but not on its parent 210, and 2 on 210 but not on 1001. So
            // each object takes the entry nearest to it on its path.
            Assert.Equal(1, k.VerifyUserPrivs(ref desc, 1002, 8));
            Assert.Equal(0, k.VerifyUserPrivs(ref desc, 210, 8));
            Assert.Equal(1, k.VerifyUserPrivs(ref desc, 210, 2));
            Assert.Equal(0, k.VerifyUserPrivs(ref desc, 1001, 2));
        }

        [Fact]
        public void G13_DictionaryEntriesOfTheDialog()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null;
            k.Enumdictentries(ref desc, ref dt, 301, "0", 0, 0, 0);
            // The entries of attribute 301 come back in value order, together with their dic_ID.
            Assert.Equal(new[] { "sytuacyjna", "wysokościowa" }, Col(dt, "value"));
            Assert.Equal(new[] { "9", "10" }, Col(dt, "dic_ID"));
        }

        [Fact]
        public void PendingTransactionTurnsCallsThatDoNotJoinItIntoTheirErrorCodes()
        {
            var k = Kernel();
            string desc = ""; DataTable dt = null; int wynik = 0;
            k.StartTrans();
            try
            {
                Assert.Equal(-1, k.UndoCheckOut(ref desc, 1001));
                Assert.NotEqual("", desc);
                // desc is reset after each check, so the next NotEqual sees only that call's text.
                desc = "";
                k.EnumDictEntries(ref desc, ref dt, ref wynik, 213);
                Assert.Equal(-100, wynik);
                Assert.NotEqual("", desc);
                desc = "";
                Assert.Equal(-1, k.GetChildIDFromName(ref desc, 100, "Mapy pokładowe"));
            }
            finally { k.RollbackTrans(); }
            desc = "";
            Assert.Equal(110, k.GetChildIDFromName(ref desc, 100, "Mapy pokładowe"));
        }
    }
}
