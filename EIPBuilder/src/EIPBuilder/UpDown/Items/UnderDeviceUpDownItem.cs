/*
 * Builds a two-level up/down tree, line then module, by asking a caller-supplied callback for the
 * child items of each module, and then adds a group for nodes without connections. In the line
 * pass, only modules whose description file exists are considered, and each is labelled with its
 * name and the ProdName read from that file. A module or group that ends up with no children is
 * dropped. The same callback fills the unconnected group, and when nothing at all was produced the
 * caller's list reference is set to null.
 */
using System;
using System.Collections.Generic;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using System.IO;

namespace EIPBuilder.UpDown.Items
{
    /// <summary>
    /// Builds the tree grouped by line, with a trailing "unconnected" group for nodes that have no
    /// connection.
    /// </summary>
    class UnderDeviceUpDownItem
    {
        /// <summary>
        /// Points at the child list of the module being built; it is reassigned for each module
        /// before the callback runs.
        /// </summary>
        private List<UpDownItem> DeviceChilds;  //DeviceList's Items(option)
        /// <summary>
        /// Appends to whatever list the caller passes; the reference is only replaced, with null,
        /// when the list is still empty at the end.
        /// </summary>
        public void GetUpDownItem(ref List<UpDownItem> upDownItems, GetUpDownloadItemInDevice method)
        {
            EdsParser edsParser = EdsParser.GetInstance();
            NetworkNode.BaseOperator bO = Utility.ProjectInfo.GetOperator();

            // Lines are visited in the order GetAllLineId returns them, and each gets a group item
            // of type NONE.
            foreach(int lineId in bO.GetAllLineId())
            {
                NetworkNode.LineInfo lineInfo = bO.GetLine(lineId);
                UpDownItem upDownDevice = new UpDownItem(lineInfo.Name, UpDownItem.UpDownType.NONE);
                upDownDevice.ChildList = new List<UpDownItem>();
                foreach (KeyValuePair<NetworkNode.ModuleInfo, NetworkNode.NodeInfo> data in bO.GetAllModulesFromLine(lineInfo))
                {
                    NetworkNode.NodeInfo nodeInfo = data.Value;
                    NetworkNode.ModuleInfo moduleInfo = data.Key;

                    // Modules whose description file is missing on disk are skipped without
                    // calling the callback.
                    if (File.Exists(moduleInfo.DescFilePath))
                    {
                        string prodName;
                        // Reads the ProdName key of the Device section so that the label reads as
                        // the module name followed by the product name in parentheses.
                        edsParser.ReadString(moduleInfo.DescFilePath, "Device", "ProdName", "", out prodName);
                        UpDownItem upDownModule = new UpDownItem(moduleInfo.Name + " (" + prodName + ")", UpDownItem.UpDownType.NONE);
                        upDownModule.NodeInfo = nodeInfo;
                        upDownModule.ModuleInfo = moduleInfo;
                        upDownModule.ChildList = new List<UpDownItem>();
                        DeviceChilds = upDownModule.ChildList;                          //supply Object which in method's method for use generate all U/D items 

                        List<UpDownItem> childItem;
                        // The callback may return null or an empty list, which leaves the module
                        // without children.
                        method(nodeInfo, moduleInfo, out childItem);
                        if (childItem != null && childItem.Count > 0)
                        {
                            DeviceChilds.AddRange(childItem);
                        }
                        // A module is added to its line only if it got children, and a line only
                        // if it got modules.
                        if (DeviceChilds != null && DeviceChilds.Count > 0)
                        {
                            upDownDevice.ChildList.Add(upDownModule);
                        }
                    }
                }
                if (upDownDevice.ChildList.Count > 0)
                {
                    upDownItems.Add(upDownDevice);
                }
            }

            UpDownItem upDownUnConnectedLine = new UpDownItem(Resource.Resx.MultiLanguage.GetString("RtuUpDown", "UNCONNECTED"), UpDownItem.UpDownType.NONE);
            upDownUnConnectedLine.ChildList = new List<UpDownItem>();
            // Every node in the project is checked, apart from the line pass above, through its
            // CPU module.
            foreach (int nodeId in bO.GetAllNodeId())
            {
                NetworkNode.NodeInfo ni = bO.GetNode(nodeId);
                NetworkNode.ModuleInfo mi = bO.GetCpuModule(nodeId);
                // A node with no connection is counted as unconnected and listed under the
                // separate group.
                if (bO.GetAllConnectionFromNode(ni.Id).Count == 0)
                {        //unconn Node
                    // Here only a non-blank path is required; the file's existence is not checked
                    // as it is in the line pass.
                    if (!String.IsNullOrWhiteSpace(mi.DescFilePath))    //disconn Cpu have descript
                    {
                        string prodName;
                        edsParser.ReadString(mi.DescFilePath, "Device", "ProdName", "", out prodName);
                        UpDownItem upDownModuleDisConn = new UpDownItem(mi.Name + " (" + prodName + ")", UpDownItem.UpDownType.NONE);
                        upDownModuleDisConn.NodeInfo = ni;
                        upDownModuleDisConn.ModuleInfo = mi;
                        upDownModuleDisConn.ChildList = new List<UpDownItem>();
                        DeviceChilds = upDownModuleDisConn.ChildList;

                        List<UpDownItem> childItem;
                        method(ni, mi, out childItem);
                        if (childItem != null && childItem.Count > 0)
                        {
                            DeviceChilds.AddRange(childItem);
                        }
                        if (DeviceChilds != null && DeviceChilds.Count > 0)
                        {
                            upDownUnConnectedLine.ChildList.Add(upDownModuleDisConn);
                        }
                    }
                }
            }
            if(upDownUnConnectedLine.ChildList.Count > 0)
            {
                upDownItems.Add(upDownUnConnectedLine);     //have void line will add 'Unconnect' Item
            }

            // An empty result becomes null, which the caller sees through the ref parameter.
            if(upDownItems.Count == 0)
            {
                upDownItems = null;
            }
        }

        #region For Anonymous Method(Observer)
        /// <summary>
        /// The signature per-module creators must match; the out list may be null when the module
        /// contributes nothing.
        /// </summary>
        public delegate void GetUpDownloadItemInDevice(NetworkNode.NodeInfo nodeInfo, NetworkNode.ModuleInfo moduleInfo, out List<UpDownItem> downloadItems);
        #endregion
    }
}
