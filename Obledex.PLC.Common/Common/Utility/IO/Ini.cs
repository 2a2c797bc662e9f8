using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Obledex.PLC.Common.Utility.IO
{
    /// <summary>
    /// INI text read into sections of key/value entries ("[Section]" lines, then "Key = Value"
    /// lines). Section and key names ignore case; a repeated key keeps its first value. An Ini
    /// made from a path is changed in memory and written back by SaveToFile.
    /// </summary>
    public class Ini
    {
        private readonly List<string> _sectionNames = new List<string>();

        private readonly Encoding _encoding = Encoding.Default;

        private readonly Dictionary<string, Dictionary<string, string>> _sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        private readonly Dictionary<string, List<string>> _keys =
            new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        private Ini()
        {
        }

        /// <summary>
        /// Reads the file at the path; IsFileLoaded tells whether it could be read.
        /// </summary>
        public Ini(string path) : this(path, true, null)
        {
        }

        public Ini(string path, bool load) : this(path, load, null)
        {
        }

        /// <summary>
        /// With load false the Ini starts empty. A null encoding is the system's default one.
        /// </summary>
        public Ini(string path, bool load, Encoding encoding)
        {
            IniPath = path;
            _encoding = encoding ?? Encoding.Default;
            if (load && File.Exists(path))
            {
                try
                {
                    Parse(this, File.ReadAllText(path, _encoding));
                    IsFileLoaded = true;
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        public string IniPath { get; }

        public bool IsFileLoaded { get; }

        public static MyResult<Ini> LoadText(string text)
        {
            var ini = new Ini();
            Parse(ini, text);
            return ini._sections.Count == 0 ? MyResult<Ini>.Failure("The text holds no INI section.") : MyResult<Ini>.OK(ini);
        }

        private static void Parse(Ini ini, string text)
        {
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
                        ini.AddSection(section);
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
        }

        /// <summary>
        /// The keys of the section in file order (empty for a missing section).
        /// </summary>
        public IList<string> GetAllKeys(string section)
        {
            return _keys.TryGetValue(section, out var keys) ? keys.ToList() : new List<string>();
        }

        public string ReadString(string section, string key)
        {
            return ReadString(section, key, string.Empty);
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            return _sections.TryGetValue(section, out var entries) && entries.TryGetValue(key, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// The entry as a whole number (decimal, or hex with 0x); a missing or other entry gives
        /// defaultValue.
        /// </summary>
        public int ReadInteger(string section, string key)
        {
            return ReadInteger(section, key, 0);
        }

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

        /// <summary>
        /// Sets the key's value (a null value is written as empty text), adding the section and
        /// the key when missing.
        /// </summary>
        public void WriteString(string section, string key, string value)
        {
            AddSection(section);
            if (!_sections[section].ContainsKey(key))
            {
                _keys[section].Add(key);
            }
            _sections[section][key] = value ?? string.Empty;
        }

        public void WriteInteger(string section, string key, int value)
        {
            WriteString(section, key, value.ToString());
        }

        /// <summary>
        /// The section names in file order.
        /// </summary>
        public List<string> GetAllSectionNames()
        {
            return _sectionNames.ToList();
        }

        public bool HasKeyUnderSection(string section, string key)
        {
            return _sections.TryGetValue(section, out var entries) && entries.ContainsKey(key);
        }

        public void RemoveSection(string section)
        {
            RemoveSections(x => string.Equals(x, section, StringComparison.OrdinalIgnoreCase));
        }

        public void RemoveSections(Func<string, bool> match)
        {
            foreach (var section in _sectionNames.Where(match).ToList())
            {
                _sectionNames.Remove(section);
                _sections.Remove(section);
                _keys.Remove(section);
            }
        }

        /// <summary>
        /// The whole INI text, every section in order, as SaveToFile writes it.
        /// </summary>
        public string GetFullText()
        {
            var text = new StringBuilder();
            foreach (var section in _sectionNames)
            {
                text.AppendLine("[" + section + "]");
                foreach (var key in _keys[section])
                {
                    text.AppendLine(key + "=" + _sections[section][key]);
                }
                text.AppendLine();
            }
            return text.ToString();
        }

        /// <summary>
        /// Writes every section, in order, to IniPath.
        /// </summary>
        public void SaveToFile()
        {
            File.WriteAllText(IniPath, GetFullText(), _encoding);
        }

        private void AddSection(string section)
        {
            if (!_sections.ContainsKey(section))
            {
                _sections[section] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                _keys[section] = new List<string>();
                _sectionNames.Add(section);
            }
        }
    }
}
