// Stand-in for IPAddressControlLib's IPAddressControl, written from how the parts call it: a text box that
// holds a dotted IPv4 address. It takes digits and dots only, and on leaving it puts back the last valid
// address when the text is not one.
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace IPAddressControlLib
{
    public class IPAddressControl : TextBox
    {
        private string lastValid = "0.0.0.0";

        public IPAddressControl()
        {
            Text = lastValid;
        }

        /// <summary>Whether Tab moves between the four fields; one text box has none, so it is kept only.</summary>
        public bool AllowInternalTab { get; set; }

        /// <summary>Whether the height follows the font, as a single-line text box does anyway.</summary>
        public bool AutoHeight { get; set; } = true;

        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                if (IsIPv4(value))
                    lastValid = value;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
                e.Handled = true;
            base.OnKeyPress(e);
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            if (IsIPv4(base.Text))
                lastValid = base.Text;
            else
                base.Text = lastValid;
            base.OnValidating(e);
        }

        private static bool IsIPv4(string text)
        {
            IPAddress address;
            return text != null && text.Split('.').Length == 4 && IPAddress.TryParse(text, out address)
                && address.AddressFamily == AddressFamily.InterNetwork;
        }
    }
}
