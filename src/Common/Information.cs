/*
 * Supplies the version facts for the update check. The local version comes from the entry
 * assembly. The latest version is read as text from version.txt on the server set in appSettings.
 * Only a strictly newer latest version counts as an update.
 */
using System;
using System.Configuration;
using System.Net;
using System.Reflection;

namespace AlvoRia.Sign.Common
{
    public static class Information
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Information).Name);

        // Máy chủ cập nhật, khóa UpdateUrl trong appSettings.
        public static string UpdateUrl
        {
            // The setting is read on every access, and file names are appended to it directly, so
            // its value has to end with the path separator.
            get { return ConfigurationManager.AppSettings["UpdateUrl"]; }
        }

        // null khi không có entry assembly.
        public static Version GetLocalVersionNumber()
        {
            return Assembly.GetEntryAssembly()?.GetName().Version;
        }

        // Lỗi thì trả về 0.0.0.0.
        public static Version GetLatestVersion()
        {
            try
            {
                using (var client = new WebClient())
                {
                    // The text is trimmed, so a trailing newline, as in "2.5.1\n", still parses.
                    return new Version(client.DownloadString(UpdateUrl + "version.txt").Trim());
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Kiểm tra phiên bản lỗi", ex);
                return new Version("0.0.0.0");
            }
        }

        public static bool ShallIDownloadTheLatest(Version local, Version latest)
        {
            return latest.CompareTo(local) > 0;
        }
    }
}
