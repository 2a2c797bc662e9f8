using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using IPManager.Language;

namespace IPManager
{
    public partial class InputBox
    {
        /// <summary>
        /// The messages of okBtn_Click. okBtn closes the dialog with OK, so each message sets the
        /// result back to None: the dialog stays open and the entry is not taken.
        /// </summary>
        private void WrongMacAddress()
        {
            MessageBox.Show(MultiLanguage.GetString("Manager", "WrongMAC") + ": " + macEdit.Text, MultiLanguage.GetString("Manager", "Error"));
            DialogResult = DialogResult.None;
        }

        private void ExistMacAddress()
        {
            MessageBox.Show(MultiLanguage.GetString("Manager", "Duplicate") + ": " + macEdit.Text, MultiLanguage.GetString("Manager", "Error"));
            DialogResult = DialogResult.None;
        }

        private void checkMessage()
        {
            MessageBox.Show(MultiLanguage.GetString("Manager", "CheckInput"), MultiLanguage.GetString("Manager", "Error"));
            DialogResult = DialogResult.None;
        }

        private void ExceptionMessage()
        {
            MessageBox.Show(MultiLanguage.GetString("Manager", "Error"), MultiLanguage.GetString("Manager", "Error"));
            DialogResult = DialogResult.None;
        }

        /// <summary>
        /// The four bytes of a dotted IPv4 address; throws when ip is not one.
        /// </summary>
        private byte[] GetIPAddress(string ip)
        {
            string[] parts = ip.Split('.');
            if (parts.Length != 4)
            {
                throw new FormatException(ip);
            }
            return parts.Select(part => Convert.ToByte(part)).ToArray();
        }

        private void cultureManager1_UICultureChanged(CultureInfo newCulture)
        {
        }
    }
}
