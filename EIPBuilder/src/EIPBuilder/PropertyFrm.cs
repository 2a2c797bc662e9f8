/*
 * Edits the connection settings of one DataExBlock in a dialog. The constructor picks the EDS name
 * and connection key to query. The Load handler fills the multicast, trigger and timeout lists and
 * sets the RPI range from ConnectionEds and the block. The Shown handler then puts the block's
 * current values into those controls. Btn_OK reads the controls back, checks the RPI against the
 * block's limits and writes multicast, trigger, RPI and timeout into the same DeBlock object. Load
 * must run before Shown, because Shown sets UpDown_RPI.Value, which has to lie within the Minimum
 * and Maximum that Load sets.
 */
using System;
using DevExpress.XtraEditors;
using System.Data;
using Obledex.ESIPaser;

namespace EIPBuilder
{
    public partial class PropertyFrm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// EDS name passed to ConnectionEds; for proxied connections it is replaced by
        /// DeBlock.RTUEdsName.
        /// </summary>
        private string Eds = "";
        /// <summary>
        /// Connection key used with Eds in the multicast and trigger queries.
        /// </summary>
        private string ConnKey = "";
        private string useTag = "";
        /// <summary>
        /// The block being edited; Btn_OK writes the chosen settings straight into it.
        /// </summary>
        private DataExBlock DeBlock;

        /// <summary>
        /// 建構子。
        /// </summary>
        public PropertyFrm(string eds, ref DataExBlock deBlock)
        {
            InitializeComponent();
            Eds = eds;
            ConnKey = deBlock.ConnectionKey;
            DeBlock = deBlock;
            // DeBlock must already be assigned here, because FindOwnerEDS reads RTUEdsName from
            // it.
            if (ConnKey.Contains("ProxiedConnect"))
            {
                FindOwnerEDS();
            }

            // Any UseTag other than "1", including null, is stored as "0".
            if (deBlock.UseTag == "1")
            {
                useTag = "1";
            }
            else
            {
                useTag = "0";
            }
        }
        private void FindOwnerEDS()
        {
            // For a proxied connection the queries go to the RTU's EDS, and the key is renamed to
            // match, e.g. "ProxiedConnectX" becomes "X" and then "ProxyConnectX".
            Eds = DeBlock.RTUEdsName;
            ConnKey = ConnKey.Replace("ProxiedConnect", "");
            ConnKey = "ProxyConnect" + ConnKey;
        }

