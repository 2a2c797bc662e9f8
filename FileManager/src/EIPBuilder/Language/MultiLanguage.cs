/*
 * Looks up a localized string by key in an embedded resource set named "FileManager." plus the
 * given file name. It first asks a ResourceManager. Only if that call throws does it scan the raw
 * embedded .resources stream entry by entry. A missing stream or an unmatched key yields an empty
 * string.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Resources;
using System.Reflection;

namespace EIPBuilder.Language
{
    static class MultiLanguage
    {
        public static string GetString(string filename, string str)
        {
            // An empty key only shows a message box, and the lookup still runs afterwards.
            if (String.IsNullOrEmpty(str))
            {
                MessageBox.Show("Bug empty language query string");
            }
            ResourceManager resourceClass = new ResourceManager("FileManager." + filename, System.Reflection.Assembly.GetExecutingAssembly());
            //check if string exists
            try
            {
                // When the resource set loads but lacks the key, ResourceManager.GetString returns
                // null instead of throwing, so null can come back from here.
                return resourceClass.GetString(str);
            }
            catch
            {
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("FileManager." + filename + ".resources");
                if (stream == null) return "";
                ResourceReader resourceReader = new ResourceReader(stream);
                IDictionaryEnumerator dictionaryEnumerator = resourceReader.GetEnumerator();
                while (dictionaryEnumerator.MoveNext())
                {
                    if (dictionaryEnumerator.Key.Equals(str))
                    {
                        return dictionaryEnumerator.Value.ToString();
                    }
                }
            }
            return "";

        }

       


    }
}
