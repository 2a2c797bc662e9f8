/*
 * One hardware description row; unlike the culture-switched types, Name and ContentName are plain
 * properties beside separate _CHT and _CHS variants, and no culture choice is made here.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.DescriptionFile.Structure
{
    public class ProductHWDescr : IProductHWDescr
    {
        public int ItemId { get; set; }
        public string Name { get; set; }
        public string Name_CHT { get; set; }
        public string Name_CHS { get; set; }
        public string Location { get; set; }
        public string Length { get; set; }
        public string ContentName { get; set; }
        public string ContentName_CHT { get; set; }
        public string ContentName_CHS { get; set; }
    }
}
