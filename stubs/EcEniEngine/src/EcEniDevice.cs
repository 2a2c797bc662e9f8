// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): the EtherCAT master device of an ENI file,
// with its settings, its slaves in bus order, hot-connect groups and slave-to-slave copy links.
using System;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine
{
    public class EcEniDevice
    {
        public enum SettingsDcMode
        {
            Busshift,
            Mastershift
        }

        public class Settings
        {
            public uint CycleTimeUs { get; set; }
            public SettingsDcMode DcMode { get; set; }
            public bool SyncWindowMonitoring { get; set; }
            public bool SystemTime64Bit { get; set; }
            public bool ContinuousRunTimeMeasuring { get; set; }

            internal Settings Clone()
            {
                return (Settings)MemberwiseClone();
            }
        }

        public class GroupMember
        {
            public uint GroupMemberCnt { get; set; }
            public ushort HcIdentificationValue { get; set; }
            public EcEniSlave HeadSlave { get; set; }
        }

        private readonly EcEniFile _eniFile;
        private readonly List<EcEniSlave> _slaves = new List<EcEniSlave>();
        private readonly List<GroupMember> _groups = new List<GroupMember>();

        internal EcEniDevice(EcEniFile eniFile)
        {
            _eniFile = eniFile;
            SettingsData = new Settings { CycleTimeUs = 1000 };
            AppliedSettings = SettingsData.Clone();
            SlaveToSlaveData = new EcEniSlaveToSlave();
        }

        public string Name { get; set; }

        /// <summary>
        /// The settings to edit; they take effect through SettingsUpdate.
        /// </summary>
        public Settings SettingsData { get; private set; }

        public IEnumerable<EcEniSlave> Slaves
        {
            get { return _slaves; }
        }

        public EcEniSlaveToSlave SlaveToSlaveData { get; private set; }

        internal Settings AppliedSettings { get; private set; }
        internal IEnumerable<GroupMember> Groups
        {
            get { return _groups; }
        }
        internal uint InputBitSize { get; private set; }
        internal uint OutputBitSize { get; private set; }

        public void SettingsUpdate(Settings settings)
        {
            AppliedSettings = settings.Clone();
        }

        /// <summary>
        /// A slave of the device described in the ESI files, or null (reported) when none is.
        /// </summary>
        public EcEniSlave CreateSlave(uint vendorId, uint productCode, uint revisionNo)
        {
            var esiDevice = _eniFile.EsiManager.FindDevice(vendorId, productCode, revisionNo);
            if (esiDevice == null)
            {
                _eniFile.Notify(EcEniEngineCode.eENIENGINE_SLAVE_NOT_FOUND, EcBaseXMLUtility.ToHexDec(vendorId),
                    EcBaseXMLUtility.ToHexDec(productCode), EcBaseXMLUtility.ToHexDec(revisionNo));
                return null;
            }
            return new EcEniSlave(this, vendorId, productCode, revisionNo, esiDevice, _eniFile.EsiManager.Lcid);
        }

        /// <summary>
        /// Adds a slave behind the master.
        /// </summary>
        public void AddSlave(EcEniSlave slave, bool updateDependencies)
        {
            _slaves.Add(slave);
            if (updateDependencies)
                VerifyUpdateDependencies(false);
        }

        /// <summary>
        /// Adds a slave behind the given port of a slave.
        /// </summary>
        public void AddSlave(EcEniSlave previous, EcEniSlave.SlavePort port, EcEniSlave slave, bool updateDependencies)
        {
            slave.PreviousSlave = previous;
            slave.PreviousPort = port;
            AddSlave(slave, updateDependencies);
        }

        internal void AddDetached(EcEniSlave slave)
        {
            _slaves.Add(slave);
        }

        public void GroupAdd(GroupMember member, bool updateDependencies)
        {
            _groups.Add(member);
            if (updateDependencies)
                VerifyUpdateDependencies(false);
        }

        /// <summary>
        /// Works out the auto-increment addresses and where each slave's data lies in the process image.
        /// </summary>
        public void VerifyUpdateDependencies(bool notify)
        {
            uint inBits = 0, outBits = 0;
            int position = 0;
            foreach (var slave in _slaves)
            {
                slave.AutoIncAddr = unchecked((ushort)-position++);
                slave.InputBitOffs = inBits;
                slave.OutputBitOffs = outBits;
                foreach (var pdo in slave.PdosData.AssignedPdos)
                {
                    var bits = (uint)pdo.PdoEntries.Sum(e => e.BitLen);
                    if (pdo.IsOutput)
                        outBits += bits;
                    else
                        inBits += bits;
                }
            }
            InputBitSize = inBits;
            OutputBitSize = outBits;
            if (notify)
                _eniFile.Notify(EcEniEngineCode.eENIENGINE_PROCESS_IMAGE, (inBits + 7) / 8, (outBits + 7) / 8);
        }

        /// <summary>
        /// Writes the ENI file; false (reported) when it cannot be written.
        /// </summary>
        public bool GenerateEni(string fileName, bool verify)
        {
            if (verify)
                VerifyUpdateDependencies(false);
            try
            {
                EcBaseXMLUtility.Save(EcEniWriter.Write(this), fileName);
            }
            catch (Exception ex)
            {
                _eniFile.Notify(EcEniEngineCode.eENIENGINE_ENI_WRITE_FAILED, fileName, ex.Message);
                return false;
            }
            _eniFile.Notify(EcEniEngineCode.eENIENGINE_NO_ERROR, fileName);
            return true;
        }
    }
}
