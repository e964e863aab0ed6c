/*
 * Tests the database-backed facade and the dictionary library against a shared server fixture.
 * Each class joins the "database" xUnit collection, so its tests run one at a time on the same
 * DatabaseFixture, which supplies the server address, a ready login and a typed login dialog.
 * Login tests check what a successful Connect leaves in the facade, the static kernel and Global,
 * and what desc holds after a refused login. Lookup tests read documents and dictionary entries by
 * ID, name and path. Dictionary tests rewrite or move settings.xml beside the binaries, restore it
 * in finally blocks, and read the temp error log to see what was recorded.
 */
extern alias adms;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NorriLix;
using Xunit;
using Dictionaries = adms::AdmsDictionaries.Dictionaries;

namespace Tests
{
    /// <summary>
    /// Sharing the collection keeps these tests from running in parallel with the other database
    /// classes, since they all read and replace the static kernel.
    /// </summary>
    [Collection("database")]
    public class LoginTests
    {
        readonly DatabaseFixture db;
        public LoginTests(DatabaseFixture db) { this.db = db; }

        [Fact]
        public void ConnectLoadsTheSession()
        {
            // db.Login returns a facade that is already connected; the asserts below check the
            // values one Connect spreads over the facade, the static kernel and Global.
            var facade = db.Login();
            Assert.Equal(ConnectionState.Open, facade.connectionState);
            Assert.Equal("jkowalski", facade.LoginName);
            Assert.Equal("jkowalski", facade.UserName);
            Assert.Equal("ADMS", facade.DataBaseName);
            Assert.Equal("KWK Przykładowa S.A.", facade.Podmiot);
            Assert.Equal(5, ArchiDMSNET_Class.kernel.usrID);
            Assert.Equal("jkowalski", ArchiDMSNET_Class.kernel.Usr_Col("U5"));
            Assert.Equal("anowak", ArchiDMSNET_Class.kernel.Usr_Col("U6"));
            Assert.Equal("ARCHIWUM01", ArchiDMSNET_Class.kernel.sSrv);
            // LangTypes is compared as an ordered sequence of ShortName:Name pairs, so the order
            // of languages matters as well as their content.
            Assert.Equal(new[] { "PL:polski", "EN:English" }, Global.LangTypes.Values.Select(l => l.ShortName + ":" + l.Name).ToArray());
            Assert.Equal(300, Global.DocCount);
            Assert.Equal("00", Global.DocDefaultRev);
            Assert.Equal(".pdf", Global.CMStruktExt);
            Assert.Equal(31, Global.UserPrivs);
            Assert.Equal("C", Global.licenceType);
            Assert.Equal(64, Global.DocMaxLen);
            Assert.True(Global.icons.Images.ContainsKey("101"));
            Assert.True(Global.icons.Images.ContainsKey("grupa"));
            // another facade of the same program shares the open connection
            var second = new ArchiDMSNET_Class();
            // The state is read from the first facade again to show that building the second one
            // did not close it; the second facade reads the user name without connecting itself.
            Assert.Equal(ConnectionState.Open, facade.connectionState);
            Assert.Equal("jkowalski", second.UserName);
            // A separate plain connection under the log account counts login log rows for user ID
            // 5, which must include the login made above.
            using (var c = new SqlConnection("server=" + db.Address + ";database=ADMS;uid=adms_log;pwd=<password>"))
            {
                c.Open();
                Assert.True(Convert.ToInt32(new SqlCommand("select count(*) from CXDBLoginLog where User_ID = 5 and LoggedAt >= date('now', 'localtime')", c).ExecuteScalar()) >= 1);
            }
            // DisConnect comes last because the log check above needs the login to be recorded
            // first; afterwards the state must be exactly Closed.
            facade.DisConnect();
            Assert.Equal(ConnectionState.Closed, facade.connectionState);
        }

