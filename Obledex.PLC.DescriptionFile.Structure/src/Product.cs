/*
 * Wraps product information; the constructor creates a ProductInformation, so it is non-null at
 * first.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.DescriptionFile.Structure
{
    public class Product : IProduct
    {
        public Product()
        {
            this.ProductInformation = new ProductInformation();
        }

        public IProductInformation ProductInformation { get; set; }
    }
}
