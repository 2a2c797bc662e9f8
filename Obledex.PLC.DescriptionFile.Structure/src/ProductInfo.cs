using System.Drawing;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <inheritdoc />
    internal sealed class ProductInfo : IProductInfo
    {
        #region Properties

        /// <inheritdoc />
        public string VendorName { get; set; }

        /// <inheritdoc />
        public DetailModuleType ProductType { get; set; }

        /// <inheritdoc />
        public string ProductName { get; set; }

        /// <inheritdoc />
        public long DeviceId { get; set; }

        /// <inheritdoc />
        public Image ProductIcon { get; set; }

        #endregion
    }
}
