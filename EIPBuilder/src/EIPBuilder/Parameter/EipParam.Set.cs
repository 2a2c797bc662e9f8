/*
 * Writes the parameter group chosen in the left tree back to the connected device and defines
 * which rows of the parameter grid may be edited. The Set button handler reads the edited values
 * from treeList, encodes them into byte payloads and sends them either over an EtherNet/IP session
 * (Ethernet driver) or as wrapped packets over a COM or USB link (hardware-opened projects only).
 * Only two groups are written: node name 1 (one block of settings per TCP/IP interface) and node
 * name 4 (ring settings read from the third top-level row). On success of an interface write whose
 * new address stays in the current subnet, IpAddress and the project's stored connection port IP
 * are updated. AllowEdit, called from the grid's ShowingEditor event, blocks read-only status rows
 * and the ring rows that depend on supervisor mode.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Nodes;
using Delta.Communication.Protocol.EIPNET.EIP;
using EIPBuilder.EIP;
using EIPBuilder.MessageWindow;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using Resource.Resx;
using Delta.Communication.Protocol;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;

#endregion

namespace EIPBuilder.Parameter
{
    public partial class EipParam : XtraForm
    {
        #region button

        /// <summary>
        /// Set button handler: commits the pending edit, shows a wait form, picks the transport
        /// from the driver type, and writes the selected group. Ethernet failures appear at once in
        /// message boxes; COM/USB failures are collected in m_list_cm and shown together at the
        /// end. Any exception thrown anywhere below, such as a parse error on a typed value or an
        /// index past the grid's rows, is caught by the outer catch and shown as exception text.
        /// </summary>
        private void barButtonItem_Set_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // With no group selected, nothing is known to write, so the handler returns before
                // any device traffic or wait form.
                if (paraTreeView.SelectedNode == null)
                {
                    return;
                }
                // Closing the active editor and ending the edit pushes a value still being typed
                // into the node, so the GetDisplayText calls below read the new value and not the
                // old one.
                treeList.CloseEditor();
                treeList.EndCurrentEdit();
                List<ConnectionMessage> m_list_cm = new List<ConnectionMessage>();
                // One parser instance serves both the description-file read here and the MaxInst
                // lookups in each branch.
                EdsParser eds_parser = EdsParser.GetInstance();
                /*
                 * Prevent duplicate message only for different modules and different parameters, and allow multiple check errors for the same module and the same parameter 
                 * This place is only used for module fetching parameter ConnectionMessage, where Tag represents check mode; Location represents everything in eds file above parameter This accomplishes different modules and different parameters
                 * */
                String prodName;
                // Reads ProdName from the Device section of the module's description file, with an
                // empty string as default, so a missing key still yields a usable location prefix.
                eds_parser.ReadString(ModuleInfo.DescFilePath, "Device", "ProdName", "", out prodName);
                // Example: product name P and module name M give "P (M)", which prefixes every
                // collected error location.
                String head = prodName + " (" + this.ModuleInfo.Name + ")";
                // The trailing space lets a localized item name such as the IP or ring heading be
                // appended directly to form each message's Location.
                String paramLocation = head + " | " + MultiLanguage.GetString("EdsParam", "PARA") + " ";
                String topLevelCategory = this.Text;
                // Closes a wait form left open by an earlier action so that only one is shown
                // while this write runs.
                if (splashScreenManager.IsSplashFormVisible)
                {
                    splashScreenManager.CloseWaitForm();
                }
                splashScreenManager.ShowWaitForm();
                splashScreenManager.SetWaitFormDescription(MultiLanguage.GetString("Common", "DOWNLOADING"));
                // The driver type chooses the path: Ethernet uses a direct session to IpAddress;
                // COM and USB use wrapped packets only when the project was opened from hardware;
                // any other combination sends nothing and simply closes the wait form at the end.
                CommSetInfo.DriverType mDriverType;
                CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out mDriverType);
                if (mDriverType == CommSetInfo.DriverType.ETHERNET_PORT)//Ethernet parameter setting
                {
                    // A ping to IpAddress with the value 1000 must succeed before a session is
                    // opened; on failure the wait form is closed and the handler returns without
                    // touching the device.
                    if (!EIPCommon.EIPPing(IpAddress, 1000))
                    {
                        XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"), MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        splashScreenManager.CloseWaitForm();
                        return;
                    }

                    // A fresh session object and library instance are used; RegisterSession and
                    // ForwardOpen must both succeed, in that order, before any Set call can use
                    // sessionInfo.
                    SessionInfo sessionInfo = new SessionInfo();
                    EIPCommLib EIP = new EIPCommLib();

                    if (!EIP.RegisterSession(ref sessionInfo, IpAddress))
                    {
                        XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"), MultiLanguage.GetString("Common", "ERROR"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        splashScreenManager.CloseWaitForm();
                        return;
                    }
                    if (!EIP.ForwardOpen(ref sessionInfo, 0))
                    {
                        XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"), MultiLanguage.GetString("Common", "ERROR"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        splashScreenManager.CloseWaitForm();
                        return;
                    }

                    // The selected tree node's Name is parsed as a number to pick the group; names
                    // other than 1 and 4 fall to default, so the session is opened and closed
                    // without any write.
                    switch (short.Parse(paraTreeView.SelectedNode.Name))
                    {
                        // Each interface gets three writes in order: IP mode, then
                        // address/mask/gateway, then host name. Each one runs in its own session,
                        // opened and closed around it.
                        case 1: // Interface settings
                            string MaxInst;
                            // MaxInst comes from the EDS file at EdsPath with a default of "0", so
                            // a missing entry means zero interfaces and no writes.
                            eds_parser.ReadString(EdsPath, "TCP/IP Interface Class", "MaxInst", "0", out MaxInst);
                            // Interface i is read from top-level row i, so MaxInst must not exceed
                            // the number of top-level rows in treeList.
                            for (int i = 0; i < int.Parse(MaxInst); i++)
                            {
                                // The five child rows of each interface row are read by fixed
                                // position: mode, address, mask, gateway, host name, each from the
                                // column with the localized PARAM_VALUE caption.
                                string ip_mode = treeList.Nodes[i].Nodes[0].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                                string ip_address = treeList.Nodes[i].Nodes[1].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                                string ip_mask = treeList.Nodes[i].Nodes[2].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                                string gw = treeList.Nodes[i].Nodes[3].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                                string host = treeList.Nodes[i].Nodes[4].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                                // TCPIP_TCP_CONFIG 1
                                int index = repositoryItemComboBox_IP.Items.IndexOf(ip_mode);
                                // The mode is sent as its position in the IP combo box's item
                                // list, as a 4-byte int in machine byte order; example: the second
                                // item gives index 1, bytes {1,0,0,0} on a little-endian machine.
                                Byte[] temp_byte = BitConverter.GetBytes(index);
                                // The first argument steps by three per interface and one per
                                // write (0, 1, 2 for interface 0; 3, 4, 5 for interface 1), and
                                // the second is the one-based interface number i + 1.
                                EncapsReply reply = EIP.SetIPMode(sessionInfo, 3 * i, i + 1, temp_byte);
                                // A null reply means no answer; break leaves only the for loop, so
                                // later interfaces are skipped and control reaches the session
                                // close after the switch.
                                if (reply == null)
                                {
                                    XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"),
                                        MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                    break;
                                }
                                // The status sits in the last two bytes of the reply data; the
                                // write counts as accepted only when both are zero.
                                if (reply.EncapsData[reply.EncapsData.Length - 1] != 0 || reply.EncapsData[reply.EncapsData.Length - 2] != 0)
                                {
                                    // A refused write is reported with the interface row's name,
                                    // but the loop still goes on to the next write.
                                    XtraMessageBox.Show(treeList.Nodes[i].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_NAME"))
                                                        + MultiLanguage.GetString("EIPPara", "WRITE_ERR_CUT"),
                                        MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                }

                                // The session is closed and a new one opened before the next
                                // write, so each of the three writes runs on its own connection; a
                                // failure to reopen returns at once.
                                EIP.ForwardClose(ref sessionInfo);
                                EIP.UnregisterSession(ref sessionInfo);
                                sessionInfo = new SessionInfo();
                                EIP = new EIPCommLib();

                                if (!EIP.RegisterSession(ref sessionInfo, IpAddress))
                                {
                                    XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"), MultiLanguage.GetString("Common", "ERROR"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    splashScreenManager.CloseWaitForm();
                                    return;
                                }

                                if (!EIP.ForwardOpen(ref sessionInfo, 0))
                                {
                                    XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"), MultiLanguage.GetString("Common", "ERROR"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    splashScreenManager.CloseWaitForm();
                                    return;
                                }

                                // TCPIP_TCP_CONFIG 1 - 3

                                byte[] tempBuffer = new byte[22];
                                // The 22-byte payload holds address at offset 0, mask at 4 and
                                // gateway at 8, each as four bytes; the bytes from 12 on stay
                                // zero.
                                Array.Clear(tempBuffer, 0, tempBuffer.Length);
                                DataHandling.IpStrToByte(ip_address, tempBuffer, 0);
                                DataHandling.IpStrToByte(ip_mask, tempBuffer, 4);
                                DataHandling.IpStrToByte(gw, tempBuffer, 8);
                                // Same numbering scheme as the mode write, one step higher: 1 for
                                // interface 0, 4 for interface 1.
                                reply = EIP.SetInterfaceConfig(sessionInfo, 3 * i + 1, i + 1, tempBuffer);
                                if (reply == null)
                                {
                                    XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"),
                                        MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                    break;
                                }
                                if (reply.EncapsData[reply.EncapsData.Length - 1] != 0 || reply.EncapsData[reply.EncapsData.Length - 2] != 0)
                                {
                                    XtraMessageBox.Show(treeList.Nodes[i].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_NAME"))
                                                        + MultiLanguage.GetString("EIPPara", "WRITE_ERR_CUT"),
                                        MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                }
                                else
                                {
                                    // Only an accepted write can change the stored address, and
                                    // only when GetSubNet gives the same value for the new address
                                    // and the current IpAddress under the new mask.
                                    if (DataHandling.GetSubNet(ip_address, ip_mask) == DataHandling.GetSubNet(IpAddress, ip_mask))
                                    {
                                        // IpAddress is updated before the session is reopened
                                        // below, so the host-name write is sent to the new
                                        // address.
                                        IpAddress = ip_address;
                                        BaseOperator mOperator = ProjectInfo.GetOperator();
                                        // For EIP projects the operator is cast to EIPOperator so
                                        // the call goes through that type; both branches store the
                                        // new address as a uint for this node, module and PortIdx.
                                        if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                                        {
                                            ((EIPOperator)mOperator).SetConnectionPortIp(NodeInfo.Id, ModuleInfo, PortIdx, DataHandling.IpStrToUint(IpAddress));
                                        }
                                        else
                                        {
                                            mOperator.SetConnectionPortIp(NodeInfo.Id, ModuleInfo, PortIdx, DataHandling.IpStrToUint(IpAddress));
                                        }
                                    }
                                }
                                // Re-registering here uses IpAddress as it stands after the step
                                // above, which may already be the newly written address.
                                EIP.ForwardClose(ref sessionInfo);
                                EIP.UnregisterSession(ref sessionInfo);
                                sessionInfo = new SessionInfo();
                                EIP = new EIPCommLib();

                                if (!EIP.RegisterSession(ref sessionInfo, IpAddress))
                                {
                                    XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"), MultiLanguage.GetString("Common", "ERROR"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    splashScreenManager.CloseWaitForm();
                                    return;
                                }

                                if (!EIP.ForwardOpen(ref sessionInfo, 0))
                                {
                                    XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"), MultiLanguage.GetString("Common", "ERROR"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    splashScreenManager.CloseWaitForm();
                                    return;
                                }
                                // TCPIP_TCP_CONFIG 2
                                Byte[] host_name_byte = Encoding.Default.GetBytes(host);
                                // The length is taken before padding, so it holds the real name
                                // length and not the padded length.
                                Byte[] host_name_length = BitConverter.GetBytes((short) host_name_byte.Length);
                                if (host_name_byte.Length % 2 != 0)
                                {
                                    Byte[] addition = new Byte[1];
                                    addition[0] = 0;
                                    IEnumerable<byte> tmp_space = host_name_byte.Concat(addition);
                                    byte[] host_name_space = tmp_space.ToArray();
                                    host_name_byte = host_name_space;
                                }
                                IEnumerable<byte> tmp = host_name_length.Concat(host_name_byte);
                                Byte[] host_name = tmp.ToArray();
                                // Third write of the interface, numbered 2 for interface 0 and 5
                                // for interface 1.
                                reply = EIP.SetHostName(sessionInfo, 3 * i + 2, i + 1, host_name);
                                if (reply == null)
                                {
                                    XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"),
                                        MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                    break;
                                }
                                if (reply.EncapsData[reply.EncapsData.Length - 1] != 0 || reply.EncapsData[reply.EncapsData.Length - 2] != 0)
                                {
                                    XtraMessageBox.Show(treeList.Nodes[i].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_NAME"))
                                                        + MultiLanguage.GetString("EIPPara", "WRITE_ERR_CUT"),
                                        MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                }
                            }
                            // After the loop the last opened session stays open; it is closed
                            // after the switch.
                            break;
                        case 4: // DLR
                            // The ring settings are read from the third top-level row (index 2),
                            // whose five children hold supervisor mode, precedence, announce
                            // interval, beacon timeout and VLAN id in that order.
                            string enable_supervisor = treeList.Nodes[2].Nodes[0].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                            string precedence = treeList.Nodes[2].Nodes[1].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                            string announce_interval = treeList.Nodes[2].Nodes[2].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                            string beacon_timeout = treeList.Nodes[2].Nodes[3].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                            string vlan_id = treeList.Nodes[2].Nodes[4].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));

                            Byte[] enable1 = new Byte[2];
                            // The supervisor mode display text is mapped through ReferToParaFile
                            // to a numeric string; the cast to byte keeps only the low 8 bits of
                            // the parsed value.
                            enable1[0] = (byte)int.Parse(ReferToParaFile("Enable Supervisor Mode", enable_supervisor));
                            enable1[1] = (byte)int.Parse(precedence);
                            // Interval and timeout are 4-byte ints and the VLAN id a 2-byte short,
                            // all in machine byte order, so a value out of range for its type
                            // throws during parsing and is caught by the outer catch.
                            Byte[] enable2 = BitConverter.GetBytes(int.Parse(announce_interval));
                            Byte[] enable3 = BitConverter.GetBytes(int.Parse(beacon_timeout));
                            Byte[] enable4 = BitConverter.GetBytes(short.Parse(vlan_id));

                            // Payload layout, 12 bytes: mode (1), precedence (1), announce
                            // interval (4), beacon timeout (4), VLAN id (2).
                            IEnumerable<byte> dlr_tmp = enable1.Concat(enable2).Concat(enable3).Concat(enable4);
                            Byte[] ring_supervisor = dlr_tmp.ToArray();

                            // A single write covers all ring settings; unlike the interface
                            // writes, no session is reopened for it.
                            EncapsReply temp_reply = EIP.SetDLRParam(sessionInfo, 0, ring_supervisor);
                            
                            // A missing reply shows the timeout box; the status check below runs
                            // only when a reply exists.
                            if (temp_reply == null)
                            {
                                XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"),
                                        MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                            }
                            if (temp_reply != null)
                            {
                                // Same status rule as the interface writes: both trailing bytes
                                // must be zero, or a general write error is shown.
                                if (temp_reply.EncapsData[temp_reply.EncapsData.Length - 1] != 0 || temp_reply.EncapsData[temp_reply.EncapsData.Length - 2] != 0)
                                {
                                    XtraMessageBox.Show(MultiLanguage.GetString("EIPPara", "WRITE_ERR"),
                                        MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                }
                            }

                            break;
                        default:
                            break;
                    }

                    // Closes whichever session is open at this point, for every group including
                    // the default case.
                    EIP.ForwardClose(ref sessionInfo);
                    EIP.UnregisterSession(ref sessionInfo);
                }
                else if (ProjectInfo.IsOpenFromHw)
                {
                    // Serial and USB links reach the device through the module, so each request is
                    // built in two layers: an inner routed command and an outer packet addressed
                    // to the module.
                    if (mDriverType == CommSetInfo.DriverType.COM_PORT || mDriverType == CommSetInfo.DriverType.USB_PORT)
                    {
                        #region ModuleposBeginInIo

                        int modulePosBeginInIo;
                        try
                        {
                            // The module's I/O position comes from its first port; an exception
                            // here is treated as the module not supporting this link, and the
                            // handler stops with a message and closes the wait form.
                            modulePosBeginInIo = DataHandling.GetPortNumber(ModuleInfo, 0);

                        }
                        catch (Exception)
                        {
                            XtraMessageBox.Show(MultiLanguage.GetString("EdsParam", "NOT_SUPPORT_USB_COMM"), MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            splashScreenManager.CloseWaitForm();
                            return;
                        }

                        #endregion

                        #region packet data

                        // Both packet builders are declared once and replaced by a new instance
                        // for every request below, so no settings carry over between packets.
                        QIPPacketFactory _FacTCP;

                        #endregion

                        #region send data

                        EipFowardCmd _PacketTCP;

                        #endregion

                        #region code

                        // Same group selection as the Ethernet path; a name other than 1 or 4
                        // matches no case, so nothing is sent.
                        switch (short.Parse(paraTreeView.SelectedNode.Name))
                        {
                            case 1:
                                //Interface setup
                                String MaxInst;

                                eds_parser.ReadString(EdsPath, "TCP/IP Interface Class", "MaxInst", "0", out MaxInst);
                                // Same interface count and row layout as the Ethernet path; each
                                // interface again gets mode, address/mask/gateway and host-name
                                // writes, but no session is opened or closed between them.
                                for (int i = 0; i < int.Parse(MaxInst); i++)
                                {
                                    string ip_mode = treeList.Nodes[i].Nodes[0].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                                    string ip_address = treeList.Nodes[i].Nodes[1].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                                    string ip_mask = treeList.Nodes[i].Nodes[2].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                                    string gw = treeList.Nodes[i].Nodes[3].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                                    string host = treeList.Nodes[i].Nodes[4].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));

                                    //Set the value of Ip Mode
                                    int index = repositoryItemComboBox_IP.Items.IndexOf(ip_mode);
                                    // Same 4-byte mode index as on the Ethernet path.
                                    Byte[] temp_byte = BitConverter.GetBytes(index);
                                    _PacketTCP = new EipFowardCmd();
                                    // Among the three interface writes, only the instance byte (i
                                    // + 1) and the last byte (0x03, 0x05, 0x06) differ; the
                                    // leading 0x0 is passed as the length argument.
                                    _PacketTCP.EipForwardCmd(0x0, //length
                                        0x0e, 0x06, //route_len,route_format,ClassId,SegType
                                        0x20, 0xf5, //route_format,link_Class_id
                                        0x24, (byte) (i + 1), //route_class_classid,route_link_class_no
                                        0x30, 0x03);//UCMM,service 0x03(set value)
                                    // The inner command wraps the payload, and the result then
                                    // becomes the payload of the outer packet.
                                    byte[] send_buffer = _PacketTCP.Pack(temp_byte, temp_byte.Length);
                                    // The target address bytes come from the module's first port;
                                    // IPAddress.Parse throws on a malformed string, which the
                                    // outer catch reports.
                                    byte[] port_ip = IPAddress.Parse(ModuleInfo.PortList[0].GetIPAddrStr()).GetAddressBytes();
                                    _FacTCP = new QIPPacketFactory();
                                    // The second argument packs rack and slot into one number;
                                    // example: rack 1, slot 3 gives 1 * 256 + 3 = 259.
                                    _FacTCP.Set470107FuncParams(3000, ModuleInfo.Rack * 256 + ModuleInfo.Slot, modulePosBeginInIo, 6, port_ip);
                                    send_buffer = _FacTCP.Pack(send_buffer, send_buffer.Length, true);
                                    byte[] buffer = null;
                                    // Each request is sent and its reply read before the next is
                                    // built, so replies pair with requests in order.
                                    SendData(send_buffer, send_buffer.Length);
                                    // A failed receive is only added to m_list_cm, and the loop
                                    // continues. That list is shown at the end of this method. Of
                                    // the reply contents only the status is checked, for each write.
                                    if (!ReceiveData(ref buffer, true))
                                    {
                                        ConnectionMessage m_cmGenMsg = new ConnectionMessage();
                                        // On a failed receive, the text in ErrorMessage is
                                        // recorded as this entry's description.
                                        m_cmGenMsg.Description = ErrorMessage;
                                        m_cmGenMsg.Location = paramLocation + MultiLanguage.GetString("EIPPara", "IP_SETTING");
                                        m_cmGenMsg.Category = topLevelCategory;
                                        m_cmGenMsg.Tag = "0";
                                        m_list_cm.Add(m_cmGenMsg);
                                    }
                                    else if (buffer[buffer.Length - 1] != 0 || buffer[buffer.Length - 2] != 0)
                                    {
                                        ConnectionMessage m_cmGenMsg = new ConnectionMessage();
                                        m_cmGenMsg.Description = treeList.Nodes[i].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_NAME")) + MultiLanguage.GetString("EIPPara", "WRITE_ERR_CUT");
                                        m_cmGenMsg.Location = paramLocation + MultiLanguage.GetString("EIPPara", "IP_SETTING");
                                        m_cmGenMsg.Category = topLevelCategory;
                                        m_cmGenMsg.Tag = "0";
                                        m_list_cm.Add(m_cmGenMsg);
                                    }

                                    // Same 22-byte address/mask/gateway layout as the Ethernet
                                    // path.
                                    Byte[] tempBuffer = new byte[22];
                                    Array.Clear(tempBuffer, 0, tempBuffer.Length);
                                    DataHandling.IpStrToByte(ip_address, tempBuffer, 0);
                                    DataHandling.IpStrToByte(ip_mask, tempBuffer, 4);
                                    DataHandling.IpStrToByte(gw, tempBuffer, 8);
                                    _PacketTCP = new EipFowardCmd();
                                    _PacketTCP.EipForwardCmd(0x0, //length
                                        0x0e, 0x06, //route_len,route_format,ClassId,SegType
                                        0x20, 0xf5, //route_format,link_Class_id
                                        0x24, (byte) (i + 1), //route_class_classid,route_link_class_no
                                        0x30, 0x05);//UCMM,service 0x05(set value)
                                    // The local send_buffer is reused, and buffer is reset to null
                                    // before each receive so a reply from the previous write is
                                    // never checked again.
                                    send_buffer = _PacketTCP.Pack(tempBuffer, tempBuffer.Length);
                                    _FacTCP = new QIPPacketFactory();
                                    _FacTCP.Set470107FuncParams(3000, ModuleInfo.Rack*256 + ModuleInfo.Slot, modulePosBeginInIo, 6, port_ip);
                                    send_buffer = _FacTCP.Pack(send_buffer, send_buffer.Length, true);
                                    buffer = null;
                                    SendData(send_buffer, send_buffer.Length);
                                    if (!ReceiveData(ref buffer, true))
                                    {
                                        ConnectionMessage m_cmGenMsg = new ConnectionMessage();
                                        m_cmGenMsg.Description = ErrorMessage;
                                        m_cmGenMsg.Location = paramLocation + MultiLanguage.GetString("EIPPara", "IP_SETTING");
                                        m_cmGenMsg.Category = topLevelCategory;
                                        m_cmGenMsg.Tag = "0";
                                        m_list_cm.Add(m_cmGenMsg);
                                    }
                                    else if (buffer[buffer.Length - 1] != 0 || buffer[buffer.Length - 2] != 0)
                                    {
                                        // The reply ends with its status, as on the Ethernet path:
                                        // a refused address is reported and not stored.
                                        ConnectionMessage m_cmGenMsg = new ConnectionMessage();
                                        m_cmGenMsg.Description = treeList.Nodes[i].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_NAME")) + MultiLanguage.GetString("EIPPara", "WRITE_ERR_CUT");
                                        m_cmGenMsg.Location = paramLocation + MultiLanguage.GetString("EIPPara", "IP_SETTING");
                                        m_cmGenMsg.Category = topLevelCategory;
                                        m_cmGenMsg.Tag = "0";
                                        m_list_cm.Add(m_cmGenMsg);
                                    }
                                    else if (DataHandling.GetSubNet(ip_address, ip_mask) ==
                                             DataHandling.GetSubNet(IpAddress, ip_mask))
                                    {
                                        IpAddress = ip_address;
                                        #region ConnectsPanel

                                        // Same operator update as the Ethernet path; the new
                                        // address is stored for this node, module and PortIdx.
                                        BaseOperator mOperator = ProjectInfo.GetOperator();
                                        if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
                                        {
                                            ((EIPOperator)mOperator).SetConnectionPortIp(NodeInfo.Id, ModuleInfo, PortIdx, DataHandling.IpStrToUint(IpAddress));
                                        }
                                        else
                                        {
                                            mOperator.SetConnectionPortIp(NodeInfo.Id, ModuleInfo, PortIdx, DataHandling.IpStrToUint(IpAddress));
                                        }

                                        #endregion
                                    }

                                    // TCPIP_TCP_CONFIG 2
                                    Byte[] host_name_byte = Encoding.Default.GetBytes(host);
                                    Byte[] host_name_length = BitConverter.GetBytes((short) host_name_byte.Length);
                                    if (host_name_byte.Length%2 != 0)
                                    {
                                        Byte[] addition = new Byte[1];
                                        addition[0] = 0;
                                        IEnumerable<byte> tmp_space = host_name_byte.Concat(addition);
                                        byte[] host_name_space = tmp_space.ToArray();
                                        host_name_byte = host_name_space;
                                    }
                                    IEnumerable<byte> tmp = host_name_length.Concat(host_name_byte);
                                    Byte[] host_name = tmp.ToArray();
                                    // Host-name write for interface i + 1, with last byte 0x06.
                                    _PacketTCP = new EipFowardCmd();
                                    _PacketTCP.EipForwardCmd(0x0, //length
                                        0x0e, 0x06, //route_len,route_format,ClassId,SegType
                                        0x20, 0xf5, //route_format,link_Class_id
                                        0x24, (byte) (i + 1), //route_class_classid,route_link_class_no
                                        0x30, 0x06);//UCMM,service 0x06(set value)
                                    send_buffer = _PacketTCP.Pack(host_name, host_name.Length);
                                    _FacTCP = new QIPPacketFactory();
                                    _FacTCP.Set470107FuncParams(3000, ModuleInfo.Rack*256 + ModuleInfo.Slot, modulePosBeginInIo, 6, port_ip);
                                    send_buffer = _FacTCP.Pack(send_buffer, send_buffer.Length, true);
                                    buffer = null;
                                    SendData(send_buffer, send_buffer.Length);
                                    if (!ReceiveData(ref buffer, true))
                                    {
                                        ConnectionMessage m_cmGenMsg = new ConnectionMessage();
                                        m_cmGenMsg.Description = ErrorMessage;
                                        m_cmGenMsg.Location = paramLocation + MultiLanguage.GetString("EIPPara", "IP_SETTING");
                                        m_cmGenMsg.Category = topLevelCategory;
                                        m_cmGenMsg.Tag = "0";
                                        m_list_cm.Add(m_cmGenMsg);
                                    }
                                    else if (buffer[buffer.Length - 1] != 0 || buffer[buffer.Length - 2] != 0)
                                    {
                                        ConnectionMessage m_cmGenMsg = new ConnectionMessage();
                                        m_cmGenMsg.Description = treeList.Nodes[i].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_NAME")) + MultiLanguage.GetString("EIPPara", "WRITE_ERR_CUT");
                                        m_cmGenMsg.Location = paramLocation + MultiLanguage.GetString("EIPPara", "IP_SETTING");
                                        m_cmGenMsg.Category = topLevelCategory;
                                        m_cmGenMsg.Tag = "0";
                                        m_list_cm.Add(m_cmGenMsg);
                                    }
                                }
                                break;
                            case 4:
                                // Same row positions and 12-byte payload layout as the Ethernet
                                // ring write.
                                string enable_supervisor = treeList.Nodes[2].Nodes[0].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                                string precedence = treeList.Nodes[2].Nodes[1].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                                string announce_interval = treeList.Nodes[2].Nodes[2].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                                string beacon_timeout = treeList.Nodes[2].Nodes[3].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));
                                string vlan_id = treeList.Nodes[2].Nodes[4].GetDisplayText(MultiLanguage.GetString("EIPPara", "PARAM_VALUE"));

                                Byte[] enable1 = new Byte[2];
                                enable1[0] = (byte)int.Parse(ReferToParaFile("Enable Supervisor Mode", enable_supervisor));
                                enable1[1] = (byte)int.Parse(precedence);
                                Byte[] enable2 = BitConverter.GetBytes(int.Parse(announce_interval));
                                Byte[] enable3 = BitConverter.GetBytes(int.Parse(beacon_timeout));
                                Byte[] enable4 = BitConverter.GetBytes(short.Parse(vlan_id));

                                IEnumerable<byte> dlr_tmp = enable1.Concat(enable2).Concat(enable3).Concat(enable4);
                                Byte[] ring_supervisor = dlr_tmp.ToArray();

                                _PacketTCP = new EipFowardCmd();
                                // A single routed command with its own route bytes (0x47, instance
                                // 0x01) and last byte 0x04 carries all ring settings.
                                _PacketTCP.EipForwardCmd(0x0,
                                0x0e, 0x06, 
                                0x20, 0x47,
                                0x24, 0x01,
                                0x30, 0x04);
                                byte[] dlr_buffer = _PacketTCP.Pack(ring_supervisor, ring_supervisor.Length);
                                byte[] dlr_port_ip = IPAddress.Parse(ModuleInfo.PortList[0].GetIPAddrStr()).GetAddressBytes();
                                _FacTCP = new QIPPacketFactory();
                                // The outer packet uses the same rack/slot number, I/O position
                                // and first-port address as the interface writes.
                                _FacTCP.Set470107FuncParams(3000, ModuleInfo.Rack * 256 + ModuleInfo.Slot, modulePosBeginInIo, 6, dlr_port_ip);
                                dlr_buffer = _FacTCP.Pack(dlr_buffer, dlr_buffer.Length, true);
                                byte[] temp_buffer = null;
                                SendData(dlr_buffer, dlr_buffer.Length);
                                // A failed receive or non-zero status adds one entry under the
                                // ring heading; nothing on the ring path changes stored values.
                                if (!ReceiveData(ref temp_buffer, true))
                                {
                                    ConnectionMessage m_cmGenMsg = new ConnectionMessage();
                                    m_cmGenMsg.Description = ErrorMessage;
                                    m_cmGenMsg.Location = paramLocation + MultiLanguage.GetString("EIPPara", "DLR_INFO");
                                    m_cmGenMsg.Category = topLevelCategory;
                                    m_cmGenMsg.Tag = "0";
                                    m_list_cm.Add(m_cmGenMsg);
                                }
                                else if (temp_buffer[temp_buffer.Length - 1] != 0 || temp_buffer[temp_buffer.Length - 2] != 0)
                                {
                                    // A refused ring setting is reported, as on the Ethernet path.
                                    ConnectionMessage m_cmGenMsg = new ConnectionMessage();
                                    m_cmGenMsg.Description = MultiLanguage.GetString("EIPPara", "WRITE_ERR");
                                    m_cmGenMsg.Location = paramLocation + MultiLanguage.GetString("EIPPara", "DLR_INFO");
                                    m_cmGenMsg.Category = topLevelCategory;
                                    m_cmGenMsg.Tag = "0";
                                    m_list_cm.Add(m_cmGenMsg);
                                }
                                break;
                        }
                        #endregion
                    }
                }
                // Only the COM/USB path adds entries, so on Ethernet this list is always empty;
                // each entry becomes one line "Location: Description" in a single error box.
                if (m_list_cm.Count > 0)
                {
                    XtraMessageBox.Show(string.Join(Environment.NewLine, m_list_cm.Select(cm => cm.Location + ": " + cm.Description).ToArray()),
                        MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Closes the wait form on every path that reaches the end, including groups that
                // sent nothing.
                splashScreenManager.CloseWaitForm();
            }
            catch (Exception ex)
            {
                // Shows the full exception text in a message box.
                XtraMessageBox.Show(ex.ToString());
            }
        }

        #endregion


        /// <summary>
        ///     Event for checking the edit status of row
        /// </summary>
        private bool AllowEdit(TreeListNode node)
        {
            // Column 0 holds the row's display name, and it is compared with localized strings, so
            // the checks match the names in the current UI language.
            object name = node.GetValue(0);
            // These status rows are always read-only.
            if(name.ToString() == MultiLanguage.GetString("EIPPara", "NW_TOPO") || name.ToString() == MultiLanguage.GetString("EIPPara", "NW_STATUS") || name.ToString() == MultiLanguage.GetString("EIPPara", "SUPV_STATUS") || name.ToString() == MultiLanguage.GetString("EIPPara", "A_SUPV_PRE") || name.ToString() == MultiLanguage.GetString("EIPPara", "NODE_P1") || name.ToString() == MultiLanguage.GetString("EIPPara", "NODE_P2") || name.ToString() == MultiLanguage.GetString("EIPPara", "RING_SUPV"))
            {
                return false;
            }   
            // Precedence, interval, timeout and VLAN id rows are editable only while supervisor
            // mode is enabled.
            if (name.ToString() == MultiLanguage.GetString("EIPPara", "SUPV_PRE") || name.ToString() == MultiLanguage.GetString("EIPPara", "BC_INTV") || name.ToString() == MultiLanguage.GetString("EIPPara", "BC_TIMEOUT") || name.ToString() == MultiLanguage.GetString("EIPPara", "VALN_ID"))
            {
                // Reads column 1 of the supervisor-mode row (third top-level row, first child) and
                // maps it through ReferToParaFile to a number; zero means disabled and blocks
                // editing.
                string supervisor = treeList.Nodes[2].Nodes[0].GetDisplayText(1);
                int t = int.Parse(ReferToParaFile("Enable Supervisor Mode", supervisor));
                if (t == 0)
                {
                    return false;
                }
            }

            // Any row not matched above, including every interface row, is editable.
            return true;
        }

        #region event

        /// <summary>
        /// Runs before the grid opens an editor; setting Cancel keeps the focused cell read-only.
        /// </summary>
        private void treeList_ShowingEditor(object sender, CancelEventArgs e)
        {
            try
            {
                // If AllowEdit throws, the exception is shown and Cancel is left unset, so the
                // editor still opens.
                if (!AllowEdit(treeList.FocusedNode))
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString());
            }
        }

        private void cultureManager_UICultureChanged(CultureInfo newCulture)
        {
            // The relabel runs only when both trees exist and a group is selected, since the
            // selected node's Name picks which group's labels to rebuild.
            if (paraTreeView != null && treeList != null && paraTreeView.SelectedNode != null)
            {
                treeView_ChangeLanguage();
                treeList_ChangeLanguage(short.Parse(paraTreeView.SelectedNode.Name));
            }

            // Copies this form's caption to its parent container so the outer caption follows the
            // new language.
            Parent.Text = Text;
        }

        #endregion
    }
}
