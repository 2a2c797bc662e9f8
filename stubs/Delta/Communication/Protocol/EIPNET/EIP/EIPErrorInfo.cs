// Stand-in for the maker's CIP status record, written from how the suite calls it: the name and
// description of a CIP general status that EIPCommLib.ReadStatus gives.
namespace Delta.Communication.Protocol.EIPNET.EIP
{
    public class EIPErrorInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
