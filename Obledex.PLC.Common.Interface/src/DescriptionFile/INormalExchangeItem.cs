using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// One exchange item placed by word and bit position.
    /// </summary>
    public interface INormalExchangeItem
    {
        /// <summary>
        ///     ID
        /// </summary>
        long ItemId { get; }

        /// <summary>
        ///     名稱
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     英文名稱
        /// </summary>
        string NameENG { get; }

        /// <summary>
        ///     長度類型 (WORD/BIT)
        /// </summary>
        DataUnit DataUnit { get; }

        /// <summary>
        ///     起始字元位置 (BYTE)
        /// </summary>
        long WordBegin { get; }

        /// <summary>
        ///     起始位元位置 (BIT)
        /// </summary>
        long BitBegin { get; }

        /// <summary>
        ///     長度
        /// </summary>
        long Length { get; }
    }
}
