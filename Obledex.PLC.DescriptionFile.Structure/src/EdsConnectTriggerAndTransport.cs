using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class EdsConnectTriggerAndTransport : IEdsConnectTriggerAndTransport
    {
        /// <inheritdoc />
        public int Bit00_SupportedTransportClasses { get; set; }

        /// <inheritdoc />
        public int Bit16_TriggerCyclic { get; set; }

        /// <inheritdoc />
        public int Bit17_TriggerChangeOfState { get; set; }

        /// <inheritdoc />
        public int Bit18_TriggerApplication { get; set; }

        /// <inheritdoc />
        public int Bit19_TriggerReserved { get; set; }

        /// <inheritdoc />
        public int Bit24_ApplicationTypeListenOnly { get; set; }

        /// <inheritdoc />
        public int Bit25_ApplicationTypeInputOnly { get; set; }

        /// <inheritdoc />
        public int Bit26_ApplicationTypeExclusiveOwner { get; set; }

        /// <inheritdoc />
        public int Bit27_ApplicationTypeRedundantOwner { get; set; }

        /// <inheritdoc />
        public int Bit28_Reserved { get; set; }

        /// <inheritdoc />
        public Direction Bit31_Direction { get; set; }
    }
}
