/*
 * Transfers the basic Ethernet settings of an RTU's CPU, following the same sequence as the
 * advanced settings transfer but with the basic read, write and save calls. Download checks the
 * system data id, takes an access code, writes the settings, then sends the finish request with
 * the same code. Upload checks the id, reads the settings and hands the reply to
 * Save4221_EthernetBasic. A failed step copies ErrorMessage into message and returns false without
 * reaching CloseConnection, while success closes the connection and returns true.
 */
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using System.Windows.Forms;

namespace EIPBuilder.UpDown.Communication
{
    internal class CommRtuEthBasic : RtuCommManger
    {
        public CommRtuEthBasic(NodeInfo nodeInfo, int indexTable) : base(nodeInfo, indexTable) { }

        public override bool Download(bool showWarningWindows, out ReturnMessage message)
        {
            CommRtuApi comm = new CommRtuApi(this);
            BaseOperator opForMaster = ProjectInfo.GetOperator();

            message = new ReturnMessage();
            byte[] buffer = null;

            CommSetInfo.DriverType eDriverType;
            CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out eDriverType);

            // The target address is the first port of the node's CPU module; an empty PortList
            // throws before anything is sent.
            Ip = this.NodeInfo.CpuModule.PortList[0].GetIPAddrStr();

            // 4229：讀取系統資料
            if (!comm.Send4229_ReadSystemData(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
            if (!comm.Check4229_Id(ref buffer, 0x000068C1)) { message.ErrorMessage = ErrorMessage; return false; }

            // 4228：取得編輯權
            if (!comm.Send4228_GetAccessCode(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
            int iAccessCode;
            // The code parsed here is passed unchanged to both 4222 requests below.
            if (!comm.Get4228_AccessCode(ref buffer, out iAccessCode)) { message.ErrorMessage = ErrorMessage; return false; }

            // 4222：下載設定
            if (!comm.Send4222_WriteEthernetBasic(iAccessCode)) { message.ErrorMessage = ErrorMessage; return false; }

            // 4222：PLC 設定離線/上線切換
            if (!comm.Send4222_WriteFinish(iAccessCode)) { message.ErrorMessage = ErrorMessage; return false; }

            // *中斷與PLC連線
            CloseConnection();

            return true;
        }

        public override bool Upload(bool showWarningWindows, out ReturnMessage message)
        {
            CommRtuApi comm = new CommRtuApi(this);
            BaseOperator opForMaster = ProjectInfo.GetOperator();

            message = new ReturnMessage();
            byte[] buffer = null;

            CommSetInfo.DriverType eDriverType;
            CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out eDriverType);

            Ip = this.NodeInfo.CpuModule.PortList[0].GetIPAddrStr();

            // 4229：讀取系統資料
            if (!comm.Send4229_ReadSystemData(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
            if (!comm.Check4229_Id(ref buffer, 0x000068C1)) { message.ErrorMessage = ErrorMessage; return false; }

            // 4221：讀取網路參數(基本)
            if (!comm.Send4221_ReadEthernetBasic(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
            // Save4221_EthernetBasic works on the reply buffer filled by the preceding read.
            if (!comm.Save4221_EthernetBasic(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }

            // *中斷與PLC連線
            CloseConnection();

            return true;
        }
    }
}
