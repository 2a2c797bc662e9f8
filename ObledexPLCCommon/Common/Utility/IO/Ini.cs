using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Obledex.PLC.Common.Utility.IO
{
    /// <summary>
    /// INI text read into sections of key/value entries ("[Section]" lines, then "Key = Value"
    /// lines). Section and key names ignore case; a repeated key keeps its first value.
    /// </summary>
    public class Ini
    {
        private readonly Dictionary<string, Dictionary<string, string>> _sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        private readonly Dictionary<string, List<string>> _keys =
            new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        private Ini()
        {
        }

        public static MyResult<Ini> LoadText(string text)
        {
            var ini = new Ini();
            string section = null;
            using (var reader = new StringReader(text ?? string.Empty))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.StartsWith("[") && line.Contains("]"))
                    {
                        section = line.Substring(1, line.IndexOf(']') - 1).Trim();
                        if (!ini._sections.ContainsKey(section))
                        {
                            ini._sections[section] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                            ini._keys[section] = new List<string>();
                        }
                        continue;
                    }
                    var equal = line.IndexOf('=');
                    if (section == null || equal <= 0)
                    {
                        continue;
                    }
                    var key = line.Substring(0, equal).Trim();
                    if (!ini._sections[section].ContainsKey(key))
                    {
                        ini._sections[section][key] = line.Substring(equal + 1).Trim();
                        ini._keys[section].Add(key);
                    }
                }
            }
            return ini._sections.Count == 0 ? MyResult<Ini>.Failure("The text holds no INI section.") : MyResult<Ini>.OK(ini);
        }

        /// <summary>
        /// The keys of the section in file order (empty for a missing section).
        /// </summary>
        public IList<string> GetAllKeys(string section)
        {
            return _keys.TryGetValue(section, out var keys) ? keys.ToList() : new List<string>();
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            return _sections.TryGetValue(section, out var entries) && entries.TryGetValue(key, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// The entry as a whole number (decimal, or hex with 0x); a missing or other entry gives
        /// defaultValue.
        /// </summary>
        public int ReadInteger(string section, string key, int defaultValue)
        {
            var text = ReadString(section, key, string.Empty).Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    return Convert.ToInt32(text.Substring(2), 16);
                }
                catch (FormatException)
                {
                    return defaultValue;
                }
            }
            return int.TryParse(text, out var value) ? value : defaultValue;
        }
    }
}
