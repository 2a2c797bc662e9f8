// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): a slave's distributed-clock operation modes
// (ESI Dc/OpMode) and the one chosen.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace EcEniEngine
{
    public class EcEniSlaveDc
    {
        public class OpMode
        {
            public string Name { get; set; }
            internal uint AssignActivate { get; set; }
        }

        public class DcSettings
        {
            public OpMode OpMode { get; set; }
        }

        internal EcEniSlaveDc(XElement esiDc)
        {
            OpModes = esiDc == null ? new List<OpMode>() : esiDc.Elements("OpMode").Select(m => new OpMode
            {
                Name = (string)m.Element("Name"),
                AssignActivate = EcBaseXMLUtility.ParseHexInt((string)m.Element("AssignActivate") ?? "0", null, null)
            }).ToList();
            Settings = new DcSettings { OpMode = OpModes.FirstOrDefault() };
        }

        public IList<OpMode> OpModes { get; private set; }

        /// <summary>
        /// The settings to edit; they take effect through Write.
        /// </summary>
        public DcSettings Settings { get; private set; }

        /// <summary>
        /// The operation mode written; null while none is.
        /// </summary>
        internal OpMode WrittenOpMode { get; private set; }

        public void Write(DcSettings settings)
        {
            WrittenOpMode = settings.OpMode;
        }
    }
}
