using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DeviceDiscover.Tests
{
    /// <summary>
    /// The set-top box's right-click menu and the double-clicks, run from the test's output folder,
    /// which the build lays out with stubs/layout; the tools stand-ins write their calls to calls.log.
    /// </summary>
    public class MenuTests : Form1Test
    {
        static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        static readonly string Log = Path.Combine(Dir, "tools", "calls.log");

        static MenuTests()
        {
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Dir, "tools") + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        public MenuTests()
        {
            Directory.SetCurrentDirectory(Dir);
            File.Delete(Log);
            Ui.Announce("box", "RB-STB", "主题");
            Assert.True(Ui.WaitFor(() => Ui.Row(form, "box") != null, 5000));
            Ui.Row(form, "box").Selected = true;
        }

        /// <summary>
        /// Menu items are private fields of Form1, so they are fetched by reflection. A renamed
        /// field makes GetField return null and the click throws.
        /// </summary>
        void Click(string menuItem)
        {
            ((ToolStripMenuItem)typeof(Form1).GetField(menuItem, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();
        }

        static string[] Calls(int count)
        {
            // Waits up to 5 seconds for at least count lines, then returns whatever the log holds,
            // or an empty array. A failed assertion then shows the calls actually made.
            Ui.WaitFor(() => File.Exists(Log) && File.ReadAllLines(Log).Length >= count, 5000);
            return File.Exists(Log) ? File.ReadAllLines(Log) : new string[0];
        }

        [Fact]
        public void LockConnectsSetsOwnerAndOverscanThenReportsSuccess()
        {
            // Lock must connect, make the controller app device owner and shrink the overscan by
            // 20 at top and bottom, in that order, and only then report success.
            Assert.True(Ui.ClosingMessageBox("成功", () => Click("lockAppToolStripMenuItem")));
            Assert.Equal(new[] { "connect.bat 127.0.0.1",
                "adb.exe shell dpm set-device-owner com.evbeza.RBSTBController/.DeviceAdminReceiver",
                "adb.exe shell wm overscan 0,-20,0,-20" }, Calls(3));
        }

        [Fact]
        public void UnlockConnectsResetsOverscanAsksTheAppToExitThenReportsSuccess()
        {
            // Listens where unlock sends its exit request, at port 6001, and records the requested
            // path. The callback runs on a pool thread and answers a single request.
            var box = new HttpListener();
            box.Prefixes.Add("http://127.0.0.1:6001/");
            box.Start();
            string asked = null;
            box.BeginGetContext(result =>
            {
                var context = box.EndGetContext(result);
                asked = context.Request.Url.AbsolutePath;
                context.Response.Close();
            }, null);
            try
            {
                // Unlock must connect, reset the overscan to zero, request /ExitApp and then
                // report success.
                Assert.True(Ui.ClosingMessageBox("成功", () => Click("unlockAppToolStripMenuItem")));
                Assert.Equal(new[] { "connect.bat 127.0.0.1", "adb.exe shell wm overscan 0,0,0,0" }, Calls(2));
                Assert.Equal("/ExitApp", asked);
            }
            finally
            {
                // Closing the listener frees port 6001 even when an assertion fails.
                box.Close();
            }
        }

        [Fact]
        public void ShutAppRunsKill()
        {
            // Shut needs no connect step and opens no message box.
            Click("shutAppToolStripMenuItem");
            Assert.Equal(new[] { "kill.bat 127.0.0.1" }, Calls(1));
        }

        [Fact]
        public void ControlPanelOpensAtTheAnnouncedPortWithTheId()
        {
            Click("controlPanelToolStripMenuItem");
            // The ID 7 in the title comes from Announce. Disposing the panel keeps Single() valid
            // in later tests.
            using (var panel = Application.OpenForms.OfType<STBControl>().Single())
            {
                Assert.Contains("127.0.0.1:6000", panel.Text);
                Assert.Contains("ID: 7", panel.Text);
            }
        }

        [Fact]
        public void UpdateInstallsTheChosenPackageThenMirrorsTheScreen()
        {
            // The package path contains a space, which checks that the chosen file reaches the
            // install script whole.
            string package = Path.Combine(Path.GetTempPath(), "app v2.apk");
            File.WriteAllText(package, "");
            // Answering fills the file dialog's name box and accepts it. Install runs between
            // connect and screen mirroring.
            Assert.True(Ui.Answering("请选择安装包", dialog =>
            {
                FileNameBox(dialog).Text = package;
                ((Button)dialog.AcceptButton).PerformClick();
            }, () => Click("updateAPKToolStripMenuItem")));
            Assert.Equal(new[] { "connect.bat 127.0.0.1", "apk-install.bat " + package, "scrcpy.exe -s 127.0.0.1:5555" }, Calls(3));
        }

        /// <summary>The file dialog's name box, which shows ofd1's first FileName.</summary>
        static ComboBox FileNameBox(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                // Searches depth first for the combo box whose text is the dialog's preset file
                // name, and returns null when none is found.
                var box = c is ComboBox && c.Text == "openFileDialog1" ? (ComboBox)c : FileNameBox(c);
                if (box != null) return box;
            }
            return null;
        }

        [Fact]
        public void ConnectScreenMirrorsTheScreen()
        {
            // Screen mirroring connects first, then targets the box's adb port 5555.
            Click("connectScreen");
            Assert.Equal(new[] { "connect.bat 127.0.0.1", "scrcpy.exe -s 127.0.0.1:5555" }, Calls(2));
        }

        [Fact]
        public void FileManageOpensTheFileBrowser()
        {
            // The file browser is opened on the same adb address after connecting.
            Click("stbFileManage");
            Assert.Equal(new[] { "connect.bat 127.0.0.1", "ADB Explorer.exe --device=127.0.0.1:5555" }, Calls(2));
        }

        [Fact]
        public void DoubleClicksOpenTheBoxPageTheControllerPageAndTheVendorSite()
        {
            // Double-clicking the box row opens the box page at port 6001.
            Ui.Raise(Ui.Find<ListView>(form, "lv1"), "OnDoubleClick");
            Assert.Equal(new[] { "browser http://127.0.0.1:6001" }, Calls(1));

            Ui.Announce("controller", "control", "主题");
            Assert.True(Ui.WaitFor(() => Ui.Row(form, "controller") != null, 5000));
            Ui.Row(form, "controller").Selected = true;
            // For a control device the page opens at the bare address, with no port.
            Ui.Raise(Ui.Find<ListView>(form, "lv1"), "OnDoubleClick");
            Assert.Equal("browser http://127.0.0.1", Calls(2).Last());

            // Double-clicking the logo opens the vendor's site in the browser.
            Ui.Raise(Ui.Find<PictureBox>(form, "pictureBox1"), "OnDoubleClick");
            Assert.Equal("browser https://www.vendor.example", Calls(3).Last());
        }
    }
}
