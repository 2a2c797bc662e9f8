/*
 * Shows a fixed dialog whose 200 ms timer polls getValue, clamps the value to 0–100 and displays
 * it. Reaching 100 stops the timer, calls finish(100) and closes the dialog. Cancel only calls
 * finish(-1), so the caller closes the dialog through SetProgressClose. SetProgressClose and
 * SetTxet both move to the UI thread with BeginInvoke when they are called from another thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// 上傳/下載的進度視窗: 定時讀取進度 (getValue, 0 到 100); 取消時呼叫 finish; 進度到 100 時呼叫 finish(100) 並關閉, 作業失敗時呼叫 SetProgressClose
    /// </summary>
    public class ProgressBarForm : XtraForm
    {
        private readonly ProgressBar progressBar = new ProgressBar { Minimum = 0, Maximum = 100 };
        private readonly Label label_Text = new Label();
        /// <summary>
        /// Because this is a Windows Forms timer, getValue and finish run on the UI thread.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 200 };
        private readonly Func<int> getValue;
        private readonly Action<int> finish;

        public ProgressBarForm(string text, Func<int> getValue, Action<int> finish)
        {
            this.getValue = getValue;
            this.finish = finish;
            Text = text;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ClientSize = new Size(360, 100);

            label_Text.SetBounds(12, 10, 336, 20);
            label_Text.Text = text;
            progressBar.SetBounds(12, 36, 336, 20);
            Button button_Cancel = new Button { Text = "Cancel", Location = new Point(273, 66) };
            // The dialog stays open after Cancel, and the timer keeps polling until the caller
            // closes it or the value reaches 100.
            button_Cancel.Click += (s, e) => this.finish(-1);
            Controls.AddRange(new Control[] { label_Text, progressBar, button_Cancel });

            timer.Tick += (s, e) =>
            {
                // Out-of-range values are clamped: 130 shows 100 and ends the dialog, and -5 shows
                // 0.
                progressBar.Value = Math.Max(0, Math.Min(100, this.getValue()));
                if (progressBar.Value == 100)
                {
                    timer.Stop();
                    this.finish(100);
                    Close();
                }
            };
            // Polling starts at construction, before the form is shown.
            timer.Start();
        }

        public void SetTxet(string text)
        {
            if (InvokeRequired)
                BeginInvoke(new Action<string>(SetTxet), text);
            else
                label_Text.Text = text;
        }

        public void SetProgressClose()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(SetProgressClose));
                return;
            }
            timer.Stop();
            Close();
        }
    }
}
