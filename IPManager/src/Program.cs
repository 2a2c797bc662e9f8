using System;
using System.Windows.Forms;

namespace IPManager
{
    static class Program
    {
        /// <summary>
        /// 應用程式的主要進入點。The UI culture (en-US, zh-TW or zh-CN) may be given as the first
        /// argument; MainForm reads it from the command line itself.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
