/*
 * Builds the backup-parameter transfer items, each bound to the Upload or Download method of a new
 * CommEdsBackup. The upload and the parameterless download act only when ProjectInfo.IsOpenFromHw
 * is set. The parameterless download hands its per-node overload to UnderDeviceUpDownItem. Each
 * method leaves its out list null when it declines to build an item.
 */
using System.Collections.Generic;
using System.Text;
using EIPBuilder.UpDown.Communication;
using System.IO;
using EIPBuilder.Utility;
using EIPBuilder.NetworkNode;
using EIPBuilder.Parameter;
using EIPBuilder.UpDown.Items;

namespace EIPBuilder.UpDown.Items
{
    class BackupUpDownItemObserver : IUpDownItem_Observer
    {
        public void CreatDownloadItem(NodeInfo nodeInfo, ModuleInfo moduleInfo, out List<UpDownItem> downloadItems)
        {
            // Null stays the result on each early return below: a null path, a file not on disk,
            // or a description file EdsParam does not support.
            downloadItems = null;

            if (moduleInfo.DescFilePath == null) { return; }
            if (File.Exists(moduleInfo.DescFilePath) == false) { return; }
            if (EdsParam.IsSupported(moduleInfo.DescFilePath) == false) { return; }
            CommEdsBackup accEip = new CommEdsBackup();
            UpDownItem item = new UpDownItem(Resource.Resx.MultiLanguage.GetString("EdsParam","BACKUP"), UpDownItem.UpDownType.BACK_PARAM, accEip.Download);
            // The per-node item carries its node and module, while the upload item sets neither.
            item.NodeInfo = nodeInfo;
            item.ModuleInfo = moduleInfo;
            downloadItems = new List<UpDownItem>();
            downloadItems.Add(item);
        }

        public void CreatUploadItem(out List<UpDownItem> uploadItems)
        {
            uploadItems = null;
            if (ProjectInfo.IsOpenFromHw == false) return;
            CommEdsBackup accEip = new CommEdsBackup();
            UpDownItem item = new UpDownItem(Resource.Resx.MultiLanguage.GetString("EdsParam","BACKUP"), UpDownItem.UpDownType.BACK_PARAM, accEip.Upload);
            uploadItems = new List<UpDownItem>();
            uploadItems.Add(item);
        }

        public void CreatDownloadItem(out List<UpDownItem> downloadItems)
        {
            downloadItems = null;
            if (ProjectInfo.IsOpenFromHw == false) return;
            UnderDeviceUpDownItem underDevOb = new UnderDeviceUpDownItem();
            downloadItems = new List<UpDownItem>();
            // The list is created first because it is passed by ref, with the per-node overload as
            // the callback.
            underDevOb.GetUpDownItem(ref downloadItems, CreatDownloadItem);
        }
    }
}
