namespace EIPBuilder.NetworkNode
{
    /// <summary>
    /// 監控時網路圖上 LED 的狀態碼 (裝置回傳的 MS/NS 燈號: 0 滅, 1 綠, 2 綠閃, 3 紅閃, 4 紅)
    /// </summary>
    public enum LedStatus
    {
        OFF = 0,
        GREEN = 1,
        GREEN_FLASH = 2,
        RED_FLASH = 3,
        RED = 4,
        UNKNOW = 5
    }
}
