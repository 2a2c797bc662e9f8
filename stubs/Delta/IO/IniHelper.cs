// Stand-in for the maker's Delta.IO.IniHelper, written from how the suite calls it: byte arrays
// kept in an INI file and the keys of a section. A byte array is stored as the key holding its
// length and the keys key_0, key_1 ... holding up to 1024 bytes each as hexadecimal text.
using System;
using System.Linq;
using System.Text;
using IniParser.Model;

namespace Delta.IO
{
    public class IniHelper
    {
        private const int PartSize = 1024;
        private readonly Ini ini;

        public IniHelper(string path)
        {
            this.ini = new Ini(path);
        }

        /// <summary>
        /// Reads the byte array of the key into buffer and returns its length; 0 when the key is
        /// missing. A buffer too small is replaced by one of the stored length.
        /// </summary>
        public int ReadMultiKey(string section, string key, ref byte[] buffer)
        {
            int length = this.ini.ReadInteger(section, key, 0);
            if (length <= 0)
            {
                return 0;
            }
            if (buffer == null || buffer.Length < length)
            {
                buffer = new byte[length];
            }
            int offset = 0;
            for (int part = 0; offset < length; part++)
            {
                string hex = this.ini.ReadString(section, key + "_" + part, string.Empty, 0);
                if (hex.Length == 0)
                {
                    break;
                }
                for (int i = 0; i + 1 < hex.Length && offset < length; i += 2)
                {
                    buffer[offset++] = Convert.ToByte(hex.Substring(i, 2), 16);
                }
            }
            return offset;
        }

        /// <summary>
        /// Stores the first length bytes of data under the key; null or 0 stores an empty array.
        /// </summary>
        public void WriteMultiKey(string section, string key, byte[] data, int length)
        {
            if (data == null)
            {
                length = 0;
            }
            int oldParts = (this.ini.ReadInteger(section, key, 0) + PartSize - 1) / PartSize;
            this.ini.WriteInteger(section, key, length);
            int part = 0;
            for (int offset = 0; offset < length; offset += PartSize, part++)
            {
                StringBuilder hex = new StringBuilder();
                for (int i = offset; i < Math.Min(length, offset + PartSize); i++)
                {
                    hex.Append(data[i].ToString("X2"));
                }
                this.ini.WriteString(section, key + "_" + part, hex.ToString());
            }
            for (; part < oldParts; part++)
            {
                this.ini.Write(section, key + "_" + part, null);
            }
        }

        /// <summary>
        /// The keys of the section and their values, in file order, and their count; empty arrays
        /// when the section is missing.
        /// </summary>
        public int ReadAllKeyValues(string section, out string[] keys, out string[] values)
        {
            KeyDataCollection data = this.ini.ReadSection(section);
            keys = data == null ? new string[0] : data.Select(x => x.KeyName).ToArray();
            values = data == null ? new string[0] : data.Select(x => x.Value).ToArray();
            return keys.Length;
        }
    }
}
