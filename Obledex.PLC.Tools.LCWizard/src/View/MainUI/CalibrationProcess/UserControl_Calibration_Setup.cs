/*
 * Calibration setup tab page that shows the shared general-setting editor for its sub-group. When
 * the start button is pressed it asks the user to confirm, checks the connected device, and sends
 * the open-calibration user command for this sub-group. It then brings the matching calibration
 * process page to the front. All device calls go through the static MainForm.MyDataCommunication,
 * and the page's Group is expected to be a Sub1Group whose Id is also a DataSource value.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Obledex.PLC.Common.CustomUI;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Tools.LCWizard.Common;

#endregion using directires

namespace Obledex.PLC.Tools.LCWizard.View.MainUI.CalibrationProcess
{
    /// <summary>
    /// Class for Calibration Process Setup Process
    /// </summary>
    internal sealed partial class UserControl_Calibration_Setup : UserControl_TabPage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UserControl_Calibration_Setup"/> class.
        /// </summary>
        /// <param name="ddfParameterValueList">The DDF parameter value list.</param>
        /// <param name="group">The group.</param>
        public UserControl_Calibration_Setup(IEnumerable<IDdfParameterValue> ddfParameterValueList, IGroupBase group) : base(ddfParameterValueList, group)
        {
            // Must run before SetDataSource, because the userControl_GeneralSetting field is
            // created only inside InitializeComponent.
            InitializeComponent();

            userControl_GeneralSetting.SetDataSource(ddfParameterValueList, group);

            UpdateFocus();
        }

        #endregion Constructors

        #region Method

        /// <summary>
        /// Updates the focus.
        /// </summary>
        public override void UpdateFocus()
        {
            // Focus handling is handed entirely to the embedded general-setting control.
            userControl_GeneralSetting.UpdateFocus();
        }

        private async void SimpleButtonStartCalibration_Click(object sender, EventArgs e)
        {
            // Nothing is sent unless the user answers Yes to the warning, and the device identity
            // is checked before any command is written.
            if (MyRestrictMessageBox.ShowDialog(this, DisplayMessageUiText.EnterCalibrationProcessPrompt.GetDisplayName(), DisplayMessageUiText.Warring.GetDisplayName(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                Obledex.PLC.Common.Utility.MyResult myResultIsRightDeviceAsync = await MainForm.MyDataCommunication.IsRightDeviceAsync();
                if (myResultIsRightDeviceAsync.Result)
                {
                    // The sub-group Id is cast straight to DataSource and passed with the command,
                    // so calibration sub-groups 3 and 4 each send their own value.
                    Obledex.PLC.Common.Utility.MyResult myResultResult = await MainForm.MyDataCommunication.SetUserCommandAsync(As02LcCalibrationCR201Command.OpenAdjustCalibrationFunction, (DataSource)(Group as Sub1Group).Id);
                    if (myResultResult.Result)
                    {
                        // The MainForm calibration flag is set only after the command succeeds; Id
                        // 3 leads to the channel 1 process page, and any other Id leads to channel
                        // 2.
                        MainForm.IsEnableCabrationEnabled = true;
                        if ((Group as Sub1Group).Id == 3)
                        {
                            BringToFront(DataSource.CalibrationProcessChannel1);
                        }
                        else
                        {
                            BringToFront(DataSource.CalibrationProcessChannel2);
                        }
                    }
                    else
                    {
                        MyRestrictMessageBox.ShowDialog(this, myResultResult.ErrorMessage, DisplayMessageUiText.Error.GetDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }
                else if(myResultIsRightDeviceAsync.ErrorMessage == null || myResultIsRightDeviceAsync.ErrorMessage == string.Empty)
                {
                    // A failed device check that carries no error text is reported as a series
                    // mismatch; one that carries text shows that text instead.
                    MyRestrictMessageBox.ShowDialog(this, DisplayMessageUiText.NotMatchDeviceSeriesId.GetDisplayName(), DisplayMessageUiText.Error.GetDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    MyRestrictMessageBox.ShowDialog(this, myResultIsRightDeviceAsync.ErrorMessage, DisplayMessageUiText.Error.GetDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
        }


        /// <summary>
        /// Overload taking a DataSource: scans the parent's child controls and, for each tab page
        /// whose sub-group Id equals the DataSource value, refreshes its focus and then raises it
        /// in z-order.
        /// </summary>
        private void BringToFront(DataSource dataSource)
        {
            for (int i = 0; i < Parent.Controls.Count; i++)
            {
                if (Parent.Controls[i] is UserControl_TabPage && ((Parent.Controls[i] as UserControl_TabPage).Group as Sub1Group).Id == (int)dataSource)
                {
                    (Parent.Controls[i] as UserControl_TabPage).UpdateFocus();
                    (Parent.Controls[i]).BringToFront();
                }
            }
        }
        #endregion Method
    }
}
