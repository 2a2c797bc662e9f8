/*
 * Names one check parameter by id in three languages, and Name returns the variant that matches
 * the current UI culture.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using System.Globalization;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class CheckPar : ICheckPar
    {
        public ushort Id { get; set; }
        public string Name
        {
            // Only the exact names "zh-TW" and "zh-CN" select CHT or CHS; every other culture gets
            // ENG, even when that text is null.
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
        public string NameENG { get; set; }
        public string NameCHT { get; set; }
        public string NameCHS { get; set; }
    }
}
