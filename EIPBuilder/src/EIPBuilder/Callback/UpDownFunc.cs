/*
 * Static delegate slots through which up/down code reaches the UI: one supplies the item list, the
 * others set a tree-list node's icon.
 */
using EIPBuilder.UpDown;
using System;
using System.Collections.Generic;

namespace EIPBuilder.Callback
{
    public class UpDownFunc
    {
        /// <summary>
        /// Each slot is null until assigned, so invoking it earlier throws.
        /// </summary>
        public static Func<List<UpDownItem>> GetUpDownItem;
        public static Action<DevExpress.XtraTreeList.Nodes.TreeListNode> SetDownloadIcon;
        public static Action<DevExpress.XtraTreeList.Nodes.TreeListNode> SetUploadIcon;
        public static Action<DevExpress.XtraTreeList.Nodes.TreeListNode> SetSuccessIcon;
        public static Action<DevExpress.XtraTreeList.Nodes.TreeListNode> SetFailedIcon;
    }
}
