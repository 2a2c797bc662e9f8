/*
 * Transfers the advanced Ethernet settings of an RTU's CPU. Download checks the device's system
 * data against a fixed id, obtains an access code, writes the settings and sends the finish
 * request with that code. Upload checks the same id, reads the settings and passes the reply to
 * Save4221_EthernetAdv. Any failing step copies ErrorMessage into message and returns false before
 * CloseConnection, while success closes the connection and returns true. Neither method checks how
 * the project was opened, so every call goes to the PLC.
 */
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using System.Windows.Forms;

namespace EIPBuilder.UpDown.Communication
{
    internal class CommRtuEthAdv : RtuCommManger
    {
        public CommRtuEthAdv(NodeInfo nodeInfo, int indexTable) : base(nodeInfo, indexTable) { }

        public override bool Download(bool showWarningWindows, out ReturnMessage message)
        {
            CommRtuApi comm = new CommRtuApi(this);
            ProjectInfo.GetOperator();

            message = new ReturnMessage();
            byte[] buffer = null;

            CommSetInfo.DriverType eDriverType;
            CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out eDriverType);

            // The address is port 0 of the node's CPU module and is read before the first request;
            // an empty PortList throws.
            Ip = this.NodeInfo.CpuModule.PortList[0].GetIPAddrStr();

            // 4229：讀取系統資料
            if (!comm.Send4229_ReadSystemData(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
            // A mismatched id ends the transfer before the access code is requested, so nothing is
            // written to the wrong device.
            if (!comm.Check4229_Id(ref buffer, 0x000068C1)) { message.ErrorMessage = ErrorMessage; return false; }

            // 4228：取得編輯權
            if (!comm.Send4228_GetAccessCode(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
            int iAccessCode;
            // One access code authorizes both the settings write and the finish request that
            // follows it.
            if (!comm.Get4228_AccessCode(ref buffer, out iAccessCode)) { message.ErrorMessage = ErrorMessage; return false; }

            // 4222：下載設定
            if (!comm.Send4222_WriteEthernetAdv(iAccessCode)) { message.ErrorMessage = ErrorMessage; return false; }

            // 4222：PLC 設定離線/上線切換
            if (!comm.Send4222_WriteFinish(iAccessCode)) { message.ErrorMessage = ErrorMessage; return false; }

            // *中斷與PLC連線
            CloseConnection();

            return true;
        }

        public override bool Upload(bool showWarningWindows, out ReturnMessage message)
        {
            CommRtuApi comm = new CommRtuApi(this);
            ProjectInfo.GetOperator();

            message = new ReturnMessage();
            byte[] buffer = null;

            CommSetInfo.DriverType eDriverType;
            CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out eDriverType);

            Ip = this.NodeInfo.CpuModule.PortList[0].GetIPAddrStr();

            // 4229：讀取系統資料
            if (!comm.Send4229_ReadSystemData(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
            if (!comm.Check4229_Id(ref buffer, 0x000068C1)) { message.ErrorMessage = ErrorMessage; return false; }

            // 4221：讀取網路參數(進階)
            if (!comm.Send4221_ReadEthernetAdv(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
            // Parses the buffer just returned by Send4221_ReadEthernetAdv.
            if (!comm.Save4221_EthernetAdv(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }

            // *中斷與PLC連線
            CloseConnection();

            return true;
        }
    }
}
