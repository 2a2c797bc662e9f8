/*
 * A menu entry that links a localized name to one data-exchange entry; DataExchange starts null
 * until it is assigned.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using System.Globalization;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class DataExchangeMenu : IDataExchangeMenu
    {
        public long Id { get; set; }
        public string Name
        {
            // Reads the UI culture on each call; only "zh-TW" and "zh-CN" match exactly, and any
            // other culture gets the English name.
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
        public IDataExchange DataExchange { get; set; }
    }
}
