using System;
using System.IO;

namespace BSigner.Host.Common
{
    public static class ConfigFile
    {
        // Nhật ký lỗi trong ApplicationData; App.config ghi cùng tên.
        public const string fLog = "AlvoRiaSign.log";

        // Cấu hình PKCS11 trong ApplicationData: dòng 1 là thư viện, dòng 2 là PIN.
        public const string fConfigPKCS = "AlvoRiaSign.pkcs11";

        public static string PathConfigPKCS
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), fConfigPKCS); }
        }

        // { thư viện, PIN }; null khi chưa cấu hình.
        public static string[] ReadConfigPKCS()
        {
            if (!File.Exists(PathConfigPKCS))
                return null;
            string[] lines = File.ReadAllLines(PathConfigPKCS);
            return new[] { lines[0], lines.Length > 1 ? lines[1] : "" };
        }
    }
}
