namespace EIPBuilder.EIP
{
    /// <summary>
    /// 由主視窗 (IMainForm_Subject) 通知的畫面: 上下載, 監控, 存檔, 關閉, 檢查與編輯指令
    /// </summary>
    public interface IMainForm_Observer
    {
        void BeforeLaunchUpDownForm(bool isupload);
        void BeforeMonitor(out bool cancel);
        void Monitor();
        void UnMonitor();
        void SaveToFile();
        void MainFormClosing(out bool cancel);
        bool Check();
        void Delete();
        void Copy();
        void Paste();
        void Cut();
    }
}
