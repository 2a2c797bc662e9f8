/*
 * Moves a device-parameter backup between the project and the controller, and provides a base
 * class for RTU transfer managers. Upload checks the controller's module id and reads the backup
 * table. It then reads each module's device list and each device's parameter list into an
 * EdsBackupOperator, which it saves as ~Backup.para in the project folder. CanDownload and
 * Download load that file, first copying Backup.para to it when only Backup.para exists. Download
 * then gets an access code and writes the table, the device lists, the parameters and a finish
 * command, stopping at the first failed exchange.
 */
using EIPBuilder.NetworkNode;
using EIPBuilder.Parameter;
using EIPBuilder.Utility;
using Delta.IO;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;


namespace EIPBuilder.UpDown.Communication
{
    class CommEdsBackup : GeneralCommManger
    {

        /// <summary>
        /// Passes no node id and false where RtuCommManger passes true for its is-Eip flag; the
        /// target address is instead set at the start of Upload and Download.
        /// </summary>
        public CommEdsBackup()
            : base(null, false)
        {
        }

        /// <summary>
        /// Returns true only when every exchange succeeds; on the first failure it returns false
        /// with this manager's ErrorMessage copied into message. sendMsg is passed by ref from each
        /// Send call to the matching Check or Save call that follows it.
        /// </summary>
        public override bool Upload(bool showWarningWindows, out ReturnMessage message)
        {
            CommRtuApi commRtuApi = new CommRtuApi(this);
            BaseOperator theOp = ProjectInfo.GetOperator();

            message = new ReturnMessage();
            byte[] sendMsg = null;

            // reset EdsParaOperator
            EdsBackupOperator edsParaOperator = new EdsBackupOperator();


            this.Ip = theOp.GetMasterNode().CpuModule.PortList[0].GetIPAddrStr();   // This must be CPU IP address for search in BootP List

            /////////////////////////////////////////////////////////////////////////////////
            // 0x4229  Read_System_Data
            /////////////////////////////////////////////////////////////////////////////////
            if (!commRtuApi.Send4229_ReadSystemData(ref sendMsg))
            {
                message.ErrorMessage = ErrorMessage;
                return false;
            }

            int Id;
            // The CPU module's CommModuleId string is parsed to an int, and Check4229_Id uses it
            // with sendMsg to decide whether the upload goes on.
            DataHandling.IntTryParse(theOp.GetMasterNode().CpuModule.CommModuleId, out Id);
            if (!commRtuApi.Check4229_Id(ref sendMsg, Id))
            {
                message.ErrorMessage = ErrorMessage;
                return false;
            }

            /////////////////////////////////////////////////////////////////////////////////
            // 0x4221  Read_Backup_Table
            /////////////////////////////////////////////////////////////////////////////////
            if (!commRtuApi.Send4221_ReadBackupTable(ref sendMsg))
            {
                message.ErrorMessage = ErrorMessage;
                return false;
            }

            int moduleCount;
            int nowModuleIndex;
            // moduleCount bounds the module loop below, and each module index i from 0 is sent
            // with its device-list request; with 0 modules no file is written and Upload still
            // returns true after the UI refresh.
            if (!commRtuApi.Save4221_ReadBackupTable(ref sendMsg, edsParaOperator, out moduleCount, out nowModuleIndex))
            {
                message.ErrorMessage = ErrorMessage;
                return false;
            }

            for (int i = 0; i < moduleCount; ++i)
            {
                /////////////////////////////////////////////////////////////////////////////////
                // 0x4221  Read_Backup_DeviceList
                /////////////////////////////////////////////////////////////////////////////////
                if (!commRtuApi.Send4221_ReadBackupDeviceList(ref sendMsg, i))
                {
                    message.ErrorMessage = ErrorMessage;
                    return false;
                }

                int deviceStart;
                int deviceEnd;
                BackupModuleInfo curBackupModuleInfo;
                // curBackupModuleInfo is the module entry that the following parameter lists are
                // saved into; deviceStart and deviceEnd are both inclusive, so a range of 4..6
                // makes three requests with j = 4, 5, 6.
                if (!commRtuApi.Save4221_ReadBackupDeviceList(ref sendMsg, edsParaOperator, out curBackupModuleInfo, out deviceStart, out deviceEnd))
                {
                    message.ErrorMessage = ErrorMessage;
                    return false;
                }

                for (int j = deviceStart; j <= deviceEnd; ++j)
                {
                    /////////////////////////////////////////////////////////////////////////////////
                    // 0x4221  Read_Backup_ParamList
                    /////////////////////////////////////////////////////////////////////////////////
                    if (!commRtuApi.Send4221_ReadBackupParamList(ref sendMsg, j))
                    {
                        message.ErrorMessage = ErrorMessage;
                        return false;
                    }
                    if (!commRtuApi.Save4221_ReadBackupParamList(ref sendMsg, edsParaOperator, curBackupModuleInfo))
                    {
                        message.ErrorMessage = ErrorMessage;
                        return false;
                    }
                }

                // The whole operator, holding every module read so far, is written to ~Backup.para
                // after each module, so the last write holds all modules.
                using (XmlSerializer serializer = new XmlSerializer())
                {
                    serializer.SerializationIgnoredAttributeType = null;
                    serializer.Serialize(edsParaOperator, ProjectInfo.ProjectPath + "\\" + "~Backup.para");
                }
                
            }

            #region Refresh EdsBackup UI if it was opened
            /////////////////////////////////////////////////////////////////////////////////
            //  Refresh 
            /////////////////////////////////////////////////////////////////////////////////
            Form f = null;
            // If several EdsBackup forms are open, the last one found in Application.OpenForms is
            // the one reloaded.
            foreach (Form fo in Application.OpenForms)
            {
                if (fo is EdsBackup)
                {
                    f = fo;
                }

            }

            // Any exception thrown by ReLoad is swallowed, so a refresh problem does not turn a
            // finished upload into a failure.
            try
            {
                if (f != null)
                {
                    ((EdsBackup)f).ReLoad();
                }
            }
            catch
            {
            }


            #endregion


            return true;
        }

