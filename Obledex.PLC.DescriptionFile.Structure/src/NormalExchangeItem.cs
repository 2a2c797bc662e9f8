/*
 * One exchange item whose unit, start word, start bit and length place it in the data area; Name
 * follows the UI culture.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;
using System.Globalization;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class NormalExchangeItem : INormalExchangeItem
    {
        public long ItemId { get; set; }
        public string Name
        {
            // Reads CurrentUICulture on every access: "zh-TW" gives CHT, "zh-CN" gives CHS, and
            // any other culture gives ENG, returning null if that variant is unset.
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return this.NameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return this.NameCHS;
                }
                else
                {
                    return this.NameENG;
                }
            }
        }
        public DataUnit DataUnit { get; set; }
        public long WordBegin { get; set; }
        public long BitBegin { get; set; }
        public long Length { get; set; }
        public string NameENG { get; set; }
        public string NameCHT { get; set; }
        public string NameCHS { get; set; }
    }
}
