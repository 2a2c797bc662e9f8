/*
 * Supplies the RTU parameter items for one module: a group holding a basic and an advanced
 * Ethernet settings entry. Each entry is bound to the Upload or Download method of its own
 * communication manager. Both methods return null for a module that is not an AH RTU. They also
 * return null, when the project was opened from hardware, for a node whose CPU port connection to
 * an RTU cannot be found. Otherwise they return a list holding that single group; the two methods
 * differ only in which manager method each leaf calls.
 */
using System.Collections.Generic;
using EIPBuilder.UpDown.Communication;
using EIPBuilder.NetworkNode;
using EIPBuilder.EIP;
using EIPBuilder.Utility;
using EIPBuilder.Rtu;

namespace EIPBuilder.UpDown.Items
{
    class RtuParaGeneralObserver : IGeneralUpDownItem_Observer
    {      

        public void CreatUploadItem(NodeInfo nodeInfo, ModuleInfo moduleInfo, ref int tableIndex, out List<UpDownItem> uploadItems)
        {
            // Null is the "nothing to add" result, and the caller skips null lists.
            uploadItems = null;

            // Only AH RTU modules get these items, judged by the module's ID.
            if (EIPCommon.IsAHRTU(moduleInfo.DeltaModuleId) == false)
                return;

            int connPort;
            string nodeWithConnRtu;
            // The connection check applies only to projects opened from hardware. Its out values
            // are not used here, only whether it succeeded.
            if (ProjectInfo.IsOpenFromHw)
            {
                if (RtuCommon.GetCpuPortConnToRtu(nodeInfo.Id, out nodeWithConnRtu, out connPort) == false)
                    return;
            }

            uploadItems = new List<UpDownItem>();

            #region [通訊設定 > IP對應表]
            // Group node: it has no transfer function and only holds the two entries.
            UpDownItem item_RTUPara = new UpDownItem();
            item_RTUPara.Owner = UpDownItem.UpDownType.NONE;
            item_RTUPara.Name = Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_Para");
            item_RTUPara.Enable = true;
            item_RTUPara.Checked = false;
            item_RTUPara.CommentMessage = "";
            item_RTUPara.NodeInfo = nodeInfo;
            item_RTUPara.ModuleInfo = moduleInfo;
            item_RTUPara.UpDownFunc = null;
            item_RTUPara.ChildList = new List<UpDownItem>();
                        
            // Each leaf gets its own manager built from the node and the incoming tableIndex. The
            // bound Upload delegate holds that manager, so running the item later transfers this
            // node's settings.
            RtuCommManger commRtuEthBasic = new CommRtuEthBasic(nodeInfo, tableIndex);
            UpDownItem item_RtuEth_Basic = new UpDownItem();
            item_RtuEth_Basic.Owner = UpDownItem.UpDownType.RTU_ETH_BASIC;
            item_RtuEth_Basic.Name = Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_BASIC");
            item_RtuEth_Basic.Enable = true;
            item_RtuEth_Basic.Checked = false;
            item_RtuEth_Basic.CommentMessage = "";
            item_RtuEth_Basic.NodeInfo = nodeInfo;
            item_RtuEth_Basic.ModuleInfo = moduleInfo;
            item_RtuEth_Basic.UpDownFunc = commRtuEthBasic.Upload;
            // Leaves have a null ChildList, while the group above has a list.
            item_RtuEth_Basic.ChildList = null;
            item_RTUPara.ChildList.Add(item_RtuEth_Basic);
            #endregion


            #region [通訊設定 > 進階對應表]
            // The advanced settings use the same node and tableIndex as the basic entry.
            RtuCommManger commRtuEthAdv = new CommRtuEthAdv(nodeInfo, tableIndex);
            UpDownItem item_RtuEth_Adv = new UpDownItem();
            item_RtuEth_Adv.Owner = UpDownItem.UpDownType.RTU_ETH_ADV;
            item_RtuEth_Adv.Name = Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_ADV");
            item_RtuEth_Adv.Enable = true;
            item_RtuEth_Adv.Checked = false;
            item_RtuEth_Adv.CommentMessage = "";
            item_RtuEth_Adv.NodeInfo = nodeInfo;
            item_RtuEth_Adv.ModuleInfo = moduleInfo;
            item_RtuEth_Adv.UpDownFunc = commRtuEthAdv.Upload;
            item_RtuEth_Adv.ChildList = null;
            item_RTUPara.ChildList.Add(item_RtuEth_Adv);
            #endregion

            uploadItems.Add(item_RTUPara);
        }

