// Stand-in for the maker's EtherNet/IP forward command, written from how the suite calls it: a CIP
// request (service, path to class, instance and attribute) that the controller passes on to a
// module inside a 0x47 0x01 0x07 request.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Delta.Communication.Protocol.EIPNET.EIP
{
    public class EipFowardCmd
    {
        private byte[] request = new byte[0];

        /// <summary>
        /// Sets the request: the service and the first pathSize bytes of the path segments
        /// (class segment type and class, instance segment type and instance, attribute segment
        /// type and attribute). length is the data length the request announces.
        /// </summary>
        public void EipForwardCmd(int length, int service, int pathSize, int classSegment, int classId,
            int instanceSegment, int instance, int attributeSegment, int attribute)
        {
            byte[] path = { (byte)classSegment, (byte)classId, (byte)instanceSegment, (byte)instance, (byte)attributeSegment, (byte)attribute };
            List<byte> cip = new List<byte> { (byte)service, (byte)(pathSize / 2) };
            cip.AddRange(path.Take(Math.Min(pathSize, path.Length)));
            this.request = cip.ToArray();
        }

        /// <summary>The request followed by len bytes of data.</summary>
        public byte[] Pack(byte[] data, int len)
        {
            return data == null ? this.request.ToArray() : this.request.Concat(data.Take(len)).ToArray();
        }
    }
}
