/*
 * Builds the backup entries offered in the upload and download lists, each bound to a new
 * CommEdsBackup's Upload or Download method. The download entry depends on
 * CommEdsBackup.CanDownload, which decides both whether an entry is offered and whether it is
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EIPBuilder.NetworkNode;
using EIPBuilder.UpDown.Communication;
using EIPBuilder.Utility;
using System.Windows.Forms;
using Resource.Resx;
using DevExpress.XtraEditors;
using EIPBuilder.ToolManager;
using EIPBuilder.Parameter.Eds;
using Delta.IO;

namespace EIPBuilder.UpDown.Items
{
    class BackupUpDownItem_Observer : IUpDownItem_Observer
    {
        /// <summary>
        /// The upload entry is always offered, enabled and unchecked, with an empty comment.
        /// </summary>
        public void CreatUploadItem(out List<UpDownItem> uploadItems)
        {
            CommEdsBackup commEdsBackup = new CommEdsBackup();
            UpDownItem upDownItem = new UpDownItem();
            upDownItem.Owner = UpDownItem.UpDownType.BACK_PARAM;
            upDownItem.Name = MultiLanguage.GetString("EdsParam", "BACKUP");
            upDownItem.Enable = true;
            upDownItem.Checked = false;
            upDownItem.CommentMessage = "";
            upDownItem.UpDownFunc = commEdsBackup.Upload;
            // Add to List
            uploadItems = new List<UpDownItem>();
            uploadItems.Add(upDownItem);
        }

        public void CreatDownloadItem(out List<UpDownItem> downloadItems)
        {
            downloadItems = null;

            bool isAmountOverLimit;
            UInt16 maxConn;

            // When the file is missing or empty, no entry is built and downloadItems stays null. A
            // file that is over the limit still yields an entry so that the limit can be shown.
            if (!CommEdsBackup.CanDownload(out isAmountOverLimit, out maxConn) && !isAmountOverLimit)
            {
                return;
            }

            CommEdsBackup commEdsBackup = new CommEdsBackup();
            UpDownItem upDownItem = new UpDownItem();
            upDownItem.Owner = UpDownItem.UpDownType.BACK_PARAM;
            upDownItem.Name = MultiLanguage.GetString("EdsParam", "BACKUP");
            upDownItem.Checked = false;

            // Over the limit, the entry is disabled and {@Max} in the localized message is
            // replaced by maxConn, for example 6.
            if (!isAmountOverLimit)
            {
                upDownItem.Enable = true;
                upDownItem.CommentMessage = "";
            }
            else
            {
                upDownItem.Enable = false;
                upDownItem.CommentMessage = MultiLanguage.GetString("EdsParam", "PARAM_OVER_LIMIT").Replace("{@Max}", maxConn.ToString());
            }
            upDownItem.UpDownFunc = commEdsBackup.Download;
            // Add to List
            downloadItems = new List<UpDownItem>();
            downloadItems.Add(upDownItem);
        }
    }
}
