using Obledex.PLC.Common.Interface.DescriptionFile;
using System.Globalization;

namespace Obledex.PLC.DescriptionFile.Structure
{
    /// <summary>
    /// One purchase item with a plain Name and two texts that follow the UI culture, DescrName and
    /// DetailName, each chosen from its own three stored variants.
    /// </summary>
    internal sealed class PurchaseItem : IPurchaseItem
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public string DescrName
        {
            // Exact match on the culture name: "zh-TW" returns CHT, "zh-CN" returns CHS, and any
            // other culture returns ENG, null if unset.
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return this.DescrNameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return this.DescrNameCHS;
                }
                else
                {
                    return this.DescrNameENG;
                }
            }
        }

        public string DescrNameENG { get; set; }
        public string DescrNameCHT { get; set; }
        public string DescrNameCHS { get; set; }
        public string DetailName
        {
            // Same culture choice as DescrName, applied to the detail variants.
            get
            {
                if (CultureInfo.CurrentUICulture.ToString().Equals("zh-TW"))
                {
                    return this.DetailNameCHT;
                }
                else if (CultureInfo.CurrentUICulture.ToString().Equals("zh-CN"))
                {
                    return this.DetailNameCHS;
                }
                else
                {
                    return this.DetailNameENG;
                }
            }
        }

        public string DetailNameENG { get; set; }
        public string DetailNameCHT { get; set; }
        public string DetailNameCHS { get; set; }
    }
}
