using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// JSON text of objects (Newtonsoft.Json) and its file.
    /// </summary>
    public static class JsonExtension
    {
        public static string SerializeObject(this object value)
        {
            return JsonConvert.SerializeObject(value, Formatting.Indented);
        }

        public static T DeserializeObject<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Error });
        }

        /// <summary>
        /// Reads the text even where it does not match T in full (unknown members are skipped).
        /// </summary>
        public static T DeserializeObjectByLoose<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Writes the text to the file at this path, making its folder first where it is missing.
        /// </summary>
        public static void WriteTextWheneverDirectoryExistsOrNot(this string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text, Encoding.UTF8);
        }
    }
}
