using System;
using System.Collections.Generic;
using System.Text;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Delta.Communication.Protocol.EIPNET.EIP;
using EIPBuilder.MessageWindow;
using EIPBuilder.Utility;
using Resource.Resx;

namespace EIPBuilder.Parameter
{
    public partial class EipParam
    {
        /// <summary>
        /// Sends data to the local device through the communication manager (over the driver
        /// chosen in the communication settings).
        /// </summary>
        private void SendData(byte[] data, int dataLength)
        {
            try
            {
                CommgrConnector.SetCOMMGRParams(CommSetInfo.GetDriverId(), 0, 502);
                byte[] buf = CommgrConnector.Pack(data, dataLength);
                if (TcpConnctor == null)
                {
                    TcpConnctor = new TcpClientConnctor();
                }
                if (!TcpConnctor.IsConnected())
                {
                    TcpConnctor.Open("127.0.0.1", CommSetInfo.GetCommgrPort());
                }
                TcpConnctor.Send(buf, buf.Length);
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// The communication manager's answer to SendData; false with ErrorMessage set when it
        /// reports a failure or the device did not answer. A QIP answer keeps its frame.
        /// </summary>
        private bool ReceiveData(ref byte[] recvBuf, bool isQip)
        {
            try
            {
                byte[] buf = TcpConnctor.Recv();
                if (!CommgrConnector.Unpack(buf) || CommgrConnector.Data == null)
                {
                    ErrorMessage = CommgrConnector.GetLastError();
                    if (ErrorMessage == "")
                    {
                        ErrorMessage = MultiLanguage.GetString("Main", "TIMEOUT");
                    }
                    return false;
                }
                recvBuf = new byte[CommgrConnector.Data.Length];
                CommgrConnector.Data.CopyTo(recvBuf, 0);
                return true;
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Fills the identity page from a Get_Attributes_All reply of the Identity object, which
        /// starts at the reply service byte: vendor, device type, product code, revision, status,
        /// serial number and product name. A CIP error status is added to messages instead.
        /// </summary>
        private void ReadModuleStatus(byte[] reply, string location, string category, ref List<ConnectionMessage> messages)
        {
            if (reply == null || reply.Length < 4)
            {
                messages.Add(new ConnectionMessage { Description = MultiLanguage.GetString("Main", "TIMEOUT"), Location = location, Category = category });
                return;
            }
            EIPErrorInfo error = EIPCommLib.ReadStatus(reply[2]);
            if (error != null)
            {
                messages.Add(new ConnectionMessage { Description = error.Name + " | " + error.Description, Location = location, Category = category });
                return;
            }
            int p = 4 + reply[3] * 2;
            if (reply.Length < p + 15 || treeList.Nodes.Count < 2)
            {
                messages.Add(new ConnectionMessage { Description = "Not enough data", Location = location, Category = category });
                return;
            }
            ushort vendor = BitConverter.ToUInt16(reply, p);
            ushort deviceType = BitConverter.ToUInt16(reply, p + 2);
            ushort productCode = BitConverter.ToUInt16(reply, p + 4);
            byte major = reply[p + 6];
            byte minor = reply[p + 7];
            ushort status = BitConverter.ToUInt16(reply, p + 8);
            int nameLength = Math.Min(reply[p + 14], reply.Length - p - 15);
            string name = Encoding.ASCII.GetString(reply, p + 15, Math.Max(nameLength, 0));

            TreeListNodes identity = treeList.Nodes[0].Nodes;
            identity[0].SetValue(1, vendor.ToString());
            identity[1].SetValue(1, deviceType.ToString() + " (" + productCode.ToString() + ")");
            identity[2].SetValue(1, name);
            identity[3].SetValue(1, major.ToString() + "." + minor.ToString("D3"));

            // Status word: bit 0 owned, bit 2 configured, bits 4-7 extended device status, bits 8-9
            // minor faults, bits 10-11 major faults.
            TreeListNodes states = treeList.Nodes[1].Nodes;
            states[0].SetValue(1, ((status >> 10) & 0x3).ToString());
            states[1].SetValue(1, ((status >> 8) & 0x3).ToString());
            states[2].SetValue(1, (((status >> 8) & 0xF) != 0).ToString());
            states[3].SetValue(1, ((status & 0x4) != 0).ToString());
            states[4].SetValue(1, ((status & 0x1) != 0).ToString());
            states[5].SetValue(1, ((status >> 4) & 0xF).ToString());
        }

        /// <summary>
        /// An IP setting by BOOTP or DHCP leaves the address, mask and gateway to the server: their
        /// rows are locked while one of them is chosen.
        /// </summary>
        private void treeList_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Node == null || e.Node.ParentNode == null || e.Node.GetValue(0) == null || NodeCellEditBuffer.Count == 0)
            {
                return;
            }
            if (e.Node.GetValue(0).ToString() != NodeCellEditBuffer["IPCONFIG"])
            {
                return;
            }
            bool isStatic = e.Value == null || repositoryItemComboBox_IP.Items.Count == 0 || e.Value.ToString() == repositoryItemComboBox_IP.Items[0].ToString();
            foreach (TreeListNode node in e.Node.ParentNode.Nodes)
            {
                object label = node.GetValue(0);
                if (label != null && (label.ToString() == NodeCellEditBuffer["IPADDR"] || label.ToString() == NodeCellEditBuffer["SUBMASK"] || label.ToString() == NodeCellEditBuffer["GADDR"]))
                {
                    node.Tag = isStatic ? null : "ReadOnly";
                }
            }
        }
    }
}
