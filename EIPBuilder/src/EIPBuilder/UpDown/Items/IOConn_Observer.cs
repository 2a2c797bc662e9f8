/*
 * Builds the data exchange tree for one node: a single parent item whose children are one transfer
 * item per port. Ports are taken from the CPU module first, then from each non-null, non-power
 * module with ports in the right-side array, then in the left-side array. Each child is bound to
 * its own IOConn (CPU ports) or IOConn_Module (side modules) object, using Download or Upload.
 * Both methods walk the same modules and ports in the same order, so child positions match between
 * the two trees. Each method returns a one-element list holding the parent.
 */
using System;
using System.Collections.Generic;
using System.Text;

using EIPBuilder.NetworkNode;
using EIPBuilder.EIP;
using EIPBuilder.Utility;

namespace EIPBuilder.UpDown.Items
{
    class IOConn_Observer : IUpDownItem_Observer
    {
        /// <summary>
        /// Read afresh on every call, so module changes on the node between calls show up in the
        /// next tree built.
        /// </summary>
        private NodeInfo TNodeInfo;
        private MainForm Main_Form;

        public IOConn_Observer(NodeInfo nodeInfo, System.Windows.Forms.Form mainForm)
        {
            TNodeInfo = nodeInfo;
            // The `as` cast gives null, not an exception, when the form is not a MainForm; that
            // value is handed to every port connection object.
            Main_Form = mainForm as MainForm;
        }

        void IUpDownItem_Observer.CreatDownloadItem(out List<UpDownItem> DownloadItems)
        {
            string _moduleCreateTime;
            _moduleCreateTime = TNodeInfo.CpuModule.CreateTime;
            // The parent has no handler of its own and only groups the children, which are
            // appended to ChildList in the order CPU, right side, left side.
            UpDownItem tItemKepDataExchange = new UpDownItem();
            tItemKepDataExchange.Owner = UpDownItem.UpDownType.DATAEXCHANGE;
            tItemKepDataExchange.Name = Resource.Resx.MultiLanguage.GetString("IOConn", "DATA_EXCHANGE");
            tItemKepDataExchange.Enable = true;
            tItemKepDataExchange.Checked = false;
            tItemKepDataExchange.CommentMessage = "";
            tItemKepDataExchange.UpDownFunc += null;
            tItemKepDataExchange.ChildList = new List<UpDownItem> { };


            //加入cpu port data format item
            if (TNodeInfo.CpuModule.PortNum > 0)
            {
                // One child per CPU port index from 0 to PortNum-1. For example, PortNum 2 gives
                // "<CPU name> (P0)" and "<CPU name> (P1)".
                for (int i = 0; i < TNodeInfo.CpuModule.PortNum; i++)
                {
                    UpDownItem tItemPort = new UpDownItem();
                    // A new connection object per port carries the port index, the node id and the
                    // node, so each handler works on its own port.
                    UpDownload.IOConn obj_Conn = new UpDownload.IOConn(TNodeInfo.CpuModule, i, Main_Form, TNodeInfo.Id, TNodeInfo);
                    tItemPort.Owner = UpDownItem.UpDownType.DATAEXCHANGE;
                    tItemPort.Name = TNodeInfo.CpuModule.Name + " (P" + i + ")";
                    tItemPort.Enable = true;
                    tItemPort.Checked = false;
                    tItemPort.CommentMessage = "";
                    tItemPort.NodeInfo = TNodeInfo;
                    tItemPort.ModuleInfo = TNodeInfo.CpuModule;
                    tItemPort.UpDownFunc += new UpDownItem.UpDownHandler(obj_Conn.Download);
                    tItemKepDataExchange.ChildList.Add(tItemPort);
                }
            }

            //加入 right node module port data format item
            foreach (var moduleInfo in TNodeInfo.RightModualAry)
            {
                // Null entries are empty positions in the array and are skipped. Power modules and
                // modules with no ports add no children.
                if (moduleInfo != null)
                    if ((moduleInfo.PortNum > 0) && (moduleInfo.Type != ModuleType.PowerModule))
                    {
                        for (int i = 0; i < moduleInfo.PortNum; i++)
                        {
                            UpDownItem tItemPort = new UpDownItem();
                            UpDownload.IOConn_Module obj_ConnModule = new UpDownload.IOConn_Module(moduleInfo, i, Main_Form, TNodeInfo);
                            tItemPort.Owner = UpDownItem.UpDownType.DATAEXCHANGE;
                            // The label uses the CPU's name plus the module's rack, slot and port.
                            // For example, rack 0, slot 2, port 1 gives "<CPU name> (R0:S2:P1)".
                            tItemPort.Name = TNodeInfo.CpuModule.Name + " (R" + moduleInfo.Rack + ":S" + moduleInfo.Slot + ":P" + i + ")";
                            tItemPort.Enable = true;
                            tItemPort.Checked = false;
                            tItemPort.CommentMessage = "";
                            tItemPort.NodeInfo = TNodeInfo;
                            tItemPort.ModuleInfo = moduleInfo;
                            tItemPort.UpDownFunc += new UpDownItem.UpDownHandler(obj_ConnModule.Download);
                            tItemKepDataExchange.ChildList.Add(tItemPort);
                        }
                    }
            }

            //加入 left node module port data format item
            foreach (var moduleInfo in TNodeInfo.LeftModualAry)
            {
                // Same filtering as the right side; these children come after all right-side ones.
                if (moduleInfo != null)
                    if ((moduleInfo.PortNum > 0) && (moduleInfo.Type != ModuleType.PowerModule))
                    {
                        for (int i = 0; i < moduleInfo.PortNum; i++)
                        {
                            UpDownItem tItemPort = new UpDownItem();
                            UpDownload.IOConn_Module obj_ConnModule = new UpDownload.IOConn_Module(moduleInfo, i, Main_Form, TNodeInfo);
                            tItemPort.Owner = UpDownItem.UpDownType.DATAEXCHANGE;
                            tItemPort.Name = TNodeInfo.CpuModule.Name + " (R" + moduleInfo.Rack + ":S" + moduleInfo.Slot + ":P" + i + ")";
                            tItemPort.Enable = true;
                            tItemPort.Checked = false;
                            tItemPort.CommentMessage = "";
                            tItemPort.NodeInfo = TNodeInfo;
                            tItemPort.ModuleInfo = moduleInfo;
                            tItemPort.UpDownFunc += new UpDownItem.UpDownHandler(obj_ConnModule.Download);
                            tItemKepDataExchange.ChildList.Add(tItemPort);
                        }
                    }
            }

            // The caller receives the whole tree as a single top-level item.
            DownloadItems = new List<UpDownItem> { };
            DownloadItems.Add(tItemKepDataExchange);
        }

