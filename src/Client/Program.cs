/*
 * Starts a Windows tray signing client: it registers itself to run at user logon, ends other
 * running copies of the same executable, and clears files left by earlier installs. It then tries
 * an auto-update and opens the tray context only when the update does not report success. The
 * update runs before SignApplicationContext is created, so a successful update leaves Main without
 * ever starting the local signing host. Any exception from the cleanup, update or startup steps is
 * shown in a message box instead of ending the process unhandled.
 */
using System;
using System.Windows.Forms;
using BSigner.Host;
using Microsoft.Win32;
using System.Reflection;
using BSigner.Host.Common;
using System.Diagnostics;
using System.IO;
using AlvoRia.Sign.Common;

namespace AlvoRia.Client
{
    static class Program
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Program).Name);

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
           
                SetAppStartWithWindows();// đặt chương trình khi khởi động tự khởi động cùng Windows.


                #region Quét dẹp Process cũ nếu có mở 2 Chương trình
                // Every other process whose name matches this exe's file name is killed where it can be, so the
                // copy starting now replaces the older ones.
                string CurrentProcessName = System.IO.Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
                Process[] processes = Process.GetProcessesByName(CurrentProcessName);
                // The list includes the current process, so a count of 1 means no other copy is
                // running.
                if (processes.Length > 1)
                {
                    Process CurrentProcess = Process.GetCurrentProcess();
                    foreach (Process item in processes)
                    {
                        if (CurrentProcess.Id != item.Id)
                        {
                            try
                            {
                                // A copy that has already exited or cannot be ended makes Kill
                                // throw; that error is ignored and the loop moves on.
                                Process.GetProcessById(item.Id).Kill();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                #endregion
            try
            {
                var folderApplication = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                var folderInfo = new System.IO.DirectoryInfo(folderApplication);
                // Going up one level from roaming AppData reaches the AppData folder, so
                // "...\AppData\Roaming" becomes "...\AppData\Local\AlvoRia Client". That folder is
                // then deleted along with everything inside it.
                var pendingOverWrite = folderInfo.Parent.FullName + "\\Local\\AlvoRia Client";

                if (!String.IsNullOrEmpty(pendingOverWrite) && System.IO.Directory.Exists(pendingOverWrite))
                    System.IO.Directory.Delete(pendingOverWrite, true);


                // The start line is written at Error level. If GetLocalVersionNumber returns null,
                // the ?. operator leaves only "Start Sign " in the log.
                _logger.Error("Start Sign " + Information.GetLocalVersionNumber()?.ToString());

                Process currentProcess = Process.GetCurrentProcess();
                string fullPath = currentProcess.MainModule.FileName;
                string pathToFolder = Path.GetDirectoryName(fullPath);

                // Cleans the folder that holds the running executable.
                XoaPhanMemCuBrataVia(pathToFolder);

                bool isUpdateAvailable = true;
                if (isUpdateAvailable)
                {
                    // A true result makes Main return at once, so the message loop never starts
                    // and this process ends.
                    bool updateOk = Sign.Common.AutoUpdate.Update();
                    if (updateOk)
                    {
                        return;
                    }
                }

                Application.Run(new SignApplicationContext());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Deletes BrataVia.exe from the given folder, then every *.tmp and *.PendingOverwrite file
        /// in that folder and all its subfolders. All of these steps share one catch, so the first
        /// failed delete skips every file after it.
        /// </summary>
        private static void XoaPhanMemCuBrataVia(string path)
        {
            try
            {
                var filePathBrataVia = path + "\\BrataVia.exe";
                if (File.Exists(filePathBrataVia))
                {
                    File.Delete(filePathBrataVia);
                }

                string[] files = System.IO.Directory.GetFiles(path, "*.tmp", System.IO.SearchOption.AllDirectories);
                foreach (var item in files)
                {
                    File.Delete(item);
                }

                files = System.IO.Directory.GetFiles(path, "*.PendingOverwrite", System.IO.SearchOption.AllDirectories);
                foreach (var item in files)
                {
                    File.Delete(item);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Cho chương trình khởi động cùng Windows
        /// </summary>
        static void SetAppStartWithWindows()
        {
            //Ghi chương trình vào Registy HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\Run
            try
            {
                // Opens the per-user Run key for writing. If the key is missing, OpenSubKey
                // returns null and SetValue throws; the catch below ignores that.
                using (RegistryKey registry = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true))
                {
                    string appName = System.IO.Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
                    // The value name is the exe name without its extension, so each start
                    // overwrites the same entry instead of adding another one.
                    registry.SetValue(appName, Application.ExecutablePath);
                }
            }
            catch
            {

            }
        }
    }
}
