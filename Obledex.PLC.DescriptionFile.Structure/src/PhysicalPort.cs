/*
 * Describes one physical port by id and interface type; its data-exchange, protocol and
 * function-card lists start null until assigned.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;
using System.Collections.Generic;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class PhysicalPort : IPhysicalPort
    {
        public ushort Id { get; set; }
        public InterfaceType Type { get; set; }
        public IReadOnlyList<IDataExchange> DataExchangeList { get; set; }
        public IReadOnlyList<ISupportProtocol> SupportProtocolList { get; set; }
        public IReadOnlyList<IFunctionCard> FunctionCardList { get; set; }
    }
}
