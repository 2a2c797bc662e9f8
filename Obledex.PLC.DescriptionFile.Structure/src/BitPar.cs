/*
 * Describes one bit-level parameter by id, size, field, raw string limits and default, attribute
 * strings, and names and labels in three languages. Name and LabelName read the current UI culture
 * on every access, so a culture change shows at once.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Define.Enum;
using System.Globalization;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class BitPar : IBitPar
    {
        public ushort Id { get; set; }
        public string Name
        {
            // Exact match on the culture name: only "zh-TW" gives CHT and only "zh-CN" gives CHS;
            // any other name, such as "zh-HK" or "en-US", gives ENG. The chosen variant is
            // returned as stored, with no fallback when it is null.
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
        public string LabelName
        {
            // Same culture choice as Name, applied to the label variants.
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return this.LabelNameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return this.LabelNameCHS;
                }
                else
                {
                    return this.LabelNameENG;
                }
            }
        }
        public string LabelNameENG { get; set; }
        public string LabelNameCHT { get; set; }
        public string LabelNameCHS { get; set; }
        public ushort Size { get; set; }
        public ushort Field { get; set; }

        /// <summary>
        /// Max, Min and Default stay strings; nothing here parses them or compares them with each
        /// other.
        /// </summary>
        public string Max { get; set; }
        public string Min { get; set; }
        public string Default { get; set; }
        public string BitAttr { get; set; }
        public string FieldAttr { get; set; }
        public string NameENG { get; set; }
        public string NameCHT { get; set; }
        public string NameCHS { get; set; }
    }
}
