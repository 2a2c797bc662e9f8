/*
 * Holds one input or output device range: its data type, start value, raw size and fill size. It
 * raises a change notification when the start value changes. SetDeviceRangeInformation loads the
 * type and sizes from a description-file item; the constructor also calls it. The start value is
 * set separately and feeds GetRegisterAddress and the text form. WordCountFillSize converts the
 * fill size into a count per data type, and ToString uses that count to print a range such as a
 * start-to-end span.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Protocol.HWCONFIG.Ddf;
using Obledex.PLC.ProjectFile.V0003;
using System;

namespace Obledex.PLC.Network.DeviceBase
{
    public sealed class DeviceRangeInformation : PropertyObservable, IDeviceRangeInformation
    {
        private IDeviceRangeItem _deviceRange;
        private uint _startValue;

        public DeviceRangeInformation(IDeviceRangeItem deviceRange, Boolean useIecRepresentation)
        {
            SetDeviceRangeInformation(deviceRange, useIecRepresentation);
        }

        public Obledex.PLC.Define.Enum.DataType DataType { get; set; }

        public uint StartValue
        {
            get
            {
                return _startValue;
            }
            set
            {
                // Equal values are ignored, so bound views are notified only on a real change.
                if (_startValue == value) return;
                _startValue = value;
                OnPropertyChanged("StartValue");
            }
        }

        public uint Size { get; set; }

        public uint FillSize { get; set; }

        /// <summary>
        /// X and Y fill sizes are divided by 16 with the remainder dropped, for example 40 becomes
        /// 2 and 15 becomes 0. None and ST are returned as they are. Any other type throws, and
        /// ToString reads this first, so it throws too.
        /// </summary>
        public uint WordCountFillSize
        {
            get
            {
                switch (DataType)
                {
                    case Obledex.PLC.Define.Enum.DataType.X:
                    case Obledex.PLC.Define.Enum.DataType.Y:
                        return FillSize >> 4;
                    case Obledex.PLC.Define.Enum.DataType.None:
                    case Obledex.PLC.Define.Enum.DataType.ST:
                        return FillSize;
                    default:
                        throw new NotImplementedException(DataType.ToString());
                }
            }
        }

        public bool UseIecRepresentation { get; set; }

        /// <summary>
        /// 取得指定的位置
        /// </summary>
        public uint GetRegisterAddress(DeviceType deviceType, DataUnit dataUnit)
        {
            // With no data type there is no mapping to look up, so the address is 0.
            if (DataType == Obledex.PLC.Define.Enum.DataType.None)
                return 0;

            // The register type depends on the device type, the data unit and this range's data
            // type. The address is then resolved from StartValue through the mapping table's ref
            // output.
            var registerType = DdfMappingTable.GetRegisterType(deviceType, dataUnit, DataType);
            uint registerAddress = 0;
            DdfMappingTable.GetTotalAddress(deviceType, registerType, StartValue, 0, ref registerAddress);

            return registerAddress;
        }

        public override string ToString()
        {
            // A count of zero, including an X or Y fill size below 16, is shown as not available
            // instead of as a range.
            if (WordCountFillSize < 1)
            {
                return "N/A (Size too small)";
            }

            var dataTypeName = UseIecRepresentation ? DataType.GetIecAliasName() : DataType.GetDisplayName();
            if (WordCountFillSize < 2)
            {
                return $"{dataTypeName}{StartValue}";
            }

            // The end is the start plus the count minus one. For example, start 100 with count 3
            // prints the type name with 100, then the type name with 102.
            return string.Format(
                "{0}{1} - {2}{3}", 
                dataTypeName, 
                StartValue, 
                dataTypeName, 
                StartValue + WordCountFillSize - 1);
        }

        public void SetDeviceRangeInformation(IDeviceRangeItem deviceRange, bool useIecRepresentation)
        {
            // Only the type and sizes are taken from the item; StartValue keeps whatever it
            // already held.
            if (deviceRange != null)
            {
                _deviceRange = deviceRange;
                DataType = deviceRange.Type;
                Size = (uint)deviceRange.Size;
                FillSize = (uint)deviceRange.FillSize;
            }
            else
            {
                // A null item resets everything to None and zero. That includes StartValue, which
                // raises a change notification if it was non-zero.
                DataType = Obledex.PLC.Define.Enum.DataType.None;
                Size = 0;
                FillSize = 0;
                StartValue = 0;
            }

            UseIecRepresentation = useIecRepresentation;
        }
    }
}
