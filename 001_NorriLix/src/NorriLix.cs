/*
 * Routes connect, login, disconnect and document or dictionary queries from any instance of
 * ArchiDMSNET_Class to one static KernelNET, so every instance shares one connection; a second
 * static kernel, kernel_log, holds a separate logging connection. Connect and Connect_log each
 * build a fresh kernel and, when connecting fails but the SQL connection was left open, close it
 * and clear the SqlClient connection pools. The query methods hand their ref description and
 * DataTable arguments straight to the kernel, some adding fixed values for its extra parameters.
 * ComboBoxEx is an owner-drawn combo box that draws an ImageList image before each item's text.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;

namespace NorriLix
{
    public class ArchiDMSNET_Class
    {
        //methods
        public bool Connect_log(ref string desc, string server, string database)
        {
            // Each call builds a new logging kernel and stores it in the static kernel_log, which
            // all instances share.
            kernel_log = new KernelNET();
            bool ret = kernel_log.Connect_log(ref desc, server, database);
            // A failed connect can still leave the connection open, so it is closed and
            // ClearAllPools empties every SqlClient pool in the process, keeping that connection
            // from going back into a pool and being reused.
            if (!ret && kernel_log.sqlConnection.State == System.Data.ConnectionState.Open)
            {
                kernel_log.sqlConnection.Close();
                System.Data.SqlClient.SqlConnection.ClearAllPools();
            }
            return ret;
        }

        public bool Connect(ref string desc, string server, string database, string user_name, string haslo, Boolean TrustNT)
        {
            // Because kernel is static, this replaces the connection for every instance of the
            // class; an open one is closed first.
            if (kernel.connectionState == ConnectionState.Open)
                kernel.DisConnect();
            kernel = new KernelNET();
            bool ret = kernel.Connect(ref desc, server, database, user_name, haslo,TrustNT);
            if (!ret && kernel.sqlConnection.State == System.Data.ConnectionState.Open)
            {
                kernel.sqlConnection.Close();
                System.Data.SqlClient.SqlConnection.ClearAllPools();
            }
            return ret;
        }

        public void DisConnect()
        {
           kernel.DisConnect();
        }

        public ArchiDMSNET_Class()
        {
            // kernel is static, so a new instance shares the kernel, and its connection, of the
            // existing ones; only the first instance creates it.
            if (kernel == null)
                kernel = new KernelNET();
        }

        /// <summary>
        /// Returns Glpodmiot of the first entry in Global.licenses, or an empty string when either
        /// the kernel or the licenses list is null; reading index 0 requires a non-null list to
        /// have at least one entry.
        /// </summary>
        public string Podmiot
        {
            get
            {
                if (kernel != null)
                {
                    if (Global.licenses != null)
                    {
                        return Global.licenses[0].Glpodmiot;
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    return "";
                }

            }
        }

        public string LoginName
        {
            get
            {
                return kernel.DataBaseLogin;
            }
        }

        /// <summary>
        /// The login form opens modally only while the shared kernel's connection is not open, and
        /// it is given that kernel object itself rather than a copy.
        /// </summary>
        public void Login()
        {
            if (kernel.connectionState != ConnectionState.Open)
            {
                ZenriRel.frmLogin frm = new ZenriRel.frmLogin(kernel);
                frm.ShowDialog();
                bool isOk = frm.dialogResult;
            }
        }

        public void LoginOut()
        {
            kernel.DisConnect();
        }


        public ConnectionState connectionState
        {
            get
            {
                return kernel.connectionState;
            }
        }



           #region informacje o dokumencie (GetDocInfo, + inne info synonimy opakowania)
        public void GetDocInfo(ref string desc, ref DataTable dt, int doc_id)
        {
            kernel.GetDocInfo(ref desc, ref dt, doc_id, -1);
        }

        public void GetDocAttribs(ref string desc, ref DataTable dt, int doc_id)
        {
            kernel.GetDocAttribs(ref desc, ref dt, doc_id);
        }

        public int FindDocByName(ref string desc, ref DataTable dt, string name)
        {
            return kernel.Finddocbyname(ref desc, ref dt, name);
        }

        public int FindDocByPath(ref string desc, ref DataTable dt, string path)
        {
            return kernel.FinddocbyPath(ref desc, ref dt, path);
        }

        #endregion
        #region Słownik, +  opakowanie
        /// <summary>
        /// The value the kernel stores through the ref parameter wynik comes back to the caller;
        /// every other kernel argument after AttribID is fixed here.
        /// </summary>
        public void EnumDictEntries(ref string desc, ref DataTable dt, ref int wynik, int AttribID)
        {
            kernel.EnumDictEntries(ref desc, ref dt, ref wynik, AttribID, "0", 0,0,0);
        }
        #endregion

        public string DataBaseName
        {
            get
            {
                return kernel.DataBaseName;
            }
        }
        public string UserName
        {
            get
            {
                return kernel.User;
            }
        }
        public string defRev
        {
            get
            {
                return Global.DefRev;
            }
        }
        /// <summary>
        /// Holds a dialog result, two flags and the last saved document name; LastSavedDoc starts
        /// as an empty string rather than null.
        /// </summary>
        public class frmDoc_RET
        {
            public DialogResult dialogresult;
            public bool bclosecurrentdoc;
            public bool bDelDoc;
            public string LastSavedDoc = "";
        }
    
        /// <summary>
        /// Static, so it is shared by all instances; it stays null until the first constructor or
        /// Connect call creates it.
        /// </summary>
        public static KernelNET kernel = null;
        //wersja dla automatycznego rejestrowania rejestrów
        public static KernelNET kernel_log = null;
        public static int language_id;

    }

    /// <summary>
    /// Setting OwnerDrawFixed makes the control call OnDrawItem for every item, with all items the
    /// same height.
    /// </summary>
    class ComboBoxEx : ComboBox
    {
        public ComboBoxEx()
        {
            this.DrawMode = DrawMode.OwnerDrawFixed;
        }
        private ImageList imageList = null;
        public ImageList ImageList
        {
            get { return imageList; }
            set { imageList = value; }
        }
        protected override void OnDrawItem(DrawItemEventArgs ea)
        {
            ea.DrawBackground();
            ea.DrawFocusRectangle();
            ComboBoxExItem item;
            // ImageList must be set before any item is drawn, because ImageSize is read here,
            // before the try block.
            Size imageSize = imageList.ImageSize;
            Brush brush = new SolidBrush(ea.ForeColor);

            Rectangle bounds = ea.Bounds;
            try
            {
                // The cast throws when an item is not a ComboBoxExItem, and the index lookup
                // throws when ea.Index is -1. In both cases the catch block draws plain text: a
                // string item appears at the left edge with no image, and index -1 shows the
                // control's Text.
                item = (ComboBoxExItem)Items[ea.Index];
                if (item.ImageIndex != -1)
                {
                    imageList.Draw(ea.Graphics, bounds.Left, bounds.Top, item.ImageIndex);
                    // The text is shifted right by the image width so it does not overlap the
                    // image; with 16x16 images it starts 16 pixels from the left.
                    ea.Graphics.DrawString(item.Text, ea.Font, brush, bounds.Left + imageSize.Width, bounds.Top);
                }
                else
                {
                    ea.Graphics.DrawString(item.Text, ea.Font, brush, bounds.Left, bounds.Top);
                }

            }
            catch
            {
                if (ea.Index != -1)
                {
                    ea.Graphics.DrawString(Items[ea.Index].ToString(), ea.Font, brush, bounds.Left, bounds.Top);
                }
                else
                {
                    ea.Graphics.DrawString(this.Text, ea.Font, brush, bounds.Left, bounds.Top);
                }
            }
            // The brush is created for every item drawn, so it is disposed each time; the base
            // call then raises DrawItem for any subscribers.
            brush.Dispose();
            base.OnDrawItem(ea);
        }
    }
}
