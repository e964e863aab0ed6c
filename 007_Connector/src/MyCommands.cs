/*
 * Adds AutoCAD commands that each send one fixed XML request file from PATH to one web service and
 * write the reply to a fixed file beside it. Initialize reads the seven service addresses from the
 * registry when the plug-in loads. Before each call, login asks for a user name and password
 * through LoginForm unless both are already held in static fields, where they stay until Wyloguj
 * or a 401 reply clears them. Address, file and network failures come back from getResponse as
 * text starting with "Błąd: ", and the commands write that text to the reply file just as they
 * would a real reply.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Autodesk.AutoCAD.Runtime;

using System.Windows;


using System.Net;

using Microsoft.Win32;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;


namespace Connector
{
    public class MyCommands : IExtensionApplication
    {
        /// <summary>
        /// Request files are read from this folder and replies are written to it. Names are
        /// appended directly, so the path must end with a backslash: "reqpokl" gives
        /// C:\tortelor\LSP\reqpokl.xml.
        /// </summary>
        static string PATH = @"C:\tortelor\LSP\";
        static string WERSJA = "3.2.2";

        /// <summary>
        /// Filled by readConfig at load; an address that was never read stays empty, and a command
        /// using it gets error text instead of sending anything.
        /// </summary>
        static string URL_POKLADY_WS = "";
        static string URL_POZIOMY_WS = "";
        static string URL_PARCELE_WS = "";
        static string URL_PROBY_WS = "";
        static string URL_DICT_VAL_WS = "";
        static string URL_DICT_LIST_WS = "";
        static string URL_PROBY_IMP = "";

        /// <summary>
        /// Shared by every command for the whole session; null means not logged in, and login fills
        /// both.
        /// </summary>
        static string USER_NAME;
        static string PASSWORD;
        
        /// <summary>
        /// AutoCAD calls this when it loads the assembly, so the addresses are set before any
        /// command runs.
        /// </summary>
        public void Initialize()
        {
            readConfig();
        }

        public void Terminate()
        {
            
        }

        /// <summary>
        /// Modal: the command cannot be started transparently while another command is active. It
        /// reads reqpokl.xml from PATH.
        /// </summary>
        [CommandMethod("WSPoklady", CommandFlags.Modal)]
        public void WSPoklady()
        {
            if (login())
            {
                string reqName = "reqpokl";
                string url = URL_POKLADY_WS;

                string response = getResponse(reqName, url);

                // Runs even when getResponse failed, so respokl.xml then holds the "Błąd: " text
                // in place of a reply.
                writeToXml(response, "respokl");
            }
        }

        [CommandMethod("WSPoziomy", CommandFlags.Modal)]
        public void WSPoziomy()
        {
            if (login())
            {
                string reqName = "reqpoz";
                string url = URL_POZIOMY_WS;

                string response = getResponse(reqName, url);

                writeToXml(response, "resppoz");
            }
        }

        [CommandMethod("WSParcele", CommandFlags.Modal)]
        public void WSParcele()
        {
            if (login())
            {
                string reqName = "reqpar";
                string url = URL_PARCELE_WS;

                string response = getResponse(reqName, url);

                writeToXml(response, "resppar");
            }
        }
        
        [CommandMethod("WSProby", CommandFlags.Modal)]
        public void WSProby()
        {
            if (login())
            {
                string reqName = "req";
                string url = URL_PROBY_WS;

                string response = getResponse(reqName, url);

                // The reply name resp is the same file name FormProgress uses for its own reply in
                // the folder it is given.
                writeToXml(response, "resp");
            }
         
        }

        [CommandMethod("WSSlownikList", CommandFlags.Modal)]
        public void WSSlownikList()
        {
            if (login())
            {
                string reqName = "reqslow";
                string url = URL_DICT_LIST_WS;

                string response = getResponse(reqName, url);

                writeToXml(response, "respslow");
            }
        }

        [CommandMethod("WSSlownik", CommandFlags.Modal)]
        public void WSSlownik()
        {
            if (login())
            {
                string reqName = "reqslowart";
                string url = URL_DICT_VAL_WS;

                string response = getResponse(reqName, url);

                writeToXml(response, "respslowart");
            }
        }

        [CommandMethod("WSProbyImp", CommandFlags.Modal)]
        public void WSProbyImp()
        {
            if (login())
            {
                string reqName = "reqprbimp";
                string url = URL_PROBY_IMP;

                string response = getResponse(reqName, url);

                // The commands above follow the same pattern, differing only in the request file,
                // the address and the reply file.
                writeToXml(response, "resprbimp");
            }
        }


        /// <summary>
        /// Clearing the cached credentials makes the next WS command show the login dialog again.
        /// </summary>
        [CommandMethod("Wyloguj", CommandFlags.Modal)]
        public void Wyloguj()
        {
            Logout();
        }

        [CommandMethod("WSWersja", CommandFlags.Modal)]
        public void WSWersja()
        {
            MessageBox.Show("Wersja " + WERSJA);
        }

        /// <summary>
        /// Lets the user check what readConfig loaded; an address that failed to load shows as
        /// blank after its label.
        /// </summary>
        [CommandMethod("AdresyWS", CommandFlags.Modal)]
        public void AdresyWS()
        {
            MessageBox.Show("URL_POKLADY_WS: " + URL_POKLADY_WS + "\nURL_POZIOMY_WS: " + URL_POZIOMY_WS + 
                "\nURL_PARCELE_WS: " + URL_PARCELE_WS + "\nURL_PROBY_WS: " + URL_PROBY_WS +
                "\nURL_DICT_VAL_WS: " + URL_DICT_VAL_WS + "\nURL_DICT_LIST_WS: " + URL_DICT_LIST_WS +
                "\nURL_PROBY_IMP: " + URL_PROBY_IMP);
        }


        //---------------------------------------------------------
        //private methods
        //---------------------------------------------------------

        static bool login()
        {
            // The dialog appears when either value is missing; both values are then replaced by
            // what the form returns.
            if (USER_NAME == null || PASSWORD == null)
            {
                LoginForm frm = new LoginForm();
                frm.ShowDialog();

                USER_NAME = frm.ReturnValue1;
                PASSWORD = frm.ReturnValue2;

                // A null from the form for either value stops the command; a non-null one stays
                // cached, and the dialog appears again on the next command.
                if (USER_NAME == null || PASSWORD == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the cached USER_NAME and PASSWORD, so login must have succeeded first.
        /// </summary>
        static string getResponse(string reqName, string url)
        {
            string response;

            // An empty or malformed address comes back as error text, like the failures below.
            HttpWebRequest request;
            try
            {
                request = WebRequest.Create(url) as HttpWebRequest;
            }
            catch (System.Exception ex)
            {
                return "Błąd: " + ex.ToString();
            }

            // A missing or unreadable request file stops the call; its error text is the reply.
            string req = getXml(reqName);
            if (req.StartsWith("Błąd: "))
            {
                return req;
            }

            // ASCIIEncoding.Default resolves to Encoding.Default, so the bytes of "user:password"
            // follow that encoding; user "a" with password "b" gives "Basic YTpi".
            string svcCredentials = "Basic " + Convert.ToBase64String(ASCIIEncoding.Default.GetBytes(USER_NAME + ":" + PASSWORD));
      
            request.PreAuthenticate = true;

            request.ContentType = "text/xml; charset=utf-8";
            request.Method = "POST";
            request.Accept = "text/xml";
            
            request.Headers.Add("SOAPAction", url);
            request.Headers.Add("Authorization", svcCredentials);

            try
            {
                using (var sw = new StreamWriter(request.GetRequestStream(),Encoding.UTF8))
                {
                    sw.Write(req);
                    sw.Flush();
                    sw.Close();
                }

                HttpWebResponse _response = request.GetResponse() as HttpWebResponse;
     
                Stream resStream = _response.GetResponseStream();
                                        
                StreamReader reader = new StreamReader(resStream);
                
                response = reader.ReadToEnd();
                // Closing the reply hands its connection back for the next request.
                reader.Close();
                _response.Close();
            }
            catch (WebException ex) //401 
            {
                // A rejected login is recognised by both the protocol-error status and "401" in
                // the message text; other HTTP errors go straight to the error text below.
                if (ex.Status == WebExceptionStatus.ProtocolError && ex.Message.Contains("401"))
                {
                    // Dropping the credentials makes the next command ask for them again instead
                    // of resending the rejected pair.
                    Logout();
                    MessageBox.Show("Nieprawidłowan nazwa użytkownia i/lub hasło.", "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                // The rejection is still returned as error text, so the command writes it to its
                // reply file after the message box.
                response = "Błąd: " + ex.ToString();
            }
            catch (System.Exception ex)
            {
                response = "Błąd: " + ex.ToString();
            }
         
            return response;
        }

        static void Logout()
        {
            USER_NAME = null;
            PASSWORD = null;            
        }

        static string getXml(string fileName)
        {
            string response = "";

            try
            {
                // Name "reqpokl" gives PATH + "reqpokl.xml"; any read failure turns into "Błąd: "
                // text, which getResponse checks for.
                response = File.ReadAllText(PATH + fileName + ".xml");
            }
            catch (System.Exception ex)
            {                
                response = "Błąd: " + ex.ToString();                
            }

            return response;
        }

        static void exceptionHandler(string ex)
        {
        }

        /// <summary>
        /// Overwrites any earlier reply with the same name. When the file cannot be written it
        /// shows why and returns false.
        /// </summary>
        static bool writeToXml(string res, string filename)
        {
            try
            {
                // "respokl" becomes PATH + "respokl.xml", written with File.WriteAllText's UTF-8
                // default.
                File.WriteAllText(PATH + filename + ".xml",res);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Nie udało się zapisać odpowiedzi do pliku " + PATH + filename + ".xml.\n" + ex.Message, "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the seven addresses from one registry key in read-only mode and reports progress
        /// on the active drawing's command line.
        /// </summary>
        private void readConfig()
        {
            Microsoft.Win32.RegistryKey HKCU;            
            Microsoft.Win32.RegistryKey subkey;

            string registryKeyPath = "Software\\Syvafen";

            // The messages go to the open document's command line; with no drawing open (a load at
            // start-up) there is none, and the addresses are read all the same.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc == null ? null : doc.Editor;
            ed?.WriteMessage("Otwieram klucze rejestru\n");

            // Opens the hive under HKEY_USERS\.Default, not the hive of the user running AutoCAD.
            HKCU = Registry.Users;
            subkey = HKCU.OpenSubKey(".Default\\" + registryKeyPath, false);

            try
            {
                // The values are read in this order and a missing value throws on ToString, so the
                // addresses before it keep what was read and the rest stay empty; a missing key
                // fails on the first line and leaves all seven empty.
                URL_POKLADY_WS = subkey.GetValue("URL_POKLADY_WS").ToString();
                URL_POZIOMY_WS = subkey.GetValue("URL_POZIOMY_WS").ToString();
                URL_PARCELE_WS = subkey.GetValue("URL_PARCELE_WS").ToString();
                URL_PROBY_WS = subkey.GetValue("URL_PROBY_WS").ToString();
                URL_DICT_VAL_WS = subkey.GetValue("URL_DICT_VAL_WS").ToString();
                URL_DICT_LIST_WS = subkey.GetValue("URL_DICT_LIST_WS").ToString();
                URL_PROBY_IMP = subkey.GetValue("URL_PROBY_IMP").ToString();

                ed?.WriteMessage("Konfiguracja została wczytana pomyślnie");
            }
            catch (System.Exception)
            {
                ed?.WriteMessage("[ERR]: Wystąpił błąd podczas ładowania listy adresów - sprawdź konfigurację.");
            }
            
            // Closing happens after the try, whether or not the reads succeeded; a key that was
            // never found is skipped.
            if (subkey != null)
                subkey.Close();

        
        }
    }
}
