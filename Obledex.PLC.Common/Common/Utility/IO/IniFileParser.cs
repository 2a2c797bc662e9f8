using System.IO;
using System.Text;

namespace Obledex.PLC.Common.Utility.IO
{
    /// <summary>
    /// An INI file that is read by LoadFile, changed in memory and written by SaveToFile (the
    /// parameter backup files of the EIP Builder).
    /// </summary>
    public class IniFileParser
    {
        private readonly string _path;

        private Ini _ini;

        public IniFileParser(string path)
        {
            _path = path;
            _ini = new Ini(path, false, null);
        }

        /// <summary>
        /// Reads the file in the encoding, the system's default one when null; a missing file gives
        /// an empty INI.
        /// </summary>
        public void LoadFile(Encoding encoding = null)
        {
            _ini = new Ini(_path, true, encoding);
        }

        /// <summary>
        /// Writes the INI to its own file, and also to path when one is given.
        /// </summary>
        public void SaveToFile(string path = null)
        {
            _ini.SaveToFile();
            if (!string.IsNullOrEmpty(path) && path != _path)
            {
                File.Copy(_path, path, true);
            }
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            return _ini.ReadString(section, key, defaultValue);
        }

        /// <summary>
        /// As with a buffer of size characters, at most size - 1 characters come back.
        /// </summary>
        public string ReadString(string section, string key, string defaultValue, int size)
        {
            var value = _ini.ReadString(section, key, defaultValue);
            return value != null && size > 0 && value.Length >= size ? value.Substring(0, size - 1) : value;
        }

        public int ReadInteger(string section, string key, int defaultValue)
        {
            return _ini.ReadInteger(section, key, defaultValue);
        }

        public void WriteString(string section, string key, string value)
        {
            _ini.WriteString(section, key, value);
        }

        public void WriteInteger(string section, string key, int value)
        {
            _ini.WriteInteger(section, key, value);
        }
    }
}
