// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): a slave's CoE init commands (SDO accesses run
// in state transitions), first those of the ESI device, and the object dictionary data type.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace EcEniEngine
{
    public class EcEniSlaveCoe
    {
        public class InitCmd : EcEniSlaveInitCmd
        {
            public uint Index { get; set; }
            public uint SubIndex { get; set; }
            public uint Ccs { get; set; }
            public byte[] Data { get; set; }
            public bool CompleteAccess { get; set; }
        }

        public class OdDataType
        {
            public string Name { get; set; }
            public uint BitSize { get; set; }
        }

        private readonly List<InitCmd> _initCmds = new List<InitCmd>();

        internal EcEniSlaveCoe(XElement esiCoe)
        {
            if (esiCoe == null)
                return;
            foreach (var esi in esiCoe.Elements("InitCmd"))
            {
                var initCmd = new InitCmd
                {
                    Index = EcBaseXMLUtility.ParseHexInt((string)esi.Element("Index"), null, null),
                    SubIndex = EcBaseXMLUtility.ParseHexInt((string)esi.Element("SubIndex") ?? "0", null, null),
                    Ccs = EcBaseXMLUtility.ParseHexInt((string)esi.Element("Ccs") ?? "1", null, null),
                    Data = EcBaseXMLUtility.ParseHexBinary((string)esi.Element("Data")),
                    CompleteAccess = EcBaseXMLUtility.ParseBoolean((string)esi.Attribute("CompleteAccess")),
                    Comment = (string)esi.Element("Comment"),
                };
                initCmd.Transition.AddRange(esi.Elements("Transition").Select(t => EcEniSlaveInitCmd.ETransitionHelper.Parse(t.Value)));
                _initCmds.Add(initCmd);
            }
        }

        public IEnumerable<InitCmd> InitCmds
        {
            get { return _initCmds; }
        }

        public void AddInitCmd(InitCmd initCmd)
        {
            _initCmds.Add(initCmd);
        }

        public void RemoveInitCmd(InitCmd initCmd)
        {
            _initCmds.Remove(initCmd);
        }

        /// <summary>
        /// Puts the command in place of the one with its Index, SubIndex and Ccs.
        /// </summary>
        public void EditInitCmd(InitCmd initCmd)
        {
            var i = _initCmds.FindIndex(c => c.Index == initCmd.Index && c.SubIndex == initCmd.SubIndex && c.Ccs == initCmd.Ccs);
            if (i >= 0)
                _initCmds[i] = initCmd;
        }
    }
}
