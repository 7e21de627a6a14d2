/*
 * Tests the tray client's About dialog and its lifetime. The About dialog is driven by a timer
 * inside its modal loop. The application context is run until a timer confirms its signing service
 * answers and then exits the application.
 */
using System.Linq;
using System.Net;
using System.Windows.Forms;
using AlvoRia.Client;
using AlvoRia.Client.Forms;
using Xunit;

namespace AlvoRia.Tests
{
    [Collection("machine")]
    public class TrayTests
    {
        [Fact]
        public void About_ShowsTheBannerAndClosesWithItsButton()
        {
            using (var form = new frm_About())
            using (var timer = new Timer { Interval = 300 })
            {
                // Clicks the only button once the dialog's loop is running; its DialogResult of OK
                // ends ShowDialog.
                timer.Tick += (s, e) => form.Controls.OfType<Button>().Single().PerformClick();
                timer.Start();
                Assert.Equal(DialogResult.OK, form.ShowDialog());
                Assert.NotNull(form.Controls.OfType<PictureBox>().Single().Image);
            }
        }

        [Fact]
        public void Exit_StopsTheSigningService()
        {
            int status = 0;
            var context = new SignApplicationContext();
            using (var timer = new Timer { Interval = 300 })
            {
                timer.Tick += (s, e) =>
                {
                    // Stopped first so the handler runs only once.
                    timer.Stop();
                    status = Machine.Send("GET", "http://localhost:7899/").Item1;
                    Application.Exit();
                };
                timer.Start();
                Application.Run(context);
            }
            // A 405 answer to a GET shows the service was up while the context ran.
            Assert.Equal(405, status);
            // After Exit, nothing accepts the connection, so Send throws.
            Assert.Throws<WebException>(() => Machine.Send("GET", "http://localhost:7899/"));
        }
    }
}
