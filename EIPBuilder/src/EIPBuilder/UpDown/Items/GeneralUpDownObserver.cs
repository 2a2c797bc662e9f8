/*
 * Builds the tree of items offered for upload or download: one group per line holding its modules,
 * then one group for nodes that have no connection. Registered observers supply the children for
 * each module. GetUpDownItem walks the project and points the shared DeviceChilds field at the
 * current module's child list. It then calls NotifyObservers_CreatUploadItem or
 * NotifyObservers_CreatDownloadItem, which ask each observer in turn and append what it returns to
 * that list. A module or group that gets no children is dropped, and an empty result comes back as
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EIPBuilder.NetworkNode;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using EIPBuilder.Utility;
using Resource.Resx;

namespace EIPBuilder.UpDown.Items
{
    class GeneralUpDownObserver : IUpDownItem_Observer, IGeneralUpDownItem_Subject
    {
        /// <summary>
        /// Child list of the module node being filled. The Notify methods append to it, so it must
        /// point at that node's ChildList before they run; it is reassigned for every module.
        /// </summary>
        private List<UpDownItem> DeviceChilds;
        /// <summary>
        /// Observers in registration order, which is also the order their items appear under each
        /// module.
        /// </summary>
        private readonly List<IGeneralUpDownItem_Observer> Observers = new List<IGeneralUpDownItem_Observer>();

        /// <summary>
        /// Registers the three built-in observers, so an instance can build items as soon as it is
        /// made.
        /// </summary>
        public GeneralUpDownObserver()
        {
            RegisterObserver();
        }

        private void RegisterObserver()
        {
            RtuIoGeneralObserver rtuIOObserver = new RtuIoGeneralObserver();
            RegisterObserver(rtuIOObserver);

            RtuParaGeneralObserver rtuParaObserver = new RtuParaGeneralObserver();
            RegisterObserver(rtuParaObserver);

            DevParaGeneralObserver devParaObserver = new DevParaGeneralObserver();
            RegisterObserver(devParaObserver);
        }




        /// <summary>
        /// Both interface entries start from a fresh list, so afterwards the out value is either a
        /// non-empty tree or null, never an empty list.
        /// </summary>
        void IUpDownItem_Observer.CreatUploadItem(out List<UpDownItem> uploadItems)
        {
            uploadItems = new List<UpDownItem>();
            GetUpDownItem(ref uploadItems, true);
        }

        void IUpDownItem_Observer.CreatDownloadItem(out List<UpDownItem> downloadItems)
        {
            downloadItems = new List<UpDownItem>();
            GetUpDownItem(ref downloadItems, false);
        }

        /// <summary>
        /// Works through lines first, then unconnected nodes, adding to the given list. isUpload
        /// only selects which observer method is asked for children.
        /// </summary>
        public void GetUpDownItem(ref List<UpDownItem> upDownItems, bool isUpload)
        {
            IGeneralUpDownItem_Subject subject = this;
            EdsParser edsParser = EdsParser.GetInstance();
            BaseOperator operator2 = ProjectInfo.GetOperator();

            List<int> lineIDs = operator2.GetAllLineId();


            foreach (int lineID in lineIDs)
            {
                LineInfo lineInfo = operator2.GetLine(lineID);
                UpDownItem lineNode = new UpDownItem();
                // A line node is only a container: enabled, unchecked, with no transfer function
                // of its own.
                lineNode.Owner = UpDownItem.UpDownType.NONE;
                lineNode.Name = lineInfo.Name;
                lineNode.Enable = true;
                lineNode.Checked = false;
                lineNode.CommentMessage = "";

                lineNode.UpDownFunc = null;
                lineNode.ChildList = new List<UpDownItem>();

                // Each module on the line comes paired with the node it belongs to, and both are
                // handed to the observers.
                Dictionary<ModuleInfo, NodeInfo> modulesFromLine = operator2.GetAllModulesFromLine(lineInfo);
                foreach (KeyValuePair<ModuleInfo, NodeInfo> kv in modulesFromLine)
                {
                    NodeInfo nodeInfo = kv.Value;
                    ModuleInfo moduleInfo = kv.Key;
                    string prodName;
                    // The product name goes into the label, so module "RTU_1" with product "X" is
                    // shown as "RTU_1 (X)".
                    edsParser.ReadString(moduleInfo.DescFilePath, "Device", "ProdName", "", out prodName);

                    UpDownItem upDownModuleItem = new UpDownItem(); //[RTU_1]之類的Node
                    upDownModuleItem = new UpDownItem();
                    upDownModuleItem.Owner = UpDownItem.UpDownType.NONE;
                    upDownModuleItem.Name = moduleInfo.Name + " (" + prodName + ")";
                    upDownModuleItem.Enable = true;
                    upDownModuleItem.Checked = false;
                    upDownModuleItem.CommentMessage = "";
                    upDownModuleItem.NodeInfo = nodeInfo;
                    upDownModuleItem.ModuleInfo = moduleInfo;
                    upDownModuleItem.UpDownFunc = null;
                    upDownModuleItem.ChildList = new List<UpDownItem>();

                    // Must come before the notify call below, because the observers' items are
                    // appended to this list.
                    DeviceChilds = upDownModuleItem.ChildList;

                    if (isUpload)
                        subject.NotifyObservers_CreatUploadItem(nodeInfo, moduleInfo);
                    else
                        subject.NotifyObservers_CreatDownloadItem(nodeInfo, moduleInfo);
                    // A module that no observer filled is left out, so only entries with
                    // transferable children reach the tree.
                    if (DeviceChilds != null && DeviceChilds.Count > 0)
                        lineNode.ChildList.Add(upDownModuleItem);
                }

                // A line is kept only if at least one of its modules was kept.
                if (lineNode.ChildList.Count > 0)
                    upDownItems.Add(lineNode);
            }


            #region [4.2 未連結 的RTU設定清單]

            #region [在底下生成Node選擇清單項目]

            // Group for nodes with no connection, labelled with a localized string.
            UpDownItem NoConnNode = new UpDownItem();
            NoConnNode.Owner = UpDownItem.UpDownType.NONE;
            NoConnNode.Name = MultiLanguage.GetString("RtuUpDown", "UNCONNECTED");
            NoConnNode.Enable = true;
            NoConnNode.Checked = false;
            NoConnNode.CommentMessage = "";
            NoConnNode.UpDownFunc = null;
            NoConnNode.ChildList = new List<UpDownItem>();

            List<int> AllNodeID = operator2.GetAllNodeId();
            foreach (int nodeID in AllNodeID)
            {
                NodeInfo nodeInfo = operator2.GetNode(nodeID);
                // For an unconnected node, the CPU module is used as the module, both for the
                // label and for the observers.
                ModuleInfo cpuInfo = operator2.GetCpuModule(nodeID);
                List<ConnectionInfo> connInfos = operator2.GetAllConnectionFromNode(nodeInfo.Id);
                // A node with any connection is left out here, as is one whose CPU has no
                // description file, since the product name lookup needs that path.
                if (connInfos.Count > 0 || string.IsNullOrWhiteSpace(cpuInfo.DescFilePath))
                    continue;

                string prodName;
                edsParser.ReadString(cpuInfo.DescFilePath, "Device", "ProdName", "", out prodName);

                UpDownItem upDownModuleItem = new UpDownItem(); //RTU_1的Node
                upDownModuleItem = new UpDownItem();
                upDownModuleItem.Owner = UpDownItem.UpDownType.NONE;
                upDownModuleItem.Name = cpuInfo.Name + " (" + prodName + ")";
                upDownModuleItem.Enable = true;
                upDownModuleItem.Checked = false;
                upDownModuleItem.CommentMessage = "";
                upDownModuleItem.NodeInfo = nodeInfo;
                upDownModuleItem.ModuleInfo = cpuInfo;
                upDownModuleItem.UpDownFunc = null;
                upDownModuleItem.ChildList = new List<UpDownItem>();

                // Same ordering rule as above: DeviceChilds must point at this node's list before
                // notifying.
                DeviceChilds = upDownModuleItem.ChildList;

                if (isUpload)
                    subject.NotifyObservers_CreatUploadItem(nodeInfo, cpuInfo);
                else
                    subject.NotifyObservers_CreatDownloadItem(nodeInfo, cpuInfo);


                if (DeviceChilds != null && DeviceChilds.Count > 0)
                {
                    NoConnNode.ChildList.Add(upDownModuleItem);
                }
            }

            if (NoConnNode.ChildList.Count > 0)
                upDownItems.Add(NoConnNode);


            // Because the list is passed by ref, the caller's own variable becomes null when
            // neither lines nor unconnected nodes yielded items.
            if (upDownItems.Count == 0)
                upDownItems = null;


            #endregion


            #endregion


        }
        #region      註冊/移除/通知 Dithital IO Observers


        /// <summary>
        /// Ignores null and anything already in the list, so an observer is asked at most once per
        /// module.
        /// </summary>
        public void RegisterObserver(IGeneralUpDownItem_Observer o)
        {
            if (o != null && !(Observers.Contains(o)))
            {
                Observers.Add(o);
            }
        }

        /// <summary>
        /// Removing a null or absent observer does nothing.
        /// </summary>
        public void RemoveObserver(IGeneralUpDownItem_Observer o)
        {
            if (o != null && Observers.Contains(o))
            {
                Observers.Remove(o);
            }
        }

        /// <summary>
        /// timeoutValue is reset to 0 for every observer and passed by ref, but what an observer
        /// writes back is never read. Null or empty child lists are skipped.
        /// </summary>
        public void NotifyObservers_CreatUploadItem(NodeInfo nodeInfo, ModuleInfo moduleInfo)
        {
            List<UpDownItem> childList;

            int timeoutValue;

            foreach (IGeneralUpDownItem_Observer o in Observers)
            {
                timeoutValue = 0;
                o.CreatUploadItem(nodeInfo, moduleInfo, ref timeoutValue, out childList);
                if (childList != null && childList.Count > 0)
                   DeviceChilds.AddRange(childList);
            }

        }

        /// <summary>
        /// Download counterpart of the method above, with the same reset and skipping rules.
        /// </summary>
        public void NotifyObservers_CreatDownloadItem(NodeInfo nodeInfo, ModuleInfo moduleInfo)
        {
            List<UpDownItem> childList;
            int timeoutValue;
            foreach (IGeneralUpDownItem_Observer o in Observers)
            {
                timeoutValue = 0;
                o.CreatDownloadItem(nodeInfo, moduleInfo, ref timeoutValue, out childList);
                if (childList != null && childList.Count > 0)
                    DeviceChilds.AddRange(childList);
            }

        }

        #endregion



    }
}
