#region using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Obledex.PLC.Common.Communication.Connector;
using Obledex.PLC.Common.CustomUI;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Interface.DeviceBase;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.Network.Operator;
using Obledex.PLC.Tools.LCWizard.Common;
using Obledex.PLC.Tools.LCWizard.Communication;
using Obledex.PLC.Tools.LCWizard.Data;
using Obledex.PLC.Tools.LCWizard.View.MainUI.CalibrationProcess;
using Obledex.PLC.Tools.LCWizard.View.MainUI.Monitor;
using Obledex.PLC.Tools.LCWizard.View.MainUI.ParameterSetting;
using Control = System.Windows.Forms.Control;

#endregion using directives

namespace Obledex.PLC.Tools.LCWizard.View.MainUI
{
    /// <summary>
    /// The wizard's window: the tree of GroupDataCreator on the left and the page of the chosen
    /// node on the right, with the buttons that upload and download the page's parameters.
    /// </summary>
    public partial class MainForm : XtraForm
    {
        #region Constructors

        /// <summary>
        /// A host program that holds the module's parameters and its node hands them in; without
        /// them the parameters come from the DDF file (in the given DDF version, if any).
        /// </summary>
        public MainForm(EnvironmentSettingThemeStyle themeStyle, int moduleId, int bid, int sid, COMMGR commgr,
            IEnumerable<IDdfParameterValue> ddfParameterValueList, NodeOperatorAS nodeOperator, Form ownerForm,
            string ddfPath, int startedBy, short slaveId, string ddfVersion)
        {
            InitializeComponent();
            Owner = ownerForm;
            if (ddfParameterValueList == null)
            {
                var parameterDataCreator = new ParameterDataCreator(ddfPath);
                if (ddfVersion != null)
                {
                    parameterDataCreator.ChangeDdfVersion(ddfVersion);
                }
                ddfParameterValueList = parameterDataCreator.GetDdfParameterValuesList();
            }

            IsEnableCabrationEnabled = false;
            MyDataCommunication = new As02lcDataCommunication(ddfParameterValueList, new As02lcCommunication(commgr, bid, sid, slaveId), nodeOperator);

            foreach (MainTreeNodeId mainTreeNodeId in Enum.GetValues(typeof(MainTreeNodeId)))
            {
                IGroup group = GroupDataCreator.GetGroupData((SupportModule)moduleId, mainTreeNodeId);
                TreeListNode node = treeList.AppendNode(new object[] { group.Name }, null);
                if (group.Sub1GroupList == null)
                {
                    node.Tag = AddPage(new UserControl_Monitor());
                    continue;
                }

                foreach (ISub1Group sub1Group in group.Sub1GroupList)
                {
                    var dataSource = (DataSource)sub1Group.Id;
                    UserControl_TabPage page;
                    if (dataSource == DataSource.CalibrationParameterSettingChannel1 || dataSource == DataSource.CalibrationParameterSettingChannel2)
                    {
                        page = new UserControl_Calibration_Setup(ddfParameterValueList, sub1Group);
                    }
                    else
                    {
                        var generalSetting = new UserControl_GeneralSetting();
                        generalSetting.SetDataSource(ddfParameterValueList, sub1Group);
                        page = generalSetting;
                    }
                    AddPage(page);
                    // A calibration process page is reached through the start button of its setup page.
                    if (dataSource != DataSource.CalibrationProcessChannel1 && dataSource != DataSource.CalibrationProcessChannel2)
                    {
                        treeList.AppendNode(new object[] { sub1Group.Name }, node, page);
                    }
                }
            }
            treeList.ExpandAll();
            treeList.FocusedNode = treeList.Nodes[0].Nodes[0];
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The module's data of the open window, for its pages.
        /// </summary>
        internal static DataCommunication MyDataCommunication { get; private set; }

        /// <summary>
        /// Whether the module has opened its calibration function.
        /// </summary>
        public static bool IsEnableCabrationEnabled { get; set; }

        /// <summary>
        /// The page in front when it holds a register block that uploads and downloads, else null.
        /// </summary>
        private UserControl_TabPage TransferPage
        {
            get
            {
                var page = panelPage.Controls[0] as UserControl_TabPage;
                return page != null && ((ISub1Group)page.Group).Id <= (int)DataSource.CalibrationParameterSettingChannel2 ? page : null;
            }
        }

        #endregion Properties

        #region Method

        private Control AddPage(Control page)
        {
            page.Dock = DockStyle.Fill;
            panelPage.Controls.Add(page);
            return page;
        }

        /// <summary>
        /// While the module calibrates, a calibration channel shows its process page, whose sub-group
        /// Id is the setup's plus 2 (GroupDataCreator).
        /// </summary>
        private void TreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            var page = e.Node?.Tag as Control;
            if (page is UserControl_Calibration_Setup setup && IsEnableCabrationEnabled)
            {
                page = panelPage.Controls.OfType<UserControl_TabPage>().First(x => ((ISub1Group)x.Group).Id == ((ISub1Group)setup.Group).Id + 2);
            }
            if (page != null)
            {
                page.BringToFront();
                (page as UserControl_TabPage)?.UpdateFocus();
            }
        }

        private async void SimpleButtonUpload_Click(object sender, EventArgs e)
        {
            var page = TransferPage;
            if (page != null)
            {
                ShowError(await MyDataCommunication.ParameterSettingUploadAsync(page.Group));
                page.UpdateFocus();
            }
        }

        private async void SimpleButtonDownload_Click(object sender, EventArgs e)
        {
            var page = TransferPage;
            if (page != null)
            {
                ShowError(await MyDataCommunication.ParameterSettingDownloadAsync(page.Group));
            }
        }

        private async void SimpleButtonDownloadAll_Click(object sender, EventArgs e)
        {
            ShowError(await MyDataCommunication.ParameterSettingDownloadAllAsync());
        }

        private void ShowError(MyResult result)
        {
            if (!result.Result)
            {
                MyRestrictMessageBox.ShowDialog(this, result.ErrorMessage, DisplayMessageUiText.Error.GetDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            MyDataCommunication.CloseCommunication();
        }

        #endregion Method
    }
}
