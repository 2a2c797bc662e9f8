/*
 * A settings dialog for choosing a communication driver and a station number, plus an IP address
 * for Ethernet drivers, backed by the static CommSetInfo store. On load it fills the driver list
 * from CommSetInfo and shows the stored values. Choosing a driver looks up its type, stores that
 * type, and enables and fills the IP list for Ethernet drivers. OK writes the driver name, station
 * number and address back to CommSetInfo. Setting and Add send a four-byte request over TCP to a
 * local service on the port that CommSetInfo.GetCommgrPort returns.
 */
using Delta.Communication;
using EIPBuilder.Utility;
using System.Collections.Generic;
using System;
using System.Windows.Forms;
namespace EIPBuilder.EIP
{
    /// <summary>
    /// 通訊設定畫面
    /// </summary>
    public partial class CommSetForm : DevExpress.XtraEditors.XtraForm
    {
        public CommSetForm()
        {
            // Builds the controls and wires the event handlers; CommSetForm_Load runs later, when
            // the form is first shown.
            InitializeComponent();
        }


        /// <summary>
        /// OnLoad
        /// </summary>
        private void CommSetForm_Load(object sender, EventArgs e)
        {
            // Index 0 is selected first; the stored station number set below then replaces the
            // shown text.
            comboBox_StationNo.SelectedIndex = 0;

            List<string> drivers = new List<string>();
            CommSetInfo.GetDriverNameList(ref drivers);
            comboBox_Driver.Properties.Items.Clear();
            foreach (string driver in drivers)
                comboBox_Driver.Properties.Items.Add(driver);
            // The driver is set before the IP text so that the driver's IP list can already be
            // filled when the stored address is shown.
            comboBox_Driver.Text = CommSetInfo.GetDriverName();

            comboBox_IPAddr.Text = CommSetInfo.GetIpAddress();
            comboBox_StationNo.Text = CommSetInfo.GetStationNo().ToString();

            // For EIP projects the IP row is hidden, and the group box, the OK and Cancel buttons
            // and the form all shrink by h, so a form 200 pixels high becomes 170.
            if (ProjectInfo.BuilderCode == NodeProtocol.EIP)
            {
                int h = 30;

                label_IPAddr.Visible = false;
                comboBox_IPAddr.Visible = false;

                groupBox1.Size = new System.Drawing.Size(groupBox1.Size.Width, groupBox1.Size.Height - h);
                button_OK.Location = new System.Drawing.Point(button_OK.Location.X, button_OK.Location.Y - h);
                button_Cancel.Location = new System.Drawing.Point(button_Cancel.Location.X, button_Cancel.Location.Y - h);
                this.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height - h);
            }
        }


