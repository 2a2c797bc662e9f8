// Stand-in for the maker's Delta.General.IO.IniFileSettings: settings shared by every IniFileReader.
namespace Delta.General.IO
{
    public static class IniFileSettings
    {
        /// <summary>Whether section and key names are compared with their case.</summary>
        public static bool CaseSensitive = false;
    }
}
