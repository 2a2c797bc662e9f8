namespace Obledex.PLC.Common.Interface.ProjectConverter
{
    /// <summary>
    ///     (程式轉換器)硬體設定基本資訊定義檔/Rack資訊
    /// </summary>
    public sealed class Rack
    {
        /// <summary>
        ///     取得或設定 Rack編號
        /// </summary>
        public ushort Number { get; set; }

        /// <summary>
        ///     取得或設定  包含Main Base Unit, Power Supply Unit, CPU等模組的槽位編號
        /// </summary>
        public ushort RackId { get; set; }

        /// <summary>
        ///     取得或設定 簡稱 ,ex: Main、Ext1
        /// </summary>
        public string AbbrName { get; set; }

        /// <summary>
        ///     取得或設定 註釋
        /// </summary>
        public string Comment { get; set; }
    }
}
