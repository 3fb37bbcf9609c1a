using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeviceDiscover.Tests
{
    /// <summary>
    /// Shows Form1 before each test and closes it after. The program keeps its UDP socket until
    /// the process ends, and Mono binds it with SO_REUSEPORT too, so a socket left open would take
    /// some of the next form's announcements: it is closed here.
    /// </summary>
    public abstract class Form1Test : IDisposable
    {
        protected readonly Form1 form = new Form1();

        protected Form1Test()
        {
            form.Show();
        }

        public void Dispose()
        {
            form.Close();
            ((Socket)typeof(Form1).GetField("mSock", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Close();
            form.Dispose();
        }
    }

    /// <summary>
    /// Drives the forms as a user would: sends announcements to Form1, pumps the UI
    /// thread until what is awaited shows.
    /// </summary>
    static class Ui
    {
        public static bool WaitFor(Func<bool> done, int ms)
        {
            var sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.ElapsedMilliseconds > ms) return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        public static ListViewItem Row(Form1 form, string uid)
        {
            return Find<ListView>(form, "lv1").Items.Cast<ListViewItem>().FirstOrDefault(i => i.SubItems[6].Text == uid);
        }

        /// <summary>Raises a protected event method such as OnClick or OnDoubleClick on a control.</summary>
        public static void Raise(Control control, string method)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        public static void Announce(string uid, string type, string themeName)
        {
            Send("Device UID: " + uid + "\r\nDevice ID: 7\r\nDevice type: " + type + "\r\nDevice address: 127.0.0.1\r\n" +
                 "Device port: 6000\r\nTheme code: T1\r\nTheme name: " + themeName + "\r\n");
        }

        public static void Send(string text)
        {
            using (var udp = new UdpClient())
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                udp.Send(data, data.Length, "127.0.0.1", 9876);
            }
        }

        /// <summary>Runs action; a message box with this caption that opens meanwhile is closed. Returns whether one opened.</summary>
        public static bool ClosingMessageBox(string caption, Action action)
        {
            return Answering(caption, box => box.Close(), action);
        }

        /// <summary>
        /// Runs action, which opens a modal window; the first window with this caption that opens
        /// meanwhile is handed to answer, which must close it. Returns whether one opened.
        /// </summary>
        public static bool Answering(string caption, Action<Form> answer, Action action)
        {
            bool seen = false;
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    var window = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == caption);
                    if (window != null)
                    {
                        timer.Stop();
                        seen = true;
                        answer(window);
                    }
                };
                timer.Start();
                action();
            }
            return seen;
        }
    }
}
