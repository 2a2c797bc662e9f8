/*
 * Downloads and uploads the Ethernet basic, Ethernet advanced and error-handling parameter
 * sections of the RTU behind a node. Like CommAsRtuPara, it collects the node's checked items from
 * the up/down tree, marks them, runs the CommRtuApi steps in order with checkSum passed by ref,
 * and marks every item success or failed. It connects to the configured address from GetIPAddrStr
 * and checks the system-data id against 26817 before any other step. It uses the API calls without
 * the _As suffix and leaves ScanIPAddress untouched after a download. The error-handling section
 * belongs to items named by the RTU_DISCONN resource key.
 */
using System.Collections.Generic;
using EIPBuilder.Utility;
using EIPBuilder.NetworkNode;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using System.Linq;
using EIPBuilder.UpDown.Items;
using EIPBuilder.EIP;
using EIPBuilder.UpDown.Communication;

namespace EIPBuilder.UpDown.Communication
{
    class CommRtuEth : RtuCommManger
    {
        public CommRtuEth(NodeInfo nodeInfo, int indexTable)
            : base(nodeInfo, indexTable, true)
        {

        }

        /// <summary>
        /// Any failing step stops the run, copies ErrorMessage into message and marks every
        /// collected item failed; Send4222_WriteFinish is sent once the access code is held, even
        /// if no section was checked.
        /// </summary>
        public override bool Download(bool showWarningWindows, out ReturnMessage message)
        {
            CommRtuApi api = new CommRtuApi(this);
            List<UpDownItem> rtuUpDownItemList = GetAllRtuItems();   //Get connect module rtu item
            SetAllItemDownload(rtuUpDownItemList);      //for send message Flag
            message = new ReturnMessage();
            byte[] checkSum = null;                     //use for check System (4229) Data
            CommSetInfo.DriverType driverType;
            CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out driverType);
            // Uses the configured port address, not ScanIPAddress, so the device must already
            // answer at the address stored in the project.
            Ip = NodeInfo.CpuModule.PortList[0].GetIPAddrStr();

