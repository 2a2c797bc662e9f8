/*
 * A grid lists one sub-group's parameters in the order of the group's parameter numbers. A value
 * typed into the Value column is parsed as the parameter's DDF type, turned into hex text and
 * passed to SetValue. Then every value cell is rewritten from GetValue, so a rejected or
 * unreadable entry falls back to the stored value. SetDataSource must run before UpdateFocus or
 * any edit, because only it creates the rows.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Tools.LCWizard.Common;

#endregion using directives

namespace Obledex.PLC.Tools.LCWizard.View.MainUI.ParameterSetting
{
    /// <summary>
    /// The parameters of a group in a grid: name, value and unit. A value typed in goes to its
    /// parameter, which keeps it only when it is within the parameter's range; the grid then shows
    /// what the parameter holds.
    /// </summary>
    internal class UserControl_GeneralSetting : UserControl_TabPage
    {
        #region Fields

        private DataGridView dataGridView;
        private List<IDdfParameterValue> _parameterList = new List<IDdfParameterValue>();
        /// <summary>
        /// This flag is true while the code writes cells. Each write raises CellValueChanged, which
        /// would otherwise send the shown value back through SetValue and ShowValues again.
        /// </summary>
        private bool _isShowingValues;

        #endregion Fields

        #region Constructors

        public UserControl_GeneralSetting()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Method

        /// <summary>
        /// Shows the parameters of the group, in the order of its parameter numbers.
        /// </summary>
        public void SetDataSource(IEnumerable<IDdfParameterValue> ddfParameterValueList, IGroupBase group)
        {
            Group = group;
            // First throws when a parameter number has no matching Param_N. A repeated number puts
            // the same parameter object on two rows.
            _parameterList = group.ParamNo.SplitParamNoToList().Select(x => ddfParameterValueList.First(y => y.Param_N == x)).ToList();
            _isShowingValues = true;
            dataGridView.Rows.Clear();
            foreach (var parameter in _parameterList)
            {
                dataGridView.Rows.Add(parameter.Parameter.Name, parameter.GetValue(), parameter.Parameter.UnitName);
            }
            _isShowingValues = false;
        }

        public override void UpdateFocus()
        {
            ShowValues();
            dataGridView.Focus();
        }

        private void ShowValues()
        {
            _isShowingValues = true;
            for (int i = 0; i < _parameterList.Count; i++)
            {
                // Row i holds parameter i, because SetDataSource added one row per parameter in
                // this order.
                dataGridView.Rows[i].Cells[1].Value = _parameterList[i].GetValue();
            }
            _isShowingValues = false;
        }

        private void DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only user edits of the Value column go on; header events come with RowIndex -1.
            if (_isShowingValues || e.RowIndex < 0 || e.ColumnIndex != 1)
            {
                return;
            }

            var parameter = _parameterList[e.RowIndex];
            try
            {
                // Convert.ToString turns an empty cell into an empty string, which Parse rejects
                // with a FormatException. The catch below drops unreadable or out-of-range text,
                // and ShowValues then restores the stored value.
                parameter.SetValue(ToHexValue(parameter.Type, Convert.ToString(dataGridView.Rows[e.RowIndex].Cells[1].Value)));
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
            }
            ShowValues();
        }

        /// <summary>
        /// The hex text that SetValue takes for a value as the grid shows it.
        /// </summary>
        private static string ToHexValue(string type, string text)
        {
            switch (type)
            {
                case nameof(DdfParameterTypeEnum.s16):
                    // A negative s16 becomes two's-complement hex, so -1 gives FFFF and 300 gives
                    // 12C.
                    return short.Parse(text).ToString("X");
                case nameof(DdfParameterTypeEnum.u16):
                    return ushort.Parse(text).ToString("X");
                case nameof(DdfParameterTypeEnum.u32):
                    return uint.Parse(text).ToString("X");
                case nameof(DdfParameterTypeEnum.fl32):
                    // Because the culture is invariant, the decimal separator must be a point:
                    // "1.5" parses, but "1,5" does not give 1.5.
                    return float.Parse(text, CultureInfo.InvariantCulture).ToIEEE754HexString();
                default:
                    // An unknown type throws a FormatException, so the edit handler's catch
                    // discards the edit.
                    throw new FormatException(type);
            }
        }

        private void InitializeComponent()
        {
            this.dataGridView = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView.Columns.Add("Name", DisplayUiText.Name.GetDisplayName());
            this.dataGridView.Columns.Add("Value", DisplayUiText.Value.GetDisplayName());
            this.dataGridView.Columns.Add("Unit", DisplayUiText.Unit.GetDisplayName());
            this.dataGridView.Columns[0].ReadOnly = true;
            this.dataGridView.Columns[2].ReadOnly = true;
            this.dataGridView.Dock = DockStyle.Fill;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.CellValueChanged += new DataGridViewCellEventHandler(this.DataGridView_CellValueChanged);
            this.Controls.Add(this.dataGridView);
            this.Name = "UserControl_GeneralSetting";
            this.Size = new System.Drawing.Size(400, 300);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Method
    }
}
