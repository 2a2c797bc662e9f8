/*
 * Describes one device address range from a DDF entry: a data type, a start value and a size, all
 * set once in the constructor and read-only afterwards. Both fill sizes simply return Size, and
 * ToString turns the range into display text built from the data type's display name.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    using Define.Enum;
    using Utility.Extension;

    /// <summary>
    ///     (程式轉換器)硬體設定基本資訊定義檔/DDF 設備型號資料/Range
    /// </summary>
    public class DdfDeviceRange : IDeviceRangeInformation
    {
        #region Constructor

        /// <summary>
        ///     初始化 <see cref="DdfDeviceRange" /> class
        /// </summary>
        /// <param name="dataType">
        ///     資料類型
        /// </param>
        /// <param name="startValue">
        ///     起始值
        /// </param>
        /// <param name="size">
        ///     大小
        /// </param>
        /// <param name="moduleName">
        ///     模組名稱
        /// </param>
        public DdfDeviceRange(DataType dataType, uint startValue, uint size, string moduleName)
        {
            DataType    = dataType;
            StartValue  = startValue;
            Size        = size;
            ModuleName  = moduleName;
        }
        #endregion

        /// <inheritdoc />
        public string ModuleName { get; }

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
            // WordCountFillSize equals Size, so a zero size gives placeholder text instead of a
            // range.
            if (WordCountFillSize < 1)
            {
                return "N/A (Size too small)";
            }

            var dataTypeName = DataType.GetDisplayName();

            if (WordCountFillSize < 2)
            {
                // A size of one names a single address, for example start 100 shows as the display
                // name followed by 100.
                return $"{dataTypeName}{StartValue}";
            }

            // The end address is inclusive: start 100 with size 10 ends at 109 (100 + 10 - 1).
            return $"{dataTypeName}{StartValue} - {dataTypeName}{StartValue + WordCountFillSize - 1}";
        }
    }
}
