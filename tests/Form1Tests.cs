/*
 * Checks Form1's discovery list end to end. Each test sends UDP datagrams through Ui, then pumps
 * the UI thread until the list shows the expected change. Form1Test gives each test a freshly
 * shown form and closes its socket afterwards, so no announcement leaks between tests. Rows are
 * found by the UID in sub-item 6, which makes the UID the key that every check relies on.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace DeviceDiscover.Tests
{
    public class Form1Tests : Form1Test
    {
        [Fact]
        public void AnnouncementIsListedThenUpdatedInPlaceAndOnesWithoutATypeAreNot()
        {
            var lv1 = Ui.Find<ListView>(form, "lv1");
            Ui.Announce("uid-a", "RB-STB", "主题A");
            Assert.True(Ui.WaitFor(() => Ui.Row(form, "uid-a") != null, 5000));
            var row = Ui.Row(form, "uid-a");
            // Skip(1) drops the first column. The rest are type, address, port, theme code, theme
            // name, UID and ID, filled from the fixed fields Announce sends. The type "RB-STB" is
            // shown as 机顶盒.
            Assert.Equal(new[] { "机顶盒", "127.0.0.1", "6000", "T1", "主题A", "uid-a", "7" },
                row.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(s => s.Text));

            Ui.Announce("uid-a", "RB-STB", "主题B");
            // A second announcement with the same UID must change the theme name in place. The
            // count of 2 at the end proves that no second row was added.
            Assert.True(Ui.WaitFor(() => Ui.Row(form, "uid-a")?.SubItems[5].Text == "主题B", 5000));

            // This datagram's type line has no value, and the next one has no type line at all.
            // Neither may produce a row.
            Ui.Send("Device UID: uid-bad\r\nDevice type\r\nDevice address: 127.0.0.1\r\nDevice port: 6000\r\nTheme code: T1\r\n");
            Ui.Send("Device UID: uid-none\r\nDevice address: 127.0.0.1\r\nDevice port: 6000\r\nTheme code: T1\r\n");
            // A device with its own type is awaited after the two bad datagrams. This gives them
            // time to be handled before their absence is checked.
            Ui.Announce("uid-c", "phone", "主题C");
            Assert.True(Ui.WaitFor(() => Ui.Row(form, "uid-c") != null, 5000));
            Assert.Null(Ui.Row(form, "uid-bad"));
            Assert.Null(Ui.Row(form, "uid-none"));
            Assert.Equal(2, lv1.Items.Count);
        }

        [Fact]
        public void DetailBoxShowsWhatIsReceivedUntilTheLogoIsClickedAndAUidWithColonsIsListedWhole()
        {
            var tbRcv = Ui.Find<TextBox>(form, "tbRcv");
            // Ticking the detail box shows tbRcv, which then collects each received datagram's
            // text.
            Ui.Find<CheckBox>(form, "cbDetail").Checked = true;
            Assert.True(tbRcv.Visible);

            Ui.Announce("00:11:22:33:44:55", "stb", "主题");
            // The UID contains colons yet must key a row whole, so splitting the "Device UID:"
            // line may not cut the value at its inner colons.
            Assert.True(Ui.WaitFor(() => Ui.Row(form, "00:11:22:33:44:55") != null, 5000));
            Assert.Contains("Device UID: 00:11:22:33:44:55", tbRcv.Text);

            // Clicking the logo clears the collected text.
            Ui.Raise(Ui.Find<PictureBox>(form, "pictureBox1"), "OnClick");
            Assert.DoesNotContain("Device UID", tbRcv.Text);
        }

        [Fact]
        public void SilentDeviceLeavesTheListAfterAbout30Seconds()
        {
            Ui.Announce("uid-silent", "control", "主题");
            Assert.True(Ui.WaitFor(() => Ui.Row(form, "uid-silent") != null, 5000));
            var sw = Stopwatch.StartNew();
            Assert.True(Ui.WaitFor(() => Ui.Row(form, "uid-silent") == null, 40000));
            // The device announced only once, so it must be dropped by its expiry. The 20 to 35
            // second window brackets a timeout of about 30 seconds.
            Assert.InRange(sw.ElapsedMilliseconds, 20000, 35000);
        }

        [Fact]
        public void DevicesDroppedByTheirTimersWhileOthersAnnounceLeaveTheListWhole()
        {
            var lv1 = Ui.Find<ListView>(form, "lv1");
            for (int i = 0; i < 100; i++) Ui.Announce("old-" + i, "stb", "主题");
            Assert.True(Ui.WaitFor(() => lv1.Items.Count == 100, 10000));
            Exception error = null;
            // Four threads each remove every fourth old device off the UI thread, as expiry timers
            // would, while 100 new devices announce at the same time. Any exception on a thread is
            // kept in error.
            var timers = Enumerable.Range(0, 4).Select(t => new System.Threading.Thread(() =>
            {
                try { for (int i = t; i < 100; i += 4) form.RemoveDeviceFromList("old-" + i); }
                catch (Exception e) { error = e; }
            })).ToList();
            timers.ForEach(t => t.Start());
            for (int i = 0; i < 100; i++) Ui.Announce("new-" + i, "stb", "主题");
            // The end state must be exactly the 100 new rows: every old row gone, no new row lost.
            Assert.True(Ui.WaitFor(() => timers.All(t => !t.IsAlive) && lv1.Items.Count == 100 && Ui.Row(form, "new-99") != null, 20000));
            Assert.Null(error);
            Assert.All(Enumerable.Range(0, 100), i => Assert.NotNull(Ui.Row(form, "new-" + i)));
        }

        [Fact]
        public void ProbeMatchReplyIsListedAsCamera()
        {
            using (var udp = new UdpClient())
            {
                // A ProbeMatch XML reply uses its MAC as the row's key, its IPv4Address and
                // HttpPort as address and port, and is typed CamHIK.
                byte[] reply = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?><ProbeMatch><Uuid>x</Uuid>" +
                    "<MAC>aa-bb-cc-dd-ee-ff</MAC><IPv4Address>127.0.0.1</IPv4Address><HttpPort>8080</HttpPort></ProbeMatch>");
                var group = new IPEndPoint(IPAddress.Parse("239.255.255.250"), 37020);
                // The reply is resent to the multicast group every second, for up to 25 seconds.
                // The form may not have joined the group yet when the first one goes out.
                Assert.True(Ui.WaitFor(() =>
                {
                    udp.Send(reply, reply.Length, group);
                    return Ui.WaitFor(() => Ui.Row(form, "aa-bb-cc-dd-ee-ff") != null, 1000);
                }, 25000));
                var row = Ui.Row(form, "aa-bb-cc-dd-ee-ff");
                Assert.Equal(new[] { "CamHIK", "127.0.0.1", "8080" },
                    row.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Take(3).Select(s => s.Text));
            }
        }

        [Fact]
        public void CopyUidPutsTheSelectedRowsUidOnTheClipboard()
        {
            Ui.Announce("uid-copy", "stb", "主题");
            Assert.True(Ui.WaitFor(() => Ui.Row(form, "uid-copy") != null, 5000));
            Ui.Row(form, "uid-copy").Selected = true;
            // The copy button must put the selected row's UID column on the clipboard.
            Ui.Find<Button>(form, "btnCpyUID").PerformClick();
            Assert.Equal("uid-copy", Clipboard.GetText());
        }
    }
}
