/*
 * Keeps the per-port data-exchange files of a project in step when a line is deleted or a device
 * is renamed or re-addressed, and relays main-form events to registered observers. Each
 * data-exchange file sits under the project folder and holds fixed-length records in the MAP_DATA
 * key of the IO_CONN section. The three change handlers share one path: they save the current IO
 * connections, use CheckIsAdapter to find the files of the other nodes on the same line, and read
 * and unpack each file's records. They then edit or drop the matching records, pack them again
 * through SaveBackToDataExFile, and reload the data-exchange dialogs. The observer half walks the
 * shared Observers list, and the two cancel-style notifications stop at the first observer that
 * asks to cancel.
 */
using DevExpress.Utils;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList.Nodes;
using Delta.IO;
using EIPBuilder;
using EIPBuilder.NetworkNode;
using EIPBuilder.Utility;
using Resource.Resx;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// 主界面: 網路結構與設備清單
    /// </summary>
    public partial class MainForm : DevExpress.XtraEditors.XtraForm, IMainForm_Subject
    {
        #region DataExchange

        /// <summary>
        /// 發現有Data Exchange檔案時決定是否要進行刪除的詢問
        /// </summary>
        /// <param name="connInfo"></param>
        /// <param name="modInfo"></param>
        /// <returns></returns>
        public bool ShowDeleteWarning(ConnectionInfo connInfo, ModuleInfo modInfo)
        {
            // The current connections are saved before anything is checked, so a later deletion of
            // a linked device does not lose the existing wiring; the result of the save is not
            // inspected here.
            string passSaveTemp = "";
            SaveIOConnToTemp(ref passSaveTemp, false);//先儲存目前的連線狀況,以免因為關聯到的設備被刪除而遺失原本連線的動作

            string Path = "";
            string tmpName = "";
            string dumpName = "";
            // The owning node's CPU CreateTime names the folder used for non-CPU modules, so the
            // node must exist and have a CPU module.
            string nodeCreateTime = Operator.GetNode(connInfo.NodeId).CpuModule.CreateTime;
            // A CPU module uses its own CreateTime for both folder and file prefix. Any other
            // module sits in its node's CPU folder, prefixed by its own CreateTime. Example:
            // project "C:\P", CPU time "A", module time "B", port 1 gives "C:\P\A\B_P1.temp" for a
            // module and "C:\P\A\A_P1.temp" for the CPU.
            if (modInfo.Type == ModuleType.CPU)
            {
                Path = ProjectInfo.ProjectPath + "\\" + modInfo.CreateTime;
                tmpName = Path + "\\" + modInfo.CreateTime + "_P" + connInfo.PortIdx + ".temp";
                dumpName = Path + "\\" + modInfo.CreateTime + "_P" + connInfo.PortIdx + ".dmp";
            }
            else
            {
                Path = ProjectInfo.ProjectPath + "\\" + nodeCreateTime;
                tmpName = Path + "\\" + modInfo.CreateTime + "_P" + connInfo.PortIdx + ".temp";
                dumpName =Path + "\\" + modInfo.CreateTime + "_P" + connInfo.PortIdx + ".dmp";
            }
            // Finding either the editable .temp or the .dmp file for this port is enough to warn,
            // so the other nodes are not checked.
            if (File.Exists(tmpName) || File.Exists(dumpName))
            {
                return true;
            }

            List<string> retfiles = null;
            List<ModuleInfo> retModInfo = null;
            List<ConnectionInfo> retConnInfo = null;
            // Otherwise a warning is still needed when any other node on the same line has a
            // data-exchange file, because deleting the line edits those files too. The lists
            // returned by CheckIsAdapter are discarded here.
            if (CheckIsAdapter(connInfo, out retfiles, out retModInfo, out retConnInfo))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 刪除線時,刪除Data Exchange的檔案
        /// 再連回IO mapping,要刪除線上屬於此經過設備的data exchange設定檔
        /// </summary>
        /// <param name="connInfo"></param>
        /// <param name="modInfo"></param>
        public void DeleteLineForDataExchange(ConnectionInfo connInfo, ModuleInfo modInfo)
        {
            string Path = "";
            string tmpName = "";
            string dumpName = "";
            // The path rules are the same as in ShowDeleteWarning and CheckIsAdapter; a change to
            // the naming must be made in all three places.
            string nodeCreateTime = Operator.GetNode(connInfo.NodeId).CpuModule.CreateTime;
            if (modInfo.Type == ModuleType.CPU)//CPU設備
            {
                Path = ProjectInfo.ProjectPath + "\\" + modInfo.CreateTime;
                tmpName = Path + "\\" + modInfo.CreateTime + "_P" + connInfo.PortIdx + ".temp";
                dumpName = Path + "\\" + modInfo.CreateTime + "_P" + connInfo.PortIdx + ".dmp";
            }
            else
            {
                Path = ProjectInfo.ProjectPath + "\\" + nodeCreateTime;
                tmpName = Path + "\\" + modInfo.CreateTime + "_P" + connInfo.PortIdx + ".temp";
                dumpName = Path + "\\" + modInfo.CreateTime + "_P" + connInfo.PortIdx + ".dmp";
            }
            // The tab showing this port's data exchange is closed before its files are deleted, so
            // an open page is not left on a removed file.
            if (File.Exists(tmpName) || File.Exists(dumpName))
            {
                //先關閉tabpage
                CloseDataExchangeTab(modInfo, connInfo);
            }
            if (File.Exists(tmpName))
            {
                // A failed delete shows the message and stops at once, so the other nodes' files
                // are left untouched and no reload happens.
                try
                {
                    File.Delete(tmpName);
                }
                catch (IOException ex)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
                    return;
                }
            }
            if (File.Exists(dumpName))
            {
                try
                {
                    File.Delete(dumpName);
                }
                catch (IOException ex)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
                    return;
                }
            }

            List<string> retfiles = null;
            List<ModuleInfo> retModInfo = null;
            List<ConnectionInfo> retConnInfo = null;
            // CheckIsAdapter returns the other nodes' files on this line, in parallel lists where
            // index i of files, modules and connections refer to the same peer.
            if (CheckIsAdapter(connInfo, out retfiles, out retModInfo, out retConnInfo))
            {
                #region 重新刪除其他所有檔案中自己的那筆連線資訊
                string saveTemp = "";
                // A failed save does not abort; the returned text plus the revert notice is shown,
                // and the peer files are still edited.
                if (!SaveIOConnToTemp(ref saveTemp, false))
                {
                    saveTemp += "\n" + MultiLanguage.GetString("Main", "DATAEX_REVERT");
                    DevExpress.XtraEditors.XtraMessageBox.Show(saveTemp);
                }
                #region 再刪除其他與目前連線的設備通訊的dataex檔案中的內容
                for (int i = 0; i < retfiles.Count; ++i)
                {//所有tmp檔
                    // "1" marks the tagged record layout; it becomes "0" below when the file is
                    // read with the untagged layout, and the same value goes to Unpack and to
                    // SaveBackToDataExFile.
                    string fileName = "1";
                    bool bNeedSave = false;
                    string tname = retfiles[i];
                    ModuleInfo retMod = retModInfo[i];
                    // The record length depends on the peer module and on whether tags are used,
                    // so UseTag must run before TOTAL_LENGTH is read.
                    DataExFileProcess process = DataExFileProcess.GetInstance(retMod);           //取得packet長度資料
                    process.deLenthDefine.UseTag(retMod);

                    IniHelper iniOp = new IniHelper(tname);
                    // The buffer holds at most 150 records of the tagged length; ReadMultiKey
                    // returns the number of bytes it actually filled.
                    byte[] _tmp = new byte[process.deLenthDefine.TOTAL_LENGTH * 150];           //讀取DataExchange設定最大值個数

                    int _result = iniOp.ReadMultiKey("IO_CONN", "MAP_DATA", ref _tmp);                 //讀取並且除以每筆長度
                    // A byte count that is not a whole number of tagged records means the file
                    // uses the untagged layout, so the length is switched and the key read again.
                    // Example: a tagged length of 40 and 108 bytes read gives a remainder of 28,
                    // which triggers the fallback.
                    if (_result % process.deLenthDefine.TOTAL_LENGTH != 0)
                    {
                        fileName = "0";
                        process.deLenthDefine.NoUseTag(retMod);
                        _tmp = new byte[process.deLenthDefine.TOTAL_LENGTH * 150];
                        _result = iniOp.ReadMultiKey("IO_CONN", "MAP_DATA", ref _tmp);
                    }

                    // Integer division gives the record count; an empty key gives 0, and that file
                    // is skipped without a save.
                    int tmpBlockCount = _result / process.deLenthDefine.TOTAL_LENGTH;
                    DataExFwPacket[] tmpResult = new DataExFwPacket[tmpBlockCount];
                    if (tmpBlockCount != 0)
                    {
                        //取得主站上與此線相連的模組
                        ModuleInfo masterMod = null;
                        // The master node's connection on this same line gives the module passed
                        // to Unpack for this file, instead of the peer module the other handlers
                        // pass; if none matches, null is passed.
                        NodeInfo masterNode = ((EIPOperator)Operator).GetMasterNode();
                        List<ConnectionInfo> masterConns = ((EIPOperator)Operator).GetAllConnectionFromNode(masterNode.Id);
                        foreach (ConnectionInfo masterConn in masterConns)
                        {
                            if (masterConn.LineId == connInfo.LineId)
                            {
                                masterMod = ((EIPOperator)Operator).GetModule(masterConn.NodeId, masterConn.IsRightModule, masterConn.SlotIdx, masterConn.ModuleType);
                                break;
                            }
                        }
                        process.Unpack(_tmp, _result, tmpBlockCount, ref tmpResult, masterMod, fileName);     //透過比對inifile得到結構值,將基本型態資料換成structure
                        List<DataExFwPacket> newRetPacket = new List<DataExFwPacket>();            //------------------------------------先換成list
                        for (int j = 0; j < tmpBlockCount; ++j)
                        {
                            newRetPacket.Add(tmpResult[j]);
                        }
                        // At least one record is a scanner record, since only target records carry
                        // NO_RTU in RTU_index.
                        if (newRetPacket.Exists(x => x.RTU_index != DataExFileProcess.NO_RTU))
                        {
                            #region 表示其至少有一個scanner
                            //此部分,因為自己這台尚未刪除,刪除的動作會造成值的錯誤,要特別處理
                            string myDescName = System.IO.Path.GetFileNameWithoutExtension(modInfo.DescFilePath);
                            // Scanner records are keyed by the byte-reversed vendor as four
                            // upper-case hex digits followed by the 16-byte label, and this is
                            // compared to the description file name without extension. Example:
                            // vendor 0x1A and label "ABC" give "001AABC".
                            newRetPacket.RemoveAll(x => (process.ReverseBytes(x.vendor).ToString("X").PadLeft(4, '0') + Encoding.Default.GetString(x.label_name, 0, 16).Trim()) == myDescName);
                            bNeedSave = true;
                            #endregion
                        }

                        #region 不管有沒有scanner都要執行的部分
                        bool bdelflag = true;

                        // Records whose label, trimmed of spaces and NUL bytes, equals the deleted
                        // module's name are removed one at a time. The scan restarts after each
                        // removal, because changing a List inside its foreach would throw
                        // InvalidOperationException.
                        while (bdelflag)
                        {
                            bdelflag = false;
                            foreach (DataExFwPacket tmpitm in newRetPacket)
                            {
                                string Name = Encoding.Default.GetString(tmpitm.label_name, 0, 16).Trim();
                                Name = Name.Trim(new char[] { '\0' });
                                if (Name == modInfo.Name)//表示有符合, 則需要刪除
                                {
                                    newRetPacket.Remove(tmpitm);
                                    bdelflag = true;
                                    bNeedSave = true;
                                    break;
                                }
                            }
                        }

                        #endregion

                        if (bNeedSave)
                        {
                            // The kept records are copied to an array and their connTblIndex
                            // values renumbered from 0. The array, not the list, is what gets
                            // written back.
                            DataExFwPacket[] _delitem = new DataExFwPacket[newRetPacket.Count];

                            int itr = 0;
                            foreach (DataExFwPacket tmpitm in newRetPacket)
                            {
                                _delitem[itr] = tmpitm;
                                // The first byte of BitConverter.GetBytes is the low byte on a
                                // little-endian machine, so indexes 0, 1, 2 become 0, 1, 2; the
                                // 150-record limit keeps them below 256.
                                byte[] _tmpIndex = BitConverter.GetBytes(itr);   //index value
                                _delitem[itr].connTblIndex = _tmpIndex[0];
                                itr++;
                            }
                            SaveBackToDataExFile(newRetPacket.Count, tname, _delitem, retMod, process, fileName);  //將inifile新資料寫入               
                        }
                    }
                }
                #endregion

                // Only this handler passes its own port IP to the reload; the rename and IP
                // handlers pass null.
                var Myip = DataHandling.IpUintToStr(connInfo.PortIPAddr);
                DataMappingFile Temp = DataMappingFile.Temp;
                DataExchangeReload(Myip, Temp);//成功後將dataexchange dlg清除再讀取正確的值
                #endregion
            }
        }

        /// <summary>
        /// 通知Data Exchange其修改的Scanner設備
        /// 設備Name變更時
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <param name="connInfo"></param>
        public void DevNameChangedForDataExchange(string oldName, string newName, ConnectionInfo connInfo)
        {
            string saveTemp = "";
            // The current connections are saved first; a failure only shows the returned text plus
            // the revert notice and processing goes on.
            if (!SaveIOConnToTemp(ref saveTemp, false))
            {
                saveTemp += "\n" + MultiLanguage.GetString("Main", "DATAEX_REVERT");
                DevExpress.XtraEditors.XtraMessageBox.Show(saveTemp);
            }

            // Open data-exchange forms rename their tabs even when connInfo is null, so this step
            // happens before the null check below.
            if (m_nwdeFormList.Count > 0)
            {
                foreach (NWDEForm nwdeFrm in m_nwdeFormList)
                {
                    if (nwdeFrm != null)
                    {
                        nwdeFrm.ChangeTabNames(oldName, newName);
                    }
                }
            }
            //make sure connInfo is not null
            if (connInfo == null)
            {
                return;
            }

            List<string> retfiles = null;
            List<ModuleInfo> retModInfo = null;
            List<ConnectionInfo> retConnInfo = null;
            // The files of the other nodes on the line are read with the same tagged-then-untagged
            // fallback as DeleteLineForDataExchange, but unpacked against each peer module.
            if (CheckIsAdapter(connInfo, out retfiles, out retModInfo, out retConnInfo))
            {
                for (int i = 0; i < retfiles.Count; ++i)
                {//所有tmp檔
                    string fileName = "1";
                    bool bNeedSave = false;
                    string tname = retfiles[i];
                    ModuleInfo retMod = retModInfo[i];
                    DataExFileProcess process = DataExFileProcess.GetInstance(retMod);           //取得packet長度資料
                    IniHelper iniOp = new IniHelper(tname);

                    process.deLenthDefine.UseTag(retMod);

                    byte[] _tmp = new byte[process.deLenthDefine.TOTAL_LENGTH * 150];           //讀取DataExchange設定最大值個数

                    int _result = iniOp.ReadMultiKey("IO_CONN", "MAP_DATA", ref _tmp);                 //讀取並且除以每筆長度

                    if (_result % process.deLenthDefine.TOTAL_LENGTH != 0)
                    {
                        fileName = "0";
                        process.deLenthDefine.NoUseTag(retMod);
                        _tmp = new byte[process.deLenthDefine.TOTAL_LENGTH * 150];
                        _result = iniOp.ReadMultiKey("IO_CONN", "MAP_DATA", ref _tmp);
                    }

                    int tmpBlockCount = _result / process.deLenthDefine.TOTAL_LENGTH;
                    DataExFwPacket[] tmpResult = new DataExFwPacket[tmpBlockCount];
                    if (tmpBlockCount != 0)
                    {
                        process.Unpack(_tmp, _result, tmpBlockCount, ref tmpResult, retMod, fileName);     //透過比對inifile得到結構值,將基本型態資料換成structure

                        for (int j = 0; j < tmpBlockCount; ++j)
                        {
                            // The label is decoded with the system default encoding and trimmed of
                            // whitespace only, so it must match oldName exactly after that trim.
                            string vi = Encoding.Default.GetString(tmpResult[j].label_name, 0, 16).Trim();
                            if (vi == oldName)
                            {
                                bNeedSave = true;
                                // The new name is padded with spaces to 16 characters before
                                // encoding, so the label field keeps its fixed width. Example:
                                // "IO1" becomes "IO1" plus 13 spaces.
                                int len = newName.Length;
                                if (len < 16)
                                {
                                    for (int j2 = 0; j2 < (16 - len); j2++)
                                    {
                                        newName = newName + " ";
                                    }
                                }
                                tmpResult[j].label_name = new byte[16];
                                tmpResult[j].label_name = Encoding.Default.GetBytes(newName);
                            }
                        }
                        // The whole record set, not just the changed records, is packed and
                        // written back, and only when at least one label matched.
                        if (bNeedSave)
                        {
                            SaveBackToDataExFile(tmpBlockCount, tname, tmpResult, retMod, process, fileName);  //將inifile新資料寫入               
                        }
                    }
                }

                DataMappingFile Temp = DataMappingFile.Temp;
                DataExchangeReload(null, Temp);//成功後將dataexchange dlg清除再讀取正確的值
            }
        }
        /// <summary>
        /// 若建立的data mapping設備是自動掃描設備
        /// </summary>
        public void IPChangedForDataExchange(ModuleInfo moduleInfo, string oldip, string newip, ConnectionInfo connInfo)
        {
            // Target records are matched on the module name; scanner records are matched on the
            // description file name, as below.
            string descName = moduleInfo.Name;
            //make sure connInfo is not null && connInfo.LineId != -1
            if (connInfo == null || connInfo.LineId == -1)
            {
                return;
            }
            // Unlike the other handlers, an exception from the save is caught and shown, and the
            // IP update still runs afterwards.
            try
            {
                string passSaveTemp = "";
                if (!SaveIOConnToTemp(ref passSaveTemp, false))
                {
                    passSaveTemp += "\n" + MultiLanguage.GetString("Main", "DATAEX_REVERT");
                    DevExpress.XtraEditors.XtraMessageBox.Show(passSaveTemp);
                }
            }
            catch (Exception error)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(error.ToString());
            }

            List<string> retfiles = null;
            List<ModuleInfo> retModInfo = null;
            List<ConnectionInfo> retConnInfo = null;
            if (CheckIsAdapter(connInfo, out retfiles, out retModInfo, out retConnInfo))
            {
                for (int i = 0; i < retfiles.Count; ++i)
                {//所有tmp檔
                    string fileName = "1";
                    bool bNeedSave = false;
                    string tname = retfiles[i];
                    ModuleInfo retMod = retModInfo[i];
                    DataExFileProcess process = DataExFileProcess.GetInstance(retMod);           //取得packet長度資料
                    IniHelper iniOp = new IniHelper(tname);

                    process.deLenthDefine.UseTag(retMod);

                    byte[] _tmp = new byte[process.deLenthDefine.TOTAL_LENGTH * 150];           //讀取DataExchange設定最大值個数

                    int _result = iniOp.ReadMultiKey("IO_CONN", "MAP_DATA", ref _tmp);                 //讀取並且除以每筆長度

                    if (_result % process.deLenthDefine.TOTAL_LENGTH != 0)
                    {
                        fileName = "0";
                        process.deLenthDefine.NoUseTag(retMod);
                        _tmp = new byte[process.deLenthDefine.TOTAL_LENGTH * 150];
                        _result = iniOp.ReadMultiKey("IO_CONN", "MAP_DATA", ref _tmp);
                    }

                    int tmpBlockCount = _result / process.deLenthDefine.TOTAL_LENGTH;
                    DataExFwPacket[] tmpResult = new DataExFwPacket[tmpBlockCount];
                    if (tmpBlockCount != 0)
                    {
                        process.Unpack(_tmp, _result, tmpBlockCount, ref tmpResult, retMod, fileName);     //透過比對inifile得到結構值,將基本型態資料換成structure
                        for (int j = 0; j < tmpBlockCount; ++j)
                        {//所有資料都跑一遍
                            ushort tIp0 = process.ReverseBytes(tmpResult[j].host_ip_0);
                            ushort tIp1 = process.ReverseBytes(tmpResult[j].host_ip_1);
                            short ip0 = (short)((tIp0 & 0xff00) >> 8);
                            short ip1 = (short)(tIp0 & 0xff);
                            short ip2 = (short)((tIp1 & 0xff00) >> 8);
                            short ip3 = (short)(tIp1 & 0xff);

                            string ip = ip0.ToString() + "." + ip1.ToString() + "." + ip2.ToString() + "." + ip3.ToString();
                            string name = Encoding.Default.GetString(tmpResult[j].label_name, 0, 16).Trim();
                            // Records with RTU_index equal to NO_RTU are targets and are matched
                            // on the module name and the old IP together.
                            if (tmpResult[j].RTU_index == DataExFileProcess.NO_RTU)//target, tmpitm.RTU_index == 0xffff
                            {
                                if (name == descName && oldip == ip)
                                {
                                    // Bytes 2 and 3 of the converted new address are reversed into
                                    // host_ip_0, and bytes 0 and 1 into host_ip_1.
                                    byte[] ipbyte = DataHandling.IpStrToByte(newip);
                                    tmpResult[j].host_ip_0 = process.ReverseBytes(BitConverter.ToUInt16(ipbyte, 2));
                                    tmpResult[j].host_ip_1 = process.ReverseBytes(BitConverter.ToUInt16(ipbyte, 0));
                                    bNeedSave = true;
                                }
                            }
                            else//scanner, tmpitm.RTU_index == 非0xffff
                            {
                                // The description file name starts with the four hex vendor digits
                                // used in scanner keys, so Substring(4) leaves the label part. A
                                // name shorter than four characters throws
                                // ArgumentOutOfRangeException.
                                string strDescName = Path.GetFileNameWithoutExtension(moduleInfo.DescFilePath);
                                string scannerName = strDescName.Substring(4);
                                if (name == scannerName && oldip == ip)
                                {
                                    byte[] ipbyte = DataHandling.IpStrToByte(newip);
                                    tmpResult[j].host_ip_0 = process.ReverseBytes(BitConverter.ToUInt16(ipbyte, 2));
                                    tmpResult[j].host_ip_1 = process.ReverseBytes(BitConverter.ToUInt16(ipbyte, 0));
                                    bNeedSave = true;
                                }
                                else if (name == moduleInfo.Name && oldip == ip)
                                {
                                    byte[] ipbyte = DataHandling.IpStrToByte(newip);
                                    tmpResult[j].host_ip_0 = process.ReverseBytes(BitConverter.ToUInt16(ipbyte, 2));
                                    tmpResult[j].host_ip_1 = process.ReverseBytes(BitConverter.ToUInt16(ipbyte, 0));
                                    bNeedSave = true;
                                }
                            }
                        }

                        if (bNeedSave)
                        {
                            SaveBackToDataExFile(tmpBlockCount, tname, tmpResult, retMod, process, fileName);  //將inifile新資料寫入               
                        }
                    }
                }
                // The data-exchange dialogs are reloaded even when no file changed, whenever the
                // line has at least one peer file.
                DataMappingFile Temp = DataMappingFile.Temp;
                DataExchangeReload(null, Temp);//成功後將dataexchange dlg清除再讀取正確的值
            }
        }

        /// <summary>
        /// 將此次刪除後的結果回寫到每個內容中.
        /// </summary>
        /// <param name="blockCount"></param>
        /// <param name="fileName"></param>
        /// <param name="saveItem"></param>
        /// <param name="modInfo"></param>
        /// <param name="process"></param>
        /// <param name="version"></param>
        private void SaveBackToDataExFile(int blockCount, string fileName, DataExFwPacket[] saveItem, ModuleInfo modInfo, DataExFileProcess process, string version)
        {
            // Packs each record again and rewrites the whole MAP_DATA key of the given file,
            // replacing what was there.
            IniHelper iniOp = new IniHelper(fileName);

            // With every record removed, the key is written with no data and zero length, which
            // clears it.
            if (blockCount == 0)//所有設定都被刪除時
            {
                iniOp.WriteMultiKey("IO_CONN", "MAP_DATA", null, 0);
                return;
            }

            // The flat output buffer is exactly blockCount records long, and record i starts at
            // byte TOTAL_LENGTH*i.
            byte[] _tmp = new byte[process.deLenthDefine.TOTAL_LENGTH * blockCount];
            byte[][] _nwtmp = new byte[blockCount][];
            for (int i = 0; i < blockCount; ++i)
                {
                    // The verify-code words and the table check byte are zeroed before packing, so
                    // the checksum below is not computed over stale values.
                    saveItem[i].verifyCode = new ushort[2];
                    for (int j = 0; j < 2; ++j)
                    {
                        saveItem[i].verifyCode[j] = 0;
                    }
                    saveItem[i].connTblChk = 0;

                    _nwtmp[i] = process.Pack(saveItem[i], modInfo);    //將目前的結構值整理好; 再將此結構值寫入inifile

                    // The verify code covers every byte except the last two, which are kept for
                    // the LRC.
                    uint verifyCodeVal = process.CalculateVerifyCode(_nwtmp[i], process.deLenthDefine.TOTAL_LENGTH - 2);

                    byte[] _tmpresult = BitConverter.GetBytes(verifyCodeVal);
                    // The four bytes of the 32-bit verify code go into bytes 2 to 5 with the most
                    // significant byte first. Example: on a little-endian machine 0x11223344 is
                    // written as 11 22 33 44.
                    for(int j = 0; j <= 3; j++)
                    {
                        _nwtmp[i][(2 + j)] = _tmpresult[(3 - j)];
                    }

                    // The LRC is computed after the verify code is in place, so it covers the
                    // verify code too. It is stored high byte first in the last two bytes.
                    // Example: 0xABCD is written as AB CD.
                    ushort lrc = process.CalculateLRC(_nwtmp[i], process.deLenthDefine.TOTAL_LENGTH - 2);
                    //將LRC value switch
                    byte _lrcLowB = (byte)(lrc & 0xff);
                    byte _lrcHighB = (byte)((lrc >> 8) & 0xff);
                    _nwtmp[i][process.deLenthDefine.TOTAL_LENGTH - 2] = _lrcHighB;
                    _nwtmp[i][process.deLenthDefine.TOTAL_LENGTH - 1] = _lrcLowB;

                    for (int j = 0; j < process.deLenthDefine.TOTAL_LENGTH; ++j)//將byte[]轉成byte
                    {
                        _tmp[process.deLenthDefine.TOTAL_LENGTH * i + j] = _nwtmp[i][j];
                    }
                }

                // The written length is TOTAL_LENGTH*blockCount, which matches the buffer filled
                // in the loop.
                iniOp.WriteMultiKey("IO_CONN", "MAP_DATA", _tmp, process.deLenthDefine.TOTAL_LENGTH * blockCount);
        }

        /// <summary>
        /// 取得所有連線所有散裝檔 
        /// </summary>
        /// <param name="tconnInfo"> 確定後的目標connInfo </param>
        /// <param name="files"> 回傳的檔案名稱 </param>
        /// <returns> 有回傳任意scanner true, 都沒回傳false </returns>
        private bool CheckIsAdapter(ConnectionInfo tconnInfo, out List<string> files, out List<ModuleInfo> scannerMods, out List<ConnectionInfo> scannerConns)
        {
            // The three output lists are always created, so callers can index them even when false
            // is returned.
            files = new List<string>();
            scannerMods = new List<ModuleInfo>();
            scannerConns = new List<ConnectionInfo>();
            bool retFlag = false;
            int lineid = tconnInfo.LineId;
            List<ConnectionInfo> connList = Operator.GetAllConnectionFromLine(lineid);
            // A line with no connection or only one end has no peer, so false is returned.
            if (connList == null || connList.Count <= 1)
            {
                return false;
            }
            foreach (ConnectionInfo tmpConnInfo in connList)
            {
                // Connections on the node that owns tconnInfo are skipped, so only the peers'
                // files are collected.
                if (tmpConnInfo.NodeId != tconnInfo.NodeId)
                {
                    string tmpName = "";
                    string tmpNameD = "";
                    string devCreateTime = "";
                    string nodeCreateTime = Operator.GetNode(tmpConnInfo.NodeId).CpuModule.CreateTime;
                    ModuleInfo retModule = null;
                    if (tmpConnInfo.ModuleType == ModuleType.CPU)//CPU設備
                    {
                        retModule = Operator.GetCpuModule(tmpConnInfo.NodeId);
                        devCreateTime = ProjectInfo.ProjectPath + "\\" + retModule.CreateTime;
                        tmpName = devCreateTime + "\\" + retModule.CreateTime + "_P" + tmpConnInfo.PortIdx + ".temp";
                        tmpNameD = devCreateTime + "\\" + retModule.CreateTime + "_P" + tmpConnInfo.PortIdx + ".dmp";
                    }
                    else
                    {
                        retModule = Operator.GetModule(tmpConnInfo.NodeId, tmpConnInfo.IsRightModule, tmpConnInfo.SlotIdx, tmpConnInfo.ModuleType);
                        devCreateTime = ProjectInfo.ProjectPath + "\\" + nodeCreateTime;
                        tmpName = devCreateTime + "\\" + retModule.CreateTime + "_P" + tmpConnInfo.PortIdx + ".temp";
                        tmpNameD = devCreateTime + "\\" + retModule.CreateTime + "_P" + tmpConnInfo.PortIdx + ".dmp";
                    }
                    // When both files exist the .temp file is chosen over the .dmp file, and only
                    // one file per connection is added.
                    if (File.Exists(tmpName) || File.Exists(tmpNameD))//存在temp檔時
                    {
                        if (File.Exists(tmpName))
                        {
                            files.Add(tmpName);
                        }
                        else if (File.Exists(tmpNameD))
                        {
                            files.Add(tmpNameD);
                        }
                        // The module and connection are added at the same index as the file, which
                        // keeps the three lists parallel for the callers' loops.
                        scannerMods.Add(retModule);
                        scannerConns.Add(tmpConnInfo);
                        retFlag = true;
                    }
                }
            }
            return retFlag;
        }

        public void ShowOnlineResultFromDataEx(ConnectionInfo conn, bool success, bool isconnected)
        {
            // The result is passed to the network diagram of monitor_nwdeForm, so that form must
            // exist when this is called.
            monitor_nwdeForm.GetNetworkDiagram().UpdateDataExStatus(conn, success, isconnected);
        }



        public void ShowDataExTabOnlineLight(string tabName, Int16 result)
        {
            // Every open data-exchange form receives the tab name and result, and null entries in
            // the list are skipped.
            if (m_nwdeFormList.Count > 0)
            {
                foreach (NWDEForm nwdeFrm in m_nwdeFormList)
                {
                    if (nwdeFrm != null)
                    {
                        nwdeFrm.ChangeTabLights(tabName, result);
                    }
                }
            }
        }



        #endregion DataExchange

        #region 接口IMainSystem_Subject的对象方法

        #region 注册观察者对象
        /// <summary> 注册观察者对象 </summary>
        /// <param name="o"> 观察者 </param>
        /// <returns> 无返回值 </returns>
        public void RegisterObserver(IMainForm_Observer o)
        {
            // Null observers and observers already in the list are ignored, so each one receives
            // every notification only once.
            if (o != null && !this.Observers.Contains(o))
            {
                this.Observers.Add(o);
            }
        }
        #endregion

        #region 删除观察者对象
        /// <summary> 删除观察者对象 </summary>
        /// <param name="o"> 观察者 </param>
        /// <returns> 无返回值 </returns>
        public void RemoveObserver(IMainForm_Observer o)
        {
            // Removing an observer that is not registered does nothing.
            if (o != null && this.Observers.Contains(o)) this.Observers.Remove(o);
        }
        #endregion

        /// <summary> 呼叫上传/下载对话框前置作业 </summary>
        /// <param name="isupload"> 上传/下载状态 </param>
        /// <returns> 无返回值 </returns>
        public void NotifyObservers_BeforeLaunchUpDownForm(bool isupload)
        {
            // Observers are told in the order they registered, and null entries are skipped; this
            // pattern holds for each plain broadcast below.
            foreach (IMainForm_Observer observerObj in Observers)
            {
                if (observerObj != null) observerObj.BeforeLaunchUpDownForm(isupload);
            }
        }

        /// <summary> 呼叫监控对话框前置作业 </summary>
        /// <param name="cancel"> 取消监控 </param>
        /// <returns> 无返回值 </returns>
        public void NotifyObservers_BeforeMonitor(out bool cancel)
        {
            bool cc;

            // The first observer that sets its flag cancels monitoring; the observers after it are
            // not asked.
            foreach (IMainForm_Observer observerObj in Observers)
            {
                if (observerObj != null)
                {
                    observerObj.BeforeMonitor(out cc);

                    if (cc == true)
                    {
                        cancel = true;

                        return;
                    }
                }
            }

            // Cancel is false only when every non-null observer declined to cancel, including the
            // case of an empty list.
            cancel = false;
        }

        /// <summary> 进入监控 </summary>
        /// <returns> 无返回值 </returns>
        public void NotifyObservers_Monitor()
        {
            foreach (IMainForm_Observer observerObj in Observers)
            {
                if (observerObj != null) observerObj.Monitor();
            }
        }

        /// <summary> 结束监控 </summary>
        /// <returns> 无返回值 </returns>
        public void NotifyObservers_UnMonitor()
        {
            foreach (IMainForm_Observer observerObj in Observers)
            {
                if (observerObj != null) observerObj.UnMonitor();
            }
        }

        /// <summary> 储存档案 </summary>
        /// <returns> 无返回值 </returns>
        public void NotifyObservers_SaveToFile()
        {
            foreach (IMainForm_Observer observerObj in Observers)
            {
                if (observerObj != null) observerObj.SaveToFile();
            }
        }

        /// <summary> 关闭MainForm对话框 </summary>
        /// <param name="cancel"> 取消关闭 </param>
        /// <returns> 无返回值 </returns>
        public void NotifyObservers_MainFormClosing(out bool cancel)
        {
            bool cc;

            // As with BeforeMonitor, the first observer that asks to cancel stops the loop and
            // keeps the form open.
            foreach (IMainForm_Observer observerObj in Observers)
            {
                if (observerObj != null)
                {
                    observerObj.MainFormClosing(out cc);

                    if (cc == true)
                    {
                        cancel = true;

                        return;
                    }
                }
            }

            // The form may close only when no observer asked to cancel.
            cancel = false;
        }

        /// <summary> 关闭MainForm对话框后续作业 </summary>
        /// <returns> 无返回值 </returns>
        public void NotifyObservers_MainFormClosed()
        {
        }

        /// <summary> 编译侦测 </summary>
        /// <returns> 无返回值 </returns>
        public void NotifyObservers_Check()
        {
            foreach (IMainForm_Observer observerObj in Observers)
            {
                if (observerObj != null) observerObj.Check();
            }
        }

        /// <summary> 删除 </summary>
        /// <returns> 无返回值 </returns>
        public void NotifyObservers_Delete()
        {
            foreach (IMainForm_Observer observerObj in Observers)
            {
                if (observerObj != null) observerObj.Delete();
            }
        }

        /// <summary> 复制 </summary>
        /// <returns> 无返回值 </returns>
        public void NotifyObservers_Copy()
        {
            foreach (IMainForm_Observer observerObj in Observers)
            {
                if (observerObj != null) observerObj.Copy();
            }
        }

        /// <summary> 贴上 </summary>
        /// <returns> 无返回值 </returns>
        public void NotifyObservers_Paste()
        {
            foreach (IMainForm_Observer observerObj in Observers)
            {
                if (observerObj != null) observerObj.Paste();
            }
        }

        /// <summary> 剪下 </summary>
        /// <returns> 无返回值 </returns>
        public void NotifyObservers_Cut()
        {
            foreach (IMainForm_Observer observerObj in Observers)
            {
                if (observerObj != null) observerObj.Cut();
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer components container is released here, and only when disposing is
            // true; the base form then releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
