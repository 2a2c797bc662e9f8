namespace Obledex.PLC.Common.Communication.Protocol.AH
{
    /// <summary>
    /// A slot's entry of the I/O table: module and its input and output device ranges.
    /// </summary>
    public class AhSlotConfigData
    {
        public ushort ModuleId { get; set; }

        public ushort Version { get; set; }

        public ushort InDeviceType { get; set; }

        public uint InStartNo { get; set; }

        public ushort InWordCount { get; set; }

        public ushort OutDeviceType { get; set; }

        public uint OutStartNo { get; set; }

        public ushort OutWordCount { get; set; }
    }
}
