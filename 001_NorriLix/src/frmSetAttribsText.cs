/*
 * Edits one attribute's display text in every language: Initialize builds a label and text box row
 * per language, loading each box from DispValue at RowIndex of the table named by the language id,
 * and OK writes the boxes back. With the same-value radio on, only the first box is editable and
 * each edit is copied into all boxes. Cancel, deactivation and closing hide the form, and closing
 * is cancelled unless isNormal was set.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace NorriLix
{
    public partial class frmSetAttribsText : Form
    {
        /// <summary>
        /// One table per language, named by the language id; OK writes here, so Initialize must run
        /// first.
        /// </summary>
        DataSet dsAttribs;
        int RowIndex;
        bool isTheSameValue; //czy w wszyystkich warst. te sama wart. atrybutu
        bool isNormal;//czy blokowac form na sile
        public frmSetAttribsText(bool isTheSameValue = false, bool isNormal = false)
        {
            InitializeComponent();
            this.isTheSameValue = isTheSameValue;
            this.isNormal = isNormal;
            
        }
        /// <summary>
        /// A language whose table is missing gets a table holding defaultDispValue in rows 0 to
        /// RowIndex, so RowIndex can be read and written for it too. Read-only state is set
        /// here from the current radio value. The assignment at the end fires CheckedChanged only
        /// if that value actually changes.
        /// </summary>
        public void Initialize(DataSet dsAttribs, int RowIndex, string defaultDispValue = "")
        {
            this.dsAttribs = dsAttribs;
            this.RowIndex = RowIndex;

            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel1.RowStyles.Clear();
            // The previous labels and text boxes are disposed, which also removes them.
            while (tableLayoutPanel1.Controls.Count > 0)
                tableLayoutPanel1.Controls[0].Dispose();
            tableLayoutPanel1.RowCount = Global.LangTypes.Count;

            int i = 0;
            foreach (Global.Lang lang in Global.LangTypes.Values)
            {
                DataTable dt = dsAttribs.Tables[lang.Language_ID.ToString()];
                if (dt == null)//gdy wartosc nie zostala jeszcze wczytana i jest zdefiniowana tylko w layerSet
                {
                    dt = new DataTable(lang.Language_ID.ToString());
                    DataColumn dc = new DataColumn("language_id", Type.GetType("System.Int32"));
                    dt.Columns.Add(dc);
                    dc = new DataColumn("dispValue", Type.GetType("System.String"));
                    dt.Columns.Add(dc);
                    while (dt.Rows.Count <= RowIndex)
                    {
                        DataRow row = dt.NewRow();
                        row["language_id"] = lang.Language_ID;
                        row["dispValue"] = defaultDispValue;
                        dt.Rows.Add(row);
                    }
                    dsAttribs.Tables.Add(dt);
                }

                var label1 = new Label();
                label1.Name = "label_" + lang.Language_ID.ToString();
                label1.Text = lang.Name;
                label1.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
                tableLayoutPanel1.Controls.Add(label1, 0, i);

                var t = new TextBox();
                t.Name = "textbox_" + lang.Language_ID.ToString();
                t.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
                tableLayoutPanel1.Controls.Add(t, 1, i);
                // Text is loaded before the handler is attached, so filling a box does not copy
                // its value over the others.
                t.Text = dt.Rows[RowIndex]["DispValue"].ToString();
                t.TextChanged += new EventHandler(t_TextChanged);
                if (rbtnTheSameValue.Checked)
                {
                    if (i>0)
                        t.ReadOnly = true;
                }

                i++;
            }
            tableLayoutPanel1.ResumeLayout();

            rbtnTheSameValue.Checked = isTheSameValue;
        }

        private void t_TextChanged(object sender, EventArgs e)
        {
            // Copies the sender's text into every box while one value is shared.
            if (rbtnTheSameValue.Checked)
            {
                for(int i=0;i<tableLayoutPanel1.RowCount;i++)
                {
                    var t = tableLayoutPanel1.GetControlFromPosition(1, i) as TextBox;
                    if (t != null)
                    {
                        t.Text = ((TextBox)sender).Text;
                    }

                }
            }
        }

        private void frmTop_Deactivate(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void frmTop_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unless isNormal, the close is cancelled for every reason, so Close from Anuluj also
            // only hides.
            if(isNormal == false)
                e.Cancel = true;

            this.Hide();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Hide();
        }

        private void btnAnuluj_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            foreach (Global.Lang lang in Global.LangTypes.Values)
            {
                DataTable dt = dsAttribs.Tables[lang.Language_ID.ToString()];
                // Boxes are found by their Initialize name among the panel's direct children; a
                // language without a box is skipped.
                Control[] c = tableLayoutPanel1.Controls.Find("textbox_" + lang.Language_ID.ToString(), false);
                if (c.Length != 0)
                {
                    var t = c[0] as TextBox;
                    dt.Rows[RowIndex]["DispValue"] = t.Text;
                }
            }
            // Commits all tables of the DataSet, not only the edited rows.
            dsAttribs.AcceptChanges();
            
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }
        //ustawia czy wartosc dla atrybutu w static ma to byc ta samo we wszyystkich warstwach
        private void rbtnTheSameValue_CheckedChanged(object sender, EventArgs e)
        {
            // Existing texts are not made equal until the next edit.
            for (int i = 0; i < tableLayoutPanel1.RowCount; i++)
            {
                var t = tableLayoutPanel1.GetControlFromPosition(1, i) as TextBox;
                if (t != null)
                {
                    if (rbtnTheSameValue.Checked)
                    {
                        if (i > 0)
                            t.ReadOnly = true;
                    }
                    else
                    {
                        t.ReadOnly = false;
                    }
                }

            }
        }
    }
}
