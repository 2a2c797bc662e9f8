using System;
using System.Windows.Forms;

namespace FileManager
{
    static class Program
    {
        /// <summary>
        /// Starts the wizard. The command line is read by MainForm (Utility.ReadCommands), e.g.
        /// "1033,EIP'C:\root'" or "1033,ECAT'C:\root'".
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
