/*
 * Read-only pairing of a numeric Id with a ProtocolType value.
 */
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface ISupportProtocol
    {
        ushort Id { get; }
        ProtocolType ProtocolType { get; }
    }
}
