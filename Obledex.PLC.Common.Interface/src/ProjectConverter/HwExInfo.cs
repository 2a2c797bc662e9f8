namespace Obledex.PLC.Common.Interface.ProjectConverter
{
    using System.Collections.Generic;
    using Obledex.PLC.ProjectFile.V0003;

    /// <summary>
    ///     (程式轉換器)晶片Modbus參數檔區塊_參數檔區塊
    /// </summary>
    public sealed class HwExInfo
    {
        /// <summary>
        /// PortList starts empty, and IsFromParaFile is false until a caller reads a parameter
        /// file.
        /// </summary>
        public HwExInfo()
        {
            IsFromParaFile = false;
            PortList       = new List<HwExPortInfo>();
        }

        /// <summary>
        ///     取得或設定 設備型號
        /// </summary>
        public DeviceType DeviceType { get; set; }

        /// <summary>
        ///     取得或設定 主站裝置型號
        /// </summary>
        public string MasterDeviceType { get; set; }

        /// <summary>
        ///     取得或設定 是否從讀取參數檔取得
        /// </summary>
        public bool IsFromParaFile { get; set; }

        /// <summary>
        ///     取得或設定 Port詳細資訊
        /// </summary>
        public List<HwExPortInfo> PortList { get; set; }
    }
}
