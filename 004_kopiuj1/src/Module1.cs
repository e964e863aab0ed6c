/*
 * Copies a fixed set of executables, libraries and batch files from C:\Tortelor\lsp into
 * c:\program files\Tortelor\lsp, then copies the whole C:\Tortelor\TR folder tree beside it. Main
 * runs once, top to bottom, with no arguments and no shared state. It first makes sure the lsp
 * target folder exists, then copies each file in its own try block, so a failure on one file shows
 * a message box and moves on to the next. Each copy overwrites an existing target, so running the
 * program again refreshes the installed files.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace kopiuj1
{
    /// <summary>
    /// Static class that holds only the entry point and keeps no fields.
    /// </summary>
    internal static class Module1
    {
        /// <summary>
        /// STAThread puts the main thread in a single-threaded apartment, the threading model that
        /// Windows Forms dialogs such as the message boxes below expect.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Dir returns the first file name matching the pattern, or an empty string when
            // nothing matches. So the folder counts as absent both when it does not exist and when
            // it holds no matching files.
            if (FileSystem.Dir("c:\\program files\\Tortelor\\lsp\\*.*", FileAttribute.Normal).Length == 0)
            {
                try
                {
                    // When the folder exists but has no matching files, MkDir throws because the
                    // path is already there. The empty catch swallows that and any other failure,
                    // so the copies below still run.
                    FileSystem.MkDir("c:\\program files\\Tortelor\\lsp");
                }
                catch (Exception e)
                {
                }
            }
            try
            {
                // File.Copy does not create the destination folder, which is why the MkDir step
                // has to come first; with the folder missing, this and every later copy would
                // throw. The true flag replaces an existing target; with false, a second run would
                // throw for every file already installed and show its message.
                File.Copy("C:\\Tortelor\\lsp\\triangle.exe", "c:\\program files\\Tortelor\\lsp\\triangle.exe", true); //copy
            }
            catch (Exception e)
            {
                // The catch takes any exception, so a missing source, a denied write under Program
                // Files or a locked target file all show this same message naming the file.
                Interaction.MsgBox("Brak pliku triangle.exe w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }
            try
            {
                // Each later copy repeats this pattern with its own try block, so one failing file
                // cannot skip the files after it.
                File.Copy("C:\\Tortelor\\lsp\\TestRastry.exe", "c:\\program files\\Tortelor\\lsp\\TestRastry.exe", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku TestRastry.exe w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }
            try
            {
                File.Copy("C:\\Tortelor\\lsp\\trk.dll", "c:\\program files\\Tortelor\\lsp\\trk.dll", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku trk.dll w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }
            try
            {
                File.Copy("C:\\Tortelor\\lsp\\curl.exe", "c:\\program files\\Tortelor\\lsp\\curl.exe", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku curl.exe w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }

            try
            {
                File.Copy("C:\\Tortelor\\lsp\\libcurl.dll", "c:\\program files\\Tortelor\\lsp\\libcurl.dll", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku libcurl.dll w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }

            try
            {
                File.Copy("C:\\Tortelor\\lsp\\libeay32.dll", "c:\\program files\\Tortelor\\lsp\\libeay32.dll", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku libeay32.dll w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }

            try
            {
                File.Copy("C:\\Tortelor\\lsp\\libidn-11.dll", "c:\\program files\\Tortelor\\lsp\\libidn-11.dll", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku libidn-11.dll w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }


            try
            {
                File.Copy("C:\\Tortelor\\lsp\\libssl32.dll", "c:\\program files\\Tortelor\\lsp\\libssl32.dll", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku libssl32.dll w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }

            // From here on the copied files are .bat scripts; they are copied as plain files, and
            // nothing in this program runs them.
            try
            {
                File.Copy("C:\\Tortelor\\lsp\\spr_werPF.bat", "c:\\program files\\Tortelor\\lsp\\spr_werPF.bat", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku spr_werPF.bat w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }

            try
            {
                File.Copy("C:\\Tortelor\\lsp\\pob_werPF.bat", "c:\\program files\\Tortelor\\lsp\\pob_werPF.bat", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku pob_werPF.bat w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }


            try
            {
                File.Copy("C:\\Tortelor\\lsp\\spr_werPF_J.bat", "c:\\program files\\Tortelor\\lsp\\spr_werPF_J.bat", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku spr_werPF_J.bat w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }

            try
            {
                File.Copy("C:\\Tortelor\\lsp\\pob_werPF1.bat", "c:\\program files\\Tortelor\\lsp\\pob_werPF1.bat", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku pob_werPF1.bat w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }

            try
            {
                File.Copy("C:\\Tortelor\\lsp\\pob_werPF2.bat", "c:\\program files\\Tortelor\\lsp\\pob_werPF2.bat", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku pob_werPF2.bat w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }

            try
            {
                File.Copy("C:\\Tortelor\\lsp\\pob_werPF_J.bat", "c:\\program files\\Tortelor\\lsp\\pob_werPF_J.bat", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku pob_werPF_J.bat w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }

            try
            {
                File.Copy("C:\\Tortelor\\lsp\\pob_werPF_J1.bat", "c:\\program files\\Tortelor\\lsp\\pob_werPF_J1.bat", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku pob_werPF_J1.bat w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }

            try
            {
                File.Copy("C:\\Tortelor\\lsp\\pob_werPF_J2.bat", "c:\\program files\\Tortelor\\lsp\\pob_werPF_J2.bat", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku pob_werPF_J2.bat w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }

            try
            {
                File.Copy("C:\\Tortelor\\lsp\\pftriangle.bat", "c:\\program files\\Tortelor\\lsp\\pftriangle.bat", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku pftriangle.bat w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }

            try
            {
                File.Copy("C:\\Tortelor\\lsp\\pftriangleAZ.bat", "c:\\program files\\Tortelor\\lsp\\pftriangleAZ.bat", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku pftriangleAZ.bat w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }

            try
            {
                File.Copy("C:\\Tortelor\\lsp\\pftriangleBZ.bat", "c:\\program files\\Tortelor\\lsp\\pftriangleBZ.bat", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku pftriangleBZ.bat w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }

            try
            {
                File.Copy("C:\\Tortelor\\lsp\\triangle.exe", "c:\\program files\\Tortelor\\lsp\\triangle.exe", true); //copy
            }
            catch (Exception e)
            {
                Interaction.MsgBox("Brak pliku triangle.exe w C:\\Tortelor\\lsp", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }
            // This runs last; like the copies above, a failure shows a message. Every file copied
            // above stays in place. The true flag overwrites files that already exist under the TR
            // target.
            try
            {
                // CopyDirectory copies the folder with all of its subfolders and creates the
                // destination path if needed. The different capitalisation of Program Files names
                // the same folder, since Windows paths are case-insensitive.
                My.MyProject.Computer.FileSystem.CopyDirectory("c:\\Tortelor\\TR", "c:\\Program Files\\Tortelor\\TR", true);
            }
            catch (Exception e)
            {
                // This catch also covers failures other than a missing source, such as a denied
                // write, and reports them all with the same message about the TR folder.
                Interaction.MsgBox("Brak katalogu TR w C:\\Tortelor", Microsoft.VisualBasic.MsgBoxStyle.OkOnly);
            }
        }
    }
}