        /// <summary>
        /// 表單被載入前的狀態，可在此設定表單基本資料或執行前置檢查。
        /// </summary>
        private void PropertyFrm_Load(object sender, EventArgs e)
        {
            ConnectionEds ConEds = new ConnectionEds();
            // Cleared so the list holds only the modes offered for this block.
            ComboBox_Multicast.Properties.Items.Clear();
            uint tmpMulticast, trigger;
            String tmpTriggerMode, tmpTriggerMode_Bin;

            if (DeBlock.HasEds)
            {
                // The returned value is read as a bit set: 1 offers only multicast, 2 only
                // point-to-point and 3 both. Any other value shows a message and leaves the list
                // empty.
                tmpMulticast = ConEds.GetSupportMulticast(Eds, ConnKey);
                switch (tmpMulticast)
                {
                    case 1:
                        {
                            ComboBox_Multicast.Properties.Items.Add(Resource.Resx.MultiLanguage.GetString("IOConn", "MULTICAST"));
                            break;
                        }
                    case 2:
                        {
                            ComboBox_Multicast.Properties.Items.Add(Resource.Resx.MultiLanguage.GetString("IOConn", "POINT_TO_POINT"));
                            break;
                        }
                    case 3:
                        {
                            ComboBox_Multicast.Properties.Items.Add(Resource.Resx.MultiLanguage.GetString("IOConn", "MULTICAST"));
                            ComboBox_Multicast.Properties.Items.Add(Resource.Resx.MultiLanguage.GetString("IOConn", "POINT_TO_POINT"));
                            break;
                        }
                    default:
                        DevExpress.XtraEditors.XtraMessageBox.Show("BUG 沒有支援任何multicast方式");
                        break;
                }
            }
            else
            {
                // Without an EDS there is nothing to query, so both modes are offered.
                ComboBox_Multicast.Properties.Items.Add(Resource.Resx.MultiLanguage.GetString("IOConn", "MULTICAST"));
                ComboBox_Multicast.Properties.Items.Add(Resource.Resx.MultiLanguage.GetString("IOConn", "POINT_TO_POINT"));
            }

            // With two items, multicast sits at index 0 and point-to-point at index 1. With one
            // item, index 0 is chosen only when the stored mode is MULTICAST; otherwise nothing is
            // selected here.
            if (ComboBox_Multicast.Properties.Items.Count > 1)
            {
                if (DeBlock.Multicast == "MULTICAST")
                {
                    ComboBox_Multicast.SelectedIndex = 0;
                }
                else if (DeBlock.Multicast == "POINT_TO_POINT")
                {
                    ComboBox_Multicast.SelectedIndex = 1;
                }
            }
            else
            {
                if (DeBlock.Multicast == "MULTICAST")
                {
                    ComboBox_Multicast.SelectedIndex = 0;
                }
            }

            if (DeBlock.HasEds)
            {
                trigger = ConEds.GetSupportTriggerMode(Eds, ConnKey);
                // The supported trigger modes come back as a bit mask and are turned into a binary
                // string. A value of 8 or more gives more than three digits, which is reported and
                // ends Load early, so the RPI range and the timeout list are not set.
                tmpTriggerMode = Convert.ToString(trigger, 2);
                if (tmpTriggerMode.Length > 3)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("BUG 取得支援的trigger mode發生錯誤");
                    return;
                }
                else
                {
                    // Padding to three digits fixes the bit positions: index 2 is bit 0 (cyclic),
                    // index 1 is bit 1 (change) and index 0 is bit 2 (application). For example, a
                    // mask of 5 gives "101", which offers cyclic and application but not change.
                    tmpTriggerMode_Bin = tmpTriggerMode.PadLeft(3, '0');

                    if (tmpTriggerMode_Bin.Substring(2, 1) == "1")
                    {
                        ComboBox_Trigger.Properties.Items.Add(Resource.Resx.MultiLanguage.GetString("IOConn", "TRIGGER_CYCLIC"));
                    }
                    // When UseTag is not "0", application is left out as well, so only cyclic can
                    // appear.
                    if (DeBlock.UseTag == "0")//2011/07/16加入 : 如果是使用tag(use_tag==1)則COS是disable
                    {
                        if (tmpTriggerMode_Bin.Substring(1, 1) == "1")
                        {
                            ComboBox_Trigger.Properties.Items.Add(Resource.Resx.MultiLanguage.GetString("IOConn", "TRIGGER_CHANGE"));
                        }

                        if (tmpTriggerMode_Bin.Substring(0, 1) == "1")
                        {
                            ComboBox_Trigger.Properties.Items.Add(Resource.Resx.MultiLanguage.GetString("IOConn", "TRIGGER_APPLICATION"));
                        }
                    }
                    
                    
                }
            }
            else
            {
                // Without an EDS the trigger choice is hidden, and Btn_OK leaves
                // DeBlock.TriggerMode unchanged.
                Label_Trigger.Visible = false;
                ComboBox_Trigger.Visible = false;
            }


            // RPI_Max and RPI_Min are strings scaled by 1000 relative to the spin box, e.g.
            // "10000000" gives a maximum of 10000.
            UpDown_RPI.Maximum = Convert.ToDecimal(DeBlock.RPI_Max) / 1000;
            UpDown_RPI.Minimum = Convert.ToDecimal(DeBlock.RPI_Min) / 1000;