        /// <summary>
        /// Returns false when ~Backup.para is missing, has no modules or has no parameters at all,
        /// and also when the total parameter count exceeds the CPU's maximum connection count. Only
        /// that last case sets isAmountOverLimit, which lets callers tell it apart. It may copy
        /// Backup.para as a side effect.
        /// </summary>
        public static bool CanDownload(out bool isAmountOverLimit, out UInt16 maxConnection)
        {
            maxConnection = 0;
            isAmountOverLimit = false;
            // ~Backup.para takes precedence: Backup.para is copied only when ~Backup.para is
            // absent, so an existing ~Backup.para is not overwritten here.
            if (File.Exists(ProjectInfo.ProjectPath + "\\" + "Backup.para") && !File.Exists(ProjectInfo.ProjectPath + "\\" + "~Backup.para"))
            {
                System.IO.File.Copy(ProjectInfo.ProjectPath + "\\" + "Backup.para", ProjectInfo.ProjectPath + "\\" + "~Backup.para");
            }
            if (!File.Exists(ProjectInfo.ProjectPath + "\\" + "~Backup.para"))
            {
                // 無檔案可供下載
                return false;
            }

            EdsBackupOperator edsParaOperator;
            using (XmlDeserializer deserializer = new XmlDeserializer())
            {
                object obj = deserializer.Deserialize(ProjectInfo.ProjectPath + "\\" + "~Backup.para");
                edsParaOperator = (EdsBackupOperator)obj;
            }

            if (edsParaOperator.Modules.Count == 0)
            {
                // 設定檔內容為空
                return false;
            }

            int paramAmount = edsParaOperator.Modules.Sum(x => x.Parameters.Count);

            if (paramAmount == 0)
            {
                // 設定檔參數內容為空
                return false;
            }

            // 數量過多
            ConnectionEds.GetMaxConnCount(
                            ProjectInfo.GetOperator().GetMasterNode().CpuModule.DescFilePath, ref maxConnection);
            // Example: modules holding 3 and 5 parameters give paramAmount 8, which exceeds a
            // maxConnection of 6; maxConnection stays 0 unless GetMaxConnCount sets it.
            if (paramAmount > maxConnection)
            {
                isAmountOverLimit = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The write order is: id check, access code, table, one device list per module, all
        /// parameters in a single list, then the finish command. The connection is closed only
        /// after all of these succeed.
        /// </summary>
        public override bool Download(bool showWarningWindows, out ReturnMessage message)
        {
            CommRtuApi commRtuApi = new CommRtuApi(this);
            BaseOperator theOp = ProjectInfo.GetOperator();
            message = new ReturnMessage();
            byte[] sendMsg = null;


            // This is the same copy as in CanDownload, so the load below reads ~Backup.para even
            // when the project holds only Backup.para.
            if (File.Exists(ProjectInfo.ProjectPath + "\\" + "Backup.para") && !File.Exists(ProjectInfo.ProjectPath + "\\" + "~Backup.para"))
            {
                System.IO.File.Copy(ProjectInfo.ProjectPath + "\\" + "Backup.para", ProjectInfo.ProjectPath + "\\" + "~Backup.para");
            }

            EdsBackupOperator edsParaOperator;

            using (XmlDeserializer deserializer = new XmlDeserializer())
            {
                object obj = deserializer.Deserialize(ProjectInfo.ProjectPath + "\\" + "~Backup.para");
                edsParaOperator = (EdsBackupOperator)obj;
            }


            this.Ip = theOp.GetMasterNode().CpuModule.PortList[0].GetIPAddrStr();
            /////////////////////////////////////////////////////////////////////////////////
            // 0x4229  Read_System_Data
            /////////////////////////////////////////////////////////////////////////////////
            if (!commRtuApi.Send4229_ReadSystemData(ref sendMsg))
            {
                message.ErrorMessage = ErrorMessage;
                return false;
            }


            int Id;
            DataHandling.IntTryParse(theOp.GetMasterNode().CpuModule.CommModuleId, out Id);
            if (!commRtuApi.Check4229_Id(ref sendMsg, Id))
            {
                message.ErrorMessage = ErrorMessage;
                return false;
            }

            /////////////////////////////////////////////////////////////////////////////////
            // 0x4228  Get_Access_Code 
            /////////////////////////////////////////////////////////////////////////////////
            if (!commRtuApi.Send4228_GetAccessCode(ref sendMsg))
            {
                message.ErrorMessage = ErrorMessage;
                return false;
            }
            int accessCode;
            // This access code is passed to every 0x4222 write below, including the finish
            // command.
            if (!commRtuApi.Get4228_AccessCode(ref sendMsg, out accessCode))
            {
                message.ErrorMessage = ErrorMessage;
                return false;
            }

            /////////////////////////////////////////////////////////////////////////////////
            // 0x4222  Write_Backup_Table
            /////////////////////////////////////////////////////////////////////////////////

            if (!commRtuApi.Send4222_WriteBackupTable(accessCode, edsParaOperator))
            {
                message.ErrorMessage = ErrorMessage;
                return false;
            }

            

            {
                // parama is passed by ref, so its value carries over from one module's device-list
                // call to the next; deviceIndex numbers the modules 0, 1, 2 in list order.
                int parama = 0;
                int deviceIndex = 0;
                List<EdsParaItem> edsParamItems = new List<EdsParaItem>();

                // Parameters are gathered in module order while each module's device list is sent,
                // so the single param-list write after the loop carries every module's items, for
                // example 3 then 5 for 8 in total.
                foreach (BackupModuleInfo module in edsParaOperator.Modules)
                {
                    foreach (EdsParaItem item in module.Parameters.Values)
                    {
                        edsParamItems.Add(item);
                    }
                    if (!commRtuApi.Send4222_WriteBackupDeviceList(accessCode, module, ref parama, deviceIndex))
                    {
                        message.ErrorMessage = ErrorMessage;
                        return false;
                    }
                    deviceIndex++;
                }
                if (!commRtuApi.Send4222_WriteBackupParamList(accessCode, edsParamItems))
                {
                    message.ErrorMessage = ErrorMessage;
                    return false;
                }
            }

            if (!commRtuApi.Send4222_WriteFinish(accessCode))
            {
                message.ErrorMessage = ErrorMessage;
                return false;
            }
            CloseConnection();
            return true;

        }

    }


    /// <summary>
    /// Holds one RTU node, its table index, its rack and slot, and the path of its RIO.dlhw
    /// hardware file, and works out the IP address when it is constructed.
    /// </summary>
    abstract class RtuCommManger : GeneralCommManger
    {
        // Work Item
        //============================================================
        public int RtuTableIndex;
        public NodeInfo NodeInfo;
        
        public int StationRack = 0;
        public int StationSlot = 0;
        public string RtuHwPath = "";
        //============================================================

        /// <summary>
        /// isEip: the transfer goes to an EtherNet/IP station, as every RTU transfer does.
        /// </summary>
        protected RtuCommManger(NodeInfo nodeInfo, int rtuTableIndex, bool isEip)
            : this(nodeInfo, rtuTableIndex)
        {
        }

        /// <summary>
        /// RtuHwPath points into a project subfolder named after the CPU module's CreateTime.
        /// StationRack and StationSlot keep 0 unless the project was opened from a hardware graph.
        /// </summary>
        protected RtuCommManger(NodeInfo nodeInfo, int rtuTableIndex)
            : base(nodeInfo.Id, true)       // is Eip
        {

            RtuTableIndex = rtuTableIndex;
            NodeInfo = nodeInfo;

            RtuHwPath = ProjectInfo.ProjectPath + "\\" + NodeInfo.CpuModule.CreateTime + "\\" + "RIO.dlhw";
            // if reading from graph file
            if (ProjectInfo.IsOpenFromHw == true)
            {
                int Port;
                // In graph mode the address comes from the CPU port connected to this RTU, and the
                // port number is not kept. An empty address only shows a message, and construction
                // goes on with Ip empty.
                Rtu.RtuCommon.GetCpuPortConnToRtu(nodeInfo.Id, out this.Ip, out Port);
                if (Ip == "")
                {
                    XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("Main", "CONN_TO_GRAPH"));
                }
                ProjectInfo.GetStationRackSlot(out StationRack, out StationSlot);
            }
            else
            {
                this.Ip = nodeInfo.CpuModule.PortList[0].GetIPAddrStr();        // This must be CPU IP address for search in BootP List
            }

        }

    }
}
