using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Define.Protocol.HWCONFIG.Ddf
{
    /// <summary>
    /// Mappings between the legacy HWCONFIG codes and the description-file (DDF) values, and the
    /// Modbus register map of each kind of device that a data exchange reaches: a PLC (AH, AS and
    /// the series that answer like them) keeps its input relays X and output relays Y by word and
    /// bit, its internal relays M and its data registers (W, the D device) from Modbus address 0;
    /// any other Modbus device gives coils, discrete inputs, holding and input registers.
    /// </summary>
    public static class DdfMappingTable
    {
        private static readonly ushort[] BitFunctionCodes = { 1, 2, 5, 15 };

        private const ushort ReadWriteMultipleRegisters = 23;

        private static readonly DeviceRegisterInfo PlcRegisters = new DeviceRegisterInfo(
            new RegisterInfo(RegisterType.X, 0x6000, 0x1000, true, 2),
            new RegisterInfo(RegisterType.Y, 0xA000, 0x1000, true, 1, 5, 15),
            new RegisterInfo(RegisterType.M, 0x0000, 0x2000, false, 1, 5, 15),
            new RegisterInfo(RegisterType.W, 0x0000, 0x10000, false, 3, 6, 16, 23),
            new RegisterInfo(RegisterType.AH500_EC_Ex, 0x0000, 0x10000, false, 3, 6, 16, 23));

        private static readonly DeviceRegisterInfo ModbusRegisters = new DeviceRegisterInfo(
            new RegisterInfo(RegisterType.Y, 0x0000, 0x10000, false, 1, 5, 15),
            new RegisterInfo(RegisterType.X, 0x0000, 0x10000, false, 2),
            new RegisterInfo(RegisterType.W, 0x0000, 0x10000, false, 3, 6, 16, 23),
            new RegisterInfo(RegisterType.Constant, 0x0000, 0x10000, false, 4));

        /// <summary>
        /// The register map of each kind of remote or local device.
        /// </summary>
        public static readonly IReadOnlyDictionary<DeviceType, DeviceRegisterInfo> DevicesRegisterInfo = new Dictionary<DeviceType, DeviceRegisterInfo>
        {
            { DeviceType.AH, PlcRegisters },
            { DeviceType.AS, PlcRegisters },
            { DeviceType.IFD, PlcRegisters },
            { DeviceType.Others, ModbusRegisters },
            { DeviceType.Unknown_Kones_Soryo_PLC, ModbusRegisters },
        };

        /// <summary>
        /// The text that names each kind of remote device in the 8 bytes of a data exchange entry.
        /// </summary>
        private static readonly Dictionary<DeviceType, string> RemoteDeviceNames = new Dictionary<DeviceType, string>
        {
            { DeviceType.AH, "AH" },
            { DeviceType.AS, "AS" },
            { DeviceType.IFD, "IFD" },
            { DeviceType.DVP, "DVP" },
            { DeviceType.Others, "OTHERS" },
            { DeviceType.Unknown_Kones_Soryo_PLC, "MODBUS" },
        };

        /// <summary>
        /// The DDF field type of a legacy parameter field type: both keep the same field number.
        /// </summary>
        public static FieldType GetFieldType(MdsFieldType mdsFieldType)
        {
            return (FieldType)(int)mdsFieldType;
        }

        public static bool IsBitFunctionCode(ushort functionCode)
        {
            return BitFunctionCodes.Contains(functionCode);
        }

        /// <summary>
        /// Whether the function code reads and writes in one request (23).
        /// </summary>
        public static bool IsSyncReadWriteFunctionCode(uint functionCode)
        {
            return functionCode == ReadWriteMultipleRegisters;
        }

        /// <summary>
        /// The kind of remote device that the 8 bytes of a data exchange entry name; None when they
        /// name none.
        /// </summary>
        public static DeviceType GetRemoteDeviceTypeEnumByByteArray(byte[] remoteDeviceType)
        {
            var name = Encoding.ASCII.GetString(remoteDeviceType ?? new byte[0]).TrimEnd('\0', ' ');
            return RemoteDeviceNames.FirstOrDefault(x => x.Value == name).Key;
        }

        /// <summary>
        /// The 8 bytes that name the kind of remote device in a data exchange entry.
        /// </summary>
        public static byte[] GetRemoteDeviceTypeByteArrayByEnum(DeviceType deviceType)
        {
            var bytes = new byte[8];
            if (RemoteDeviceNames.TryGetValue(deviceType, out var name))
            {
                Encoding.ASCII.GetBytes(name, 0, name.Length, bytes, 0);
            }
            return bytes;
        }

        /// <summary>
        /// The register map that a module of the series with the machine code answers with: its
        /// series' own.
        /// </summary>
        public static DeviceType GetDeviceType(DeviceType deviceType, ushort machineCode)
        {
            return DevicesRegisterInfo.ContainsKey(deviceType) ? deviceType : DeviceType.Others;
        }

        /// <summary>
        /// The register that holds a device range of the data type (X, Y, M or the D words).
        /// </summary>
        public static RegisterType GetRegisterType(DeviceType deviceType, DataUnit dataUnit, DataType dataType)
        {
            switch (dataType)
            {
                case DataType.X:
                    return RegisterType.X;
                case DataType.Y:
                    return RegisterType.Y;
                case DataType.M:
                    return RegisterType.M;
                default:
                    return RegisterType.W;
            }
        }

        /// <summary>
        /// Splits a Modbus address into the register's number (integer) and bit (decimal point);
        /// false when the device has no such register there.
        /// </summary>
        public static bool GetSeparateAddress(DeviceType deviceType, RegisterType registerType, uint address, out uint address_Integer, out uint address_DecimalPoint)
        {
            address_Integer = 0;
            address_DecimalPoint = 0;
            if (!TryGetRegister(deviceType, registerType, out var register) || !register.Contains(address))
            {
                return false;
            }
            var offset = address - register.BaseAddress;
            address_Integer = register.IsWordBitNumbered ? offset / 16 : offset;
            address_DecimalPoint = register.IsWordBitNumbered ? offset % 16 : 0;
            return true;
        }

        /// <summary>
        /// GetSeparateAddress for an AH5x0 CPU's own addresses.
        /// </summary>
        public static bool GetSeparateAddressForAh5x0(DeviceType deviceType, RegisterType registerType, uint address, ref uint address_Integer, ref uint address_DecimalPoint)
        {
            return GetSeparateAddress(deviceType, registerType, address, out address_Integer, out address_DecimalPoint);
        }

        /// <summary>
        /// The Modbus address of a register's number and bit; false when the device has no such
        /// register or the number lies beyond it.
        /// </summary>
        public static bool GetTotalAddress(DeviceType deviceType, RegisterType registerType, uint address_Integer, uint address_DecimalPoint, ref uint totalAddress)
        {
            if (!TryGetRegister(deviceType, registerType, out var register))
            {
                return false;
            }
            var address = register.BaseAddress + (register.IsWordBitNumbered ? address_Integer * 16 + address_DecimalPoint : address_Integer);
            if (!register.Contains(address))
            {
                return false;
            }
            totalAddress = address;
            return true;
        }

        /// <summary>
        /// The legacy field type of a DDF parameter field type: both keep the same field number.
        /// </summary>
        public static MdsFieldType GetMdsFieldType(FieldType fieldType)
        {
            return (MdsFieldType)(int)fieldType;
        }

        /// <summary>
        /// The function code of a data exchange row: 23 when the device reads and writes in one
        /// request, else the register's first read code for a read row, and for a write row its
        /// single write code for one value or its multiple write code for more. 0 when the remote
        /// device has no such register.
        /// </summary>
        public static ushort GetFunctionCode(bool isSupportReadWriteSynchronization, DeviceType localDeviceType, DeviceType remoteDeviceType,
            RegisterType remoteStartAddressType, DataExchangeInfoRowTypeOptions rowType, uint address, uint remoteStartAddressInteger, uint quantity)
        {
            if (!TryGetRegister(remoteDeviceType, remoteStartAddressType, out var register))
            {
                return 0;
            }
            if (isSupportReadWriteSynchronization && register.FunctionCodes.Contains(ReadWriteMultipleRegisters))
            {
                return ReadWriteMultipleRegisters;
            }
            if (rowType == DataExchangeInfoRowTypeOptions.Read)
            {
                return register.FunctionCodes.FirstOrDefault(x => x <= 4);
            }
            var single = register.FunctionCodes.FirstOrDefault(x => x == 5 || x == 6);
            var multiple = register.FunctionCodes.FirstOrDefault(x => x == 15 || x == 16);
            return quantity == 1 && single != 0 ? single : multiple;
        }

        /// <summary>
        /// The address type of a legacy data exchange block: the register type of its read row.
        /// </summary>
        public static byte GetAddressTypeByRemoteDeviceType(RegisterType readRegisterType, RegisterType writeRegisterType)
        {
            return (byte)readRegisterType;
        }

        /// <summary>
        /// GetTotalAddress for a data exchange entry of an AH5x0 CPU.
        /// </summary>
        public static bool GetAddressForAh5x0(DeviceType deviceType, RegisterType registerType, uint address_Integer, uint address_DecimalPoint, ref uint totalAddress)
        {
            return GetTotalAddress(deviceType, registerType, address_Integer, address_DecimalPoint, ref totalAddress);
        }

        /// <summary>
        /// The Modbus address and quantity pairs that an AH5x0 CPU sends for a range: the range in the
        /// first pair, the second one empty.
        /// </summary>
        public static bool GetModbusAddressAndQuantityForAh5x0(DeviceType deviceType, RegisterType registerType, uint address_Integer, uint address_DecimalPoint, ushort quantity,
            ref uint address1, ref ushort quantity1, ref uint address2, ref ushort quantity2)
        {
            uint address = 0;
            if (!GetTotalAddress(deviceType, registerType, address_Integer, address_DecimalPoint, ref address))
            {
                return false;
            }
            address1 = address;
            quantity1 = quantity;
            address2 = 0;
            quantity2 = 0;
            return true;
        }

        private static bool TryGetRegister(DeviceType deviceType, RegisterType registerType, out RegisterInfo register)
        {
            register = null;
            return DevicesRegisterInfo.TryGetValue(deviceType, out var device) && device.RegistersInfo.TryGetValue(registerType, out register);
        }
    }
}
