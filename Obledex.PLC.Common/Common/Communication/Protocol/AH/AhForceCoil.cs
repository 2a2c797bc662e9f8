/*
 * Pairs a forced coil's address with its CoilStatus; plain settable data with no logic.
 */
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// A forced coil.
    /// </summary>
    public class AhForceCoil
    {
        public uint Address { get; set; }

        public CoilStatus Status { get; set; }
    }
}
