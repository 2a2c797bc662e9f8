using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EIPBuilder.Utility;
using Xunit;

namespace EIPBuilder.Tests
{
    /// <summary>
    /// The online jobs of the EIP builder through its menus: the communication setting, the network scan
    /// and the diagnosis, against the COMMGR and PLC stand-ins on loopback.
    /// </summary>
    public class EipOnlineTests
    {
        private static T Control<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void CommSettingListsTheConfiguredDriversAndKeepsTheChoice()
        {
            using (Driver driver = new Driver(NodeProtocol.ECAT))
            {
                File.WriteAllText(Path.Combine(driver.Folder, "EIPConfig.ini"),
                    "[COMMGR]\nPORT=8895\n[COMMGR_DRIVER]\n1=USB,USB_PORT\n3=Ethernet,ETHERNET_PORT,127.0.0.2;127.0.0.1\n");
                string[] drivers = null, ips = null;
                bool besideBoxes = false;
                driver.Expect("CommSetForm", f =>
                {
                    ComboBoxEdit driverBox = Control<ComboBoxEdit>(f, "comboBox_Driver");
                    drivers = driverBox.Properties.Items.Cast<object>().Select(i => i.ToString()).ToArray();
                    besideBoxes = new[] { "CommSetting:Driver", "StationNo:StationNo", "IPAddr:IPAddr" }.All(p =>
                    {
                        Label label = Control<Label>(f, "label_" + p.Split(':')[0]);
                        Control box = Control<Control>(f, "comboBox_" + p.Split(':')[1]);
                        return label.Right <= box.Left && Math.Abs(label.Top - box.Top) < box.Height;
                    });
                    driverBox.SelectedIndex = 1;
                    ComboBoxEdit ipBox = Control<ComboBoxEdit>(f, "comboBox_IPAddr");
                    ips = ipBox.Properties.Items.Cast<object>().Select(i => i.ToString()).ToArray();
                    ipBox.SelectedIndex = 1;
                    Control<ComboBoxEdit>(f, "comboBox_StationNo").SelectedIndex = 2;
                    Control<SimpleButton>(f, "button_OK").PerformClick();
                });
                driver.Menu("Menu_CommSetting_ItemClick");

                Assert.Equal(new[] { "USB", "Ethernet" }, drivers);
                Assert.True(besideBoxes);
                Assert.Equal(new[] { "127.0.0.2", "127.0.0.1" }, ips);
                Assert.Equal(3, CommSetInfo.GetDriverId());
                Assert.Equal(2, CommSetInfo.GetStationNo());
                Assert.Equal("127.0.0.1", CommSetInfo.GetIpAddress());

                // Opened again, the form shows the saved choice.
                string shown = null;
                driver.Expect("CommSetForm", f =>
                {
                    shown = string.Join(" ", new[] { "comboBox_Driver", "comboBox_StationNo", "comboBox_IPAddr" }.Select(n => Control<Control>(f, n).Text));
                    Control<SimpleButton>(f, "button_Cancel").PerformClick();
                });
                driver.Menu("Menu_CommSetting_ItemClick");
                Assert.Equal("Ethernet 2 127.0.0.1", shown);
            }
        }
    }
}
