/*
 * Runs a local HTTP signing endpoint. Start binds an HttpListener to a prefix, and a background
 * thread accepts requests one at a time. Handle decodes each POST body from base64, and Sign loads
 * the configured PKCS#11 library, logs into the first initialised token, signs with SHA-256 RSA
 * and returns the signature and certificate as JSON. Every answer, including errors, carries
 * Access-Control-Allow-Origin *. Stop closes the listener, which ends the accept loop, and then
 * waits for the thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using BSigner.Host.Common;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;
using Newtonsoft.Json;

namespace BSigner.Host
{
    /// <summary>
    /// Dịch vụ ký cục bộ: POST dữ liệu dạng base64, trả về chữ ký và chứng thư.
    /// </summary>
    public class SignHost
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(SignHost).Name);
        private HttpListener listener;
        private Thread thread;

        public void Start(string url)
        {
            listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // A background thread, so a host that is never stopped does not keep the process
            // alive.
            thread = new Thread(Listen) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
            // Join returns once GetContext has thrown on the closed listener and the loop has
            // returned.
            thread.Join();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                // GetContext blocks until a request arrives; its exception is the only way out of
                // the loop.
                try { context = listener.GetContext(); }
                catch (Exception) { return; } // listener đã đóng
                // Requests are served one after another on this thread; an exception while
                // answering is logged and the loop goes on.
                try { Handle(context); }
                catch (Exception ex) { _logger.Error("Trả lời yêu cầu lỗi", ex); }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            // These defaults give 405 for any method other than POST; the POST branch overwrites
            // them.
            int status = 405;
            string body = "Chỉ hỗ trợ POST";
            if (context.Request.HttpMethod == "POST")
            {
                byte[] data = null;
                // Surrounding whitespace is trimmed before decoding; an empty body decodes to zero
                // bytes and is still passed to Sign.
                try { data = Convert.FromBase64String(new StreamReader(context.Request.InputStream).ReadToEnd().Trim()); }
                catch (FormatException) { status = 400; body = "Dữ liệu không phải base64"; }
                if (data != null)
                {
                    // The status becomes 200 only after serialisation succeeds; any failure in
                    // Sign, such as a PIN the token refuses, answers 500 with the exception
                    // message as the body.
                    try { body = JsonConvert.SerializeObject(Sign(data)); status = 200; }
                    catch (Exception ex) { _logger.Error("Ký lỗi", ex); status = 500; body = ex.Message; }
                }
            }
            byte[] output = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.AddHeader("Access-Control-Allow-Origin", "*");
            // Only a 200 answer is JSON; errors are plain UTF-8 text.
            context.Response.ContentType = status == 200 ? "application/json" : "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(output, 0, output.Length);
            context.Response.Close();
        }

        private static object Sign(byte[] data)
        {
            // Settings are read on every request, so a change saved from frm_ConfigPKCS applies to
            // the next POST without a restart.
            string[] settings = ConfigFile.ReadConfigPKCS();
            if (settings == null)
                throw new Exception("Chưa cấu hình PKCS11");
            var factories = new Pkcs11InteropFactories();
            // The library is loaded and disposed again for each request.
            using (IPkcs11Library library = factories.Pkcs11LibraryFactory.LoadPkcs11Library(factories, settings[0], AppType.MultiThreaded))
            {
                // Only slots with a token present are listed, and the first whose token is
                // initialised is used.
                ISlot slot = library.GetSlotList(SlotsType.WithTokenPresent).FirstOrDefault(s => s.GetTokenInfo().TokenFlags.TokenInitialized);
                if (slot == null)
                    throw new Exception("Không tìm thấy token");
                using (ISession session = slot.OpenSession(SessionType.ReadOnly))
                {
                    // Login is outside the try, so a failed login throws without calling Logout;
                    // once logged in, Logout runs even if the lookup or the signing throws.
                    session.Login(CKU.CKU_USER, settings[1]);
                    try
                    {
                        // The key and the certificate are each simply the first object of their
                        // class on the token.
                        IObjectHandle key = Find(session, factories, CKO.CKO_PRIVATE_KEY, "Không tìm thấy khóa bí mật");
                        IObjectHandle certificate = Find(session, factories, CKO.CKO_CERTIFICATE, "Không tìm thấy chứng thư");
                        // CKA_VALUE of a certificate object holds its DER encoding.
                        byte[] der = session.GetAttributeValue(certificate, new List<CKA> { CKA.CKA_VALUE })[0].GetValueAsByteArray();
                        // CKM_SHA256_RSA_PKCS hashes on the token, so the raw bytes are passed in,
                        // not a digest.
                        byte[] signature = session.Sign(factories.MechanismFactory.Create(CKM.CKM_SHA256_RSA_PKCS), key, data);
                        // Serialises as {"Signature":..., "Certificate":...}, both in base64.
                        return new { Signature = Convert.ToBase64String(signature), Certificate = Convert.ToBase64String(der) };
                    }
                    finally
                    {
                        session.Logout();
                    }
                }
            }
        }

        private static IObjectHandle Find(ISession session, Pkcs11InteropFactories factories, CKO objectClass, string missing)
        {
            // The template matches on object class only.
            var template = new List<IObjectAttribute> { factories.ObjectAttributeFactory.Create(CKA.CKA_CLASS, objectClass) };
            IObjectHandle handle = session.FindAllObjects(template).FirstOrDefault();
            if (handle == null)
                throw new Exception(missing);
            return handle;
        }
    }
}
