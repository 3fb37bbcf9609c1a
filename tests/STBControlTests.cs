/*
 * Runs a one-shot TCP server on loopback port 6000 that answers the first read with 收到 followed by
 * the bytes it received. The test opens the control panel from Form1's btnCmd and sends "lock"
 * through it. It then checks the title, the reply in the log box and, once the server is stopped,
 * the error box.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace DeviceDiscover.Tests
{
    public class STBControlTests : Form1Test
    {
        [Fact]
        public void StbButtonOpensPanelThatSendsTheCommandAndShowsTheAnswerOrTheError()
        {
            var listener = new TcpListener(IPAddress.Loopback, 6000);
            listener.Start();
            // The server accepts one client and reads once. Disposing the client after writing
            // closes the connection, which ends the panel's read loop before its 3 second timeout.
            Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    byte[] buffer = new byte[1024];
                    int len = stream.Read(buffer, 0, buffer.Length);
                    byte[] answer = Encoding.UTF8.GetBytes("收到 " + Encoding.UTF8.GetString(buffer, 0, len));
                    stream.Write(answer, 0, answer.Length);
                }
            });

            Ui.Find<Button>(form, "btnCmd").PerformClick();
            using (var panel = Application.OpenForms.OfType<STBControl>().Single())
            {
                Assert.Contains("127.0.0.1:6000", panel.Text);
                Assert.Contains("ID: 0", panel.Text);
                Ui.Find<TextBox>(panel, "tbCmd").Text = "lock";
                Ui.Find<Button>(panel, "btnSend").PerformClick();
                Assert.Contains("收到 lock", Ui.Find<TextBox>(panel, "tbResult").Text);

                listener.Stop();
                // With nothing listening, the connect is refused, and the panel must show the
                // failure in an 错误 box.
                Assert.True(Ui.ClosingMessageBox("错误", () => Ui.Find<Button>(panel, "btnSend").PerformClick()));
            }
        }
    }
}
