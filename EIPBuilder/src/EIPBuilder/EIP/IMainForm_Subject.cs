/*
 * Declares the main window's side of an observer pairing: observers are registered and removed,
 * and each NotifyObservers_ method passes one main-window event on to them. The two out-parameter
 * methods report a cancel flag back to the caller, and MainFormClosed has no matching method on
 * IMainForm_Observer.
 */
namespace EIPBuilder.EIP
{
    /// <summary>
    /// 主視窗: 註冊 IMainForm_Observer 並通知它們
    /// </summary>
    public interface IMainForm_Subject
    {
        void RegisterObserver(IMainForm_Observer o);
        void RemoveObserver(IMainForm_Observer o);
        void NotifyObservers_BeforeLaunchUpDownForm(bool isupload);
        void NotifyObservers_BeforeMonitor(out bool cancel);
        void NotifyObservers_Monitor();
        void NotifyObservers_UnMonitor();
        void NotifyObservers_SaveToFile();
        void NotifyObservers_MainFormClosing(out bool cancel);
        void NotifyObservers_MainFormClosed();
        void NotifyObservers_Check();
        void NotifyObservers_Delete();
        void NotifyObservers_Copy();
        void NotifyObservers_Paste();
        void NotifyObservers_Cut();
    }
}