        /// <summary>
        /// Ok button Click
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            // With no driver chosen, an error is shown and nothing is written to CommSetInfo.
            if (comboBox_Driver.Text == "")
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("Main", "CHOOSE_DRIVER"), Resource.Resx.MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            int driverId = -1;
            CommSetInfo.GetDriverId(comboBox_Driver.Text, ref driverId);
            CommSetInfo.DriverType driverType;
            // The driver's type decides below whether the chosen IP address is stored.
            CommSetInfo.GetDriverType(driverId, out driverType);
            CommSetInfo.SetDriverName(comboBox_Driver.Text);
            // The station text is parsed as a decimal integer.
            CommSetInfo.SetStationNo(int.Parse(comboBox_StationNo.Text));
            if (driverType == CommSetInfo.DriverType.ETHERNET_PORT)
            {
                CommSetInfo.SetIpAddress(comboBox_IPAddr.Text);
            }
            else
            {
                CommSetInfo.SetIpAddress("0.0.0.0");
            }
            this.Close();
        }

        /// <summary>
        /// Cancel button Click
        /// </summary>
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// CommSetting button Click
        /// </summary>
        private void button_Setting_Click(object sender, EventArgs e)
        {
            try
            {
                if (comboBox_Driver.Text == "")
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("Main", "CHOOSE_DRIVER"), Resource.Resx.MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                int driverId = 0;
                CommSetInfo.GetDriverId(comboBox_Driver.Text, ref driverId);

                // The request is 0x03, 0x00, then the driver id as a big-endian 16-bit value; for
                // example, id 300 gives 0x01, 0x2C.
                byte[] buffer = new byte[4];
                int index = 0;
                buffer[index++] = 0x03;
                buffer[index++] = 0x00;
                buffer[index++] = (byte)(driverId / 256);
                buffer[index++] = (byte)(driverId % 256);

                // Recv blocks until the service replies, and the reply is not read. A failure to
                // connect, send or receive lands in the catch and shows the LAUNCH_COMMGR message.
                TcpClientConnctor tcpClientForCommgr = new TcpClientConnctor();
                tcpClientForCommgr.Open("127.0.0.1", CommSetInfo.GetCommgrPort());
                tcpClientForCommgr.Send(buffer, index);
                tcpClientForCommgr.Recv();
                tcpClientForCommgr.Close();
            }
            catch
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("Main", "LAUNCH_COMMGR"), Resource.Resx.MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        private void button_Add_Click(object sender, EventArgs e)
        {
            try
            {
                // Same request as the Setting button, but with zero in both driver-id bytes.
                byte[] buffer = new byte[4];
                int index = 0;
                buffer[index++] = 0x03;
                buffer[index++] = 0x00;
                buffer[index++] = 0x00;
                buffer[index++] = 0x00;

                TcpClientConnctor tcpClientForCommgr = new TcpClientConnctor();
                tcpClientForCommgr.Open("127.0.0.1", CommSetInfo.GetCommgrPort());
                tcpClientForCommgr.Send(buffer, index);
                tcpClientForCommgr.Recv();
                tcpClientForCommgr.Close();
            }
            catch
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("Main", "LAUNCH_COMMGR"), Resource.Resx.MultiLanguage.GetString("Common", "ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        private void button_Sync_Click(object sender, EventArgs e)
        {
            // The current text is saved before the list is cleared and written back after the
            // refill.
            string selectedDriver = comboBox_Driver.Text;
            List<string> drivers = new List<string>();
            CommSetInfo.GetDriverNameList(ref drivers);
            comboBox_Driver.Properties.Items.Clear();
            foreach (string driver in drivers)
                comboBox_Driver.Properties.Items.Add(driver);
            comboBox_Driver.Text = selectedDriver;
        }

        private void comboBox_Driver_SelectedIndexChanged(object sender, EventArgs e)
        {
            int driverId = -1;
            CommSetInfo.GetDriverId(comboBox_Driver.Text, ref driverId);
            CommSetInfo.DriverType driverType;
            CommSetInfo.GetDriverType(driverId, out driverType);
            // The type is stored as soon as a driver is chosen, so Cancel does not undo it.
            CommSetInfo.SetDriverType(driverType);
            if (driverType == CommSetInfo.DriverType.ETHERNET_PORT)
            {
                // Ethernet drivers get an enabled box holding only this driver's addresses.
                comboBox_IPAddr.Enabled = true;
                List<string> ipList = new List<string>();
                CommSetInfo.GetIpList(driverId, ref ipList);
                comboBox_IPAddr.Properties.Items.Clear();
                foreach (string ip in ipList)
                    comboBox_IPAddr.Properties.Items.Add(ip);

                // The first IP is picked when the shown address is not one of this driver's
                // addresses; the address stored for the project is set after this on load.
                if (comboBox_IPAddr.Properties.Items.Count > 0 && !ipList.Contains(comboBox_IPAddr.Text))
                    comboBox_IPAddr.SelectedIndex = 0;
            }
            else
            {
                // For other types the box is only disabled; its items and text stay as they were.
                comboBox_IPAddr.Enabled = false;
            }
        }
    }
}
