/*
 * Keeps the open data exchange tables in step with changes to RTU and adapter modules.
 * UpdateDataExchTable turns a module's slot configuration into a list of AHRTUDevice entries,
 * stores it in RTUDic under the node id, and then rebuilds the affected table blocks from that
 * list. RepaintDeltaRTUDataExchTable does the same rebuild, but reads the RTU list from the rack
 * description file through each table's own dataExchRTU. When no data exchange windows are open,
 * it asks the main form to create them instead. Both rebuild paths use FindConntInfo to find the
 * connection, and from it the IP address, of the module whose description file is being updated.
 */
using System;
using System.Collections.Generic;

using System.Text;
using System.Windows.Forms;
using Infralution.Localization;
using EIPBuilder.NetworkNode;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
using System.IO;
using DevExpress.XtraEditors;


namespace EIPBuilder.EIP
{
    public class UpdateDataExch
    {
        /// <summary>
        /// Network data exchange windows supplied by the caller. Each one maps connection keys to
        /// the DataExchForm tables that are searched and repainted here.
        /// </summary>
        readonly List<NWDEForm> DataExForms;
        /// <summary>
        /// Per node id, the RTU device list built from the last configuration passed to
        /// UpdateDataExchTable. RepaintRTUInDataExchTable reads its entry for that node.
        /// </summary>
        public Dictionary<int, List<AHRTUDevice>> RTUDic;
        /// <summary>
        /// Stays null when the calling form is not a MainForm, because it is set with an "as" cast.
        /// </summary>
        private MainForm TMainForm;


        public UpdateDataExch(List<NWDEForm> dataExForms, Form callingForm)
        {
            TMainForm = callingForm as MainForm;
            DataExForms = dataExForms;
            RTUDic = new Dictionary<int, List<AHRTUDevice>>();
        }

        public void UpdateDataExchTable(NodeInfo nodeInfo, ModuleInfo moduleInfo, Parameter.ConfigurationData configData)
        {
            // The old list for the node is dropped first, because Dictionary.Add below throws on a
            // duplicate key.
            if (RTUDic.ContainsKey(nodeInfo.Id))
            {
                RTUDic.Remove(nodeInfo.Id);
            }
            List<AHRTUDevice> rtuList = new List<AHRTUDevice>();

            // Each configuration entry maps a slot number to an EDS file path. Entries with a null
            // path are empty slots and produce no device.
            foreach (KeyValuePair<int, string> eds in configData.Config)
            {
                if (eds.Value != null)
                {
                    EdsParser edsEditor = EdsParser.GetInstance();
                    AHRTUDevice tRTU = new AHRTUDevice();
                    string tDevName;
                    // Reads the device's product name from the EDS file's Device section, with an
                    // empty string as the default.
                    edsEditor.ReadString(eds.Value, "Device", "ProdName", "", out tDevName);
                    tRTU.Slot = eds.Key;
                    tRTU.EDSPathName = eds.Value;
                    tRTU.devName = tDevName;
                    tRTU.Position = 1;
                    tRTU.isAIO = false;
                    tRTU.ChassisEdsPathWithoutExtension = Path.GetFileNameWithoutExtension(configData.ChassisEdsPath);
                    // Marks as the RTU itself the entry whose EDS path matches the module being
                    // updated. All other entries are the I/O modules in its slots.
                    if (tRTU.EDSPathName == moduleInfo.DescFilePath)
                    {
                        tRTU.isRTU = true;
                    }
                    rtuList.Add(tRTU);
                }
            }
            RTUDic.Add(nodeInfo.Id, rtuList);

            // Runs after RTUDic has been filled, because the rebuild reads RTUDic[nodeInfo.Id].
            RepaintRTUInDataExchTable(configData, moduleInfo, nodeInfo);
        }

