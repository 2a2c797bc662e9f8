/*
 * Holds the version and identity strings shown for one module, raising a change notification
 * whenever one of them actually changes. OfflineVersion and OnlineVersion each overwrite the shown
 * values with placeholder text. The constructor applies the offline set, so a new instance starts
 * with the offline texts rather than nulls. OnlineVersion touches only firmware, hardware, serial
 * number and MAC, leaving both slot versions as they were. The firmware/DDF comparison switch is
 * separate from these values and defaults to on.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Language;

namespace Obledex.PLC.Network.DeviceBase.Module
{
    public sealed class ModuleVersionInfo : PropertyObservable
    {
        #region Fields

        private string _firmwareVersion;
        private string _slot1Version;
        private string _slot2Version;
        private string _hardwareVersion;
        private string _serialNumber;
        private string _macAddress;
        private bool _compareFirmwareAndDdfVersionOnCommunication;

        #endregion Fields

        #region Ctor

        public ModuleVersionInfo()
        {
            // OfflineVersion runs through the property setters, so each field moves from null to
            // its offline text and raises a notification while the object is still being
            // constructed.
            OfflineVersion();
            _compareFirmwareAndDdfVersionOnCommunication = true;    // Set default value
        }

        #endregion Ctor

        #region Properties

        public string FirmwareVersion
        {
            get { return _firmwareVersion; }
            set
            {
                // Uses ordinal string equality, so assigning the same text again is ignored and
                // raises no notification; the other string setters follow the same pattern.
                if (_firmwareVersion == value) return;
                _firmwareVersion = value;
                OnPropertyChanged(nameof(FirmwareVersion));
            }
        }

        public string Slot1Version
        {
            get { return _slot1Version; }
            set
            {
                if (_slot1Version == value) return;
                _slot1Version = value;
                OnPropertyChanged(nameof(Slot1Version));
            }
        }

        public string Slot2Version
        {
            get { return _slot2Version; }
            set
            {
                if (_slot2Version == value) return;
                _slot2Version = value;
                OnPropertyChanged(nameof(Slot2Version));
            }
        }

        public string HardwareVersion
        {
            get { return _hardwareVersion; }
            set
            {
                if (_hardwareVersion == value) return;
                _hardwareVersion = value;
                OnPropertyChanged(nameof(HardwareVersion));
            }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                if (_serialNumber == value) return;
                _serialNumber = value;
                OnPropertyChanged(nameof(SerialNumber));
            }
        }

        public string MacAddress
        {
            get { return _macAddress; }
            set
            {
                if (_macAddress == value) return;
                _macAddress = value;
                OnPropertyChanged(nameof(MacAddress));
            }
        }

        /// <summary>
        /// Set value true/false to switch Firmware and DDF compare when communication
        /// </summary>
        public bool CompareFirmwareAndDdfVersion
        {
            get
            {
                return _compareFirmwareAndDdfVersionOnCommunication;
            }
            // Unlike the string properties, this setter has no equality check, so every assignment
            // notifies, even when the value is unchanged.
            set
            {
                _compareFirmwareAndDdfVersionOnCommunication = value;
                OnPropertyChanged(nameof(CompareFirmwareAndDdfVersion));
            }
        }

        #endregion Properties

        #region Method

        /// <summary>
        /// Set Firmware/Hardware versions when using offline.
        /// </summary>
        public void OfflineVersion()
        {
            // Both slot versions and the firmware version share one offline text, while hardware,
            // serial number and MAC each use their own.
            Slot1Version = UserInterface.FirmwareVersionTextWhenOffline;
            Slot2Version = UserInterface.FirmwareVersionTextWhenOffline;
            FirmwareVersion = UserInterface.FirmwareVersionTextWhenOffline;
            HardwareVersion = UserInterface.HardwareVersionTextWhenOffline;
            SerialNumber = UserInterface.SerialNumberTextWhenOffline;
            MacAddress = UserInterface.MacAddressTextWhenOffline;
        }

        /// <summary>
        /// Set Firmware/Hardware versions when using online.
        /// </summary>
        public void OnlineVersion()
        {
            // Dash patterns keep the fixed layout of each value, while the serial number is
            // blanked instead; Slot1Version and Slot2Version keep whatever they held before.
            FirmwareVersion = "-- . -- . --";
            HardwareVersion = "-- . -- . -- . --";
            SerialNumber = string.Empty;
            MacAddress = "-- : -- : -- : -- : -- : --";
        }

        #endregion Method
    }
}
