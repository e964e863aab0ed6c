/*
 * Updates CAD support folders from a fixed prototype directory. It reads the current user's
 * registry to find an installed AutoCAD and then a GstarCAD, checks each version against a
 * minimum, and copies .lsp, .pat and .pgp files into the first two entries of that program's
 * semicolon-separated search path. The two programs are handled one after the other and
 * independently, so either, both or neither may be updated. Each copy to each folder sits in its
 * own try block, so a failed copy prints a PROBLEM line and the remaining copies still run.
 */
using System;

namespace AktualizacjaTortelorKonsola;

internal static class Module1
{
    [STAThread]
    public static void Main()
    {
        Console.Title = "Aktualizacja TORTELOR";
        Console.WriteLine("Program automatycznie aktualizuje system TORTELOR. wsparcie@pomoc.example");
        
        // Two kinds of flag gate each program. The poprawnosc flags become true when the registry
        // read finishes without throwing, and the poprawne flags become true when the version
        // meets the minimum. A program's copy block runs only when both of its flags are true.
        var poprawnoscAC = false;
        var poprawnoscHC = false;
        var poprawneACAD = false;
        var poprawneHC = false;

        // Sprawdzenie czy mamy AutoCAD
        poprawneACAD = false;
        object produktAC = null;
        try
        {
            // Registry.GetValue returns null when the key or value is missing, so an absent
            // AutoCAD gives null rather than an exception. Only a thrown error, such as denied
            // access, leaves poprawnoscAC false.
            produktAC = My.MyProject.Computer.Registry.GetValue(@"HKEY_CURRENT_USER\Software\Autodesk\AutoCAD", "CurVer", null);
            poprawnoscAC = true;
        }
        catch (System.Exception ex) { }

        object profilAC;
        object profilSRACAD;
        string numerSRAutoCAD = null;

        if (produktAC != null)
        {
            // The release number sits between 'R' and the first dot. For example, "R24.0" splits
            // to "R24", then to "24", which gives 24 and passes the check against 16.
            var numerSR = Convert.ToInt16(produktAC.ToString().Split('.')[0].Split('R')[1]);
            if (numerSR >= 16)
            {
                poprawneACAD = true;
            }

            if (poprawnoscAC & poprawneACAD)
            {
                // ACAD istnieje Mamy poprawny profil
                Console.WriteLine("");
                Console.WriteLine("Aktualizacja AutoCAD");
                Console.WriteLine("");

                var stringRejestruAC1 = $"HKEY_CURRENT_USER\\Software\\Autodesk\\AutoCAD\\{produktAC}";
                // CurVer under the version key names the release subkey that holds that release's
                // profiles.
                profilAC = My.MyProject.Computer.Registry.GetValue(stringRejestruAC1, "CurVer", null);

                // An empty value name reads the default value of the Profiles key, which is used
                // as the profile name. That name, followed by \General, completes the path of the
                // key that holds the ACAD search path.
                profilSRACAD = My.MyProject.Computer.Registry.GetValue($@"HKEY_CURRENT_USER\Software\Autodesk\AutoCAD\{produktAC}\{profilAC}\Profiles", "", null);
                stringRejestruAC1 += @"\" + profilAC + @"\Profiles\" + profilSRACAD + @"\General";
                var podkatalog = My.MyProject.Computer.Registry.GetValue(stringRejestruAC1, "ACAD",null);

                // The ?. stops this assignment from throwing when the ACAD value is missing,
                // leaving numerSRAutoCAD null.
                numerSRAutoCAD = podkatalog?.ToString();
                try
                {
                    // Only entries 0 and 1 of the search path are targets. For "C:\a;C:\b;C:\c"
                    // the files go to C:\a and C:\b, and C:\c is ignored. The overwrite argument
                    // true replaces files already present.
                    System.IO.File.Copy(@"c:\tortelor\prototyp\acaddoc.lsp", numerSRAutoCAD.Split(';')[0] + "\\acaddoc.lsp", true);
                    Console.WriteLine($"Skopiowano acaddoc.lsp do {numerSRAutoCAD.Split(';')[0]}");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"PROBLEM z kopiowaniem acaddoc.lsp do {numerSRAutoCAD.Split(';')[0]}");
                }

                try
                {
                    // This copies the same file to the second entry, using FileSystem.CopyFile
                    // with overwrite instead of File.Copy; either call replaces an existing
                    // target.
                    My.MyProject.Computer.FileSystem.CopyFile(@"c:\tortelor\prototyp\acaddoc.lsp", numerSRAutoCAD.Split(';')[1] + "\\acaddoc.lsp", true);
                    Console.WriteLine($"Skopiowano acaddoc.lsp do {numerSRAutoCAD.Split(';')[1]}");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"PROBLEM z kopiowaniem acaddoc.lsp do {numerSRAutoCAD.Split(';')[1]}");
                }
                try
                {
                    // The same two-folder pattern repeats for acadiso.pat, acad.pat and acad.pgp.
                    // Keeping index 0 and index 1 in separate try blocks means a failure for one
                    // folder does not block the copy to the other.
                    My.MyProject.Computer.FileSystem.CopyFile(@"c:\tortelor\prototyp\acadiso.pat", numerSRAutoCAD.Split(';')[0] + "\\acadiso.pat", true);
                    Console.WriteLine($"Skopiowano acadiso.pat do {numerSRAutoCAD.Split(';')[0]}");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"PROBLEM z kopiowaniem acadiso.pat do {numerSRAutoCAD.Split(';')[0]}");
                }

