/*
 * Shows a module's allowances for a compatible restore as one check box per CompatibilitySetting
 * name, and writes the boxes back to the module's CompatibilityCheck on confirm. The constructor
 * reads the current flags and lays out one row per name. ok_Click runs when OK is clicked, before
 * the dialog closes; it copies the boxes back by position and marks the project as changed. Cancel
 * writes nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EIPBuilder.NetworkNode;

namespace EIPBuilder.ParameterBackup
{
    /// <summary>
    /// The differences that a restore in the compatible mode allows (the CompatibilitySetting
    /// bits), kept in the module's parameter backup settings when confirmed.
    /// </summary>
    public class ConditionForm : XtraForm
    {
        private readonly ModuleInfo TModuleInfo;
        private readonly CheckEdit[] checks;

        public ConditionForm(ModuleInfo moduleInfo)
        {
            TModuleInfo = moduleInfo;
            CompatibilityCheck check = moduleInfo.ParamBackup.CompatibilityCheck;
            string[] names = Enum.GetNames(typeof(CompatibilitySetting));
            // The flags are paired with the enum names by index, so this order, the
            // CompatibilitySetting order and the indexes in ok_Click must stay the same.
            bool[] values = { check.DiffSeriesCopy, check.DiffVersionCopy, check.DiffHorsepowerCopy, check.AllowFictoryCopy, check.AllowProduceParamCopy, check.AllowProductParamCopy };
            checks = new CheckEdit[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Rows are 26 pixels apart. With six names the boxes sit at y 12 to 142 and the
                // buttons at y 176, in a client area 210 pixels high.
                checks[i] = new CheckEdit { Text = names[i], Checked = values[i], Location = new Point(12, 12 + i * 26), Width = 260 };
                Controls.Add(checks[i]);
            }
            SimpleButton ok = new SimpleButton { Text = Resource.Resx.MultiLanguage.GetString("Common", "CONFIRM"), DialogResult = DialogResult.OK, Location = new Point(116, 20 + names.Length * 26) };
            SimpleButton cancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(197, 20 + names.Length * 26) };
            ok.Click += ok_Click;
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            Text = Resource.Resx.MultiLanguage.GetString("ParamBackup", "ParameterBackup");
            ClientSize = new Size(284, 54 + names.Length * 26);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
        }

        private void ok_Click(object sender, EventArgs e)
        {
            // Writes into the same CompatibilityCheck object the constructor read, the one held by
            // the module's ParamBackup, so no separate copy is saved.
            CompatibilityCheck check = TModuleInfo.ParamBackup.CompatibilityCheck;
            check.DiffSeriesCopy = checks[0].Checked;
            check.DiffVersionCopy = checks[1].Checked;
            check.DiffHorsepowerCopy = checks[2].Checked;
            check.AllowFictoryCopy = checks[3].Checked;
            check.AllowProduceParamCopy = checks[4].Checked;
            check.AllowProductParamCopy = checks[5].Checked;
            // Marks the project as changed. Cancel never reaches this line, so both the flags and
            // the changed mark stay as they were.
            Utility.ProjectInfo.IsOperated = true;
        }
    }
}
