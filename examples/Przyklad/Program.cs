/*
 * Logs in with the first four arguments, then prints the user, every column of the document's
 * first info row, and each attribute's name and displayed value. The exit code is 2 for too few
 * arguments, 1 for a failed login or lookup, and 0 for success.
 */
using System;
using System.Data;
using NorriLix;

namespace Przyklad
{
    /// <summary>
    /// Krótki przykład biblioteki: logowanie przez ArchiDMSNET_Class, użytkownik, informacje
    /// o dokumencie i jego atrybuty.
    /// Użycie: Przyklad serwer baza login hasło id_dokumentu
    /// </summary>
    internal static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 5)
            {
                Console.WriteLine("Użycie: Przyklad serwer baza login hasło id_dokumentu");
                return 2;
            }
            var archi = new ArchiDMSNET_Class();
            string desc = "";
            // false: not the trusted connection that frmLogin requests for an empty login.
            if (!archi.Connect(ref desc, args[0], args[1], args[2], args[3], false))
            {
                Console.WriteLine("Błąd logowania: " + desc);
                return 1;
            }
            Console.WriteLine("Użytkownik: " + archi.UserName + " (login " + archi.LoginName + "), baza " + archi.DataBaseName + ", " + archi.Podmiot);

            DataTable dt = null;
            archi.GetDocInfo(ref desc, ref dt, Convert.ToInt32(args[4]));
            // Failure comes back in desc; the || reads dt only when desc is empty, so a table left
            // null by an error is never touched.
            if (desc != "" || dt.Rows.Count == 0)
            {
                Console.WriteLine(desc != "" ? "Błąd: " + desc : "Nie znaleziono dokumentu.");
                archi.DisConnect();
                return 1;
            }
            Console.WriteLine("Dokument:");
            foreach (DataColumn c in dt.Columns) Console.WriteLine("  " + c.ColumnName + ": " + dt.Rows[0][c]);

            archi.GetDocAttribs(ref desc, ref dt, Convert.ToInt32(args[4]));
            Console.WriteLine("Atrybuty:");
            foreach (DataRow r in dt.Rows) Console.WriteLine("  " + r["Name"] + " = " + r["DispValue"]);
            archi.DisConnect();
            return 0;
        }
    }
}
