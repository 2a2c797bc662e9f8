/*
 * Holds a device and its slaves as plain in-memory objects, with each scalar setting kept in a
 * private field behind a get/set property. Nested classes group related settings: previous-port
 * link, hot-connect data, DC data, and lists of records. A record is a `Dictionary<string,
 * string>` of named values, so nothing here checks keys or parses values. Each `Slave` creates its
 * own empty list containers when it is built. The single-object groups (`DcInfo`, `PreviousPort`,
 * `HotConnectInfo`) start as null and must be assigned before use.
 */
using System;
using System.Collections.Generic;

namespace EniBuilder
{
    /// <summary>
    /// `DcInfo` stays null until a caller assigns it, so code reading `Device.DcInfo` members must
    /// check for null first.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// `DcMode` is a free string with no validation. The three flags default to false when the
        /// object is created.
        /// </summary>
        public class DeviceDcInfo
        {
            private string _dcMode;
            private bool _syncWindowMonitoring;
            private bool _systemTime64Bit;
            private bool _continuousRunTimeMeasuring;

            public string DcMode { get => _dcMode; set => _dcMode = value; }
            public bool SyncWindowMonitoring { get => _syncWindowMonitoring; set => _syncWindowMonitoring = value; }
            public bool SystemTime64Bit { get => _systemTime64Bit; set => _systemTime64Bit = value; }
            public bool ContinuousRunTimeMeasuring { get => _continuousRunTimeMeasuring; set => _continuousRunTimeMeasuring = value; }
        }
        private string _name;
        /// <summary>
        /// Unsigned, so the cycle time can't be negative. Zero is still accepted, since no setter
        /// checks the value.
        /// </summary>
        private uint _cycleTimeUs;
        private DeviceDcInfo _dcInfo;

        public string Name { get => _name; set => _name = value; }
        public uint CycleTimeUs { get => _cycleTimeUs; set => _cycleTimeUs = value; }
        public DeviceDcInfo DcInfo { get => _dcInfo; set => _dcInfo = value; }
    }

    public class Slave
    {
        /// <summary>
        /// `PhysAddr` is a `uint`, while `Slave.StationAddress` is a `UInt16`. Copying between the
        /// two needs a range check: values above 65535 won't fit.
        /// </summary>
        public class SlavePreviousPort
        {
            private uint _physAddr;
            private string _port;
            public uint PhysAddr { get => _physAddr; set => _physAddr = value; }
            public string Port { get => _port; set => _port = value; }
        }

        public class SlaveHotConnectInfo
        {
            private uint _memberCnt;
            /// <summary>
            /// `UInt16` limits the identification value to 0 through 65535.
            /// </summary>
            private UInt16 _identificationValue;
            public uint MemberCnt { get => _memberCnt; set => _memberCnt = value; }
            public UInt16 IdentificationValue { get => _identificationValue; set => _identificationValue = value; }
        }

        public class SlaveDcInfo
        {
            private string _operationMode;
            public string OperationMode { get => _operationMode; set => _operationMode = value; }
        }

        /// <summary>
        /// Three separate record lists sort entries into add, remove and edit groups. The
        /// constructor makes all three empty rather than null. The public setters can still replace
        /// a list, including with null, so readers can't assume non-null after construction.
        /// </summary>
        public class GenericDataList
        {
            List<Dictionary<string, string>> _dataToAdd;
            List<Dictionary<string, string>> _dataToRemove;
            List<Dictionary<string, string>> _dataToEdit;

            public GenericDataList()
            {
                DataToAdd = new List<Dictionary<string, string>>();
                DataToRemove = new List<Dictionary<string, string>>();
                DataToEdit = new List<Dictionary<string, string>>();
            }

            public List<Dictionary<string, string>> DataToAdd { get => _dataToAdd; set => _dataToAdd = value; }
            public List<Dictionary<string, string>> DataToRemove { get => _dataToRemove; set => _dataToRemove = value; }
            public List<Dictionary<string, string>> DataToEdit { get => _dataToEdit; set => _dataToEdit = value; }
        }

        /// <summary>
        /// Settings, inputs and outputs follow the same pattern as `GenericDataList`: lists start
        /// empty, but the public setters allow them to be swapped out.
        /// </summary>
        public class TypeSpecificDataList
        {
            List<Dictionary<string, string>> _settings;
            List<Dictionary<string, string>> _inputs;
            List<Dictionary<string, string>> _outputs;

            public TypeSpecificDataList()
            {
                Settings = new List<Dictionary<string, string>>();
                Inputs = new List<Dictionary<string, string>>();
                Outputs = new List<Dictionary<string, string>>();
            }

            public List<Dictionary<string, string>> Settings { get => _settings; set => _settings = value; }
            public List<Dictionary<string, string>> Inputs { get => _inputs; set => _inputs = value; }
            public List<Dictionary<string, string>> Outputs { get => _outputs; set => _outputs = value; }
        }

        private string _name;
        private UInt16 _stationAddress;
        private uint _vendorId;
        private uint _productCode;
        private uint _revisionNo;
        /// <summary>
        /// These three reference fields are not set by the constructor, so they are null until
        /// assigned.
        /// </summary>
        private SlavePreviousPort _previousPort;
        private SlaveHotConnectInfo _hotConnectInfo;
        private SlaveDcInfo _dcInfo;

        public string Name { get => _name; set => _name = value; }
        public UInt16 StationAddress { get => _stationAddress; set => _stationAddress = value; }
        public uint VendorId { get => _vendorId; set => _vendorId = value; }
        public uint ProductCode { get => _productCode; set => _productCode = value; }
        public uint RevisionNo { get => _revisionNo; set => _revisionNo = value; }
        public SlavePreviousPort PreviousPort { get => _previousPort; set => _previousPort = value; }
        public SlaveHotConnectInfo HotConnectInfo { get => _hotConnectInfo; set => _hotConnectInfo = value; }
        public SlaveDcInfo DcInfo { get => _dcInfo; set => _dcInfo = value; }
        /// <summary>
        /// The private setters mean these containers can't be replaced from outside. Callers fill
        /// the existing instances instead.
        /// </summary>
        public GenericDataList Pdos { get; private set; }
        public GenericDataList PdoEntries { get; private set; }
        public GenericDataList ExcludePdos { get; private set; }
        public GenericDataList Mdp { get; private set; }
        public GenericDataList InitCmds { get; private set; }
        public GenericDataList CopyLinks { get; private set; }
        public Dictionary<string, string> Eoe { get; private set; }
        public TypeSpecificDataList TypeSpecific { get; private set; }

        /// <summary>
        /// Each `Slave` gets new container instances, so no list or dictionary is shared between
        /// two slaves. Adding a record to one slave's `Pdos.DataToAdd` leaves every other slave's
        /// list unchanged.
        /// </summary>
        public Slave()
        {
            Pdos = new GenericDataList();
            PdoEntries = new GenericDataList();
            ExcludePdos = new GenericDataList();
            Mdp = new GenericDataList();
            InitCmds = new GenericDataList();
            CopyLinks = new GenericDataList();
            // `Eoe` is one flat dictionary rather than a list of records, so it holds at most one
            // value per key.
            Eoe = new Dictionary<string, string>();
            TypeSpecific = new TypeSpecificDataList();
        }
    }
}
