namespace Obledex.PLC.Common.Interface.ProjectConverter
{
    using System.Net;
    using Define.Enum;
    using Obledex.PLC.ProjectFile.V0003;

    /// <summary>
    ///     (程式轉換器)晶片Modbus參數檔區塊_參數檔區塊資訊
    /// </summary>
    public sealed class HwExBlockInfo
    {
        /// <summary>
        ///     取得或設定 啟用排程
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        ///     取得或設定 運作週期(ms)
        /// </summary>
        public uint IntervalTime { get; set; }

        /// <summary>
        ///     取得或設定 逾時時間(ms)
        /// </summary>
        public ushort Timeout { get; set; }

        /// <summary>
        ///     取得或設定 站号
        /// </summary>
        public uint StationAddr { get; set; }

        /// <summary>
        ///     取得或設定 IP
        /// </summary>
        public IPAddress RemoteIp { get; set; }

        /// <summary>
        ///     取得或設定 設備型號
        /// </summary>
        public DeviceType DeviceTypeCode { get; set; }

        /// <summary>
        ///     取得或設定 接收位址(預設載入 ModuleBlock.getData("modbus_in_address_0"))
        /// </summary>
        public uint InAddress { get; set; }

        /// <summary>
        ///     取得或設定 Master模式，讀取目標設備位址(依據所選的型態，修改成相對的D或X位址)
        /// </summary>
        public uint ReadAddress { get; set; }

        /// <summary>
        ///     取得或設定 Master模式，讀取長度
        /// </summary>
        public ushort ReadAmount { get; set; }

        /// <summary>
        ///     取得或設定 Master模式，Modbus讀取功能碼
        /// </summary>
        public ushort ReadFunctionCode { get; set; }

        /// <summary>
        ///     取得或設定 發送位址(預設載入 ModuleBlock.getData("modbus_out_address_0"))
        /// </summary>
        public uint OutAddress { get; set; }

        /// <summary>
        ///     取得或設定 Master模式，寫入目標設備位址(依據所選的型態，修改成相對的D或X位址)
        /// </summary>
        public uint WriteAddress { get; set; }

        /// <summary>
        ///     取得或設定 Master模式，寫入長度
        /// </summary>
        public ushort WriteAmount { get; set; }

        /// <summary>
        ///     取得或設定 Master模式，Modbus寫入功能碼
        /// </summary>
        public ushort WriteFunctionCode { get; set; }

        /// <summary>
        ///     取得或設定 Modbus類型
        /// </summary>
        public ushort AddrType { get; set; }

        /// <summary>
        ///     取得或設定 Modbus讀取類型
        /// </summary>
        public RegisterType ReadType { get; set; }

        /// <summary>
        ///     取得或設定 Modbus寫入類型
        /// </summary>
        public RegisterType WriteType { get; set; }

        /// <summary>
        ///     取得或設定 啟用寫入讀取
        /// </summary>
        public bool RwEnabled { get; set; }
    }
}
