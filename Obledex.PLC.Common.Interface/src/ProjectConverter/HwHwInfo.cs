namespace Obledex.PLC.Common.Interface.ProjectConverter
{
    using System.Collections.Generic;
    using Obledex.PLC.ProjectFile.V0003;

    /// <summary>
    ///     (程式轉換器)硬體設定
    /// </summary>
    public sealed class HwHwInfo
    {
        /// <summary>
        /// All lists start empty, but CpuSlotInfo stays null until it is set.
        /// </summary>
        public HwHwInfo()
        {
            ModuleBlockList = new List<ModuleBlock>();
            ModuleList      = new List<Module>();
            SysCommentList  = new List<string>();
            RackList        = new List<Rack>();
        }

        /// <summary>
        ///     取得或設定 設備型態
        /// </summary>
        public DeviceType DeviceType { get; set; }

        /// <summary>
        ///     取得或設定 CPU資訊
        /// </summary>
        public HwSlotInfo CpuSlotInfo { get; set; }

        /// <summary>
        /// Like DeviceList and RowCount in HwDlhwInfo, ModuleList and ModuleInst, and
        /// SysCommentList and SysCommentCount, are independent values with no sync between them.
        /// </summary>
        public List<ModuleBlock> ModuleBlockList { get; set; }

        /// <summary>
        ///     取得或設定 硬體檢查
        /// </summary>
        public string HW_Check { get; set; }

        /// <summary>
        ///     取得或設定 檔案版本
        /// </summary>
        public int FileVersion { get; set; }

        /// <summary>
        ///     取得或設定 模組實例數
        /// </summary>
        public int ModuleInst { get; set; }

        /// <summary>
        ///     取得或設定 模組列表
        /// </summary>
        public List<Module> ModuleList { get; set; }

        /// <summary>
        ///     取得或設定 線上驗證碼
        /// </summary>
        public string OnlineCode { get; set; }

        /// <summary>
        ///     取得或設定 同步驗證碼
        /// </summary>
        public int SynchId { get; set; }

        /// <summary>
        ///     取得或設定 註釋實例數
        /// </summary>
        public int SysCommentCount { get; set; }

        /// <summary>
        ///     取得或設定 註釋列表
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
        ///     取得或設定 Rack數量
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
        ///     取得或設定 軟體版本
        /// </summary>
        public int SoftwareVersion { get; set; }
    }
}
