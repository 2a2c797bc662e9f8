namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// 監控時網路圖上 LED 的狀態碼 (裝置回傳的 MS/NS 燈號: 0 滅, 1 綠, 2 綠閃, 3 紅閃, 4 紅)
    /// </summary>
    public enum LedStatus
    {
        GREEN = 1,
        RED = 4,
        UNKNOW = 5
    }
}
