/*
 * Identifies an EDS entry by vendor code, product type, product code, and major and minor
 * revision.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class Eds : IEds
    {
        public ushort Id { get; set; }
        public ushort VendCode { get; set; }
        public ushort ProdType { get; set; }
        public ushort ProdCode { get; set; }
        public ushort MajRev { get; set; }
        public ushort MinRev { get; set; }
    }
}
