using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class EdsProductInfo : IEdsProductInfo
    {
        /// <inheritdoc />
        public string Vendor { get; set; }

        /// <inheritdoc />
        public string ProductType { get; set; }

        /// <inheritdoc />
        public string ProductSeries { get; set; }

        /// <inheritdoc />
        public string ProductName { get; set; }

        /// <inheritdoc />
        public long DeviceId { get; set; }
    }
}
