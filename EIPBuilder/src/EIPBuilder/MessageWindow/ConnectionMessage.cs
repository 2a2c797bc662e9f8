/*
 * Holds one row of the connection window. ConnMsgForm shows MsgType, Description, Category,
 * Location and Hint as columns and keeps the whole object in the row's Tag.
 */
namespace EIPBuilder.MessageWindow
{
    /// <summary>
    /// 連線訊息視窗的一筆訊息 (通訊結果)
    /// </summary>
    public class ConnectionMessage
    {
        public enum MessageType
        {
            Error,
            Warning,
            Information
        }

        public MessageType MsgType { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string Location { get; set; }
        public string Hint { get; set; }
        public object Tag { get; set; }
    }
}
