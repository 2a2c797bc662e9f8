using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class EdsGroupItem : IEdsGroupItem
    {
        #region Properties

        /// <inheritdoc />
        public int Parameter { get; set; }

        /// <inheritdoc />
        public IEdsParam ParameterEntity { get; set; }

        #endregion
    }
}
