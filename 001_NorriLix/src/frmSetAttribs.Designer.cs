namespace NorriLix
{
    partial class frmSetAttribs
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSetAttribs));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnAnuluj = new System.Windows.Forms.Button();
            this.trvAttribs = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOk.Location = new System.Drawing.Point(12, 212);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(100, 25);
            this.btnOk.TabIndex = 51;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnAnuluj
            // 
            this.btnAnuluj.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnAnuluj.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnuluj.Location = new System.Drawing.Point(118, 212);
            this.btnAnuluj.Name = "btnAnuluj";
            this.btnAnuluj.Size = new System.Drawing.Size(100, 25);
            this.btnAnuluj.TabIndex = 52;
            this.btnAnuluj.Text = "Anuluj";
            this.btnAnuluj.UseVisualStyleBackColor = true;
            this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
            // 
            // trvAttribs
            // 
            this.trvAttribs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.trvAttribs.FullRowSelect = true;
            this.trvAttribs.HideSelection = false;
            this.trvAttribs.ImageIndex = 0;
            this.trvAttribs.ImageList = this.imageList1;
            this.trvAttribs.Location = new System.Drawing.Point(12, 12);
            this.trvAttribs.Name = "trvAttribs";
            this.trvAttribs.SelectedImageIndex = 0;
            this.trvAttribs.ShowNodeToolTips = true;
            this.trvAttribs.Size = new System.Drawing.Size(207, 183);
            this.trvAttribs.TabIndex = 1;
            this.trvAttribs.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.trvAttribs_AfterCheck);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "nofile.bmp");
            this.imageList1.Images.SetKeyName(1, "nofile_lupka.bmp");
            this.imageList1.Images.SetKeyName(2, "pri_close.bmp");
            this.imageList1.Images.SetKeyName(3, "pri_lupka.bmp");
            // 
            // frmSetAttribs
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnAnuluj;
            this.ClientSize = new System.Drawing.Size(231, 249);
            this.Controls.Add(this.trvAttribs);
            this.Controls.Add(this.btnAnuluj);
            this.Controls.Add(this.btnOk);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(239, 283);
            this.Name = "frmSetAttribs";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Wartości dla słownika";
            this.TopMost = true;
            this.Deactivate += new System.EventHandler(this.frmSetAttribs_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSetAttribs_FormClosing);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnAnuluj;
        private System.Windows.Forms.TreeView trvAttribs;
        private System.Windows.Forms.ImageList imageList1;
    }
}
