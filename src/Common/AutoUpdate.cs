/*
 * Updates the running program in place. It compares the entry assembly's version with the version
 * the update server publishes. When the server's version is newer, it downloads the client package
 * next to the executable, unpacks every entry over the install folder and starts the executable
 * again.
 */
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;

namespace AlvoRia.Sign.Common
{
    public static class AutoUpdate
    {
        // true khi phiên bản mới đã được cài và khởi động.
        public static bool Update()
        {
            if (!Information.ShallIDownloadTheLatest(Information.GetLocalVersionNumber(), Information.GetLatestVersion()))
                return false;

            string exePath = Assembly.GetEntryAssembly().Location;
            string folder = Path.GetDirectoryName(exePath);
            // The package keeps its random .tmp name and is not deleted after extraction.
            string package = Path.Combine(folder, Path.GetRandomFileName() + ".tmp");
            using (var client = new WebClient())
            {
                client.DownloadFile(Information.UpdateUrl + "AlvoRia.Client.zip", package);
            }
            using (ZipArchive zip = ZipFile.OpenRead(package))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string file = Path.Combine(folder, entry.FullName);
                    if (File.Exists(file))
                    {
                        // Tệp đang dùng không ghi đè được, nên đổi tên trước.
                        string pending = file + ".PendingOverwrite";
                        // A copy left over from an earlier update is deleted first, because
                        // File.Move throws when the target already exists.
                        if (File.Exists(pending))
                            File.Delete(pending);
                        File.Move(file, pending);
                    }
                    // ExtractToFile without overwrite throws on an existing file, so any file
                    // already there must first be moved out of the way, as done above.
                    entry.ExtractToFile(file);
                }
            }
            // The new process is started before true is returned; the current process is not ended
            // here.
            Process.Start(exePath);
            return true;
        }
    }
}
