/*
 * Holds one row of the checking window: its severity, text fields and an Owner that
 * CheckingMsgForm calls on double-click. A null Owner makes the double-click do nothing.
 */
namespace EIPBuilder.MessageWindow
{
    /// <summary>
    /// 檢查視窗的一筆訊息; 雙擊時交給 Owner 處理
    /// </summary>
    public class CheckingMessage
    {
        public enum MessageType
        {
            Error,
            Warning,
            Information
        }

        public ICheckingMsg_Observer Owner { get; set; }
        public MessageType MsgType { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string Location { get; set; }
        public string Hint { get; set; }
        public object Tag { get; set; }
    }
}
