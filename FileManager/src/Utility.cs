/*
 * Holds state parsed once from the command line, plus small helpers for DevExpress tree columns
 * and integer parsing. ReadCommands fills the static DescrFilePath and Culture fields for other
 * code to read. The parse helpers treat text containing "0x" as hexadecimal and otherwise defer to
 * the standard TryParse.
 */
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using System.Collections.Generic;


namespace FileManager
{
    static class Utility
    {
        /// <summary>
        /// Maps each extension name to the quoted path text after it; a repeated extension keeps
        /// its last paths.
        /// </summary>
        public static Dictionary<string, string> DescrFilePath = new Dictionary<string, string>();
        /// <summary>
        /// Taken from the number before each extension, so with several entries the last one wins.
        /// </summary>
        public static int Culture = 0;

        public static bool ReadCommands()
        {
            try
            {
                string[] Args = System.Environment.GetCommandLineArgs();

                // Rejoins arguments split on spaces so the whole specification sits in Args[1];
                // with no argument, Args[1] throws and the catch returns false.
                if (Args.Length > 2)
                    for (int i = 2; i < Args.Length; i++)
                        Args[1] = Args[1] + " " + Args[i];

                string[] strs = Args[1].Split('\'');

                // Quote splitting alternates headers and paths: "1,ext'a b',2,ext2'c'" gives
                // headers "1,ext" and ",2,ext2" (commas trimmed) with paths "a b" and "c".
                for (int index = 0; (index < strs.Length - 1); index += 2)
                {
                    string str = strs[index].Trim(new char[]{','});
                    string extensionName = str.Split(new char[]{','})[1];
                    Culture = System.Convert.ToInt32(str.Split(new char[] {','})[0]);

                    string filePaths = strs[index + 1];

                    DescrFilePath[extensionName] = filePaths;
                }

                if (DescrFilePath.Count == 0)
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;
            }
        }

        public static TreeListColumn AddTreeColumn(TreeList treelist, string columnCaption)
        {
            TreeListColumn treeColumn = treelist.Columns.Add();
            treeColumn.Caption = columnCaption;
            treeColumn.Visible = true;
            treeColumn.OptionsColumn.AllowEdit = false;

            return treeColumn;
        }

        public static bool IntTryParse(string s, out int result)
        {
            // Base-16 conversion accepts a 0x prefix, so "0x1F" gives 31; bad hex shows a message
            // box and returns false with 0.
            if (s.Contains("0x") || s.Contains("0X"))
            {
                try
                {
                    result = System.Convert.ToInt32(s, 16);
                    return true;
                }
                catch
                {
                    result = 0;
                    MessageBox.Show("Bug IntTryParse Error");
                    return false;
                }
            }
            else
                return int.TryParse(s, out result);
        }

        public static bool UIntTryParse(string s, out uint result)
        {
            // Same hex rule as IntTryParse, for unsigned values.
            if (s.Contains("0x") || s.Contains("0X"))
            {
                try
                {
                    result = System.Convert.ToUInt32(s, 16);
                    return true;
                }
                catch
                {
                    result = 0;
                    MessageBox.Show("Bug UIntTryParse Error");
                    return false;
                }
            }
            else
                return uint.TryParse(s, out result);
        }
    }

}