        private void RepaintRTUInDataExchTable(Parameter.ConfigurationData configData, ModuleInfo moduleInfo, NodeInfo nodeInfo)
        {
            try
            {
                if (DataExForms.Count > 0)
                {
                    foreach (NWDEForm nwDEForm in DataExForms)
                    {
                        if (nwDEForm.ConnectionToTable.Count > 0)
                        {
                            foreach (KeyValuePair<string, DataExchForm> tuple in nwDEForm.ConnectionToTable)
                            {
                                DataExchForm dataExForm = tuple.Value;
                                if (dataExForm != null)
                                {
                                    // Only tables with an RTU connection block that references
                                    // this module's description file, as RTU or as adapter, are
                                    // rebuilt.
                                    if (dataExForm.DeTable.Blocks.Exists(x => x.isRTUConn))
                                    {
                                        if (dataExForm.DeTable.Blocks.Exists(x => x.RTUEdsName == moduleInfo.DescFilePath || x.AdapterEdsName == moduleInfo.DescFilePath))
                                        {
                                            // If the new configuration no longer contains the
                                            // module's own EDS file, a message is shown and the
                                            // whole method returns, so any remaining tables are
                                            // left as they were.
                                            if (!configData.Config.ContainsValue(moduleInfo.DescFilePath))
                                            {
                                                XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("IOConn", "NOT_SETRTU"));
                                                return;
                                            }
                                            ConnectionInfo cInfo = FindConntInfo(dataExForm, moduleInfo);
                                            // The IP address of the matching connection, as a
                                            // string, is the key FindModule and the new mapping
                                            // table use to find the device.
                                            string ip = Utility.DataHandling.IpUintToStr(cInfo.PortIPAddr);

                                            // The module's old blocks are removed before
                                            // Blocks.Count is read, so the new table is placed
                                            // after the blocks that remain. For example, 3
                                            // remaining blocks give a first argument of 6.
                                            dataExForm.DeTable.Blocks.RemoveAll(x => x.RTUEdsName == moduleInfo.DescFilePath || x.AdapterEdsName == moduleInfo.DescFilePath);
                                            int index = dataExForm.GetColumnIndex(ColumnInfo.IpAddr);
                                            string rtuDescFilePath = "";
                                            string AdapterDescFilePath = "";
                                            string existRackEdsPath = "";
                                            string rackDescFilePath = "";
                                            string devName = "";
                                            bool isAIO = true;
                                            int rtuSlotIdx = -1;
                                            // FindModule receives the description file name
                                            // without directory or extension, and fills the ref
                                            // variables: the slot index, the rack file and the
                                            // device name used below.
                                            string chassisEdsPath = Path.GetFileNameWithoutExtension(moduleInfo.DescFilePath);

                                            dataExForm.FindModule(chassisEdsPath, ip, ref rtuDescFilePath, ref AdapterDescFilePath,
                                                ref existRackEdsPath, ref rtuSlotIdx, ref isAIO, ref rackDescFilePath, ref cInfo, ref devName);

                                            // Builds the mapping from the list stored by
                                            // UpdateDataExchTable for this node. The false flag
                                            // here is the one RepaintDeltaRTUDataExchTable passes
                                            // as true.
                                            dataExForm.CreateRTUDataMappingTable(dataExForm.DeTable.Blocks.Count * 2, ip, index, 5, true, rtuSlotIdx, false, rackDescFilePath, RTUDic[nodeInfo.Id], devName);
                                            dataExForm.TableRepaint();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during the rebuild is reported with its full exception text instead
                // of being passed to the caller.
                XtraMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Searches the connections on the table's line for one that belongs to another node and
        /// whose module uses the same description file. If several match, the last in list order
        /// wins; if none match, it returns null.
        /// </summary>
        private ConnectionInfo FindConntInfo(DataExchForm form, ModuleInfo moduleInfo)
        {
            int lineId = form.TConnInfo.LineId;
            List<ConnectionInfo> cList = form.TEipOp.GetAllConnectionFromLine(lineId);
            ConnectionInfo cInfo = null;
            foreach (var item in cList)
            {
                if (item.NodeId != form.TConnInfo.NodeId)
                {
                    ModuleInfo tMod = form.TEipOp.GetModule(item.NodeId, item.IsRightModule, item.SlotIdx, item.ModuleType);
                    if (tMod.DescFilePath == moduleInfo.DescFilePath)
                    {
                        cInfo = item;
                    }
                }
            }
            return cInfo;
        }


        public void RepaintDeltaRTUDataExchTable(NodeInfo nodeInfo, ModuleInfo moduleInfo, ConnectionInfo connectionInfo)
        {
            try
            {
                if (DataExForms.Count > 0)
                {
                    foreach (NWDEForm nwDEForm in DataExForms)
                    {
                        if (nwDEForm.ConnectionToTable.Count > 0)
                        {
                            foreach (KeyValuePair<string, DataExchForm> tuple in nwDEForm.ConnectionToTable)
                            {
                                DataExchForm dataExForm = tuple.Value;
                                if (dataExForm != null)
                                {
                                    if (dataExForm.DeTable.Blocks.Exists(x => x.RTUEdsName == moduleInfo.DescFilePath || x.AdapterEdsName == moduleInfo.DescFilePath))
                                    {
                                        // Used only to compute the RTU index from the device name
                                        // that FindModule returns.
                                        ConnectionEds rtuConn = new ConnectionEds();

                                        ConnectionInfo cInfo = FindConntInfo(dataExForm, moduleInfo);
                                        string ip = Utility.DataHandling.IpUintToStr(cInfo.PortIPAddr);

                                        int index = dataExForm.GetColumnIndex(ColumnInfo.IpAddr);
                                        string rtuDescFilePath = "";
                                        string AdapterDescFilePath = "";
                                        string existRackEdsPath = "";
                                        string rackDescFilePath = "";
                                        string devName = "";
                                        bool isAIO = true;
                                        int rtuSlotIdx = -1;
                                        string chassisEdsPath = Path.GetFileNameWithoutExtension(moduleInfo.DescFilePath);

                                        dataExForm.FindModule(chassisEdsPath, ip, ref rtuDescFilePath, ref AdapterDescFilePath,
                                            ref existRackEdsPath, ref rtuSlotIdx, ref isAIO, ref rackDescFilePath, ref cInfo, ref devName);

                                        // Here FindModule runs before the old blocks are removed,
                                        // but Blocks.Count is still read after the removal.
                                        dataExForm.DeTable.Blocks.RemoveAll(x => x.RTUEdsName == moduleInfo.DescFilePath || x.AdapterEdsName == moduleInfo.DescFilePath);
                                        ushort rtuIndex = (ushort)rtuConn.CreateRTUIndex(devName);
                                        // Reloads the RTU list for that index from the rack
                                        // description file, and the next line reads that refreshed
                                        // list back out of dataExchRTU.RTUDic.
                                        dataExForm.dataExchRTU.UpdateRTUListFromFile(rtuIndex, rackDescFilePath);

                                        List<AHRTUDevice> rtus = dataExForm.dataExchRTU.RTUDic[rtuIndex];

                                        dataExForm.CreateRTUDataMappingTable(dataExForm.DeTable.Blocks.Count * 2, ip, index, 5, true, rtuSlotIdx, true, rackDescFilePath, rtus, devName);

                                        dataExForm.TableRepaint();
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no data exchange windows open, nothing is repainted. Instead, for each
                    // connection on the line whose node has Id 0, the main form creates a window.
                    BaseOperator op = Utility.ProjectInfo.GetOperator();
                    List<ConnectionInfo> connectionInfos = op.GetAllConnectionFromLine(connectionInfo.LineId);
                    foreach (ConnectionInfo item in connectionInfos)
                    {
                        NodeInfo tInfo = op.GetNode(item.NodeId);
                        if (tInfo.Id == 0)
                        {
                            ModuleInfo mInfo = op.GetModule(item.NodeId, item.IsRightModule, item.SlotIdx, item.ModuleType);
                            TMainForm.CreateNWDEForm(tInfo, mInfo, item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.ToString());
            }

        }

        /// <summary>
        /// Only repaints; unlike the other two methods, it rebuilds no blocks.
        /// </summary>
        public void RepaintDataExchTable()
        {
            if (DataExForms.Count > 0)
            {
                foreach (NWDEForm nwDEForm in DataExForms)
                {
                    if (nwDEForm.ConnectionToTable.Count > 0)
                    {
                        foreach (KeyValuePair<string, DataExchForm> tuple in nwDEForm.ConnectionToTable)
                        {
                            DataExchForm dataExForm = tuple.Value;
                            if (dataExForm != null)
                            {
                                dataExForm.TableRepaint();
                            }
                        }
                    }
                }
            }
        }
    }
}
