using System;
using System.Windows.Forms;

namespace EDS_Builder
{
    static class Program
    {
        /// <summary>
        /// The EDS Builder's start: its main window.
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
