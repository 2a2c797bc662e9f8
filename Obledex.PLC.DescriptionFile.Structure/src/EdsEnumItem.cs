using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class EdsEnumItem : IEdsEnumItem
    {
        #region Properties

        /// <inheritdoc />
        public uint Enum { get; set; }

        /// <inheritdoc />
        public string EnumString { get; set; }

        #endregion
    }
}
