// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): slave-to-slave copy links, from the inputs
// of one slave to the outputs of another.
using System.Collections.Generic;

namespace EcEniEngine
{
    public class EcEniSlaveToSlave
    {
        internal class Link
        {
            public EcEniSlave Source;
            public EcEniSlave Destination;
            public uint SrcBitOffs;
            public uint DstBitOffs;
            public uint BitSize;
        }

        private readonly List<Link> _links = new List<Link>();

        internal IEnumerable<Link> Links
        {
            get { return _links; }
        }

        /// <summary>
        /// The offsets count from the start of the source slave's inputs and the destination slave's outputs.
        /// </summary>
        public void ApplyLinkWithRelativeOffsets(EcEniSlave source, EcEniSlave destination, uint srcBitOffs, uint dstBitOffs, uint bitSize)
        {
            _links.Add(new Link { Source = source, Destination = destination, SrcBitOffs = srcBitOffs, DstBitOffs = dstBitOffs, BitSize = bitSize });
        }
    }
}
