/*
 * Supplies the upload and download item trees for the RTU parameters of modules accepted by
 * IsASRTU. The parameterless creators hand the per-module creators to UnderDeviceUpDownItem as
 * callbacks, and it calls them once for each module it visits. For an accepted module the
 * per-module creator returns one parent item with three children (RTU setting, Ethernet basic,
 * Ethernet advanced). All three are bound to one CommAsRtuPara whose Upload or Download becomes
 * each child's action.
 */
using System.Collections.Generic;
using EIPBuilder.UpDown.Communication;
using EIPBuilder.NetworkNode;

namespace EIPBuilder.UpDown.Items
{
    class AsRtuParaGeneralObserver : IUpDownItem_Observer
    {
        public void CreatDownloadItem(out List<UpDownItem> downloadItems)
        {
            UnderDeviceUpDownItem underDeviceUpDownItem = new UnderDeviceUpDownItem();
            downloadItems = new List<UpDownItem>();
            // The delegate constructor picks the three-argument overload by its signature;
            // GetUpDownItem may replace downloadItems with null when no module produced items, so
            // callers can receive null.
            underDeviceUpDownItem.GetUpDownItem(ref downloadItems, new UnderDeviceUpDownItem.GetUpDownloadItemInDevice(CreatDownloadItem));
        }

        public void CreatUploadItem(out List<UpDownItem> uploadItems)
        {
            UnderDeviceUpDownItem underDeviceUpDownItem = new UnderDeviceUpDownItem();
            uploadItems = new List<UpDownItem>();
            // Same as the download tree but with the upload per-module creator; the result can
            // also be null.
            underDeviceUpDownItem.GetUpDownItem(ref uploadItems, new UnderDeviceUpDownItem.GetUpDownloadItemInDevice(CreatUploadItem));
        }

        /// <summary>
        /// Returns null for modules that IsASRTU rejects and, when the project was opened from
        /// hardware, for nodes where GetCpuPortConnToRtu returns false; the address and index it
        /// outputs are not used here.
        /// </summary>
        public void CreatUploadItem(NodeInfo nodeInfo, ModuleInfo moduleInfo, out List<UpDownItem> uploadItems)
        {
            uploadItems = null;
            if (!EIP.EIPCommon.IsASRTU(moduleInfo.DeltaModuleId))
            {
                return;
            }
            int indexTable;
            string searchIp;
            if (Utility.ProjectInfo.IsOpenFromHw == true && !Rtu.RtuCommon.GetCpuPortConnToRtu(nodeInfo.Id, out searchIp, out indexTable))
            {
                return;
            }
            uploadItems = new List<UpDownItem>();

            // The parent has type NONE and no action; it only groups the three children.
            UpDownItem upDownRtu = new UpDownItem(Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_Para"), UpDownItem.UpDownType.NONE);
            upDownRtu.NodeInfo = nodeInfo;
            upDownRtu.ModuleInfo = moduleInfo;
            upDownRtu.ChildList = new List<UpDownItem>();
            {
                // One manager serves all three children, and the table index passed is 0; because
                // its Upload collects every checked RTU item of the node itself, a single call
                // covers all checked siblings.
                RtuCommManger comm = new CommAsRtuPara(nodeInfo, 0);
                // The item names must equal the resource strings that CommAsRtuPara compares
                // against, or its Has... checks will not find these items.
                UpDownItem upDownRtuSetting = new UpDownItem(Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_SETTING"), UpDownItem.UpDownType.RTU_ERROR_HANDLING, comm.Upload, true);
                upDownRtuSetting.NodeInfo = nodeInfo;
                upDownRtuSetting.ModuleInfo = moduleInfo;
                upDownRtu.ChildList.Add(upDownRtuSetting);

                UpDownItem upDownRtuEthBasic = new UpDownItem(Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_BASIC"), UpDownItem.UpDownType.RTU_ETH_BASIC, comm.Upload, true);
                upDownRtuEthBasic.NodeInfo = nodeInfo;
                upDownRtuEthBasic.ModuleInfo = moduleInfo;
                upDownRtu.ChildList.Add(upDownRtuEthBasic);

                UpDownItem upDownRtuEthAdv = new UpDownItem(Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_ADV"), UpDownItem.UpDownType.RTU_ETH_ADV, comm.Upload, true);
                upDownRtuEthAdv.NodeInfo = nodeInfo;
                upDownRtuEthAdv.ModuleInfo = moduleInfo;
                upDownRtu.ChildList.Add(upDownRtuEthAdv);
            }

            uploadItems.Add(upDownRtu);
        }

        public void CreatDownloadItem(NodeInfo nodeInfo, ModuleInfo moduleInfo, out List<UpDownItem> downloadItems)
        {
            downloadItems = null;
            if (!EIP.EIPCommon.IsASRTU(moduleInfo.DeltaModuleId))
            {
                return;
            }
            int indexTable;
            string searchIp;
            if (Utility.ProjectInfo.IsOpenFromHw == true && !Rtu.RtuCommon.GetCpuPortConnToRtu(nodeInfo.Id, out searchIp, out indexTable))
            {
                return;
            }
            downloadItems = new List<UpDownItem>();

            UpDownItem upDownRtu = new UpDownItem(Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_Para"), UpDownItem.UpDownType.NONE);
            upDownRtu.NodeInfo = nodeInfo;
            upDownRtu.ModuleInfo = moduleInfo;
            upDownRtu.ChildList = new List<UpDownItem>();
            {
                RtuCommManger comm = new CommAsRtuPara(nodeInfo, 0);
                // Builds the same tree as the upload version, with comm.Download as each child's
                // action.
                UpDownItem upDownRtuSetting = new UpDownItem(Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_SETTING"), UpDownItem.UpDownType.RTU_ERROR_HANDLING, comm.Download, true);
                upDownRtuSetting.NodeInfo = nodeInfo;
                upDownRtuSetting.ModuleInfo = moduleInfo;
                upDownRtu.ChildList.Add(upDownRtuSetting);

                UpDownItem upDownRtuEthBasic = new UpDownItem(Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_BASIC"), UpDownItem.UpDownType.RTU_ETH_BASIC, comm.Download, true);
                upDownRtuEthBasic.NodeInfo = nodeInfo;
                upDownRtuEthBasic.ModuleInfo = moduleInfo;
                upDownRtu.ChildList.Add(upDownRtuEthBasic);

                UpDownItem upDownRtuEthAdv = new UpDownItem(Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_ADV"), UpDownItem.UpDownType.RTU_ETH_ADV, comm.Download, true);
                upDownRtuEthAdv.NodeInfo = nodeInfo;
                upDownRtuEthAdv.ModuleInfo = moduleInfo;
                upDownRtu.ChildList.Add(upDownRtuEthAdv);
            }

            downloadItems.Add(upDownRtu);
        }
    }
}
