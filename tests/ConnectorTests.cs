/*
 * Runs the connector plug-in end to end against a local web service that the class fixture starts
 * on a free port. The fixture also writes every service address under one registry key. Each test
 * loads the plug-in through Host inside its own work folder and types into the login form from a
 * separate thread. It then runs commands and checks the reply files and the captured console
 * output. The fixture is shared by the whole class, so a test that changes a registry address puts
 * all of them back with WriteAddresses in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using AcadHost;
using Connector;
using Microsoft.Win32;
using WebServicesStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Created once for ConnectorTests through IClassFixture. The constructor starts the service
    /// and publishes its addresses, and Dispose removes the key and stops the service.
    /// </summary>
    public sealed class WebServiceFixture : IDisposable
    {
        public readonly WebService Service;
        /// <summary>
        /// Seven registry value names. Url turns each one into a path on the service, for example
        /// URL_DICT_VAL_WS becomes /dict_val.
        /// </summary>
        public readonly string[] Names = { "URL_POKLADY_WS", "URL_POZIOMY_WS", "URL_PARCELE_WS", "URL_PROBY_WS", "URL_DICT_VAL_WS", "URL_DICT_LIST_WS", "URL_PROBY_IMP" };
        /// <summary>
        /// Relative to Registry.Users, so the values are written under the .Default profile.
        /// </summary>
        public const string Key = @".Default\Software\Syvafen";

        public WebServiceFixture()
        {
            // Binding to port 0 lets the system pick a free port. The listener is stopped straight
            // away so the service can take the same port.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // These credentials are the ones the tests type. Any other password, such as "zle", is
            // refused.
            Service = WebService.Start(port, "geolog", "Mapy2024");
            // This runs after Start because Url needs Service.Port.
            WriteAddresses();
            // FormProgress too runs inside AutoCAD's process
            Host.Open(null);
        }

        /// <summary>
        /// Strips "URL_" and "_WS" and lowercases the rest. For example, URL_POKLADY_WS gives
        /// /poklady and URL_PROBY_IMP gives /proby_imp, because that name has no "_WS" to strip.
        /// </summary>
        public string Url(string name) => "http://127.0.0.1:" + Service.Port + "/" + name.Replace("URL_", "").Replace("_WS", "").ToLowerInvariant();

        /// <summary>
        /// CreateSubKey opens the key or creates it, and every value is overwritten. Calling this
        /// again therefore undoes any address a test has changed.
        /// </summary>
        public void WriteAddresses()
        {
            using (var k = Registry.Users.CreateSubKey(Key))
                foreach (var n in Names) k.SetValue(n, Url(n));
        }

        public void Dispose()
        {
            // Passing false makes the call succeed even when a test has already removed the key.
            Registry.Users.DeleteSubKeyTree(Key, false);
            Service.Stop();
        }
    }

    public class ConnectorTests : IClassFixture<WebServiceFixture>
    {
        readonly WebServiceFixture ws;
        public ConnectorTests(WebServiceFixture ws) { this.ws = ws; }

        /// <summary>Loads the plug-in as AutoCAD does and runs commands in a working folder of their own; returns the command line.</summary>
        static string Acad(WorkDir w, Action<Host> commands)
        {
            // Console.Out is swapped so that both command-line text and message-box text can be
            // asserted on afterwards. The finally block restores it, and the current directory,
            // even if a command or an assertion throws.
            var output = new StringWriter();
            var old = Console.Out;
            var oldDir = Environment.CurrentDirectory;
            Console.SetOut(output);
            try
            {
                Environment.CurrentDirectory = w.Path;
                Host.Open(null);
                var h = new Host(Path.Combine(Run.Bin, "Connector.dll"));
                // Runs Wyloguj first, so every call starts with no one logged in, and the first
                // command that needs a login shows the form.
                h.RunCommand("Wyloguj");
                commands(h);
            }
            finally
            {
                Console.SetOut(old);
                Environment.CurrentDirectory = oldDir;
            }
            return output.ToString();
        }

        /// <summary>
        /// Returns the typing thread. The caller starts it before the command that opens the form
        /// and must Join it afterwards. When ok is false, button2 is pressed instead, which cancels
        /// the login.
        /// </summary>
        static System.Threading.Thread TypeLogin(string user, string password, bool ok = true)
        {
            return Run.WhenShown<LoginForm>(f =>
            {
                Run.Field(f, "textBox1").Text = user;
                Run.Field(f, "textBox2").Text = password;
                ((Button)Run.Field(f, ok ? "button1" : "button2")).PerformClick();
            });
        }

        /// <summary>
        /// A SOAP request with two fields. The service echoes them, together with its own path,
        /// inside PobierzResult.
        /// </summary>
        const string Request = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
            "<Pobierz xmlns=\"http://kopalnia.example/ws\"><zaklad>ZOF</zaklad><poklad>401</poklad></Pobierz></soap:Body></soap:Envelope>";

        /// <summary>
        /// Each row gives the command, the base names of its request and reply files, and the
        /// service path that must answer.
        /// </summary>
        [Theory]
        [InlineData("WSPoklady", "reqpokl", "respokl", "/poklady")]
        [InlineData("WSPoziomy", "reqpoz", "resppoz", "/poziomy")]
        [InlineData("WSParcele", "reqpar", "resppar", "/parcele")]
        [InlineData("WSProby", "req", "resp", "/proby")]
        [InlineData("WSSlownikList", "reqslow", "respslow", "/dict_list")]
        [InlineData("WSSlownik", "reqslowart", "respslowart", "/dict_val")]
        [InlineData("WSProbyImp", "reqprbimp", "resprbimp", "/proby_imp")]
        public void CommandPostsItsRequestAndSavesTheReply(string command, string request, string reply, string service)
        {
            using (var w = new WorkDir())
            {
                w.Write(@"C:\tortelor\LSP\" + request + ".xml", Request);
                // The typist is started before Acad because the login form opens while RunCommand
                // is still running.
                var typist = TypeLogin("geolog", "Mapy2024");
                var output = Acad(w, h => h.RunCommand(command));
                typist.Join();
                Assert.Contains("Otwieram klucze rejestru\nKonfiguracja została wczytana pomyślnie", output);
                // Single fails if the reply has no PobierzResult element or has more than one.
                var result = XDocument.Parse(File.ReadAllText(w[@"C:\tortelor\LSP\" + reply + ".xml"])).Descendants().Single(e => e.Name.LocalName == "PobierzResult");
                // The order of elements is compared as well, so the service path must come before
                // the two echoed fields.
                Assert.Equal(new[] { "Service=" + service, "zaklad=ZOF", "poklad=401" }, result.Elements().Select(e => e.Name.LocalName + "=" + e.Value));
            }
        }

        [Fact]
        public void LoginIsAskedOnceUntilWylogujAndCancelWritesNothing()
        {
            using (var w = new WorkDir())
            {
                w.Write(@"C:\tortelor\LSP\reqpokl.xml", Request);
                w.Write(@"C:\tortelor\LSP\reqpoz.xml", Request);
                var typist = TypeLogin("geolog", "Mapy2024");
                Acad(w, h =>
                {
                    h.RunCommand("WSPoklady");
                    // The form appears only on the first command, so this is the only typist that
                    // is joined before the next command.
                    typist.Join();
                    // logged in: no form this time
                    h.RunCommand("WSPoziomy");
                    Assert.True(File.Exists(w[@"C:\tortelor\LSP\resppoz.xml"]));
                    h.RunCommand("Wyloguj");
                    // The first reply is removed so that the check below can only see a file
                    // written after the cancelled login.
                    File.Delete(w[@"C:\tortelor\LSP\respokl.xml"]);
                    var cancel = TypeLogin("geolog", "Mapy2024", ok: false);
                    h.RunCommand("WSPoklady");
                    cancel.Join();
                });
                Assert.False(File.Exists(w[@"C:\tortelor\LSP\respokl.xml"]));
            }
        }

        [Fact]
        public void WrongCredentialsClearTheLoginAndShowTheMessage()
        {
            using (var w = new WorkDir())
            {
                w.Write(@"C:\tortelor\LSP\reqpokl.xml", Request);
                // The service refuses this password, so the first WSPoklady fails and clears the
                // stored login.
                var typist = TypeLogin("geolog", "zle");
                string output = Acad(w, h =>
                {
                    h.RunCommand("WSPoklady");
                    typist.Join();
                    // the login was cleared, so the next command asks again
                    var again = TypeLogin("geolog", "Mapy2024");
                    h.RunCommand("WSPoklady");
                    again.Join();
                });
                Assert.Contains("[MessageBox: Błąd] Nieprawidłowan nazwa użytkownia i/lub hasło.", output);
                // The second, correct login posts the request and leaves a real reply.
                Assert.Contains("<PobierzResult>", File.ReadAllText(w[@"C:\tortelor\LSP\respokl.xml"]));
            }
        }

        [Fact]
        public void MissingRequestFileEmptyAddressAndUnwritableReplyAreReported()
        {
            using (var w = new WorkDir())
            {
                var typist = TypeLogin("geolog", "Mapy2024");
                string output = Acad(w, h =>
                {
                    // no request file: nothing is posted, the error is the reply
                    h.RunCommand("WSParcele");
                    // The login happens on the first command even though its request file is
                    // missing.
                    typist.Join();
                    Assert.StartsWith("Błąd: System.IO.FileNotFoundException", File.ReadAllText(w[@"C:\tortelor\LSP\resppar.xml"]));
                    // the reply's file cannot be written
                    w.Write(@"C:\tortelor\LSP\reqpokl.xml", Request);
                    // A directory with the reply's name makes writing the reply file fail.
                    Directory.CreateDirectory(w[@"C:\tortelor\LSP\respokl.xml"]);
                    h.RunCommand("WSPoklady");
                });
                Assert.Contains("[MessageBox: Błąd] Nie udało się zapisać odpowiedzi do pliku C:\\tortelor\\LSP\\respokl.xml.", output);
                // an address left empty in the registry
                using (var k = Registry.Users.CreateSubKey(WebServiceFixture.Key)) k.SetValue("URL_PROBY_WS", "");
                try
                {
                    w.Write(@"C:\tortelor\LSP\req.xml", Request);
                    typist = TypeLogin("geolog", "Mapy2024");
                    Acad(w, h => h.RunCommand("WSProby"));
                    typist.Join();
                    Assert.StartsWith("Błąd: System.UriFormatException", File.ReadAllText(w[@"C:\tortelor\LSP\resp.xml"]));
                }
                finally { ws.WriteAddresses(); }
            }
        }

        [Fact]
        public void VersionAndAddressesAreShownAndAMissingKeyIsReportedOnLoad()
        {
            using (var w = new WorkDir())
            {
                var output = Acad(w, h => { h.RunCommand("WSWersja"); h.RunCommand("AdresyWS"); });
                Assert.Contains("[MessageBox] Wersja 3.2.2", output);
                Assert.Contains("URL_POKLADY_WS: " + ws.Url("URL_POKLADY_WS") + "\nURL_POZIOMY_WS: " + ws.Url("URL_POZIOMY_WS"), output);
                Assert.Contains("\nURL_PROBY_IMP: " + ws.Url("URL_PROBY_IMP"), output);
                // Without its second argument this throws if the key is already gone. Here the key
                // is always present because the fixture wrote it.
                Registry.Users.DeleteSubKeyTree(WebServiceFixture.Key);
                try
                {
                    // Only loading the plug-in is enough to hit the missing key.
                    output = Acad(w, h => { });
                    Assert.Contains("[ERR]: Wystąpił błąd podczas ładowania listy adresów - sprawdź konfigurację.", output);
                }
                finally { ws.WriteAddresses(); }
                // loaded at start-up, with no drawing open, it reads the addresses all the same
                using (var k = Registry.Users.CreateSubKey(WebServiceFixture.Key)) k.SetValue("URL_POKLADY_WS", "http://127.0.0.1:1/nowy");
                try
                {
                    output = Acad(w, h =>
                    {
                        // Clears the active document before a second Host loads the plug-in, which
                        // mimics loading at start-up with no drawing open.
                        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument = null;
                        new Host(Path.Combine(Run.Bin, "Connector.dll")).RunCommand("AdresyWS");
                    });
                    Assert.Contains("URL_POKLADY_WS: http://127.0.0.1:1/nowy\n", output);
                }
                finally { ws.WriteAddresses(); Host.Open(null); }
            }
        }

        [Fact]
        public void FormProgressDownloadsIntoRespXmlOrSaysBlad()
        {
            using (var w = new WorkDir())
            {
                w.Write("reqpokl.xml", Request);
                // The arguments are the request's base name, the service address, the user, the
                // password and a folder that ends with a slash. Whichever request is sent, the
                // reply is saved as resp.xml in that folder.
                var form = new FormProgress("reqpokl", ws.Url("URL_POKLADY_WS"), "geolog", "Mapy2024", w.Path + "/");
                form.ShowDialog();
                Assert.Equal("ok", form.ReturnValue1);
                Assert.Contains("<Service>/poklady</Service>", File.ReadAllText(w["resp.xml"]));
                // Removed so that the failed run below can be shown to write no file.
                File.Delete(w["resp.xml"]);
                form = new FormProgress("reqpokl", ws.Url("URL_POKLADY_WS"), "geolog", "zle", w.Path + "/");
                form.ShowDialog();
                Assert.Equal("Błąd", form.ReturnValue1);
                Assert.False(File.Exists(w["resp.xml"]));
                // the reply keeps its Polish letters
                w.Write("reqpoz.xml", Request.Replace("ZOF", "Łaziska"));
                form = new FormProgress("reqpoz", ws.Url("URL_POZIOMY_WS"), "geolog", "Mapy2024", w.Path + "/");
                form.ShowDialog();
                Assert.Contains("<zaklad>Łaziska</zaklad>", File.ReadAllText(w["resp.xml"]));
                // a reply that cannot be saved is no success
                File.Delete(w["resp.xml"]);
                // A directory named resp.xml blocks the save, so a reply that was otherwise
                // received must still end in Błąd.
                Directory.CreateDirectory(w["resp.xml"]);
                form = new FormProgress("reqpokl", ws.Url("URL_POKLADY_WS"), "geolog", "Mapy2024", w.Path + "/");
                form.ShowDialog();
                Assert.Equal("Błąd", form.ReturnValue1);
            }
        }
    }
}
