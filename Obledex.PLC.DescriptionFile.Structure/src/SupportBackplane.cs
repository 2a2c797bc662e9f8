/*
 * Describes one supported backplane: its module id, communication rack id, and flags for default
 * and main backplane.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class SupportBackplane : ISupportBackplane
    {
        public ushort Id { get; set; }
        public string ModuleID { get; set; }
        public string CommnuicationRackId { get; set; }
        public bool IsDefaultBackplane { get; set; }
        public bool IsMainBackplane { get; set; }
    }
}
