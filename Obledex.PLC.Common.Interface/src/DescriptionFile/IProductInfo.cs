using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;
using System.Drawing;

namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Short product information used for display, including the icon as a loaded image.
    /// </summary>
    public interface IProductInfo
    {
        /// <summary>
        ///     廠商名稱
        /// </summary>
        string VendorName { get; }

        /// <summary>
        ///     產品類型
        /// </summary>
        DetailModuleType ProductType { get; }

        /// <summary>
        ///     產品名稱
        /// </summary>
        string ProductName { get; }

        /// <summary>
        ///     DeviceId
        /// </summary>
        long DeviceId { get; }

        /// <summary>
        ///     產品圖示路徑
        /// </summary>
        Image ProductIcon { get; }
    }



}
