using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class TcpIpInterface : ITcpIpInterface
    {
        #region Properties

        /// <inheritdoc />
        public uint? MaxInst { get; set; }

        #endregion
    }
}
