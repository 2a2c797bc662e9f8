/*
 * Moves RTU parameters between the project and the device reached through the node's first CPU
 * port. Download reads system data, obtains an access code and writes each section the user
 * checked. Upload reads and saves each checked section and then sets the upload flag. Both collect
 * this node's checked RTU items from the up/down tree, mark them with a start icon, and switch
 * them all to success or failure icons at the end. One byte array checkSum is passed by ref
 * through the CommRtuApi calls, starting with the system-data read. SetFlagForAutoUploadRtuParam
 * runs every read step without the tree, and the address helpers push the scanned IP back into the
 * project.
 */
using System.Collections.Generic;
using EIPBuilder.Utility;
using EIPBuilder.NetworkNode;
using Delta.Communication.Models;
using Delta.Communication.Device.RTU;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using System.Linq;
using EIPBuilder.UpDown.Items;
using EIPBuilder.EIP;
using EIPBuilder.UpDown.Communication;

namespace EIPBuilder.UpDown.Communication
{
    /// <summary>
    /// Works on the base RtuCommManger state (Ip, ErrorMessage, NodeInfo, CloseConnection); each
    /// public operation sets Ip before the first CommRtuApi call, and every CommRtuApi is built on
    /// this instance.
    /// </summary>
    class CommAsRtuPara : RtuCommManger
    {
        public CommAsRtuPara(NodeInfo nodeInfo, int indexTable)
            : base(nodeInfo, indexTable, true)
        {

        }

        /// <summary>
        /// Returns false at the first failing step, with the base ErrorMessage copied into message
        /// and every collected item marked failed; no later step runs. Section writes are skipped
        /// for unchecked sections, but Send4222_WriteFinish is still sent once the access code is
        /// held, even if nothing was checked.
        /// </summary>
        public override bool Download(bool showWarningWindows, out ReturnMessage message)
        {
            CommRtuApi api = new CommRtuApi(this);
            List<UpDownItem> rtuUpDownItemList = GetAllRtuItems();   //Get connect module rtu item
            // Each marking helper also sets Finish to true on every item, both here and again at
            // the end.
            SetAllItemDownload(rtuUpDownItemList);      //for send message Flag
            message = new ReturnMessage();
            byte[] checkSum = null;                     //use for check System (4229) Data
            CommSetInfo.DriverType driverType;
            CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out driverType);
            // Connects to ScanIPAddress, the address the device was found at; the configured
            // IPAddr only becomes the scan address after a fully successful write further below.
            Ip = Utility.DataHandling.IpUintToStr(NodeInfo.CpuModule.PortList[0].ScanIPAddress);

