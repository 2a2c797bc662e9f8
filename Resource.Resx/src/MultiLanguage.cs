/*
 * Looks up a string by key in the embedded set named "Resource.Resx." plus the given file name,
 * creating a new ResourceManager on each call. If that lookup throws, it scans the raw
 * ".resources" stream for the key instead, and it returns an empty string when the key is not
 * found.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Text;

namespace Resource.Resx
{
    /// <summary>
    /// 다국어를 통해 메시지를 가져온다.
    /// </summary>
    static public class MultiLanguage
    {
        static public String GetString(String filename, String str)
        {
            // An empty key is rejected the same way as a null one.
            if (String.IsNullOrEmpty(str))
                throw new ArgumentNullException();
            var rm = new ResourceManager("Resource.Resx." + filename, Assembly.GetExecutingAssembly());
            try
            {
                return rm.GetString(str);
            }
            catch
            {
                var rr = new ResourceReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Resource.Resx." + filename + ".resources"));
                var enumerator = rr.GetEnumerator();
                while(enumerator.MoveNext())
                {
                    if (enumerator.Key.Equals(str))
                    {
                        return enumerator.Value.ToString();
                    }
                }
            }
            return String.Empty;
        }
    }
}
