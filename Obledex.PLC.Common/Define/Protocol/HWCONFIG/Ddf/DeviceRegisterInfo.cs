using System;
using System.Collections.Generic;
using System.Linq;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Define.Protocol.HWCONFIG.Ddf
{
    /// <summary>
    /// The registers of one kind of device, by register type.
    /// </summary>
    public class DeviceRegisterInfo
    {
        public DeviceRegisterInfo(params RegisterInfo[] registers)
        {
            RegistersInfo = registers.ToDictionary(x => x.RegisterType);
        }

        public IReadOnlyDictionary<RegisterType, RegisterInfo> RegistersInfo { get; }

        /// <summary>
        /// The register that the function code reaches at the Modbus address; a given address type
        /// that is such a register comes first. ArgumentException when no register fits.
        /// </summary>
        public RegisterType GetRegisterType(ushort functionCode, uint address, ushort addressType, bool isRead)
        {
            var registers = RegistersInfo.Values.Where(x => x.FunctionCodes.Contains(functionCode) && x.Contains(address))
                                                .OrderBy(x => x.RegisterType == (RegisterType)addressType ? 0 : 1);
            var register = registers.FirstOrDefault();
            if (register == null)
            {
                throw new ArgumentException($"No register at Modbus address {address} for function code {functionCode}.");
            }
            return register.RegisterType;
        }
    }
}
