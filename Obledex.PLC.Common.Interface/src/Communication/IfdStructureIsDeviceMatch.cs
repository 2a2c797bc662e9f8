/*
 * Carries the CPU code and product name pair used for device matching, copied as given, null
 * included.
 */
namespace Obledex.PLC.Common.Interface.Communication
{
    public class IfdStructureIsDeviceMatch
    {
        public IfdStructureIsDeviceMatch(string cpuCode, string productInfoName)
        {
            CpuCode = cpuCode;
            ProductInfoName = productInfoName;
        }

        public string CpuCode { get; set; }

        public string ProductInfoName { get; set; }
    }
}
