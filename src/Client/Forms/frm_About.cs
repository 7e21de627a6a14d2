/*
 * Fixed-size, centred About dialog showing a stretched banner, a name, the entry assembly's
 * version and a website line; its one button closes it with OK.
 */
using System.Windows.Forms;
using AlvoRia.Sign.Common;

namespace AlvoRia.Client.Forms
{
    public class frm_About : Form
    {
        private PictureBox picBanner;
        private Label lblName;
        private Label lblVersion;
        private Label lblWebsite;
        private Button btnClose;

        public frm_About()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.picBanner = new PictureBox();
            this.lblName = new Label();
            this.lblVersion = new Label();
            this.lblWebsite = new Label();
            this.btnClose = new Button();
            this.SuspendLayout();

            this.picBanner.Image = Properties.Resources.banner;
            this.picBanner.Location = new System.Drawing.Point(0, 0);
            this.picBanner.Name = "picBanner";
            this.picBanner.Size = new System.Drawing.Size(400, 80);
            this.picBanner.SizeMode = PictureBoxSizeMode.StretchImage;

            this.lblName.Location = new System.Drawing.Point(12, 90);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(376, 24);
            this.lblName.Text = "VSign";

            this.lblVersion.Location = new System.Drawing.Point(12, 118);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(376, 20);
            this.lblVersion.Text = "Phiên bản: " + Information.GetLocalVersionNumber()?.ToString();

            this.lblWebsite.Location = new System.Drawing.Point(12, 140);
            this.lblWebsite.Name = "lblWebsite";
            this.lblWebsite.Size = new System.Drawing.Size(376, 20);
            this.lblWebsite.Text = "vsign.example";

            this.btnClose.DialogResult = DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(313, 168);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 25);
            this.btnClose.Text = "Đóng";

            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(400, 205);
            this.Controls.AddRange(new Control[] { picBanner, lblName, lblVersion, lblWebsite, btnClose });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_About";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Thông tin";
            this.ResumeLayout(false);
        }
    }
}
