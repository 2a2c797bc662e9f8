/*
 * Records one coil from a status monitor round's forced-coil list, with its address and coil
 * status.
 */
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// A forced coil.
    /// </summary>
    public class AsForceCoil
    {
        public uint Address { get; set; }

        public CoilStatus Status { get; set; }
    }
}