            //Read System Data
            if (!api.Send4229_ReadSystemData(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            // The reply to this exchange is unpacked by Get4228_AccessCode into accessCode, which
            // every write step below needs.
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

            // Sections are written in a fixed order: RTU setting, Ethernet basic, Ethernet
            // advanced; each runs only when its item was collected as checked.
            if (HasRtuSetting(rtuUpDownItemList) && !api.Send4222_WriteRtuSetting_As(accessCode))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (HasEthBasic(rtuUpDownItemList) && !api.Send4222_WriteEthernetBasic_As(accessCode))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (HasEthAdv(rtuUpDownItemList) && !api.Send4222_WriteEthernetAdv_As(accessCode))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            // Sent whatever sections were checked, as long as every earlier step succeeded.
            if (!api.Send4222_WriteFinish(accessCode))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            // After a complete write the configured IPAddr becomes the ScanIPAddress used to
            // connect next time; on any earlier failure the scan address stays unchanged.
            NodeInfo.CpuModule.PortList[0].ScanIPAddress = NodeInfo.CpuModule.PortList[0].IPAddr;

            SetAllItemSuccess(rtuUpDownItemList);
            CloseConnection();
            return true;
        }

        /// <summary>
        /// Fails the same way as Download. For each checked section it first reads (Send4221_...)
        /// and then stores the result (Save4221_...), passing checkSum by ref to both calls. No
        /// access code is requested because nothing is written.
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
            Ip = Utility.DataHandling.IpUintToStr(NodeInfo.CpuModule.PortList[0].ScanIPAddress);   //Up load use for scan can't use IPAddr.Because IPAddr may wrong

            //0.Read System Data
            if (!api.Send4229_ReadSystemData(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            // Read and save are separate calls that each test HasRtuSetting again; a failed read
            // returns before the save is attempted.
            if (HasRtuSetting(rtuUpDownItemList) && !api.Send4221_ReadRtuSetting_As(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (HasRtuSetting(rtuUpDownItemList) && !api.Save4221_RtuSetting_As(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (HasEthBasic(rtuUpDownItemList) && !api.Send4221_ReadEthernetBasic_As(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (HasEthBasic(rtuUpDownItemList) && !api.Save4221_EthernetBasic_As(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (HasEthAdv(rtuUpDownItemList) && !api.Send4221_ReadEthernetAdv_As(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            if (HasEthAdv(rtuUpDownItemList) && !api.Save4221_EthernetAdv_As(ref checkSum))
            {
                message.ErrorMessage = this.ErrorMessage;
                SetAllItemFailed(rtuUpDownItemList);
                return false;
            }

            // Runs after the section steps whether or not any section was checked.
            if (!api.SetUploadFlag())
            {
                message.ErrorMessage = this.ErrorMessage;
                return false;
            }

            UpadteUiIpAddressFromDevice(NodeInfo);   //Must use NodeInfo.CpuModule.PortList[0].ScanIPAddress and convert to IPAddr.IPAddr may wrong
            SetAllItemSuccess(rtuUpDownItemList);
            CloseConnection();
            return true;
        }

        /// <summary>
        /// Hands the node id, its CPU module, port index 0 and the scanned address to the project's
        /// operator; the cast throws InvalidCastException if the current operator is not an
        /// EIPOperator.
        /// </summary>
        private void UpadteUiIpAddressFromDevice(NodeInfo nodeInfo)
        {
            ((EIPOperator)ProjectInfo.GetOperator()).SetConnectionPortIp(nodeInfo.Id, NodeInfo.CpuModule, 0, NodeInfo.CpuModule.PortList[0].ScanIPAddress);
        }

        /// <summary>
        /// Shows the download icon on each item's tree node; the four icon helpers below differ
        /// only in which UpDownFunc callback they call.
        /// </summary>
        private void SetAllItemDownload(List<UpDownItem> updownList)
        {
            foreach (UpDownItem item in updownList)
            {
                Callback.UpDownFunc.SetDownloadIcon(item.Node);
                item.Finish = true;
            }
        }

        private void SetAllItemUpload(List<UpDownItem> updownList)
        {
            foreach (UpDownItem item in updownList)
            {
                Callback.UpDownFunc.SetUploadIcon(item.Node);
                item.Finish = true;
            }
        }

        private void SetAllItemSuccess(List<UpDownItem> updownList)
        {
            foreach (UpDownItem item in updownList)
            {
                Callback.UpDownFunc.SetSuccessIcon(item.Node);
                item.Finish = true;
            }
        }

        private void SetAllItemFailed(List<UpDownItem> updownList)
        {
            foreach (UpDownItem item in updownList)
            {
                Callback.UpDownFunc.SetFailedIcon(item.Node);
                item.Finish = true;
            }
        }

        /// <summary>
        /// Starts from the children of each top-level item, so top-level items themselves are never
        /// matched; every deeper level is searched depth-first and matches are added in visit
        /// order.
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
                // Only items bound to this manager's NodeInfo, compared with ==, are taken, so
                // other nodes' items in the same tree are ignored.
                if (item.NodeInfo == NodeInfo)
                {
                    // Names are compared with localized resource strings, so the code that builds
                    // the tree must use the same resource keys; RTU_DISCONN items are collected
                    // and get icons although no step here depends on them.
                    if (item.Name == Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_BASIC")       //Search Rtu item
                        || item.Name == Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_ADV")
                        || item.Name == Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_DISCONN")
                        || item.Name == Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_SETTING"))
                    {
                        // An unchecked node is skipped silently; a missing node is reported in a
                        // message box and skipped.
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
                // Recursion continues into the children even below a matched item.
                if (item.ChildList != null && item.ChildList.Count != 0)
                {
                    RecursiveGetUpDownItem(item.ChildList, rtuUpDownItemList);
                }
            }
        }

        /// <summary>
        /// FirstOrDefault(...) != null serves as an existence test on the already filtered list;
        /// the resource string is fetched again for each element compared.
        /// </summary>
        private bool HasEthBasic(List<UpDownItem> rtuUpDownItemList)
        {
            return rtuUpDownItemList.FirstOrDefault(x => x.Name == Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_BASIC")) != null;
        }

        private bool HasEthAdv(List<UpDownItem> rtuUpDownItemList)
        {
            return rtuUpDownItemList.FirstOrDefault(x => x.Name == Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_ADV")) != null;
        }

        private bool HasRtuSetting(List<UpDownItem> rtuUpDownItemList)
        {
            return rtuUpDownItemList.FirstOrDefault(x => x.Name == Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_SETTING")) != null;
        }

        /// <summary>
        /// Reads and saves all three sections unconditionally, without the item tree, icons or
        /// ReturnMessage, and closes the connection on every exit path; the caller learns only true
        /// or false.
        /// </summary>
        public bool SetFlagForAutoUploadRtuParam()
        {
            Ip = Utility.DataHandling.IpUintToStr(NodeInfo.CpuModule.PortList[0].ScanIPAddress);   //Up load use for scan can't use IPAddr.Because IPAddr may wrong
            CommRtuApi api = new CommRtuApi(this);
            byte[] checkSum = null;                     //use for check System (4229) Data
            CommSetInfo.DriverType driverType;
            CommSetInfo.GetDriverType(CommSetInfo.GetDriverId(), out driverType);

            //0.Read System Data
            if (!api.Send4229_ReadSystemData(ref checkSum))
            {
                CloseConnection();
                return false;
            }

            if (!api.Send4221_ReadRtuSetting_As(ref checkSum))
            {
                CloseConnection();
                return false;
            }

            if (!api.Save4221_RtuSetting_As(ref checkSum))
            {
                CloseConnection();
                return false;
            }

            if (!api.Send4221_ReadEthernetBasic_As(ref checkSum))
            {
                CloseConnection();
                return false;
            }

            if (!api.Save4221_EthernetBasic_As(ref checkSum))
            {
                CloseConnection();
                return false;
            }

            if (!api.Send4221_ReadEthernetAdv_As(ref checkSum))
            {
                CloseConnection();
                return false;
            }

            if (!api.Save4221_EthernetAdv_As(ref checkSum))
            {
                CloseConnection();
                return false;
            }

            if (!api.SetUploadFlag())
            {
                CloseConnection();
                return false;
            }

            CloseConnection();
            return true;
        }

        /// <summary>
        /// Public wrapper over the private overload; SetFlagForAutoUploadRtuParam does not update
        /// the project address itself, so a caller that needs it must call this separately.
        /// </summary>
        public void UpadteUiIpAddressFromDevice()
        {
            UpadteUiIpAddressFromDevice(NodeInfo);   //Must use NodeInfo.CpuModule.PortList[0].ScanIPAddress and convert to IPAddr.IPAddr may wrong
        }
    }
}
