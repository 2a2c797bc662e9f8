// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): one EtherCAT slave, made from its device in an
// ESI file (ports, sync managers, PDOs, mailbox protocols, DC operation modes, slots and modules, dictionary),
// with the settings the program makes on it.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace EcEniEngine
{
    public class EcEniSlave
    {
        public enum EFeature
        {
            DcSupported,
            Mdp,
            Coe,
            Eoe
        }

        public class SlavePort
        {
            public enum PortName
            {
                None,
                A,
                B,
                C,
                D
            }

            public PortName Name { get; private set; }

            internal SlavePort(PortName name)
            {
                Name = name;
            }

            /// <summary>
            /// "A" to "D"; None for anything else.
            /// </summary>
            public static PortName ParseShortName(string name)
            {
                var i = name != null && name.Trim().Length == 1 ? "ABCD".IndexOf(name.Trim()[0]) : -1;
                return i < 0 ? PortName.None : (PortName)(i + 1);
            }
        }

        private readonly XElement _esiDevice;
        private readonly List<SlavePort> _ports = new List<SlavePort>();

        internal EcEniSlave(EcEniDevice device, uint vendorId, uint productCode, uint revisionNo, XElement esiDevice, string lcid)
        {
            Device = device;
            VendorId = vendorId;
            ProductCode = productCode;
            RevisionNo = revisionNo;
            _esiDevice = esiDevice;
            Name = EcEsiManager.LocalizedName(esiDevice, lcid);
            // Each character of Physics that is no blank is a port, A to D in turn.
            Physics = (string)esiDevice.Attribute("Physics") ?? "";
            for (int i = 0; i < Physics.Length && i < 4; i++)
            {
                if (Physics[i] != ' ')
                    _ports.Add(new SlavePort((SlavePort.PortName)(i + 1)));
            }

            PdosData = new EcEniSlavePdo(esiDevice);
            DcData = new EcEniSlaveDc(esiDevice.Element("Dc"));
            MdpData = new EcEniSlaveMdp(this, esiDevice);
            CoeData = new EcEniSlaveCoe(esiDevice.Element("Mailbox")?.Element("CoE"));
            EoeData = new EcEniSlaveEoe();
            XmlSlaveData = new EcEniSlaveXml(esiDevice.Element("Profile"));
            VariablesData = new EcEniSlaveVariables();
        }

        public uint Address { get; set; }
        public string Name { get; set; }
        public EcEniDevice Device { get; private set; }

        public IEnumerable<SlavePort> Ports
        {
            get { return _ports; }
        }

        public EcEniSlaveDc DcData { get; private set; }
        public EcEniSlavePdo PdosData { get; private set; }
        public EcEniSlaveMdp MdpData { get; private set; }
        public EcEniSlaveCoe CoeData { get; private set; }
        public EcEniSlaveEoe EoeData { get; private set; }
        public EcEniSlaveXml XmlSlaveData { get; private set; }
        public EcEniSlaveVariables VariablesData { get; private set; }

        internal uint VendorId { get; private set; }
        internal uint ProductCode { get; private set; }
        internal uint RevisionNo { get; private set; }
        internal string Physics { get; private set; }
        internal EcEniSlave PreviousSlave { get; set; }
        internal SlavePort PreviousPort { get; set; }
        internal bool IsDetachedHcNode { get; private set; }
        internal ushort AutoIncAddr { get; set; }
        internal uint InputBitOffs { get; set; }
        internal uint OutputBitOffs { get; set; }

        /// <summary>
        /// Adds the slave to its device as a hot-connect node that hangs on no port.
        /// </summary>
        public void AddAsDetachedHcNode()
        {
            IsDetachedHcNode = true;
            Device.AddDetached(this);
        }

        public bool IsSupported(EFeature feature)
        {
            var mailbox = _esiDevice.Element("Mailbox");
            switch (feature)
            {
                case EFeature.DcSupported:
                    return DcData.OpModes.Count > 0;
                case EFeature.Mdp:
                    return MdpData.SlotModulePairs.Any();
                case EFeature.Coe:
                    return mailbox != null && mailbox.Element("CoE") != null;
                default:
                    return mailbox != null && mailbox.Element("EoE") != null;
            }
        }
    }
}
