/*
 * Ensures a fixed folder under Program Files exists, then reads lista1.txt from the working
 * directory and deletes each file path listed on its lines. Only an unreadable list is reported,
 * by a message box; every other failure is silently ignored, and each deletion has its own try so
 * one bad path does not stop the rest.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace usun2
{
    [StandardModule()]
    internal sealed class Module1
    {
        [STAThread()]
        public static void Main()
        {
            string a;
            // An empty result means no matching file, so MkDir also runs when the folder exists
            // but is empty; its error is then caught.
            a = FileSystem.Dir("c:\\program files\\Tortelor\\lsp\\*.*", FileAttribute.Normal);
            if (string.IsNullOrEmpty(a))
            {
                try
                {
                    FileSystem.MkDir("c:\\program files\\Tortelor\\lsp");
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    var ex1 = ex;
                    ProjectData.ClearProjectError();
                }
            }
            var lista = "";
            try
            {
                lista = usun2.My.MyProject.Computer.FileSystem.ReadAllText("lista1.txt");
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex1 = ex;
                Interaction.MsgBox("brak pliku lista1.txt");
                ProjectData.ClearProjectError();
            }
            // lista stays empty after a failed read, so nothing is deleted.
            if (lista.Length > 0 && Operators.CompareString(lista, null, false) != 0)
            {
                var nn = lista.Split('\n');
                int i;
                var loopTo = checked(nn.Length - 1);
                for (i = 0; i <= loopTo; i++)
                {
                    try
                    {
                        string aa;
                        // Splitting on '\n' leaves the '\r' of CRLF lines, which is trimmed here;
                        // a blank trailing line makes Delete throw, which is caught.
                        aa = nn[i].ToString().TrimEnd('\r');
                        System.IO.File.Delete(aa);
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        var ex1 = ex;
                        ProjectData.ClearProjectError();
                    }
                }
            }
        }
    }
}
