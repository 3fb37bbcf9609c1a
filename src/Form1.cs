using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using System.Diagnostics;
using System.Xml;
using System.IO;

namespace DeviceDiscover
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Lets ShowMessage re-run itself on the UI thread through Invoke.
        /// </summary>
        private delegate void ShowMessageDelegate(TextBox txtbox, string message);
        /// <summary>
        /// Lets UpdateList re-run itself on the UI thread through BeginInvoke.
        /// </summary>
        private delegate void UpdateListDelegate(ListView lview);
        /// <summary>
        /// Bound in Form1_Load and read only by the ReceiveMessage thread.
        /// </summary>
        private Socket mSock;
        private Socket mHikSADPSock;
        private Thread thrRecv = null;
        /// <summary>
        /// Loop flag for ReceiveMessage, cleared in Form1_FormClosed; the loop sees the change
        /// after its current receive returns or times out.
        /// </summary>
        private bool threadEnable;

        private Thread thrHikDiscover = null;
        /// <summary>
        /// Loop flag for HikDiscover, cleared in Form1_FormClosed; the wait between probe rounds
        /// checks it every 100 ms.
        /// </summary>
        private bool threadHikEnable;

        /// <summary>
        /// Known devices keyed by UID, or by MAC for probe replies. The receive thread, the probe
        /// thread, the timer callbacks and the UI thread all touch it, always inside lock
        /// (mDevices).
        /// </summary>
        Dictionary<String, RbDevice> mDevices;
        /// <summary>
        /// Snapshot taken by UpdateList, so the redraw loop can run without holding the lock on
        /// mDevices.
        /// </summary>
        Dictionary<String, RbDevice> mLastDevices;

        /// <summary>
        /// Replaced with a new GUID before each probe is sent. ParseHik compares reply Uuids with
        /// it only to write a log line.
        /// </summary>
        private String mHikDiscoverGuid;


        /// <summary>
        /// Called from timer threads. A UID not in the list is ignored without a redraw. mDevices
        /// is used from several threads, so each use holds its lock.
        /// </summary>
        public void RemoveDeviceFromList(string uid)
        {
            lock (mDevices)
            {
                if (mDevices.Remove(uid))
                {
                    UpdateList(lv1);
                }
            }
        }

        /// <summary>
        /// One discovered device: the fields parsed from its announcement plus a TTL timer that
        /// asks the form to drop it. Instances come only from Parse and ParseHik, because the
        /// constructor is private. Every instance starts its timer when it is built, so one that is
        /// not kept in mDevices must have StopTmr called, as the duplicate branches in
        /// ReceiveMessage and HikDiscover do.
        /// </summary>
        private class RbDevice
        {

            /// <summary>
            /// Timer ticks left before removal. RefreshTTL sets it back to TTL_MAX each time the
            /// device is heard again.
            /// </summary>
            private int mTTL;
            /// <summary>
            /// 10 ticks at 3000 ms each give a device about 30 seconds without any announcement
            /// before it is removed.
            /// </summary>
            private static readonly int TTL_MAX = 10;
    
            private Form1 mForm;
            private System.Threading.Timer mTmr;
            /// <summary>
            /// Runs on a thread-pool thread. Removal is asked for once, when the TTL reaches 0, and
            /// then the timer is stopped.
            /// </summary>
            private static void TTLTmrCallback(object obj)
            {
                RbDevice d = (RbDevice)obj;
                // The guard makes a tick that is already queued when the count hits 0 do nothing,
                // so removal is requested only once.
                if (d.mTTL > 0)
                {
                    d.mTTL--;
                    if (d.mTTL <= 0)
                    {
                        // Removal goes by UID, so it deletes whatever entry currently sits under
                        // that key.
                        d.mForm.RemoveDeviceFromList(d.mDeviceUID);
                        d.StopTmr();
                    }
                }
                  
            }
            

            /// <summary>
            /// Key into mDevices. A device whose announcement has no UID line keeps "" and is
            /// stored under that key.
            /// </summary>
            private string mDeviceUID = "";
            private string mDeviceId = "";

            /// <summary>
            /// Stays null until a type line is read. Parse rejects a device that has none, and
            /// ParseHik always sets it, so the ToLower calls in the methods below get a value for
            /// every stored device.
            /// </summary>
            private string mDeviceType = null;
            private string mDeviceIP = null;
            private string mDevicePort = null;
            private string mThemeCode = null;
            private string mThemeName = null;

            private RbDevice(Form1 form)
            {
                mForm = form;
                mTTL = TTL_MAX;
                // A due time of 0 makes the first tick run at once, so ticks fall at 0, 3, 6 ...
                // 27 s, and the count reaches 0 on the tenth tick unless it is refreshed in
                // between.
                mTmr = new System.Threading.Timer(new TimerCallback(TTLTmrCallback), this, 0, 3000);
            }

            /// <summary>
            /// Called from the timer callback after removal, for duplicate instances that are
            /// thrown away, and from Parse when it rejects a device.
            /// </summary>
            public void StopTmr()
            {
                if (mTmr != null)
                {
                    mTmr.Dispose();
                }
            }
            

            private bool equals(string uid)
            {
                if (mDeviceUID == uid) return true;
                else return false;
            }


            public String GetDeviceUID()
            {
                return mDeviceUID;
            }

            public String GetDeviceID()
            {
                return mDeviceId;
            }

            public String GetDeviceIP()
            {
                return mDeviceIP;
            }

            public String GetDevicePort()
            {
                return mDevicePort;
            }

            public String GetThemeName()
            {
                return mThemeName;
            }

            public String GetThemeCode()
            {
                return mThemeCode;
            }

            /// <summary>
            /// Maps the raw type to a display label by case-insensitive substring, tested in the
            /// order written, so the first match wins. For example "STB-Phone" shows as 机顶盒 because
            /// "stb" is tested before "phone". A type matching none of them, such as "CamHIK", is
            /// shown unchanged.
            /// </summary>
            public String GetDeviceType()
            {
                if (mDeviceType.ToLower().Contains("control"))
                {
                    return "主控板";
                }
                
                else if(mDeviceType.ToLower().Contains("stb"))
                {
                    return "机顶盒";
                }
                else if (mDeviceType.ToLower().Contains("phone"))
                {
                    return "电话机";
                }
                else if (mDeviceType.ToLower().Contains("print"))
                {
                    return "打印控制器";
                }
                else if (mDeviceType.ToLower().Contains("snu"))
                {
                    return "串口控制器";
                }
                else
                {
                    return mDeviceType;
                }
            }

            /// <summary>
            /// Decides whether lv1_DoubleClick opens the device's web page. "sn" is tested with
            /// StartsWith, so any type beginning with "sn", including "snu...", qualifies.
            /// </summary>
            public bool SupportHttpConfig()
            {
                if (mDeviceType.ToLower().Contains("control"))
                {
                    return true;
                }
                else if (mDeviceType.ToLower().Contains("phone"))
                {
                    return true;
                }
                else if (mDeviceType.ToLower().Contains("camhik"))
                {
                    return true;
                }
                else if (mDeviceType.ToLower().Contains("stb"))
                {
                    return true;
                }
                else if (mDeviceType.ToLower().StartsWith("sn"))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Gate used by every adb menu handler below.
            /// </summary>
            public bool isStb()
            {
                if (mDeviceType.ToLower().Contains("stb"))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Decides whether a right-click shows cms1: true for STB types and for any type
            /// starting with "sn".
            /// </summary>
            public bool supportSockComm()
            {
                if (isStb()) 
                {
                    return true;
                }
                else if (mDeviceType.ToLower().StartsWith("sn"))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// An STB serves HTTP on its announced port plus one, so "6000" gives 6001; every other
            /// type gives 80. The port text must be a decimal integer here, or int.Parse throws.
            /// </summary>
            public int GetHttpPort()
            {
                if (mDeviceType.ToLower().Contains("stb"))
                {
                    return (int.Parse(mDevicePort) + 1);
                }

                return 80;
            }

            private static string GetValue(string item)
            {
                // All the text after the first colon is kept. "Device port: 6000\r" gives "6000",
                // and a value with its own colon stays whole. A line with no colon gives null.
                var parts = item.Split(new char[] { ':' }, 2);
                if (parts.Count() < 2)
                {
                    return null;
                }

                var val = parts[1];
                // Lines come from splitting on '\n', so CRLF text leaves a '\r' at the end. Only
                // spaces are trimmed at the start and only '\r' at the end, so tabs and trailing
                // spaces stay in the value.
                val = val.TrimStart(' ');
                val = val.TrimEnd('\r');

                return val;
            }


            /// <summary>
            /// Called under the mDevices lock when a known UID is heard again. The timer callback
            /// reads mTTL without that lock.
            /// </summary>
            public void RefreshTTL()
            {
                mTTL = TTL_MAX;
            }

            public int GetTTL()
            {
                return mTTL;
            }

            ///<summary>
            /// Update - return true if the infomation of device changed
            ///</summary>
            ///
            public bool Update(string bcast)
            {
         
                // Keys are matched case-sensitively with StartsWith, unlike Parse, which
                // lowercases the address and port keys. A keyed line with no colon leaves its
                // field as it was. For example, an announcement with a new address sets changed,
                // and the caller then redraws the list.
                var items = bcast.Split('\n');
                bool changed = false;
                foreach (var item in items)
                {
                    System.Console.WriteLine("Parsed line: " + item);
                    
                    if (item.StartsWith("Device UID"))
                    {
                        var val = GetValue(item);
                        if (val != null && mDeviceUID != val)
                        {
                            mDeviceUID = val;
                            changed = true;
                        }
                        
                       
                    }
                    else if (item.StartsWith("Device ID"))
                    {
                        var val = GetValue(item);
                        if (val != null && mDeviceId != val)
                        {
                            mDeviceId = val;
                            changed = true;
                        }   
                    }
                    else if (item.StartsWith("Device type"))
                    {
                        var val = GetValue(item);
                        if (val != null && mDeviceType != val)
                        {
                            mDeviceType = val;
                            changed = true;
                        } 
                    }
                    else if (item.StartsWith("Device address"))
                    {
                        var val = GetValue(item);
                        if (val != null && mDeviceIP != val)
                        {
                            mDeviceIP = val;
                            changed = true;
                        } 
                    }
                    else if (item.StartsWith("Device port"))
                    {
                        var val = GetValue(item);
                        if (val != null && mDevicePort != val)
                        {
                            mDevicePort = val;
                            changed = true;
                        } 
                        
                    }
                    else if (item.StartsWith("Theme code"))
                    {
                        var val = GetValue(item);
                        if (val != null && mThemeCode != val)
                        {
                            mThemeCode = val;
                            changed = true;
                        } 
                        
                    }
                    else if (item.StartsWith("Theme name"))
                    {
                        var val = GetValue(item);
                        if (val != null && mThemeName != val)
                        {
                            mThemeName = val;
                            changed = true;
                        } 
                    }
                }
                return changed;
                
               
            }

        
            /// <summary>
            /// Missing values for type, address, port or theme code reject the whole announcement
            /// (null), and so does an announcement with no type line. A missing UID or theme name is
            /// filled with "" or "Undef" instead. A missing ID keeps "".
            /// </summary>
            static public RbDevice Parse(string bcast, Form1 form)
            {
                // The device is built before any line is read, so its timer is already running
                // while parsing goes on.
                RbDevice d = new RbDevice(form);

                
                var items = bcast.Split('\n');
                foreach (var item in items)
                {
                    System.Console.WriteLine("Parsed line: " + item); 
                    if (item.StartsWith("Device UID"))
                    {
                        var val = GetValue(item);
                        if (val == null)
                        {
                            d.mDeviceUID = "";
                        }
                        else
                        {
                            d.mDeviceUID = val;
                        }
                    }
                    
                    // This starts a second if/else chain. A "Device UID" line matches nothing in
                    // it, because "Device UID" does not start with "Device ID".
                    if (item.StartsWith("Device ID"))
                    {
                        var val = GetValue(item);
                        if (val != null)
                        {
                            d.mDeviceId = val;
                        }
                    }
                    else if (item.StartsWith("Device type"))
                    {
                        var val = GetValue(item);
                        if (val == null)
                        {
                            return null;
                        }

                        d.mDeviceType = val;
                        
                        
                    }
                    else if (item.ToLower().StartsWith("device address"))
                    {
                        var val = GetValue(item);
                        if (val == null)
                        {
                            return null;
                        }

                        d.mDeviceIP = val;
                    }
                    else if (item.ToLower().StartsWith("device port"))
                    {
                        var val = GetValue(item);
                        if (val == null)
                        {
                            return null;
                        }
                        System.Console.WriteLine("Parsed port: " + val);

                        d.mDevicePort = val;
                    }
                    else if (item.StartsWith("Theme code"))
                    {
                        var val = GetValue(item);
                        if (val == null)
                        {
                            return null;
                        }

                        d.mThemeCode = val;
                    }
                    else if (item.StartsWith("Theme name"))
                    {
                        var val = GetValue(item);
                        if (val == null)
                        {
                            d.mThemeName = "Undef";
                        }
                        else
                        {
                            d.mThemeName = val;
                        }
                    }
                    
                }

                // A rejected device is never stored, so its timer is stopped here.
                if (d.mDeviceType == null)
                {
                    d.StopTmr();
                    return null;
                }
                return d;
            }
            /// <summary>
            /// Reads a probe reply as XML. Malformed XML makes Load throw, and the exception
            /// reaches the catch in HikDiscover. Child elements are matched by lowercase name: mac
            /// becomes the UID key, ipv4address the IP, httpport the port. The fixed type "CamHIK"
            /// passes SupportHttpConfig but not isStb, so these rows open in a browser but get no
            /// context menu.
            /// </summary>
            static public RbDevice ParseHik(string bcast, Form1 form)
            {
                StringReader sr = new StringReader(bcast);
                
                XmlDocument xdoc = new XmlDocument();
                // With no resolver, DTDs or external entities that a reply refers to are not
                // fetched.
                xdoc.XmlResolver = null;
                xdoc.Load(sr);
                // Accepts only a document whose root element is ProbeMatch. Any other root,
                // including the Probe this program sends, returns null here.
                var root = xdoc.SelectSingleNode("ProbeMatch");
                if (root == null || root.ChildNodes == null)
                {
                    return null;
                }

                RbDevice d = new RbDevice(form);

                foreach (XmlNode node in root.ChildNodes)
                {
                    if (node.Name.ToLower().Equals("uuid"))
                    {
                        // Each round sends two probes, each with a new GUID, so replies to the
                        // first probe always differ from the stored value. A mismatch is only
                        // logged and the reply is still used.
                        if (!node.InnerText.Equals(form.mHikDiscoverGuid))
                        {
                            System.Console.WriteLine("Answer guid not match {0} vs {1}", node.InnerText, form.mHikDiscoverGuid);
                        }
                    }
                    else if (node.Name.ToLower().Equals("mac"))
                    {
                        System.Console.WriteLine("Device mac: " + node.InnerText);
                        // The MAC serves as the key, so repeated replies from the same device land
                        // on one entry. A reply with no mac element is keyed under "".
                        d.mDeviceUID = node.InnerText;
                    }
                    else if (node.Name.ToLower().Equals("ipv4address"))
                    {
                        System.Console.WriteLine("Device ip addr: " + node.InnerText);
                        d.mDeviceIP = node.InnerText;
                    }
                    else if (node.Name.ToLower().Equals("httpport"))
                    {
                        System.Console.WriteLine("Device port: " + node.InnerText);
                        d.mDevicePort = node.InnerText;
                    }
                }

                d.mDeviceType = "CamHIK";
                return d;
            }
        }




        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Blank first column that shows the item's own Text, which UpdateList leaves empty;
            // each SubItems.Add fills the next column to the right.
            lv1.Columns.Add(" ", 10, HorizontalAlignment.Left);

            lv1.Columns.Add("设备类型", 80, HorizontalAlignment.Center);
            lv1.Columns.Add("设备IP", 120, HorizontalAlignment.Center);
            lv1.Columns.Add("设备端口", 60, HorizontalAlignment.Center);
            lv1.Columns.Add("主题代码", 60, HorizontalAlignment.Center);
            lv1.Columns.Add("主题", 80, HorizontalAlignment.Center);
            lv1.Columns.Add("UID", 160, HorizontalAlignment.Center);
            // The ID column comes last, matching UpdateList, which adds the ID subitem after the
            // UID.
            lv1.Columns.Add("ID", 60, HorizontalAlignment.Center);

            Console.WriteLine("Program starts!");
            // The log box starts hidden. It becomes visible only through cbDetail, and the
            // designer hides that checkbox.
            tbRcv.Visible = false;

            

            // Both dictionaries must exist before the threads start, because those threads lock on
            // mDevices.
            mDevices = new Dictionary<String, RbDevice>();
            mDevices.Clear();

            mLastDevices = new Dictionary<String, RbDevice>();
            mLastDevices.Clear();

            Console.WriteLine("create re-discover socket!");
            mSock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // Lets the bind succeed while another socket is already bound to port 9876.
            mSock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
            var localEndPoint = new IPEndPoint(IPAddress.Any, 9876);
            mSock.Bind(localEndPoint);
            // With a 2 ms timeout, ReceiveFrom throws whenever nothing arrives. The empty catch in
            // ReceiveMessage turns that into another pass of the loop, so threadEnable is checked
            // often.
            mSock.ReceiveTimeout = 2;
            

            threadEnable = true;
            // IsBackground is not set, so these are foreground threads: the process keeps running
            // until both loops see their flags cleared.
            thrRecv = new Thread(ReceiveMessage);
            thrRecv.Start();
           

            threadHikEnable = true;
            thrHikDiscover = new Thread(HikDiscover);
            thrHikDiscover.Start();
        }

        /// <summary>
        /// Called from the receive thread, the probe thread and timer callbacks, which hold the
        /// lock on mDevices. It moves itself onto the UI thread with BeginInvoke, which does not
        /// wait for the redraw, so the lock is not held while the UI thread waits for it.
        /// </summary>
        private void UpdateList(ListView lview)
        {
            if (lview.InvokeRequired)
            {
                UpdateListDelegate d = UpdateList;
                lview.BeginInvoke(d, new object[] { lview });
                return;
            }

            // A snapshot is copied under the lock so the loop below does not walk mDevices while
            // other threads add or remove entries. The RbDevice objects themselves are shared, not
            // copied.
            lock (mDevices) mLastDevices = new Dictionary<String, RbDevice>(mDevices);
            // The list is rebuilt in full on every change, so any selected row is lost at each
            // redraw.
            lview.Items.Clear();
            foreach (var item in mLastDevices.Values)
            {
                ListViewItem itm = new ListViewItem();
                itm.SubItems.Add(item.GetDeviceType());
                itm.SubItems.Add(item.GetDeviceIP());
                itm.SubItems.Add(item.GetDevicePort());
                itm.SubItems.Add(item.GetThemeCode());
                itm.SubItems.Add(item.GetThemeName());
                itm.SubItems.Add(item.GetDeviceUID());
                // The Tag carries the RbDevice, so the click and menu handlers reach the device
                // from the selected row.
                itm.Tag = item;

                itm.SubItems.Add(item.GetDeviceID());

                lview.Items.Add(itm);
            }
        }

        /// <summary>
        /// Uses Invoke, which waits, unlike UpdateList. The calling thread blocks until the text is
        /// appended; both callers call it outside the lock on mDevices.
        /// </summary>
        private void ShowMessage(TextBox txtbox, string message)
        {
            if (txtbox.InvokeRequired)
            {
                ShowMessageDelegate d = ShowMessage;
                txtbox.Invoke(d, new object[] { txtbox, message });
                return;
            }

            // Text is appended even while the box is hidden. It grows until a click on pictureBox1
            // clears it.
            txtbox.AppendText(message + "\r\n");
        }

        private void ReceiveMessage(Object obj)
        {
            EndPoint senderEndPoint = new IPEndPoint(IPAddress.Any, 0);
            // An announcement must fit in one 1024-byte datagram.
            byte[] buffers = new byte[1024];
            while (threadEnable)
            {
                try
                {
                    int len;
                    // Throws when the receive timeout passes with no data. The empty catch below
                    // also swallows any parse error, and the loop goes on.
                    len = mSock.ReceiveFrom(buffers, ref senderEndPoint);
                    string message = Encoding.UTF8.GetString(buffers, 0, len);

                    // Parsing happens before the lock is taken, because it does not touch
                    // mDevices.
                    RbDevice dev = RbDevice.Parse(message, this);
                    
                    ShowMessage(tbRcv, 
                        String.Format("{0}\r\n{1}", 
                             senderEndPoint,
                             message));
                    
                    lock (mDevices)
                    {
                        if (dev != null)
                        {
                            // Known UID: the stored instance is kept. Its TTL is refreshed and its
                            // fields are merged by running Update on the raw message again. The
                            // new instance is thrown away and its timer stopped.
                            if (mDevices.ContainsKey(dev.GetDeviceUID()))
                            {
                                RbDevice d;
                                mDevices.TryGetValue(dev.GetDeviceUID(), out d);

                                if (d != null)
                                {
                                    d.RefreshTTL();
                                    if (d.Update(message))
                                    {
                                        UpdateList(lv1);
                                    }   
                                }
                                dev.StopTmr();
                            }
                            else
                            {
                                // New UID: the stored instance's own timer now controls when it
                                // expires.
                                mDevices.Add(dev.GetDeviceUID(), dev);
                                UpdateList(lv1);
                            }
                        }
                    }



                }
                catch (Exception)
                {
                }

            }
        }

        /// <summary>
        /// Probe loop. Each round sends two probes, waits 200 ms, reads every reply already queued,
        /// and then waits about 10 s in 100 ms steps. That gives a period of roughly 10.2 s, well
        /// inside the 30-second TTL, so a device survives about two missed replies. Replies go
        /// through ParseHik and the same merge-or-add steps as in ReceiveMessage, keyed by MAC.
        /// </summary>
        private void HikDiscover(Object obj)
        {
            // Only a starting value; each Receive overwrites it with the real sender.
            IPEndPoint senderEndPoint = new IPEndPoint(IPAddress.Parse("239.255.255.250"), 37020);
            IPEndPoint remoteEP =   new IPEndPoint(IPAddress.Parse("239.255.255.250"), 37020);
            
            Console.WriteLine("HikDiscover - create clients");
            // Send-only client on an unbound local port.
            UdpClient client = new UdpClient();
            UdpClient recvClient = null;
            try
            {
                // Binds port 37020 to read replies. If the bind fails, recvClient stays null:
                // probes are still sent but no reply is ever read.
                recvClient = new UdpClient(37020);
            }
            catch (Exception)
            {
            }


            client.JoinMulticastGroup(remoteEP.Address);
            if (recvClient != null)
            {
                recvClient.JoinMulticastGroup(remoteEP.Address);
                recvClient.MulticastLoopback = false;
            }

            Console.WriteLine("HikDiscover - join group done, thread loops");
            while (threadHikEnable)
            {

                try
                {
                    // Two probes per round, each with a new GUID, so mHikDiscoverGuid ends up
                    // holding the second one.
                    int loops = 2;
                    do
                    {
                        mHikDiscoverGuid = Guid.NewGuid().ToString();
     
                        string xmldata =
                            "<?xml version=\"1.0\" encoding=\"utf - 8\"?><Probe><Uuid>" + mHikDiscoverGuid +
                            "</Uuid><Types>inquiry</Types></Probe>";
                        // The XML is sent as ASCII bytes.
                        Byte[] senddata = Encoding.ASCII.GetBytes(xmldata);
                        ShowMessage(tbRcv,
                           String.Format("{0}\r\n{1}",
                                    remoteEP,
                                    xmldata));

                        Console.WriteLine("HikDiscover - send discover guid: " + mHikDiscoverGuid);
                        client.Send(senddata, senddata.Length, remoteEP); //发送数据
                       
                    } while (--loops > 0);

                    // Replies that arrive after this 200 ms wait and the drain below are read in
                    // the next round, about 10 s later.
                    Thread.Sleep(200);
                    // Reads only datagrams already queued, so Receive returns at once and the
                    // thread never waits for traffic here.
                    while (recvClient != null && recvClient.Available > 0)
                    {
                        Console.WriteLine("{0} bytes to be recv", recvClient.Available);
                        var data = recvClient.Receive(ref senderEndPoint);
                        Console.WriteLine("HikDiscover - recv {0} msg from {1}", data.Length, senderEndPoint);
                        if (data == null)
                        {
                            break;
                        }
                        string message = Encoding.UTF8.GetString(data);
                        Console.WriteLine(message);

                        // If a probe of ours is read back, ParseHik finds no ProbeMatch root and
                        // returns null, so nothing is added.
                        RbDevice dev = RbDevice.ParseHik(message, this);
                        
                        ShowMessage(tbRcv,
                            String.Format("{0}\r\n{1}",
                                senderEndPoint,
                                message));
                        lock (mDevices)
                        {
                            if (dev != null)
                            {
                                if (mDevices.ContainsKey(dev.GetDeviceUID()))
                                {
                                    RbDevice d;
                                    mDevices.TryGetValue(dev.GetDeviceUID(), out d);

                                    if (d != null)
                                    {
                                        d.RefreshTTL();
                                        // Update reads text lines, so the reply's address and port
                                        // are handed to it as such lines.
                                        if (d.Update("Device address: " + dev.GetDeviceIP() + "\nDevice port: " + dev.GetDevicePort()))
                                        {
                                            UpdateList(lv1);
                                        }
                                    }

                                    dev.StopTmr();
                                }
                                else
                                {
                                    Console.WriteLine("Add device into list");
                                    mDevices.Add(dev.GetDeviceUID(), dev);
                                    UpdateList(lv1);
                                }
                            }
                        }

                        
                    }

                    // 100 sleeps of 100 ms make about 10 s between rounds, and the flag is checked
                    // between sleeps so closing the form ends the loop quickly.
                    int waits = 100;
                    while (threadHikEnable && (waits-- > 0))
                    {
                        Thread.Sleep(100);
                    }


                }
                catch (Exception e)
                {
                    // Any failure, such as a malformed reply, logs its HResult and pauses 20 s.
                    // This sleep does not check the flag, so closing can wait up to that long.
                    Console.WriteLine(e.HResult);
                    Thread.Sleep(20000);
                }

            }

            // Runs only after the loop ends, when threadHikEnable has been cleared.
            client.Close();

            if (recvClient != null)
            {
                recvClient.Close();
            }
        }




        /// <summary>
        /// Clearing the flags lets both threads leave their loops on their next check. The device
        /// list is emptied under its lock.
        /// </summary>
        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            threadEnable = false;

            threadHikEnable = false;
            lock (mDevices) mDevices.Clear();
        }

        /// <summary>
        /// Opens the device page in the default handler for http URLs. The port is added only when
        /// it is not 80, so an STB announced on "6000" opens at its IP on port 6001, and other
        /// types open at the bare IP.
        /// </summary>
        private void lv1_DoubleClick(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lv1.SelectedItems)
            {
                RbDevice d = (RbDevice)item.Tag;
                if (d.SupportHttpConfig())
                {
                    string url = "http://" + d.GetDeviceIP();

                    if (d.GetHttpPort() != 80)
                    {
                        url = url + ":" + d.GetHttpPort().ToString();
                    }
                    
                    Process.Start(url);
                }
            }
        }

        /// <summary>
        /// Shows or hides the raw-message log to match the checkbox.
        /// </summary>
        private void cbDetail_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;

            if (cb.Checked)
            {
                tbRcv.Visible = true;
            }
            else
            {
                tbRcv.Visible = false;
            }
        }

        /// <summary>
        /// lv1 has MultiSelect off, so at most one UID is copied.
        /// </summary>
        private void btnCpyUID_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lv1.SelectedItems)
            {
                RbDevice d = (RbDevice)item.Tag;
                Clipboard.Clear();
                Clipboard.SetText(d.GetDeviceUID());
            }
        }

        /// <summary>
        /// Double-clicking the logo opens a fixed web address. In WinForms a double-click also
        /// raises Click first, so the log is cleared as well.
        /// </summary>
        private void pictureBox1_DoubleClick(object sender, EventArgs e)
        {
            String url = "https://www.vendor.example";

            Process.Start(url);
           
        }

        /// <summary>
        /// Single click on the logo empties the raw-message log.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            tbRcv.Clear();
        }

        /// <summary>
        /// A right-click on a row shows cms1 only for devices that pass supportSockComm. The menu
        /// handlers act only when isStb is true, so for an "sn" type the adb items do nothing.
        /// </summary>
        private void lv1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && lv1.GetItemAt(e.X, e.Y) != null)
            {
                if (lv1.SelectedItems != null && lv1.SelectedItems.Count > 0)
                {
                    RbDevice d = (RbDevice)lv1.SelectedItems[0].Tag;
                    if (d.supportSockComm())
                        cms1.Show(lv1, e.X, e.Y);
                }
            }
        }

        /// <summary>
        /// Used before an IP is handed to a batch file or tool. Null or text that does not parse as
        /// an address gives false.
        /// </summary>
        private static bool IsValidIP(string ip)
        {
            IPAddress addr;
            return ip != null && IPAddress.TryParse(ip, out addr);
        }

        /// <summary>
        /// Runs opFile from the tools folder with one argument: an IP, or a quoted file path for
        /// apk-install.bat. It waits for the process to exit, so the UI thread is blocked
        /// meanwhile. A start failure shows a message box, and the exit code is not read.
        /// </summary>
        void stbConnAndOp(string IP, string opFile)
        {

            // The path is relative, so it is resolved against the current directory, not the
            // executable's folder.
            string toolsPath = @".\tools\";
            Process p = new Process();
            p.StartInfo.WorkingDirectory = toolsPath;
            p.StartInfo.FileName = opFile;
            p.StartInfo.Arguments = IP;

            try
            {
                p.Start();
                p.WaitForExit();

            }
            catch (Exception ax)
            {
                MessageBox.Show(ax.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

        }

        /// <summary>
        /// Blocking GET that returns the body decoded as UTF-8. Timeout is in milliseconds. A
        /// timeout or a failed request throws WebException, and stbOp swallows it.
        /// </summary>
        public static string GetHttpResponse(string url, int Timeout)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "GET";
            httpWebRequest.ContentType = "text/html;charset=UTF-8";
            httpWebRequest.UserAgent = null;
            httpWebRequest.Timeout = Timeout;
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            Stream myResponseStream = httpWebResponse.GetResponseStream();
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
            string retString = myStreamReader.ReadToEnd();
            myStreamReader.Close();
            myResponseStream.Close();
            return retString;
        }

        /// <summary>
        /// op selects the action: 1 sets the device owner and applies an overscan, 2 resets the
        /// overscan and asks the app on port 6001 to exit, 4 picks a package file and installs it.
        /// Any other value does nothing. The adb commands here pass no -s serial, and each waits
        /// for exit on the UI thread.
        /// </summary>
        void stbOp(string IP, int op)
        {

            string toolsPath = @".\tools\";
            Process p = new Process();
            p.StartInfo.WorkingDirectory = toolsPath;
            p.StartInfo.FileName = "adb.exe";

            if (op == 1)
            {
                p.StartInfo.Arguments = "shell dpm set-device-owner com.evbeza.RBSTBController/.DeviceAdminReceiver";
                try
                {
                    p.Start();
                    p.WaitForExit();
                    Console.WriteLine(string.Format("  set-device-owner Process exit code          : {0}", p.ExitCode));
                    if (p.ExitCode != 0)
                    {

                    }
                }
                catch (Exception ax)
                {
                    MessageBox.Show(ax.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
                // The same Process object is reused: changing Arguments and calling Start again
                // launches a second adb process.
                p.StartInfo.Arguments = "shell wm overscan 0,-20,0,-20";
                try
                {
                    p.Start();
                    p.WaitForExit();
                    Console.WriteLine(string.Format("  overscan -20 Process exit code          : {0}", p.ExitCode));
                    if (p.ExitCode != 0)
                    {
                        MessageBox.Show("执行时发生错误", "失败", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                catch (Exception ax)
                {
                    MessageBox.Show(ax.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
                MessageBox.Show("设置成功", "成功", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            else if (op == 2)
            {
                // Overscan 0,0,0,0 restores the full display.
                p.StartInfo.Arguments = "shell wm overscan 0,0,0,0";
                try
                {
                    p.Start();
                    p.WaitForExit();
                    Console.WriteLine(string.Format("  overscan 0 Process exit code          : {0}", p.ExitCode));
                    if (p.ExitCode != 0)
                    {
                        MessageBox.Show("执行时发生错误", "失败", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                catch (Exception ax)
                {
                    MessageBox.Show(ax.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);

                }

                // Asks the app on port 6001 to exit and waits up to 6 s. Any failure, including a
                // timeout, is ignored, and the success box still follows.
                string url = "http://" + IP + ":6001/ExitApp";
                try
                {
                    GetHttpResponse(url, 6000);

                }
                catch (Exception)
                {

                }
                MessageBox.Show("设置成功", "成功", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if (op == 4)
            {
                ofd1.Title = "请选择安装包";
                ofd1.Multiselect = false;
                DialogResult dr = ofd1.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    // The path is quoted so one with spaces reaches the batch file as a single
                    // argument.
                    string fname = "\"" + ofd1.FileName + "\"";
                    stbConnAndOp(fname, "apk-install.bat");
                }

            }
        }

        /// <summary>
        /// Unlock: connect.bat, then stbOp 2 to reset the overscan and stop the app.
        /// </summary>
        private void unlockAppToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (lv1.SelectedItems != null)
            {
                RbDevice d = (RbDevice)lv1.SelectedItems[0].Tag;
                if (d.isStb() && IsValidIP(d.GetDeviceIP()))
                {
                    stbConnAndOp(d.GetDeviceIP(), "connect.bat");
                    stbOp(d.GetDeviceIP(), 2);
                }
                
            }
        }

        /// <summary>
        /// Lock: connect.bat, then stbOp 1 to set the device owner and apply the overscan.
        /// </summary>
        private void lockAppToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RbDevice d = (RbDevice)lv1.SelectedItems[0].Tag;
            if (lv1.SelectedItems != null)
            {
                if (d.isStb() && IsValidIP(d.GetDeviceIP()))
                {
                    stbConnAndOp(d.GetDeviceIP(), "connect.bat");
                    stbOp(d.GetDeviceIP(), 1);
                }
            }
        }

        /// <summary>
        /// Runs kill.bat against the device; no adb call follows.
        /// </summary>
        private void shutAppToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RbDevice d = (RbDevice)lv1.SelectedItems[0].Tag;
            if (lv1.SelectedItems != null)
            {
                if (d.isStb() && IsValidIP(d.GetDeviceIP()))
                {
                    stbConnAndOp(d.GetDeviceIP(), "kill.bat");
                    
                }             
            }
        }

        /// <summary>
        /// Opens a non-modal STBControl window for the selected device's IP, announced port and ID.
        /// There is no isStb check here.
        /// </summary>
        private void controlPanelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RbDevice d = (RbDevice)lv1.SelectedItems[0].Tag;
            STBControl Frm = new STBControl(d.GetDeviceIP(), d.GetDevicePort(),d.GetDeviceID());
            Frm.Show();
        }

        /// <summary>
        /// Opens the same window aimed at the local machine on port 6000 with ID "0"; no row needs
        /// to be selected.
        /// </summary>
        private void btnCmd_Click(object sender, EventArgs e)
        {
            STBControl Frm = new STBControl("127.0.0.1", "6000","0");
            Frm.Show();
        }

        /// <summary>
        /// Connect, install through stbOp 4, then start screen mirroring on port 5555. Mirroring
        /// starts even if the file dialog was cancelled.
        /// </summary>
        private void updateAPKToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RbDevice d = (RbDevice)lv1.SelectedItems[0].Tag;
            if (lv1.SelectedItems != null)
            {
                if (d.isStb() && IsValidIP(d.GetDeviceIP()))
                {
                    stbConnAndOp(d.GetDeviceIP(), "connect.bat");
                    stbOp(d.GetDeviceIP(), 4);
                    StartScrcpyWithIP(d.GetDeviceIP(), 5555);
                }
            }
        }
        /// <summary>
        /// The default path is relative to the current directory. If the file is missing, the only
        /// sign is a console line. The device is passed as --device=ip:port, and the tool is
        /// started through the shell without waiting.
        /// </summary>
        public static void LaunchAdbExplorer(string ip, int port, string adbExplorerPath = @"tools\adbexp\ADB Explorer.exe")
        {
            string deviceId = $"{ip}:{port}";

            // 检查文件是否存在
            if (!File.Exists(adbExplorerPath))
            {
                Console.WriteLine("未找到 ADB-Explorer.exe！");
                return;
            }

            ProcessStartInfo psi = new ProcessStartInfo
            {
                FileName = adbExplorerPath,
                Arguments = $"--device={deviceId}",
                UseShellExecute = true
            };

            Process.Start(psi);
        }

        public static void StartScrcpyWithIP(string ip, int port)
        {
            string deviceId = $"{ip}:{port}";

            // Unlike the other tools, scrcpy is found under the executable's base directory.
            string baseDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"tools\scrcpy-win64-v3.2");
            string adbPath = Path.GetFullPath(Path.Combine(baseDir, "adb.exe"));
            string scrcpyPath = Path.GetFullPath(Path.Combine(baseDir, "scrcpy.exe"));

            // Only scrcpy.exe is checked; a missing file is reported only on the console.
            if (!File.Exists(scrcpyPath))
            {
                Console.WriteLine("找不到 adb.exe 或 scrcpy.exe，请确认路径是否正确。");
                return;
            }

            ProcessStartInfo psi = new ProcessStartInfo
            {
                FileName = scrcpyPath,
                Arguments = $"-s {deviceId}",
                UseShellExecute = false,
                CreateNoWindow = false
            };

            // Does not wait; the mirror window runs on its own, with -s naming the device as
            // ip:port.
            Process.Start(psi);
        }

        /// <summary>
        /// Connect, then mirror the screen over port 5555.
        /// </summary>
        private void connectScreen_Click(object sender, EventArgs e)
        {
            RbDevice d = (RbDevice)lv1.SelectedItems[0].Tag;
            if (lv1.SelectedItems != null)
            {
                if (d.isStb() && IsValidIP(d.GetDeviceIP()))
                {
                    stbConnAndOp(d.GetDeviceIP(), "connect.bat");
                    StartScrcpyWithIP(d.GetDeviceIP(), 5555);
                }
            }
        }

        /// <summary>
        /// Connect, then open ADB Explorer on the device at port 5555.
        /// </summary>
        private void stbFileManage_Click(object sender, EventArgs e)
        {
            RbDevice d = (RbDevice)lv1.SelectedItems[0].Tag;
            if (lv1.SelectedItems != null)
            {
                if (d.isStb() && IsValidIP(d.GetDeviceIP()))
                {
                    stbConnAndOp(d.GetDeviceIP(), "connect.bat");
                    LaunchAdbExplorer(d.GetDeviceIP(), 5555, @"tools\adbexp\ADB Explorer.exe");
                }
            }
        }
    }
}
