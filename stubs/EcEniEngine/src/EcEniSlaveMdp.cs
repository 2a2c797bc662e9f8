// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): a modular slave's slots (ESI Device/Slots) and
// the modules (ESI Descriptions/Modules) that can go in them; a module in a slot brings its PDOs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace EcEniEngine
{
    public class EcEniSlaveMdp
    {
        public class Slot
        {
            public uint Nr { get; internal set; }
            public bool IsModuleAssigned
            {
                get { return Module != null; }
            }
            internal Module Module { get; set; }
            internal string ModuleName { get; set; }
        }

        public class Module
        {
            internal uint Ident { get; set; }
            internal XElement Esi { get; set; }
        }

        public class SlotModulePair
        {
            public Slot Slot { get; internal set; }
        }

        private readonly EcEniSlave _slave;
        private readonly List<Slot> _slots;
        private readonly List<Module> _modules;

        internal EcEniSlaveMdp(EcEniSlave slave, XElement esiDevice)
        {
            _slave = slave;
            var slots = esiDevice.Element("Slots");
            _slots = slots == null ? new List<Slot>() : slots.Elements("Slot").Select((s, i) => new Slot { Nr = (uint)i }).ToList();
            var modules = esiDevice.Document.Root.Element("Descriptions").Element("Modules");
            _modules = modules == null ? new List<Module>() : modules.Elements("Module").Select(m => new Module
            {
                Ident = EcBaseXMLUtility.ParseHexInt((string)m.Element("Type").Attribute("ModuleIdent"), null, null),
                Esi = m
            }).ToList();
        }

        public IEnumerable<SlotModulePair> SlotModulePairs
        {
            get { return _slots.Select(s => new SlotModulePair { Slot = s }); }
        }

        public Slot FindSlot(uint nr)
        {
            return _slots.FirstOrDefault(s => s.Nr == nr);
        }

        public Module FindModuleEntry(uint ident)
        {
            return _modules.FirstOrDefault(m => m.Ident == ident);
        }

        /// <summary>
        /// Takes the module and its PDOs out of the slot; pdosChanged, when given, is called afterwards.
        /// </summary>
        public void ClearSlot(Slot slot, Action<Slot> pdosChanged)
        {
            _slave.PdosData.RemoveModulePdos(slot);
            slot.Module = null;
            slot.ModuleName = null;
            if (pdosChanged != null)
                pdosChanged(slot);
        }

        /// <summary>
        /// Puts the module with its PDOs into the slot; pdosChanged, when given, is called afterwards.
        /// </summary>
        public void ApplySlot(Slot slot, Module module, Action<Slot> pdosChanged)
        {
            slot.Module = module;
            _slave.PdosData.AddModulePdos(slot, module.Esi);
            if (pdosChanged != null)
                pdosChanged(slot);
        }

        public void SetCustomModuleName(Slot slot, string name)
        {
            slot.ModuleName = name;
        }
    }
}
