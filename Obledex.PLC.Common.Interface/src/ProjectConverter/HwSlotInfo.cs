namespace Obledex.PLC.Common.Interface.ProjectConverter
{
    /// <summary>
    ///     設備槽位資訊
    /// </summary>
    public sealed class HwSlotInfo
    {
        /// <summary>
        ///     取得或設定 Online/Offline
        /// </summary>
        public string MODE { get; set; }

        /// <summary>
        ///     取得或設定 CPU標籤名稱
        /// </summary>
        public string DeviceLabelCpu { get; set; }

        /// <summary>
        ///     取得或設定 模組標籤名稱
        /// </summary>
        public string DeviceLabelModule { get; set; }

        /// <summary>
        ///     取得或設定 BID
        /// </summary>
        public ushort BID { get; set; }

        /// <summary>
        ///     取得或設定 SID
        /// </summary>
        public ushort SID { get; set; }

        /// <summary>
        ///     取得或設定 模組ID
        /// </summary>
        public int ModuleId { get; set; }

        /// <summary>
        ///     取得或設定 同步物件ID
        /// </summary>
        public int SynchId { get; set; }

        /// <summary>
        ///     取得或設定 站號
        /// </summary>
        public string StationAddress1 { get; set; }

        /// <summary>
        ///     取得或設定 站號2
        /// </summary>
        public string StationAddress2 { get; set; }

        /// <summary>
        ///     取得或設定 IP
        /// </summary>
        public string Ip1 { get; set; }

        /// <summary>
        ///     取得或設定 IP2
        /// </summary>
        public string Ip2 { get; set; }

        /// <summary>
        ///     取得或設定 Mask
        /// </summary>
        public string Mask1 { get; set; }

        /// <summary>
        ///     取得或設定 Mask2
        /// </summary>
        public string Mask2 { get; set; }

        /// <summary>
        ///     取得或設定 Gateway
        /// </summary>
        public string Gateway1 { get; set; }

        /// <summary>
        ///     取得或設定 Gateway2
        /// </summary>
        public string Gateway2 { get; set; }

        /// <summary>
        ///     取得或設定 Dhcp
        /// </summary>
        public string Dhcp1 { get; set; }

        /// <summary>
        ///     取得或設定 Dhcp2
        /// </summary>
        public string Dhcp2 { get; set; }

        /// <summary>
        ///     取得或設定 传输协议
        /// </summary>
        public string Protocol1 { get; set; }

        /// <summary>
        ///     取得或設定 传输协议
        /// </summary>
        public string Protocol2 { get; set; }

        /// <summary>
        ///     取得或設定 重试次数
        /// </summary>
        public string RetryTimes1 { get; set; }

        /// <summary>
        ///     取得或設定 重试次数
        /// </summary>
        public string RetryTimes2 { get; set; }

        /// <summary>
        ///     取得或設定 延迟时间(毫秒)
        /// </summary>
        public string DelayTimeToReplay1 { get; set; }

        /// <summary>
        ///     取得或設定 延迟时间(毫秒)
        /// </summary>
        public string DelayTimeToReplay2 { get; set; }

        /// <summary>
        ///     取得或設定 超时时间(毫秒)
        /// </summary>
        public string Timeout1 { get; set; }

        /// <summary>
        ///     取得或設定 超时时间(毫秒)
        /// </summary>
        public string Timeout2 { get; set; }

        /// <summary>
        /// Every field ending in 1 has a matching field ending in 2. Keep the pairs in step when
        /// adding or renaming fields.
        /// </summary>
        public int CardType1 { get; set; }

        public int CardType2 { get; set; }

        /// <summary>
        ///     取得或設定 鮑率
        /// </summary>
        public int BaudRate1 { get; set; }

        /// <summary>
        ///     取得或設定 鮑率
        /// </summary>
        public int BaudRate2 { get; set; }

        /// <summary>
        ///     取得或設定 通訊格式
        /// </summary>
        public int Format1 { get; set; }

        /// <summary>
        ///     取得或設定 通訊格式
        /// </summary>
        public int Format2 { get; set; }

        /// <summary>
        ///     取得或設定 因為ASMConfig注入 ,ext in有效範圍0~65535
        /// </summary>
        public int ExtInputAddress1 { get; set; }

        /// <summary>
        ///     取得或設定 因為ASMConfig注入 ,ext in有效範圍0~65535
        /// </summary>
        public int ExtInputAddress2 { get; set; }

        /// <summary>
        ///     取得或設定 因為ASMConfig注入,ext out有效範圍0~65535
        /// </summary>
        public int ExtOutputAddress1 { get; set; }

        /// <summary>
        ///     取得或設定 因為ASMConfig注入,ext out有效範圍0~65535
        /// </summary>
        public int ExtOutputAddress2 { get; set; }

        /// <summary>
        ///     取得或設定 AsF-COPM_STATION
        /// </summary>
        public string AsFCopmStation { get; set; }

        /// <summary>
        ///     取得或設定 AsF-COPM_RATE
        /// </summary>
        public string AsFCopmRate { get; set; }

        /// <summary>
        ///     取得或設定 功能卡韌體版本
        /// </summary>
        public int FwVersion { get; set; }

        /// <summary>
        ///     取得或設定 目前功能卡韌體版本
        /// </summary>
        public int CurrentFwVersion { get; set; }

        /// <summary>
        ///     取得或設定 最新功能卡韌體版本
        /// </summary>
        public int LatestFwVersion { get; set; }

        /// <summary>
        ///     取得或設定 輸入位址
        /// </summary>
        public int InputAddr { get; set; }

        /// <summary>
        ///     取得或設定 輸入筆數
        /// </summary>
        public int InputCount { get; set; }

        /// <summary>
        ///     取得或設定 輸出位址
        /// </summary>
        public int OutputAddr { get; set; }

        /// <summary>
        ///     取得或設定 輸出筆數
        /// </summary>
        public int OutputCount { get; set; }

        /// <summary>
        ///     取得或設定 DHCP開關
        /// </summary>
        public int DhcpSW { get; set; }

        /// <summary>
        ///     取得或設定 Tcp keep on true
        /// </summary>
        public int TcpKeepAliveTime { get; set; }

        /// <summary>
        ///     取得或設定 DNS動態取得開關
        /// </summary>
        public int DnsAutoSw { get; set; }

        /// <summary>
        ///     取得或設定 DNS主要伺服器
        /// </summary>
        public string DnsPrimaryServer { get; set; }

        /// <summary>
        ///     取得或設定 DNS次要伺服器
        /// </summary>
        public string DnsSecondryServer { get; set; }

        /// <summary>
        ///     取得或設定 是否支援功能卡槽
        /// </summary>
        public bool IsSupportFunctionCard { get; set; }

        /// <summary>
        ///     取得或設定 功能板CanopenBaudRate
        /// </summary>
        public string CanopenBaudRate { get; set; }

        /// <summary>
        ///     取得或設定 功能板MotionBaudRate
        /// </summary>
        public string MotionBaudRate { get; set; }

        /// <summary>
        ///     取得或設定 功能板CanopenStation
        /// </summary>
        public string CanopenStation { get; set; }
    }
}
