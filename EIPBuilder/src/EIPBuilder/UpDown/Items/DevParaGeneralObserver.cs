/*
 * Offers one EDS parameter transfer item per module, for upload and for download. Each method
 * leaves the out list null unless the module has a description file path, that file exists on
 * disk, and EdsParam.IsSupported accepts it. When all three checks pass, the method builds one
 * enabled, unchecked item whose handler is bound to a new CommEdsParam for that node and module.
 * tableIndex is taken by ref, but neither method reads or changes it.
 */
using System.Collections.Generic;
using System.Text;

using System.IO;

using Resource.Resx;

using EIPBuilder.NetworkNode;
using EIPBuilder.EIP;
using EIPBuilder.Utility;
using EIPBuilder.Parameter;

using EIPBuilder.UpDown.Communication;

namespace EIPBuilder.UpDown.Items
{
    class DevParaGeneralObserver : IGeneralUpDownItem_Observer
    {
        public void CreatUploadItem(NodeInfo nodeInfo, ModuleInfo moduleInfo, ref int tableIndex, out List<UpDownItem> uploadItems)
        {
            // Null stands for "no item for this module", so callers must accept a null list.
            uploadItems = null;

            //非從EDS來的模組....ex:3台X311H,一台為EDS,兩台其他模組，檔名抓不到時會產生多個Null的Directory
            if (moduleInfo.DescFilePath == null)
                return;

            if (!File.Exists(moduleInfo.DescFilePath))
                return;

            if (!EdsParam.IsSupported(moduleInfo.DescFilePath))
                return;

            // Each call makes its own CommEdsParam, so the upload and download items share no
            // transfer state.
            CommEdsParam commEdsParam = new CommEdsParam(nodeInfo, moduleInfo);
            UpDownItem upDownItem = new UpDownItem();
            upDownItem.Owner = UpDownItem.UpDownType.EDS_PARAM;
            upDownItem.Name = MultiLanguage.GetString("EdsParam", "EDS_PARAM_UPDOWN");
            upDownItem.Enable = true;
            upDownItem.Checked = false;
            upDownItem.CommentMessage = "";
            // Assigned with = rather than +=, so the item carries exactly this one handler.
            upDownItem.UpDownFunc = new UpDownItem.UpDownHandler(commEdsParam.Upload);
            uploadItems = new List<UpDownItem>();
            uploadItems.Add(upDownItem);
        }

        public void CreatDownloadItem(NodeInfo nodeInfo, ModuleInfo moduleInfo, ref int tableIndex, out List<UpDownItem> downloadItems)
        {
            downloadItems = null;

            // These are the same three guards as the upload path, so with an unchanged file a
            // module gets both items or neither.
            if (moduleInfo.DescFilePath == null)
                return;

            if (!File.Exists(moduleInfo.DescFilePath))
                return;

            if (!EdsParam.IsSupported(moduleInfo.DescFilePath))
                return;

            CommEdsParam commEdsParam = new CommEdsParam(nodeInfo, moduleInfo);
            UpDownItem upDownItem = new UpDownItem();
            upDownItem.Owner = UpDownItem.UpDownType.EDS_PARAM;
            upDownItem.Name = MultiLanguage.GetString("EdsParam", "EDS_PARAM_UPDOWN");
            upDownItem.Enable = true;
            upDownItem.Checked = false;
            upDownItem.CommentMessage = "";
            upDownItem.UpDownFunc = new UpDownItem.UpDownHandler(commEdsParam.Download);
            downloadItems = new List<UpDownItem>();
            downloadItems.Add(upDownItem);
        }
    }
}
