/*
 * Wraps the product information block of a description file as one property.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IProduct
    {
        IProductInformation ProductInformation { get; }
    }
}
