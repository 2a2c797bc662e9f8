namespace EIPBuilder.UpDown
{
    /// <summary>
    /// The up/download window, which collects the items of its observers.
    /// </summary>
    public interface IUpDownItem_Subject
    {
        void RegisterObserver(IUpDownItem_Observer o);
        void RemoveObserver(IUpDownItem_Observer o);
        void NotifyObservers_CreatUploadItem();
        void NotifyObservers_CreatDownloadItem();
    }
}
