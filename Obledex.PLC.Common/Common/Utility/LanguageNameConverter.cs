using System.Globalization;

namespace Obledex.PLC.Common.Utility
{
    /// <summary>
    /// Turns a .NET culture name into the three-letter Windows language name that legacy project files keep.
    /// </summary>
    public static class LanguageNameConverter
    {
        public static string CultureNameToWindowsThreeLetter(string cultureName)
        {
            return CultureInfo.GetCultureInfo(cultureName ?? string.Empty).ThreeLetterWindowsLanguageName;
        }
    }
}
