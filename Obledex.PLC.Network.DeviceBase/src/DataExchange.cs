/*
 * Models a device's editable data exchange settings in three nested layers. DdfDataExchange holds
 * protocol-level options and a list of DdfDataExchangeInfo connections, and each connection holds
 * a list of DdfDataExchangeInfoRow address mappings. Connection and row properties raise a change
 * notification on every set, so bound lists and editors see edits at once. Each type has a copy
 * constructor that duplicates the whole tree below it, so editing a copy leaves the source
 * untouched. New connections get an IdCellMerge one above the highest in the list, and CANopen
 * forces the update cycle to apply to all connections.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;
using MoreLinq;
using System.ComponentModel;
using System.Linq;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// 這裡不需要定義InnerSlave Ddf data exchange, Hardware Configuration 本來就有 DdfInfo 可以取得
    /// </summary>
    internal sealed class DdfDataExchange : IDdfDataExchange
    {
        /// <summary>
        /// Backing field for UpdateCycleApplyToAll. Its setter keeps it true while ProtocolType is
        /// CANopen.
        /// </summary>
        private bool _updateCycleApplyToAll;

        public DdfDataExchange(DdfDataExchange ddfDataExchange)
        {
            this.Id = ddfDataExchange.Id;
            this.Name = ddfDataExchange.Name;
            // ProtocolType is assigned before UpdateCycleApplyToAll because that setter reads it.
            this.ProtocolType = ddfDataExchange.ProtocolType;
            this.UpdateCycleApplyToAll = ddfDataExchange.UpdateCycleApplyToAll;
            this.ConnectionTimeoutApplyToAll = ddfDataExchange.ConnectionTimeoutApplyToAll;
            this.DataExchangeMode = ddfDataExchange.DataExchangeMode;
            this.AutoScanFirstTime = ddfDataExchange.AutoScanFirstTime;

            // Builds a new list and a new DdfDataExchangeInfo for each source entry, so the copy
            // shares no connection or row objects with the source.
            this.DdfDataExchangeInfoList = new BindingListEx<IDdfDataExchangeInfo>();
            foreach (var ddfDataExchangeInfo in ddfDataExchange.DdfDataExchangeInfoList)
            {
                this.DdfDataExchangeInfoList.Add(new DdfDataExchangeInfo(ddfDataExchangeInfo as DdfDataExchangeInfo));
            }
        }

        public DdfDataExchange(int id, IDataExchange dataExchange)
        {
            this.Id = id;
            this.Name = dataExchange.Name;
            this.ProtocolType = dataExchange.ProtocolType;
            this.DdfDataExchangeInfoList = new BindingListEx<IDdfDataExchangeInfo>();//kep, net , Usb,  需要這個listr之外, 其餘預設動作
            // Defaults for a new exchange are: both apply-to-all flags on, two-way mode and no
            // auto scan the first time. ProtocolType is set above, so for CANopen the update-cycle
            // flag would be forced true anyway.
            this.UpdateCycleApplyToAll = true;
            this.ConnectionTimeoutApplyToAll = true;
            this.DataExchangeMode = DataExchangeMode.TwoWay;
            this.AutoScanFirstTime = false;
        }

        #region Properties

        /// <summary>
        /// ProtocolType, Id and Name have private setters, so they are fixed once a constructor has
        /// run.
        /// </summary>
        public ProtocolType ProtocolType { get; private set; }

        public int Id { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// The list is assigned only in constructors; entries are appended by the methods below or
        /// by callers directly.
        /// </summary>
        public BindingListEx<IDdfDataExchangeInfo> DdfDataExchangeInfoList { get; private set; }

        public DataExchangeMode DataExchangeMode { get; set; }

        public bool AutoScanFirstTime { get; set; }

        public bool UpdateCycleApplyToAll
        {
            get { return _updateCycleApplyToAll; }
            set
            {
                // For CANopen the incoming value is ignored and the flag stays true, so assigning
                // false has no effect.
                if (ProtocolType == ProtocolType.Canopen)
                {
                    _updateCycleApplyToAll = true;
                    return;
                }
                _updateCycleApplyToAll = value;
            }
        }

        public bool ConnectionTimeoutApplyToAll { get; set; }

        #endregion

        #region Functions

        /// <summary>
        /// Appends an empty connection whose IdCellMerge is one above the current maximum, or 0
        /// when the list is empty. For example, ids 0, 3 and 1 give 4. Gaps left by removed entries
        /// are not reused.
        /// </summary>
        public IDdfDataExchangeInfo AddNewDdfDataExchangeInfoList()
        {
            var idCellMerge = 0;
            if (DdfDataExchangeInfoList.Any())
            {
                // MoreLinq's MaxBy returns every element tied for the maximum. FirstOrDefault
                // takes one of them, and any tied element gives the same id.
                var maxCellMerge = DdfDataExchangeInfoList.MaxBy(x => x.IdCellMerge).FirstOrDefault();
                if (maxCellMerge != null)
                    idCellMerge = maxCellMerge.IdCellMerge + 1;
            }
            var ddfDataExchangeInfo = new DdfDataExchangeInfo(idCellMerge);
            DdfDataExchangeInfoList.Add(ddfDataExchangeInfo);
            return ddfDataExchangeInfo;
        }

        /// <summary>
        /// Copies the first connection whose IdCellMerge equals oldeConnectionId, rows included,
        /// gives the copy newConnectionId and appends it. If no connection matches, info is null
        /// and the copy constructor throws when it reads its fields. Passing -1 as newConnectionId
        /// makes the copy keep the old id, because the constructor treats -1 as meaning no new id.
        /// </summary>
        public IDdfDataExchangeInfo CloneDdfDataExchangeInfo(int oldeConnectionId, int newConnectionId)
        {
            var info = DdfDataExchangeInfoList.FirstOrDefault(x => x.IdCellMerge == oldeConnectionId);
            var ddfDataExchangeInfo = new DdfDataExchangeInfo(info as DdfDataExchangeInfo, newConnectionId);
            DdfDataExchangeInfoList.Add(ddfDataExchangeInfo);
            return ddfDataExchangeInfo;
        }

        #endregion
    }

    /// <summary>
    /// One connection: its enable flag, timing, remote addressing and the rows it maps. Every
    /// setter assigns the value and then raises a notification, even when the value is unchanged.
    /// </summary>
    public sealed class DdfDataExchangeInfo : PropertyObservable, IDdfDataExchangeInfo
    {
        private bool _isEnabled;
        private uint _updateCycle;
        private uint _connectionTimeout;
        private bool _isSupportReadWriteSynchronization;
        private uint _slaveAddress;
        private string _ipAddress;
        private DeviceType _remoteDeviceType;
        private int _idCellMerge;

        /// <summary>
        /// Writes straight into the backing fields, so no notifications fire while copying. A
        /// newConnectionId of -1 keeps the source's IdCellMerge and any other value replaces it;
        /// this is how CloneDdfDataExchangeInfo gives the copy a new id.
        /// </summary>
        public DdfDataExchangeInfo(IDdfDataExchangeInfo ddfDataExchangeInfo, int newConnectionId = -1)
        {
            //這個建構式是在config 的copy時添加進去
            if (newConnectionId == -1)
            {
                _idCellMerge = ddfDataExchangeInfo.IdCellMerge;
            }
            else
            {
                _idCellMerge = newConnectionId;
            }
            _isEnabled = ddfDataExchangeInfo.IsEnabled;
            _updateCycle = ddfDataExchangeInfo.UpdateCycle;
            _connectionTimeout = ddfDataExchangeInfo.ConnectionTimeout;
            _isSupportReadWriteSynchronization = ddfDataExchangeInfo.IsSupportReadWriteSynchronization;
            _slaveAddress = ddfDataExchangeInfo.SlaveAddress;
            _ipAddress = ddfDataExchangeInfo.IpAddress;
            _remoteDeviceType = ddfDataExchangeInfo.RemoteDeviceType;
            // Each row is duplicated, so the copy's Rows share no row objects with the source.
            Rows = new BindingList<IDdfDataExchangeInfoRow>();
            foreach (var row in ddfDataExchangeInfo.Rows)
            {
                Rows.Add(new DdfDataExchangeInfoRow(row as DdfDataExchangeInfoRow));
            }
        }

        /// <summary>
        /// Only the id is set. The flag, timing and address fields keep their defaults (false, 0,
        /// null IP, default DeviceType) until a caller assigns them.
        /// </summary>
        public DdfDataExchangeInfo(int idCellMerge)
        {
            this.IdCellMerge = idCellMerge;
            Rows = new BindingList<IDdfDataExchangeInfoRow>();
        }

        #region Properties

        /// <summary>
        /// Get-only and created in each constructor, so one BindingList instance lives as long as
        /// the connection and any binding to it stays valid.
        /// </summary>
        public BindingList<IDdfDataExchangeInfoRow> Rows { get; }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public uint UpdateCycle
        {
            get { return _updateCycle; }
            set
            {
                _updateCycle = value;
                OnPropertyChanged("UpdateCycle");
            }
        }

        public uint ConnectionTimeout
        {
            get { return _connectionTimeout; }
            set
            {
                _connectionTimeout = value;
                OnPropertyChanged("ConnectionTimeout");
            }
        }

        public bool IsSupportReadWriteSynchronization
        {
            get { return _isSupportReadWriteSynchronization; }
            set
            {
                _isSupportReadWriteSynchronization = value;
                OnPropertyChanged("IsSupportReadWriteSynchronization");
            }
        }

        public uint SlaveAddress
        {
            get { return _slaveAddress; }
            set
            {
                _slaveAddress = value;
                OnPropertyChanged("SlaveAddress");
            }
        }

        public string IpAddress
        {
            get { return _ipAddress; }
            set
            {
                _ipAddress = value;
                OnPropertyChanged("IpAddress");
            }
        }

        public DeviceType RemoteDeviceType
        {
            get { return _remoteDeviceType; }
            set
            {
                _remoteDeviceType = value;
                OnPropertyChanged("RemoteDeviceType");
            }
        }

        /// <summary>
        /// IdCellMerge is the key that AddNewDdfDataExchangeInfoList and CloneDdfDataExchangeInfo
        /// use to number and find connections. Assigning it here does not check for duplicates in
        /// the owning list.
        /// </summary>
        public int IdCellMerge
        {
            get { return _idCellMerge; }
            set
            {
                _idCellMerge = value;
                OnPropertyChanged("IdCellMerge");
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Appends a row with all fields at their defaults. BindingList raises its own ListChanged
        /// event for the addition.
        /// </summary>
        public IDdfDataExchangeInfoRow AddNewRow()
        {
            var newRow = new DdfDataExchangeInfoRow();
            Rows.Add(newRow);
            return newRow;
        }

        #endregion
    }

    /// <summary>
    /// One mapping between a local and a remote start address, each held as a register type plus
    /// separate integer and decimal-point parts, together with a quantity and a function code.
    /// Every setter notifies on assignment.
    /// </summary>
    public sealed class DdfDataExchangeInfoRow : PropertyObservable, IDdfDataExchangeInfoRow
    {
        private DataExchangeInfoRowTypeOptions _rowType;
        private RegisterType _localStartAddressType;
        private uint _localStartAddressInteger;
        private uint _localStartAddressDecimalPoint;
        private RegisterType _remoteStartAddressType;
        private uint _remoteStartAddressInteger;
        private uint _remoteStartAddressDecimalPoint;
        private ushort _quantity;
        private ushort _functionCode;//固定都是TCP時才會用到的欄位,可以不用存在ProjectFile

        /// <summary>
        /// Reads the source's private fields directly, which C# allows within the same class, so no
        /// notifications fire and FunctionCode is copied too.
        /// </summary>
        public DdfDataExchangeInfoRow(DdfDataExchangeInfoRow ddfDataExchangeInfoRow)
        {
            //這個建構式是在config 的copy時添加進去
            this._rowType = ddfDataExchangeInfoRow._rowType;
            this._localStartAddressType = ddfDataExchangeInfoRow._localStartAddressType;
            this._localStartAddressInteger = ddfDataExchangeInfoRow._localStartAddressInteger;
            this._localStartAddressDecimalPoint = ddfDataExchangeInfoRow._localStartAddressDecimalPoint;
            this._remoteStartAddressType = ddfDataExchangeInfoRow._remoteStartAddressType;
            this._remoteStartAddressInteger = ddfDataExchangeInfoRow._remoteStartAddressInteger;
            this._remoteStartAddressDecimalPoint = ddfDataExchangeInfoRow._remoteStartAddressDecimalPoint;
            this._quantity = ddfDataExchangeInfoRow._quantity;
            this._functionCode = ddfDataExchangeInfoRow._functionCode;
        }
        /// <summary>
        /// Leaves every field at zero or at its enum's zero value.
        /// </summary>
        public DdfDataExchangeInfoRow()
        {
        }

        #region Properties

        public DataExchangeInfoRowTypeOptions RowType
        {
            get { return _rowType; }
            set
            {
                _rowType = value;
                OnPropertyChanged("RowType");
            }
        }

        public RegisterType LocalStartAddressType
        {
            get { return _localStartAddressType; }
            set
            {
                _localStartAddressType = value;
                OnPropertyChanged("LocalStartAddressType");
            }
        }

        public uint LocalStartAddressInteger
        {
            get { return _localStartAddressInteger; }
            set
            {
                _localStartAddressInteger = value;
                OnPropertyChanged("LocalStartAddressInteger");
            }
        }

        public uint LocalStartAddressDecimalPoint
        {
            get { return _localStartAddressDecimalPoint; }
            set
            {
                _localStartAddressDecimalPoint = value;
                OnPropertyChanged("LocalStartAddressDecimalPoint");
            }
        }

        public RegisterType RemoteStartAddressType
        {
            get { return _remoteStartAddressType; }
            set
            {
                _remoteStartAddressType = value;
                OnPropertyChanged("RemoteStartAddressType");
            }
        }

        public uint RemoteStartAddressInteger
        {
            get { return _remoteStartAddressInteger; }
            set
            {
                _remoteStartAddressInteger = value;
                OnPropertyChanged("RemoteStartAddressInteger");
            }
        }

        public uint RemoteStartAddressDecimalPoint
        {
            get { return _remoteStartAddressDecimalPoint; }
            set
            {
                _remoteStartAddressDecimalPoint = value;
                OnPropertyChanged("RemoteStartAddressDecimalPoint");
            }
        }

        public ushort Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                OnPropertyChanged("Quantity");
            }
        }

        public ushort FunctionCode
        {
            get { return _functionCode; }
            set
            {
                _functionCode = value;
                OnPropertyChanged("FunctionCode");
            }
        }

        #endregion
    }
}