        /// <summary>
        /// Mirrors the download tree step for step, but binds each child to Upload.
        /// </summary>
        void IUpDownItem_Observer.CreatUploadItem(out List<UpDownItem> UploadItems)
        {
            UpDownItem tItemKepDataExchange = new UpDownItem();
            tItemKepDataExchange.Owner = UpDownItem.UpDownType.DATAEXCHANGE;
            // Here the parent name is a literal string, whereas the download tree takes its name
            // from MultiLanguage.
            tItemKepDataExchange.Name = "Network Data Exchange Table";
            tItemKepDataExchange.Enable = true;
            tItemKepDataExchange.Checked = false;
            tItemKepDataExchange.CommentMessage = "";
            tItemKepDataExchange.UpDownFunc += null;
            tItemKepDataExchange.ChildList = new List<UpDownItem> { };


            //加入cpu port data format item
            if (TNodeInfo.CpuModule.PortNum > 0)
            {
                for (int i = 0; i < TNodeInfo.CpuModule.PortNum; i++)
                {
                    UpDownItem tItemPort = new UpDownItem();
                    UpDownload.IOConn obj_Conn = new UpDownload.IOConn(TNodeInfo.CpuModule, i, Main_Form, TNodeInfo.Id, TNodeInfo);
                    tItemPort.Owner = UpDownItem.UpDownType.DATAEXCHANGE;
                    tItemPort.Name = TNodeInfo.CpuModule.Name + " (P" + i + ")";
                    tItemPort.Enable = true;
                    tItemPort.Checked = false;
                    tItemPort.CommentMessage = "";
                    tItemPort.NodeInfo = TNodeInfo;
                    tItemPort.ModuleInfo = TNodeInfo.CpuModule;
                    tItemPort.UpDownFunc += new UpDownItem.UpDownHandler(obj_Conn.Upload);
                    tItemKepDataExchange.ChildList.Add(tItemPort);
                }
            }

            //加入 right node module port data format item
            foreach (var moduleInfo in TNodeInfo.RightModualAry)
            {
                if (moduleInfo != null)
                    if ((moduleInfo.PortNum > 0) && (moduleInfo.Type != ModuleType.PowerModule))
                    {
                        for (int i = 0; i < moduleInfo.PortNum; i++)
                        {
                            UpDownItem tItemPort = new UpDownItem();
                            UpDownload.IOConn_Module obj_ConnModule = new UpDownload.IOConn_Module(moduleInfo, i, Main_Form, TNodeInfo);
                            tItemPort.Owner = UpDownItem.UpDownType.DATAEXCHANGE;
                            tItemPort.Name = TNodeInfo.CpuModule.Name + " (R" + moduleInfo.Rack + ":S" + moduleInfo.Slot + ":P" + i + ")";
                            tItemPort.Enable = true;
                            tItemPort.Checked = false;
                            tItemPort.CommentMessage = "";
                            tItemPort.NodeInfo = TNodeInfo;
                            tItemPort.ModuleInfo = moduleInfo;
                            tItemPort.UpDownFunc += new UpDownItem.UpDownHandler(obj_ConnModule.Upload);
                            tItemKepDataExchange.ChildList.Add(tItemPort);
                        }
                    }
            }

            //加入 left node module port data format item
            foreach (var moduleInfo in TNodeInfo.LeftModualAry)
            {
                if (moduleInfo != null)
                    if ((moduleInfo.PortNum > 0) && (moduleInfo.Type != ModuleType.PowerModule))
                    {
                        for (int i = 0; i < moduleInfo.PortNum; i++)
                        {
                            UpDownItem tItemPort = new UpDownItem();
                            UpDownload.IOConn_Module obj_ConnModule = new UpDownload.IOConn_Module(moduleInfo, i, Main_Form, TNodeInfo);
                            tItemPort.Owner = UpDownItem.UpDownType.DATAEXCHANGE;
                            tItemPort.Name = TNodeInfo.CpuModule.Name + " (R" + moduleInfo.Rack + ":S" + moduleInfo.Slot + ":P" + i + ")";
                            tItemPort.Enable = true;
                            tItemPort.Checked = false;
                            tItemPort.CommentMessage = "";
                            tItemPort.NodeInfo = TNodeInfo;
                            tItemPort.ModuleInfo = moduleInfo;
                            tItemPort.UpDownFunc += new UpDownItem.UpDownHandler(obj_ConnModule.Upload);
                            tItemKepDataExchange.ChildList.Add(tItemPort);
                        }
                    }
            }

            UploadItems = new List<UpDownItem> { };
            UploadItems.Add(tItemKepDataExchange);
        }

        private void HasDeltaRTUDevice()
        {
        }



    }


}
