using EIPBuilder.NetworkNode;

namespace EIPBuilder.UpDown
{
    /// <summary>
    /// Collects the items of its observers for each module of the network.
    /// </summary>
    public interface IGeneralUpDownItem_Subject
    {
        void RegisterObserver(IGeneralUpDownItem_Observer o);
        void RemoveObserver(IGeneralUpDownItem_Observer o);
        void NotifyObservers_CreatUploadItem(NodeInfo nodeInfo, ModuleInfo moduleInfo);
        void NotifyObservers_CreatDownloadItem(NodeInfo nodeInfo, ModuleInfo moduleInfo);
    }
}
