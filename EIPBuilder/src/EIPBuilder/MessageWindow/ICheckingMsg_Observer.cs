/*
 * Receives the checking message that the user double-clicked in CheckingMsgForm.
 */
namespace EIPBuilder.MessageWindow
{
    /// <summary>
    /// 產生檢查訊息的畫面: 使用者雙擊訊息時被通知
    /// </summary>
    public interface ICheckingMsg_Observer
    {
        void CheckingMessageDoubleClick(CheckingMessage message);
    }
}
