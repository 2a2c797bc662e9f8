/*
 * Moves the disconnection table between the project and an RTU's CPU using the request codes named
 * in the inline comments. Download checks the device's system data against a fixed id, obtains an
 * access code, writes the table, and then sends the finish request with that same code. Upload
 * checks the same id, reads the table and hands the reply to Save4221_Disconnect. Both methods
 * stop at the first failed step, copy ErrorMessage into message and return false, so only a fully
 * successful run reaches CloseConnection and returns true.
 */
using EIPBuilder.UpDown;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using System.Windows.Forms;
using System.Data.SQLite;

namespace EIPBuilder.UpDown.Communication
{
    internal class CommRtuDisconnect : RtuCommManger
    {
        public CommRtuDisconnect(NodeInfo nodeInfo, int indexTable) : base(nodeInfo, indexTable) { }

        public override bool Download(bool showWarningWindows, out ReturnMessage message)
        {
            CommRtuApi comm = new CommRtuApi(this);
            BaseOperator opForMaster = ProjectInfo.GetOperator();

            message = new ReturnMessage();
            byte[] buffer = null;

            CommSetInfo.DriverType eDriverType;
            CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out eDriverType);

            // When the project was opened from hardware and the driver is not the Ethernet port,
            // this guard returns false before any request, and message.ErrorMessage is left unset.
            if (ProjectInfo.IsOpenFromHw && eDriverType != CommSetInfo.DriverType.ETHERNET_PORT)
            {
                // 從HW開啟專案，如果驅動程式不是使用網路，才需要回填斷線表資料
                return this.NodeInfo.Owner.GetModule() == opForMaster.GetMasterNode().CpuModule ? false : false;
            }

            // The address comes from the first port of the node's CPU module, read before the
            // first request; an empty PortList throws here.
            Ip = this.NodeInfo.CpuModule.PortList[0].GetIPAddrStr();

            // 4229：讀取系統資料
            if (!comm.Send4229_ReadSystemData(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
            if (!comm.Check4229_Id(ref buffer, 0x000068C1)) { message.ErrorMessage = ErrorMessage; return false; }

            // 4228：取得編輯權
            if (!comm.Send4228_GetAccessCode(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
            int iAccessCode;
            // The access code parsed from the 4228 reply is passed to both 4222 writes below.
            if (!comm.Get4228_AccessCode(ref buffer, out iAccessCode)) { message.ErrorMessage = ErrorMessage; return false; }

            // 4222：下載設定
            if (!comm.Send4222_WriteDisconnection(iAccessCode)) { message.ErrorMessage = ErrorMessage; return false; }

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

            if (ProjectInfo.IsOpenFromHw && eDriverType != CommSetInfo.DriverType.ETHERNET_PORT)
            {
                // 從HW開啟專案，如果驅動程式不是使用網路，才需要回填斷線表資料
                return this.NodeInfo.Owner.GetModule() == opForMaster.GetMasterNode().CpuModule ? false : false;
            }

            Ip = this.NodeInfo.CpuModule.PortList[0].GetIPAddrStr();

            // 4229：讀取系統資料
            if (!comm.Send4229_ReadSystemData(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
            if (!comm.Check4229_Id(ref buffer, 0x000068C1)) { message.ErrorMessage = ErrorMessage; return false; }

            // 4221：讀取斷線表參數
            if (!comm.Send4221_ReadDisconnect(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
            // Save4221_Disconnect parses the buffer that Send4221_ReadDisconnect has just filled.
            if (!comm.Save4221_Disconnect(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }

            // *中斷與PLC連線
            CloseConnection();

            return true;
        }
    }
}
