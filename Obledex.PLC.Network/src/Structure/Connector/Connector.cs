/*
 * Describes how a PLC connection is configured and turns that description into a live Modbus
 * connector. ConnectorSetting wraps one ConnectorSource, re-raises the source's change
 * notifications under its own name, and exposes the source's type, slave ID and description.
 * Concrete sources hold serial or Ethernet parameters and rebuild a Description string as some of
 * them change. They check their values in IsSettingValid and produce the connector through
 * ModbusMaster in GenerateConnector. Notifications go through ClearablePropertyObservable, which
 * delivers them on the synchronization context captured when each object was built.
 */
using Obledex.PLC.Network.Structure.Connector;
using Obledex.PLC.Network.Structure.Node.Connector.UartOption;
using UartOption = Obledex.PLC.Network.Structure.Node.Connector.UartOption;
using Obledex.PLC.Common.CustomUI;
using Obledex.PLC.Common.Utility.Extension;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.PLC.Network.Structure.Connector
{
    /// <summary>
    /// Base for observable objects whose subscriber list can be wiped in one step. A null handler
    /// is skipped on subscribe, so the backing delegate only holds real handlers.
    /// </summary>
    public abstract class ClearablePropertyObservable : INotifyPropertyChanged
    {
        [JsonIgnore]
        private PropertyChangedEventHandler _propertyChanged;
        private System.Threading.SynchronizationContext _synchronizationContext;

        protected ClearablePropertyObservable()
        {
            // Captured once at construction. An object made on a UI thread later raises its events
            // on that thread, while one made where no context is set raises them on the calling
            // thread.
            _synchronizationContext = System.Threading.SynchronizationContext.Current;
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                if (value != null)
                {
                    _propertyChanged += value;
                }
            }
            remove
            {
                _propertyChanged -= value;
            }
        }

        /// <summary>
        /// Drops every subscriber at once. ConnectorSetting calls it so that a source it adopts
        /// notifies only that setting.
        /// </summary>
        internal void ClearPropertyChangedEventHandler()
        {
            _propertyChanged = null;
        }

        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (_propertyChanged == null)
            {
                return;
            }

            if (_synchronizationContext != null)
            {
                // Send blocks until the handlers have run on the captured context, so they have
                // all finished when this method returns.
                _synchronizationContext.Send(_ =>
                {
                    _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }, null);
            }
            else
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Stands for one configured connection. Everything except the data source is read through
    /// DataSource, so those members need a source to be set.
    /// </summary>
    public sealed class ConnectorSetting : ClearablePropertyObservable
    {
        private ConnectorSource _dataSource;

        internal ConnectorSetting() { }

        /// <summary>
        /// On finalization it drops this setting's own subscribers, then runs the DataSource setter
        /// with null, which unsubscribes from the old source.
        /// </summary>
        ~ConnectorSetting()
        {
            ClearPropertyChangedEventHandler();
            this.DataSource = null;
        }

        public ConnectorSource DataSource
        {
            get => _dataSource;
            set
            {
                // Assigning the same instance again returns at once, so no notifications are
                // raised.
                if (_dataSource == value)
                {
                    return;
                }

                var oldSource = _dataSource;
                if (_dataSource != null)
                {
                    _dataSource.PropertyChanged -= DataSource_PropertyChanged;
                }
                _dataSource = value;
                if (_dataSource != null)
                {
                    // The new source's existing subscribers are cleared before this setting
                    // subscribes, so afterwards this setting is its only listener.
                    _dataSource.ClearPropertyChangedEventHandler();
                    _dataSource.PropertyChanged += DataSource_PropertyChanged;
                }

                // Description is reported on every change of source, including a change to or from
                // null.
                OnPropertyChanged(nameof(Description));

                //如果舊數據不為空，判斷是否需要更改關聯屬性
                if (_dataSource != null && oldSource != null)
                {
                    // Type, SlaveID and IsSimulator changes are reported only when both sources
                    // exist. For example, swapping a TCP source with SlaveID 1 for another TCP
                    // source with SlaveID 2 raises Description and SlaveID, but not ConnectorType
                    // or IsSimulator.
                    if (_dataSource.Type != oldSource.Type)
                    {
                        OnPropertyChanged(nameof(ConnectorType));
                    }

                    if (_dataSource.SlaveID != oldSource.SlaveID)
                    {
                        OnPropertyChanged(nameof(SlaveID));
                    }

                    if (_dataSource.IsSimulator != oldSource.IsSimulator)
                    {
                        OnPropertyChanged(nameof(IsSimulator));
                    }
                }
            }
        }

        public ConnectorType ConnectorType => DataSource.Type;

        public bool IsSimulator => DataSource.IsSimulator;

        public int SlaveID
        {
            get => DataSource.SlaveID;
            // Writes straight through to the source, whose SlaveID setter raises the event that
            // DataSource_PropertyChanged forwards here.
            set => DataSource.SlaveID = value;
        }

        public string Description => DataSource.Description;

        public (bool valid, string message) IsSettingValid() => this.DataSource.IsSettingValid();

        public Common.Communication.Connector.IConnector GetConnector() => this.DataSource.GenerateConnector();

        public void SetSourceToCommgrDefault()
        {
            // The source is attached before SetSourceToDefault runs, so any property changes
            // raised while defaults are applied reach this setting's listeners.
            var source = new CommgrConnectorSource();
            this.DataSource = source;
            source.SetSourceToDefault();
        }

        public override string ToString() => Description;

        private void DataSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises the source's event with the same property name, so names such as SlaveID
            // and Description match this class's own properties.
            OnPropertyChanged(e.PropertyName);
        }
    }

    /// <summary>
    /// Base for a connection description. Subclasses fix Type and IsSimulator, validate their own
    /// fields and build the matching IConnector.
    /// </summary>
    public abstract class ConnectorSource : ClearablePropertyObservable
    {
        private string _description;
        private int _slaveId;

        public abstract ConnectorType Type { get; }
        public abstract bool IsSimulator { get; }
        public abstract (bool valid, string message) IsSettingValid();

        #region public attributes

        public int SlaveID
        {
            get => _slaveId;
            set
            {
                // There is no range check here; the value is narrowed to a byte only when a
                // connector is generated.
                _slaveId = value;
                OnPropertyChanged(nameof(SlaveID));
            }
        }

        public string Description
        {
            get => _description;
            // Only subclasses set the text. It stays null until one does, and ToString returns it.
            protected set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }
        #endregion

        public abstract Common.Communication.Connector.IConnector GenerateConnector();

        internal ConnectorSource() { }

        public sealed override string ToString() => Description;
    }

    /// <summary>
    /// Serial Modbus source whose settings feed either the ASCII or the RTU connector, depending on
    /// Mode.
    /// </summary>
    public sealed class UartConnectorSource : ConnectorSource
    {
        #region static methods

        /// <summary>
        /// The serial ports that SerialPort reports, each named by its port name.
        /// </summary>
        public static IList<(string PortName, string FriendlyName)> GetComPortNames()
        {
            // Each port name fills both tuple items, so FriendlyName always equals PortName.
            string[] ports = System.IO.Ports.SerialPort.GetPortNames();
            return ports.Select(n => (n, n)).ToList();
        }
        #endregion

        #region static attributes
        public enum Modes
        {
            [Display(Name = "ASCII")]
            ASCII,
            [Display(Name = "RTU")]
            RTU
        }
        #endregion

        #region private attributes
        /// <summary>
        /// Com Port Name
        /// </summary>
        private string _portName = string.Empty;
        /// <summary>
        /// Defaults to ASCII, the first member of Modes.
        /// </summary>
        private UartConnectorSource.Modes _mode;
        /// <summary>
        /// Field defaults give 9600 baud, 7 data bits, even parity and one stop bit until they are
        /// set otherwise.
        /// </summary>
        private int _baudrate = 9600;
        private int _dataBits = 7;
        /// <summary>
        /// 同位元
        /// </summary>
        private UartOption.Parity _parity = UartOption.Parity.Even;
        private UartOption.StopBits _stopBits = UartOption.StopBits.One;
        private int _timeoutMs;
        #endregion

        public UartConnectorSource()
        {
            // Goes through the TimeoutMs setter, so 3000 must pass its 20 ms minimum.
            TimeoutMs = 3000;
            RetryCount = 3;
        }

        public override ConnectorType Type => ConnectorType.Uart;

        #region public attributes
        /// <summary>
        /// ASCII / RTU mode
        /// </summary>
        public Modes Mode
        {
            get => _mode;
            set
            {
                // Unlike the port and framing setters, this one doesn't call RefreshDescription,
                // so the description keeps the mode it had at the last refresh.
                _mode = value;
                OnPropertyChanged(nameof(Mode));
            }
        }

        public string PortName
        {
            get => _portName;
            set
            {
                _portName = value;

                OnPropertyChanged(nameof(PortName));
                RefreshDescription();
            }
        }

        /// <summary>
        /// 波特率
        /// </summary>
        public int BaudRate
        {
            get => _baudrate;
            set
            {
                _baudrate = value;
                OnPropertyChanged(nameof(BaudRate));
                RefreshDescription();
            }
        }

        public int DataBits
        {
            get => _dataBits;
            set
            {
                _dataBits = value;
                OnPropertyChanged(nameof(DataBits));
                RefreshDescription();
            }
        }

        /// <summary>
        /// 驗證碼
        /// </summary>
        public UartOption.Parity Parity
        {
            get => _parity;
            set
            {
                _parity = value;
                OnPropertyChanged(nameof(Parity));
                RefreshDescription();
            }
        }

        /// <summary>
        /// 作為存取資料的停止訊號
        /// The number of stop bits per byte.
        /// </summary>
        public UartOption.StopBits StopBits
        {
            get => _stopBits;
            set
            {
                _stopBits = value;
                OnPropertyChanged(nameof(StopBits));
                RefreshDescription();
            }
        }

        public int TimeoutMs
        {
            get => _timeoutMs;
            set
            {
                // Anything below 20 ms throws: 19 is rejected and 20 is kept. This setter doesn't
                // refresh the description.
                if (value < 20)
                {
                    throw new ArgumentException($"Timeout should be at least {20}ms");
                }
                _timeoutMs = value;
            }
        }

        public int RetryCount { get; set; }
        #endregion
        public override bool IsSimulator => false;

        public override Common.Communication.Connector.IConnector GenerateConnector()
        {
            // Both conversions throw NotImplementedException for an enum value they don't map.
            System.IO.Ports.StopBits stopBits = StopBits.ToSystem_IO_StopBits();
            System.IO.Ports.Parity parity = Parity.ToSystem_IO_Parity();
            // ASCII passes DataBits while RTU doesn't. SlaveID is cast to byte, so in the default
            // unchecked context 300 becomes 44.
            Common.Communication.Connector.IConnector connector = Mode switch
            {
                Modes.ASCII => Common.Communication.Connector.ModbusMaster.GetModbusASCII((byte)this.SlaveID, this.PortName, this.BaudRate, this.DataBits, parity, stopBits, this.TimeoutMs, this.RetryCount),
                Modes.RTU => Common.Communication.Connector.ModbusMaster.GetModbusRTU((byte)this.SlaveID, this.PortName, this.BaudRate, parity, stopBits, this.TimeoutMs, this.RetryCount),
                _ => throw new NotImplementedException($"Unknown Mode"),
            };

            return connector;
        }

        public override (bool valid, string message) IsSettingValid()
        {
            // Only 7 or 8 data bits pass; for example, 9 returns false with a message. No other
            // field is checked here.
            if (DataBits != 7 && DataBits != 8)
            {
                return (false, "Invalid data bits");
            }

            return (true, string.Empty);
        }

        void RefreshDescription()
        {
            // Rebuilt in full from current values on each call. Parity and StopBits use their
            // Display names, and Retry and Timeout show whatever they held at the time of the
            // call.
            Description = $"{PortName}, {Mode}, Protocol={BaudRate},{DataBits},{Parity.GetDisplayName()},{StopBits.GetDisplayName()}, " +
                $"Retry={RetryCount}, Timeout={TimeoutMs}ms";
        }
    }

    /// <summary>
    /// Modbus TCP source. The base constructor sets Port to 502 before this constructor runs.
    /// </summary>
    public sealed class TcpConnectorSource : EthernetConnectorSource
    {
        private int _timeoutMs;

        /// <summary>
        /// Chains to the address constructor with a fixed default IPv4 address.
        /// </summary>
        public TcpConnectorSource() : this("192.168.1.5") { }

        public TcpConnectorSource(string ipAddress)
        {
            // Runs the validating setter, so a non-IPv4 argument makes the constructor throw.
            this.IpAddressString = ipAddress;

            TimeoutMs = 3000;
            RetryCount = 3;
        }

        public override ConnectorType Type => ConnectorType.TCP;

        public override string IpAddressString
        {
            get => _ipAddressString;
            set
            {
                // An equal string returns early, so neither the event nor the description update
                // runs again.
                if (value == _ipAddressString)
                {
                    return;
                }

                // Only IPv4 passes. An IPv6 text such as ::1 parses but fails the family check and
                // throws.
                if (!System.Net.IPAddress.TryParse(value, out var address)
                    || address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    throw new ArgumentException("invalid IPv4 address");
                }

                _ipAddressString = value;
                OnPropertyChanged(nameof(IpAddressString));
                // Description becomes the text "Ethernet: " followed by each accepted address.
                Description = "Ethernet: " + value;
            }
        }

        public int TimeoutMs
        {
            get => _timeoutMs;
            set
            {
                // The minimum here is 50 ms, against 20 ms for the serial source.
                if (value < 50)
                {
                    throw new ArgumentException($"Timeout should be at least {50}ms");
                }
                _timeoutMs = value;
            }
        }

        public int RetryCount { get; set; }

        /// <summary>
        /// SlaveID is narrowed to a byte as in the serial source. Port is passed as set, and its
        /// range is checked only in IsSettingValid.
        /// </summary>
        public override Common.Communication.Connector.IConnector GenerateConnector() => 
            Common.Communication.Connector.ModbusMaster.GetModbusTCP((byte)this.SlaveID, this.IpAddressString, this.Port, this.TimeoutMs, this.RetryCount);
    }

    /// <summary>
    /// Shared base for IP sources. It holds the address field that subclasses set and the port,
    /// which defaults to 502.
    /// </summary>
    public abstract class EthernetConnectorSource : ConnectorSource
    {
        protected string _ipAddressString;

        internal EthernetConnectorSource() 
        {
            Port = 502;
        }
        public abstract string IpAddressString { get; set; }

        public override bool IsSimulator => false;

        public int Port { get; set; }

        public override (bool valid, string message) IsSettingValid()
        {
            // Valid ports are 1 through 65535, so 0 or 70000 fail.
            if (Port < 1 || Port > 65535)
            {
                return (false, "Port is out of range");
            }

            // The address is parsed again here, so a null or non-IPv4 value fails with the second
            // message.
            if (!System.Net.IPAddress.TryParse(IpAddressString, out var address) 
                || address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
            {
                return (false, "IP address is not valid or not set");
            }

            return (true, string.Empty);
        }
    }
}
