/*
 * End-to-end tests that run the built client under mono with its own config folder and a fake
 * update server. They observe the client from outside, through its local signing service, its log
 * file and the files left in the install folder. One test checks that an up-to-date program serves
 * requests and logs. The other checks that a newer version makes the program unpack the package
 * over a copy of itself, start that copy and exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using BSigner.Host.Common;
using Xunit;

namespace AlvoRia.Tests
{
    /// <summary>The program started as a user starts it: mono AlvoRia.Client.exe, with its own ApplicationData.</summary>
    [Collection("machine")]
    public class ProgramTests
    {
        private static Process Start(string folder, string config)
        {
            // UseShellExecute must be false for EnvironmentVariables to take effect; other
            // variables, such as SOFTHSM2_CONF, are inherited.
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "AlvoRia.Client.exe") + "\"") { UseShellExecute = false };
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = config;
            return Process.Start(info);
        }

        private static (int, string, string) WaitForService()
        {
            // Retries while the connection is refused: up to 60 sleeps of 500 ms, about 30 s,
            // after which the 61st failure propagates.
            for (int i = 0; ; i++)
            {
                try { return Machine.Send("GET", "http://localhost:7899/"); }
                catch (WebException) when (i < 60) { Thread.Sleep(500); }
            }
        }

        [Fact]
        public void Start_WithNoNewerVersion_LogsToTheMenusLogAndServes()
        {
            string config = Path.Combine(Machine.Folder, "start");
            using (Machine.Serve(path => Encoding.ASCII.GetBytes("1.0.0")))
            using (Process program = Start(AppDomain.CurrentDomain.BaseDirectory, config))
            {
                try
                {
                    var (status, origin, _) = WaitForService();
                    // A 405 answer to a GET shows the service is up without signing anything.
                    Assert.Equal(405, status);
                    Assert.Equal("*", origin);
                    // The fresh config folder has no PKCS#11 settings, so signing fails with 500
                    // and the message reaches the log.
                    Assert.Equal(500, Machine.Send("POST", "http://localhost:7899/", "aGVsbG8=").Item1);
                    // The path that the menu "Nhật ký lỗi" opens.
                    string log = File.ReadAllText(Path.Combine(config, ConfigFile.fLog));
                    Assert.Contains("Start Sign 1.0.0.0", log);
                    Assert.Contains("Chưa cấu hình PKCS11", log);
                }
                finally
                {
                    // The program does not end on its own, so it is killed.
                    program.Kill();
                    program.WaitForExit();
                }
            }
        }

        [Fact]
        public void Start_WithNewerVersion_ReplacesFilesAndStartsTheNewCopy()
        {
            string folder = Path.Combine(Machine.Folder, "app");
            string config = Path.Combine(Machine.Folder, "update");
            string package = Path.Combine(Machine.Folder, "AlvoRia.Client.zip");
            // The package is the test build itself, so the new copy also reports 1.0.0.0.
            ZipFile.CreateFromDirectory(AppDomain.CurrentDomain.BaseDirectory, package);
            ZipFile.ExtractToDirectory(package, folder);
            int checks = 0;
            // Only the first check finds a newer version, so the new copy starts the tray.
            using (Machine.Serve(path => path == "/AlvoRia.Client.zip" ? File.ReadAllBytes(package)
                : checks++ == 0 ? Encoding.ASCII.GetBytes("9.0") : null))
            using (Process program = Start(folder, config))
            {
                try
                {
                    // The first process is expected to exit after starting the copy, within 30 s.
                    Assert.True(program.WaitForExit(30000));
                    // The service that answers now belongs to the copy, which program does not
                    // track.
                    WaitForService();
                    // The executable that existed before extraction was renamed aside.
                    Assert.True(File.Exists(Path.Combine(folder, "AlvoRia.Client.exe.PendingOverwrite")));
                    // The downloaded package remains under its random .tmp name.
                    Assert.Single(Directory.GetFiles(folder, "*.tmp"));
                    // Both processes log their start to the same file, because the copy inherits
                    // XDG_CONFIG_HOME.
                    Assert.Equal(2, Regex.Matches(File.ReadAllText(Path.Combine(config, ConfigFile.fLog)), "Start Sign 1.0.0.0").Count);
                }
                finally
                {
                    // The copy is found by its command line, which contains the install folder.
                    Process.Start("pkill", "-f " + folder).WaitForExit();
                    // Waits up to 10 s until connections are refused, so the next test can bind
                    // the same prefix.
                    SpinWait.SpinUntil(() => { try { Machine.Send("GET", "http://localhost:7899/"); return false; } catch (WebException) { return true; } }, 10000);
                }
            }
        }
    }
}