                try
                {
                    My.MyProject.Computer.FileSystem.CopyFile(@"c:\tortelor\prototyp\acadiso.pat", numerSRAutoCAD.Split(';')[1] + "\\acadiso.pat", true);
                    Console.WriteLine($"Skopiowano acadiso.pat do {numerSRAutoCAD.Split(';')[1]}");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"PROBLEM z kopiowaniem acadiso.pat do {numerSRAutoCAD.Split(';')[1]}");
                }

                try
                {
                    My.MyProject.Computer.FileSystem.CopyFile(@"c:\tortelor\prototyp\acad.pat", numerSRAutoCAD.Split(';')[0] + "\\acad.pat", true);
                    Console.WriteLine($"Skopiowano acad.pat do {numerSRAutoCAD.Split(';')[0]}");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"PROBLEM z kopiowaniem acad.pat do {numerSRAutoCAD.Split(';')[0]}");
                }

                try
                {
                    My.MyProject.Computer.FileSystem.CopyFile(@"c:\tortelor\prototyp\acad.pat", numerSRAutoCAD.Split(';')[1] + "\\acad.pat", true);
                    Console.WriteLine($"Skopiowano acad.pat do {numerSRAutoCAD.Split(';')[1]}");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"PROBLEM z kopiowaniem acad.pat do {numerSRAutoCAD.Split(';')[1]}");
                }
                try
                {
                    My.MyProject.Computer.FileSystem.CopyFile(@"c:\tortelor\prototyp\acad.pgp", numerSRAutoCAD.Split(';')[0] + "\\acad.pgp", true);
                    Console.WriteLine($"Skopiowano acad.pgp do {numerSRAutoCAD.Split(';')[0]}");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"PROBLEM z kopiowaniem acad.pgp do {numerSRAutoCAD.Split(';')[0]}");
                }

                try
                {
                    My.MyProject.Computer.FileSystem.CopyFile(@"c:\tortelor\prototyp\acad.pgp", numerSRAutoCAD.Split(';')[1] + "\\acad.pgp", true);
                    Console.WriteLine($"Skopiowano acad.pgp do {numerSRAutoCAD.Split(';')[1]}");
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"PROBLEM z kopiowaniem acad.pgp do {numerSRAutoCAD.Split(';')[1]}");
                }
            }
        }

        // Sprawdzenie czy mamy GstarCAD
        object produktHC = null;
        try
        {
            // GstarCAD's settings are looked up under the HaoChenC key. As with AutoCAD, a missing
            // key yields null, and only an exception leaves poprawnoscHC false.
            produktHC = My.MyProject.Computer.Registry.GetValue(@"HKEY_CURRENT_USER\Software\HaoChenC", "CurVer", null);
            poprawnoscHC = true;
        }
        catch (Exception ex) { }

        if (produktHC != null)
        {
            // The Version value under the current product subkey supplies the number that is
            // compared with the minimum.
            var ktoraWersja = My.MyProject.Computer.Registry.GetValue($"HKEY_CURRENT_USER\\Software\\HaoChenC\\{produktHC}", "Version", null);
            if (ktoraWersja != null)
            {
                // The major version is the text before the first dot. For example, "12.5" gives 12
                // and passes the check, while "11.0" gives 11 and leaves poprawneHC false.
                var numerSRGstar = Convert.ToInt32(ktoraWersja.ToString().Split('.')[0]);
                if (numerSRGstar >= 12)
                {
                    poprawneHC = true;
                }
            }
            else
            {
                // Without a Version value, poprawneHC keeps its false value, so the GstarCAD copy
                // block below is skipped.
                ktoraWersja = 0;
            }
        }

        object podkatalogSRGSTAR;

        // The non-short-circuit & evaluates both flags. Because they are plain locals, the result
        // is the same as with &&.
        if (poprawnoscHC & poprawneHC)
        {
            // GstarCAD istnieje Mamy poprawny profil
            Console.WriteLine("");
            Console.WriteLine("Aktualizacja GstarCAD");
            Console.WriteLine("");

            // Only the Default profile is consulted here, whereas the AutoCAD branch follows the
            // profile named in the registry.
            var stringRejestruAC = $@"HKEY_CURRENT_USER\Software\HaoChenC\" + produktHC + @"\Profiles\Default\Config";
            // SRCHPATH under the Default profile is read. If it is absent there is no folder to
            // copy to, which is reported, and the program ends.
            podkatalogSRGSTAR = My.MyProject.Computer.Registry.GetValue(stringRejestruAC, "SRCHPATH", null);
            if (podkatalogSRGSTAR == null)
            {
                Console.WriteLine($"PROBLEM z odczytem SRCHPATH z {stringRejestruAC}");
                return;
            }
            string[] podkatalogINTERIM = podkatalogSRGSTAR.ToString().Split(';');

            var podkatalog = podkatalogSRGSTAR.ToString();

            try
            {
                // The GstarCAD files go to entries 0 and 1 of SRCHPATH with overwrite, following
                // the same per-copy try pattern as the AutoCAD branch.
                My.MyProject.Computer.FileSystem.CopyFile(@"c:\tortelor\prototyp\icad.lsp", podkatalog.Split(';')[0] + "\\icad.lsp", true);
                Console.WriteLine($"Skopiowano icad.lsp do {podkatalog.Split(';')[0]}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"PROBLEM z kopiowaniem icad.lsp do {podkatalog.Split(';')[0]}");
            }

            try
            {
                My.MyProject.Computer.FileSystem.CopyFile(@"c:\tortelor\prototyp\icad.lsp", podkatalog.Split(';')[1] + "\\icad.lsp", true);
                Console.WriteLine($"Skopiowano icad.lsp do {podkatalog.Split(';')[1]}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"PROBLEM z kopiowaniem icad.lsp do {podkatalog.Split(';')[1]}");
            }

            try
            {
                // The pattern repeats for icad.pat, icadiso.pat and icad.pgp, each copied to both
                // folders independently.
                My.MyProject.Computer.FileSystem.CopyFile(@"c:\tortelor\prototyp\icad.pat", podkatalog.Split(';')[0] + "\\icad.pat", true);
                Console.WriteLine($"Skopiowano icad.pat do {podkatalog.Split(';')[0]}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"PROBLEM z kopiowaniem icad.pat do {podkatalog.Split(';')[0]}");
            }

            try
            {
                My.MyProject.Computer.FileSystem.CopyFile(@"c:\tortelor\prototyp\icad.pat", podkatalog.Split(';')[1] + "\\icad.pat", true);
                Console.WriteLine($"Skopiowano icad.pat do {podkatalog.Split(';')[1]}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"PROBLEM z kopiowaniem icad.pat do {podkatalog.Split(';')[1]}");
            }

            try
            {
                My.MyProject.Computer.FileSystem.CopyFile(@"c:\tortelor\prototyp\icadiso.pat", podkatalog.Split(';')[0] + "\\icadiso.pat", true);
                Console.WriteLine($"Skopiowano icadiso.pat do {podkatalog.Split(';')[0]}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"PROBLEM z kopiowaniem icadiso.pat do {podkatalog.Split(';')[0]}");
            }

            try
            {
                My.MyProject.Computer.FileSystem.CopyFile(@"c:\tortelor\prototyp\icadiso.pat", podkatalog.Split(';')[1] + "\\icadiso.pat", true);
                Console.WriteLine($"Skopiowano icadiso.pat do {podkatalog.Split(';')[1]}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"PROBLEM z kopiowaniem icadiso.pat do {podkatalog.Split(';')[1]}");
            }

            try
            {
                My.MyProject.Computer.FileSystem.CopyFile(@"c:\tortelor\prototyp\icad.pgp", podkatalog.Split(';')[0] + "\\icad.pgp", true);
                Console.WriteLine($"Skopiowano icad.pgp do {podkatalog.Split(';')[0]}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"PROBLEM z kopiowaniem icad.pgp do {podkatalog.Split(';')[0]}");
            }

            try
            {
                // This is the last copy. Afterwards Main returns without collecting results, so
                // failures appear only as PROBLEM lines in the console and never in the process
                // exit code.
                My.MyProject.Computer.FileSystem.CopyFile(@"c:\tortelor\prototyp\icad.pgp", podkatalog.Split(';')[1] + "\\icad.pgp", true);
                Console.WriteLine($"Skopiowano icad.pgp do {podkatalog.Split(';')[1]}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"PROBLEM z kopiowaniem icad.pgp do {podkatalog.Split(';')[1]}");
            }
        }
    }
}
