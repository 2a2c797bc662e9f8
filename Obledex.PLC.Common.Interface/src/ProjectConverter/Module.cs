namespace Obledex.PLC.Common.Interface.ProjectConverter
{
    using Define.Enum;

    /// <summary>
    ///     (程式轉換器)硬體設定_模組資訊
    /// </summary>
    public sealed class Module
    {
        /// <summary>
        ///     取得或設定 裝置自編號
        /// </summary>
        public uint Number { get; set; }

        /// <summary>
        ///     取得或設定 模組運作狀態
        /// </summary>
        public AhModuleStatus Status { get; set; }

        /// <summary>
        ///     取得或設定 BID
        /// </summary>
        public ushort BID { get; set; }

        /// <summary>
        ///     取得或設定 SID
        /// </summary>
        public ushort SID { get; set; }

        /// <summary>
        ///     取得或設定 模組名稱
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        ///     取得或設定 模組ID
        /// </summary>
        public int ModuleId { get; set; }

        /// <summary>
        ///     取得或設定 同步驗證碼
        /// </summary>
        public uint SyncId { get; set; }

        /// <summary>
        ///     取得或設定 模組版本
        /// </summary>
        public int ModuleVersion { get; set; }

        /// <summary>
        ///     取得或設定 模組接收資料類型
        /// </summary>
        public DataType InputDataType { get; set; }

        /// <summary>
        ///     取得或設定 模組接收位址
        /// </summary>
        public uint InputAddress { get; set; }

        /// <summary>
        ///     取得或設定 模組接收長度
        /// </summary>
        public uint InputLength { get; set; }

        /// <summary>
        ///     取得或設定 模組發送資料類型
        /// </summary>
        public DataType OutputDataType { get; set; }

        /// <summary>
        ///     取得或設定 模組發送位址
        /// </summary>
        public uint OutputAddress { get; set; }

        /// <summary>
        ///     取得或設定 模組發送長度
        /// </summary>
        public uint OutputLength { get; set; }

        /// <summary>
        ///     取得或設定 模組註釋
        /// </summary>
        public string Comment { get; set; }
    }
}
