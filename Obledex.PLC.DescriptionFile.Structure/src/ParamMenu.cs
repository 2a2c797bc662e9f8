/*
 * A parameter menu with a localized name over a list of parameter read/write entries; ParamRwList
 * starts null until assigned.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using System.Collections.Generic;
using System.Globalization;

namespace Obledex.PLC.DescriptionFile.Structure
{
    internal sealed class ParamMenu : IParamMenu
    {
        public long Id { get; set; }

        public string Name
        {
            // Only an exact "zh-TW" or "zh-CN" culture name selects Chinese text; every other
            // culture, such as "zh-HK", gets NameENG.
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

        public IReadOnlyList<IParamRW> ParamRwList { get; set; }
    }
}
