/*
 * Lets screens add and remove themselves as observers. NotifyObservers_DataChange passes one
 * NwEventArgs on to the registered observers.
 */
namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// 網路資料的來源 (BaseOperator), 資料改變時通知已註冊的 INetwork_Observer
    /// </summary>
    public interface INetwork_Subjectcs
    {
        void RegisterObserver(INetwork_Observer o);
        void RemoveObserver(INetwork_Observer o);
        void NotifyObservers_DataChange(NwEventArgs e);
    }
}
