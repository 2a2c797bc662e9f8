namespace Obledex.PLC.Common.Interface.ProjectConverter
{
    using System.Collections.Generic;
    using Obledex.PLC.Common.Communication.Protocol.AH;
    using Obledex.PLC.Common.Communication.Protocol.AS;
    using Obledex.PLC.ProjectFile.V0003;

    /// <summary>
    ///     (程式轉換器)硬體設定基本資訊定義檔
    /// </summary>
    public sealed class HwDlhwInfo
    {
        /// <summary>
        /// All four lists start empty rather than null, so callers can Add straight away. The
        /// setters still accept null.
        /// </summary>
        public HwDlhwInfo()
        {
            // DeviceList is a separate list, and RowCount is never derived from it. Anyone who
            // fills one of them must update the other.
            ModuleBlockList = new List<ModuleBlock>();
            DeviceList      = new List<Device>();
            SysCommentList  = new List<string>();
            RackList        = new List<Rack>();
        }

        /// <summary>
        ///     取得或設定 設備型態
        /// </summary>
        public DeviceType DeviceType { get; set; }

        /// <summary>
        ///     取得或設定 模組規格define列表
        /// </summary>
        public List<ModuleBlock> ModuleBlockList { get; set; }

        /// <summary>
        ///     取得或設定 硬體檢查
        /// </summary>
        public string HW_Check { get; set; }

        /// <summary>
        ///     取得或設定 設備實例(數量)
        /// </summary>
        public List<Device> DeviceList { get; set; }

        /// <summary>
        ///     取得或設定 檔案版本
        /// </summary>
        public int FileVersion { get; set; }

        /// <summary>
        ///     取得或設定 設備實例數量
        /// </summary>
        public int RowCount { get; set; }

        /// <summary>
        ///     取得或設定 線上驗證碼
        /// </summary>
        public string OnlineCode { get; set; }

        /// <summary>
        ///     取得或設定 同步驗證碼
        /// </summary>
        public int SynchId { get; set; }

        /// <summary>
        ///     取得或設定 系統註解
        /// </summary>
        public List<string> SysCommentList { get; set; }

        /// <summary>
        ///     取得或設定 NIOs數量
        /// </summary>
        public int NIOCount { get; set; }

        /// <summary>
        ///     取得或設定 Rack列表
        /// </summary>
        public List<Rack> RackList { get; set; }

        /// <summary>
        ///     取得或設定 Rack實例
        /// </summary>
        public int RackInst { get; set; }

        /// <summary>
        ///     取得或設定 Rack ID
        /// </summary>
        public string RackId { get; set; }

        /// <summary>
        ///     取得或設定 Rack資訊
        /// </summary>
        public string RackInfo { get; set; }

        /// <summary>
        ///     取得或設定 PLC參數資料大小
        /// </summary>
        public int PLCParameterSize { get; set; }

        /// <summary>
        ///     取得或設定 PLC參數資料
        /// </summary>
        public string PLCParameterData { get; set; }

        /// <summary>
        ///     取得或設定 IO模块大小
        /// </summary>
        public int IOModuleSize { get; set; }

        /// <summary>
        ///     取得或設定 IO模块資料
        /// </summary>
        public string IOModuleData { get; set; }

        /// <summary>
        ///     取得或設定 是否從DUP取出
        /// </summary>
        public bool IsFromDUP { get; set; }

        /// <summary>
        ///     取得或設定 CPU版本
        /// </summary>
        public int CPUVersion { get; set; }

        /// <summary>
        ///     取得或設定 CPU 線上驗證碼
        /// </summary>
        public int OnlineCodeForDup { get; set; }

        /// <summary>
        ///     取得或設定 描述檔版本
        /// </summary>
        public int DDFVersion { get; set; }

        /// <summary>
        ///     取得或設定 CPU 序號
        /// </summary>
        public int CPUSerial { get; set; }
        /// <summary>
        /// AsSeriesInfo and AhSeriesInfo are not created in the constructor, so both stay null
        /// until a caller assigns them.
        /// </summary>
        public AsSeriesInfo AsSeriesInfo { get; set; }
        public AhSeriesInfo AhSeriesInfo { get; set; }
    }
}
