/*
 * Holds one row of the output window. OutputMsgForm puts Owner in the first column, where the
 * other windows show a severity.
 */
namespace EIPBuilder.MessageWindow
{
    /// <summary>
    /// 輸出視窗的一筆訊息; Owner 是產生訊息的功能名稱
    /// </summary>
    public class OutputMessage
    {
        public string Owner { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string Location { get; set; }
        public string Hint { get; set; }
        public object Tag { get; set; }
    }
}
