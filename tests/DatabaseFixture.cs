using System;
using System.IO;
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

        /// <summary>Types into the login dialog, once it is open, presses OK, then does what follows on the dialog.</summary>
        public Thread TypeLogin(string user, string password, Action<ZenriRel.frmLogin> then = null)
        {
            return Run.WhenShown<ZenriRel.frmLogin>(form =>
            {
                Run.Field(form, "txtSerwer").Text = Address;
                Run.Field(form, "txtBaza").Text = "ADMS";
                Run.Field(form, "txtLogin").Text = user;
                Run.Field(form, "txtHaslo").Text = password;
                ((Button)Run.Field(form, "btnOk")).PerformClick();
                then?.Invoke(form);
            });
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
