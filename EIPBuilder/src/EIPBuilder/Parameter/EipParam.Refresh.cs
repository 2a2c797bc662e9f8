/*
 * Fills the parameter form's tree with live values read from the device for the page selected in
 * paraTreeView. The Refresh handler picks a transport from the driver type. Over Ethernet it opens
 * one session (ping, RegisterSession, ForwardOpen), sends the page's reads through EIPCommLib and
 * closes the session. Over a COM or USB port, and only when ProjectInfo.IsOpenFromHw is true, it
 * wraps each read in a forwarded packet and exchanges it with SendData and ReceiveData. Both paths
 * check each reply's service and status bytes, decode fields at fixed byte offsets, write display
 * strings into treeList, and for some rows also call treeList_CellValueChanged directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using System.Net;
using Resource.Resx;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using EIPBuilder.Utility;
using EIPBuilder.EIP;
using Delta.Communication.Protocol;
using Delta.Communication.Protocol.EIPNET.EIP;
using DevExpress.XtraBars;
using FolderSelect;
using DevExpress.Office.Utils;

namespace EIPBuilder.Parameter
{
    public partial class EipParam : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Reads back the values of the selected page (node name 0, 1, 3 or 4) and writes them into
        /// treeList. An empty selection and page 2 do nothing. Any exception thrown in the body
        /// ends in the catch at the bottom, which shows ex.ToString(). This covers a non-numeric
        /// node name, MaxInst text that is not an integer, a malformed port address and a reply
        /// shorter than the offsets read.
        /// </summary>
        private void barButtonItem_Refresh_ItemClick(object sender, ItemClickEventArgs e)
        {
            // A single try covers both transports, so one catch handles every failure that is not
            // reported by a box or a collected entry.
            try
            {
                // With no page selected there is nothing to refresh, and the method leaves before
                // the wait form is shown, so nothing needs closing.
                if (paraTreeView.SelectedNode == null)
                {
                    return;
                }

                // Ending the open editor first commits whatever the user was typing, so no pending
                // editor value is left in a cell the refresh is about to overwrite.
                treeList.CloseEditor();
                treeList.EndCurrentEdit();

                // The node's Name holds its page number as text, and Convert.ToInt16 throws on a
                // non-numeric name. Page 2 has no read step here and returns before the wait form
                // appears.
                if (Convert.ToInt16(paraTreeView.SelectedNode.Name) == 2)
                {
                    return;
                }

                // ShowWaitForm is only called once no wait form is up, so a visible one is closed
                // first. Every exit after this point must close the wait form: the early returns
                // below do it themselves, and the other paths reach the close at the end of the
                // try.
                if (splashScreenManager.IsSplashFormVisible)
                    splashScreenManager.CloseWaitForm();
                splashScreenManager.ShowWaitForm();
                splashScreenManager.SetWaitFormDescription(MultiLanguage.GetString("Common", "UPLOADING"));

                // Collects the serial-path failures. Each failure adds one entry with Tag "0", and
                // the Location names the section that failed. The Ethernet path reports its
                // failures in message boxes instead; only a failed module status read adds here.
                // The entries are shown together in one box at the end.
                List<MessageWindow.ConnectionMessage> MessageAll = new List<MessageWindow.ConnectionMessage>();

                //Device description from EDS file
                EdsParser iParser = EdsParser.GetInstance();
                string strName;
                // ProdName is read from the Device section of the module's description file, with
                // an empty string as the default if the key is absent.
                iParser.ReadString(ModuleInfo.DescFilePath, "Device", "ProdName", "", out strName);
                // Example: ProdName "Prod" and ModuleInfo.Name "Mod1" give "Prod (Mod1)".
                string deviceName = strName + " (" + ModuleInfo.Name + ")";
                // The trailing space lets a section name be appended directly. With the example
                // above, strLocation is "Prod (Mod1) | " plus the localized PARA text and a space.
                // Serial failures append module status, IP setting, port status or DLR info to it
                // to form their Location.
                string strLocation = deviceName + " | " + MultiLanguage.GetString("EdsParam", "PARA") + " ";
                // The form caption becomes the Category of every collected failure.
                string strCategory = this.Text;

                //#Account comm port driver type
                CommSetInfo.DriverType driverType;
                // The driver id from CommSetInfo is turned into driverType, which alone decides
                // between the Ethernet branch and the serial branch.
                CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out driverType);

                // One session opened here serves every read of the selected page and is closed
                // after the switch.
                if (driverType == CommSetInfo.DriverType.ETHERNET_PORT)
                {
                    // Ping, register and forward-open failures all show the same localized TIMEOUT
                    // box and return. These returns skip the close at the end of the try, so each
                    // one closes the wait form itself.
                    if (!EIPCommon.EIPPing(IpAddress, 1000))
                    {
                        XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"),
                                          MultiLanguage.GetString("Common", "ERROR"),
                                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                        splashScreenManager.CloseWaitForm();
                        return;
                    }

                    // RegisterSession fills iSessionInfo. It is then passed by ref through
                    // ForwardOpen, every read, ForwardClose and UnregisterSession, so the calls
                    // must run in that order on this same instance.
                    SessionInfo iSessionInfo = new SessionInfo();
                    EIPCommLib iEIPCommLib = new EIPCommLib();
                    // The session is registered with the form's IpAddress, the same address that
                    // was pinged just above.
                    if (!iEIPCommLib.RegisterSession(ref iSessionInfo, this.IpAddress))
                    {
                        XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"),
                                          MultiLanguage.GetString("Common", "ERROR"),
                                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                        splashScreenManager.CloseWaitForm();
                        return;
                    }
                    // ForwardOpen runs on the registered session. Only after both calls succeed
                    // are any object reads sent.
                    if (!iEIPCommLib.ForwardOpen(ref iSessionInfo, 0))
                    {
                        XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"),
                                          MultiLanguage.GetString("Common", "ERROR"),
                                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                        splashScreenManager.CloseWaitForm();
                        return;
                    }

                    // Page numbers 0, 1, 3 and 4 have cases. Any other number sends no read, and
                    // the session is still closed below. Every break inside the cases, including
                    // those after error boxes, leaves the switch or its loop and still reaches
                    // ForwardClose.
                    switch (Convert.ToInt16(paraTreeView.SelectedNode.Name))
                    {
                        // Module information is read in one request for the identity object, and
                        // the decoding is left to ReadModuleStatus.
                        case 0:     //Ethernet IP Module Information

                            #region Get All Object Attribute
                            EncapsReply iEncapsReply;
                            byte[] recData;

                            // A null reply and a reply without data both show the TIMEOUT box.
                            // Either break leaves the switch, so ReadModuleStatus is skipped while
                            // the session is still closed.
                            iEncapsReply = iEIPCommLib.GetIdentityObject(iSessionInfo, 0);
                            if (iEncapsReply == null)
                            {
                                XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"),
                                                  MultiLanguage.GetString("Common", "ERROR"),
                                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;
                            }

                            // EncapsData holds the whole reply. The other Ethernet cases read the
                            // service byte at index 22 of this buffer.
                            recData = iEncapsReply.EncapsData;

                            if (recData == null)
                            {
                                XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"),
                                                 MultiLanguage.GetString("Common", "ERROR"),
                                                 MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;
                            }

                            //Drop 22 byte
                            recData = recData.Skip(22).ToArray();
                            #endregion

                            // With the first 22 bytes removed, index 0 is the byte the other
                            // Ethernet cases check at index 22. The serial path removes 14 bytes
                            // for the same alignment, so ReadModuleStatus gets one layout from
                            // both paths. Its failures are added to MessageAll.
                            ReadModuleStatus(recData, strLocation, strCategory, ref MessageAll);
                            break;

                        // One pass per TCP/IP interface instance, with three reads each whose
                        // replies fill five child rows of that instance's node.
                        case 1:     //Ethernet IP
                            #region Get All Object Attribute

                            string strTemp;
                            EncapsReply portEncapsReply;
                            byte[] portRecData;

                            short InstanceNum;

                            // MaxInst under the TCP/IP Interface Class section gives the instance
                            // count. If the key is absent, the default "0" makes the loop below
                            // run zero times.
                            iParser.ReadString(EdsPath, "TCP/IP Interface Class", "MaxInst", "0", out strTemp);

                            // The loop index i is zero-based, while the instance number sent is i
                            // + 1. i also selects treeList.Nodes[i], so the tree must have one top
                            // node per instance, each with at least five child rows.
                            for (int i = 0; i < int.Parse(strTemp); i++)
                            {
                                string sIpConfigured = "";
                                string sIpAddr = "";
                                string sSubnetMask = "";
                                string sGateWay = "";
                                string sHostName = "";

                                // The three reads pass 0, 1 and 2 as the second argument. A null
                                // reply or null data here shows the TIMEOUT box and breaks out of
                                // the for loop, so this instance and every later one keep their
                                // old tree values.
                                portEncapsReply = iEIPCommLib.GetIPMode(iSessionInfo, 0, i + 1);
                                if (portEncapsReply == null)
                                {
                                    XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"),
                                                  MultiLanguage.GetString("Common", "ERROR"),
                                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    break;
                                }

                                portRecData = portEncapsReply.EncapsData;
                                if (portRecData == null)
                                {
                                    XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"),
                                                  MultiLanguage.GetString("Common", "ERROR"),
                                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    break;
                                }


                                // Every Ethernet reply is checked the same way. Bytes 22 and 23
                                // must be 0x8e and 0, and bytes 24 and 25 must both be 0. On a
                                // mismatch a box names the read and the loop ends. Payload fields
                                // start at byte 26.
                                if (portRecData[22] != 0x8e || portRecData[23] != 0)
                                {
                                    XtraMessageBox.Show("Bug GetIPStatus Service Error");
                                    break;
                                }

                                if (portRecData[24] != 0 || portRecData[25] != 0)
                                {
                                    XtraMessageBox.Show("Bug GetIPStatus Status Error");
                                    break;
                                }

                                string strCheckName = "IP Configured";
                                // The Int16 at bytes 26–27 is read by BitConverter in the
                                // machine's byte order, turned into text and passed with "IP
                                // Configured" to ReferToParaFile, whose string becomes the shown
                                // value. Example: bytes 02 00 on a little-endian machine give 2,
                                // so ReferToParaFile gets "2".
                                InstanceNum = BitConverter.ToInt16(portRecData, 26);
                                sIpConfigured = ReferToParaFile(strCheckName, InstanceNum.ToString());

                                portEncapsReply = iEIPCommLib.GetInterfaceConfig(iSessionInfo, 1, i + 1);
                                portRecData = portEncapsReply.EncapsData;
                                if (portRecData == null)
                                {
                                    XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"),
                                                  MultiLanguage.GetString("Common", "ERROR"),
                                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    break;
                                }

                                // The configuration reply passes the same service and status test
                                // before its address fields are read.
                                if (portRecData[22] != 0x8e || portRecData[23] != 0)
                                {
                                    XtraMessageBox.Show("Bug GetInterfaceConfig Service Error");
                                    break;
                                }

                                if (portRecData[24] != 0 || portRecData[25] != 0)
                                {
                                    XtraMessageBox.Show("Bug GetInterfaceConfig Status Error");
                                    break;
                                }

                                //Carecful for byte array's order
                                sIpAddr = DataHandling.IpByteToStr(portRecData, 26 /*8+18*/);
                                // Three consecutive 4-byte fields are each turned into text by
                                // DataHandling.IpByteToStr: the address at 26–29, the subnet mask
                                // at 30–33 and the gateway at 34–37.
                                sSubnetMask = DataHandling.IpByteToStr(portRecData, 30 /*12+18*/);
                                sGateWay = DataHandling.IpByteToStr(portRecData, 34 /*16+18*/);

                                //Get IP Host Name
                                portEncapsReply = iEIPCommLib.GetHostName(iSessionInfo, 2, i + 1);
                                // The host-name reply is the third read for this instance. Its
                                // checks end the loop the same way as the first two.
                                portRecData = portEncapsReply.EncapsData;
                                if (portRecData == null)
                                {
                                    XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"),
                                                  MultiLanguage.GetString("Common", "ERROR"),
                                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    break;
                                }

                                if (portRecData[22] != 0x8e || portRecData[23] != 0)
                                {
                                    XtraMessageBox.Show("Bug GetHostName Service Error");
                                    break;
                                }

                                if (portRecData[24] != 0 || portRecData[25] != 0)
                                {
                                    XtraMessageBox.Show("Bug GetHostName Status Error");
                                    break;
                                }


                                sHostName = "";
                                // The host-name reply carries an Int16 length at bytes 26–27, and
                                // the characters follow from byte 28.
                                int nHostLen = BitConverter.ToInt16(portRecData, 26);  //Host Name Length
                                // A length over 32 shows a box and leaves sHostName empty, and the
                                // empty value is still written to the tree. Unlike the service
                                // checks, this does not end the loop. A negative length passes
                                // this test and makes GetString throw into the outer catch.
                                if (nHostLen > 32)      //ODVA Spec.
                                {
                                    XtraMessageBox.Show("Bug HostName Len greater than 32 char");
                                }
                                else
                                {
                                    // Example: a length of 5 decodes bytes 28 through 32.
                                    sHostName = UTF8Encoding.Default.GetString(portRecData, 28, nHostLen);
                                }

                                #region Update Treelist
                                // The five child rows of node i take the values in a fixed order:
                                // IP Configured, address, mask, gateway, host name. Each cell is
                                // found through the localized PARAM_VALUE column and its
                                // AbsoluteIndex.
                                treeList.Nodes[i].Nodes[0].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sIpConfigured);
                                treeList.Nodes[i].Nodes[1].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sIpAddr);
                                treeList.Nodes[i].Nodes[2].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sSubnetMask);
                                treeList.Nodes[i].Nodes[3].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sGateWay);
                                treeList.Nodes[i].Nodes[4].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sHostName);

                                // Once the cells hold the new values, treeList_CellValueChanged is
                                // invoked directly with a built event args for each row. This
                                // makes the handler run on the read-back values as it does for a
                                // user edit. It comes after SetValue, so each node already holds
                                // the value it is given.
                                treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")], treeList.Nodes[i].Nodes[0], sIpConfigured));
                                treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")], treeList.Nodes[i].Nodes[1], sIpAddr));
                                treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")], treeList.Nodes[i].Nodes[2], sSubnetMask));
                                treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")], treeList.Nodes[i].Nodes[3], sGateWay));
                                treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")], treeList.Nodes[i].Nodes[4], sHostName));
                                #endregion
                            }

                            #endregion
                            break;

                        case 3:     //Ethernet Link
                            #region Get All Object Attribute
                            // The same MaxInst pattern is read from the Ethernet Link Class
                            // section. Each link instance is a top-level row, treeList.Nodes[i],
                            // whose values sit in separate columns rather than child rows.
                            iParser.ReadString(EdsPath, "Ethernet Link Class", "MaxInst", "0", out strTemp);

                            // If the key is missing, the "0" default gives zero passes and no tree
                            // row is touched.
                            for (int i = 0; i < int.Parse(strTemp); i++)
                            {
                                string sEtLinkSpeed = "";
                                string sEtLinkDuplex = "-";
                                string sEtLinkNegoStatus = "-";
                                string sEtLinkHdwFault = "-";

                                // Each link instance sends two reads whose second argument is 2*i
                                // and 2*i + 1. For i = 1 these are 2 and 3, so no two reads in the
                                // loop share a value.
                                portEncapsReply = iEIPCommLib.GetInterfaceSpeed(iSessionInfo, (2 * i), i + 1);
                                if (portEncapsReply == null)
                                {
                                    XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"),
                                                  MultiLanguage.GetString("Common", "ERROR"),
                                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    break;
                                }

                                portRecData = portEncapsReply.EncapsData;
                                if (portRecData == null)
                                {
                                    XtraMessageBox.Show(MultiLanguage.GetString("Main", "TIMEOUT"),
                                                  MultiLanguage.GetString("Common", "ERROR"),
                                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    break;
                                }

                                if (portRecData[22] != 0x8e || portRecData[23] != 0)
                                {
                                    XtraMessageBox.Show("Bug GetInterfaceSpeed Service Error");
                                    break;
                                }

                                if (portRecData[24] != 0 || portRecData[25] != 0)
                                {
                                    XtraMessageBox.Show("Bug GetInterfaceSpeed Status Error");
                                    break;
                                }

                                // Speed is an Int32 at bytes 26–29, shown with " Mbps" appended.
                                // Example: 100 gives "100 Mbps".
                                Int32 Speed = BitConverter.ToInt32(portRecData, 26);
                                sEtLinkSpeed = Speed.ToString() + " Mbps";

                                // A null flag reply shows its own box and ends the loop, like the
                                // other checks.
                                portEncapsReply = iEIPCommLib.GetInterfaceFlag(iSessionInfo, (2 * i + 1), i + 1);
                                portRecData = portEncapsReply.EncapsData;
                                if (portRecData == null)
                                {
                                    XtraMessageBox.Show("Bug GetInterfaceFlag EncapsData = null");
                                    break;
                                }

                                if (portRecData[22] != 0x8e || portRecData[23] != 0)
                                {
                                    XtraMessageBox.Show("Bug GetInterfaceFlag Service Error");
                                    break;
                                }

                                if (portRecData[24] != 0 || portRecData[25] != 0)
                                {
                                    XtraMessageBox.Show("Bug GetInterfaceFlag Status Error");
                                    break;
                                }

                                // complex and strLinkStatus both come from the value
                                // GetBitFromByte returns for position 0 of byte 26. A zero value
                                // marks the row as having no link.
                                int complex = DataHandling.GetBitFromByte(portRecData[26], 0);
                                string strLinkStatus = ReferToParaFile("Link Status", DataHandling.GetBitFromByte(portRecData[26], 0).ToString());

                                // When complex is 0, duplex, negotiation status, hardware fault
                                // and speed all show "-", replacing the speed read above. Only the
                                // link-status column shows a looked-up value. Example: flag byte
                                // 0x00 gives ReferToParaFile's text for "0" and four dashes.
                                if (complex == 0x00)
                                {
                                    sEtLinkDuplex = "-";
                                    sEtLinkNegoStatus = "-";
                                    sEtLinkHdwFault = "-";
                                    sEtLinkSpeed = "-";
                                }
                                else
                                {
                                    // Otherwise each remaining column is ReferToParaFile's text
                                    // for a field of the same flag byte: position 1 for duplex,
                                    // positions 2 and 3 for negotiation status, and position 6 for
                                    // hardware fault.
                                    sEtLinkDuplex = ReferToParaFile("Half/Full Duplex", DataHandling.GetBitFromByte(portRecData[26], 1).ToString());
                                    sEtLinkNegoStatus = ReferToParaFile("Negotiation Status", DataHandling.GetBitFromByte(portRecData[26], 2, 3).ToString());
                                    sEtLinkHdwFault = ReferToParaFile("Hardware Fault", DataHandling.GetBitFromByte(portRecData[26], 6).ToString());
                                }

                                #region Update Treelist
                                // Each value goes into its own column of row i. The columns are
                                // looked up in treeList.Columns by localized header strings, so
                                // they must exist under those strings in the current language.
                                treeList.Nodes[i].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "LINK_STATUS")].AbsoluteIndex, strLinkStatus);
                                treeList.Nodes[i].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "SPEED")].AbsoluteIndex, sEtLinkSpeed);
                                treeList.Nodes[i].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "DUPLEX")].AbsoluteIndex, sEtLinkDuplex);
                                treeList.Nodes[i].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "NEGO_STATUS")].AbsoluteIndex, sEtLinkNegoStatus);
                                treeList.Nodes[i].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "HW_FAULT")].AbsoluteIndex, sEtLinkHdwFault);
                                #endregion
                            }

                            #endregion
                            break;

                        // DLR values fill up to three groups of rows from one reply. No loop and
                        // no MaxInst lookup are involved.
                        case 4:     //DLR
                            #region Get All Object Attribute

                            // A single read with 0 as its second argument. A null reply or null
                            // data shows a box and leaves the switch.
                            EncapsReply eipDLREncapsReply = iEIPCommLib.GetDLRParam(iSessionInfo, 0);
                            if (eipDLREncapsReply == null)
                            {
                                XtraMessageBox.Show("Bug GetIdentityObject EncapsReply = null");
                                break;
                            }

                            byte[] eipDLRRecData = eipDLREncapsReply.EncapsData;

                            if (eipDLRRecData == null)
                            {
                                XtraMessageBox.Show("Bug GetDLRParam EncapsData = null");
                                break;
                            }

                            // The DLR reply expects 0x81 instead of 0x8e at byte 22, with the same
                            // zero status at bytes 24 and 25. Its fields start at byte 26.
                            if (eipDLRRecData[22] != 0x81 || eipDLRRecData[23] != 0)
                            {
                                XtraMessageBox.Show("Bug GetDLRParam Service Error");
                                break;
                            }

                            if (eipDLRRecData[24] != 0 || eipDLRRecData[25] != 0)
                            {
                                XtraMessageBox.Show("Bug GetDLRParam Status Error");
                                break;
                            }

                            // Bytes 26, 27, 28 and 29 are single-byte values, each looked up
                            // through ReferToParaFile under its parameter name.
                            string sTopology = ReferToParaFile("Network Topology", eipDLRRecData[26].ToString());
                            string sNetStatus = ReferToParaFile("Network Status", eipDLRRecData[27].ToString());
                            string sSupervisorMode = ReferToParaFile("Supervisor Status", eipDLRRecData[28].ToString());

                            string sSupervisorModeEn = ReferToParaFile("Enable Supervisor Mode", eipDLRRecData[29].ToString());
                            // Byte 30 is shown as its plain number, without a lookup.
                            string sBeaconInervalEn = eipDLRRecData[30].ToString();
                            // Beacon interval and timeout are Int32 values at 31–34 and 35–38. The
                            // Int16 at 39–40 is the VLAN ID, and InstanceNum only holds it on the
                            // way to text.
                            string sBeaconInterval = BitConverter.ToInt32(eipDLRRecData, 31).ToString();
                            string sBeaconTimeout = BitConverter.ToInt32(eipDLRRecData, 35).ToString();
                            InstanceNum = BitConverter.ToInt16(eipDLRRecData, 39);
                            string sVlanID = InstanceNum.ToString();

                            // Byte 41 decides whether the active and precedence entries at 42–61
                            // are decoded. It is kept as a string, so the test below compares it
                            // with "0".
                            string sSuChanged = eipDLRRecData[41].ToString();
                            string sActiveSupIpAddr = "";
                            string sPrecSupIpAddr = "";
                            byte[] MacAddr = new byte[6];
                            // Each entry is a 4-byte address followed by a 6-byte MAC: 42–45 with
                            // 46–51, then 52–55 with 56–61.
                            if (sSuChanged != "0")
                            {
                                sActiveSupIpAddr = DataHandling.IpByteToStr(eipDLRRecData, 42);

                                // MacAddr is reused for every MAC. Each BlockCopy overwrites all
                                // six bytes, and the string is built before the next copy, so
                                // values never mix.
                                Buffer.BlockCopy(eipDLRRecData, 46, MacAddr, 0, 6);
                                // Each byte becomes two uppercase hex digits, joined by colons.
                                // Example: 00 1A 2B 3C 4D 5E gives "00:1A:2B:3C:4D:5E".
                                string strMacAddr = string.Join(":", Array.ConvertAll<byte, string>(MacAddr, b => b.ToString("X2")));

                                sPrecSupIpAddr = DataHandling.IpByteToStr(eipDLRRecData, 52);

                                Buffer.BlockCopy(eipDLRRecData, 56, MacAddr, 0, 6);
                                string strPrecMacAddr = string.Join(":", Array.ConvertAll<byte, string>(MacAddr, b => b.ToString("X2")));

                                // The cell text has two lines, the address on the first and the
                                // MAC on the second.
                                sActiveSupIpAddr = "IP: " + sActiveSupIpAddr + "\nMAC: " + strMacAddr;
                                sPrecSupIpAddr = "IP: " + sPrecSupIpAddr + "\nMAC: " + strPrecMacAddr;
                            }
                            else
                            {
                                // When byte 41 is 0, both entries and the supervisor status show
                                // "-", so the status looked up from byte 28 is discarded.
                                sActiveSupIpAddr = "-";
                                sPrecSupIpAddr = "-";
                                sSupervisorMode = "-";
                            }

                            // The ring supervisor entry is decoded in every case, from the address
                            // at 64–67 and the MAC at 68–73. Bytes 62 and 63 are not read.
                            string sRingSupIpAddr = DataHandling.IpByteToStr(eipDLRRecData, 64);
                            Buffer.BlockCopy(eipDLRRecData, 68, MacAddr, 0, 6);
                            string strSupMacAddr = string.Join(":", Array.ConvertAll<byte, string>(MacAddr, b => b.ToString("X2")));
                            string sSupervisor = "IP: " + sRingSupIpAddr + "\nMAC: " + strSupMacAddr;

                            // Byte 74 is shown as its plain number.
                            string sLastActive = eipDLRRecData[74].ToString();
                            #region Update Treelist
                            // Node 0's four rows are always written, whatever SupervisorCapable
                            // holds.
                            treeList.Nodes[0].Nodes[0].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sTopology);
                            treeList.Nodes[0].Nodes[1].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sNetStatus);
                            treeList.Nodes[0].Nodes[2].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sSupervisor);
                            treeList.Nodes[0].Nodes[3].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sLastActive);
                            // Nodes 1 and 2 are written only when SupervisorCapable is true.
                            // Otherwise those rows keep their values and no change handler runs.
                            // When it is true, the tree must hold at least three top nodes, with
                            // four and five child rows under nodes 1 and 2.
                            if (SupervisorCapable)
                            {
                                treeList.Nodes[1].Nodes[0].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sSuChanged);
                                treeList.Nodes[1].Nodes[1].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sSupervisorMode);
                                treeList.Nodes[1].Nodes[2].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sActiveSupIpAddr);
                                treeList.Nodes[1].Nodes[3].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sPrecSupIpAddr);

                                // Node 2 holds the five configuration values. These are the only
                                // DLR rows that also get a direct treeList_CellValueChanged call.
                                treeList.Nodes[2].Nodes[0].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sSupervisorModeEn);
                                treeList.Nodes[2].Nodes[1].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sBeaconInervalEn);
                                treeList.Nodes[2].Nodes[2].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sBeaconInterval);
                                treeList.Nodes[2].Nodes[3].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sBeaconTimeout);
                                treeList.Nodes[2].Nodes[4].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sVlanID);

                                // Trigger CellValueChaged event due to specific panel json changed
                                treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")],
                                                                                              treeList.Nodes[2].Nodes[0], sSupervisorModeEn));
                                treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")],
                                                                                              treeList.Nodes[2].Nodes[1], sBeaconInervalEn));
                                treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")],
                                                                                              treeList.Nodes[2].Nodes[2], sBeaconInterval));
                                treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")],
                                                                                              treeList.Nodes[2].Nodes[3], sBeaconTimeout));
                                treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")],
                                                                                             treeList.Nodes[2].Nodes[4], sVlanID));
                            }
                            #endregion
                            #endregion
                            // Leaving the DLR case still passes through the session close below.
                            break;
                    }
                    // ForwardClose and then UnregisterSession end the session in the reverse order
                    // of opening. Both are reached after any break in the switch.
                    iEIPCommLib.ForwardClose(ref iSessionInfo);
                    iEIPCommLib.UnregisterSession(ref iSessionInfo);
                }
                else
                {
                    // The non-Ethernet path runs only when ProjectInfo.IsOpenFromHw is true and
                    // the driver is COM_PORT or USB_PORT. In every other case no request is sent,
                    // and control goes on to close the wait form at the end.
                    if (ProjectInfo.IsOpenFromHw)
                    {
                        // Both port types share the same packet building, so the code below does
                        // not tell them apart.
                        if (driverType == CommSetInfo.DriverType.COM_PORT || driverType == CommSetInfo.DriverType.USB_PORT)
                        {
                            int portNumber;
                            try
                            {
                                // GetPortNumber with ModuleInfo and 0 gives the port used in every
                                // forwarded packet below.
                                portNumber = DataHandling.GetPortNumber(ModuleInfo, 0);
                            }
                            catch (Exception)
                            {
                                // If the port number cannot be found, the NOT_SUPPORT_USB_COMM box
                                // is shown, the wait form is closed here and the method returns
                                // without sending anything.
                                XtraMessageBox.Show(MultiLanguage.GetString("EdsParam", "NOT_SUPPORT_USB_COMM"),
                                                  MultiLanguage.GetString("Common", "ERROR"),
                                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                                splashScreenManager.CloseWaitForm();
                                return;
                            }

                            //Get Module Status
                            switch (Convert.ToInt16(paraTreeView.SelectedNode.Name))
                            {
                                case 0:     //Ethernet IP Module Information
                                    // Every serial read follows the same steps. An EipFowardCmd is
                                    // built and packed with no extra data, then wrapped in a
                                    // QIPPacketFactory packet aimed at the module, sent with
                                    // SendData and answered through ReceiveData. A new command and
                                    // packet object is made for each read.
                                    EipFowardCmd eipCmd = new EipFowardCmd();
                                    // Compared with the attribute reads below, this command passes
                                    // 4 and ends with 0, 0. The others pass 6 and end with 0x30
                                    // and a number.
                                    eipCmd.EipForwardCmd(0, 14, 4, 0x20, 0x01, 0x24, 0x01, 0, 0);

                                    //Unconnected Send Service Primitive Mapping
                                    Byte[] sendDataBaseOne = eipCmd.Pack(null, 0);
                                    // The target address comes from the first port's IP string.
                                    // IPAddress.Parse throws on a malformed string, which the
                                    // outer catch reports.
                                    byte[] dstModuleAddr = System.Net.IPAddress.Parse(ModuleInfo.PortList[0].GetIPAddrStr()).GetAddressBytes();
                                    QIPPacketFactory qipPacketOne = new QIPPacketFactory();
                                    // Rack and slot are packed into one number as Rack * 256 +
                                    // Slot. Example: rack 1, slot 3 gives 259.
                                    qipPacketOne.Set470107FuncParams(3000, ModuleInfo.Rack * 256 + ModuleInfo.Slot, portNumber, 6, dstModuleAddr);  //Module Service: 3000
                                    // The factory wraps the packed command bytes, and the result
                                    // replaces sendDataBaseOne as the bytes SendData sends.
                                    sendDataBaseOne = qipPacketOne.Pack(sendDataBaseOne, sendDataBaseOne.Length, true);

                                    byte[] recievceDataBaseOne = null;
                                    // SendData is given the whole wrapped packet and its length.
                                    // The reply is then fetched into recievceDataBaseOne.
                                    SendData(sendDataBaseOne, sendDataBaseOne.Length);
                                    // When ReceiveData returns false, one entry is collected with
                                    // the member ErrorMessage as its description, and break leaves
                                    // the switch without parsing anything.
                                    if (!ReceiveData(ref recievceDataBaseOne, true))
                                    {
                                        MessageWindow.ConnectionMessage eipConnMsg =
                                        new MessageWindow.ConnectionMessage
                                        {
                                            Description = ErrorMessage,
                                            Location = strLocation + MultiLanguage.GetString("EIPPara", "MODULE_STATUS"),
                                            Category = strCategory,
                                            Tag = "0"
                                        };
                                        MessageAll.Add(eipConnMsg);
                                        break;
                                    }

                                    // With the first 14 bytes dropped, ReadModuleStatus gets the
                                    // same layout as on the Ethernet path, where 22 bytes are
                                    // dropped.
                                    recievceDataBaseOne = recievceDataBaseOne.Skip(14).ToArray();
                                    // ReadModuleStatus receives the same location and category as
                                    // the other collected entries, so its failures are shown in
                                    // the same end-of-refresh box.
                                    ReadModuleStatus(recievceDataBaseOne, strLocation, strCategory, ref MessageAll);
                                    break;

                                case 1:     //Ethernet IP
                                    string strTemp;
                                    iParser.ReadString(EdsPath, "TCP/IP Interface Class", "MaxInst", "0", out strTemp);
                                    // int.Parse runs again at each loop test. MaxInst comes from
                                    // EdsPath here, while ProdName above comes from
                                    // ModuleInfo.DescFilePath.
                                    for (int i = 0; i < int.Parse(strTemp); i++)
                                    {
                                        string sIpConfigured = "";
                                        string sIpAddr = "";
                                        string sSubnetMask = "";
                                        string sGateWay = "";
                                        string sHostName = "";

                                        #region Get Ethernet IP Module Information IP Option
                                        eipCmd = new EipFowardCmd();
                                        // The three reads of instance i + 1 differ only in the
                                        // last argument: 3 for IP Configured, 5 for the interface
                                        // configuration and 6 for the host name.
                                        eipCmd.EipForwardCmd(0, 14, 6, 0x20, 0xF5, 0x24, (UInt16)(i + 1), 0x30, 3);   //IP Configured

                                        //Unconnected Send Service Primitive Mapping
                                        sendDataBaseOne = eipCmd.Pack(null, 0);
                                        dstModuleAddr = System.Net.IPAddress.Parse(ModuleInfo.PortList[0].GetIPAddrStr()).GetAddressBytes();
                                        qipPacketOne = new QIPPacketFactory();
                                        qipPacketOne.Set470107FuncParams(3000, ModuleInfo.Rack * 256 + ModuleInfo.Slot, portNumber, 6, dstModuleAddr);  //Module Service: 3000
                                        sendDataBaseOne = qipPacketOne.Pack(sendDataBaseOne, sendDataBaseOne.Length, true);

                                        recievceDataBaseOne = null;
                                        SendData(sendDataBaseOne, sendDataBaseOne.Length);
                                        // A failed receive collects an entry and moves on to the
                                        // next read, so that value stays empty and is still
                                        // written to the tree. A bad service or status byte
                                        // instead shows a box and breaks out of the for loop,
                                        // which skips the tree update for this instance and every
                                        // later one.
                                        if (!ReceiveData(ref recievceDataBaseOne, true))
                                        {
                                            MessageWindow.ConnectionMessage eipConnMsg =
                                            new MessageWindow.ConnectionMessage
                                            {
                                                Description = ErrorMessage,
                                                Location = strLocation + MultiLanguage.GetString("EIPPara", "IP_SETTING"),
                                                Category = strCategory,
                                                Tag = "0"
                                            };
                                            MessageAll.Add(eipConnMsg);
                                        }
                                        else
                                        {
                                            // Serial replies are checked 8 bytes lower than
                                            // Ethernet ones. Bytes 14 and 15 must be 0x8e and 0,
                                            // and bytes 16 and 17 must be 0. Payload fields start
                                            // at byte 20, six bytes after the service byte instead
                                            // of four.
                                            if (recievceDataBaseOne[14] != 0x8e || recievceDataBaseOne[15] != 0)
                                            {
                                                XtraMessageBox.Show("Bug GetIPStatus Service Error");
                                                break;
                                            }

                                            if (recievceDataBaseOne[16] != 0 || recievceDataBaseOne[17] != 0)
                                            {
                                                XtraMessageBox.Show("Bug GetIPStatus Status Error");
                                                break;
                                            }

                                            string strCheckName = "IP Configured";
                                            // Example: an Int16 value of 1 at bytes 20–21 passes
                                            // "1" to ReferToParaFile.
                                            int InstanceNum = BitConverter.ToInt16(recievceDataBaseOne, 20);
                                            sIpConfigured = ReferToParaFile(strCheckName, InstanceNum.ToString());
                                        }


                                        eipCmd = new EipFowardCmd();
                                        // The second read differs from the first only in its final
                                        // argument, 5.
                                        eipCmd.EipForwardCmd(0, 14, 6, 0x20, 0xF5, 0x24, (UInt16)(i + 1), 0x30, 5);   //Interface Config

                                        //Unconnected Send Service Primitive Mapping
                                        sendDataBaseOne = eipCmd.Pack(null, 0);
                                        dstModuleAddr = System.Net.IPAddress.Parse(ModuleInfo.PortList[0].GetIPAddrStr()).GetAddressBytes();
                                        qipPacketOne = new QIPPacketFactory();
                                        qipPacketOne.Set470107FuncParams(3000, ModuleInfo.Rack * 256 + ModuleInfo.Slot, portNumber, 6, dstModuleAddr);  //Module Service: 3000
                                        sendDataBaseOne = qipPacketOne.Pack(sendDataBaseOne, sendDataBaseOne.Length, true);

                                        recievceDataBaseOne = null;
                                        SendData(sendDataBaseOne, sendDataBaseOne.Length);
                                        if (!ReceiveData(ref recievceDataBaseOne, true))
                                        {
                                            MessageWindow.ConnectionMessage eipConnMsg =
                                            new MessageWindow.ConnectionMessage
                                            {
                                                Description = ErrorMessage,
                                                Location = strLocation + MultiLanguage.GetString("EIPPara", "IP_SETTING"),
                                                Category = strCategory,
                                                Tag = "0"
                                            };
                                            MessageAll.Add(eipConnMsg);
                                        }
                                        else
                                        {
                                            // Same check as the first read. A mismatch here leaves
                                            // the loop before the host-name read is sent.
                                            if (recievceDataBaseOne[14] != 0x8e || recievceDataBaseOne[15] != 0)
                                            {
                                                XtraMessageBox.Show("Bug GetInterfaceConfig Service Error");
                                                break;
                                            }

                                            if (recievceDataBaseOne[16] != 0 || recievceDataBaseOne[17] != 0)
                                            {
                                                XtraMessageBox.Show("Bug GetInterfaceConfig Status Error");
                                                break;
                                            }

                                            //Carecful for byte array's order
                                            sIpAddr = DataHandling.IpByteToStr(recievceDataBaseOne, 14 + 6);
                                            // The address is at 20–23, the mask at 24–27 and the
                                            // gateway at 28–31.
                                            sSubnetMask = DataHandling.IpByteToStr(recievceDataBaseOne, 18 + 6);
                                            sGateWay = DataHandling.IpByteToStr(recievceDataBaseOne, 22 + 6);
                                        }


                                        eipCmd = new EipFowardCmd();
                                        // The host-name read uses 6 as its last argument.
                                        eipCmd.EipForwardCmd(0, 14, 6, 0x20, 0xF5, 0x24, (UInt16)(i + 1), 0x30, 6);

                                        //Unconnected Send Service Primitive Mapping
                                        sendDataBaseOne = eipCmd.Pack(null, 0);
                                        dstModuleAddr = System.Net.IPAddress.Parse(ModuleInfo.PortList[0].GetIPAddrStr()).GetAddressBytes();
                                        qipPacketOne = new QIPPacketFactory();
                                        qipPacketOne.Set470107FuncParams(3000, ModuleInfo.Rack * 256 + ModuleInfo.Slot, portNumber, 6, dstModuleAddr);  //Module Service: 3000
                                        sendDataBaseOne = qipPacketOne.Pack(sendDataBaseOne, sendDataBaseOne.Length, true);

                                        recievceDataBaseOne = null;
                                        SendData(sendDataBaseOne, sendDataBaseOne.Length);
                                        if (!ReceiveData(ref recievceDataBaseOne, true))
                                        {
                                            MessageWindow.ConnectionMessage eipConnMsg =
                                            new MessageWindow.ConnectionMessage
                                            {
                                                Description = ErrorMessage,
                                                Location = strLocation + MultiLanguage.GetString("EIPPara", "IP_SETTING"),
                                                Category = strCategory,
                                                Tag = "0"
                                            };
                                            MessageAll.Add(eipConnMsg);
                                        }
                                        else
                                        {
                                            if (recievceDataBaseOne[14] != 0x8e || recievceDataBaseOne[15] != 0)
                                            {
                                                XtraMessageBox.Show("Bug GetHostName Service Error");
                                                break;
                                            }

                                            if (recievceDataBaseOne[16] != 0 || recievceDataBaseOne[17] != 0)
                                            {
                                                XtraMessageBox.Show("Bug GetHostName Status Error");
                                                break;
                                            }

                                            sHostName = "";
                                            // The host-name length is at 20–21 and the characters
                                            // start at 22. The 32 limit and the empty default
                                            // behave as on the Ethernet path.
                                            int nHostLen = BitConverter.ToInt16(recievceDataBaseOne, 20);  //Host Name Length
                                            if (nHostLen > 32)      //ODVA Spec.
                                            {
                                                XtraMessageBox.Show("Bug HostName Len greater than 32 char");
                                            }
                                            else
                                            {
                                                // Example: a length of 4 decodes bytes 22 through
                                                // 25.
                                                sHostName = UTF8Encoding.Default.GetString(recievceDataBaseOne, 22, nHostLen);
                                            }
                                        }

                                        #endregion

                                        #region Update Treelist
                                        // These writes and the handler calls run even when some
                                        // reads failed, so each failed value writes an empty
                                        // string over its cell.
                                        treeList.Nodes[i].Nodes[0].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sIpConfigured);
                                        treeList.Nodes[i].Nodes[1].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sIpAddr);
                                        treeList.Nodes[i].Nodes[2].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sSubnetMask);
                                        treeList.Nodes[i].Nodes[3].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sGateWay);
                                        treeList.Nodes[i].Nodes[4].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sHostName);

                                        // As on the Ethernet path, the handler is called directly
                                        // after the values are set, with the same arguments for
                                        // each of the five rows.
                                        treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")], treeList.Nodes[i].Nodes[0], sIpConfigured));
                                        treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")], treeList.Nodes[i].Nodes[1], sIpAddr));
                                        treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")], treeList.Nodes[i].Nodes[2], sSubnetMask));
                                        treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")], treeList.Nodes[i].Nodes[3], sGateWay));
                                        treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")], treeList.Nodes[i].Nodes[4], sHostName));
                                        #endregion
                                    }
                                    break;

                                case 3:     //Ethernet Link
                                    #region Get All Object Attribute
                                    iParser.ReadString(EdsPath, "Ethernet Link Class", "MaxInst", "0", out strTemp);

                                    // Each link instance has two reads, with last argument 1 for
                                    // speed and 2 for the interface flag.
                                    for (int i = 0; i < int.Parse(strTemp); i++)
                                    {
                                        string sEtLinkSpeed = "";
                                        string sEtLinkDuplex = "-";
                                        string sEtLinkNegoStatus = "-";
                                        string sEtLinkHdwFault = "-";

                                        eipCmd = new EipFowardCmd();
                                        // Speed read for instance i + 1, built with 0xF6 where the
                                        // IP reads pass 0xF5.
                                        eipCmd.EipForwardCmd(0, 14, 6, 0x20, 0xF6, 0x24, (UInt16)(i + 1), 0x30, 1);   //Speed

                                        //Unconnected Send Service Primitive Mapping
                                        sendDataBaseOne = eipCmd.Pack(null, 0);
                                        dstModuleAddr = System.Net.IPAddress.Parse(ModuleInfo.PortList[0].GetIPAddrStr()).GetAddressBytes();
                                        qipPacketOne = new QIPPacketFactory();
                                        qipPacketOne.Set470107FuncParams(3000, ModuleInfo.Rack * 256 + ModuleInfo.Slot, portNumber, 6, dstModuleAddr);  //Module Service: 3000
                                        sendDataBaseOne = qipPacketOne.Pack(sendDataBaseOne, sendDataBaseOne.Length, true);

                                        recievceDataBaseOne = null;
                                        SendData(sendDataBaseOne, sendDataBaseOne.Length);
                                        // A failed speed read leaves sEtLinkSpeed empty and goes
                                        // on to the flag read. The row is updated only when the
                                        // flag read succeeds, inside its else block.
                                        if (!ReceiveData(ref recievceDataBaseOne, true))
                                        {
                                            MessageWindow.ConnectionMessage eipConnMsg =
                                                new MessageWindow.ConnectionMessage
                                                {
                                                    Description = ErrorMessage,
                                                    Location = strLocation + MultiLanguage.GetString("EIPPara", "PORT_STATUS"),
                                                    Category = strCategory,
                                                    Tag = "0"
                                                };
                                            MessageAll.Add(eipConnMsg);
                                        }
                                        else
                                        {
                                            if (recievceDataBaseOne[14] != 0x8e || recievceDataBaseOne[15] != 0)
                                            {
                                                XtraMessageBox.Show("Bug GetInterfaceSpeed Service Error");
                                                break;
                                            }

                                            if (recievceDataBaseOne[16] != 0 || recievceDataBaseOne[17] != 0)
                                            {
                                                XtraMessageBox.Show("Bug GetInterfaceSpeed Status Error");
                                                break;
                                            }

                                            // Speed is an Int32 at bytes 20–23.
                                            int Speed = BitConverter.ToInt32(recievceDataBaseOne, 14 + 6);
                                            sEtLinkSpeed = Speed.ToString() + " Mbps";
                                        }


                                        eipCmd = new EipFowardCmd();
                                        // The flag read decides whether the speed read above is
                                        // shown at all.
                                        eipCmd.EipForwardCmd(0, 14, 6, 0x20, 0xF6, 0x24, (UInt16)(i + 1), 0x30, 2);  //Interface Flag

                                        //Unconnected Send Service Primitive Mapping
                                        sendDataBaseOne = eipCmd.Pack(null, 0);
                                        dstModuleAddr = System.Net.IPAddress.Parse(ModuleInfo.PortList[0].GetIPAddrStr()).GetAddressBytes();
                                        qipPacketOne = new QIPPacketFactory();
                                        qipPacketOne.Set470107FuncParams(3000, ModuleInfo.Rack * 256 + ModuleInfo.Slot, portNumber, 6, dstModuleAddr);  //Module Service: 3000
                                        sendDataBaseOne = qipPacketOne.Pack(sendDataBaseOne, sendDataBaseOne.Length, true);

                                        recievceDataBaseOne = null;
                                        SendData(sendDataBaseOne, sendDataBaseOne.Length);
                                        if (!ReceiveData(ref recievceDataBaseOne, true))
                                        {
                                            MessageWindow.ConnectionMessage eipConnMsg =
                                                new MessageWindow.ConnectionMessage
                                                {
                                                    Description = ErrorMessage,
                                                    Location = strLocation + MultiLanguage.GetString("EIPPara", "PORT_STATUS"),
                                                    Category = strCategory,
                                                    Tag = "0"
                                                };
                                            MessageAll.Add(eipConnMsg);
                                        }
                                        else
                                        {
                                            if (recievceDataBaseOne[14] != 0x8e || recievceDataBaseOne[15] != 0)
                                            {
                                                XtraMessageBox.Show("Bug GetInterfaceFlag Service Error");
                                                break;
                                            }

                                            if (recievceDataBaseOne[16] != 0 || recievceDataBaseOne[17] != 0)
                                            {
                                                XtraMessageBox.Show("Bug GetInterfaceFlag Status Error");
                                                break;
                                            }

                                            // The flag byte is at index 20. The same positions as
                                            // on Ethernet pick the column values, and a zero link
                                            // value replaces even a good speed with "-".
                                            int complex = DataHandling.GetBitFromByte(recievceDataBaseOne[14 + 6], 0);

                                            string strLinkStatus = ReferToParaFile("Link Status", DataHandling.GetBitFromByte(recievceDataBaseOne[14 + 6], 0).ToString());

                                            // Example: a flag byte whose position 0 reads 0 gives
                                            // four dashes and only the looked-up link status.
                                            if (complex == 0x00)
                                            {
                                                sEtLinkDuplex = "-";
                                                sEtLinkNegoStatus = "-";
                                                sEtLinkHdwFault = "-";
                                                sEtLinkSpeed = "-";
                                            }
                                            else
                                            {
                                                sEtLinkDuplex = ReferToParaFile("Half/Full Duplex", DataHandling.GetBitFromByte(recievceDataBaseOne[14 + 6], 1).ToString());
                                                sEtLinkNegoStatus = ReferToParaFile("Negotiation Status", DataHandling.GetBitFromByte(recievceDataBaseOne[14 + 6], 2, 3).ToString());

                                                sEtLinkHdwFault = ReferToParaFile("Hardware Fault", DataHandling.GetBitFromByte(recievceDataBaseOne[14 + 6], 6).ToString());
                                            }

                                            #region Update Treelist
                                            // The row update sits inside the flag read's success
                                            // branch. A failed flag read leaves row i unchanged,
                                            // and a bad service or status byte ends the loop.
                                            treeList.Nodes[i].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "LINK_STATUS")].AbsoluteIndex, strLinkStatus);
                                            treeList.Nodes[i].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "SPEED")].AbsoluteIndex, sEtLinkSpeed);
                                            treeList.Nodes[i].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "DUPLEX")].AbsoluteIndex, sEtLinkDuplex);
                                            treeList.Nodes[i].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "NEGO_STATUS")].AbsoluteIndex, sEtLinkNegoStatus);
                                            treeList.Nodes[i].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "HW_FAULT")].AbsoluteIndex, sEtLinkHdwFault);
                                            #endregion
                                        }
                                    }
                                    #endregion
                                    break;

                                case 4:     //DLR
                                    #region Get All Object Attribute

                                    //Get Network Topology & Network Status & Supervisor Status 
                                    eipCmd = new EipFowardCmd();
                                    // One DLR read with 4 and trailing 0, 0, like the module
                                    // status read, but with 0x47 in place of 0x01 and instance 1.
                                    eipCmd.EipForwardCmd(0, 14, 4, 0x20, 0x47, 0x24, 1, 0, 0);

                                    //Unconnected Send Service Primitive Mapping
                                    sendDataBaseOne = eipCmd.Pack(null, 0);
                                    dstModuleAddr = System.Net.IPAddress.Parse(ModuleInfo.PortList[0].GetIPAddrStr()).GetAddressBytes();
                                    qipPacketOne = new QIPPacketFactory();
                                    qipPacketOne.Set470107FuncParams(3000, ModuleInfo.Rack * 256 + ModuleInfo.Slot, portNumber, 6, dstModuleAddr);  //Module Service: 3000
                                    sendDataBaseOne = qipPacketOne.Pack(sendDataBaseOne, sendDataBaseOne.Length, true);

                                    recievceDataBaseOne = null;
                                    SendData(sendDataBaseOne, sendDataBaseOne.Length);
                                    if (!ReceiveData(ref recievceDataBaseOne, true))
                                    {
                                        MessageWindow.ConnectionMessage eipConnMsg =
                                            new MessageWindow.ConnectionMessage
                                            {
                                                Description = ErrorMessage,
                                                Location = strLocation + MultiLanguage.GetString("EIPPara", "DLR_INFO"),
                                                Category = strCategory,
                                                Tag = "0"
                                            };
                                        MessageAll.Add(eipConnMsg);
                                    }
                                    else
                                    {
                                        // Expects 0x81 at byte 14. A failed receive collects one
                                        // entry and leaves the tree untouched.
                                        if (recievceDataBaseOne[14] != 0x81 || recievceDataBaseOne[15] != 0)
                                        {
                                            XtraMessageBox.Show("Bug GetDLRParam Service Error");
                                            break;
                                        }

                                        if (recievceDataBaseOne[16] != 0 || recievceDataBaseOne[17] != 0)
                                        {
                                            XtraMessageBox.Show("Bug GetDLRParam Status Error");
                                            break;
                                        }

                                        // Serial DLR fields sit 6 bytes earlier than on Ethernet:
                                        // topology at 20 instead of 26, and the ring supervisor
                                        // address at 58 instead of 64. The same lookups, dashes
                                        // and formatting apply.
                                        string sTopology = ReferToParaFile("Network Topology", recievceDataBaseOne[14 + 6].ToString());
                                        string sNetStatus = ReferToParaFile("Network Status", recievceDataBaseOne[15 + 6].ToString());
                                        string sSupervisorMode = ReferToParaFile("Supervisor Status", recievceDataBaseOne[16 + 6].ToString());

                                        string sSupervisorModeEn = ReferToParaFile("Enable Supervisor Mode", recievceDataBaseOne[17 + 6].ToString());
                                        string sBeaconInervalEn = recievceDataBaseOne[18 + 6].ToString();
                                        // The interval is at 25–28, the timeout at 29–32 and the
                                        // VLAN ID, an Int16, at 33–34.
                                        string sBeaconInterval = BitConverter.ToInt32(recievceDataBaseOne, 19 + 6).ToString();
                                        string sBeaconTimeout = BitConverter.ToInt32(recievceDataBaseOne, 23 + 6).ToString();
                                        short InstanceNum = BitConverter.ToInt16(recievceDataBaseOne, 27 + 6);
                                        string sVlanID = InstanceNum.ToString();

                                        // Byte 35 gates the active entry (36–39, MAC 40–45) and
                                        // the precedence entry (46–49, MAC 50–55).
                                        string sSuChanged = recievceDataBaseOne[29 + 6].ToString();
                                        string sActiveSupIpAddr = "";
                                        string sPrecSupIpAddr = "";
                                        Byte[] MacAddr = new Byte[6];
                                        // The string test against "0" works the same way as on the
                                        // Ethernet path.
                                        if (sSuChanged != "0")
                                        {
                                            sActiveSupIpAddr = DataHandling.IpByteToStr(recievceDataBaseOne, 30 + 6);

                                            Buffer.BlockCopy(recievceDataBaseOne, 34 + 6, MacAddr, 0, 6);
                                            string strMacAddr = string.Join(":", Array.ConvertAll<byte, string>(MacAddr, b => b.ToString("X2")));

                                            sPrecSupIpAddr = DataHandling.IpByteToStr(recievceDataBaseOne, 40 + 6);

                                            Buffer.BlockCopy(recievceDataBaseOne, 44 + 6, MacAddr, 0, 6);
                                            string strPrecMacAddr = string.Join(":", Array.ConvertAll<byte, string>(MacAddr, b => b.ToString("X2")));

                                            sActiveSupIpAddr = "IP: " + sActiveSupIpAddr + "\nMAC: " + strMacAddr;
                                            sPrecSupIpAddr = "IP: " + sPrecSupIpAddr + "\nMAC: " + strPrecMacAddr;
                                        }
                                        else
                                        {
                                            sActiveSupIpAddr = "-";
                                            sPrecSupIpAddr = "-";
                                            sSupervisorMode = "-";
                                        }

                                        // The ring supervisor address is at 58–61 and its MAC at
                                        // 62–67. Bytes 56–57 are not read.
                                        string sRingSupIpAddr = DataHandling.IpByteToStr(recievceDataBaseOne, 52 + 6);
                                        Buffer.BlockCopy(recievceDataBaseOne, 56 + 6, MacAddr, 0, 6);
                                        string strSupMacAddr = string.Join(":", Array.ConvertAll<byte, string>(MacAddr, b => b.ToString("X2")));
                                        string sSupervisor = "IP: " + sRingSupIpAddr + "\nMAC: " + strSupMacAddr;

                                        // Byte 68 is shown as its plain number.
                                        string sLastActive = recievceDataBaseOne[62 + 6].ToString();
                                        #region Update Treelist
                                        treeList.Nodes[0].Nodes[0].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sTopology);
                                        treeList.Nodes[0].Nodes[1].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sNetStatus);
                                        treeList.Nodes[0].Nodes[2].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sSupervisor);
                                        treeList.Nodes[0].Nodes[3].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sLastActive);
                                        // The same SupervisorCapable rule as on Ethernet decides
                                        // whether nodes 1 and 2 are written and their handlers
                                        // called.
                                        if (SupervisorCapable)
                                        {
                                            treeList.Nodes[1].Nodes[0].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sSuChanged);
                                            treeList.Nodes[1].Nodes[1].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sSupervisorMode);
                                            treeList.Nodes[1].Nodes[2].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sActiveSupIpAddr);
                                            treeList.Nodes[1].Nodes[3].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sPrecSupIpAddr);

                                            treeList.Nodes[2].Nodes[0].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sSupervisorModeEn);
                                            treeList.Nodes[2].Nodes[1].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sBeaconInervalEn);
                                            treeList.Nodes[2].Nodes[2].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sBeaconInterval);
                                            treeList.Nodes[2].Nodes[3].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sBeaconTimeout);
                                            treeList.Nodes[2].Nodes[4].SetValue(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")].AbsoluteIndex, sVlanID);

                                            // Trigger CellValueChaged event due to specific panel json changed
                                            treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")],
                                                                                                          treeList.Nodes[2].Nodes[0], sSupervisorModeEn));
                                            treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")],
                                                                                                          treeList.Nodes[2].Nodes[1], sBeaconInervalEn));
                                            treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")],
                                                                                                          treeList.Nodes[2].Nodes[2], sBeaconInterval));
                                            treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")],
                                                                                                          treeList.Nodes[2].Nodes[3], sBeaconTimeout));
                                            treeList_CellValueChanged(this, new CellValueChangedEventArgs(treeList.Columns[MultiLanguage.GetString("EIPPara", "PARAM_VALUE")],
                                                                                                         treeList.Nodes[2].Nodes[4], sVlanID));
                                        }
                                        #endregion
                                    }
                                    #endregion
                                    break;

                            }
                        }
                    }
                }

                // Entries are joined one per line as "Location: Description". Example: Location
                // "L" and Description "D" give "L: D". The box is shown while the wait form is
                // still up, and the wait form is closed next.
                if (MessageAll.Count > 0)
                {
                    XtraMessageBox.Show(string.Join(Environment.NewLine, MessageAll.Select(cm => cm.Location + ": " + cm.Description).ToArray()),
                        MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Normal end for both transports, and the close for every path that did not
                // already return.
                splashScreenManager.CloseWaitForm();
            }
            catch (Exception ex)
            {
                // Shows the full exception text (type, message and stack trace) in a plain box.
                XtraMessageBox.Show(ex.ToString());
            }
        }
    }
}
