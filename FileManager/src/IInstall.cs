/*
 * Declares what an installer implementation supplies to a wizard. That covers label and notice
 * texts, a file extension, install options and a held list of file paths it can count and clear.
 * It also covers building a review tree list, node images, a custom cell-edit handler and a browse
 * handler that receives an OpenFileDialog.
 */
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using System.Drawing;

namespace FileManager
{
    public interface IInstall
    {
        string GetLabelPreImportText();
        string GetLabelImportText();
        string GetLabelPreimportNoticeText();
        string GetExtensionName();
        string[] GetInstallOption();

        void SetFilePaths(string[] paths);
        int GetFilePathsCount();
        void CleanFilePaths();

        void InitialFolder();
        void OnWizardPageBrosweShow();
        void Install();
        void Predecessor();
        void CreatReviewTreeList();
        void SetImage(TreeListNode node, Image img);


        void treeList_ImportView_CustomNodeCellEdit(object sender, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e);
        void BrowseBtnClick(OpenFileDialog openFileDialog);
    }
}
