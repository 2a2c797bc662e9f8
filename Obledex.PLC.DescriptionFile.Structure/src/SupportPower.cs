/*
 * Links an entry id to a supported power id.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class SupportPower : ISupportPower
    {
        public ushort Id { get; set; }
        public string PowerId { get; set; }
    }
}
