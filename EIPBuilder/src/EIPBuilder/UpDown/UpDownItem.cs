using EIPBuilder.NetworkNode;
using System.Collections.Generic;
using DevExpress.XtraTreeList.Nodes;

namespace EIPBuilder.UpDown
{
    public class UpDownItem
    {
        /// <summary>
        /// Returns whether the step succeeded; message carries the error text and the stop flag.
        /// </summary>
        public delegate bool UpDownHandler(bool showWarningWindows, out ReturnMessage message);

        public enum UpDownType
        {
            NONE,
            RTU_IOTABLE,
            RTU_ETH_BASIC,
            RTU_ETH_ADV,
            RTU_DISCONN,
            DATAEXCHANGE,
            EDS_PARAM,
            BACK_PARAM
        }

        /// <summary>
        /// NONE marks a grouping item with no action of its own.
        /// </summary>
        public UpDownType Owner;
        public string Name;
        public bool Enable { get; set; }
        public bool Checked { get; set; }
        public string CommentMessage;
        public NodeInfo NodeInfo { get; set; }
        public ModuleInfo ModuleInfo { get; set; }
        public UpDownHandler UpDownFunc;
        /// <summary>
        /// Leaf items set this to null, grouping items keep a list.
        /// </summary>
        public List<UpDownItem> ChildList = new List<UpDownItem>();
        /// <summary>
        /// The tree node that shows this item in the up/download window.
        /// </summary>
        public TreeListNode Node { get; set; }
        /// <summary>
        /// Set once the item has been transferred, so a transfer that covers its siblings is not
        /// run again for them.
        /// </summary>
        public bool Finish { get; set; }

        public UpDownItem()
        {
        }

        /// <summary>An item that the user can check, as the observers that set its fields one by one make it.</summary>
        public UpDownItem(string name, UpDownType owner)
        {
            Name = name;
            Owner = owner;
            Enable = true;
        }

        public UpDownItem(string name, UpDownType owner, UpDownHandler upDownFunc)
            : this(name, owner)
        {
            UpDownFunc = upDownFunc;
        }
    }
}
