// Stand-in for the maker's Delta.General.IO.IniFileValue: one key of an INI file and its value.
namespace Delta.General.IO
{
    public class IniFileValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
