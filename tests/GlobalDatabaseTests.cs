/*
 * Tests the Global helpers, UserSettings, the attribute dialogs and icon lookup while logged in to
 * the database that DatabaseFixture serves. xUnit builds a new instance for every test, so each
 * test first logs in as the default user, resets the language to 0 and loads the messages. Results
 * are read back through direct SQL in Scalar, through the registry, and through reflection on
 * private fields and methods. Grid, AttribRows and PerLanguage build in-memory tables that the
 * dialogs edit in place, so the assertions read the tables rather than the forms.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using NorriLix;
using Xunit;

namespace Tests
{
    /// <summary>Global, UserSettings, the attribute dialogs and the file-type icons, logged in to the database stand-in.</summary>
    [Collection("database")]
    public class GlobalDatabaseTests
    {
        /// <summary>
        /// Shared by every test class in the "database" collection, so the server and the rewritten
        /// settings.xml stay the same for all of them.
        /// </summary>
        readonly DatabaseFixture db;
        public GlobalDatabaseTests(DatabaseFixture db)
        {
            this.db = db;
            // Logs in as jkowalski, the fixture's default user. Tests that log in as anowak are
            // therefore undone by the next test's constructor.
            db.Login();
            // Reset here because one test switches to language 1.
            ArchiDMSNET_Class.language_id = 0;
            // the messages of the texts below; the first load of an identifier stays
            Global.LoadMessages(new frmSetAttribs());
        }

        /// <summary>
        /// Uses a connection of its own, outside any transaction the code under test may hold, and
        /// returns the first column of the first row. The connection is closed after each query.
        /// </summary>
        object Scalar(string sql)
        {
            using (var c = new SqlConnection("server=" + db.Address + ";database=ADMS;uid=adms_log;pwd=<password>"))
            {
                c.Open();
                return new SqlCommand(sql, c).ExecuteScalar();
            }
        }

        [Fact]
        public void GenerateNameFromGeneratorCommitsEachName()
        {
            string first = Global.GenerateNamefromGenerator(1, Object_Type.dokument, "", "");
            // The modulo of 100 with format "00" gives the last two digits of the current year.
            Assert.StartsWith("ZOF/MP/" + (DateTime.Now.Year % 100).ToString("00") + "/", first);
            // The last four characters are the counter. For example, a first name ending in /0041
            // means the next call must end in /0042.
            int n = int.Parse(first.Substring(first.Length - 4));
            Assert.EndsWith("/" + (n + 1).ToString("0000"), Global.GenerateNamefromGenerator(1, Object_Type.dokument, "", ""));
            // built from the object sequence names of the project's folders
            Assert.Equal("DOK-Z-MP/001.dwg", Global.GenerateNamefromGenerator(2, Object_Type.dokument, "", @"ZOF\Mapy pokładowe", 100));
            // a case takes its path from the class tree, with the sequence's replacements
            Assert.Equal("SPR-PP-01", Global.GenerateNamefromGenerator(3, Object_Type.sprawa, @"Sprawy\Pisma przychodzące", ""));
            // The stored counter must equal the second name's number, 42 in the example, which
            // shows that each call was committed.
            Assert.Equal(n + 1, Convert.ToInt32(Scalar("select LastValue from CXDBNameCounters where Format like 'ZOF/MP/%'")));
        }

        [Fact]
        public void GeneratorErrorRollsBackAndLongNameIsCutKeepingItsExtension()
        {
            string name = null;
            // Collects the texts of the message boxes shown during the call.
            var shown = Run.ClosingMessages(() => name = Global.GenerateNamefromGenerator(6, Object_Type.projekt, "", ""));
            // On a generator error the method returns an empty string rather than throwing.
            Assert.Equal("", name);
            Assert.Equal(new[] { "Wystąpił problem przy generowaniu nazwy." }, shown);
            // the counter the generator started is gone with the transaction
            Assert.Equal(0, Convert.ToInt32(Scalar("select count(*) from CXDBNameCounters where Format = 'X%1d'")));

            shown = Run.ClosingMessages(() => name = Global.GenerateNamefromGenerator(5, Object_Type.dokument, "", @"ZOF\Mapy pokładowe", 100));
            Assert.Equal(new[] { "Nazwa pliku jest za długa.\nPrzycięto nazwę dokumentu." }, shown);
            // The name is cut to 64 characters and still ends with its .dwg extension.
            Assert.Equal(64, name.Length);
            Assert.StartsWith("BARDZO-DLUGA-NAZWA-DOKUMENTACJI-MIERNICZEJ_ZOF_Mapy", name);
            Assert.EndsWith(".dwg", name);
        }

        [Fact]
        public void FormTextsAreStoredAndReadBackInTheCurrentLanguage()
        {
            string desc = ""; DataTable dt = null;
            // captions with a mnemonic ampersand are stored as text
            var login = new ZenriRel.frmLogin(ArchiDMSNET_Class.kernel);
            Run.Field(login, "btnOk").Text = "&OK";
            Run.Field(login, "lblBaza").Text = "&Baza danych:";
            // Stores an entry for every control of the form, including the two ampersand captions
            // set just above.
            Global.GenerateXML(login);
            var xml = new XmlDocument();
            // The entry has one wiersz per identyfikator and one tekst_N element per language.
            xml.LoadXml(ArchiDMSNET_Class.kernel.GetLocalization_XML(ref desc, ref dt, "frmLogin"));
            // A freshly generated entry already holds the caption in tekst_1, and the form's title
            // in tekst_0.
            Assert.Equal("Serwer:", xml.SelectSingleNode("//wiersz[identyfikator='lblSerwer']/tekst_1").InnerXml);
            Assert.Equal("Logowanie", xml.SelectSingleNode("//wiersz[identyfikator='frmLogin']/tekst_0").InnerXml);
            xml.SelectSingleNode("//wiersz[identyfikator='lblSerwer']/tekst_1").InnerXml = "Server:";
            xml.SelectSingleNode("//wiersz[identyfikator='frmLogin']/tekst_1").InnerXml = "Sign in";
            // Left empty on purpose, to test the fallback read below.
            xml.SelectSingleNode("//wiersz[identyfikator='btnAnuluj']/tekst_1").InnerXml = "";
            Assert.True(ArchiDMSNET_Class.kernel.SetLocalization_XML(ref desc, "frmLogin", xml.OuterXml), desc);
            // A message entry that was never stored reads back as an empty string.
            Assert.Equal("", ArchiDMSNET_Class.kernel.GetLocalization_XML(ref desc, ref dt, "frmLogin_msg"));

            // Language 1 selects the tekst_1 texts. The finally block restores 0 so that later
            // tests read tekst_0.
            ArchiDMSNET_Class.language_id = 1;
            try
            {
                var form = new ZenriRel.frmLogin(ArchiDMSNET_Class.kernel);
                Global.ReadControlsTextsFromXml(form);
                Assert.Equal("Sign in", form.Text);
                Assert.Equal("Server:", Run.Field(form, "lblSerwer").Text);
                // an empty text of the language falls back to tekst_0
                Assert.Equal("Anuluj", Run.Field(form, "btnAnuluj").Text);
                // The mnemonic captions come back with their ampersands unchanged.
                Assert.Equal("&OK", Run.Field(form, "btnOk").Text);
                Assert.Equal("&Baza danych:", Run.Field(form, "lblBaza").Text);
            }
            finally { ArchiDMSNET_Class.language_id = 0; }

            // a form with nothing stored gets its entry generated and keeps its captions
            var text = new frmSetAttribsText();
            Global.ReadControlsTextsFromXml(text);
            // desc is still empty, so the lookup reported no error.
            Assert.Equal("", desc);
            Assert.Contains("<identyfikator>frmSetAttribsText</identyfikator>", ArchiDMSNET_Class.kernel.GetLocalization_XML(ref desc, ref dt, "frmSetAttribsText"));
        }

        [Fact]
        public void MessagesByIdentifier()
        {
            Assert.Equal("Błąd", Global.GetMessage("blad"));
            // The identifier is looked up exactly as written, ampersand included. The stored text
            // is returned with its angle brackets as they are.
            Assert.Equal("<a> i b", Global.GetMessage("a & b"));
            // An identifier with no stored text comes back as the identifier itself.
            Assert.Equal("nieznanyKomunikat", Global.GetMessage("nieznanyKomunikat"));
            // a form without messages shows that its key is missing
            Assert.Equal(new[] { "Brak klucza: frmSetAttribsText_msg" }, Run.ClosingMessages(() => Global.LoadMessages(new frmSetAttribsText())));
        }

        [Fact]
        public void DefRevAndWorkDirLiveInTheRegistry()
        {
            const string key = @"software\EvsaVia\DMS";
            // The getters cache their values in these private static fields. Setting a field to
            // null makes the next read go to the registry again.
            var cache = typeof(Global).GetField("defrev", BindingFlags.NonPublic | BindingFlags.Static);
            var workCache = typeof(Global).GetField("workdir", BindingFlags.NonPublic | BindingFlags.Static);
            var dir = Path.Combine(Path.GetTempPath(), "adms-" + Guid.NewGuid().ToString("N"));
            try
            {
                // With the key gone and the cache cleared, the facade's defRev falls back to "A".
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
                cache.SetValue(null, null);
                Assert.Equal("A", new ArchiDMSNET_Class().defRev);
                Global.DefRev = "B";
                // The setter writes straight through to the registry, and the cleared cache below
                // proves the getter reads it back from there.
                Assert.Equal("B", Registry.CurrentUser.OpenSubKey(key).GetValue("DefRev"));
                cache.SetValue(null, null);
                Assert.Equal("B", Global.DefRev);

                Global.WorkDir = dir;
                workCache.SetValue(null, null);
                Assert.Equal(dir, Global.WorkDir);
                // Reading WorkDir back returns the new folder, and that folder exists on disk.
                Assert.True(Directory.Exists(dir));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
                cache.SetValue(null, null);
                workCache.SetValue(null, null);
                // The folder, the key and both caches are all removed, so no value leaks into
                // other tests.
                if (Directory.Exists(dir)) Directory.Delete(dir);
            }
        }

        [Fact]
        public void UserFunctionFlagsFollowTheDatabase()
        {
            // The flags of the default login. ChangeDocumentName is the one function this user
            // lacks.
            var f = Global.userFunctions;
            Assert.True(f.PaperAutoName);
            Assert.True(f.DocumentCreate);
            Assert.False(f.ChangeDocumentName);
            Assert.True(f.ReadOnlyApproved);
            db.Login("anowak", "Tajne456");
            // Reading userFunctions again after the second login gives that user's flags.
            Assert.False(Global.userFunctions.DocumentCreate);
            // a function the user does not have reads false
            Assert.False(Global.userFunctions.ReadOnlyApproved);
        }

        [Fact]
        public void UserSettingsApplyGlobalValuesThenTheUsersUnlessLocked()
        {
            var s = new UserSettings();
            // Load applies the global values first and then the user's own values, except where a
            // global value is locked.
            s.Load();
            Assert.True(s.PreviewON);
            Assert.True(s.checkDelFile);
            Assert.False(s.checkDelFile_lock);
            Assert.True(s.NotSaveReadOnly);
            Assert.True(s.ValmetraNameInSave);
            Assert.True(s.GetValue("PreviewON"));
            s.SetValue("PreviewON", false);
            Assert.False(s.GetValue("PreviewON"));
            // SetValue ignores an unknown name, and GetValue returns false for it.
            s.SetValue("Nieznane", true);
            Assert.False(s.GetValue("Nieznane"));
            db.Login("anowak", "Tajne456");
            s = new UserSettings();
            s.Load();
            Assert.False(s.checkDelFile);
            // Under anowak, PreviewON is locked to its global value.
            Assert.True(s.PreviewON_lock);
            // the user's own values saved, then loaded back; a locked one stays global
            s.SetValue("checkDelFile", true);
            s.SetValue("PreviewON", false);
            var xml = new StringWriter();
            new System.Xml.Serialization.XmlSerializer(typeof(UserSettings)).Serialize(xml, s);
            string desc = "";
            // Saves this user's values as XML under the user's id, which the next Load reads.
            Assert.True(ArchiDMSNET_Class.kernel.SetGlobalSetting_XML(ref desc, ArchiDMSNET_Class.kernel.usrID, "UserSettings", xml.ToString()), desc);
            s = new UserSettings();
            s.Load();
            // The user's checkDelFile is applied. PreviewON stays true despite the saved false
            // because it is locked.
            Assert.True(s.checkDelFile);
            Assert.True(s.PreviewON);
        }

        static DataGridView Grid(DataTable table)
        {
            // the search form's grid, with its operator column
            var grid = new DataGridView { BindingContext = new BindingContext(), DataSource = table };
            grid.Columns.Add(new DataGridViewComboBoxColumn { Name = "Attrib_operator" });
            return grid;
        }

        /// <summary>
        /// Row 0 is SKALA (id 300), then one row with id 213 for each value, then one row with id
        /// 301. For example, AttribRows("401", "403") gives the ids 300, 213, 213 and 301.
        /// AcceptChanges leaves every row unchanged before a dialog edits the table.
        /// </summary>
        static DataTable AttribRows(params string[] values)
        {
            var t = new DataTable();
            t.Columns.Add("attrib_id", typeof(int));
            t.Columns.Add("DispValue", typeof(string));
            t.Columns.Add("operator", typeof(string));
            t.Columns.Add("Type", typeof(int));
            t.Columns.Add("IsCloned", typeof(bool));
            t.Columns.Add("name", typeof(string));
            t.Rows.Add(300, "1:2000", "=", 0, false, "SKALA");
            foreach (var v in values) t.Rows.Add(213, v, "=", 2, false, "Pokład/Poziom");
            t.Rows.Add(301, "sytuacyjna", "=", 2, false, "Rodzaj mapy");
            t.AcceptChanges();
            return t;
        }

        [Fact]
        public void SetAttribsGroupsTheEntriesAndWritesTheChosenValueIntoTheCell()
        {
            var table = AttribRows("403");
            var grid = Grid(table);
            var form = new frmSetAttribs(0);
            form.Show();
            // Mode 0 chooses a single value. The cell passed is row 1's DispValue, which currently
            // holds "403".
            form.Initialize(213, 0, new Hashtable { { "403", "2" } }, grid, (DataGridViewTextBoxCell)grid["DispValue", 1], 0);
            var tree = (TreeView)Run.Field(form, "trvAttribs");
            // Entries are grouped under nodes named poklad and poziom.
            Assert.Equal(new[] { "poklad:401,403,405", "poziom:poz. 600,poz. 750" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text + ":" + string.Join(",", n.Nodes.Cast<TreeNode>().Select(c => c.Text))).ToArray());
            // The cell's current value is preselected.
            Assert.Equal("403", form.GetSelectedValue);
            tree.SelectedNode = tree.Nodes[1].Nodes[1];
            ((Button)Run.Field(form, "btnOk")).PerformClick();
            // OK writes the selected node's text into the cell that was passed in.
            Assert.Equal("poz. 750", grid["DispValue", 1].Value);
            // entries without a group are roots
            form.Initialize(301, 0, new Hashtable(), grid, (DataGridViewTextBoxCell)grid["DispValue", 2], 0);
            Assert.Equal(new[] { "sytuacyjna", "wysokościowa" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            // closing by the user only hides the form, for its next use; the application's exit closes it
            form.Close();
            Assert.False(form.IsDisposed);
            var atExit = new FormClosingEventArgs(CloseReason.ApplicationExitCall, false);
            // The private FormClosing handler is called directly with an ApplicationExitCall
            // reason, and it must leave Cancel false.
            typeof(frmSetAttribs).GetMethod("frmSetAttribs_FormClosing", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, atExit });
            Assert.False(atExit.Cancel);
        }

        [Fact]
        public void SetAttribsMultiSelectReplacesTheAttributesRows()
        {
            var table = AttribRows("401", "403");
            var grid = Grid(table);
            var form = new frmSetAttribs(0);
            form.Show();
            // Mode 1 shows checkboxes, and the two current values 401 and 403 start checked.
            form.Initialize(213, 1, new Hashtable { { "401", "1" }, { "403", "2" } }, grid, (DataGridViewTextBoxCell)grid["DispValue", 1], 0);
            var tree = (TreeView)Run.Field(form, "trvAttribs");
            Assert.True(tree.CheckBoxes);
            // Nodes[0].Nodes[1] is 403 in the poklad group.
            Assert.True(tree.Nodes[0].Nodes[1].Checked);
            tree.Nodes[0].Nodes[1].Checked = false;
            tree.Nodes[1].Nodes[0].Checked = true;
            ((Button)Run.Field(form, "btnOk")).PerformClick();
            // The 213 rows are replaced where they stood. The other attributes' rows keep their
            // places, so the order is 300, then the two 213 values, then 301.
            Assert.Equal(new[] { "300:1:2000", "213:401", "213:poz. 600", "301:sytuacyjna" }, table.Rows.Cast<DataRow>().Select(r => r["attrib_id"] + ":" + r["DispValue"]).ToArray());
            // checking a group checks its entries
            form.Initialize(213, 1, new Hashtable(), grid, (DataGridViewTextBoxCell)grid["DispValue", 1], 0);
            tree.Nodes[0].Checked = true;
            Assert.True(tree.Nodes[0].Nodes.Cast<TreeNode>().All(n => n.Checked));
            // the same text checked in two groups is one value
            table.Rows.Add(302, "W-2", "=", 2, false, "Wyrobisko");
            form.Show();
            form.Initialize(302, 1, new Hashtable { { "W-2", "13" } }, grid, (DataGridViewTextBoxCell)grid["DispValue", 4], 0);
            // Checks every entry named W-1, in whichever groups it appears.
            foreach (TreeNode entry in tree.Nodes.Cast<TreeNode>().SelectMany(g => g.Nodes.Cast<TreeNode>()))
                entry.Checked = entry.Text == "W-1";
            ((Button)Run.Field(form, "btnOk")).PerformClick();
            // Entries checked in two groups give a single row, because duplicate texts are merged.
            Assert.Equal(new[] { "W-1" }, table.Rows.Cast<DataRow>().Where(r => (int)r["attrib_id"] == 302).Select(r => r["DispValue"]).ToArray());
        }

        static DataSet PerLanguage()
        {
            // One table per language, named "0" and "1", each with a single row for the same
            // value.
            var ds = new DataSet();
            foreach (var lang in new[] { "0", "1" })
            {
                var t = ds.Tables.Add(lang);
                t.Columns.Add("language_id", typeof(int));
                t.Columns.Add("DispValue", typeof(string));
                t.Rows.Add(int.Parse(lang), lang == "0" ? "Mapa pokładowa" : "Seam map");
            }
            ds.AcceptChanges();
            return ds;
        }

        [Fact]
        public void SetAttribsTextEditsTheValuePerLanguage()
        {
            var ds = PerLanguage();
            var form = new frmSetAttribsText();
            // Edits row 0 of each language's table.
            form.Initialize(ds, 0);
            form.Show();
            var panel = (TableLayoutPanel)Run.Field(form, "tableLayoutPanel1");
            Assert.Equal(new[] { "polski", "English" }, panel.Controls.OfType<Label>().Select(l => l.Text).ToArray());
            panel.Controls["textbox_1"].Text = "Seam map 401";
            ((Button)Run.Field(form, "btnOk")).PerformClick();
            Assert.Equal(DialogResult.OK, form.DialogResult);
            // The Polish row was not touched, so it keeps its text.
            Assert.Equal("Mapa pokładowa", ds.Tables["0"].Rows[0]["DispValue"]);
            Assert.Equal("Seam map 401", ds.Tables["1"].Rows[0]["DispValue"]);

            // one value for every language: the first box drives the others, which are read-only
            ds = PerLanguage();
            // Passing true links the boxes, so textbox_0's text is copied into every other
            // language's box.
            form = new frmSetAttribsText(true);
            form.Initialize(ds, 0);
            form.Show();
            panel = (TableLayoutPanel)Run.Field(form, "tableLayoutPanel1");
            Assert.True(((TextBox)panel.Controls["textbox_1"]).ReadOnly);
            panel.Controls["textbox_0"].Text = "401";
            ((Button)Run.Field(form, "btnOk")).PerformClick();
            Assert.Equal(new[] { "401", "401" }, ds.Tables.Cast<DataTable>().Select(t => t.Rows[0]["DispValue"].ToString()).ToArray());

            // a language not loaded yet gets the default value in the edited row
            ds = PerLanguage();
            // Language 1 has no table yet, and table "0" gains a second row so that row index 1
            // can be edited.
            ds.Tables.Remove("1");
            ds.Tables["0"].Rows.Add(0, "Mapa poziomu");
            form = new frmSetAttribsText();
            // The third argument is the text shown for a language that is missing.
            form.Initialize(ds, 1, "Level map");
            form.Show();
            panel = (TableLayoutPanel)Run.Field(form, "tableLayoutPanel1");
            Assert.Equal("Level map", panel.Controls["textbox_1"].Text);
            panel.Controls["textbox_1"].Text = "Level map 900";
            ((Button)Run.Field(form, "btnOk")).PerformClick();
            // After OK, table "1" exists, and its row 1 holds the edited text.
            Assert.Equal("Level map 900", ds.Tables["1"].Rows[1]["DispValue"]);
        }

        [Fact]
        public void IconsForCachedRegisteredAndUnknownExtensions()
        {
            // The type is found by name through reflection. GetIcon is static and takes the
            // extension, a string, a flag and a count.
            var getIcon = typeof(Global).Assembly.GetType("NorriLix.IconFromRegistry").GetMethod("GetIcon");
            Icon Get(string ext, int ile) => (Icon)getIcon.Invoke(null, new object[] { ext, "", false, ile });
            // the database's image 101 is cached under its id
            Assert.Equal(Color.FromArgb(255, 0, 128, 0).ToArgb(), Get("101", 0).ToBitmap().GetPixel(8, 8).ToArgb());
            Assert.Equal(new Size(16, 16), Get("paper", 2).Size);
            Assert.Equal(new Size(16, 16), Get("", 0).Size);
            // no icon registered for the extension
            int cached = Global.icons.Images.Count;
            Assert.Equal(new Size(16, 16), Get(".nieznane", 0).Size);
            Assert.Equal(cached, Global.icons.Images.Count);
            // a file type whose DefaultIcon key has no value
            using (var type = Registry.ClassesRoot.CreateSubKey(".bezikony")) type.SetValue("", "BezIkony.Plik");
            // The DefaultIcon key is created with no value, so this file type has a key but no
            // icon path.
            Registry.ClassesRoot.CreateSubKey(@"BezIkony.Plik\DefaultIcon").Close();
            try { Assert.Equal(new Size(16, 16), Get(".bezikony", 0).Size); }
            finally
            {
                // Passing false to both deletes keeps the cleanup from throwing if a key was never
                // created.
                Registry.ClassesRoot.DeleteSubKeyTree(".bezikony", false);
                Registry.ClassesRoot.DeleteSubKeyTree("BezIkony.Plik", false);
            }
        }
    }
}
