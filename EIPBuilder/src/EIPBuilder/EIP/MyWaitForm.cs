namespace EIPBuilder.EIP
{
    /// <summary>
    /// 長時間作業時 SplashScreenManager 顯示的等待視窗
    /// </summary>
    public class MyWaitForm : DevExpress.XtraWaitForm.WaitForm
    {
    }
}
