/*
 * Exposes a module's device range and its normal exchange items. Input and output are each given
 * both as full items and as text-only items, along with an IEC representation flag.
 */
using Obledex.PLC.Define.Protocol.HWCONFIG;
using Obledex.PLC.Network.DeviceBase.Protocols.HWCONFIG.NormalExchange;
using System.Collections.Generic;

namespace Obledex.PLC.Network.DeviceBase
{
    public interface IRegister
    {
        DeviceRange DeviceRange { get; }

        IEnumerable<NormalExchangeItem> NormalExchangeInputList { get; }
        IEnumerable<NormalExchangeItem> NormalExchangeOutputList { get; }

        IEnumerable<NormalExchangeTextOnlyItem> NormalExchangeInputTextOnlyList { get; }
        IEnumerable<NormalExchangeTextOnlyItem> NormalExchangeOutputTextOnlyList { get; }

        bool UseIecRepresentation { get; }
    }
}
