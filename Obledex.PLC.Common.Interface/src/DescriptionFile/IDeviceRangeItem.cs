using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    ///     位置範圍項目
    /// </summary>
    public interface IDeviceRangeItem
    {
        /// <summary>
        ///     參數資料形態
        /// </summary>
        DataType Type { get; }

        /// <summary>
        ///     大小 (單位：Byte)
        /// </summary>
        long Size { get; }

        /// <summary>
        ///     資料內容與空間相差的Byte數
        /// </summary>
        long FillSize { get; }
    }
}
