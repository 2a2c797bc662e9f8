using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.Communication.Protocol.AS
{
    /// <summary>
    /// A slot's entry of the I/O table: module, version and device ranges; a scan adds its state.
    /// </summary>
    public class AsSlotConfigData
    {
        public ushort ModuleId { get; set; }

        public uint Version { get; set; }

        public byte XStartNo { get; set; }

        public byte XLength { get; set; }

        public byte YStartNo { get; set; }

        public byte YLength { get; set; }

        public ushort DInStartNo { get; set; }

        public byte DInLength { get; set; }

        public ushort DOutStartNo { get; set; }

        public byte DOutLength { get; set; }

        public ushort Buffer1DStartNo { get; set; }

        public ushort Buffer2DStartNo { get; set; }

        public ModuleStatus ModuleStatus { get; set; }

        public ModuleErrorCode ModuleErrorCode { get; set; }
    }
}
