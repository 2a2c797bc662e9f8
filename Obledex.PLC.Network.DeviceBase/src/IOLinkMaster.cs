using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Obledex.PLC.Common.Communication.Protocol.IO_Link;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Network.DeviceBase
{
    /// <summary>
    /// The devices on the ports of an IO-Link master module, one for each port in port order (a
    /// port without a sensor holds a default device), and the PLC words that their process data
    /// take: the devices' input and output data follow each other from the module's start values.
    /// </summary>
    public class IOLinkMaster : PropertyObservable
    {
        private readonly List<IOLinkDeviceBase> _deviceList = new List<IOLinkDeviceBase>();
        private uint _inputStartValue;
        private uint _outputStartValue;
        private uint _processDataInputWordLength;
        private uint _processDataOutputWordLength;

        public IOLinkMaster(uint portCount)
        {
            for (uint portIndex = 0; portIndex < portCount; portIndex++)
            {
                _deviceList.Add(Observe(new IOLinkDeviceIsDefault(portIndex)));
            }
        }

        public IOLinkMaster(IOLinkMaster ioLinkMaster)
        {
            _inputStartValue = ioLinkMaster._inputStartValue;
            _outputStartValue = ioLinkMaster._outputStartValue;
            foreach (var device in ioLinkMaster._deviceList)
            {
                _deviceList.Add(Observe(device.Clone()));
            }
            UpdateProcessData();
        }

        public IList<IOLinkDeviceBase> DeviceList => new ReadOnlyCollection<IOLinkDeviceBase>(_deviceList);

        public uint ProcessDataInputWordLength
        {
            get { return _processDataInputWordLength; }
            private set
            {
                if (_processDataInputWordLength == value)
                {
                    return;
                }
                _processDataInputWordLength = value;
                OnPropertyChanged(nameof(ProcessDataInputWordLength));
            }
        }

        public uint ProcessDataOutputWordLength
        {
            get { return _processDataOutputWordLength; }
            private set
            {
                if (_processDataOutputWordLength == value)
                {
                    return;
                }
                _processDataOutputWordLength = value;
                OnPropertyChanged(nameof(ProcessDataOutputWordLength));
            }
        }

        /// <summary>
        /// The devices' checksums added up (the IO table code counts it).
        /// </summary>
        public uint TotalDeviceChecksum => (uint)_deviceList.Sum(x => x.GetChecksum());

        /// <summary>
        /// Places the devices' process data from the module's input and output start values.
        /// </summary>
        public void InitializateProcessDataAddressAndUpdateProcessData(uint inputStartValue, uint outputStartValue)
        {
            _inputStartValue = inputStartValue;
            _outputStartValue = outputStartValue;
            UpdateProcessData();
        }

        /// <summary>
        /// Puts the device on its port (PortIndex), in place of the one there.
        /// </summary>
        public void AddIoLinkDevice(IOLinkDeviceBase device)
        {
            if (device.PortIndex >= _deviceList.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(device));
            }
            _deviceList[device.PortIndex] = Observe(device);
            UpdateProcessData();
        }

        /// <summary>
        /// Puts a default device (no sensor) working in the given mode on the port.
        /// </summary>
        public void AddDefaultSensor(byte portIndex, OperatingMode operatingMode)
        {
            AddIoLinkDevice(new IOLinkDeviceIsDefault(portIndex) { OperatingMode = operatingMode });
        }

        /// <summary>
        /// Puts the device that a scan found on its port: a known device when an IODD describes it,
        /// else an unknown one. Fails, with the revision as the message, for an IO-Link revision
        /// that no IODD version matches.
        /// </summary>
        public MyResult AddSensor(ScanInformation scanInformation)
        {
            var version = "V" + scanInformation.IoLinkRevision.ToString("x");
            if (!Enum.IsDefined(typeof(IoddVersion), version))
            {
                return new MyResult { Result = false, ErrorMessage = scanInformation.IoLinkRevision.ToString("X2") };
            }
            AddIoLinkDevice(GetDevice(scanInformation.PortIndex, (IoddVersion)Enum.Parse(typeof(IoddVersion), version), scanInformation.VendorId, scanInformation.DeviceId));
            return new MyResult { Result = true };
        }

        /// <summary>
        /// Puts the device of an uploaded port setting on its port, with the setting's mode and
        /// inspection level; a port without a device gets a default device.
        /// </summary>
        public MyResult AddSensor(DeviceSetting deviceSetting)
        {
            var operatingMode = (OperatingMode)deviceSetting.PortMode;
            if (deviceSetting.VendorId == 0 && deviceSetting.DeviceId == 0)
            {
                AddDefaultSensor(deviceSetting.PortIndex, operatingMode == OperatingMode.DigitalInput || operatingMode == OperatingMode.DigitalOutput ? operatingMode : OperatingMode.None);
                return new MyResult { Result = true };
            }
            var device = GetDevice(deviceSetting.PortIndex, IoddVersion.V11, deviceSetting.VendorId, deviceSetting.DeviceId);
            if (device is IOLinkDeviceIsUnknown)
            {
                var deviceV10 = GetDevice(deviceSetting.PortIndex, IoddVersion.V10, deviceSetting.VendorId, deviceSetting.DeviceId);
                device = deviceV10 is IOLinkDeviceIsKnown ? deviceV10 : device;
            }
            device.OperatingMode = operatingMode;
            device.InspectionLevel = (InspectionLevel)deviceSetting.ValidationMode;
            AddIoLinkDevice(device);
            return new MyResult { Result = true };
        }

        private static IOLinkDeviceBase GetDevice(byte portIndex, IoddVersion version, uint vendorId, uint deviceId)
        {
            var productId = DiaReader.GetIoddProductIdIfScanProductIdIsEmpty(version, vendorId, deviceId) ?? string.Empty;
            var ioddDeviceId = DiaReader.GetIoddDeviceId(version, vendorId, deviceId, productId);
            if (ioddDeviceId.Result)
            {
                return new IOLinkDeviceIsKnown(portIndex, (uint)ioddDeviceId.ReturnValue, productId);
            }
            return new IOLinkDeviceIsUnknown(portIndex, version, vendorId, deviceId, productId);
        }

        private IOLinkDeviceBase Observe(IOLinkDeviceBase device)
        {
            if (device is IIOLinkDeviceProcessData processData)
            {
                processData.ProcessDataChangedNotfied = UpdateProcessData;
            }
            return device;
        }

        /// <summary>
        /// Lays the devices' process data one after the other, in port order, from the start
        /// values, and sums up the words they take.
        /// </summary>
        private void UpdateProcessData()
        {
            uint inputWordCount = 0;
            uint outputWordCount = 0;
            foreach (var processData in _deviceList.OfType<IIOLinkDeviceProcessData>())
            {
                inputWordCount += Place(processData.Input, _inputStartValue, inputWordCount);
                outputWordCount += Place(processData.Output, _outputStartValue, outputWordCount);
            }
            ProcessDataInputWordLength = inputWordCount;
            ProcessDataOutputWordLength = outputWordCount;
        }

        private static uint Place(ProcessData processData, uint startValue, uint wordOffset)
        {
            if (processData == null || !processData.ProcessDataList.Any())
            {
                return 0;
            }
            processData.AddressByteFromInitial.StartValue = (ushort)(wordOffset * 2);
            processData.AddressByteFromSort.StartValue = (ushort)wordOffset;
            processData.SetProcessDataAddress(startValue);
            processData.AddressByteFromInitial.Length = (ushort)(processData.AddressByteFromSort.Length * 2);
            return processData.AddressByteFromSort.Length;
        }
    }
}
