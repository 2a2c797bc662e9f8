namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    using Obledex.PLC.Define.Enum;
    using Obledex.PLC.Common.Utility.Extension;

    /// <summary>
    ///     (程式轉換器)硬體設定基本資訊定義檔/DDF 設備型號資料/參數式 Range
    /// </summary>
    public class DdfParameterDeviceRange : IDeviceRangeInformation
    {
        #region Constructor

        /// <summary>
        ///     初始化 <see cref="DdfParameterDeviceRange" /> class
        /// </summary>
        /// <param name="dataType">
        ///     資料類型
        /// </param>
        /// <param name="paramN">
        ///     cpu 起始位址參數代碼
        /// </param>
        /// <param name="cpuStartAddressParamFieldType">
        ///     cpu 起始位址參數類型
        /// </param>
        /// <param name="startValue">
        ///     起始值
        /// </param>
        /// <param name="paramLenN">
        ///     cpu 長度參數代碼
        /// </param>
        /// <param name="size">
        ///     大小
        /// </param>
        public DdfParameterDeviceRange(DataType dataType,
                                       uint paramN,
                                       FieldType cpuStartAddressParamFieldType,
                                       uint startValue,
                                       uint paramLenN,
                                       uint size)
        {
            // paramN is the second argument and paramLenN is the fifth. Swapping them compiles
            // without error, because both are uint.
            DataType                    = dataType;
            CpuStartAddressParamFieldType = cpuStartAddressParamFieldType;
            CpuStartAddressParamN       = paramN;
            LenParamN                   = paramLenN;
            StartValue                  = startValue;
            Size                        = size;
        }
        #endregion

        /// <summary>
        ///     取得 cpu 起始位址參數類型
        /// </summary>
        public FieldType CpuStartAddressParamFieldType { get; }

        /// <summary>
        ///     取得 cpu 起始位址參數代碼
        /// </summary>
        public uint CpuStartAddressParamN { get; }

        /// <summary>
        ///     取得 cpu 長度參數代碼
        /// </summary>
        public uint LenParamN { get; }

        /// <inheritdoc />
        public DataType DataType { get; }

        /// <inheritdoc />
        public uint StartValue { get; }

        /// <inheritdoc />
        public uint Size { get; }

        /// <inheritdoc />
        public uint FillSize => Size;

        /// <inheritdoc />
        public uint WordCountFillSize => Size;

        /// <inheritdoc />
        public override string ToString()
        {
            // This uses the same formatting rules as DdfDeviceRange.ToString, but with a different
            // N/A text.
            if (WordCountFillSize < 1)
            {
                return "N/A (WordCountFillSize too small)";
            }

            var dataTypeName = DataType.GetDisplayName();

            if (WordCountFillSize < 2)
            {
                return $"{dataTypeName}{StartValue}";
            }

            return $"{dataTypeName}{StartValue} - {dataTypeName}{StartValue + WordCountFillSize - 1}";
        }
    }
}
