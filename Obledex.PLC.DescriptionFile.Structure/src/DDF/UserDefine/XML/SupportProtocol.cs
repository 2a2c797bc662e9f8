/*
 * Plain holder pairing a long ProtocolId with a string Type.
 */
namespace Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML
{
    internal sealed class SupportProtocol
    {
        public long ProtocolId { get; set; }
        public string Type { get; set; }
    }
}