            //如果是RTU則限定編輯
            if (DeBlock.VendCode == 799 && DeBlock.isRTUConn)
            {
                // Only the enabled state changes; the lists and limits below are still filled so
                // the stored values can be shown.
                UpDown_RPI.Enabled = false;
                ComboBox_Multicast.Enabled = false;
                ComboBox_TimeOut.Enabled = false;
                ComboBox_Trigger.Enabled = false;
            }
            // Dropping the last three characters shows the integer part of the division above,
            // e.g. "10000000" shows "10000".
            Label_Max.Text = DeBlock.RPI_Max.Substring(0, DeBlock.RPI_Max.Length - 3);
            // A minimum of "0" is one character long, so Substring would get a negative length; it
            // is shown as "0" directly.
            if (DeBlock.RPI_Min != "0")
            {
                Label_Min.Text = DeBlock.RPI_Min.Substring(0, DeBlock.RPI_Min.Length - 3);
            }
            else
            {
                Label_Min.Text = "0";
            }
            ComboBox_TimeOut.Properties.Items.Clear();
            // Offers eight timeout multipliers, "RPI x 4" through "RPI x 512" (2 to the powers 2
            // through 9). The chosen text is stored as-is in DeBlock.Timeout.
            for (int i = 2; i <= 9; i++)
            {
                ComboBox_TimeOut.Properties.Items.Add("RPI x " + Math.Pow(2, i).ToString());
            }
        }

        private void Btn_OK_Click(object sender, EventArgs e)
        {
            UInt64 Max_UInt64 = 0;
            Int64 Max_Int64 = 0;
            Int64 Min_Int64 = 0;
            UInt32 rpi = 0;
            #region 收集EIP參數
            // Any text other than the localized multicast label, including an empty selection, is
            // saved as POINT_TO_POINT.
            if (ComboBox_Multicast.Text == Resource.Resx.MultiLanguage.GetString("IOConn", "MULTICAST"))
            {
                DeBlock.Multicast = "MULTICAST";
            }
            else
            {
                DeBlock.Multicast = "POINT_TO_POINT";
            }
            if (DeBlock.HasEds)
            {
                // Likewise, any trigger text that is neither cyclic nor change, including none, is
                // saved as TRIGGER_APPLICATION.
                if (ComboBox_Trigger.Text == Resource.Resx.MultiLanguage.GetString("IOConn", "TRIGGER_CYCLIC"))
                {
                    DeBlock.TriggerMode = "TRIGGER_CYCLIC";
                }
                else if (ComboBox_Trigger.Text == Resource.Resx.MultiLanguage.GetString("IOConn", "TRIGGER_CHANGE"))
                {
                    DeBlock.TriggerMode = "TRIGGER_CHANGE";
                }
                else
                {
                    DeBlock.TriggerMode = "TRIGGER_APPLICATION";
                }
            }

            // Convert.ToUInt32 rounds the decimal spin value to the nearest whole number.
            rpi = Convert.ToUInt32(UpDown_RPI.Value);

            // A minimum of "0" is checked with unsigned values, other minimums with signed ones.
            // Both compare against the limits divided by 1000, so a maximum of "10000000" allows
            // at most 10000.
            if (DeBlock.RPI_Min == "0")
            {
                Max_UInt64 = Convert.ToUInt64(DeBlock.RPI_Max, 10) / 1000;
                UInt64 Min_UInt64 = 0;
                if (rpi > Max_UInt64 || rpi < Min_UInt64)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("RPI超過範圍限制。", "RPI輸入錯誤", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
            }
            else
            {
                Max_Int64 = Convert.ToInt64(DeBlock.RPI_Max, 10) / 1000;
                Min_Int64 = Convert.ToInt64(DeBlock.RPI_Min, 10) / 1000;

                if (rpi > Max_Int64 || rpi < Min_Int64)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("RPI超過範圍限制。", "RPI輸入錯誤", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    return;
                }
            }


            // Scaled back by 1000, so the block keeps the same units as RPI_Max and RPI_Min.
            DeBlock.RPI = rpi * 1000;
            DeBlock.Timeout = ComboBox_TimeOut.Text;
            #endregion
            //When click OK,command close this form.
            this.Close();
        }

        private void PropertyFrm_Shown(object sender, EventArgs e)
        {
            // The stored values set here override any selection made in Load.
            UpDown_RPI.Value = DeBlock.RPI / 1000;
            if (DeBlock.HasEds)
            {
                // The stored mode name is used as the resource key, so the text matches the
                // localized list items added in Load.
                ComboBox_Trigger.Text = Resource.Resx.MultiLanguage.GetString("IOConn", DeBlock.TriggerMode);
            }
            ComboBox_Multicast.Text = Resource.Resx.MultiLanguage.GetString("IOConn", DeBlock.Multicast);
            ComboBox_TimeOut.Text = DeBlock.Timeout;
        }

    }
}
