/*
 * Sends the typed text to one device over a new TCP connection on each click, then appends the
 * command and the device's reply to the read-only log box. The constructor only stores address and
 * port as strings. The port is parsed at click time, so a bad port shows up then as an error box.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

namespace DeviceDiscover
{
    /// <summary>
    /// 机顶盒控制面板: sends a command to the device over TCP at its announced ip:port and shows
    /// the answer.
    /// </summary>
    public partial class STBControl : Form
    {
        private string mIP;
        private string mPort;

        public STBControl(string ip, string port, string id)
        {
            InitializeComponent();
            mIP = ip;
            mPort = port;
            this.Text = "STB控制 " + ip + ":" + port + " ID: " + id;
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    // int.Parse throws on a non-numeric port. A refused or failed connect also
                    // throws. The outer catch reports either one.
                    client.Connect(mIP, int.Parse(mPort));
                    NetworkStream ns = client.GetStream();
                    byte[] cmd = Encoding.UTF8.GetBytes(tbCmd.Text);
                    ns.Write(cmd, 0, cmd.Length);

                    // Reads until the device closes the connection or about 3 s pass.
                    ns.ReadTimeout = 3000;
                    MemoryStream answer = new MemoryStream();
                    byte[] buffer = new byte[1024];
                    try
                    {
                        int len;
                        // Read returns 0 when the device closes the connection. A timeout raises
                        // IOException, which the empty catch swallows, so the bytes already
                        // received are still shown.
                        while ((len = ns.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            answer.Write(buffer, 0, len);
                        }
                    }
                    catch (IOException)
                    {
                    }

                    // The reply is decoded only after all bytes are gathered. That way a multibyte
                    // UTF-8 character split across two 1024-byte reads stays whole.
                    tbResult.AppendText("> " + tbCmd.Text + "\r\n" + Encoding.UTF8.GetString(answer.ToArray()) + "\r\n");
                }
            }
            catch (Exception ex)
            {
                // Any failure before the append leaves the log box unchanged and shows only this
                // box.
                MessageBox.Show(ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
