/*
 * Lets the user pick values for one dictionary attribute from a tree and writes them back into
 * grid rows. Initialize stores the attribute, the preselected values, the grid and the edited
 * cell, then fillAttribs loads the entries, grouped by group title, and marks those already
 * chosen. OK picks a write-back path by windowType: search sets the cell or the attribute's block
 * of grid rows, new-object rebuilds every language table from the checked dictionary ids and
 * raises ClickOK. Both find the attribute's rows as a contiguous block by attrib_id and add values
 * by cloning rows right after it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using ZenriRel;
using static NorriLix.ArchiDMSNET_Class;

namespace NorriLix
{
    /// <summary>
    /// Pairs a display text with a value and an image index; ToString returns the text, so list
    /// controls that show items by ToString show Text. The shorter constructors leave value empty
    /// and image index -1.
    /// </summary>
    class ComboBoxExItem
    {
        private string _text;
        private int _imageIndex;
        private string _value;
        public string Text { get { return _text; } set { _text = value; } }
        public int ImageIndex { get { return _imageIndex; } set { _imageIndex = value; } }
        public string Value { get { return _value; } set { _value = value; } }
        public ComboBoxExItem() : this("") { }
        public ComboBoxExItem(string text) : this(text, "", -1) { }
        public ComboBoxExItem(string text, string value, int imageIndex) {
            _text = text;
            _imageIndex = imageIndex;
            _value = value;
        }
        public override string ToString() { return _text; }
    }

    public partial class frmSetAttribs : Form
    {
        /// <summary>
        /// Raised only by the new-object path, after all language tables are rebuilt and before the
        /// form hides.
        /// </summary>
        public event System.EventHandler ClickOK;
        int windowType;
        /// <summary>
        /// Texts to preselect, matched by key against each entry's text; fillAttribs reads it, so
        /// Initialize sets it first.
        /// </summary>
        System.Collections.Hashtable hsValuesIput;
        int attrib_id;
        int MultiSelect;
        int current_language_id;
        /// <summary>
        /// Cell being edited; its RowIndex locates the attribute's row block, and single-select
        /// search writes the result into its Value.
        /// </summary>
        DataGridViewTextBoxCell dgbtbx; 
        /// <summary>
        /// Its DataSource is cast to a DataTable in search mode but to a DataSet of per-language
        /// tables in new-object mode, so the caller must bind the matching type.
        /// </summary>
        DataGridView dgv;
        private Dictionary<string, string> msgDict = new Dictionary<string, string>();


        //Window Type: 0 dla searcha, 1 dla nowego obiektu
        public frmSetAttribs(int windowType = 0)
        {
            InitializeComponent();
            this.windowType = windowType; 
            
            // With UpdateSettings set, Upgrade carries saved settings forward and the flag is
            // saved as false, so this runs once; the stored size is then applied.
            if(frmSetAttribs_settings.Default.UpdateSettings)
            {
                frmSetAttribs_settings.Default.Upgrade();
                frmSetAttribs_settings.Default.UpdateSettings = false;
                frmSetAttribs_settings.Default.Save();
            }
            this.Size = frmSetAttribs_settings.Default.Size;
        }

        public void Initialize( int attrib_id,int MultiSelect, System.Collections.Hashtable hsValuesIput, DataGridView dgv, DataGridViewTextBoxCell dgbtbx, int current_language_id)
        {
            // Check boxes are set before fillAttribs so the Checked state it gives preselected
            // nodes shows; any nonzero MultiSelect turns them on.
            trvAttribs.CheckBoxes = Convert.ToBoolean(MultiSelect);
  
            this.attrib_id = attrib_id;
            this.MultiSelect = MultiSelect;
            this.hsValuesIput = hsValuesIput; //wartosci wejsciowe
            this.current_language_id = current_language_id;
            this.dgbtbx = dgbtbx;
            this.dgv = dgv;
            fillAttribs(attrib_id, current_language_id);
        }

        public string GetSelectedValue
        {
            get{
                string value = "";
                // Leaves built by fillAttribs never get a Name, while group nodes carry their
                // title as Name, so only a selected leaf yields text.
                if (trvAttribs.SelectedNode != null)
                    if (trvAttribs.SelectedNode.Name == "")
                        value = trvAttribs.SelectedNode.Text;
                return value;
            }
        }

        private void fillAttribs(int attrib_id, int current_language_id)
        {
            trvAttribs.Nodes.Clear();
            string msg = "";
            DataTable dt = null;
            kernel.Enumdictentries(ref msg, ref dt, attrib_id, "0", 0, current_language_id, 0);
            // On a lookup error the tree stays empty after the message.
            if (msg != "")
            {
                MessageBox.Show(msg, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // An entry with empty gruptile becomes a root leaf, others go under a root group found
            // again by Name. Rows (A,''), (B,'G'), (C,'G') give root A, then G holding B and C.
            foreach (DataRow r in dt.Rows)
            {
                string gruptile = r["gruptile"].ToString();
                string value = r["value"].ToString();
                string dicid = r["dic_ID"].ToString();
                var tn = new TreeNode(value);
                tn.ImageKey = "nofile.bmp";
                tn.SelectedImageKey = "nofile_lupka.bmp";
                // This dic_ID string becomes the hashtable value in AddCheckedChildNodes, which
                // the new-object path matches.
                tn.Tag = dicid;
                if (dt.Columns.Contains("description")) { tn.ToolTipText = r["description"].ToString(); }
                if (gruptile == "")
                {
                    trvAttribs.Nodes.Add(tn);
                }
                else
                {
                    TreeNode groupTn = null;
                    if (trvAttribs.Nodes.ContainsKey(gruptile))
                    {
                        groupTn = trvAttribs.Nodes[gruptile];
                    }
                    else
                    {
                        // A group is created at its first entry, so it takes that entry's place
                        // among the roots and that entry's Tag and tooltip.
                        groupTn = new TreeNode(gruptile);
                        groupTn.ImageKey = "pri_close.bmp";
                        groupTn.SelectedImageKey = "pri_lupka.bmp";
                        groupTn.Name = gruptile;
                        trvAttribs.Nodes.Add(groupTn);
                        groupTn.Tag = dicid;
                        if (dt.Columns.Contains("description")) { groupTn.ToolTipText = r["description"].ToString(); }
                    }
                    groupTn.Nodes.Add(tn);
                }

                // In single-select mode the last matching entry ends up selected; in multi-select
                // every match is checked and scrolled into view.
                if (MultiSelect == 0)
                {
                    if (this.hsValuesIput.ContainsKey(value))
                    {
                        this.trvAttribs.SelectedNode = tn;
                    }

                }
                else
                {
                    if (this.hsValuesIput.ContainsKey(value))
                    {
                        tn.Checked = true;
                        tn.EnsureVisible();
                    }
                }
            }
        }
        private void btnAnuluj_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Any other windowType does nothing and the form stays shown.
            if(windowType == 0)
            {
                SetAttribsForSearch();
            }
            else if (windowType == 1)
            {
                SetAttribsForNewObject();
            }
        }

        private void SetAttribsForNewObject()
        {
            string msg = "";
            DataSet ds = (DataSet)dgv.DataSource;
            System.Collections.Hashtable newAttribsHt = AddCheckedChildNodes(trvAttribs);
            // The block is found in the first table only, and the same indexes are used in every
            // language table, so all tables must hold the attribute rows in the same order.
            int[] rowsIndexes = GetRowsIndexesForAttrib(ds.Tables[0], dgbtbx.RowIndex);
            int rowIndex = rowsIndexes[0];

            // Each language table shrinks the block to its first row with empty DispValue, then
            // reads the dictionary in that language so the stored text is translated.
            foreach (Global.Lang l in Global.LangTypes.Values)
            {
                ds.Tables[l.Language_ID.ToString()].Rows[rowIndex]["DispValue"] = "";
                for (int i = 1; i < rowsIndexes.Length; i++)
                {
                    ds.Tables[l.Language_ID.ToString()].Rows[rowsIndexes[i]].Delete();
                }
                ds.Tables[l.Language_ID.ToString()].AcceptChanges();

                DataTable dt = null;
                kernel.Enumdictentries(ref msg, ref dt, attrib_id, "0", 0, l.Language_ID, 0);
                // Returning here leaves earlier tables changed, skips ClickOK and keeps the form
                // shown.
                if (msg != "")
                {
                    MessageBox.Show(msg, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // counter counts rows filled past the first: with checked ids 4 and 9 in
                // dictionary order, 4 goes to rowIndex and 9 to a clone at rowIndex + 1. Order
                // follows the dictionary, not the checking.
                int counter = -1;
                foreach (DataRow r in dt.Rows)
                {
                    int dicId = Convert.ToInt32(r["Dic_id"]);
                    string value = r["value"].ToString();
                    if (newAttribsHt.ContainsValue(dicId.ToString()))
                    {
                        
                        if (counter == -1)
                        {
                            counter++;
                            ds.Tables[l.Language_ID.ToString()].Rows[rowIndex]["DispValue"] = value;
                            ds.Tables[l.Language_ID.ToString()].Rows[rowIndex]["Dic_ID"] = dicId;
                        }
                        else
                        {
                            CloneRowDt(ds.Tables[l.Language_ID.ToString()], rowIndex + counter);
                            counter++;
                            ds.Tables[l.Language_ID.ToString()].Rows[rowIndex + counter]["DispValue"] = value;
                            ds.Tables[l.Language_ID.ToString()].Rows[rowIndex + counter]["Dic_ID"] = dicId;
                        }
                    }

                }
                ds.Tables[l.Language_ID.ToString()].AcceptChanges();

            }

            if (ClickOK != null)
            {
                ClickOK(this, new EventArgs());
            }

            this.Hide();
        }

        private void SetAttribsForSearch()
        {

            if (MultiSelect == 0)
            {

                if (trvAttribs.SelectedNode == null)
                {
                    dgbtbx.Value = "";
                }
                else
                {
                    // A group header is not a value, so it gives "" like no selection.
                    dgbtbx.Value = GetSelectedValue;
                }
            }
            else //multiselect
            {
                // Kept texts are removed from newAttribsHt as existing rows are matched; whatever
                // remains is added as new rows afterwards.
                System.Collections.Hashtable newAttribsHt = AddCheckedChildNodes(trvAttribs);

                DataTable objAttribs = (DataTable)dgv.DataSource;
                int[] rowsIndexes = GetRowsIndexesForAttrib(objAttribs, dgbtbx.RowIndex);
                int firstRowIndex = rowsIndexes[0];

                //modyfikuje wartosci dla wszystkich 
                //dotychczsowych atrybutow
                for (int i = 0; i < rowsIndexes.Length; i++)
                {
                    int rowIndex2 = rowsIndexes[i];
                    string dispValue = objAttribs.Rows[rowIndex2]["DispValue"].ToString();
                    if (newAttribsHt.ContainsKey(dispValue))
                    {
                        newAttribsHt.Remove(dispValue);//wartosc bez zmiany
                    }
                    else
                    {
                        // The first row is never deleted: it takes one remaining checked text with
                        // operator "=", or stays empty with no operator. Breaking right after
                        // Remove ends the enumeration before it continues.
                        if (i == 0)//modyfikacja wartosci
                        {
                            objAttribs.Rows[firstRowIndex]["DispValue"] = "";
                            objAttribs.Rows[firstRowIndex]["operator"] = "";
                            foreach (string str in newAttribsHt.Keys)
                            {
                                objAttribs.Rows[firstRowIndex]["DispValue"] = str;
                                objAttribs.Rows[firstRowIndex]["operator"] = "="; //domyslny operator w multiselect
                                newAttribsHt.Remove(str);
                                break;
                            }

                        }
                        else//wartosc jest nieaktualna
                        {
                            // A later row holding the text just moved into the first row is a
                            // duplicate; its operator is copied to the first row before it is
                            // deleted.
                            if (objAttribs.Rows[firstRowIndex]["DispValue"].ToString() == objAttribs.Rows[rowIndex2]["DispValue"].ToString())
                            {
                                objAttribs.Rows[firstRowIndex]["operator"] = objAttribs.Rows[rowIndex2]["operator"];
                            }

                            objAttribs.Rows[rowIndex2].Delete();
                        }
                    }
                }
                // Dropping deleted rows lets the block be measured again from firstRowIndex.
                objAttribs.AcceptChanges();

                //nadpisuje wartosci dla reszty modyfikowanych
                //atrybutow - wstawia nowe wiersze (klonuje ten sam atrybut)
                int counter = 0;
                rowsIndexes = GetRowsIndexesForAttrib(objAttribs, firstRowIndex);
                int lastRowIndex = rowsIndexes[rowsIndexes.Length - 1];
                // Each remaining text gets a clone inserted after the previous one: block at rows
                // 3 to 4 with two texts left puts clones at 5 and 6, in hashtable order.
                foreach (string keyValue in newAttribsHt.Keys)
                {
                    //wstawa nowe wiersze tylko dla multiselect
                    CloneRowDgv(dgv, lastRowIndex + counter);
                    counter++;
                    objAttribs.Rows[lastRowIndex + counter]["DispValue"] = keyValue;
                    objAttribs.Rows[lastRowIndex + counter]["operator"] = "=";//domyslny operator w multiselect
                }
                objAttribs.AcceptChanges();

            }

            dgv.BeginEdit(false);
            dgv.EndEdit();

            this.Hide();
        }

        /// <summary>
        /// Scans up and down from rowIndex until attrib_id changes; the run always includes
        /// rowIndex. For ids 5,7,7,7,9 and rowIndex 2 the scans stop at rows 0 and 4, giving 1, 2,
        /// 3; hitting a table end uses 0 or the last row.
        /// </summary>
        private int[] GetRowsIndexesForAttrib(DataTable dt, int rowIndex)
        {
            int attribId = Convert.ToInt32(dt.Rows[rowIndex]["attrib_id"]);
            int startIndex = 0;
            int endIndex = dt.Rows.Count - 1;

            for (int i = rowIndex; i >= 0; i--)
            {
                int attribId2 = Convert.ToInt32(dt.Rows[i]["attrib_id"]);
                if (attribId != attribId2)
                {
                    startIndex = i + 1;
                    break;
                }
            }

            for (int i = rowIndex; i < dt.Rows.Count; i++)
            {
                int attribId2 = Convert.ToInt32(dt.Rows[i]["attrib_id"]);
                if (attribId != attribId2)
                {
                    endIndex = i - 1;
                    break;
                }
            }

            int rowsCount = endIndex - startIndex + 1;
            int[] Indexes = new int[rowsCount];
            for (int i = 0; i < rowsCount; i++)
            {
                Indexes[i] = startIndex + i;
            }
            return Indexes;
        }

        /// <summary>
        /// The grid row at RowIndex + 1 is the clone, so its operator combo is filled from the
        /// source row's Type.
        /// </summary>
        private void CloneRowDgv(DataGridView dataGridView1,int RowIndex)
        {
            DataTable dt = (DataTable)dataGridView1.DataSource;
            CloneRowDt(dt, RowIndex);

            DataGridViewComboBoxCell dgvcbc = dataGridView1["Attrib_operator", RowIndex + 1] as DataGridViewComboBoxCell;
            if (dgvcbc != null)
            {
                int attribtype = Convert.ToInt32(dt.Rows[RowIndex]["Type"]);
                FillComboOperator(attribtype, dgvcbc);
            }
        }

        /// <summary>
        /// The clone is accepted so it is Unchanged, not Added; the table needs IsCloned and name
        /// columns.
        /// </summary>
        private void CloneRowDt(DataTable dt, int index)
        {
            DataRow newRow = dt.NewRow();
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                newRow[i] = dt.Rows[index][i];
            }
            newRow["IsCloned"] = true;
            newRow["name"] = "";//aby zapisalo poprawne wartosci w multisetach i text2sets
            dt.Rows.InsertAt(newRow, index + 1);
            newRow.AcceptChanges();
        }

        private void FillComboOperator(int type,DataGridViewComboBoxCell dgvcbc)
        {
            // Items go only into an empty combo, so repeat calls never duplicate them. Type 0 gets
            // = and <>, types 1 to 3 add <= and >=, other types get none.
            if (dgvcbc.Items.Count > 0) return;

            switch (type)
            {
                case 0:
                    dgvcbc.Items.Add("=");
                    dgvcbc.Items.Add("<>");
                    break;
                case 1:
                case 2:
                case 3:
                    dgvcbc.Items.Add("=");
                    dgvcbc.Items.Add("<>");
                    dgvcbc.Items.Add("<=");
                    dgvcbc.Items.Add(">=");
                    break;
            }
        }

        /// <summary>
        /// Maps node text to dic_ID tag. Only roots and their direct children are scanned. A group
        /// node itself is never added, only its children. The same text under two groups is kept
        /// once. Without check boxes this holds just the selected node, which can be a group.
        /// </summary>
        private Hashtable AddCheckedChildNodes(TreeView tv)
        {
            Hashtable ht = new Hashtable();
            if (tv.Nodes.Count == 0) return ht;

            if (tv.CheckBoxes)
            {
                foreach (TreeNode tn in tv.Nodes)
                {
                    if (tn.Nodes.Count == 0)
                    {
                        if (tn.Checked)
                        {
                            ht[tn.Text] = tn.Tag.ToString();
                        }
                    }
                    else
                    {
                        foreach (TreeNode tn2 in tn.Nodes)
                        {
                            if (tn2.Checked)
                            {
                                ht[tn2.Text] = tn2.Tag.ToString();
                            }
                        }
                    }
                }
            }
            else
            {
                if (trvAttribs.SelectedNode != null)
                    ht.Add(trvAttribs.SelectedNode.Text, trvAttribs.SelectedNode.Tag.ToString());
            }
            return ht;
        }

        /// <summary>
        /// Losing focus hides the form without applying anything.
        /// </summary>
        private void frmSetAttribs_Deactivate(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void frmSetAttribs_FormClosing(object sender, FormClosingEventArgs e)
        {
            frmSetAttribs_settings.Default.Size = this.Size;
            frmSetAttribs_settings.Default.Save();

            // A close by the user is cancelled and the form hides, so the instance and its size
            // survive for the next use; application exit or shutdown closes it.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        /// <summary>
        /// A group's check is copied to its children; each child raises AfterCheck again but has no
        /// nodes, so it stops there. Unchecking one child leaves its group checked.
        /// </summary>
        private void trvAttribs_AfterCheck(object sender, TreeViewEventArgs e)
        {
            foreach (TreeNode tn in e.Node.Nodes)
            {
                tn.Checked = e.Node.Checked;
            }
        }
    }
}
