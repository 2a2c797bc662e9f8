/*
 * Plain holder pairing a long PortId with a string Type.
 */
namespace Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML
{
    internal sealed class PhysicalPort
    {
        public long PortId { get; set; }
        public string Type { get; set; }
    }
}
