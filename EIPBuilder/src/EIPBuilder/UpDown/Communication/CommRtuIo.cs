/*
 * Transfers an RTU/IO table between the project and the device, choosing one of three request
 * sequences. If the project was opened from hardware and the node's owner module is the master's
 * CPU module, the table goes through 4221/4222 requests after a PLC id and label name check, using
 * an access code. If it was opened from hardware under another module, 4254/4253 requests are used
 * with the label check but without a system data check or an access code. Otherwise 4257
 * (download) or 4258 (upload) requests are used, paged by a count taken from a header. Each failed
 * step returns false with ErrorMessage copied into message.
 */
using Delta.Communication.Protocol;
using EIPBuilder.UpDown;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using System.Windows.Forms;
using AHPacketFactory = Obledex.PLC.Common.Communication.AhPacketFactory;

namespace EIPBuilder.UpDown.Communication
{
    internal class CommRtuIo : RtuCommManger
    {
        public CommRtuIo(NodeInfo nodeInfo, int indexTable) : base(nodeInfo, indexTable) { }

        public override bool Download(bool showWarningWindows, out ReturnMessage message)
        {
            CommRtuApi comm = new CommRtuApi(this);
            BaseOperator opForMaster = ProjectInfo.GetOperator();

            byte[] buffer = null;
            message = new ReturnMessage();

            // The two hardware branches never assign Ip; only the branch for a project not opened
            // from hardware sets it from port 0.
            if (ProjectInfo.IsOpenFromHw)
            { 
                // 從HW開啟專案
                if (this.NodeInfo.Owner.GetModule() == opForMaster.GetMasterNode().CpuModule)
                {
                    // 如果是掛在主機底下，傳送網路設定
                    # region

                    // 4229：讀取系統資料
                    if (!comm.Send4229_ReadSystemData(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
                    // In this path the expected id comes from ProjectInfo.GetHwPlcId rather than
                    // the fixed value used in the last branch.
                    if (!comm.Check4229_Id(ref buffer, ProjectInfo.GetHwPlcId())) { message.ErrorMessage = ErrorMessage; return false; }

                    // 4221：讀取規畫表參數
                    if (!comm.Send4221_ReadPLCSetup(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
                    // The device's label name must match the project's hardware label before
                    // anything is written.
                    if (!comm.Check4221_LabelName(ref buffer, ProjectInfo.GetHwPlcLabelName())) { message.ErrorMessage = ErrorMessage; return false; }

                    // 4221：讀取 RTU IO規畫表版本
                    if (!comm.Send4221_ReadRtuIOTableVersion(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
                    // The version is checked before the access code is taken, so a mismatch is
                    // rejected without obtaining edit rights.
                    if (!comm.Check4221_RtuIOTableVersion(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }

                    // 4228：取得編輯權
                    if (!comm.Send4228_GetAccessCode(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
                    // The access code is used for the table write and for the release below.
                    int iAccessCode;if (!comm.Get4228_AccessCode(ref buffer, out iAccessCode)) { message.ErrorMessage = ErrorMessage; return false; }

                    // 4222：下載規畫表
                    if (!comm.Send4222_WriteRtuIOTable(iAccessCode)) { message.ErrorMessage = ErrorMessage; return false; }

                    // 4222：PLC 設定離線/上線切換
                    if (!ProjectInfo.IsOpenFromHw)
                    {
                        // 從HW開啟專案，要讓主機自己去下ＩＰ，否則會造成專案狀態不一致
                        if (!comm.Send4222_WriteFinish(iAccessCode)) { message.ErrorMessage = ErrorMessage; return false; }
                    }

                    // 4228：釋放編輯權
                    if (!comm.Send4228_ReleaseAccessCode(iAccessCode)) { message.ErrorMessage = ErrorMessage; return false; }

                    // *中斷與PLC連線
                    CloseConnection();

                    # endregion
                }
                else
                {
                    // 如果不是掛在主機底下，傳送一般設定
                    # region

                    // 4221：讀取規畫表參數
                    if (!comm.Send4221_ReadPLCSetup(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
                    if (!comm.Check4221_LabelName(ref buffer, ProjectInfo.GetHwPlcLabelName())) { message.ErrorMessage = ErrorMessage; return false; }

                    // 4254：讀取 RTU IO規畫表版本
                    if (!comm.Send4254_ReadRtuIOTableVersion(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
                    if (!comm.Check4254_RtuIOTableVersion(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }

                    // 4253：下載規畫表
                    if (!comm.Send4253_WriteRtuIOTable()) { message.ErrorMessage = ErrorMessage; return false; }

                    // *中斷與PLC連線
                    CloseConnection();

                    # endregion
                }
            }
            else
            {
                // 從IE開啟專案
                # region

                Ip = this.NodeInfo.CpuModule.PortList[0].GetIPAddrStr();

                // 4229：讀取系統資料
                if (!comm.Send4229_ReadSystemData(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
                if (!comm.Check4229_Id(ref buffer, 0x000068C1)) { message.ErrorMessage = ErrorMessage; return false; }

                // 4257：下載 RTU/IO 表
                int iMasterConfigQty = 0;
                if (!comm.Send4257_WriteIOTableHeader(ref iMasterConfigQty)) { message.ErrorMessage = ErrorMessage; return false; }

                for (int i = 0; i < iMasterConfigQty; i++)
                {
                    if (!comm.Send4257_WriteIOTableData(i)) { message.ErrorMessage = ErrorMessage; return false; }
                }

                // The poll repeats for as long as isPolling comes back true, and a failed poll
                // returns false.
                bool isPolling;
                do
                {
                    if (!comm.Send4257_IOTablePolling(ref buffer, out isPolling)) { message.ErrorMessage = ErrorMessage; return false; }
                }
                while (isPolling);

                // *中斷與PLC連線
                CloseConnection();

                # endregion
            }

            return true;
        }

        public override bool Upload(bool showWarningWindows, out ReturnMessage message)
        {
            CommRtuApi comm = new CommRtuApi(this);
            BaseOperator opForMaster = ProjectInfo.GetOperator();

            message = new ReturnMessage();

            if (ProjectInfo.IsOpenFromHw)
            { 
                // 從HW開啟專案
                if (this.NodeInfo.Owner.GetModule() == opForMaster.GetMasterNode().CpuModule)
                {
                    // 如果是掛在主機底下

                    # region "上傳主機規畫表"

                    byte[] buffer = null;

                    // 4229：讀取系統資料
                    if (!comm.Send4229_ReadSystemData(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
                    if (!comm.Check4229_Id(ref buffer, ProjectInfo.GetHwPlcId())) { message.ErrorMessage = ErrorMessage; return false; }

                    // 4221：讀取規畫表參數
                    if (!comm.Send4221_ReadPLCSetup(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
                    if (!comm.Check4221_LabelName(ref buffer, ProjectInfo.GetHwPlcLabelName())) { message.ErrorMessage = ErrorMessage; return false; }

                    // 4221：讀取 RTU IO規畫表版本
                    if (!comm.Send4221_ReadRtuIOTableVersion(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
                    if (!comm.Check4221_RtuIOTableVersion(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }

                    // 4221：讀取規畫表
                    if (!comm.Send4221_ReadRtuIOTable(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }

                    // 設定 IP 專用
                    if (!comm.Set4221_IpAddress(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }

                    int iMasterConfigQty;
                    // The header save returns the entry count that the data save then uses to read
                    // entries from the same buffer.
                    if (!comm.Save4221_RtuIOTableHeader(ref buffer, out iMasterConfigQty)) { message.ErrorMessage = ErrorMessage; return false; }
                    if (!comm.Save4221_RtuIOTableData(ref buffer, iMasterConfigQty)) { message.ErrorMessage = ErrorMessage; return false; }

                    // *中斷與PLC連線
                    CloseConnection();

                    # endregion
                }
                else
                {
                    // 如果不是掛在主機底下

                    # region "上傳非主機規畫表"

                    byte[] buffer = null;

                    // 4221：讀取規畫表參數
                    if (!comm.Send4221_ReadPLCSetup(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
                    if (!comm.Check4221_LabelName(ref buffer, ProjectInfo.GetHwPlcLabelName())) { message.ErrorMessage = ErrorMessage; return false; }

                    // 4254：讀取 RTU IO規畫表版本
                    if (!comm.Send4254_ReadRtuIOTableVersion(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
                    if (!comm.Check4254_RtuIOTableVersion(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }

                    // 4254：讀取規畫表
                    if (!comm.Send4254_ReadRtuIOTable(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }

                    // 設定專用
                    if (!comm.Set4254_IpAddress(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }

                    int iMasterConfigQty;
                    if (!comm.Save4254_RtuIOTableHeader(ref buffer, out iMasterConfigQty)) { message.ErrorMessage = ErrorMessage; return false; }
                    if (!comm.Save4254_RtuIOTableData(ref buffer, iMasterConfigQty)) { message.ErrorMessage = ErrorMessage; return false; }

                    // *中斷與PLC連線
                    CloseConnection();

                    # endregion
                }
            }
            else
            {
                // 從IE開啟專案

                Ip = this.NodeInfo.CpuModule.PortList[0].GetIPAddrStr();
                byte[] buffer = null;

                // 4229：讀取系統資料
                if (!comm.Send4229_ReadSystemData(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }
                if (!comm.Check4229_Id(ref buffer, 0x000068C1)) { message.ErrorMessage = ErrorMessage; return false; }

                // 4229：讀取 RUN/STOP 狀態
                bool byIsExistRunStop;
                // Check4229_RunStop reads the buffer from the 4229 reply above without sending
                // anything, and reports whether the device has a run/stop state.
                if (!comm.Check4229_RunStop(ref buffer, out byIsExistRunStop)) { message.ErrorMessage = ErrorMessage; return false; }

                // 4224：停止 RTU/IO
                if (byIsExistRunStop)
                {
                    if (!comm.Send4224_RunStop(ref buffer, AHPacketFactory.Status.Stop, 0, 0 ))
                    {
                        message.ErrorMessage = ErrorMessage;
                        return false;
                    }
                }

                // The finally block sends the switch-to-run request whenever the device was
                // stopped above, even after an early return false or an exception in the try; its
                // result is ignored and it overwrites buffer.
                try
                {
                // 4258：讀取 RTU/IO 表
                if (!comm.Send4258_ReadIOTableHeader(ref buffer)) { message.ErrorMessage = ErrorMessage; return false; }

                int iRtuCount = 0;
                // The header save fills the RTU count through ref; with a count of 2, indexes 0
                // and 1 are each read and then saved.
                if (!comm.Save4258_IOTableHeader(ref buffer, ref iRtuCount)) { message.ErrorMessage = ErrorMessage; return false; }

                for (int i = 0; i < iRtuCount; i++)
                {
                    // Each index is read and saved before the next one, because both calls share
                    // buffer.
                    if (!comm.Send4258_ReadIOTableData(ref buffer, i)) { message.ErrorMessage = ErrorMessage; return false; }
                    if (!comm.Save4258_IOTableData(ref buffer, i)) { message.ErrorMessage = ErrorMessage; return false; }
                }
                }
                finally
                {
                    // 4224：恢復 RTU/IO 運行
                    if (byIsExistRunStop) comm.Send4224_RunStop(ref buffer, AHPacketFactory.Status.switch_To_Run, 0, 0);
                }

                // *中斷與PLC連線
                CloseConnection();
            }

            return true;
        }
    }
}
