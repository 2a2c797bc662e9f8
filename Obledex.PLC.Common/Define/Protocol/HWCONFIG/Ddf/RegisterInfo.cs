using System;
using System.Linq;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Define.Protocol.HWCONFIG.Ddf
{
    /// <summary>
    /// Where one register type of a device lies in the Modbus address space: the first Modbus
    /// address, how many registers (or relays) follow, and the function codes that reach it. A
    /// relay register numbered by word and bit (X0.0 to X0.15, X1.0, ...) gives the word as the
    /// integer part and the bit as the decimal point of an address.
    /// </summary>
    public class RegisterInfo
    {
        public RegisterInfo(RegisterType registerType, uint baseAddress, uint count, bool isWordBitNumbered, params ushort[] functionCodes)
        {
            RegisterType = registerType;
            BaseAddress = baseAddress;
            Count = count;
            IsWordBitNumbered = isWordBitNumbered;
            FunctionCodes = functionCodes;
        }

        public RegisterType RegisterType { get; }

        public uint BaseAddress { get; }

        public uint Count { get; }

        public bool IsWordBitNumbered { get; }

        public ushort[] FunctionCodes { get; }

        public bool Contains(uint address)
        {
            return address >= BaseAddress && address - BaseAddress < Count;
        }

        /// <summary>
        /// Bit for the relay function codes (1, 2, 5, 15), a 16-bit word for the register ones (3, 4,
        /// 6, 16, 23); ArgumentException for a code that does not reach this register.
        /// </summary>
        public DataUnit GetDataUnitByFunctionCode(ushort functionCode)
        {
            if (!FunctionCodes.Contains(functionCode))
            {
                throw new ArgumentException($"Function code {functionCode} does not reach register {RegisterType}.");
            }
            return DdfMappingTable.IsBitFunctionCode(functionCode) ? DataUnit.Bit : DataUnit.Bit_16;
        }
    }
}
