namespace Obledex.PLC.Common.Interface.ProjectConverter
{
    using Define.Enum;

    /// <summary>
    ///     (程式轉換器)硬體設定基本資訊定義檔/模組規範/參數
    /// </summary>
    public sealed class Param
    {
        /// <summary>
        ///     取得或設定 參數代碼
        /// </summary>
        public uint Param_N { get; set; }

        /// <summary>
        ///     取得或設定 參數預設值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        ///     取得或設定 正規表達式
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        ///     取得或設定 參數長度
        /// </summary>
        public uint Size { get; set; }

        /// <summary>
        ///     取得或設定 參數在 DCP 上設定的項目
        /// </summary>
        public FieldType FieldType { get; set; }

        /// <summary>
        ///     取得或設定 起始位置
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        ///     取得或設定 資料類型
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        ///     取得或設定 監控
        /// </summary>
        public string Monitor { get; set; }

        /// <summary>
        ///     取得或設定 註解
        /// </summary>
        public string[] Comments { get; set; }

        /// <summary>
        ///     取得或設定 位置類型。
        /// </summary>
        public MdsFieldType MdsFieldType { get; set; }

        /// <summary>
        ///     取得或設定 预设值。
        /// </summary>
        public string DefaultValue { get; set; }
    }
}
