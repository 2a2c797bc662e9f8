/*
 * Holds one module port's IP configuration and converts it between uint fields, dotted strings
 * through DataHandling, and byte arrays. Pack and Expand methods come in pairs. IP mode uses 4
 * bytes, the IP setting 12 bytes, and the host name one ASCII byte per character.
 */
using System;
using System.Text;
using EIPBuilder.Utility;

namespace EIPBuilder.NetworkNode
{
    [Serializable]
    public class PortInfo
    {
        /// <summary>IP Settings Byte Array Length</summary>
        public const int IPSettingLen = 12;

        /// <summary>IP assigned mode</summary>
        /// <remarks>
        ///     1: static IP(must provided IP/subnet mask)
        ///     2: BootP Server
        ///     3: DHCP Server
        /// </remarks>
        public uint IPMode { get; set; }

        /// <summary>static ip address</summary>
        public uint IPAddr { get; set; }

        /// <summary>Submask value</summary>
        /// <remarks>
        /// default:255.255.255.0
        /// </remarks>
        public uint SubnetMask { get; set; }

        /// <summary>gateway value</summary>
        /// <remarks>
        /// default:192.168.1.1
        /// </remarks>
        public uint GatewayAddr { get; set; }

        /// <summary>Host Name</summary>
        public string HostName { get; set; }

        /// <summary>
        /// HostName starts empty, so PackHostName on a new port returns a zero-length array.
        /// </summary>
        public PortInfo()
        {
            IPMode = 1; // static IP
            IPAddr = 3232235521; // 192.168.0.1
            SubnetMask = 4294967040; // 255.255.255.0
            GatewayAddr = 3232235777; // 192.168.1.1
            HostName = "";
        }

        /// <summary>
        /// GetIPAddrStr reverses this conversion through the same DataHandling helper.
        /// </summary>
        public void SetIPAddr(string ip)
        {
            IPAddr = DataHandling.IpStrToUint(ip);
        }

        public string GetIPAddrStr()
        {
            return DataHandling.IpUintToStr(IPAddr);
        }

        public void SetSubnetMask(string ip)
        {
            SubnetMask = DataHandling.IpStrToUint(ip);
        }

        public string GetSubnetMaskStr()
        {
            return DataHandling.IpUintToStr(SubnetMask);
        }

        public void SetGatewayAddr(string ip)
        {
            GatewayAddr = DataHandling.IpStrToUint(ip);
        }

        public string GetGatewayAddr()
        {
            return DataHandling.IpUintToStr(GatewayAddr);
        }

        /// <summary>
        /// IP模式資訊打包
        /// </summary>
        public byte[] PackIPMode()
        {
            byte[] packArray = new byte[4];
            // BitConverter writes IPMode in the machine's byte order, and ExpandIPMode reads it
            // back the same way.
            System.Buffer.BlockCopy(BitConverter.GetBytes(IPMode), 0, packArray, 0, 4);
            return packArray;
        }

        /// <summary>
        /// IP模式資訊解析
        /// </summary>
        /// <param name="DataArray">資訊的陣列結構</param>
        public bool ExpandIPMode(byte[] DataArray)
        {
            // Arrays under 4 bytes leave IPMode unchanged; with longer arrays only the first 4
            // bytes are read.
            if (DataArray.Length < 4)
            {
                return false;
            }
            IPMode = BitConverter.ToUInt32(DataArray, 0);
            return true;
        }

        /// <summary>
        /// IP設置資訊打包
        /// </summary>
        public byte[] PackIPSetting()
        {
            // Layout is bytes 0-3 address, 4-7 subnet mask and 8-11 gateway, each in
            // BitConverter's machine byte order.
            byte[] packArray = new byte[IPSettingLen];
            System.Buffer.BlockCopy(BitConverter.GetBytes(IPAddr), 0, packArray, 0, 4);
            System.Buffer.BlockCopy(BitConverter.GetBytes(SubnetMask), 0, packArray, 4, 4);
            System.Buffer.BlockCopy(BitConverter.GetBytes(GatewayAddr), 0, packArray, 8, 4);
            return packArray;
        }

        /// <summary>
        /// IP設置資訊解析
        /// </summary>
        /// <param name="DataArray">資訊的陣列結構</param>
        public bool ExpandIPSetting(byte[] DataArray)
        {
            // The length check runs before any field is written, so a short array changes none of
            // the three values; bytes past the twelfth are ignored.
            if (DataArray.Length < IPSettingLen)
            {
                return false;
            }
            IPAddr = BitConverter.ToUInt32(DataArray, 0);
            SubnetMask = BitConverter.ToUInt32(DataArray, 4);
            GatewayAddr = BitConverter.ToUInt32(DataArray, 8);
            return true;
        }

        /// <summary>
        /// 模組名稱訊息打包
        /// </summary>
        public byte[] PackHostName()
        {
            // Encoding.ASCII turns non-ASCII characters into '?', so such host names do not come
            // back unchanged.
            return Encoding.ASCII.GetBytes(HostName);
        }

        /// <summary>
        /// 模組名稱訊息解析
        /// </summary>
        public bool ExpandHostName(byte[] DataArray)
        {
            if (DataArray.Length < 0)
            {
                return false;
            }
            // Decodes every byte, so zero padding in the array stays in HostName as null
            // characters.
            HostName = Encoding.ASCII.GetString(DataArray);
            return true;
        }
    }
}
