using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EIPBuilder.Utility;

namespace ECATBuilder
{
    /// <summary>
    /// Shows where the ECAT report (Report.pdf in the project folder) was written and opens it in
    /// the system's PDF viewer; a plain stand-in for an embedded PDF viewer.
    /// </summary>
    public class PrintPreviewForm : XtraForm
    {
        private readonly string ReportPath = ProjectInfo.ProjectPath + "\\Report.pdf";

        public PrintPreviewForm()
        {
            Text = "ECAT Builder";
            ClientSize = new System.Drawing.Size(520, 110);
            StartPosition = FormStartPosition.CenterParent;
            Label label = new Label();
            label.Text = ReportPath;
            label.AutoEllipsis = true;
            label.SetBounds(12, 16, 496, 40);
            SimpleButton btnOpen = new SimpleButton();
            btnOpen.Text = "Open";
            btnOpen.SetBounds(328, 70, 86, 26);
            btnOpen.Enabled = File.Exists(ReportPath);
            btnOpen.Click += new EventHandler(btnOpen_Click);
            SimpleButton btnClose = new SimpleButton();
            btnClose.Text = "Close";
            btnClose.SetBounds(422, 70, 86, 26);
            btnClose.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { label, btnOpen, btnClose });
            CancelButton = btnClose;
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            Process.Start(new ProcessStartInfo(ReportPath) { UseShellExecute = true });
        }
    }
}
