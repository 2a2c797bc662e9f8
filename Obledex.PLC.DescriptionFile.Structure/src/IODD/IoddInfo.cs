using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.DescriptionFile.Structure.IODD
{
    /// <inheritdoc />
    public class IoddInfo : IFileInfo
    {
        #region Properties

        /// <inheritdoc />
        public FileTypeCode Type { get; } = FileTypeCode.Iodd;

        #endregion
    }
}
