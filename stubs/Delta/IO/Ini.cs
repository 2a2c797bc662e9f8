// Stand-in for the maker's Delta.IO.Ini, written from how the suite calls it. It reads and writes
// one INI file through the ini-parser package: every read loads the file again and every write
// saves it at once, so several Ini objects on one file see each other's changes.
using System.IO;
using System.Linq;
using System.Text;
using IniParser;
using IniParser.Model;
using IniParser.Model.Configuration;
using IniParser.Parser;

namespace Delta.IO
{
    public class Ini
    {
        private static readonly Encoding FileEncoding = new UTF8Encoding(false);

        public string IniPath { get; private set; }

        public Ini(string path)
        {
            this.IniPath = path;
        }

        /// <summary>
        /// Returns the value of the key, or defaultValue when the file, section or key is missing.
        /// As with a buffer of size characters, at most size - 1 characters come back.
        /// </summary>
        public string ReadString(string section, string key, string defaultValue, int size)
        {
            IniData data = this.Load();
            string value = data.Sections.ContainsSection(section) && data[section].ContainsKey(key) ? data[section][key] : defaultValue;
            if (value != null && size > 0 && value.Length >= size)
            {
                value = value.Substring(0, size - 1);
            }
            return value;
        }

        public string ReadIni(string section, string key, int size)
        {
            return this.ReadString(section, key, string.Empty, size);
        }

        public int ReadInteger(string section, string key, int defaultValue)
        {
            int value;
            return int.TryParse(this.ReadString(section, key, null, 0), out value) ? value : defaultValue;
        }

        public bool ReadBoolean(string section, string key, bool defaultValue, int size)
        {
            bool value;
            return bool.TryParse(this.ReadString(section, key, null, size), out value) ? value : defaultValue;
        }

        /// <summary>
        /// Sets the key, adding the section and the file when they are missing. A null value
        /// removes the key.
        /// </summary>
        public void Write(string section, string key, string value)
        {
            IniData data = this.Load();
            if (value == null)
            {
                if (data.Sections.ContainsSection(section))
                {
                    data[section].RemoveKey(key);
                }
            }
            else
            {
                data[section][key] = value;
            }
            this.Save(data);
        }

        public void WriteString(string section, string key, string value)
        {
            this.Write(section, key, value);
        }

        public void WriteInteger(string section, string key, int value)
        {
            this.Write(section, key, value.ToString());
        }

        public void DeleteSection(string section)
        {
            IniData data = this.Load();
            data.Sections.RemoveSection(section);
            this.Save(data);
        }

        /// <summary>
        /// The keys of the section, or null when it is missing.
        /// </summary>
        public KeyDataCollection ReadSection(string section)
        {
            IniData data = this.Load();
            return data.Sections.ContainsSection(section) ? data[section] : null;
        }

        public string[] GetAllSectionNames()
        {
            return this.Load().Sections.Select(x => x.SectionName).ToArray();
        }

        /// <summary>
        /// Names are compared without case and the first of two equal keys wins, as in Windows
        /// profile files; keys are written as key=value.
        /// </summary>
        private static IniParserConfiguration CreateConfiguration()
        {
            return new IniParserConfiguration
            {
                CaseInsensitive = true,
                AllowDuplicateKeys = true,
                OverrideDuplicateKeys = false,
                AllowDuplicateSections = true,
                AssigmentSpacer = string.Empty,
            };
        }

        private IniData Load()
        {
            if (!File.Exists(this.IniPath))
            {
                return new IniDataCaseInsensitive() { Configuration = CreateConfiguration() };
            }
            return new FileIniDataParser(new IniDataParser(CreateConfiguration())).ReadFile(this.IniPath, FileEncoding);
        }

        private void Save(IniData data)
        {
            new FileIniDataParser().WriteFile(this.IniPath, data, FileEncoding);
        }
    }
}
