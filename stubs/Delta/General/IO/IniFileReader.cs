// Stand-in for the maker's Delta.General.IO.IniFileReader, written from how the suite calls it: it
// reads an INI file line by line, GotoSection moves to a section and GotoValue finds a key in it.
using System;
using System.Collections.Generic;
using System.IO;

namespace Delta.General.IO
{
    public class IniFileReader
    {
        private readonly List<string> lines = new List<string>();
        private int sectionStart = -1;

        public IniFileReader(string path)
        {
            if (System.IO.File.Exists(path))
            {
                lines.AddRange(System.IO.File.ReadAllLines(path));
            }
        }

        private static StringComparison Comparison
        {
            get { return IniFileSettings.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase; }
        }

        /// <summary>Moves to the section; false when the file has none of that name.</summary>
        public bool GotoSection(string section)
        {
            sectionStart = lines.FindIndex(l => l.Trim().Equals("[" + section + "]", Comparison));
            return sectionStart >= 0;
        }

        /// <summary>The key of the current section, or null when the section has no such key.</summary>
        public IniFileValue GotoValue(string key)
        {
            for (int i = sectionStart + 1; sectionStart >= 0 && i < lines.Count && !lines[i].TrimStart().StartsWith("["); i++)
            {
                int equals = lines[i].IndexOf('=');
                if (equals > 0 && lines[i].Substring(0, equals).Trim().Equals(key, Comparison))
                {
                    return new IniFileValue { Key = key, Value = lines[i].Substring(equals + 1).Trim() };
                }
            }
            return null;
        }

        public void Close()
        {
            lines.Clear();
            sectionStart = -1;
        }
    }
}