        /// <summary>
        /// The first two rows expect the server's own refusal text; the last two expect the
        /// facade's own Polish texts.
        /// </summary>
        [Theory]
        [InlineData("jkowalski", "zle", "Login failed for user 'jkowalski'.")]
        [InlineData("nieznany", "Haslo123!", "Login failed for user 'nieznany'.")]
        [InlineData("gosc", "Gosc789", "Nieudana próba logowania (nie odaleziono u¿ytkownika)")]
        [InlineData("mzielinski", "Zielony321", "Niepoprawnie skonfigurowany serwer bazy danych.\r\nSkontaktuj siê z administratorem.")]
        public void WrongLoginEndsInFalseWithTheText(string user, string password, string expected)
        {
            var facade = new ArchiDMSNET_Class();
            string desc = "";
            // Connect signals failure through its bool result and writes the reason into desc by
            // ref; desc starts empty, so any text found there came from this call.
            Assert.False(facade.Connect(ref desc, db.Address, "ADMS", user, password, false));
            // Mono's SqlException.Message repeats the server's text on a second line
            Assert.StartsWith(expected, desc);
            // Only "not Open" is required, since a login refused before any connection opened need
            // not report Closed.
            Assert.NotEqual(ConnectionState.Open, facade.connectionState);
        }

        [Fact]
        public void ConnectLogOpensTheLogAccount()
        {
            var facade = new ArchiDMSNET_Class();
            string desc = "";
            // desc is passed as the assert message, so a failed log-account connection shows the
            // server's reason.
            Assert.True(facade.Connect_log(ref desc, db.Address, "ADMS"), desc);
            // Connect_log fills the separate static kernel_log rather than kernel, so the state is
            // read there.
            Assert.Equal(ConnectionState.Open, ArchiDMSNET_Class.kernel_log.connectionState);
            // desc is reused for the unknown database INNA; Contains passes whether the new error
            // replaces the old text or is added to it.
            Assert.False(facade.Connect_log(ref desc, db.Address, "INNA"));
            Assert.Contains("Cannot open database \"INNA\"", desc);
        }

        [Fact]
        public void LoginDialogTypedIntoConnects()
        {
            Run.NoSharedKernel();
            var facade = new ArchiDMSNET_Class();
            // a login the server refuses after opening the connection: the message, and no connection left open
            var state = ConnectionState.Open;
            // TypeLogin fills in the login form on another thread, which is joined below; the
            // callback runs while the form is still shown after the refused login, reads the
            // kernel state and presses btnAnuluj to end the dialog.
            var typist = db.TypeLogin("mzielinski", "Zielony321", form =>
            {
                state = ArchiDMSNET_Class.kernel.connectionState;
                ((Button)Run.Field(form, "btnAnuluj")).PerformClick();
            });
            // ClosingMessages runs facade.Login and returns the messages shown during it; exactly
            // one is expected.
            var shown = Run.ClosingMessages(facade.Login);
            // Join before reading state, since it is written on the typist's thread.
            typist.Join();
            Assert.StartsWith("Niepoprawnie skonfigurowany serwer bazy danych.", Assert.Single(shown));
            Assert.Equal(ConnectionState.Closed, state);
            Assert.NotEqual(ConnectionState.Open, facade.connectionState);
            // The same facade then logs in with a valid account, which shows that a refused
            // attempt does not block a later successful Login on it.
            typist = db.TypeLogin("anowak", "Tajne456");
            facade.Login();
            typist.Join();
            Assert.Equal(ConnectionState.Open, facade.connectionState);
            Assert.Equal("anowak", facade.UserName);
        }
    }

    [Collection("database")]
    public class DocumentLookupTests
    {
        readonly DatabaseFixture db;
        public DocumentLookupTests(DatabaseFixture db) { this.db = db; }

