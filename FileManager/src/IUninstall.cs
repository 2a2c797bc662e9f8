/*
 * Declares uninstall label text, file-list loading, tree list building and the uninstall action.
 */
namespace FileManager
{
    public interface IUninstall
    {
        string GetLabelUninstallText();
        void LoadFileList();
        void CreatUninstallTreeList();

        void Uninstall();
    }
}
