using System;
using System.Windows.Forms;
using NorriLix;

namespace ZenriRel
{
    public partial class frmLogin : Form
    {
        /// <summary>
        /// True once Connect succeeded; stays false after Anuluj or closing the window.
        /// </summary>
        public bool dialogResult = false;
        private KernelNET kernel;

        public frmLogin(KernelNET kernel)
        {
            InitializeComponent();
            this.kernel = kernel;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string desc = string.Empty;
            // An empty login means a trusted (Windows) connection.
            if (kernel.Connect(ref desc, txtSerwer.Text, txtBaza.Text, txtLogin.Text, txtHaslo.Text, txtLogin.Text == ""))
            {
                dialogResult = true;
                this.Close();
            }
            else
            {
                // as in ArchiDMSNET_Class.Connect, a login refused after the connection opened does not leave it open
                if (kernel.connectionState == System.Data.ConnectionState.Open)
                    kernel.sqlConnection.Close();
                MessageBox.Show(desc, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnAnuluj_Click(object sender, EventArgs e)
        {
            dialogResult = false;
            this.Close();
        }
    }
}
