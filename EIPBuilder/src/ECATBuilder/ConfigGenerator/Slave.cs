using System.Collections.Generic;

namespace ECATBuilder.ConfigGenerator
{
    /// <summary>
    /// One slave of config.xml: its identity and the changes to the PDOs, PDO entries and CoE init
    /// commands of its ESI device. Each change is one Entry of the Add, Remove or Edit list of its
    /// kind, kept in call order, with the attribute names that EniBuilder reads.
    /// </summary>
    public class Slave
    {
        public class SlaveDescription
        {
            public uint VendorId { get; set; }
            public uint ProductCode { get; set; }
            public uint RevisionNo { get; set; }
        }

        /// <summary>
        /// The Add, Remove and Edit entries of one kind (Pdo, PdoEntry, ExcludePdo, InitCmd).
        /// </summary>
        public class ChangeList
        {
            public List<Dictionary<string, string>> Add { get; private set; }
            public List<Dictionary<string, string>> Remove { get; private set; }
            public List<Dictionary<string, string>> Edit { get; private set; }

            public ChangeList()
            {
                Add = new List<Dictionary<string, string>>();
                Remove = new List<Dictionary<string, string>>();
                Edit = new List<Dictionary<string, string>>();
            }
        }

        public ushort PhysAddr { get; private set; }
        public string Name { get; set; }
        public SlaveDescription Description { get; private set; }
        public ChangeList Pdos { get; private set; }
        public ChangeList PdoEntries { get; private set; }
        public ChangeList ExcludePdos { get; private set; }
        public ChangeList InitCmds { get; private set; }

        public Slave(ushort physAddr)
        {
            PhysAddr = physAddr;
            Description = new SlaveDescription();
            Pdos = new ChangeList();
            PdoEntries = new ChangeList();
            ExcludePdos = new ChangeList();
            InitCmds = new ChangeList();
        }

        /// <summary>
        /// Index values are written as ESI hex numbers, for example 0x1A00 as "#x1a00".
        /// </summary>
        private static string Hex(uint value)
        {
            return "#x" + value.ToString("x4");
        }

        public void RemovePdo(ushort pdoIndex)
        {
            Pdos.Remove.Add(new Dictionary<string, string> { { "Index", Hex(pdoIndex) } });
        }

        /// <summary>
        /// Renames a PDO; pdoType is "Tx" for an input PDO and "Rx" for an output PDO.
        /// </summary>
        public void EditPdo(ushort pdoIndex, string pdoType, string name)
        {
            Pdos.Edit.Add(new Dictionary<string, string> { { "Index", Hex(pdoIndex) }, { "Type", pdoType }, { "Name", name } });
        }

        /// <summary>
        /// Takes the PDO out of its sync manager's assignment.
        /// </summary>
        public void AddExcludePdo(ushort pdoIndex)
        {
            ExcludePdos.Add.Add(new Dictionary<string, string> { { "Index", Hex(pdoIndex) } });
        }

        /// <summary>
        /// Assigns the PDO to its sync manager again.
        /// </summary>
        public void RemoveExcludePdo(ushort pdoIndex)
        {
            ExcludePdos.Remove.Add(new Dictionary<string, string> { { "Index", Hex(pdoIndex) } });
        }

        public void AddPdoEntry(ushort pdoIndex, ushort entryIndex, ushort subIndex, string dataType, ushort bitLen, string name)
        {
            PdoEntries.Add.Add(new Dictionary<string, string>
            {
                { "PdoIndex", Hex(pdoIndex) }, { "Name", name }, { "Index", Hex(entryIndex) },
                { "SubIndex", subIndex.ToString() }, { "DataType", dataType }, { "Size", bitLen.ToString() }
            });
        }

        public void RemovePdoEntry(ushort pdoIndex, ushort entryIndex, ushort subIndex)
        {
            PdoEntries.Remove.Add(new Dictionary<string, string>
            {
                { "PdoIndex", Hex(pdoIndex) }, { "Index", Hex(entryIndex) }, { "SubIndex", subIndex.ToString() }
            });
        }

        public void EditPdoEntry(ushort pdoIndex, ushort entryIndex, ushort subIndex, string name)
        {
            PdoEntries.Edit.Add(new Dictionary<string, string>
            {
                { "PdoIndex", Hex(pdoIndex) }, { "Index", Hex(entryIndex) }, { "SubIndex", subIndex.ToString() }, { "Name", name }
            });
        }

        /// <summary>
        /// transitions is a ';' separated list such as "PS;SO"; value is the data as hex digits, or
        /// null for a command that carries none (an upload, ccs 2).
        /// </summary>
        public void AddInitCmd(ushort index, ushort subIndex, ushort ccs, string transitions, string value, string comment, string completeAccess)
        {
            Dictionary<string, string> entry = new Dictionary<string, string>
            {
                { "Index", Hex(index) }, { "SubIndex", subIndex.ToString() }, { "Ccs", ccs.ToString() }, { "Transitions", transitions }
            };
            if (!string.IsNullOrEmpty(value))
                entry.Add("Data", value);
            if (!string.IsNullOrEmpty(comment))
                entry.Add("Comment", comment);
            if (!string.IsNullOrEmpty(completeAccess))
                entry.Add("CompleteAccess", completeAccess);
            InitCmds.Add.Add(entry);
        }

        public void RemoveInitCmd(ushort index, ushort subIndex, ushort ccs)
        {
            InitCmds.Remove.Add(new Dictionary<string, string>
            {
                { "Index", Hex(index) }, { "SubIndex", subIndex.ToString() }, { "Ccs", ccs.ToString() }
            });
        }

        /// <summary>
        /// An edit only replaces the command's data, so a null value (an upload, ccs 2) changes
        /// nothing and adds no entry.
        /// </summary>
        public void EditInitCmd(ushort index, ushort subIndex, ushort ccs, string value)
        {
            if (value == null)
                return;
            InitCmds.Edit.Add(new Dictionary<string, string>
            {
                { "Index", Hex(index) }, { "SubIndex", subIndex.ToString() }, { "Ccs", ccs.ToString() }, { "Data", value }
            });
        }
    }
}
