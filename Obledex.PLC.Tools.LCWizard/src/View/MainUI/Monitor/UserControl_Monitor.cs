/*
 * A one-second timer reads the module's status on a worker task and writes it into five list rows:
 * the channel 1 and 2 outputs, the channel 1 and 2 tare weights, then the status word. Reads go
 * through MainForm.MyDataCommunication, so the page works only once MainForm has set that up. A
 * tick is skipped while another page is in front or while a read is still running.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Tools.LCWizard.Common;

#endregion using directives

namespace Obledex.PLC.Tools.LCWizard.View.MainUI.Monitor
{
    /// <summary>
    /// The module's status, read each second while the page is in front: the output and the tare
    /// weight of each channel and the status word.
    /// </summary>
    internal class UserControl_Monitor : UserControl
    {
        #region Fields

        /// <summary>
        /// The read order matches the row order built in the constructor, because value i of the
        /// combined list fills row i.
        /// </summary>
        private static readonly As02LcModuleStatus[] READ_STATUS_LIST = { As02LcModuleStatus.ChannelOutput, As02LcModuleStatus.ChannelTareWeight, As02LcModuleStatus.LightSignal };

        private ListView listView;
        private Label labelMessage;
        private Timer timer;
        /// <summary>
        /// This flag is set while a read runs, so a tick that fires before the previous await
        /// returns is dropped and no second read starts.
        /// </summary>
        private bool _isReading;

        #endregion Fields

        #region Constructors

        public UserControl_Monitor()
        {
            InitializeComponent();
            foreach (var status in new[] { DisplayUiText.ChannelOutput, DisplayUiText.ChannelTareWeight })
            {
                listView.Items.Add(DisplayUiText.Channel1.GetDisplayName() + " " + status.GetDisplayName()).SubItems.Add(string.Empty);
                listView.Items.Add(DisplayUiText.Channel2.GetDisplayName() + " " + status.GetDisplayName()).SubItems.Add(string.Empty);
            }
            listView.Items.Add(DisplayUiText.LightSignal.GetDisplayName()).SubItems.Add(string.Empty);
        }

        #endregion Constructors

        #region Method

        /// <summary>
        /// Reads the status; a failed read shows its error and leaves the values as they were.
        /// </summary>
        private async void Timer_Tick(object sender, EventArgs e)
        {
            // BringToFront moves a page to child index 0 of panelPage, so only the page in front
            // reads.
            if (_isReading || Parent == null || Parent.Controls.GetChildIndex(this) != 0)
            {
                return;
            }

            _isReading = true;
            var valueList = new List<object>();
            // ReadStatus fills the list off the UI thread, and this code reads the list only after
            // the await.
            var result = await Task.Run(() => ReadStatus(valueList));
            _isReading = false;
            // The label always takes the result's message, so each new read replaces the last one
            // shown.
            labelMessage.Text = result.ErrorMessage;
            if (result.Result)
            {
                for (int i = 0; i < valueList.Count; i++)
                {
                    // A ushort is the status word and shows as four hex digits, so 165 appears as
                    // 0x00A5; any other value uses its ToString.
                    listView.Items[i].SubItems[1].Text = valueList[i] is ushort word ? "0x" + word.ToString("X4") : valueList[i].ToString();
                }
            }
        }

        private static MyResult ReadStatus(List<object> valueList)
        {
            foreach (var status in READ_STATUS_LIST)
            {
                // The first failed read ends the loop. Values already added stay in the list, but
                // the caller ignores them when Result is false.
                var result = MainForm.MyDataCommunication.GetModuleStatus(status, out List<object> dataList);
                if (!result.Result)
                {
                    return result;
                }
                valueList.AddRange(dataList);
            }
            return MyResult.OK();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listView = new ListView();
            this.labelMessage = new Label();
            this.timer = new Timer();
            this.SuspendLayout();
            this.listView.Columns.Add(DisplayUiText.Name.GetDisplayName(), 200);
            this.listView.Columns.Add(DisplayUiText.Value.GetDisplayName(), 150);
            this.listView.Dock = DockStyle.Fill;
            this.listView.Name = "listView";
            this.listView.View = System.Windows.Forms.View.Details;
            this.labelMessage.Dock = DockStyle.Bottom;
            this.labelMessage.Name = "labelMessage";
            this.timer.Interval = 1000;
            this.timer.Tick += new EventHandler(this.Timer_Tick);
            this.timer.Enabled = true;
            this.Controls.Add(this.listView);
            this.Controls.Add(this.labelMessage);
            this.Name = "UserControl_Monitor";
            this.Size = new System.Drawing.Size(400, 300);
            this.ResumeLayout(false);
        }

        #endregion Method
    }
}
