using System.Linq;

namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// Text read from a PLC.
    /// </summary>
    public static class CharacterExtension
    {
        /// <summary>The text without control characters and characters above the ASCII range.</summary>
        public static string RemoveNonPrintableCharacter(this string text)
        {
            return new string(text.Where(x => x >= ' ' && x <= '~').ToArray());
        }
    }
}