            //Read System Data
            if (!api.Send4229_ReadSystemData(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            // Works on the checkSum filled by the system-data read, with 26817 passed as the id; a
            // false result fails the run before an access code is requested.
            if (!api.Check4229_Id(ref checkSum, 26817))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (!api.Send4228_GetAccessCode(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            int accessCode;
            if (!api.Get4228_AccessCode(ref checkSum, out accessCode))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            // The order is Ethernet basic, Ethernet advanced, error handling; each write runs only
            // when its item was collected as checked.
            if (HasEthBasic(rtuUpDownItemList) && !api.Send4222_WriteEthernetBasic(accessCode))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (HasEthAdv(rtuUpDownItemList) && !api.Send4222_WriteEthernetAdv(accessCode))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            // Error handling depends on the item named by RTU_DISCONN (see HasErrorHandling).
            if (HasErrorHandling(rtuUpDownItemList) && !api.Send4222_WriteErrorHandling(accessCode))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (!api.Send4222_WriteFinish(accessCode))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            SetAllItemSuccess(rtuUpDownItemList);
            CloseConnection();
            return true;
        }

        /// <summary>
        /// Checks the id as Download does, then reads and saves each checked section in two calls,
        /// and finally sets the upload flag; no access code is requested.
        /// </summary>
        public override bool Upload(bool showWarningWindows, out ReturnMessage message)
        {
            CommRtuApi api = new CommRtuApi(this);
            List<UpDownItem> rtuUpDownItemList = GetAllRtuItems();   //Get connect module rtu item
            SetAllItemUpload(rtuUpDownItemList);        //for send message Flag
            message = new ReturnMessage();
            byte[] checkSum = null;                     //use for check System (4229) Data
            CommSetInfo.DriverType driverType;
            CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out driverType);
            Ip = NodeInfo.CpuModule.PortList[0].GetIPAddrStr();

            //0.Read System Data
            if (!api.Send4229_ReadSystemData(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (!api.Check4229_Id(ref checkSum, 26817))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (HasEthBasic(rtuUpDownItemList) && !api.Send4221_ReadEthernetBasic(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (HasEthBasic(rtuUpDownItemList) && !api.Save4221_EthernetBasic(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (HasEthAdv(rtuUpDownItemList) && !api.Send4221_ReadEthernetAdv(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (HasEthAdv(rtuUpDownItemList) && !api.Save4221_EthernetAdv(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (HasErrorHandling(rtuUpDownItemList) && !api.Send4221_ReadErrorHandling(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (HasErrorHandling(rtuUpDownItemList) && !api.Save4221_ErrorHandling(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            // Runs after the section steps whether or not any section was checked; the project
            // address is not updated in this class.
            if (!api.SetUploadFlag())
            {
                message.ErrorMessage = this.ErrorMessage;
                return false;
            }

            SetAllItemSuccess(rtuUpDownItemList);
            CloseConnection();
            return true;
        }

        /// <summary>
        /// Calling Invoke on the callback has the same effect as the direct call form; each helper
        /// also sets Finish to true on every item.
        /// </summary>
        private void SetAllItemDownload(List<UpDownItem> updownList)
        {
            foreach (UpDownItem item in updownList)
            {
                Callback.UpDownFunc.SetDownloadIcon.Invoke(item.Node);
                item.Finish = true;
            }
        }

        private void SetAllItemUpload(List<UpDownItem> updownList)
        {
            foreach (UpDownItem item in updownList)
            {
                Callback.UpDownFunc.SetUploadIcon.Invoke(item.Node);
                item.Finish = true;
            }
        }

        private void SetAllItemSuccess(List<UpDownItem> updownList)
        {
            foreach (UpDownItem item in updownList)
            {
                Callback.UpDownFunc.SetSuccessIcon.Invoke(item.Node);
                item.Finish = true;
            }
        }

        private void SetAllItemFailed(List<UpDownItem> updownList)
        {
            foreach (UpDownItem item in updownList)
            {
                Callback.UpDownFunc.SetFailedIcon.Invoke(item.Node);
                item.Finish = true;
            }
        }

        /// <summary>
        /// Searches only below the top-level items, depth-first, collecting matches in visit order.
        /// </summary>
        private List<UpDownItem> GetAllRtuItems()
        {
            List<UpDownItem> itemList = Callback.UpDownFunc.GetUpDownItem();
            List<UpDownItem> rtuUpDownItemList = new List<UpDownItem>();

            foreach (UpDownItem item in itemList)
            {
                RecursiveGetUpDownItem(item.ChildList, rtuUpDownItemList);
            }

            return rtuUpDownItemList;
        }

        private void RecursiveGetUpDownItem(List<UpDownItem> itemList, List<UpDownItem> rtuUpDownItemList)
        {
            foreach (UpDownItem item in itemList)
            {
                TreeListNode node = item.Node;
                // Filters by this manager's NodeInfo and then by localized name; RTU_SETTING is
                // not in this name list, so such items of the node are ignored here.
                if (item.NodeInfo == NodeInfo)
                {
                    if (item.Name == Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_BASIC")       //Search Rtu item
                        || item.Name == Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_ADV")
                        || item.Name == Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_DISCONN"))
                    {
                        // Unchecked nodes are skipped; a null node triggers a message box and is
                        // skipped.
                        if (node != null && node.Checked)
                        {
                            rtuUpDownItemList.Add(item);
                        }
                        else if (node == null)
                        {
                            XtraMessageBox.Show("Bug RecursiveGetBackupItem node == null");
                        }
                    }
                }
                // Descends into the children even under matched items.
                if (item.ChildList != null && item.ChildList.Count != 0)
                {
                    RecursiveGetUpDownItem(item.ChildList, rtuUpDownItemList);
                }
            }
        }

        private bool HasEthBasic(List<UpDownItem> rtuUpDownItemList)
        {
            return rtuUpDownItemList.FirstOrDefault(x => x.Name == Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_BASIC")) != null;
        }

        private bool HasEthAdv(List<UpDownItem> rtuUpDownItemList)
        {
            return rtuUpDownItemList.FirstOrDefault(x => x.Name == Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_ADV")) != null;
        }

        /// <summary>
        /// Maps the RTU_DISCONN item to the error-handling section that is read and written above.
        /// </summary>
        private bool HasErrorHandling(List<UpDownItem> rtuUpDownItemList)
        {
            return rtuUpDownItemList.FirstOrDefault(x => x.Name == Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_DISCONN")) != null;
        }

    }
}
