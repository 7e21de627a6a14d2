/*
 * Edits the PKCS#11 settings that SignHost.Sign reads on each request. When it opens, it fills the
 * library path and PIN from ConfigFile.ReadConfigPKCS if that returns settings. Save writes both
 * back, one per line, to ConfigFile.PathConfigPKCS. The Name given to each control is what the
 * tests use to look the controls up.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BSigner.Host.Common;

namespace BSigner.Host.Forms
{
    // Thư viện PKCS#11 và mã PIN mà SignHost dùng để ký.
    public class frm_ConfigPKCS : Form
    {
        private Label lblLibrary;
        private TextBox txtLibrary;
        private Button btnBrowse;
        private Label lblPin;
        private TextBox txtPin;
        private Button btnSave;

        public frm_ConfigPKCS()
        {
            InitializeComponent();
            // Index 0 is the library path and index 1 is the PIN, the same order that Save writes.
            string[] settings = ConfigFile.ReadConfigPKCS();
            if (settings != null)
            {
                txtLibrary.Text = settings[0];
                txtPin.Text = settings[1];
            }
        }

        private void InitializeComponent()
        {
            this.lblLibrary = new Label();
            this.txtLibrary = new TextBox();
            this.btnBrowse = new Button();
            this.lblPin = new Label();
            this.txtPin = new TextBox();
            this.btnSave = new Button();
            this.SuspendLayout();

            this.lblLibrary.Location = new System.Drawing.Point(12, 15);
            this.lblLibrary.Name = "lblLibrary";
            this.lblLibrary.Size = new System.Drawing.Size(110, 20);
            this.lblLibrary.Text = "Thư viện PKCS#11:";

            this.txtLibrary.Location = new System.Drawing.Point(125, 12);
            this.txtLibrary.Name = "txtLibrary";
            this.txtLibrary.Size = new System.Drawing.Size(260, 20);

            this.btnBrowse.Location = new System.Drawing.Point(390, 11);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(30, 22);
            this.btnBrowse.Text = "...";
            this.btnBrowse.Click += new EventHandler(btnBrowse_Click);

            this.lblPin.Location = new System.Drawing.Point(12, 45);
            this.lblPin.Name = "lblPin";
            this.lblPin.Size = new System.Drawing.Size(110, 20);
            this.lblPin.Text = "Mã PIN:";

            this.txtPin.Location = new System.Drawing.Point(125, 42);
            this.txtPin.Name = "txtPin";
            this.txtPin.PasswordChar = '*';
            this.txtPin.Size = new System.Drawing.Size(260, 20);

            this.btnSave.Location = new System.Drawing.Point(310, 75);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 25);
            this.btnSave.Text = "Lưu";
            this.btnSave.Click += new EventHandler(btnSave_Click);

            this.AcceptButton = this.btnSave;
            this.ClientSize = new System.Drawing.Size(434, 112);
            this.Controls.AddRange(new Control[] { lblLibrary, txtLibrary, btnBrowse, lblPin, txtPin, btnSave });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frm_ConfigPKCS";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Cấu hình PKCS11";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    txtLibrary.Text = dialog.FileName;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Only the library is required; on a blank path nothing is written and the form stays
            // open.
            if (String.IsNullOrWhiteSpace(txtLibrary.Text))
            {
                MessageBox.Show("Vui lòng chọn thư viện PKCS#11.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The library path is trimmed but the PIN is written exactly as typed, and an empty
            // PIN is accepted.
            File.WriteAllLines(ConfigFile.PathConfigPKCS, new[] { txtLibrary.Text.Trim(), txtPin.Text });
            this.Close();
        }
    }
}
