#region using directives

using System.Collections.Generic;
using System.Windows.Forms;

using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;

#endregion using directives

namespace Obledex.PLC.Tools.LCWizard.View.MainUI
{
    /// <summary>
    /// A page of the main window: the parameters of one sub-group of the tree.
    /// </summary>
    internal class UserControl_TabPage : UserControl
    {
        #region Constructors

        public UserControl_TabPage()
        {
        }

        public UserControl_TabPage(IEnumerable<IDdfParameterValue> ddfParameterValueList, IGroupBase group)
        {
            Group = group;
        }

        #endregion Constructors

        #region Properties

        public IGroupBase Group { get; protected set; }

        #endregion Properties

        #region Method

        /// <summary>
        /// Shows the parameters' current values and puts the focus on the page.
        /// </summary>
        public virtual void UpdateFocus()
        {
        }

        #endregion Method
    }
}