        public void CreatDownloadItem(NodeInfo nodeInfo, ModuleInfo moduleInfo, ref int tableIndex, out List<UpDownItem> downloadItems)
        {
            // Same rules as the upload path: null unless the module is an AH RTU and, for projects
            // opened from hardware, the connection lookup succeeds.
            downloadItems = null;

            if (EIPCommon.IsAHRTU(moduleInfo.DeltaModuleId) == false)
                return;

            int connPort;
            string nodeWithConnRtu;
            if (ProjectInfo.IsOpenFromHw)
            {
                if (RtuCommon.GetCpuPortConnToRtu(nodeInfo.Id, out nodeWithConnRtu, out connPort) == false)
                    return;
            }

            downloadItems = new List<UpDownItem>();

            #region [通訊設定 > IP對應表]
            UpDownItem item_RTUPara = new UpDownItem();
            item_RTUPara.Owner = UpDownItem.UpDownType.NONE;
            item_RTUPara.Name = Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_Para");
            item_RTUPara.Enable = true;
            item_RTUPara.Checked = false;
            item_RTUPara.CommentMessage = "";
            item_RTUPara.NodeInfo = nodeInfo;
            item_RTUPara.ModuleInfo = moduleInfo;
            item_RTUPara.UpDownFunc = null;
            item_RTUPara.ChildList = new List<UpDownItem>();


            // Binds the managers' Download methods instead of Upload; the rest of the tree is
            // built the same way.
            RtuCommManger commRtuEthBasic = new CommRtuEthBasic(nodeInfo, tableIndex);
            UpDownItem item_RtuEth_Basic = new UpDownItem();
            item_RtuEth_Basic.Owner = UpDownItem.UpDownType.RTU_ETH_BASIC;
            item_RtuEth_Basic.Name = Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_BASIC");
            item_RtuEth_Basic.Enable = true;
            item_RtuEth_Basic.Checked = false;
            item_RtuEth_Basic.CommentMessage = "";
            item_RtuEth_Basic.NodeInfo = nodeInfo;
            item_RtuEth_Basic.ModuleInfo = moduleInfo;
            item_RtuEth_Basic.UpDownFunc = commRtuEthBasic.Download;
            item_RtuEth_Basic.ChildList = null;
            item_RTUPara.ChildList.Add(item_RtuEth_Basic);
            #endregion


            #region [通訊設定 > 進階對應表]
            RtuCommManger commRtuEthAdv = new CommRtuEthAdv(nodeInfo, tableIndex);
            UpDownItem item_RtuEth_Adv = new UpDownItem();
            item_RtuEth_Adv.Owner = UpDownItem.UpDownType.RTU_ETH_ADV;
            item_RtuEth_Adv.Name = Resource.Resx.MultiLanguage.GetString("RtuUpDown", "RTU_ETH_ADV");
            item_RtuEth_Adv.Enable = true;
            item_RtuEth_Adv.Checked = false;
            item_RtuEth_Adv.CommentMessage = "";
            item_RtuEth_Adv.NodeInfo = nodeInfo;
            item_RtuEth_Adv.ModuleInfo = moduleInfo;
            item_RtuEth_Adv.UpDownFunc = commRtuEthAdv.Download;
            item_RtuEth_Adv.ChildList = null;
            item_RTUPara.ChildList.Add(item_RtuEth_Adv);
            #endregion

            downloadItems.Add(item_RTUPara);// RTU參數
        }
    }
}
