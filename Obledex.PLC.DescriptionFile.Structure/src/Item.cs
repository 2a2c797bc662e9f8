/*
 * One combo item with an id, index, item group and a Name that follows the UI culture.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using System.Globalization;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class Item : IItem
    {
        public ushort ItemId { get; set; }
        public string Name
        {
            // "zh-TW" gives CHT and "zh-CN" gives CHS, both by exact match; every other culture,
            // including other Chinese ones, gets ENG.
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
        public string Index { get; set; }
        public string ItemGrpNo { get; set; }
        public string NameENG { get; set; }
        public string NameCHT { get; set; }
        public string NameCHS { get; set; }
    }
}
