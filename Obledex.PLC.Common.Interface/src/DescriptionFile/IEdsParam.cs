namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// One parameter from an EDS file; the limits and default are kept as strings.
    /// </summary>
    public interface IEdsParam
    {
        /// <summary>
        /// 單一筆Param
        /// </summary>
        string Key { get; }

        /// <summary>
        /// 序列編號，從1開始往上累加
        /// </summary>
        int Number { get; }

        /// <summary>
        /// 保留字
        /// </summary>
        uint Reserved { get; }

        /// <summary>
        /// 物件路徑大小
        /// </summary>
        uint LinkPathSize { get; }

        /// <summary>
        /// 路徑 EPath Xml
        /// </summary>
        string LinkPath { get; }

        /// <summary>
        /// 描述符 16388
        /// </summary>
        string Descriptor { get; }

        /// <summary>
        /// 參數型態
        /// </summary>
        int DataType { get; }

        /// <summary>
        /// 參數大小 為BYTE數量
        /// </summary>
        uint DataSize { get; }

        /// <summary>
        /// 參數名稱
        /// </summary>
        string ParameterName { get; }

        /// <summary>
        /// 單位值
        /// </summary>
        string UnitsString { get; }

        /// <summary>
        /// 輔助訊息
        /// </summary>
        string HelpString { get; }

        /// <summary>
        /// 最小值
        /// </summary>
        string MinimumValue { get; }

        /// <summary>
        /// 最大值
        /// </summary>
        string MaximumValue { get; }

        /// <summary>
        /// 預設值
        /// </summary>
        string DefaultValue { get; }

        /// <summary>
        /// 縮小化系數
        /// </summary>
        uint ScalingMultiplier { get; }

        /// <summary>
        /// 縮小化除數
        /// </summary>
        uint ScalingDivider { get; }

        /// <summary>
        /// 縮小化基準
        /// </summary>
        uint ScalingBase { get; }

        /// <summary>
        /// 縮小化偏移
        /// </summary>
        int ScalingOffset { get; }

        /// <summary>
        /// The link values belong with the scaling fields above.
        /// </summary>
        uint MultiplierLink { get; }

        uint DivisorLink { get; }

        uint BaseLink { get; }

        int OffsetLink { get; }

        /// <summary>
        /// 小數位數
        /// </summary>
        int DecimalPrecision { get; }

        /// <summary>
        /// 參數國際化名稱
        /// </summary>
        string InternationalParameterName { get; }

        /// <summary>
        /// 單位值國際化翻譯
        /// </summary>
        string InternationalEngineeringUnits { get; }

        /// <summary>
        /// 輔助訊息國際化翻譯
        /// </summary>
        string InternationalHelpString { get; }
    }
}
