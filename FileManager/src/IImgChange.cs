/*
 * Declares what an image-changing view must provide, including setting an image on a DevExpress
 * tree list node.
 */
using DevExpress.XtraTreeList.Nodes;
using System.Drawing;

namespace FileManager
{
    public interface IImgChange
    {
        void InitialFolder();
        void LoadFileList();
        void CreatImgChangeTreeList();
        void ChangeImage();
        void SetImage(TreeListNode node, Image img);
    }
}
