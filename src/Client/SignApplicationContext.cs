/*
 * Tray-icon application context that owns a local HTTP signing host for as long as it runs. The
 * constructor builds the tray menu and then starts SignHost on localhost port 7899; the
 * ApplicationExit handler hides the icon and stops the host. The menu items open the PKCS11
 * configuration window, the About dialog, the error log in Notepad, an update check, and an exit
 * confirmation. The context has no main form, so the message loop ends only through
 * Application.Exit or a restart.
 */
using System;
using System.Collections.Generic;
using BSigner.Host;
using System.Windows.Forms;
using System.IO;
using AlvoRia.Sign.Common;

namespace AlvoRia.Client
{
    public class SignApplicationContext : ApplicationContext
    {
      
        NotifyIcon TrayIcon;
        ContextMenuStrip TrayIconContextMenu;
        ToolStripMenuItem CloseMenuItem;
        ToolStripMenuItem UpdateMenuItem;
        ToolStripMenuItem ConfigMenuItem;
        ToolStripMenuItem ConfigPKCSMenuItem;
        ToolStripMenuItem AboutMenuItem;
        ToolStripMenuItem LogMenuItem;
        SignHost host;
        public SignApplicationContext()
        {
            // The exit handler is hooked up before the host starts, so any later Application.Exit
            // stops the host.
            Application.ApplicationExit += new EventHandler(this.OnApplicationExit);
            InitializeComponent();
            host = new SignHost();
            host.Start("http://localhost:7899/");
        }
       
        private void InitializeComponent()
        {
            TrayIcon = new NotifyIcon();
            TrayIcon.Visible = true;
            TrayIcon.BalloonTipIcon = ToolTipIcon.Info;
            TrayIcon.BalloonTipTitle = "VSign";
            TrayIcon.BalloonTipText = "VSign - vsign.example";
            TrayIcon.Text = "VSign";

            try { TrayIcon.Icon = Properties.Resources.icon; } catch { }
            TrayIcon.DoubleClick += new EventHandler(TrayIcon_DoubleClick);

            TrayIconContextMenu = new ContextMenuStrip();
            CloseMenuItem = new ToolStripMenuItem();
            UpdateMenuItem = new ToolStripMenuItem();
            ConfigMenuItem = new ToolStripMenuItem();
            ConfigPKCSMenuItem = new ToolStripMenuItem();
            AboutMenuItem = new ToolStripMenuItem();
            LogMenuItem = new ToolStripMenuItem();

            TrayIconContextMenu.SuspendLayout();
            TrayIconContextMenu.Items.AddRange(new ToolStripItem[] {
                                                                     UpdateMenuItem,
                                                                    LogMenuItem,
                                                                    this.AboutMenuItem,
                                                                    this.ConfigPKCSMenuItem,
                                                                    this.CloseMenuItem});
            TrayIconContextMenu.Name = "TrayIconContextMenu";
            TrayIconContextMenu.Size = new System.Drawing.Size(153, 70);

            CloseMenuItem.Name = "CloseMenuItem";
            CloseMenuItem.Size = new System.Drawing.Size(152, 22);
            CloseMenuItem.Text = "Thoát";
            CloseMenuItem.Image = Properties.Resources.cancelx16;
            CloseMenuItem.Click += new EventHandler(CloseMenuItem_Click);

            this.AboutMenuItem.Name = "AboutMenuItem";
            this.AboutMenuItem.Size = new System.Drawing.Size(152, 22);
            this.AboutMenuItem.Text = "Thông tin";
            this.AboutMenuItem.Image = Properties.Resources.informationx16_2;
            this.AboutMenuItem.Click += new EventHandler(AboutMenuItem_Click);


            UpdateMenuItem.Name = "UpdateMenuItem";
            UpdateMenuItem.Size = new System.Drawing.Size(152, 22);
            UpdateMenuItem.Text = "Cập nhật";
            UpdateMenuItem.Image = Properties.Resources.downloadx16_3;
            UpdateMenuItem.Click += new EventHandler(UpdateMenuItem_Click);

            this.ConfigPKCSMenuItem.Name = "ConfigPKCSMenuItem";
            this.ConfigPKCSMenuItem.Size = new System.Drawing.Size(152, 22);
            this.ConfigPKCSMenuItem.Text = "Cấu hình PKCS11";
            this.ConfigPKCSMenuItem.Image = Properties.Resources.settingsx16_6;
            this.ConfigPKCSMenuItem.Click += new EventHandler(ConfigPKCSMenuItem_Click);

            this.LogMenuItem.Name = "LogMenuItem";
            this.LogMenuItem.Size = new System.Drawing.Size(152, 22);
            this.LogMenuItem.Text = "Nhật ký lỗi";
            this.LogMenuItem.Image = Properties.Resources.circular_clockx16;
            this.LogMenuItem.Click += new EventHandler(LogMenuItem_Click);

            TrayIconContextMenu.ResumeLayout(false);
            TrayIcon.ContextMenuStrip = TrayIconContextMenu;
        }
        /// <summary>
        /// Show is non-modal, so each click opens another configuration window.
        /// </summary>
        private void ConfigPKCSMenuItem_Click(object sender, EventArgs e)
        {
            var frm = new BSigner.Host.Forms.frm_ConfigPKCS();
            frm.Show();
        }

        void AboutMenuItem_Click(object sender, EventArgs e)
        {
            var frm = new AlvoRia.Client.Forms.frm_About();
            frm.ShowDialog();
        }
        void CloseMenuItem_Click(object sender, EventArgs e)
        {
            // Button2 (No) is the default, so pressing Enter does not quit.
            if (MessageBox.Show("Bạn có chắc chắn muốn thoát?", "Tắt chương trình?",
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Exclamation,
            MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                Application.Exit();
            }
        }
        private void UpdateMenuItem_Click(object sender, EventArgs e)
        {
            var latestVersion = Information.GetLatestVersion();
            var versionNumber = Information.GetLocalVersionNumber();
            if (latestVersion != new Version("0.0.0.0"))
            {
                if (Information.ShallIDownloadTheLatest(versionNumber, latestVersion))
                {
                    // The restarted process runs Main again, and Main calls AutoUpdate.Update
                    // before it starts the host. Environment.Exit then ends this process at once.
                    Application.Restart();
                    Environment.Exit(0);
                }
                else MessageBox.Show("Chưa có phiển bản mới.", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                MessageBox.Show("Gặp lỗi kiểm tra phiên bản", "Thông báo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        void LogMenuItem_Click(object sender, EventArgs e)
        {
            var folderApplication = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The log file lives in roaming AppData under the file name given by ConfigFile.fLog.
            string pathlog = Path.Combine(folderApplication, BSigner.Host.Common.ConfigFile.fLog);

            System.Diagnostics.Process.Start("notepad.exe", pathlog);
        }
        void TrayIcon_DoubleClick(object Sender, EventArgs e)
        {
            // The balloon tip is shown with a 10000 ms timeout.
            TrayIcon.ShowBalloonTip(10000);
        }
        void OnApplicationExit(Object sender, EventArgs e)
        {
            // The icon is hidden first so it does not stay in the tray after the process exits.
            TrayIcon.Visible = false;
            this.host.Stop();
        }

    }
}
