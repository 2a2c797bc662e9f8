/*
 * Holds an entry ID with vendor code, product type, product code and major and minor revision, all
 * as 16-bit unsigned values.
 */
namespace Obledex.PLC.Common.Interface.DescriptionFile
{
    public interface IEds
    {
        ushort Id { get; }

        ushort VendCode { get; }

        ushort ProdType { get; }

        ushort ProdCode { get; }

        ushort MajRev { get; }

        ushort MinRev { get; }
    }
}
