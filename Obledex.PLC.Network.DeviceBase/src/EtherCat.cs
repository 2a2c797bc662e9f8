/*
 * Declares an EtherCat protocol derived from ProtocolBase, with read-only EsiInfo and an internal
 * Reload whose body is empty.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.Network.DeviceBase
{
    public sealed class EtherCat : ProtocolBase
    {
        #region Constructor

        public EtherCat()
        {
        }

        #endregion Constructor

        #region Property

        public IEsiInfo EsiInfo { get; }

        internal void Reload() { }

        #endregion Property
    }
}
