using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{

    /// <inheritdoc />
    internal sealed class Dlr : IDlr
    {
        #region Properties

        /// <inheritdoc />
        public string RingSupervisorCapabl { get; set; }

        #endregion
    }
}
