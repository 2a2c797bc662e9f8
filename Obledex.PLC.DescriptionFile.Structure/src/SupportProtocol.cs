/*
 * Links an entry id to one protocol type.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class SupportProtocol : ISupportProtocol
    {
        public ushort Id { get; set; }
        public ProtocolType ProtocolType { get; set; }
    }
}
