using System.Collections.Generic;
using EIPBuilder.NetworkNode;

namespace EIPBuilder.UpDown
{
    /// <summary>
    /// Gives the items of one kind of transfer for one module of a station; tableIndex counts the
    /// tables of the module across the observers.
    /// </summary>
    public interface IGeneralUpDownItem_Observer
    {
        void CreatUploadItem(NodeInfo nodeInfo, ModuleInfo moduleInfo, ref int tableIndex, out List<UpDownItem> uploadItems);
        void CreatDownloadItem(NodeInfo nodeInfo, ModuleInfo moduleInfo, ref int tableIndex, out List<UpDownItem> downloadItems);
    }
}
