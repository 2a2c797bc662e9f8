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

        /// <summary>
        /// Reads the text as T; a null value leaves the member at its default.
        /// </summary>
        public static T DeserializeObject<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }

        /// <summary>
        /// Reads the text with the default settings (for dynamic, whatever shape it has).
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
