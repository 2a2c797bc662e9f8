using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    ///     設備範圍訊息
    /// </summary>
    public interface IDeviceRangeInformation
    {
        /// <summary>
        ///     參數資料形態
        /// </summary>
        DataType DataType { get; }

        /// <summary>
        ///     設備起始值
        /// </summary>
        uint StartValue { get; }

        /// <summary>
        ///     大小 (單位：Byte)
        /// </summary>
        uint Size { get; }

        /// <summary>
        ///     資料內容與空間相差的Byte數
        /// </summary>
        uint FillSize { get; }

        /// <summary>
        ///     (WORD) (若FMOV U1062 U1012 K200 H所存放之位址與暫存器的型態不為Word coun，則會資料填充到指定長度(奇數或偶數)，讀/寫範圍將會有可能重疊對方DdfParameter設定值)
        /// </summary>
        uint WordCountFillSize { get; }
    }
}
