using System;
using System.Windows.Forms;

namespace Obledex.PLC.Common.CustomUI
{
    /// <summary>
    /// The message box that libraries show to tell or ask the user.
    /// </summary>
    public static class MyRestrictMessageBox
    {
        /// <summary>
        /// Answers in place of the dialog when set, for a host that runs with no user at the screen.
        /// It gets the text, the caption and the buttons.
        /// </summary>
        public static Func<string, string, MessageBoxButtons, DialogResult> Answer { get; set; }

        public static DialogResult ShowDialog(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            if (Answer != null)
            {
                return Answer(text, caption, buttons);
            }
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }

        /// <summary>
        /// The same, in front of the owner window.
        /// </summary>
        public static DialogResult ShowDialog(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            if (Answer != null)
            {
                return Answer(text, caption, buttons);
            }
            return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        }
    }
}
