/*
 * Shows a small wait dialog that, once on screen, posts a stored XML request file to a web address
 * with Basic credentials and saves the reply as resp.xml in the given folder. The constructor only
 * stores the request name, address, credentials and folder. The Shown handler does the work:
 * getResponse reads the file through getXml and sends it, then writeToXml saves the reply. Every
 * failure travels as text starting with "Błąd", which the handler checks before setting
 * ReturnValue1 and closing the form, so the caller reads the result after the dialog is gone.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Windows.Forms;

using System.Net;

namespace Connector
{
    public class FormProgress : Form
    {
        private IContainer components;
        private Label label1;
        string reqName;
        string url;
        string user_name;
        string password;
        string path;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.SuspendLayout();

            this.label1.AutoSize = true;
            this.label1.Location = new Point(53, 26);
            this.label1.Name = "label1";
            this.label1.Size = new Size(86, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Proszę czekać...";

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(195, 62);
            this.Controls.Add((Control)this.label1);            
            this.Name = "FormProgress";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Pobieranie danych";
            this.Shown += new EventHandler(this.FormProgress_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// With no control box and a fixed border, the user cannot close or resize the dialog, so
        /// the Close at the end of FormProgress_Shown is what dismisses it.
        /// </summary>
        public FormProgress(string reqName, string url, string USER_NAME, string PASSWORD, string path)
        {
            this.InitializeComponent();
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.ControlBox = false;

            this.reqName = reqName;
            this.url = url;

            this.user_name = USER_NAME;
            this.password = PASSWORD;
            this.path = path;
        }

        /// <summary>
        /// "ok" when the service replied and resp.xml was saved, "Błąd" when getResponse returned
        /// error text or the reply could not be saved.
        /// </summary>
        public string ReturnValue1 { get; set; }

        /// <summary>
        /// Returns the reply body, or a string made of "Błąd: " and the exception text;
        /// FormProgress_Shown relies on that prefix to tell the two apart.
        /// </summary>
        string getResponse(string _reqName, string _url, string _USER_NAME, string _PASSWORD, string _path)
        {
            string response;

            // An empty or malformed address, or a request file that cannot be read, comes back as
            // error text; nothing is posted then.
            HttpWebRequest request;
            try
            {
                request = WebRequest.Create(_url) as HttpWebRequest;
            }
            catch (Exception ex)
            {
                return "Błąd: " + ex.ToString();
            }

            string req = getXml(_reqName, _path);
            if (req.StartsWith("Błąd: "))
            {
                return req;
            }

            // For user "a" and password "b" the bytes of "a:b" encode to "YTpi", giving "Basic
            // YTpi"; ASCIIEncoding.Default resolves to Encoding.Default, so non-ASCII letters take
            // that encoding's bytes, not ASCII ones.
            string svcCredentials = "Basic " + Convert.ToBase64String(
               System.Text.ASCIIEncoding.Default.GetBytes(_USER_NAME + ":" + _PASSWORD));
            
            // The Authorization header is added by hand below, so the credentials go out with the
            // first POST rather than after a 401 challenge.
            request.PreAuthenticate = true;

            request.ContentType = "text/xml; charset=utf-8";
            request.Method = "POST";
            request.Accept = "text/xml";
                                    
            // The SOAPAction header carries the same address the request is posted to.
            request.Headers.Add("SOAPAction", _url);
            request.Headers.Add("Authorization", svcCredentials);

            try
            {
                using (var sw = new StreamWriter(request.GetRequestStream(), System.Text.Encoding.UTF8))
                {
                    sw.Write(req);
                    sw.Flush();
                    sw.Close();
                }

                HttpWebResponse _response = request.GetResponse() as HttpWebResponse;

                Stream resStream = _response.GetResponseStream();

                // The reply is decoded as UTF-8 unless it begins with a byte-order mark for
                // another encoding.
                StreamReader reader = new StreamReader(resStream);

                response = reader.ReadToEnd();
                // Closing the reply hands its connection back for the next request.
                reader.Close();
                _response.Close();
            }
            catch (Exception ex)
            {
                response = "Błąd: " + ex.ToString();
            }

            return response;
        }

        /// <summary>
        /// Builds the name by plain concatenation: folder "C:\x\" and name "req" give
        /// "C:\x\req.xml". A request file whose own text starts with "Błąd: " would be taken for an
        /// error by getResponse.
        /// </summary>
        static string getXml(string _fileName, string _PATH)
        {
            string response = "";

            try
            {
                response = System.IO.File.ReadAllText(_PATH + _fileName + ".xml");
            }
            catch (Exception ex)
            {
                response = "Błąd: " + ex.ToString();
            }

            return response;
        }

        static void exceptionHandler(string ex) { }

        bool writeToXml(string _res, string _path)
        {
            try
            {
                // The reply always goes to resp.xml in the given folder, whatever the request
                // name, so the path must end with a separator. It is written as UTF-8, as the
                // service sends it.
                System.IO.File.WriteAllText(_path + "resp.xml", _res);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The request runs on the UI thread inside this handler, so the dialog takes no input
        /// until the reply arrives or fails.
        /// </summary>
        private void FormProgress_Shown(object sender, EventArgs e)
        {
            
            string response = getResponse(reqName, url, user_name, password, path);

            // Lower-casing turns "Błąd" into "błąd", so a reply from the service that itself
            // starts with that word in any case is also treated as an error and not saved.
            if (response.ToLower().StartsWith("błąd"))
            {
                exceptionHandler(response);
                ReturnValue1 = "Błąd";
            }
            else if (writeToXml(response, path))
            {
                ReturnValue1 = "ok";
            }
            else
            {
                ReturnValue1 = "Błąd";
            }

            this.Close();
        }

    }
}