        [Fact]
        public void LooksUpTwoDocumentsByIdNameAndPath()
        {
            var facade = db.Login();
            string desc = "";
            DataTable dt = null;
            // GetDocInfo, GetDocAttribs and the Find calls all refill the same dt by ref, so each
            // assertion reads only the rows of the latest call.
            facade.GetDocInfo(ref desc, ref dt, 1001);
            Assert.Equal("MP-ZOF-401-001", dt.Rows[0]["name"]);
            facade.GetDocAttribs(ref desc, ref dt, 1001);
            // Attributes come as Name and DispValue pairs in row order; document 1002 has one more
            // attribute than 1001.
            Assert.Equal(new[] { "Pokład/Poziom=401", "SKALA=1:2000" }, dt.Rows.Cast<DataRow>().Select(r => r["Name"] + "=" + r["DispValue"]).ToArray());
            facade.GetDocAttribs(ref desc, ref dt, 1002);
            Assert.Equal(new[] { "Pokład/Poziom BOR=poz. 900", "SKALA=1:1000", "Rodzaj mapy=sytuacyjna" }, dt.Rows.Cast<DataRow>().Select(r => r["Name"] + "=" + r["DispValue"]).ToArray());
            // FindDocByName returns the match count; "mp-%" matches both map documents even though
            // it is written in lower case.
            Assert.Equal(2, facade.FindDocByName(ref desc, ref dt, "mp-%"));
            Assert.Equal(1, facade.FindDocByName(ref desc, ref dt, "MP-BOR-900-001"));
            Assert.Equal(1002, dt.Rows[0]["Object_ID"]);
            // FindDocByPath needs the full folder path: the same name directly under \ZOF finds
            // nothing.
            Assert.Equal(1, facade.FindDocByPath(ref desc, ref dt, @"\ZOF\Mapy pokładowe\MP-ZOF-401-001"));
            Assert.Equal(1001, dt.Rows[0]["Object_ID"]);
            Assert.Equal(0, facade.FindDocByPath(ref desc, ref dt, @"\ZOF\MP-ZOF-401-001"));
            int wynik = 0;
            // EnumDictEntries reports the entry count through wynik as well as filling dt;
            // dictionary 213 holds five values.
            facade.EnumDictEntries(ref desc, ref dt, ref wynik, 213);
            Assert.Equal(5, wynik);
            Assert.Equal(new[] { "401", "403", "405", "poz. 600", "poz. 750" }, dt.Rows.Cast<DataRow>().Select(r => (string)r["Value"]).ToArray());
            facade.EnumDictEntries(ref desc, ref dt, ref wynik, 208);
            // Entries of dictionary 208 carry a GrupTile group, poklad or poziom, in the listed
            // order.
            Assert.Equal(new[] { "poklad:510", "poklad:512", "poziom:poz. 900" }, dt.Rows.Cast<DataRow>().Select(r => r["GrupTile"] + ":" + r["Value"]).ToArray());
            // desc is still empty after every call above, so none of them reported an error.
            Assert.Equal("", desc);
            Assert.Equal(0, dt.Rows.Cast<DataRow>().Count(r => r["GrupTile"] is DBNull));
            // An unknown ID gives an empty table rather than an error.
            facade.GetDocInfo(ref desc, ref dt, 999);
            Assert.Equal(0, dt.Rows.Count);
        }

        [Fact]
        public void UnknownProcedureIsReportedInDesc()
        {
            db.Login();
            string desc = "";
            DataTable dt = null;
            // The stored procedure is missing from the database; GetObjInfo returns false and puts
            // the server's message in desc instead of throwing.
            Assert.False(ArchiDMSNET_Class.kernel.GetObjInfo(ref desc, ref dt, 1001));
            Assert.StartsWith("Could not find stored procedure 'spcxdb_getObjinfo'.", desc);
        }
    }

    [Collection("database")]
    public class AdmsDictionariesTests
    {
        readonly DatabaseFixture db;
        public AdmsDictionariesTests(DatabaseFixture db) { this.db = db; }

        [Fact]
        public void ReadsAndUpdatesDictionariesConfiguredBySettingsXml()
        {
            string desc = "";
            // The constructor reads settings.xml beside the DLL and connects; desc stays empty
            // when both steps succeed.
            var dic = new Dictionaries(ref desc);
            Assert.Equal("", desc);
            // Project and dictionary names are matched without regard to case: "zof"/"POKLAD" and
            // "BOR"/"poklad" both resolve.
            Assert.Equal(new[] { "401", "403", "405" }, dic.GetAdmsDictionary("zof", "POKLAD").Cast<string>().ToArray());
            Assert.Equal(new[] { "510", "512" }, dic.GetAdmsDictionary("BOR", "poklad").Cast<string>().ToArray());
            // a dictionary without its node in settings.xml is logged and gives nil
            Assert.Null(dic.GetAdmsDictionary("BOR", "poziom"));
            // The error log sits in the temp folder and the newest message is its last line.
            var lines = File.ReadAllLines(Path.Combine(Path.GetTempPath(), "AdmsDictionariesError_log.txt"));
            Assert.EndsWith("Brak słownika BOR_poziom w pliku settings.xml.", lines[lines.Length - 1]);
            Assert.Equal(new[] { "Ściana 401/1", "Ściana 401/2" }, dic.MjzGetAdmsDictionary("sciany", "ZOF", "401", "N").Cast<string>().ToArray());
            // The update returns its errors as a list, so an empty list means success. After "t"
            // is set on the second entry, the "N" lookup no longer lists it, and the "T" lookup
            // over all of ZOF does.
            Assert.Empty(dic.MjzUpdateDictEntriess("Ściana 401/2", "t"));
            Assert.Equal(new[] { "Ściana 401/1" }, dic.MjzGetAdmsDictionary("sciany", "ZOF", "401", "N").Cast<string>().ToArray());
            Assert.Equal(new[] { "Chodnik B-12", "Ściana 401/2" }, dic.MjzGetAdmsDictionary("", "ZOF", "", "T").Cast<string>().ToArray());
        }

