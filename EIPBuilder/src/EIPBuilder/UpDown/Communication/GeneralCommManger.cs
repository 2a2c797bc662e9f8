/*
 * Base class for communication managers that send requests through a connector process on the
 * local machine and read its replies. SendData wraps a request for the current driver, opening the
 * shared socket on first use. When the project was opened from hardware over a COM or USB driver
 * and the subclass asked for it, the request is first placed inside a QIP packet. ReceiveData must
 * follow on the same instance; it unwraps the reply the same way and checks its exception flag.
 * Subclasses implement Download and Upload on top of these and call CloseConnection when done.
 * GetRtuQipHeader separately builds a QIP header as a hex string for an RTU node.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Resource.Resx;
using Delta.Communication.Protocol;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using Delta.IO;
using System.Windows.Forms;
using EIPBuilder.Rtu;
using DevExpress.XtraEditors;

namespace EIPBuilder.UpDown.Communication
{
    abstract class GeneralCommManger
    {
        private TcpClientConnctor TcpConnctor;
        public Nullable<int> NodeId;
        /// <summary>
        /// Set once by the subclass constructor. Together with the project and driver type, it
        /// decides whether SendData and ReceiveData wrap and unwrap QIP packets.
        /// </summary>
        private readonly bool NeedQip;
		public abstract bool Download(bool showWarningWindows,out UpDown.ReturnMessage message);
		public abstract bool Upload(bool showWarningWindows, out UpDown.ReturnMessage message);
		public COMMGRLib CommgrConnector = new COMMGRLib();
		public string ErrorMessage = "";
        public string Ip = "";

        protected GeneralCommManger(Nullable<int> nodeId, bool needQip = false)
        {
            NodeId = nodeId;
            NeedQip = needQip;
        }

        public void SendData(byte[] data, Nullable<int> nodeId = 0)
        {
            CommSetInfo.DriverType driverType;
            Boolean result = CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out driverType);
            if (NeedQip && ProjectInfo.IsOpenFromHw)
            {
                if (driverType == CommSetInfo.DriverType.COM_PORT || driverType == CommSetInfo.DriverType.USB_PORT)
                {
                    // The node's CPU module first port supplies the destination IP, and the master
                    // node's port 0 supplies the destination port. nodeId must have a value on
                    // this path.
                    ModuleInfo masterModule = ProjectInfo.GetOperator().GetNode(nodeId.Value).CpuModule;
                    byte[] desIp = System.Net.IPAddress.Parse(masterModule.PortList[0].GetIPAddrStr()).GetAddressBytes();
                    BaseOperator Operator = ProjectInfo.GetOperator();
                    int destPort = DataHandling.GetPortNumber(Operator.GetMasterNode().CpuModule, 0);
                    QIPPacketFactory factory = new QIPPacketFactory();
                    factory.Set470107FuncParams(3000, 0, destPort, 1, desIp);
                    data = factory.Pack(data, data.Length,true);
                }
            }
            // The connector gets the driver ID, Ip converted to an unsigned integer, and port 502
            // for this request.
            CommgrConnector.SetCOMMGRParams(CommSetInfo.GetDriverId(),DataHandling.IpStrToUint(Ip),502);
            byte[] sendByteAry = CommgrConnector.Pack(data, data.Length);
            if (TcpConnctor == null)
                TcpConnctor = new TcpClientConnctor();
            if (!TcpConnctor.IsConnected())
            {
                // The socket opens only when needed, on the configured connector port, and stays
                // open across calls until CloseConnection.
                TcpConnctor.Open("127.0.0.1", CommSetInfo.GetCommgrPort());
            }
            TcpConnctor.Send(sendByteAry, sendByteAry.Length);
        }
        /// <summary>
        /// 接收資料並檢查異常
        /// </summary>
        /// <param name="recvBuf">接收回來的資料</param>
        public bool ReceiveData(ref byte[] recvBuf)
        {
            try
            {               
                // Uses the socket opened by SendData. Without one, the null reference is caught
                // below and shown in a message box.
                byte[] recvFromCommgr = TcpConnctor.Recv();
                
                    bool unpackResul = CommgrConnector.Unpack(recvFromCommgr);
                    
                    if (unpackResul == true)
                    {
						// A successful unpack that carries no data is treated as a timeout.
						if (CommgrConnector.Data == null)
						{
							ErrorMessage = MultiLanguage.GetString("Main", "TIMEOUT");
							return false;
						}
                        recvBuf = new byte[CommgrConnector.Data.Length];
                        CommgrConnector.Data.CopyTo(recvBuf, 0);
                    }
                    else
                    {
                        // The connector's last error becomes the message, or the timeout text when
                        // that error is empty and there is no data.
                        ErrorMessage = CommgrConnector.GetLastError();
                        if (ErrorMessage == "" && CommgrConnector.Data == null)
                        {
                            ErrorMessage = MultiLanguage.GetString("Main", "TIMEOUT");
                            return false;
                        }
                        return false;
                    }

                CommSetInfo.DriverType driverType;
                Boolean result = CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out driverType);
                if (NeedQip && ProjectInfo.IsOpenFromHw)
                {
                    if (driverType == CommSetInfo.DriverType.COM_PORT || driverType == CommSetInfo.DriverType.USB_PORT)
                    {
                        QIPPacketFactory replyPacket = new QIPPacketFactory();
                        if (!replyPacket.Unpack(recvBuf,true))
                        {
                            ErrorMessage = replyPacket.GetLastError();
                            return false;
                        }
                        // The QIP payload is copied from index 1, so its first byte is the
                        // recvBuf[1] checked below, while index 0 stays zero.
                        recvBuf = new byte[replyPacket.ResponseBlock.Data.Length + 1];
                        replyPacket.ResponseBlock.Data.CopyTo(recvBuf, 1);
                    }
                }
                if ((recvBuf[1] & 0x80) == 0x80) //異常
                {
                    // The code text has no 0x prefix, so bytes 80 02 give "Error code : 8002".
                    string errorCode = recvBuf[3].ToString("X2") + recvBuf[4].ToString("X2");
                    ErrorMessage = "Error code : " + errorCode;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions are shown in a message box and return false, leaving ErrorMessage
                // unchanged.
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 關閉連線
        /// </summary>
        protected void CloseConnection()
        {
            // Expects the client created by SendData. Any exception from Close, including when no
            // client exists, is shown and the reference is kept.
            try
            {
                TcpConnctor.Close();
                TcpConnctor = null;
            }
            catch (Exception ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.ToString());
            }
        }

        ///<summary>
        /// 取得RTU透過AH的Qip封包Header
        ///</summary>
        public static string GetRtuQipHeader(int nodeId)
        {
            // Returns an empty string if the node has no CPU port connected to it or there is no
            // master node. It also returns empty when the port lookup throws, which is shown as an
            // unsupported USB connection.
            String connectCpuIpAddr;
            int connectCpuPort;
            Boolean connected = RtuCommon.GetCpuPortConnToRtu(nodeId, out connectCpuIpAddr, out connectCpuPort);
            if (connected == false)
            {
                return "";
            }

            BaseOperator Operator = ProjectInfo.GetOperator();
            NodeInfo mainStation = Operator.GetMasterNode();
            if (mainStation == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("mainStation isn't exist");
                return "";
            }

            string tcpPortHex;
            // X2 sets a minimum of two hex digits, so a larger port prints in full; for example,
            // 502 gives 1F6.
            try { tcpPortHex = DataHandling.GetPortNumber(mainStation.CpuModule, connectCpuPort).ToString("X2"); }
            catch (Exception) 
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(MultiLanguage.GetString("EdsParam", "NOT_SUPPORT_USB_COMM"));
                return "";
            }
            string destHex;
            byte[] desIp = System.Net.IPAddress.Parse(Operator.GetNode(nodeId).CpuModule.PortList[0].GetIPAddrStr()).GetAddressBytes();
            // Each address byte becomes two hex digits without separators, so bytes 10, 1, 2, 3
            // give 0A010203.
            destHex = BitConverter.ToString(desIp).Replace("-", string.Empty);

            // The station number also prints as at least two hex digits, and the fields are joined
            // with no separators in this order.
            string strQipHeader = CommSetInfo.GetStationNo().ToString("X2")
                + "470107000003E80000"
                + tcpPortHex
                + "01"
                + destHex;
            return strQipHeader;    
        }
    }
}
