using System;
using DevExpress.XtraTreeList;
using Obledex.PLC.Define.Enum;

namespace Obledex.PLC.Common.CustomUI
{
    /// <summary>
    /// The tree list of the programs' windows, drawn in the theme of the program that shows it.
    /// </summary>
    public class MyRestrictTreeList : TreeList
    {
        /// <summary>
        /// Gives the theme of the program; the program sets it before it opens a window.
        /// </summary>
        public static Func<EnvironmentSettingThemeStyle> GetThemeStyle { get; set; }
    }
}
