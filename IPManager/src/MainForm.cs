/*
 * Runs a DHCP/BOOTP server that hands fixed IPv4 addresses to devices according to a MAC→IP→port
 * mapping table. At startup it exits if any UDP listener already holds port 67. It then picks the
 * UI culture, restores the settings and the table from an INI file in the user's documents folder,
 * and clicks Start by itself once the form is shown. Start creates a clsDHCP on the selected
 * Ethernet adapter's IPv4 address and runs its server loop on a worker thread. The Announced,
 * Request and BootpRequest handlers on that thread reach the ListViews only through Invoke.
 * listView1 is a request log mirrored by RequestItems, listView2 is the mapping table, and
 * SetIPMode sends an address-mode command to a device through EIPCommLib.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using Delta.Communication.Protocol.EIPNET.EIP;
using IPManager.Language;
using Delta.IO;
using System.Text;
using System.IO;
using NLog;
using DevExpress.XtraEditors;
using System.Globalization;

namespace IPManager
{
    public partial class MainForm : Form
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Stays null until the first Start; each Start replaces it with a new instance bound to
        /// adapterIP. FormClosing checks it for null before disposing.
        /// </summary>
        clsDHCP cDhcp = null;
        public bool NetCardAlive = true;
        /// <summary>
        /// IPv4 address of the selected adapter, filled by GetDefaultIp on Start and sent as MyIP
        /// in every reply.
        /// </summary>
        public string adapterIP = "0.0.0.0";
        /// <summary>
        /// These reply defaults are replaced by LoadFile when the saved values pass check, and by
        /// the network settings dialog. Each reply reads them at send time.
        /// </summary>
        public string submask = "255.255.255.0";
        public string gateway = "0.0.0.0";
        public string primaryDNS = "0.0.0.0";
        public string secondDNS = "0.0.0.0";
        public string disModeIP = "0.0.0.0";
        public string disModePort = "0";
        public string domainName = "";
        /// <summary>
        /// Description of the chosen adapter. It is loaded from the INI file, updated by
        /// netInterface_SelectedIndexChanged and matched by GetDefaultIp.
        /// </summary>
        public string networkInterface = "";
        /// <summary>
        /// Passed to every InputBox. The code here never assigns it, so it stays empty and InputBox
        /// falls back to the thread's current UI culture.
        /// </summary>
        public string uiCulture = "";

        /// <summary>
        /// Holds the same ListViewItem objects that listView1 shows, so changing an entry here
        /// changes the visible row. It must be cleared together with listView1.
        /// </summary>
        private List<ListViewItem> RequestItems = new List<ListViewItem>();
        /// <summary>
        /// Worker thread that runs cDhcp.StartDHCPServer; FormClosing aborts it.
        /// </summary>
        private Thread dHCPThread = null;

        /// <summary>
        /// 用於log計數
        /// </summary>
        private int seqCnt = 1;

        /// <summary>
        /// 用於記錄輸出的語言種類
        /// </summary>
        private string language = "";

        /// <summary>
        /// 改变是否要在UI线程中调用
        /// </summary>
        private delegate void SimpleDelegate();

        /// <summary>
        /// 建構子
        /// </summary>
        public MainForm()
        {
            string errorMessgae;
            string title;
            //檢查port號是否被佔用
            if (!CheckServerPort(67))
            {
                // Port 67 is the DHCP server port. A UDP listener on it, on any local address,
                // makes the program show this message and exit before the form is built.
                errorMessgae = MultiLanguage.GetString("Manager", "PortError");
                title = MultiLanguage.GetString("Manager", "serverPortUsed");
                MessageBox.Show(title, errorMessgae);
                Environment.Exit(0);
            }
            string[] args = Environment.GetCommandLineArgs();

            // args[0] is the program path, and args[1] is an optional culture name. Without it,
            // indexing throws, and the catch falls back to the current UI culture.
            try
            {
                language = args[1];
            }
            catch (Exception ex)
            {
                language = Thread.CurrentThread.CurrentUICulture.Name;
            }
            // The culture is set before InitializeComponent so that the designer's ApplyResources
            // calls load the matching localized resources.
            InitUICulture(language);

            InitializeComponent();
            // startBtn_Click compares the button text with this same localized string to tell
            // whether the server is running, so both must use the same key.
            startBtn.Text = MultiLanguage.GetString("Manager", "startServer");
        }

        /// <summary>
        /// 介面初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // The action buttons start disabled because no mapping row is selected yet. LoadFile
            // must run before GetAllEthernetCardInfo, because it fills networkInterface, which is
            // used to preselect the saved adapter.
            EnableButton(false);
            LoadFile();
            GetAllEthernetCardInfo();
        }

        /// <summary>
        /// 關閉時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            bool flag;
            // The server is disposed and the thread aborted only when SaveFile returns true.
            flag = SaveFile();
            if (flag)
            {
                if (cDhcp != null)
                {
                    cDhcp.Dispose();
                }
                if (dHCPThread != null)
                {
                    dHCPThread.Abort();
                }
            }
        }

        private void cultureManager1_UICultureChanged(CultureInfo newCulture)
        {
        }

        /// <summary>
        /// 用於初始化 ApplicationUICulture
        /// </summary>
        private void InitUICulture(string userUICulture)
        {
            // Same mapping as InputBox: null or empty names use the thread culture, zh-TW and
            // zh-CN are kept, and every other name becomes en-US.
            if (userUICulture == "" || userUICulture == null)
            {
                userUICulture = Thread.CurrentThread.CurrentUICulture.Name;
            }
            switch (userUICulture)
            {
                case "zh-TW":
                    {
                        Infralution.Localization.CultureManager.ApplicationUICulture = new CultureInfo("zh-TW");
                        break;
                    }
                case "zh-CN":
                    {
                        Infralution.Localization.CultureManager.ApplicationUICulture = new CultureInfo("zh-CN");
                        break;
                    }
                default:
                    {
                        Infralution.Localization.CultureManager.ApplicationUICulture = new CultureInfo("en-US");
                        break;
                    }
            }
        }

        #region Method
        /// <summary>
        /// 是否啟用-函數
        /// </summary>
        /// <param name="enable"></param>
        private void EnableButton(bool enable)
        {
            // Only the buttons that act on one selected mapping row are switched. New, import and
            // export stay enabled.
            deleteBtn.Enabled = enable;
            enBOOTPBtn.Enabled = enable;
            enDHCPBtn.Enabled = enable;
            disableBtn.Enabled = enable;
        }

        /// <summary>
        /// 顯示出所有本機網卡
        /// </summary>
        public void GetAllEthernetCardInfo()
        {
            List<NetworkInterface> NickNameList = new List<NetworkInterface>();
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                //是乙太網卡的就顯示
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    netInterface.Items.Add(ni.Description);
                }
                //匹配 Config 裡的網卡
                if (ni.Description.Equals(networkInterface))
                {
                    netInterface.Text = ni.Description;
                }
            }
            //如果沒有在選單裡找到 Config 裡的網卡就選第一個
            if (netInterface.Items.IndexOf(networkInterface) == -1)
            {
                netInterface.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 確認IP是否已有設備使用
        /// </summary>
        /// <param name="IpAdd"></param>
        /// <returns></returns>
        public static bool CheckAlive(string IpAdd)
        {
            Ping myp = new Ping();
            IPAddress ip = null;
            PingReply p = null;
            string address = MultiLanguage.GetString("Manager", "Address");
            string rttime = MultiLanguage.GetString("Manager", "RTtime");
            string TimeToLive = MultiLanguage.GetString("Manager", "TimeToLive");
            string fragment = MultiLanguage.GetString("Manager", "DonotFragment");
            string size = MultiLanguage.GetString("Manager", "BuffreSize");
            try
            {
                ip = IPAddress.Parse(IpAdd);
                // Sends a single ping with a 100 ms timeout. Any exception, including an
                // unparseable address, makes the method return false, which callers read as
                // "address not in use".
                p = myp.Send(ip, 100);//	Ping Time	execution Timeout 100ms
                if (p.Status == IPStatus.Success)
                {
                    // The console lines are diagnostic output only; only the reply status decides
                    // the result.
                    Console.WriteLine(address + ": {0}", p.Address.ToString());
                    Console.WriteLine(rttime + ": {0}", p.RoundtripTime);
                    Console.WriteLine(TimeToLive + ": {0}", p.Options.Ttl);
                    Console.WriteLine(fragment + ": {0}", p.Options.DontFragment);
                    Console.WriteLine(size + ": {0}", p.Buffer.Length);
                    return true;
                }
                else
                {
                    Console.WriteLine(p.Status);
                    return false;
                }
            }
            catch (Exception e)
            {
                return false;
            }
            finally
            {
                // Runs on every path, so the Ping object is disposed whether the ping succeeds,
                // fails or throws.
                if (myp != null)
                {
                    myp.Dispose();
                }
                myp = null;
                ip = null;
                p = null;
            }
        }

        /// <summary>
        /// 檢測Port號是否佔用
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        private bool CheckServerPort(int port)
        {
            bool isAvailable = true;
            IPGlobalProperties ipProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] listeningPorts = ipProperties.GetActiveUdpListeners();

            foreach (IPEndPoint endPoint in listeningPorts)
            {
                // Only the port number is compared, so a listener bound to any local address
                // counts.
                if (endPoint.Port == port)
                {
                    isAvailable = false;
                    break;
                }
            }
            return isAvailable;
        }

        /// <summary>
        /// 確認IP位址
        /// </summary>
        /// <returns></returns>
        private bool LocalIPAddress()
        {
            bool ip_flag = true;

            // Returns false only when the system reports no network connection at all; the
            // selected adapter is not considered.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                ip_flag = false;
            }
            return ip_flag;
        }

        /// <summary>
        /// Discover回傳Offer
        /// </summary>
        /// <param name="d_DHCP"></param>
        /// <param name="MacID"></param>
        public void DHCP_Announced(cDHCPStruct d_DHCP, string MacID)
        {
            // Raised for a DHCP discover on the server thread, which is why every ListView access
            // goes through Invoke.
            string time = DateTime.Now.ToString();
            string setIPAddr;

            EventHandler methodInvoker = new EventHandler
            (
                delegate
                {
                    // Log rows are keyed by protocol plus MAC, so a device that sends both DHCP
                    // and BOOTP gets two rows. A repeated discover refreshes the time and clears
                    // the status instead of adding a new row.
                    var item = RequestItems.FirstOrDefault(x => x.SubItems[1].Text == "DHCP" && x.SubItems[2].Text == MacID);
                    if (item != null)
                    {
                        item.SubItems[0].Text = time;
                        item.SubItems[3].Text = "";
                    }
                    else
                    {
                        ListViewItem lviItem = new ListViewItem(time);
                        lviItem.SubItems.Add("DHCP");
                        lviItem.SubItems.Add(MacID);
                        lviItem.SubItems.Add("");
                        listView1.Items.Insert(0, lviItem);
                        RequestItems.Add(lviItem);
                    }
                }
            );
            // Invoke blocks until the UI thread has run the delegate, so the log row exists before
            // the status setters look for it.
            Invoke(methodInvoker);
            //Checkmapping
            setIPAddr = checkMappingTable(MacID, "DHCP");

            // An empty result means the MAC is not in the mapping table. No offer is sent, and the
            // device gets no answer from this server.
            if (setIPAddr != "")
            {
                // If the mapped address already answers a ping, no offer is sent; the log row is
                // marked as a duplicate instead.
                if (!CheckAlive(setIPAddr))
                {
                    d_DHCP.dData.IPAddr = setIPAddr;
                    // In DHCP, a lease time of 0xFFFFFFFF means an infinite lease.
                    d_DHCP.dData.LeaseTime = UInt32.MaxValue;
                    d_DHCP.dData.MyIP = adapterIP;
                    d_DHCP.dData.SubnetMask = submask;
                    d_DHCP.dData.Router = gateway;
                    d_DHCP.dData.PrimaryDNS = primaryDNS;
                    d_DHCP.dData.SecondDNS = secondDNS;
                    d_DHCP.dData.DomainName = domainName;
                    // The reply fields are copied from the current settings, so changes made in
                    // the network settings dialog apply to the next reply without restarting.
                    cDhcp.SendDHCPMessage(DHCPMsgType.DHCPOFFER, d_DHCP);
                }
                else
                {
                    setIPDuplicateStatus(MacID, setIPAddr);
                }
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Request回傳Ack
        /// </summary>
        /// <param name="d_DHCP"></param>
        /// <param name="MacID"></param>
        public void DHCP_Request(cDHCPStruct d_DHCP, string MacID)
        {
            bool result;

            // Unlike the discover path, no CheckAlive runs before the ACK.
            string setIPAddr = checkMappingTable(MacID, "DHCP");

            if (setIPAddr != "")
            {
                result = false;
                d_DHCP.dData.IPAddr = setIPAddr;
                d_DHCP.dData.LeaseTime = UInt32.MaxValue;
                d_DHCP.dData.MyIP = adapterIP;
                d_DHCP.dData.SubnetMask = submask;
                d_DHCP.dData.Router = gateway;
                d_DHCP.dData.PrimaryDNS = primaryDNS;
                d_DHCP.dData.SecondDNS = secondDNS;
                d_DHCP.dData.DomainName = domainName;
                cDhcp.SendDHCPMessage(DHCPMsgType.DHCPACK, d_DHCP);
                // Waits 3 s after the ACK, then pings up to 5 times at 200 ms each. The log row's
                // status becomes assigned or failed depending on the ping result.
                Thread.Sleep(3000);
                result = PingHost(setIPAddr, 5);
                setIPAssignStatus(MacID, setIPAddr, result);
                // The mode prompt appears only for the IP stored in disModeIP, and only after the
                // ping succeeded.
                if (setIPAddr == disModeIP)
                {
                    if (result)
                    {
                        EventHandler methodInvoker = new EventHandler
                        (
                            delegate
                            {
                                // Sets the UI thread's culture before the localized lookups.
                                // language may be any name from the command line, not only the
                                // three names InitUICulture recognizes.
                                Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
                                DialogResult dialog = XtraMessageBox.Show(MultiLanguage.GetString("Manager", "DisableMode"), MultiLanguage.GetString("Manager", "WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                if (dialog == DialogResult.Yes)
                                {
                                    // Mode 0 is sent with the port that was entered with the row.
                                    // Convert.ToInt32 parses the stored port text.
                                    if (SetIPMode(setIPAddr, Convert.ToInt32(disModePort), 0))
                                    {
                                        string message = MultiLanguage.GetString("Manager", "DisDHCPsuccess");
                                        XtraMessageBox.Show(message, MultiLanguage.GetString("Manager", "WARNING"), MessageBoxButtons.OK);
                                        disModeIP = "0.0.0.0";
                                    }
                                    else
                                    {
                                        string message = MultiLanguage.GetString("Manager", "DisDHCPfail");
                                        XtraMessageBox.Show(message, MultiLanguage.GetString("Manager", "WARNING"), MessageBoxButtons.OK);
                                        disModeIP = "0.0.0.0";
                                    }
                                }
                                else
                                {
                                    disModeIP = "0.0.0.0";
                                }
                            }
                        );
                        // Because Invoke is synchronous, this handler does not return until the
                        // user has answered every message box.
                        Invoke(methodInvoker);
                    }
                }
            }
        }

        /// <summary>
        /// BOOTP 回傳Reply
        /// </summary>
        /// <param name="d_DHCP"></param>
        /// <param name="MacID"></param>
        public void BooTP_Request(cDHCPStruct d_DHCP, string MacID)
        {
            // Combines the steps of DHCP_Announced and DHCP_Request in one call for a BOOTP
            // request: it logs, looks up the MAC, checks for an address conflict, replies, then
            // verifies with ping.
            string time = DateTime.Now.ToString();
            string setIPAddr;

            EventHandler newMac = new EventHandler
            (
                delegate
                {
                    // Same keyed log update as the DHCP path, but under the protocol text "BOOTP".
                    var item = RequestItems.FirstOrDefault(x => x.SubItems[1].Text == "BOOTP" && x.SubItems[2].Text == MacID);
                    if (item != null)
                    {
                        item.SubItems[0].Text = time;
                        item.SubItems[3].Text = "";
                    }
                    else
                    {
                        ListViewItem lviItem = new ListViewItem(time);
                        lviItem.SubItems.Add("BOOTP");
                        lviItem.SubItems.Add(MacID);
                        lviItem.SubItems.Add("");
                        listView1.Items.Insert(0, lviItem);
                        RequestItems.Add(lviItem);
                    }
                }
            );
            Invoke(newMac);
            //Checkmapping
            setIPAddr = checkMappingTable(MacID, "BOOTP");

            if (setIPAddr != "")
            {
                if (!CheckAlive(setIPAddr))
                {
                    bool result;
                    d_DHCP.dData.IPAddr = setIPAddr;
                    d_DHCP.dData.LeaseTime = UInt32.MaxValue;
                    d_DHCP.dData.MyIP = adapterIP;
                    d_DHCP.dData.SubnetMask = submask;
                    d_DHCP.dData.Router = gateway;
                    d_DHCP.dData.PrimaryDNS = primaryDNS;
                    d_DHCP.dData.SecondDNS = secondDNS;
                    d_DHCP.dData.DomainName = domainName;
                    // BOOTP has no separate offer and acknowledgement, so one BOOTPREPLY completes
                    // the assignment.
                    cDhcp.SendDHCPMessage(DHCPMsgType.BOOTPREPLY, d_DHCP);
                    Thread.Sleep(2000);
                    // Waits 2 s first, then pings 10 times at 200 ms, about 2 s at most, before
                    // the status is recorded.
                    result = PingHost(setIPAddr, 10);
                    setIPAssignStatus(MacID, setIPAddr, result);
                    if (setIPAddr == disModeIP)
                    {
                        if (result)
                        {
                            EventHandler methodInvoker = new EventHandler
                            (
                                delegate
                                {
                                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
                                    DialogResult dialog = XtraMessageBox.Show(MultiLanguage.GetString("Manager", "DisableMode"), MultiLanguage.GetString("Manager", "WARNING"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                    if (dialog == DialogResult.Yes)
                                    {
                                        if (SetIPMode(setIPAddr, Convert.ToInt32(disModePort), 0))
                                        {
                                            string message = MultiLanguage.GetString("Manager", "DisBOOTPsuccess");
                                            XtraMessageBox.Show(message, MultiLanguage.GetString("Manager", "WARNING"), MessageBoxButtons.OK);
                                            disModeIP = "0.0.0.0";
                                        }
                                        else
                                        {
                                            string message = MultiLanguage.GetString("Manager", "DisBOOTPfail");
                                            XtraMessageBox.Show(message, MultiLanguage.GetString("Manager", "WARNING"), MessageBoxButtons.OK);
                                            disModeIP = "0.0.0.0";
                                        }
                                    }
                                    else
                                    {
                                        disModeIP = "0.0.0.0";
                                    }
                                }
                            );
                            Invoke(methodInvoker);
                        }
                    }
                }
                else
                {
                    // The mapped address already answered a ping, so no reply is sent.
                    setIPDuplicateStatus(MacID, setIPAddr);
                }
            }
        }

        /// <summary>
        /// 檢查呼叫端的Mac是否有與MappingTable相同
        /// </summary>
        /// <param name="MacId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private string checkMappingTable(string MacId, string type = "")
        {
            string ipAddr = "";

            // With an empty table, the method returns "" without marshalling to the UI thread.
            if (listView2.Items.Count > 0)
            {
                EventHandler updateTable = new EventHandler
                (
                    delegate
                    {
                        // There is no break, so when a MAC appears in several rows, the last row's
                        // IP is returned and every matching row's column 0 is overwritten.
                        foreach (ListViewItem ite in listView2.Items)
                        {
                            if (ite.SubItems[1].Text == MacId)
                            {
                                ipAddr = ite.SubItems[2].Text;

                                if (type != "")
                                {
                                    // Column 0 records which protocol the device last used, as
                                    // "DHCP" or "BOOTP".
                                    ite.SubItems[0].Text = type;
                                }
                            }
                        }
                    }
                );
                // The synchronous Invoke guarantees that ipAddr has been assigned before it is
                // returned to the server thread.
                Invoke(updateTable);
            }
            return ipAddr;
        }

        /// <summary>
        /// 檢測是否Ping Reply
        /// </summary>
        /// <param name="MacId"></param>
        /// <param name="IP"></param>
        private void setIPDuplicateStatus(string MacId, string IP)
        {
            string status = "";

            if (RequestItems.Count > 0)
            {
                EventHandler recordList = new EventHandler
                (
                    delegate
                    {
                        // Every log row with this MAC is updated, including a row from the other
                        // protocol.
                        foreach (ListViewItem ite in RequestItems)
                        {
                            if (ite.SubItems[2].Text == MacId)
                            {
                                status = MultiLanguage.GetString("Manager", "DuplicateIp");
                                ite.SubItems[3].Text = status + " " + IP;
                            }
                        }
                    }
                );
                Invoke(recordList);
            }
        }

        /// <summary>
        /// 檢測是否Ping Reply
        /// </summary>
        /// <param name="MacId"></param>
        /// <param name="IP"></param>
        /// <param name="pingflag"></param>
        private void setIPAssignStatus(string MacId, string IP, bool pingflag)
        {
            string status = "";

            if (RequestItems.Count > 0)
            {
                EventHandler recordList = new EventHandler
                (
                    delegate
                    {
                        // As in setIPDuplicateStatus, all log rows for the MAC get the same
                        // assigned or failed text followed by the IP.
                        foreach (ListViewItem ite in RequestItems)
                        {
                            if (ite.SubItems[2].Text == MacId)
                            {
                                if (pingflag)
                                {
                                    status = MultiLanguage.GetString("Manager", "IPAssigned");
                                    ite.SubItems[3].Text = status + " " + IP;
                                }
                                else
                                {
                                    status = MultiLanguage.GetString("Manager", "IPAssignFailed");
                                    ite.SubItems[3].Text = status + " " + IP;
                                }
                            }
                        }
                    }
                );
                Invoke(recordList);
            }
        }

        /// <summary>
        /// 顯示後自動啟動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Processes pending messages so the form paints before Start runs and the server
            // thread begins.
            Application.DoEvents();
            startBtn.PerformClick();
        }

        /// <summary>
        /// 本機能否Ping Remote端
        /// </summary>
        /// <param name="IP"></param>
        /// <param name="tries"></param>
        /// <returns></returns>
        private bool PingHost(string IP, int tries)
        {
            // Returns true at the first success. The tries argument is the number of pings, each
            // with a 200 ms timeout, so 5 tries wait at most about 1 s. Unlike CheckAlive, an
            // exception from Send is not caught here and reaches the caller.
            bool result = false;
            Ping ping = new Ping();

            for (int i = 0; i < tries; i++)
            {
                PingReply reply = ping.Send(IP, 200);
                if (reply.Status == IPStatus.Success)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 取得預設第一張乙太網卡IP
        /// </summary>
        /// <returns></returns>
        private string GetDefaultIp()
        {
            string result = "0.0.0.0";
            NetworkInterface[] wiredInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            // 搜索乙太網卡
            foreach (var face in wiredInterfaces)
            {
                // Only the adapter whose description equals networkInterface is considered, not
                // simply the first Ethernet card.
                if (face.Description.Equals(networkInterface) && face.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                    && face.OperationalStatus == OperationalStatus.Up)
                {
                    IPInterfaceProperties ip = face.GetIPProperties();
                    // 获取IPV4的IP地址
                    foreach (UnicastIPAddressInformation ipadrs in ip.UnicastAddresses)
                    {
                        if (ipadrs.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            result = ipadrs.Address.ToString();
                            // Takes the first IPv4 address; the break leaves only the inner loop.
                            break;
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region Button Event
        /// <summary>
        /// 清除右側Request列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void clearListBtn_Click(object sender, EventArgs e)
        {
            listView1.Items.Clear();
            // RequestItems mirrors the rows of listView1. Clearing only one of them would let the
            // status setters update rows that are no longer shown.
            RequestItems.Clear();
        }

        /// <summary>
        /// 匯入MapList按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void importBtn_Click(object sender, EventArgs e)
        {
            try
            {
                string file = "";

                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Title = "Import map list";
                dialog.Filter = "Text File (.csv) | *.csv";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    file = dialog.FileName;
                    if (file != "")
                    {
                        using (StreamReader sr = new StreamReader(file))
                        {
                            while (!sr.EndOfStream)
                            {
                                // A fresh Csv is built for each line. Fields 0, 1 and 2 are read
                                // as MAC, IP and port. Each invalid line shows its own error
                                // message and is skipped.
                                Csv csv = new Csv();
                                csv.getline(sr.ReadLine());
                                if (checkMAC(csv.getfield(0)) && checkIP(csv.getfield(1)) && checkPort(csv.getfield(2)))
                                {
                                    // checkExist returns true only when neither the MAC nor the IP
                                    // is already in the table. On a conflict it may update the
                                    // existing row in place instead.
                                    if (checkExist(csv.getfield(0), csv.getfield(1), csv.getfield(2)))
                                    {
                                        // Each imported row is inserted at the top, so the file's
                                        // lines end up in reverse order. Only subitem indexes 0–4
                                        // are read elsewhere.
                                        ListViewItem lviItem = new ListViewItem("");
                                        lviItem.SubItems.Add(csv.getfield(0));
                                        lviItem.SubItems.Add(csv.getfield(1));
                                        lviItem.SubItems.Add(csv.getfield(2));
                                        lviItem.SubItems.Add("");
                                        lviItem.SubItems.Add("");
                                        listView2.Items.Insert(0, lviItem);
                                    }
                                }
                            }
                            sr.Close();
                        }
                    }
                }
            }
            catch (System.IO.IOException)
            {
                // Only IOException is caught here, such as a file held open by another program;
                // other exceptions propagate.
                MessageBox.Show(MultiLanguage.GetString("Manager", "Inuse"), MultiLanguage.GetString("Manager", "Error"));
            }
        }

        /// <summary>
        /// 匯出MapList按鈕 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exportBtn_Click(object sender, EventArgs e)
        {
            string file = "";
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = "Export list";
            dialog.Filter = "Text File (.csv) | *.csv";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                file = dialog.FileName;
                if (file != "")
                {
                    using (StreamWriter sw = new StreamWriter(file))
                    {
                        foreach (ListViewItem item in listView2.Items)
                        {
                            // Writes MAC, IP and port per row, from the top down, with no header.
                            // This matches the field order import reads, but importing the file
                            // reverses the row order.
                            sw.WriteLine(item.SubItems[1].Text + "," + item.SubItems[2].Text + "," + item.SubItems[3].Text);
                        }
                        sw.Close();
                    }
                }
            }
        }

        /// <summary>
        /// BOOTP按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void enBOOTPBtn_Click(object sender, EventArgs e)
        {
            // Acts only when exactly one row is selected; mode 1 selects BOOTP. The port comes
            // from column 3 and the IP from column 2.
            if (listView2.SelectedItems.Count == 1)
            {
                ListView.SelectedListViewItemCollection selectList = listView2.SelectedItems;
                int port = Convert.ToInt32(selectList[0].SubItems[3].Text);
                if (SetIPMode(selectList[0].SubItems[2].Text, port, 1))
                {
                    string message = MultiLanguage.GetString("Manager", "EnBOOTPsuccess");
                    // The outcome text goes into status column 4 of the same row.
                    selectList[0].SubItems[4].Text = message;
                }
                else
                {
                    string message = MultiLanguage.GetString("Manager", "EnBOOTPfail");
                    selectList[0].SubItems[4].Text = message;
                }
                // The buttons stay disabled until the selection changes again.
                EnableButton(false);
            }
        }

        /// <summary>
        /// DHCP按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void enDHCPBtn_Click(object sender, EventArgs e)
        {
            if (listView2.SelectedItems.Count == 1)
            {
                ListView.SelectedListViewItemCollection selectList = listView2.SelectedItems;
                int port = Convert.ToInt32(selectList[0].SubItems[3].Text);
                // Mode 2 selects DHCP; otherwise the flow matches the BOOTP button.
                if (SetIPMode(selectList[0].SubItems[2].Text, port, 2))
                {
                    string message = MultiLanguage.GetString("Manager", "EnDHCPsuccess");
                    selectList[0].SubItems[4].Text = message;
                }
                else
                {
                    string message = MultiLanguage.GetString("Manager", "EnDHCPfail");
                    selectList[0].SubItems[4].Text = message;
                }
                EnableButton(false);
            }
        }

        /// <summary>
        /// 未啟用按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void disableBtn_Click(object sender, EventArgs e)
        {
            if (listView2.SelectedItems.Count == 1)
            {
                ListView.SelectedListViewItemCollection selectList = listView2.SelectedItems;
                int port = Convert.ToInt32(selectList[0].SubItems[3].Text);
                // Mode 0 turns both BOOTP and DHCP off for the device.
                if (SetIPMode(selectList[0].SubItems[2].Text, port, 0))
                {
                    string message = MultiLanguage.GetString("Manager", "DisBOOTPDHCPsuccess");
                    selectList[0].SubItems[4].Text = message;
                }
                else
                {
                    string message = MultiLanguage.GetString("Manager", "DisBOOTPDHCPfail");
                    selectList[0].SubItems[4].Text = message;
                }
                EnableButton(false);
            }
        }

        /// <summary>
        /// 刪除Mapping Table
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void deleteBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // With no selection, SelectedItems[0] throws ArgumentOutOfRangeException, which
                // shows the delete message below. After a removal, the first row is selected and
                // focused, which raises SelectedIndexChanged and re-enables the buttons.
                listView2.Items.Remove(listView2.SelectedItems[0]);
                if (listView2.Items.Count > 0)
                {
                    listView2.Items[0].Selected = true;
                    listView2.Select();
                }
            }
            catch (System.ArgumentOutOfRangeException)
            {
                string errorMessgae = MultiLanguage.GetString("Manager", "delete");
                MessageBox.Show(errorMessgae);
                return;
            }
        }

        /// <summary>
        /// 寫MAC IP Port參數
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private bool SetIPMode(string ip, int port, int mode)
        {
            // Opens a session to ip, sends the mode and closes the session. The result is false
            // when no reply comes back or when reply byte 24 is non-zero.
            bool result = true;
            EncapsReply IPModeReply = new EncapsReply();
            SessionInfo sessioninfo = new SessionInfo();
            EIPCommLib lib = new EIPCommLib();
            lib.RegisterSession(ref sessioninfo, ip);
            lib.ForwardOpen(ref sessioninfo, 0);
            // seqCnt++ passes the current value and then increments it, so the first call uses 1
            // and the next uses 2. BitConverter.GetBytes turns the mode into 4 bytes in machine
            // order; on little-endian hardware, mode 2 becomes 02 00 00 00.
            IPModeReply = lib.SetIPMode(sessioninfo, seqCnt++, port, BitConverter.GetBytes(mode));
            if (IPModeReply != null)
            {
                if (IPModeReply.EncapsData[24] != 0)
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }
            // Close and unregister run after the reply check on both result paths.
            lib.ForwardClose(ref sessioninfo);
            lib.UnregisterSession(ref sessioninfo);
            return result;
        }

        /// <summary>
        /// 右邊Mapping List是否選取時要Enable BOOTP/DHCP/Disble UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView2.SelectedItems.Count == 1)
            {
                EnableButton(true);
            }
            else
            {
                EnableButton(false);
            }
            Thread.Sleep(1);  //sleep 1 ms,function refreah UI fast	
        }

        /// <summary>
        /// 新增MapTable
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newBtn_Click(object sender, EventArgs e)
        {
            InputBox form = new InputBox(uiCulture);
            foreach (ListViewItem row in listView2.Items)
            {
                // Every MAC in the table is passed so that InputBox, in add mode, can reject a
                // duplicate.
                form.macList.Add(row.SubItems[1].Text);
            }
            if (form.ShowDialog() == DialogResult.OK)
            {
                // Row layout: [0] last protocol, [1] MAC, [2] IP, [3] port, [4] status.
                ListViewItem lviItem = new ListViewItem("");
                lviItem.SubItems.Add(form.macEdit.Text);
                lviItem.SubItems.Add(form.ipEdit.Text);
                lviItem.SubItems.Add(form.portEdit.Text);
                lviItem.SubItems.Add("");
                listView2.Items.Insert(0, lviItem);
                // The new row's IP and port become the target of the one-time mode prompt in
                // DHCP_Request and BooTP_Request, replacing any earlier target.
                disModeIP = form.ipEdit.Text;
                disModePort = form.portEdit.Text;
            }
        }

        /// <summary>
        /// 快速建立List
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (listView1.SelectedItems.Count == 1)
            {
                ListView.SelectedListViewItemCollection selectList = listView1.SelectedItems;
                InputBox form = new InputBox(uiCulture);
                // The MAC is prefilled from column 2 of the selected log row.
                form.macEdit.Text = selectList[0].SubItems[2].Text;
                foreach (ListViewItem row in listView2.Items)
                {
                    form.macList.Add(row.SubItems[1].Text);
                }
                if (form.ShowDialog() == DialogResult.OK)
                {
                    ListViewItem lviItem = new ListViewItem("");
                    lviItem.SubItems.Add(form.macEdit.Text);
                    lviItem.SubItems.Add(form.ipEdit.Text);
                    lviItem.SubItems.Add(form.portEdit.Text);
                    lviItem.SubItems.Add("");
                    listView2.Items.Insert(0, lviItem);
                    disModeIP = form.ipEdit.Text;
                    disModePort = form.portEdit.Text;
                }
            }
        }

        /// <summary>
        /// 修改MapList
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView2_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (listView2.SelectedItems.Count == 1)
            {
                ListView.SelectedListViewItemCollection selectList = listView2.SelectedItems;
                InputBox form = new InputBox(uiCulture);
                // type 1 makes InputBox skip its duplicate search. The edited row's own MAC is
                // also left out of macList below.
                form.type = 1;
                form.macEdit.Text = selectList[0].SubItems[1].Text;
                form.ipEdit.Text = selectList[0].SubItems[2].Text;
                form.portEdit.Text = selectList[0].SubItems[3].Text;
                foreach (ListViewItem row in listView2.Items)
                {
                    if (selectList[0].SubItems[1].Text != row.SubItems[1].Text)
                    {
                        form.macList.Add(row.SubItems[1].Text);
                    }
                }
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // The row is updated in place; disModeIP and disModePort are not changed by an
                    // edit.
                    selectList[0].SubItems[1].Text = form.macEdit.Text;
                    selectList[0].SubItems[2].Text = form.ipEdit.Text;
                    selectList[0].SubItems[3].Text = form.portEdit.Text;
                }
            }
        }

        /// <summary>
        /// Start按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void startBtn_Click(object sender, EventArgs e)
        {
            string button_text = MultiLanguage.GetString("Manager", "startServer");
            // Whether the server is running is inferred from the button text.
            if (startBtn.Text == button_text)
            {
                // The adapter choice is locked while the server runs, because adapterIP is read
                // only at start.
                netInterface.Enabled = false;
                startBtn.Text = MultiLanguage.GetString("Manager", "stopServer");
                adapterIP = GetDefaultIp();
                if (!adapterIP.Equals("0.0.0.0"))
                {
                    // The three handlers are attached before the thread starts, so the server loop
                    // cannot raise an event before they are connected.
                    cDhcp = new clsDHCP(adapterIP);
                    cDhcp.Announced += DHCP_Announced;
                    cDhcp.Request += DHCP_Request;
                    cDhcp.BootpRequest += BooTP_Request;
                    //開一個thread作DHCP Loop
                    dHCPThread = new Thread(cDhcp.StartDHCPServer);
                    dHCPThread.Start();
                    // Clears the log left from any earlier run.
                    clearListBtn.PerformClick();
                }
                else
                {
                    MessageBox.Show(MultiLanguage.GetString("Manager", "INTERFACE_CANNOT_USE"), MultiLanguage.GetString("Manager", "Error"));
                    netInterface.Enabled = true;
                    startBtn.Text = button_text;
                }
            }
            else
            {
                netInterface.Enabled = true;
                startBtn.Text = button_text;
                // Stopping only disposes cDhcp. The next Start builds a new instance and a new
                // thread.
                cDhcp.Dispose();
            }
        }

        /// <summary>
        /// 網路設定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void netSetupBtn_Click(object sender, EventArgs e)
        {
            NetworkSettings netForm = new NetworkSettings();
            // The current settings are copied into the dialog and copied back only when it returns
            // OK.
            netForm.submask.Text = submask;
            netForm.gateway.Text = gateway;
            netForm.priDNS.Text = primaryDNS;
            netForm.secDNS.Text = secondDNS;
            netForm.domainName.Text = domainName;
            if (netForm.ShowDialog(this) == DialogResult.OK)
            {
                submask = netForm.submask.Text;
                gateway = netForm.gateway.Text;
                primaryDNS = netForm.priDNS.Text;
                secondDNS = netForm.secDNS.Text;
                domainName = netForm.domainName.Text;
                netForm.Dispose();
            }
        }
        #endregion

        #region Save and Load
        /// <summary>
        /// 關閉時儲存檔案
        /// 做備份後才存擋
        /// </summary>
        private bool SaveFile()
        {
            // Uses the same folder and file name as LoadFile: IPManager.ini in the "Fabrikam
            // Controls" folder under the Personal folder.
            string myDoc = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            myDoc += "\\Fabrikam Controls";
            try
            {
                Directory.CreateDirectory(myDoc);
                if (File.Exists(myDoc + "\\IPManager.ini"))
                {
                    // Deleting the file first leaves only the sections written now, so sections
                    // for rows removed since the last save do not remain.
                    File.Delete(myDoc + "\\IPManager.ini");
                }
                Ini myFile = new Ini(myDoc + "\\IPManager.ini");
                myFile.Write("Vendor", "SubMask", submask);
                myFile.Write("Vendor", "Gateway", gateway);
                myFile.Write("Vendor", "PrimaryDNS", primaryDNS);
                myFile.Write("Vendor", "SecondDNS", secondDNS);
                myFile.Write("Vendor", "DomainName", domainName);
                myFile.Write("Vendor", "NetworkInterface", networkInterface);
                WriteMappingList(myFile);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure returns false, which makes FormClosing skip disposing the server and
                // aborting the thread.
                return false;
            }
        }

        /// <summary>
        /// 儲存MappingTable
        /// </summary>
        /// <param name="ini"></param>
        private void WriteMappingList(Ini ini)
        {
            string setIp = null;
            int i = 0;

            foreach (ListViewItem item in listView2.Items)
            {
                // Rows whose five columns are all blank are skipped. The remaining rows get
                // sections numbered from 0 with no gaps.
                if (!string.IsNullOrWhiteSpace(item.SubItems[0].Text +
                                                          item.SubItems[1].Text +
                                                          item.SubItems[2].Text +
                                                          item.SubItems[3].Text +
                                                          item.SubItems[4].Text))
                {
                    ini.Write(i.ToString(), "MACAddress", item.SubItems[1].Text);
                    ini.Write(i.ToString(), "IPAddress", item.SubItems[2].Text);
                    ini.Write(i.ToString(), "Port", item.SubItems[3].Text);
                    // Three saved rows give "0,1,2,"; ReadMappingList skips the trailing empty
                    // entry.
                    setIp = setIp + i + ",";
                    i++;
                }
            }
            ini.Write("MappingList", "Mapping", setIp);
        }

        /// <summary>
        /// 讀取檔案
        /// </summary>
        private void LoadFile()
        {
            string myDoc = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            myDoc += "\\Fabrikam Controls";
            try
            {
                // Without a file, the field defaults stay as they are.
                if (!File.Exists(myDoc + "\\IPManager.ini"))
                {
                    return;
                }
                Ini ini = new Ini(myDoc + "\\IPManager.ini");
                // Each address is kept only if check accepts it. A missing key reads as "", which
                // check rejects, so the default remains.
                if (check(ini.ReadString("Vendor", "SubMask", "", 1024)))
                {
                    submask = ini.ReadString("Vendor", "SubMask", "", 1024);
                }
                if (check(ini.ReadString("Vendor", "Gateway", "", 1024)))
                {
                    gateway = ini.ReadString("Vendor", "Gateway", "", 1024);
                }
                if (check(ini.ReadString("Vendor", "PrimaryDNS", "", 1024)))
                {
                    primaryDNS = ini.ReadString("Vendor", "PrimaryDNS", "", 1024);
                }
                if (check(ini.ReadString("Vendor", "SecondDNS", "", 1024)))
                {
                    secondDNS = ini.ReadString("Vendor", "SecondDNS", "", 1024);
                }
                // The domain name and interface description are taken without any validation.
                domainName = ini.ReadString("Vendor", "DomainName", "", 1024);
                networkInterface = ini.ReadString("Vendor", "networkInterface", "", 1024);
                ReadMappingList(ini);
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// check is over than 255
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool check(string info)
        {
            string[] split = info.Split(new Char[] { '.' });
            foreach (string check in split)
            {
                int value;
                if (!int.TryParse(check, out value) || value > 255)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 讀取MapTable
        /// </summary>
        /// <param name="ini"></param>
        private void ReadMappingList(Ini ini)
        {
            // "0,1,2," splits into "0", "1", "2", "". Walking from the end and inserting each row
            // at the top restores the saved order 0, 1, 2.
            string[] getMapping = ini.ReadString("MappingList", "Mapping", "", 1024).Split(new Char[] { ',' });
            for (int i = getMapping.Length - 1; i >= 0; i--)
            {
                if (!string.IsNullOrWhiteSpace(getMapping[i]))
                {
                    // An entry that fails any check shows a message and is skipped; this happens
                    // during Load, before the form appears.
                    if (checkMAC(ini.ReadString(getMapping[i], "MACAddress", "", 1024)) && checkIP(ini.ReadString(getMapping[i], "IPAddress", "", 1024)) && checkPort(ini.ReadString(getMapping[i], "Port", "", 1024)))
                    {
                        ListViewItem lviItem = new ListViewItem("");
                        lviItem.SubItems.Add(ini.ReadString(getMapping[i], "MACAddress", "", 1024));
                        lviItem.SubItems.Add(ini.ReadString(getMapping[i], "IPAddress", "", 1024));
                        lviItem.SubItems.Add(ini.ReadString(getMapping[i], "Port", "", 1024));
                        lviItem.SubItems.Add("");
                        listView2.Items.Insert(0, lviItem);
                    }
                }
            }
        }

        /// <summary>
        /// check if mac and ip and port are existed in the Table or not,if exist ,then update
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        private bool checkExist(string mac, string ip, string port)
        {
            DialogResult dialogResult;
            // The first row that shares the MAC or the IP decides the result. The method returns
            // true only when no row shares either.
            foreach (ListViewItem ite in listView2.Items)
            {
                if (ite.SubItems[1].Text == mac && ite.SubItems[2].Text != ip)
                {
                    // Same MAC with a different IP: OK overwrites that row's IP and port. Either
                    // answer returns false, so the caller adds no new row.
                    dialogResult = MessageBox.Show(MultiLanguage.GetString("Manager", "Duplicate") + ": " + ite.SubItems[1].Text + ", " + MultiLanguage.GetString("Manager", "DuplicateMAC") + ":" + ip + "\n" + MultiLanguage.GetString("Manager", "DuplicateRe") + ": " + ite.SubItems[2].Text + "?", MultiLanguage.GetString("Manager", "Error"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (dialogResult == DialogResult.OK)
                    {
                        ite.SubItems[1].Text = mac;
                        ite.SubItems[2].Text = ip;
                        ite.SubItems[3].Text = port;
                    }
                    return false;
                }
                else if (ite.SubItems[1].Text == mac && ite.SubItems[2].Text == ip)
                {
                    // The exact same MAC and IP pair is already present, so the import is refused.
                    MessageBox.Show(MultiLanguage.GetString("Manager", "Duplicate") + ": " + ite.SubItems[1].Text + ", " + MultiLanguage.GetString("Manager", "DuplicateIp") + ": " + ip, MultiLanguage.GetString("Manager", "Error"));
                    return false;
                }
                else if (ite.SubItems[1].Text != mac && ite.SubItems[2].Text == ip)
                {
                    // Another MAC already holds this IP, so the entry is refused to keep each IP
                    // on one MAC.
                    MessageBox.Show(MultiLanguage.GetString("Manager", "DuplicateIp") + ": " + ip, MultiLanguage.GetString("Manager", "Error"));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// check mac is mac or not
        /// </summary>
        /// <param name="mac"></param>
        /// <returns></returns>
        private bool checkMAC(string mac)
        {
            // Only this literal and the length are tested; the characters are not parsed here.
            if (mac == "000000000000")
            {
                MessageBox.Show(MultiLanguage.GetString("Manager", "WrongMAC") + ": " + mac, MultiLanguage.GetString("Manager", "Error"));
                return false;
            }
            if (mac.Length != 12)
            {
                MessageBox.Show(MultiLanguage.GetString("Manager", "WrongMAC") + ": " + mac, MultiLanguage.GetString("Manager", "Error"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// check ip is ip or not
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        private bool checkIP(string ip)
        {
            if (ip == "0.0.0.0")
            {
                MessageBox.Show(MultiLanguage.GetString("Manager", "WrongIP") + ": " + ip, MultiLanguage.GetString("Manager", "Error"));
                return false;
            }
            if (!check(ip))
            {
                MessageBox.Show(MultiLanguage.GetString("Manager", "WrongIP") + ": " + ip, MultiLanguage.GetString("Manager", "Error"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// check port is port or not
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        private bool checkPort(string port)
        {
            // Accepts a whole number of up to two characters.
            int value;
            // An empty string fails TryParse and is rejected.
            if (port.Length > 2 || !int.TryParse(port, out value))
            {
                MessageBox.Show(MultiLanguage.GetString("Manager", "WrongPort") + ": " + port, MultiLanguage.GetString("Manager", "Error"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 選擇接收封包的網卡，並取得IP
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void netInterface_SelectedIndexChanged(object sender, EventArgs e)
        {
            NetworkInterface[] nis = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in nis)
            {
                // Matches by description across all interfaces, not only Ethernet ones.
                if (ni.Description.Equals(netInterface.Text))
                {
                    IPInterfaceProperties ipip = ni.GetIPProperties();
                    foreach (UnicastIPAddressInformation ipadrs in ipip.UnicastAddresses)
                    {
                        if (ipadrs.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            // networkInterface and ipLB change only when the adapter has an IPv4
                            // address. When it has several, the last one found is shown.
                            networkInterface = netInterface.Text;
                            ipLB.Text = ipadrs.Address.ToString();
                        }
                    }
                }
            }
        }
        #endregion

        private void listView2_Leave(object sender, EventArgs e)
        {
            EnableButton(false);
        }
    }
}
