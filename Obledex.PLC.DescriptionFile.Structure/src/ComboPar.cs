/*
 * Describes one combo choice by id, index and item group number, along with a Name that follows
 * the current UI culture.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using System.Globalization;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class ComboPar : IComboPar
    {
        public ushort Id { get; set; }
        public string Name
        {
            // Exact comparison: "zh-TW" returns NameCHT, "zh-CN" returns NameCHS, and any other
            // culture, such as "zh-HK", returns NameENG with no fallback.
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
