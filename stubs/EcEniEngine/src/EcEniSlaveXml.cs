// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): type-specific slave data, the objects and data
// types of the object dictionary in the slave's ESI device (Profile/Dictionary).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace EcEniEngine
{
    public class EcEniSlaveXml
    {
        public class SubEntry
        {
            public string Name { get; internal set; }
            internal string Value { get; set; }
        }

        public class Entry
        {
            public string Name { get; internal set; }
            public IList<SubEntry> SubEntries { get; internal set; }
        }

        private readonly XElement _dictionary;

        internal EcEniSlaveXml(XElement esiProfile)
        {
            _dictionary = esiProfile == null ? null : esiProfile.Element("Dictionary");
            var objects = _dictionary == null ? null : _dictionary.Element("Objects");
            Entries = objects == null ? new List<Entry>() : objects.Elements("Object").Select(o => new Entry
            {
                Name = (string)o.Element("Name"),
                SubEntries = o.Elements("Info").Elements("SubItem").Select(s => new SubEntry { Name = (string)s.Element("Name") }).ToList()
            }).ToList();
        }

        public bool IsSupported
        {
            get { return _dictionary != null; }
        }

        public IList<Entry> Entries { get; private set; }

        public void Write(SubEntry subEntry, string value)
        {
            subEntry.Value = value;
        }

        public IEnumerable<EcEniSlaveCoe.OdDataType> GetDataTypes()
        {
            var types = _dictionary == null ? null : _dictionary.Element("DataTypes");
            if (types == null)
                return new EcEniSlaveCoe.OdDataType[0];
            return types.Elements("DataType").Select(t => new EcEniSlaveCoe.OdDataType
            {
                Name = (string)t.Element("Name"),
                BitSize = EcBaseXMLUtility.ParseHexInt((string)t.Element("BitSize"), null, null)
            }).ToList();
        }
    }
}