        [Fact]
        public void WithoutSettingsXmlTheErrorIsLoggedAndCallsReturnNil()
        {
            // settings.xml is moved aside in Run.Bin and moved back in finally, so it is back in
            // place for the other tests even if an assert fails.
            var settings = Path.Combine(Run.Bin, "settings.xml");
            var log = Path.Combine(Path.GetTempPath(), "AdmsDictionariesError_log.txt");
            File.Move(settings, settings + ".bak");
            try
            {
                string desc = "";
                var dic = new Dictionaries(ref desc);
                Assert.Equal("Wymagany plik konfiguracyjny 'settings.xml' obok pliku DLL.", desc);
                Assert.Null(dic.GetAdmsDictionary("ZOF", "poklad"));
                Assert.Null(dic.MjzGetAdmsDictionary("sciany", "ZOF", "", ""));
                // Without a connection the update returns the error text as its only entry, while
                // the two lookups return nil.
                Assert.Equal(new[] { "Brak połączenia z bazą danych." }, dic.MjzUpdateDictEntriess("Ściana 401/1", "T").Cast<string>().ToArray());
                var lines = File.ReadAllLines(log);
                // The missing-file message is four lines from the end: the constructor logs it,
                // then each of the three later calls adds one line, and the update's line comes
                // last.
                Assert.EndsWith("Wymagany plik konfiguracyjny 'settings.xml' obok pliku DLL.", lines[lines.Length - 4]);
                Assert.EndsWith("Brak połączenia z bazą danych.", lines[lines.Length - 1]);
            }
            finally { File.Move(settings + ".bak", settings); }
        }

        /// <summary>
        /// Each row swaps the dictionary account's login and password in settings.xml by text
        /// replacement; the good text is restored in finally.
        /// </summary>
        [Theory]
        [InlineData("adms_slowniki", "zle", "Login failed for user 'adms_slowniki'.")]
        [InlineData("gosc", "Gosc789", "Nieudana próba logowania (nie odnaleziono użytkownika)")]
        [InlineData("mzielinski", "Zielony321", "Niepoprawnie skonfigurowany serwer bazy danych.")]
        public void RefusedLoginInSettingsIsLoggedAndCallsReturnNil(string login, string password, string expected)
        {
            var settings = Path.Combine(Run.Bin, "settings.xml");
            var good = File.ReadAllText(settings);
            File.WriteAllText(settings, good.Replace("adms_slowniki", login).Replace("Slowniki2024", password));
            try
            {
                string desc = "";
                var dic = new Dictionaries(ref desc);
                // StartsWith is used because desc may carry further server text after the expected
                // message.
                Assert.StartsWith(expected, desc);
                // a login refused after the connection opened leaves no connection behind
                Assert.Null(dic.GetAdmsDictionary("ZOF", "poklad"));
            }
            finally { File.WriteAllText(settings, good); }
        }

        [Fact]
        public void SettingsValuesWithSeparatorsAndEscapesLogIn()
        {
            var settings = Path.Combine(Run.Bin, "settings.xml");
            var good = File.ReadAllText(settings);
            // The password holds a semicolon, an equals sign and an XML-escaped ampersand, so the
            // login succeeds only if the value is unescaped from XML and kept whole in the
            // connection string.
            File.WriteAllText(settings, good.Replace("adms_slowniki", "adms_mapy").Replace("Slowniki2024", "Mapy;Szyb=1&amp;2"));
            try
            {
                string desc = "";
                var dic = new Dictionaries(ref desc);
                Assert.Equal("", desc);
                Assert.Equal(new[] { "401", "403", "405" }, dic.GetAdmsDictionary("ZOF", "poklad").Cast<string>().ToArray());
            }
            finally { File.WriteAllText(settings, good); }
        }
    }
}
