using System.Collections.Generic;

namespace EIPBuilder.UpDown
{
    /// <summary>
    /// Gives the up/download window the items of one kind of transfer.
    /// </summary>
    public interface IUpDownItem_Observer
    {
        void CreatUploadItem(out List<UpDownItem> uploadItems);
        void CreatDownloadItem(out List<UpDownItem> downloadItems);
    }
}
