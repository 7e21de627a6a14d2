/*
 * In-process tests of SignHost and frm_ConfigPKCS against the SoftHSM token that the Machine
 * fixture makes. A host is started on its own prefix for each test and stopped after it. Settings
 * are saved through the form, as a user would, and signatures are checked with the certificate the
 * host returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using BSigner.Host;
using BSigner.Host.Common;
using BSigner.Host.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AlvoRia.Tests
{
    [Collection("machine")]
    public class SignTests : IDisposable
    {
        private const string Url = "http://localhost:7898/";
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets a fresh host.
        /// </summary>
        private readonly SignHost host = new SignHost();

        public SignTests() { host.Start(Url); }

        public void Dispose() { host.Stop(); }

        /// <summary>Fills in frm_ConfigPKCS and saves; returns the caption of the message box it showed, if any.</summary>
        private static string SaveThroughForm(string library, string pin)
        {
            string shown = null;
            using (var form = new frm_ConfigPKCS())
            using (var timer = new Timer { Interval = 300 })
            {
                // A Forms timer ticks only while a message loop runs, here the modal loop of the
                // warning box; it closes any form other than the config form and records that
                // form's caption.
                timer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
                    if (box != null) { shown = box.Text; box.Close(); }
                };
                timer.Start();
                form.Show();
                // Controls are found by the Name values set in InitializeComponent.
                form.Controls["txtLibrary"].Text = library;
                form.Controls["txtPin"].Text = pin;
                ((Button)form.Controls["btnSave"]).PerformClick();
            }
            // null means no box appeared, so the settings were saved.
            return shown;
        }

        [Fact]
        public void Sign_WithSavedSettings_GivesASignatureThatTheCertificateVerifies()
        {
            // The save succeeds first, so the POST below uses this library and PIN.
            Assert.Null(SaveThroughForm(Machine.Library, "1234"));
            byte[] data = Encoding.UTF8.GetBytes("hello");
            var (status, origin, body) = Machine.Send("POST", Url, Convert.ToBase64String(data));
            Assert.Equal(200, status);
            Assert.Equal("*", origin);
            JObject json = JObject.Parse(body);
            // The DER certificate returned by the host supplies the public key.
            var certificate = new X509Certificate2(Convert.FromBase64String((string)json["Certificate"]));
            // SHA-256 with PKCS#1 v1.5 padding matches the CKM_SHA256_RSA_PKCS mechanism the host
            // signs with.
            Assert.True(certificate.GetRSAPublicKey().VerifyData(data, Convert.FromBase64String((string)json["Signature"]),
                HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        }

        [Fact]
        public void Form_RefusesAnEmptyLibraryAndShowsWhatIsSaved()
        {
            Assert.Null(SaveThroughForm(Machine.Library, "4321"));
            // A blank library shows a box and leaves the file as it was.
            Assert.NotNull(SaveThroughForm("", "1234"));
            Assert.Equal(new[] { Machine.Library, "4321" }, File.ReadAllLines(ConfigFile.PathConfigPKCS));
            // A new form reads the saved file back into its fields.
            using (var form = new frm_ConfigPKCS())
                Assert.Equal(Machine.Library, form.Controls["txtLibrary"].Text);
        }

        [Fact]
        public void Sign_Errors_AreAnsweredWithTheirStatus()
        {
            // The body is not valid base64, so it gets 400 before the token is touched.
            Assert.Equal(400, Machine.Send("POST", Url, "not base64!").Item1);
            Assert.Equal(405, Machine.Send("GET", Url).Item1);
            // Written directly, bypassing the form, with a PIN the token refuses.
            File.WriteAllLines(ConfigFile.PathConfigPKCS, new[] { Machine.Library, "9999" });
            var (status, _, body) = Machine.Send("POST", Url, "aGVsbG8=");
            Assert.Equal(500, status);
            // The 500 body is the exception message from the PKCS#11 login.
            Assert.Contains("CKR_PIN_INCORRECT", body);
            // Without the file, the host also answers 500.
            File.Delete(ConfigFile.PathConfigPKCS);
            Assert.Equal(500, Machine.Send("POST", Url, "aGVsbG8=").Item1);
        }
    }
}
