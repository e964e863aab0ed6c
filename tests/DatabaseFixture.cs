using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NorriLix;
using SqlServerStandIn;
using Xunit;

namespace Tests
{
    /// <summary>The database stand-in on a free port for the whole run, and settings.xml of AdmsDictionaries pointing at it.</summary>
    public sealed class DatabaseFixture : IDisposable
    {
        public readonly TdsServer Server = TdsServer.Start(0, Path.Combine(Run.Bin, "db"));
        public string Address => "127.0.0.1," + Server.Port;
        readonly string settings = Path.Combine(Run.Bin, "settings.xml");
        readonly string shipped;

        public DatabaseFixture()
        {
            shipped = File.ReadAllText(settings);
            File.WriteAllText(settings, shipped.Replace("127.0.0.1,1433", Address));
        }

        /// <summary>Logs in through the facade as the programs do.</summary>
        public ArchiDMSNET_Class Login(string user = "jkowalski", string password = "Haslo123!")
        {
            var facade = new ArchiDMSNET_Class();
            string desc = "";
            Assert.True(facade.Connect(ref desc, Address, "ADMS", user, password, false), desc);
            return facade;
        }

        /// <summary>Types into the login dialog, once it is open, and presses OK.</summary>
        public Thread TypeLogin(string user, string password)
        {
            var typist = new Thread(() =>
            {
                var end = DateTime.Now.AddSeconds(30);
                while (DateTime.Now < end)
                {
                    Thread.Sleep(100);
                    var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is ZenriRel.frmLogin && f.IsHandleCreated);
                    if (form == null) continue;
                    form.Invoke(new Action(() =>
                    {
                        Control Field(string name) => (Control)typeof(ZenriRel.frmLogin).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                        Field("txtSerwer").Text = Address;
                        Field("txtBaza").Text = "ADMS";
                        Field("txtLogin").Text = user;
                        Field("txtHaslo").Text = password;
                        ((Button)Field("btnOk")).PerformClick();
                    }));
                    return;
                }
            }) { IsBackground = true };
            typist.Start();
            return typist;
        }

        public void Dispose()
        {
            File.WriteAllText(settings, shipped);
            Server.Stop();
        }
    }

    [CollectionDefinition("database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture> { }
}
