/*
 * Offers a hardware configuration transfer item for a node, for upload and download. An item is
 * made only when EIPCommon.IsAHRTU accepts the module's DeltaModuleId and ProjectInfo.IsOpenFromHw
 * is false; otherwise the out list stays null. The handler is bound to a new CommRtuIo built from
 * the node and the current tableIndex, which is read but not advanced. The item's Owner is
 * EDS_PARAM, the same category the EDS parameter items use.
 */
using System.Collections.Generic;
using System.Text;


using Resource.Resx;

using EIPBuilder.NetworkNode;
using EIPBuilder.EIP;
using EIPBuilder.Utility;
using EIPBuilder.Parameter;

using EIPBuilder.UpDown.Communication;

namespace EIPBuilder.UpDown.Items
{
    class RtuIoGeneralObserver : IGeneralUpDownItem_Observer
    {
        public void CreatUploadItem(NodeInfo nodeInfo, ModuleInfo moduleInfo, ref int tableIndex, out List<UpDownItem> uploadItems)
        {
            uploadItems = null;

            // Both guards must pass; either one failing leaves uploadItems null.
            if (!EIPCommon.IsAHRTU(moduleInfo.DeltaModuleId))
                return;

            if (ProjectInfo.IsOpenFromHw)
                return;

            // tableIndex is passed by value here, so later changes to the caller's variable do not
            // reach this CommRtuIo.
            CommRtuIo commRtuIo = new CommRtuIo(nodeInfo, tableIndex);
            UpDownItem upDownItem = new UpDownItem();
            upDownItem.Owner = UpDownItem.UpDownType.EDS_PARAM;
            upDownItem.Name = MultiLanguage.GetString("RtuUpDown", "RTU_HWCONFIG");
            upDownItem.Enable = true;
            upDownItem.Checked = false;
            upDownItem.CommentMessage = "";
            upDownItem.UpDownFunc = new UpDownItem.UpDownHandler(commRtuIo.Upload);
            uploadItems = new List<UpDownItem>();
            uploadItems.Add(upDownItem);
        }

        public void CreatDownloadItem(NodeInfo nodeInfo, ModuleInfo moduleInfo, ref int tableIndex, out List<UpDownItem> downloadItems)
        {
            downloadItems = null;

            // These are the same guards as the upload path, so a module gets both items or neither
            // for the same project state.
            if (!EIPCommon.IsAHRTU(moduleInfo.DeltaModuleId))
                return;

            if (ProjectInfo.IsOpenFromHw)
                return;

            CommRtuIo commRtuIo = new CommRtuIo(nodeInfo, tableIndex);
            UpDownItem upDownItem = new UpDownItem();
            upDownItem.Owner = UpDownItem.UpDownType.EDS_PARAM;
            upDownItem.Name = MultiLanguage.GetString("RtuUpDown", "RTU_HWCONFIG");
            upDownItem.Enable = true;
            upDownItem.Checked = false;
            upDownItem.CommentMessage = "";
            upDownItem.UpDownFunc = new UpDownItem.UpDownHandler(commRtuIo.Download);
            downloadItems = new List<UpDownItem>();
            downloadItems.Add(upDownItem);
        }
    }
}
