using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Temporary working folder; Windows paths of the programs are single names in it (no MONO_IOMAP).</summary>
    public sealed class WorkDir : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "nlx-" + Guid.NewGuid().ToString("N"));
        public WorkDir() { Directory.CreateDirectory(Path); }
        public string this[string name] => System.IO.Path.Combine(Path, name);
        public void Write(string name, string text = "x") => File.WriteAllText(this[name], text);
        public void Dispose() { try { Directory.Delete(Path, true); } catch { } }
    }

    public static class Run
    {
        public static string Bin => System.IO.Path.GetDirectoryName(typeof(Run).Assembly.Location);

        /// <summary>Starts a program of the build under mono in the given folder, as the README does.</summary>
        public static (int Exit, string Output) Program(string exe, string cwd, int timeoutMs = 60000)
        {
            var psi = new ProcessStartInfo("mono", "\"" + System.IO.Path.Combine(Bin, exe) + "\"")
            { WorkingDirectory = cwd, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.EnvironmentVariables.Remove("MONO_IOMAP");
            using (var p = System.Diagnostics.Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                var output = p.StandardOutput.ReadToEnd();
                if (!p.WaitForExit(timeoutMs)) { p.Kill(); throw new TimeoutException(exe); }
                return (p.ExitCode, output + err.Result);
            }
        }

        /// <summary>Waits on another thread for a form of type T to open, then acts on it on its own thread.</summary>
        public static Thread WhenShown<T>(Action<T> act) where T : Form
        {
            var t = new Thread(() =>
            {
                var end = DateTime.Now.AddSeconds(30);
                while (DateTime.Now < end)
                {
                    Thread.Sleep(100);
                    T form = null;
                    try { foreach (Form f in Application.OpenForms) if (f is T && f.IsHandleCreated) form = (T)f; } catch { }
                    if (form == null) continue;
                    form.Invoke(new Action(() => act(form)));
                    return;
                }
            }) { IsBackground = true };
            t.Start();
            return t;
        }

        /// <summary>The library as a newly started program finds it: the kernel its facades share is closed and gone.</summary>
        public static void NoSharedKernel()
        {
            if (NorriLix.ArchiDMSNET_Class.kernel != null && NorriLix.ArchiDMSNET_Class.kernel.connectionState == System.Data.ConnectionState.Open)
                NorriLix.ArchiDMSNET_Class.kernel.DisConnect();
            NorriLix.ArchiDMSNET_Class.kernel = null;
        }

        public static Control Field(Form form, string name)
        {
            return (Control)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>Runs a program's Main in this process in folder cwd; every message box it opens is read and closed.</summary>
        public static List<string> MainClosingMessages(string assembly, string type, string cwd)
        {
            var old = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = cwd;
                return ClosingMessages(() => Assembly.Load(assembly).GetType(type).GetMethod("Main", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null));
            }
            finally { Environment.CurrentDirectory = old; }
        }

        /// <summary>Runs an action; every message box it opens meanwhile is read and closed. Returns their texts.</summary>
        public static List<string> ClosingMessages(Action action)
        {
            var texts = new List<string>();
            var done = false;
            var closer = new Thread(() =>
            {
                while (!Volatile.Read(ref done))
                {
                    Thread.Sleep(50);
                    Form f = null;
                    try { foreach (Form o in Application.OpenForms) if (o.GetType().Name == "MessageBoxForm" && o.IsHandleCreated) f = o; } catch { }
                    if (f == null) continue;
                    var field = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    lock (texts) texts.Add((string)field.GetValue(f));
                    try { f.Invoke(new Action(f.Close)); } catch { }
                    Thread.Sleep(100);
                }
            }) { IsBackground = true };
            closer.Start();
            try { action(); }
            finally
            {
                Volatile.Write(ref done, true);
                closer.Join();
            }
            return texts;
        }
    }
}
