using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Description field placed by word and bit position.
    /// </summary>
    public interface IProductDescription
    {
        /// <summary>
        ///     參數名稱
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     參數類型
        /// </summary>
        DataUnit DataUnit { get; }

        /// <summary>
        ///     起始位置
        /// </summary>
        long WordBegin { get; }

        /// <summary>
        ///     二進位起始
        /// </summary>
        long BitBegin { get; }

        /// <summary>
        ///     描述字的大小

        /// </summary>
        long Length { get; }
    }
}
