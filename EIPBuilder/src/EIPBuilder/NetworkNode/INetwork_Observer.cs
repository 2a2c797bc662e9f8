namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// 網路資料 (節點, 線路, 連線) 改變時被通知的畫面
    /// </summary>
    public interface INetwork_Observer
    {
        void NetworkDataChanged(NwEventArgs e);
    }
}
