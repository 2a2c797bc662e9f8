/*
 * Looks up a localized string by key in the embedded resource set "PingTest." plus the given file
 * name. It tries ResourceManager first, and only if that throws does it open the raw .resources
 * stream and scan it.
 */
namespace PingTest.Language
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;

    internal static class MultiLanguage
    {
        public static string GetString(string filename, string str)
        {
            // An empty key only shows a message box; the lookup still runs afterwards.
            if (string.IsNullOrEmpty(str))
            {
                MessageBox.Show("Bug empty language query string");
            }
            ResourceManager rm = new ResourceManager("PingTest." + filename, Assembly.GetExecutingAssembly());
            try
            {
                //用ResourceManager可以直接返回
                return rm.GetString(str);
            }
            catch
            {
                //通过资源的路径得到stream资料流
                Stream rs = Assembly.GetExecutingAssembly().GetManifestResourceStream("PingTest." + filename + ".resources");
                //生成ResourceReader实例
                ResourceReader rr = new ResourceReader(rs);
                //通过循环依次匹配出字段返回
                IDictionaryEnumerator row = rr.GetEnumerator();
                // Keys are compared exactly and case-sensitively, and the first matching entry
                // wins.
                while (row.MoveNext() == true)
                {
                    if (row.Key.ToString().Equals(str))
                    {
                        return row.Value.ToString();
                    }
                }

            }
            // Reached only when the fallback scan finds no matching key.
            return "";
        }
    }
}
