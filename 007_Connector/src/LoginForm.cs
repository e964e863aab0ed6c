/*
 * Shows a fixed-size dialog, with no minimize or maximize box, that asks for a user name and a
 * masked password. OK, which Enter also triggers, copies both boxes into ReturnValue1 and
 * ReturnValue2, sets DialogResult.OK and closes. Anuluj, which Escape also triggers, has no click
 * handler: its own DialogResult property closes the form with Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Connector
{
    /// <summary>
    /// Asks for the web-service user name and password. OK hands both back; Anuluj or closing the
    /// window leaves them null, which the commands take as cancelled.
    /// </summary>
    public class LoginForm : Form
    {
        private IContainer components;
        private Label label1;
        private Label label2;
        private TextBox textBox1;
        private TextBox textBox2;
        private Button button1;
        private Button button2;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.textBox1 = new TextBox();
            this.textBox2 = new TextBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.SuspendLayout();

            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Użytkownik:";

            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 41);
            this.label2.Name = "label2";
            this.label2.Text = "Hasło:";

            this.textBox1.Location = new Point(90, 12);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(150, 20);
            this.textBox1.TabIndex = 0;

            this.textBox2.Location = new Point(90, 38);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new Size(150, 20);
            this.textBox2.TabIndex = 1;
            this.textBox2.UseSystemPasswordChar = true;

            this.button1.Location = new Point(84, 70);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "OK";
            this.button1.Click += new EventHandler(this.button1_Click);

            this.button2.DialogResult = DialogResult.Cancel;
            this.button2.Location = new Point(165, 70);
            this.button2.Name = "button2";
            this.button2.Size = new Size(75, 23);
            this.button2.TabIndex = 3;
            this.button2.Text = "Anuluj";

            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(252, 105);
            this.Controls.Add((Control)this.label1);
            this.Controls.Add((Control)this.label2);
            this.Controls.Add((Control)this.textBox1);
            this.Controls.Add((Control)this.textBox2);
            this.Controls.Add((Control)this.button1);
            this.Controls.Add((Control)this.button2);
            this.Name = "LoginForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Logowanie";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public LoginForm()
        {
            this.InitializeComponent();
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
        }

        public string ReturnValue1 { get; set; }

        public string ReturnValue2 { get; set; }

        /// <summary>
        /// Setting DialogResult before Close is what makes ShowDialog return OK; ReturnValue1 gets
        /// the user name, ReturnValue2 the password.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            ReturnValue1 = textBox1.Text;
            ReturnValue2 = textBox2.Text;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
