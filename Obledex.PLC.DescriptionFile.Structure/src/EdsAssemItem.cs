using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class EdsAssemItem : IEdsAssemItem
    {
        /// <inheritdoc />
        public uint MemberSize { get; set; }

        /// <inheritdoc />
        public string MemberReference { get; set; }

        /// <inheritdoc />
        public IEdsParam MemberEntity { get; set; }
    }
}
