/*
 * Collects one MAC address, IP address and port for a mapping-table row in a modal dialog. Before
 * showing it, the caller fills macList with the MACs already in the table and sets type. On OK,
 * okBtn_Click runs checkInput, which requires exactly 12 hex digits and an IP that GetIPAddress
 * accepts; when type is 0 it also searches macList for the entered MAC. The caller reads macEdit,
 * ipEdit and portEdit after ShowDialog returns OK. Building the dialog also sets the
 * application-wide UI culture, and the title is localized each time the dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using IPManager.Language;
using System.Threading;
using System.Globalization;

namespace IPManager
{
    public partial class InputBox : Form
    {
        /// <summary>
        /// MACs already present in the caller's table, filled before ShowDialog; only searched when
        /// type is 0.
        /// </summary>
        public List<string> macList = new List<string>();
        /// <summary>
        /// 0 while adding a row and 1 while editing one; in edit mode okBtn_Click skips the
        /// duplicate MAC search.
        /// </summary>
        public int type = 0;
        public string uiculture;

        public InputBox(string uiCulture)
        {
            InitializeComponent();
            // Runs after InitializeComponent here. Because it assigns the static
            // CultureManager.ApplicationUICulture, it also changes the culture used by other forms
            // in the application.
            InitUICulture(uiCulture);
        }

        /// <summary>
        /// 用於初始化 ApplicationUICulture
        /// </summary>
        private void InitUICulture(string userUICulture)
        {
            // A null or empty name falls back to the current thread's UI culture name.
            if (userUICulture == "" || userUICulture == null)
            {
                userUICulture = Thread.CurrentThread.CurrentUICulture.Name;
            }
            // Only the exact names zh-TW and zh-CN are kept; any other name, such as "zh-HK" or
            // "ja-JP", falls through to en-US.
            switch (userUICulture)
            {
                case "zh-TW":
                    {
                        Infralution.Localization.CultureManager.ApplicationUICulture = new CultureInfo("zh-TW");
                        break;
                    }
                case "zh-CN":
                    {
                        Infralution.Localization.CultureManager.ApplicationUICulture = new CultureInfo("zh-CN");
                        break;
                    }
                default:
                    {
                        Infralution.Localization.CultureManager.ApplicationUICulture = new CultureInfo("en-US");
                        break;
                    }
            }
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 輸入完成按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void okBtn_Click(object sender, EventArgs e)
        {
            int i = 0;
            try
            {
                // okBtn carries DialogResult.OK from the designer, and this handler never assigns
                // DialogResult itself. It only reports problems through the message helpers. The
                // loop stops at the first MAC that matches.
                if (checkInput())
                {
                    foreach (string compare in macList)
                    {
                        if (macEdit.Text == compare && type == 0)
                        {
                            ExistMacAddress();
                            break;
                        }
                        i++;
                    }
                }
            }
            catch (Exception)
            {
                ExceptionMessage();
            }
        }

        /// <summary>
        /// 確認輸入的內容是否符合
        /// </summary>
        /// <returns></returns>
        private bool checkInput()
        {
            byte[] buffer;
            try
            {
                //Bytes不滿12
                if (macEdit.TextLength < 12)
                {
                    this.WrongMacAddress();
                    return false;
                }
                //Bytes超過12
                if (macEdit.TextLength > 12)
                {
                    this.WrongMacAddress();
                    return false;
                }
                //解析macEdit的字串，如果mac是000000000000就會拋出異常
                buffer = new byte[6];
                for (int i = 0; i <= 5; i++)
                {
                    // The length tests above guarantee 12 characters, so Substring at offsets i<<1
                    // (0, 2, … 10) stays in range. Each pair is parsed as base 16, so
                    // "00A0C9123456" gives 0x00, 0xA0, 0xC9, 0x12, 0x34, 0x56. A non-hex pair such
                    // as "G1" throws FormatException and lands in the catch.
                    buffer[i] = Convert.ToByte(macEdit.Text.Substring(i << 1, 2), 16);
                }
                //解析ipEdit的字串，不符合IP規定就會拋出異常
                buffer = GetIPAddress(ipEdit.Text);
                return true;
            }
            catch (Exception)
            {
                // Every parse failure, whether in the MAC or the IP, is reported the same way and
                // makes the method return false.
                this.checkMessage();
                return false;
            }

        }

        /// <summary>
        /// INputBox顯示時的位置與顯示時間
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputBox_Shown(object sender, EventArgs e)
        {
            // The title is read on each Shown, so it follows the culture current at that moment.
            Text = MultiLanguage.GetString("Manager", "mapping");
        }
    }
}
