// Stand-in for the maker's EtherNet/IP session record, written from how the suite calls it: what
// RegisterSession and ForwardOpen learn from the device, handed back by ref and passed on to the
// requests of that session.
using System.Net.Sockets;

namespace Delta.Communication.Protocol.EIPNET.EIP
{
    public struct SessionInfo
    {
        internal TcpClient Client;
        internal uint SessionHandle;
        /// <summary>Connection ids of the class 3 connection that ForwardOpen made: the device chose O->T, we chose T->O.</summary>
        internal uint OTConnectionId;
        internal uint TOConnectionId;
        internal ushort ConnectionSerial;
        internal byte[] ConnectionPath;
    }
}
