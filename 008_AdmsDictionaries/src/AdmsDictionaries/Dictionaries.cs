/*
 * Reads connection values and dictionary-name-to-ID mappings from settings.xml beside the
 * assembly, opens one database session through KernelNET, and turns dictionary queries into
 * ArrayLists of strings. The constructor must run first, because it fills rootNode and the
 * connection that each public method checks before use. Reported failures are appended to a log
 * file in the temp folder; the two read methods then return null, and the update method returns
 * the message in its list.
 */
using NorriLix;
using System;
using System.IO;
using System.Data;
using System.Reflection;
using System.Xml;
using System.Collections;

namespace AdmsDictionaries
{
    public class Dictionaries
    {
        KernelNET kernelCSS;
        /// <summary>
        /// Stays null when settings.xml is missing. That path also leaves the connection null, and
        /// each query method checks the connection before touching this node.
        /// </summary>
        XmlNode rootNode;
        public Dictionaries(ref string desc)
        {
            kernelCSS = new KernelNET();

            XmlDocument doc = new XmlDocument();
            string driv_dir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);            
            string driv_path = System.IO.Path.Combine(driv_dir, "settings.xml");
            if (System.IO.File.Exists(driv_path) == false)
            {
                desc = "Wymagany plik konfiguracyjny 'settings.xml' obok pliku DLL.";
                AddLog(desc);
                return;
            }

            doc.Load(driv_path);

            rootNode = doc.DocumentElement;

            string Server = string.Empty;
            string Database = string.Empty;
            string Login = string.Empty;
            string Pass = string.Empty;
            bool TrustNT = false;

            // Only the four connection elements are read here, and a repeated element overwrites
            // the earlier value; the dictionary mapping elements are skipped until
            // GetAdmsDictionary searches them.
            foreach (XmlNode childNode in rootNode.ChildNodes)
            {
                if (childNode.Name == "server")
                {
                    // InnerText decodes entity escaping, e.g. "a&amp;b" gives "a&b".
                    Server = childNode.InnerText;
                }
                else if (childNode.Name == "database")
                {
                    Database = childNode.InnerText;
                }
                else if (childNode.Name == "login")
                {
                    Login = childNode.InnerText;
                }
                else if (childNode.Name == "pass")
                {
                    Pass = childNode.InnerText;
                }
            }

            // TrustNT stays false, so Connect takes the SQL login branch with Login and Pass. Its
            // numeric return code is ignored.
            kernelCSS.Connect(ref desc,
                Server,
                Database,
                Login,
                Pass,
                TrustNT);

            // Connect writes desc only on failure, so this test treats any non-empty desc as a
            // failed connection and assumes the caller passed an empty string.
            if (desc != "")
            {
                AddLog(desc);
                return;
            }
        }

        /// <summary>
        /// Opens the log file in append mode on each call and closes it at once, creating it on
        /// first use; each message becomes one line prefixed by the local time and three spaces.
        /// </summary>
        private void AddLog(string str)
        {
            string driv_dir = System.IO.Path.GetTempPath();
            string driv_path = System.IO.Path.Combine(driv_dir, "AdmsDictionariesError_log" + ".txt");
            TextWriter lfs = new StreamWriter(driv_path, true);

            string rp = DateTime.Now.ToString() + "   " + str;

            lfs.WriteLine(rp);
            lfs.Close();
        }

        public ArrayList GetAdmsDictionary(string kopalnia, string slownik)
        {
            if (kernelCSS.sqlConnection == null || kernelCSS.sqlConnection.State != ConnectionState.Open)
            {
                this.AddLog("Brak połączenia z bazą danych.");
                return null;
            }
            int AttribID = 0;
            // Example: kopalnia "abc" and slownik "Xyz" give the key "ABC_xyz", which must equal
            // an element name exactly, since the comparison is ordinal. The first matching element
            // wins.
            string piona = kopalnia.ToUpper() + "_" + slownik.ToLower();
            foreach (XmlNode childNode in rootNode.ChildNodes)
            {
                if (childNode.Name == piona)
                {
                    // Non-numeric text throws FormatException.
                    AttribID = Convert.ToInt32(childNode.InnerXml);
                    break;
                }
            }
            // With no matching node the missing mapping is logged and nil is returned.
            if (AttribID == 0)
            {
                // An element whose text is 0 also lands here, because 0 doubles as the not-found
                // marker.
                this.AddLog("Brak słownika " + piona + " w pliku settings.xml.");
                return null;
            }

            string desc = string.Empty;
            DataTable dt = null;
            int wynik = 0;
            ArrayList al = new ArrayList();

            kernelCSS.EnumDictEntries(ref desc, ref dt, ref wynik, AttribID, "0", 0, 0, 0);
            if (desc != "")
            {
                this.AddLog(desc);
                return null;
            }
            // dt is never null here because EnumDictEntries always replaces it first. Only rows
            // whose GrupTile equals slownik ignoring case are kept, so slownik "Xyz" keeps "XYZ"
            // and "xyz" rows. An empty list means the query ran but nothing matched.
            foreach (DataRow myRow in dt.Rows)
            {
                if (slownik.ToUpper() == myRow["GrupTile"].ToString().ToUpper())
                {
                    al.Add(myRow["Value"].ToString());
                }
            }
            return al;
        }


        public ArrayList MjzGetAdmsDictionary(string paleta, 
                                                string zaklad_nazwa, 
                                                    string poklad,
                                                        string ignorowane)
        {
            if (kernelCSS.sqlConnection == null || kernelCSS.sqlConnection.State != ConnectionState.Open)
            {
                this.AddLog("Brak połączenia z bazą danych.");
                return null;
            }

            string desc = string.Empty;
            DataTable dt = null;

            ArrayList al = new ArrayList();

            kernelCSS.MjzEnumDictEntries(ref desc, ref dt, paleta, zaklad_nazwa, poklad, ignorowane);
            if (desc != "")
            {
                this.AddLog(desc);
                return null;
            }
            foreach (DataRow myRow in dt.Rows)
            {
                al.Add(myRow[0].ToString());
            }
            return al;
        }

        /// <summary>
        /// Never returns null: an empty list means success, and a one-element list carries the
        /// logged error message.
        /// </summary>
        public ArrayList MjzUpdateDictEntriess(string name, 
                                                string ignoruj)
        {
            string desc = string.Empty;

            ArrayList al = new ArrayList();

            if (kernelCSS.sqlConnection == null || kernelCSS.sqlConnection.State != ConnectionState.Open)
            {
                desc = "Brak połączenia z bazą danych.";
                this.AddLog(desc);
                al.Add(desc);
                return al;
            }

            kernelCSS.MjzUpdateDictEntriess(ref desc, name, ignoruj);

            if (desc != "")
            {
                this.AddLog(desc);
                al.Add(desc);
                return al;
            }
            return al;
        }
    }
}
