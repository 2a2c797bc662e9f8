/*
 * Holds one chip Modbus parameter file in three groups: a header of section lengths, body start
 * numbers, and the raw bytes of each section. Nothing here ties a length to its array or start
 * number, so whoever fills one group must keep the others matching.
 */
namespace Obledex.PLC.Common.Interface.ProjectConverter
{
    using Obledex.PLC.ProjectFile.V0003;

    /// <summary>
    ///     (程式轉換器)晶片Modbus參數檔區塊_儲存體
    /// </summary>
    public sealed class HwParaInfo
    {
        /// <summary>
        /// These are the default section lengths, and they total 248 + 172 + 12 + 12 + 16 + 2396 =
        /// 2856.
        /// </summary>
        public HwParaInfo()
        {
            // EthernetDataExchangeLength and every StartNumber are not set here, so they stay 0.
            // All byte arrays stay null until a caller assigns them.
            ReservedLength            = 248u;
            PlcSetupLength            = 172u;
            ComPort1Length            = 12u;
            ComPort2Length            = 12u;
            EthernetBasicLength       = 16u;
            EthernetAdvanceLength     = 2396u;
            // This only makes the starting value explicit, since 0 is already the default for
            // uint.
            Version                   = 0u;
        }

        // Header
        public DeviceType DeviceType { get; set; }

        public uint Version { get; set; }

        /// <summary>
        /// This is the only length with no matching start number; each of the other six sections
        /// has one.
        /// </summary>
        public uint ReservedLength { get; set; }

        public uint PlcSetupLength { get; set; }

        public uint ComPort1Length { get; set; }

        public uint ComPort2Length { get; set; }

        public uint EthernetBasicLength { get; set; }

        public uint EthernetAdvanceLength { get; set; }

        public uint EthernetDataExchangeLength { get; set; }

        // Body
        public uint PlcSetupStartNumber { get; set; }

        public uint ComPort1StartNumber { get; set; }

        public uint ComPort2StartNumber { get; set; }

        public uint EthernetBasicStartNumber { get; set; }

        public uint EthernetAdvanceStartNumber { get; set; }

        public uint EthernetDataExchangeStartNumber { get; set; }

        // Parameter
        public byte[] Reserved { get; set; }

        public byte[] PlcSetup { get; set; }

        public byte[] ComPort1 { get; set; }

        public byte[] ComPort2 { get; set; }

        public byte[] EthernetBasic { get; set; }

        public byte[] EthernetAdvance { get; set; }

        /// <summary>
        /// No setter checks an array against its header length, so an array of any size is
        /// accepted.
        /// </summary>
        public byte[] EthernetDataExchange { get; set; }
    }
}
