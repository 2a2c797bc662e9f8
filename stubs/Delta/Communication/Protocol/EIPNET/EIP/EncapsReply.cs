// Stand-in for the maker's EtherNet/IP reply record, written from how the suite calls it.
namespace Delta.Communication.Protocol.EIPNET.EIP
{
    public class EncapsReply
    {
        /// <summary>
        /// The data part of the encapsulation reply, after its 24-byte header. For a connected
        /// request: interface handle, timeout, the two items and the sequence count take bytes
        /// 0-21, then come the reply service (22), a reserved byte (23), the general status (24),
        /// the size of the additional status (25) and the reply data (26 on).
        /// </summary>
        public byte[] EncapsData;

        /// <summary>The CIP general status of a connected reply (byte 24); 0xFF when the reply is too short.</summary>
        public byte CipStatus
        {
            get { return EncapsData != null && EncapsData.Length > 24 ? EncapsData[24] : (byte)0xFF; }
        }
    }
}
