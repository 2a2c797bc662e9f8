namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// Product identity from an EDS file; all text except DeviceId.
    /// </summary>
    public interface IEdsProductInfo

    {
        /// <summary>
        ///     廠商名稱
        /// </summary>
        string Vendor { get; }

        /// <summary>
        ///     產品類型
        /// </summary>
        string ProductType { get; }

        /// <summary>
        ///     產品系列
        /// </summary>
        string ProductSeries { get; }

        /// <summary>
        ///     產品名稱
        /// </summary>
        string ProductName { get; }

        /// <summary>
        ///     DeviceId
        /// </summary>
        long DeviceId { get; }
    }
}
