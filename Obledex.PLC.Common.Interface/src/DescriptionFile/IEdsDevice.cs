namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    /// <summary>
    /// EDS identity; the codes are widened to long.
    /// </summary>
    public interface IEdsDevice: IFileInfo
    {

        /// <summary>
        /// 供應商代碼
        /// </summary>
        long VendCode { get; }

        /// <summary>
        /// 產品類型
        /// </summary>
        long ProdType { get; }

        /// <summary>
        /// 產品代碼
        /// </summary>
        long ProdCode { get; }

        /// <summary>
        /// 主要修改號碼
        /// </summary>
        long MajRev { get; }

        /// <summary>
        /// 次要修改號碼
        /// </summary>
        long MinRev { get; }
    }
}
