/*
 * Runs three console programs against a temporary WorkDir and checks the files they copy or
 * delete, the messages they show and what they print. Each program gets w.Path when started by
 * Run.Program or Run.MainClosingMessages, and the latter also returns the message texts. The drive
 * paths the programs use are reached through the WorkDir indexer. The update tests write fake
 * HKEY_CURRENT_USER keys under the Acad and Gstar constants, and Dispose deletes them after each
 * test.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class Kopiuj1Tests
    {
        /// <summary>
        /// Every listed name must end up in the program-files lsp folder; each source file's
        /// content is its own name, so a copy can be checked by reading it back.
        /// </summary>
        static readonly string[] Tools = { "triangle.exe", "TestRastry.exe", "trk.dll", "curl.exe", "libcurl.dll", "libeay32.dll", "libidn-11.dll", "libssl32.dll",
            "spr_werPF.bat", "pob_werPF.bat", "spr_werPF_J.bat", "pob_werPF1.bat", "pob_werPF2.bat", "pob_werPF_J.bat", "pob_werPF_J1.bat", "pob_werPF_J2.bat",
            "pftriangle.bat", "pftriangleAZ.bat", "pftriangleBZ.bat" };

        /// <summary>
        /// skip leaves out one tool so that a missing source can be tested.
        /// </summary>
        static void Sources(WorkDir w, string skip = null)
        {
            foreach (var t in Tools.Where(t => t != skip)) w.Write(@"C:\Tortelor\lsp\" + t, t);
        }

        [Fact]
        public void CopiesLspToolsAndTrFolder()
        {
            using (var w = new WorkDir())
            {
                Sources(w);
                // The TR folder is created here because without it the program reports it missing,
                // as the last test in this class shows.
                Directory.CreateDirectory(w[@"c:\Tortelor\TR"]);
                File.WriteAllText(Path.Combine(w[@"c:\Tortelor\TR"], "szablon.dwt"), "tr");
                var r = Run.Program("kopiuj1.exe", w.Path);
                Assert.Equal(0, r.Exit);
                foreach (var t in Tools) Assert.Equal(t, File.ReadAllText(w[@"c:\program files\Tortelor\lsp\" + t]));
                Assert.Equal("tr", File.ReadAllText(Path.Combine(w[@"c:\Program Files\Tortelor\TR"], "szablon.dwt")));
            }
        }

        [Fact]
        public void MissingToolShowsMessageAndTheRestIsCopied()
        {
            using (var w = new WorkDir())
            {
                Sources(w, skip: "trk.dll");
                Directory.CreateDirectory(w[@"c:\Tortelor\TR"]);
                // A missing tool produces one message naming the file, yet the tools after it in
                // the list, down to pftriangleBZ.bat, are still copied.
                var messages = Run.MainClosingMessages("kopiuj1", "kopiuj1.Module1", w.Path);
                Assert.Equal(new[] { @"Brak pliku trk.dll w C:\Tortelor\lsp" }, messages);
                Assert.False(File.Exists(w[@"c:\program files\Tortelor\lsp\trk.dll"]));
                Assert.True(File.Exists(w[@"c:\program files\Tortelor\lsp\pftriangleBZ.bat"]));
            }
        }

        [Fact]
        public void MissingTrFolderIsReportedAfterTheTools()
        {
            using (var w = new WorkDir())
            {
                Sources(w);
                // All tools exist and TR does not, so the only message is about TR, and the tools
                // have already been copied.
                Assert.Equal(new[] { @"Brak katalogu TR w C:\Tortelor" }, Run.MainClosingMessages("kopiuj1", "kopiuj1.Module1", w.Path));
                Assert.True(File.Exists(w[@"c:\program files\Tortelor\lsp\triangle.exe"]));
            }
        }
    }

    public class Usun2Tests
    {
        [Fact]
        public void DeletesFilesListedInLista1()
        {
            using (var w = new WorkDir())
            {
                w.Write("stary1.lsp"); w.Write("stary2.fas"); w.Write("zostaje.lsp");
                // brakujacy.lsp is listed but never created, so a missing listed file must not
                // stop the other deletions or the zero exit code.
                w.Write("lista1.txt", "stary1.lsp\r\nstary2.fas\r\nbrakujacy.lsp\r\n");
                var r = Run.Program("usun2.exe", w.Path);
                Assert.Equal(0, r.Exit);
                Assert.False(File.Exists(w["stary1.lsp"]));
                Assert.False(File.Exists(w["stary2.fas"]));
                Assert.True(File.Exists(w["zostaje.lsp"]));
            }
        }

        [Fact]
        public void WithoutListShowsMessageAndDeletesNothing()
        {
            using (var w = new WorkDir())
            {
                w.Write("zostaje.lsp");
                // Without lista1.txt the program shows one message and deletes nothing.
                Assert.Equal(new[] { "brak pliku lista1.txt" }, Run.MainClosingMessages("usun2", "usun2.Module1", w.Path));
                Assert.True(File.Exists(w["zostaje.lsp"]));
            }
        }
    }

    public class AktualizacjaTortelorKonsolaTests : IDisposable
    {
        const string Acad = @"Software\Autodesk\AutoCAD", Gstar = @"Software\HaoChenC";

        static void Set(string key, string name, string value)
        {
            using (var k = Registry.CurrentUser.CreateSubKey(key)) { k.SetValue(name, value); k.Flush(); }
        }

        public void Dispose()
        {
            // With false, DeleteSubKeyTree does not throw when the key is absent, so Dispose can
            // also be called mid-test to start over.
            Registry.CurrentUser.DeleteSubKeyTree(Acad, false);
            Registry.CurrentUser.DeleteSubKeyTree(Gstar, false);
        }

        /// <summary>
        /// Builds the registry chain the program follows. Acad CurVer names the release key, whose
        /// CurVer names the product key, whose Profiles default value names the profile holding the
        /// ACAD search path. Under Gstar, CurVer names the key that holds Version and the Default
        /// profile's SRCHPATH. Three Acad folders and two Gstar folders are listed.
        /// </summary>
        static void Cads(string acadVer, string gstarVer)
        {
            Set(Acad, "CurVer", acadVer);
            Set(Acad + @"\" + acadVer, "CurVer", "ACAD-8001:409");
            Set(Acad + @"\" + acadVer + @"\ACAD-8001:409\Profiles", "", "Profil1");
            Set(Acad + @"\" + acadVer + @"\ACAD-8001:409\Profiles\Profil1\General", "ACAD", @"C:\acad\support1;C:\acad\support2;C:\acad\support3");
            Set(Gstar, "CurVer", "G2023");
            Set(Gstar + @"\G2023", "Version", gstarVer);
            Set(Gstar + @"\G2023\Profiles\Default\Config", "SRCHPATH", @"C:\gstar\support1;C:\gstar\support2");
        }

        static readonly string[] AcadFiles = { "acaddoc.lsp", "acadiso.pat", "acad.pat", "acad.pgp" };
        static readonly string[] GstarFiles = { "icad.lsp", "icad.pat", "icadiso.pat", "icad.pgp" };

        [Fact]
        public void CopiesPrototypesIntoFirstTwoSupportFolders()
        {
            using (var w = new WorkDir())
            {
                // R18.1 and 12.0.3 are both versions the program updates, unlike R15.0 and 11.0 in
                // the next test.
                Cads("R18.1", "12.0.3");
                foreach (var f in AcadFiles.Concat(GstarFiles)) w.Write(@"c:\tortelor\prototyp\" + f, f);
                var r = Run.Program("AktualizacjaTortelorKonsola.exe", w.Path);
                Assert.Equal(0, r.Exit);
                Assert.Contains("Aktualizacja AutoCAD", r.Output);
                Assert.Contains("Aktualizacja GstarCAD", r.Output);
                foreach (var f in AcadFiles)
                {
                    // the first two entries of the support path get the file, the third does not
                    Assert.Equal(f, File.ReadAllText(w[@"C:\acad\support1\" + f]));
                    Assert.Equal(f, File.ReadAllText(w[@"C:\acad\support2\" + f]));
                    Assert.False(File.Exists(w[@"C:\acad\support3\" + f]));
                    // The printed line names each folder the file was copied to, support2
                    // included.
                    Assert.Contains("Skopiowano " + f + " do " + @"C:\acad\support2", r.Output);
                }
                foreach (var f in GstarFiles)
                {
                    Assert.Equal(f, File.ReadAllText(w[@"C:\gstar\support1\" + f]));
                    Assert.Equal(f, File.ReadAllText(w[@"C:\gstar\support2\" + f]));
                }
                // A failed copy prints PROBLEM, so its absence means every copy succeeded.
                Assert.DoesNotContain("PROBLEM", r.Output);
            }
        }

        [Fact]
        public void OldReleasesAreSkippedAndMissingPrototypeIsReported()
        {
            using (var w = new WorkDir())
            {
                // R15.0 makes the program skip the Acad update, while 12.1 is accepted; icad.pat
                // is left out of the prototypes so that its copy fails.
                Cads("R15.0", "12.1");
                foreach (var f in GstarFiles.Where(f => f != "icad.pat")) w.Write(@"c:\tortelor\prototyp\" + f, f);
                var r = Run.Program("AktualizacjaTortelorKonsola.exe", w.Path);
                Assert.Equal(0, r.Exit);
                Assert.DoesNotContain("Aktualizacja AutoCAD", r.Output);
                Assert.Contains("PROBLEM z kopiowaniem icad.pat do " + @"C:\gstar\support1", r.Output);
                // One failed file does not stop the rest: icad.lsp still reaches support2.
                Assert.True(File.Exists(w[@"C:\gstar\support2\icad.lsp"]));

                // Dispose clears both keys so that Cads can rebuild them with the other pair of
                // versions; the prototypes written earlier stay, and none of them is an Acad file.
                Dispose();
                Cads("R18.1", "11.0");
                r = Run.Program("AktualizacjaTortelorKonsola.exe", w.Path);
                Assert.DoesNotContain("Aktualizacja GstarCAD", r.Output);
                // No Acad prototype was ever written, so the first Acad file fails at the first
                // folder.
                Assert.Contains("PROBLEM z kopiowaniem acaddoc.lsp do " + @"C:\acad\support1", r.Output);

                // a GstarCAD profile without a search path is reported
                Registry.CurrentUser.DeleteSubKeyTree(Gstar + @"\G2023\Profiles", false);
                // Version 12.0 is accepted again, so the program reaches the removed Config key
                // and prints its full key path in the PROBLEM line.
                Set(Gstar + @"\G2023", "Version", "12.0");
                r = Run.Program("AktualizacjaTortelorKonsola.exe", w.Path);
                Assert.Equal(0, r.Exit);
                Assert.Contains(@"PROBLEM z odczytem SRCHPATH z HKEY_CURRENT_USER\Software\HaoChenC\G2023\Profiles\Default\Config", r.Output);
            }
        }
    }
}
