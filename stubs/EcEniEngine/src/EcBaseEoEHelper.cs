// Stand-in for the EtherCAT ENI engine (see README, "Stand-ins"): MAC addresses for Ethernet over EtherCAT.
using System;
using System.Globalization;

namespace EcEniEngine
{
    public static class EcBaseEoEHelper
    {
        /// <summary>
        /// A locally administered address made from the slave's station address: 02-01-00-00-hi-lo.
        /// </summary>
        public static void GenerateDefaultMacAddress(uint address, byte[] macAddress)
        {
            macAddress[0] = 0x02;
            macAddress[1] = 0x01;
            macAddress[2] = 0;
            macAddress[3] = 0;
            macAddress[4] = (byte)(address >> 8);
            macAddress[5] = (byte)address;
        }

        /// <summary>
        /// "00-11-22-33-44-55" or "00:11:22:33:44:55"; null when the text is no address.
        /// </summary>
        public static byte[] MacAddressFromString(string text)
        {
            var parts = (text ?? "").Split('-', ':');
            var mac = new byte[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!byte.TryParse(parts[i], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out mac[i]))
                    return null;
            }
            return mac;
        }
    }
}
