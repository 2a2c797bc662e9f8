namespace Obledex.PLC.Common.Interface.ProjectConverter
{
    using System.Collections.Generic;
    using Obledex.PLC.ProjectFile.V0003;

    /// <summary>
    ///     (程式轉換器)晶片Modbus參數檔區塊參數檔區塊_Port資訊
    /// </summary>
    public sealed class HwExPortInfo
    {
        /// <summary>
        /// Count is a stored value, never computed from BlockList.Count. Code that adds blocks must
        /// keep the two in step.
        /// </summary>
        public HwExPortInfo()
        {
            BlockList = new List<HwExBlockInfo>();
        }

        /// <summary>
        ///     取得或設定 Port編號
        /// </summary>
        public ushort Index { get; set; }

        /// <summary>
        ///     取得或設定 通訊模式
        /// </summary>
        public ProtocolType ProtocolType { get; set; }

        /// <summary>
        ///     取得或設定 設備運作模式
        /// </summary>
        public DataExchangeMode Mode { get; set; }

        /// <summary>
        ///     取得或設定 啟用自動掃瞄
        /// </summary>
        public bool IsAutoScan { get; set; }

        /// <summary>
        ///     取得或設定 參數檔區塊數
        /// </summary>
        public ushort Count { get; set; }

        /// <summary>
        ///     取得或設定 參數檔區塊清單
        /// </summary>
        public List<HwExBlockInfo> BlockList { get; set; }
    }
}
