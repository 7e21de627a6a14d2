/*
 * Shared test environment and helpers. The Machine fixture is created once for the collection
 * named machine. It points the config folder and the SoftHSM configuration at a fresh temporary
 * folder, makes a token there, and deletes the folder when the collection is done. Send makes one
 * HTTP request and reports the status, the CORS header and the body, even for error statuses.
 * Serve runs a fake update server on a fixed local prefix until the returned listener is closed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Xunit;

namespace AlvoRia.Tests
{
    /// <summary>For every test: ApplicationData in a fresh folder, and a token made by stubs/softhsm-token.</summary>
    public class Machine : IDisposable
    {
        public const string Library = "/usr/lib/softhsm/libsofthsm2.so";
        /// <summary>
        /// Static, so test classes use the same path the fixture prepares; there is one random name
        /// per test run.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public Machine()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries until a folder with a stubs subfolder is found.
            while (!Directory.Exists(Path.Combine(root, "stubs")))
                root = Path.GetDirectoryName(root);
            // These are set in the test process, so in-process code and started programs inherit
            // them unless they override them.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
            Environment.SetEnvironmentVariable("SOFTHSM2_CONF", Path.Combine(Folder, "token", "softhsm2.conf"));
            Directory.CreateDirectory(Path.Combine(Folder, "config"));
            // Waits for the token script, so the token exists before any test runs.
            Process.Start(Path.Combine(root, "stubs", "softhsm-token"), Path.Combine(Folder, "token")).WaitForExit();
        }

        public void Dispose() { Directory.Delete(Folder, true); }

        /// <summary>Status, Access-Control-Allow-Origin and body.</summary>
        public static (int, string, string) Send(string method, string url, string body = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            if (body != null)
                using (var writer = new StreamWriter(request.GetRequestStream()))
                    writer.Write(body);
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { response = (HttpWebResponse)ex.Response; }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
                return ((int)response.StatusCode, response.Headers["Access-Control-Allow-Origin"], reader.ReadToEnd());
        }

        /// <summary>The update server on UpdateUrl: answer(path) gives the bytes, or null for 404.</summary>
        public static HttpListener Serve(Func<string, byte[]> answer)
        {
            var listener = new HttpListener();
            // The prefix is fixed, so only one Serve can be open at a time.
            listener.Prefixes.Add("http://localhost:7900/");
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var context = listener.GetContext();
                        // answer runs on this listener thread, one request at a time.
                        byte[] data = answer(context.Request.Url.AbsolutePath);
                        context.Response.StatusCode = data == null ? 404 : 200;
                        if (data != null)
                            context.Response.OutputStream.Write(data, 0, data.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) { } // closed
            }) { IsBackground = true }.Start();
            // Disposing the listener makes GetContext throw, which ends the thread.
            return listener;
        }
    }

    /// <summary>
    /// All classes in this collection share one Machine, and xUnit runs them one after another,
    /// which the fixed prefixes and shared files depend on.
    /// </summary>
    [CollectionDefinition("machine")]
    public class MachineCollection : ICollectionFixture<Machine> { }
}
