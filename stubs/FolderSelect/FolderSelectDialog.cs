// Stand-in for FolderSelect's FolderSelectDialog, written from how the parts call it: a modal folder
// picker (Windows Forms' FolderBrowserDialog) that says whether a folder was chosen and gives its path.
using System.Windows.Forms;

namespace FolderSelect
{
    public class FolderSelectDialog
    {
        public string FileName { get; private set; } = string.Empty;

        public bool ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                FileName = dialog.SelectedPath;
                return true;
            }
        }
    }
}
