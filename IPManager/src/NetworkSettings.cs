using System.Windows.Forms;

namespace IPManager
{
    /// <summary>
    /// 網路設定: the subnet mask, gateway, DNS servers and domain name that every OFFER, ACK and
    /// BOOTP reply carries. MainForm fills the fields before ShowDialog and reads them back on OK.
    /// </summary>
    public partial class NetworkSettings : Form
    {
        public NetworkSettings()
        {
            InitializeComponent();
        }
    }
}
