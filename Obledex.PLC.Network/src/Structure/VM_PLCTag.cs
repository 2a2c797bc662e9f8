/*
 * View model for one row of a PLC tag tree, which is either a read-only heading or an editable
 * tag. Each instance takes the next number from a counter shared by all instances as its ID and
 * records its parent row's ID, which lets a tree view link rows. Editable rows forward TagName and
 * TagComment to the wrapped tag only after the node operator accepts the new text. A rejected edit
 * shows a warning dialog and leaves the tag unchanged.
 */
using Obledex.PLC.Common.CustomUI;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Project;
using Obledex.PLC.Language;
using Obledex.PLC.Network.Operator;
using System.ComponentModel.DataAnnotations;

namespace Obledex.PLC.Network.Structure
{
    public class VM_PLCTag
    {
        #region static member
        /// <summary>
        /// Shared by all instances and never reset, so IDs start at 1 and keep growing for the life
        /// of the process.
        /// </summary>
        private static int _autoId = 1;
        #endregion

        #region private member
        private ITag _tag;
        private NodeOperator _nodeOperator;
        #endregion

        #region Constructor
        /// <summary>
        /// 初始化唯讀的Tag
        /// </summary>
        /// <param name="rookNodeDescription"></param>
        /// <param name="parentId"></param>
        public VM_PLCTag(string rookNodeDescription, int parentId)
        {
            // No tag or operator is stored, so TagName and TagComment read as empty and ignore
            // writes.
            ParentID = parentId;
            ID = _autoId++;
            Description = rookNodeDescription;
            CanEdit = false;
        }

        /// <summary>
        /// 初始化可更改的Tag
        /// </summary>
        /// <param name="nodeOperator"></param>
        /// <param name="location"></param>
        /// <param name="parentId"></param>
        /// <param name="tag"></param>
        public VM_PLCTag(NodeOperator nodeOperator, string location, int parentId, ITag tag)
        {
            ParentID = parentId;
            ID = _autoId++;
            _nodeOperator = nodeOperator;
            _tag = tag;
            Description = location;
            // Copied once here, so later changes to the tag's data type don't show in this row.
            DataType = tag.TagDataType;
            CanEdit = true;
        }
        #endregion

        /// <summary>
        /// Hidden from generated columns; true only for rows built with a tag.
        /// </summary>
        [Display(AutoGenerateField = false)]
        public bool CanEdit { get; private set; }

        #region UI Display Properties

        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Description))]
        /// <summary>
        /// 地址的描述
        /// </summary>
        public string Description { get; }
        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.DataType))]
        /// <summary>
        /// 資料類型描述
        /// </summary>
        public string DataType { get; }
        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.TagName))]
        /// <summary>
        /// Tag名稱
        /// </summary>
        public string TagName
        {
            get
            {
                if (_tag == null)
                {
                    return string.Empty;
                }
                return _tag.TagName;
            }
            set
            {
                // The null check comes first, so read-only rows never reach the operator or its
                // dialog.
                if (_tag != null && CheckTagNameLegal(value))
                {
                    _tag.TagName = value;
                }
            }
        }

        [Display(ResourceType = typeof(UserInterface), Name = nameof(UserInterface.Comment))]
        /// <summary>
        /// Tag註解
        /// </summary>
        public string TagComment
        {
            get
            {
                if (_tag == null)
                {
                    return string.Empty;
                }
                return _tag.TagComment;
            }
            set
            {
                if (_tag != null && CheckTagCommentLegal(value))
                {
                    _tag.TagComment = value;
                }
            }
        }

        #endregion

        #region Hide Properties
        /// <summary>
        /// ID and ParentID are kept out of generated columns but carry the tree links between rows.
        /// </summary>
        [Display(AutoGenerateField = false)]
        public int ID { get; }
        [Display(AutoGenerateField = false)]
        public int ParentID { get; }
        #endregion

        #region private methods
        private bool CheckTagNameLegal(string newName)
        {
            // The check passes the tag's Guid along with the new name. On failure it returns false
            // after a modal warning, so the caller's assignment is dropped and the old name stays.
            MyResult checkResult = _nodeOperator.CheckTagNameLegal(_tag.TagGuid, newName);
            if (!checkResult.Result)
            {
                MyRestrictMessageBox.ShowDialog(checkResult.ErrorMessage, Language.Common.Warning ,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        private bool CheckTagCommentLegal(string newComment)
        {
            // Unlike the name check, no tag identity is passed, so the comment is judged on its
            // text alone.
            MyResult checkResult = _nodeOperator.CheckTagCommentLegal(newComment);
            if (!checkResult.Result)
            {
                MyRestrictMessageBox.ShowDialog(checkResult.ErrorMessage, Language.Common.Warning ,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }
        #endregion
    }
}
