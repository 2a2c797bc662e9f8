// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): a slave's sync managers and PDOs (RxPdo are
// outputs, TxPdo inputs), read from its ESI device, and which PDO is assigned to which sync manager.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace EcEniEngine
{
    public class EcEniSlavePdo
    {
        public class PdoEntry
        {
            public uint Index { get; set; }
            public uint? Subindex { get; set; }
            public uint BitLen { get; set; }
            public string Name { get; set; }
            public string Datatype { get; set; }
        }

        public class Pdo
        {
            public uint Index { get; set; }
            public string Name { get; set; }
            public bool IsOutput { get; set; }
            public bool? Virtual { get; set; }
            public List<PdoEntry> PdoEntries { get; internal set; } = new List<PdoEntry>();

            /// <summary>
            /// The sync manager the PDO is assigned to; null when it is not assigned.
            /// </summary>
            internal uint? Sm { get; set; }
            internal List<uint> Excludes { get; set; } = new List<uint>();
            internal EcEniSlaveMdp.Slot Slot { get; set; }
        }

        public class SyncManager
        {
            public enum ESyncType
            {
                Other,
                RxPdosEBox,
                TxPdosEBox
            }

            public ESyncType Type { get; set; }
            internal XElement Esi { get; set; }
        }

        private readonly List<Pdo> _pdos;
        private readonly List<SyncManager> _syncManagers;

        internal EcEniSlavePdo(XElement esiDevice)
        {
            _pdos = ReadPdos(esiDevice);
            _syncManagers = esiDevice.Elements("Sm").Select(sm => new SyncManager
            {
                Type = sm.Value == "Outputs" ? SyncManager.ESyncType.RxPdosEBox : sm.Value == "Inputs" ? SyncManager.ESyncType.TxPdosEBox : SyncManager.ESyncType.Other,
                Esi = sm
            }).ToList();
        }

        public IEnumerable<Pdo> Pdos
        {
            get { return _pdos; }
        }

        public IEnumerable<Pdo> InputPdos
        {
            get { return _pdos.Where(p => !p.IsOutput); }
        }

        public IEnumerable<Pdo> OutputPdos
        {
            get { return _pdos.Where(p => p.IsOutput); }
        }

        public IList<SyncManager> SyncManagers
        {
            get { return _syncManagers; }
        }

        internal IEnumerable<Pdo> AssignedPdos
        {
            get { return _pdos.Where(p => p.Sm.HasValue); }
        }

        /// <summary>
        /// Adds a PDO, behind insertAfter or at the end, with the given entries (or its own) and direction.
        /// </summary>
        public void Add(Pdo pdo, Pdo insertAfter, IList<PdoEntry> entries, bool output)
        {
            pdo.IsOutput = output;
            if (entries != null)
                pdo.PdoEntries = entries.ToList();
            var i = insertAfter == null ? -1 : _pdos.IndexOf(insertAfter);
            _pdos.Insert(i < 0 ? _pdos.Count : i + 1, pdo);
        }

        public void Delete(Pdo pdo)
        {
            _pdos.Remove(pdo);
        }

        /// <summary>
        /// Stores a new name and entry list of a PDO; null keeps the old one.
        /// </summary>
        public void Write(Pdo pdo, string name = null, IList<PdoEntry> entries = null)
        {
            if (name != null)
                pdo.Name = name;
            if (entries != null)
                pdo.PdoEntries = entries.ToList();
        }

        /// <summary>
        /// Assigns the PDO to the first process data sync manager of its direction, or takes it off. With
        /// applyExcludes the PDOs that its ESI entry excludes are taken off.
        /// </summary>
        public bool ChangeAssignment(Pdo pdo, bool assign, bool applyExcludes = true)
        {
            if (!assign)
            {
                pdo.Sm = null;
                return true;
            }
            var type = pdo.IsOutput ? SyncManager.ESyncType.RxPdosEBox : SyncManager.ESyncType.TxPdosEBox;
            var sm = _syncManagers.FindIndex(s => s.Type == type);
            return sm >= 0 && Assign(pdo, (uint)sm, applyExcludes);
        }

        /// <summary>
        /// Assigns the PDO to the sync manager of that number (which must carry PDOs of its direction), or takes
        /// it off for null.
        /// </summary>
        public bool ChangeAssignment(Pdo pdo, uint? syncManager)
        {
            if (syncManager == null)
                return ChangeAssignment(pdo, false);
            if (syncManager.Value >= _syncManagers.Count)
                return false;
            var type = _syncManagers[(int)syncManager.Value].Type;
            if (type != (pdo.IsOutput ? SyncManager.ESyncType.RxPdosEBox : SyncManager.ESyncType.TxPdosEBox))
                return false;
            return Assign(pdo, syncManager.Value, true);
        }

        private bool Assign(Pdo pdo, uint sm, bool applyExcludes)
        {
            pdo.Sm = sm;
            if (applyExcludes)
            {
                foreach (var other in _pdos.Where(p => p != pdo && pdo.Excludes.Contains(p.Index)))
                    other.Sm = null;
            }
            return true;
        }

        internal void AddModulePdos(EcEniSlaveMdp.Slot slot, XElement esiModule)
        {
            foreach (var pdo in ReadPdos(esiModule))
            {
                pdo.Slot = slot;
                _pdos.Add(pdo);
            }
        }

        internal void RemoveModulePdos(EcEniSlaveMdp.Slot slot)
        {
            _pdos.RemoveAll(p => p.Slot == slot);
        }

        private static List<Pdo> ReadPdos(XElement parent)
        {
            return parent.Elements().Where(e => e.Name == "RxPdo" || e.Name == "TxPdo").Select(e => new Pdo
            {
                Index = Hex((string)e.Element("Index")),
                Name = (string)e.Element("Name"),
                IsOutput = e.Name == "RxPdo",
                Virtual = e.Attribute("Virtual") == null ? (bool?)null : EcBaseXMLUtility.ParseBoolean((string)e.Attribute("Virtual")),
                Sm = e.Attribute("Sm") == null ? (uint?)null : Hex((string)e.Attribute("Sm")),
                Excludes = e.Elements("Exclude").Select(x => Hex(x.Value)).ToList(),
                PdoEntries = e.Elements("Entry").Select(x => new PdoEntry
                {
                    Index = Hex((string)x.Element("Index")),
                    Subindex = x.Element("SubIndex") == null ? (uint?)null : Hex((string)x.Element("SubIndex")),
                    BitLen = Hex((string)x.Element("BitLen")),
                    Name = (string)x.Element("Name"),
                    Datatype = (string)x.Element("DataType")
                }).ToList()
            }).ToList();
        }

        private static uint Hex(string value)
        {
            return EcBaseXMLUtility.ParseHexInt(value, null, null);
        }
    }
}
