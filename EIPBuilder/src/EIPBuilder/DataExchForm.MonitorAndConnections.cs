/*
 * Builds the data-exchange table from the connections that share this form's line, and paints live
 * monitor results onto the grid and the main form. CreateConnections walks the peer connections on
 * the line and appends one EIPBlock per peer, or several for an RTU device list. It then calls
 * OffsetAccumulation so that each block's input and output start addresses follow on from the
 * block before it. CompileConnDuplicate checks a range of blocks for two blocks on one adapter
 * device that use the same connection key. UpdateAfterMonitor may run off the UI thread; it reads
 * two status words per block, colours that block's two grid rows, writes a localized comment, and
 * reports per-connection and overall results to the main form. DeTable.Blocks is the shared state:
 * block i goes with grid rows 2i and 2i+1 and with monitorStatus words 2i and 2i+1.
 */
namespace EIPBuilder
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using DevExpress.XtraEditors;
	using DevExpress.XtraPrinting;
	using DevExpress.XtraTreeList.Columns;
	using Resource;
	using Resx = Resource.Resx;
	using Delta.Communication;

	using EIPBuilder.NetworkNode;
	using EIPBuilder.Utility;
	using EIPBuilder.EIP;

	using MergeCellTreeView;
	using System.Text.RegularExpressions;

	public partial class DataExchForm : DevExpress.XtraEditors.XtraForm
	{
        /// <summary>
        /// monitorStatus holds two words per block: word 2i is the general status and word 2i+1 is
        /// the vendor status, both byte-swapped before use. blockCount sets how many blocks are
        /// read, so the array needs at least 2*blockCount entries. For example, block 2 reads words
        /// 4 and 5 and paints grid rows 4 and 5.
        /// </summary>
        public void UpdateAfterMonitor(UInt16[] monitorStatus, int blockCount)
        {
            // The outer catch covers the singleton lookup and the cross-thread Invoke. The inner
            // catch covers the grid and main-form updates. Both stop MonitorThread on any
            // exception.
            try
            {
                // The processor is fetched by TModuleInfo only to use its ReverseBytes on each
                // status word below.
                DataExFileProcess tcp = DataExFileProcess.GetInstance(this.TModuleInfo);

                // When called from a non-UI thread, the same method is re-entered on the UI thread
                // through the form's synchronous Invoke with the same arguments. Returning right
                // after it keeps the grid from being touched from the wrong thread.
                if (this.DEGridView.InvokeRequired) //IC:For multi-thread to update UI
                {
                    DataExchForm.UpdateAfterMonitorCallBack ucb = new DataExchForm.UpdateAfterMonitorCallBack(UpdateAfterMonitor);
                    this.Invoke(ucb, new object[] { monitorStatus, blockCount });
                    return;
                }

                // Clearing the selection first keeps the selection highlight from hiding the
                // status colours painted below.
                DEGridView.ClearSelection();
                string subDevName = "";
                // The light label is the CPU module name plus a location. A CPU module gets only
                // the port, as in "Name (P1)". Any other module gets rack, slot and port, so rack
                // 1, slot 2, port 0 gives "Name (R1:S2:P0)".
                if (TModuleInfo.Type == ModuleType.CPU)
                {
                    subDevName = TNodeInfo.CpuModule.Name + " (P" + TConnInfo.PortIdx + ")";
                }
                else
                {
                    subDevName = TNodeInfo.CpuModule.Name + " (R" + TModuleInfo.Rack + ":S" + TModuleInfo.Slot + ":P" + TConnInfo.PortIdx + ")";
                }
                // Column positions are looked up by role rather than fixed, so these indexes stay
                // valid if the column order changes.
                int Idx = GetColumnIndex(GVCmtCol.CmtCol_Status);
                int CmtIdx = GetColumnIndex(GVCmtCol.CmtCol_Comment);
                try
                {
                    // Stays true only while every block has general status 1 or 3. With blockCount
                    // 0 the loop never runs, so the success light is shown.
                    bool isGreen = true;
                    for (int i = 0; i < blockCount; i++)
                    {
                        string Err = "";
                        UInt16 Status = tcp.ReverseBytes(monitorStatus[i * 2]);
                        // General status 1 or 3 counts as OK. The OK text goes only on the first
                        // row of the pair, but both rows are coloured green.
                        if (Status == 1 || Status == 3)
                        {
                            //OK
                            DEGridView[Idx, i * 2].Value = "OK";

                            DEGridView[Idx, i * 2].Style.BackColor = Color.Green;
                            DEGridView[Idx, i * 2 + 1].Style.BackColor = Color.Green;
                            DEGridView[Idx, i * 2].Style.ForeColor = Color.White;

                            // An OK block gets an empty comment, which wipes any error text left
                            // from an earlier poll.
                            DEGridView[CmtIdx, i * 2].Value = "";

                        }
                        else
                        {
                            // One failing block is enough to switch the overall light to error
                            // after the loop.
                            isGreen = false;
                            DEGridView[Idx, i * 2].Style.BackColor = Color.Red;
                            DEGridView[Idx, i * 2 + 1].Style.BackColor = Color.Red;
                            DEGridView[Idx, i * 2].Style.ForeColor = Color.White;

                            // On failure, the cell shows the vendor status rather than the general
                            // status.
                            UInt16 vendorStatus = tcp.ReverseBytes(monitorStatus[i * 2 + 1]);
                            // "{0:x}" gives lowercase hex with no padding, so 0x011A shows as
                            // "0x11a" and 0x0100 as "0x100". The resource keys below use four
                            // uppercase digits instead.
                            DEGridView[Idx, i * 2].Value = "0x" + String.Format("{0:x}", vendorStatus);
                            // Each listed vendor status maps to the "IOConnMonitor" resource
                            // string whose key is the same four hex digits. Err starts empty for
                            // each block, so at most one string is appended.
                            switch (vendorStatus)
                            {
                                case 0x0005:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0005");
                                    break;
                                case 0x0100:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0100");
                                    break;
                                case 0x0103:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0103");
                                    break;
                                case 0x0106:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0106");
                                    break;
                                case 0x0107:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0107");
                                    break;
                                case 0x0108:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0108");
                                    break;
                                case 0x0109:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0109");
                                    break;
                                case 0x0110:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0110");
                                    break;
                                case 0x0111:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0111");
                                    break;
                                case 0x0112:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0112");
                                    break;
                                case 0x0113:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0113");
                                    break;
                                case 0x0114:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0114");
                                    break;
                                case 0x0115:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0115");
                                    break;
                                case 0x0116:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0116");
                                    break;
                                case 0x0117:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0117");
                                    break;
                                case 0x0118:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0118");
                                    break;
                                case 0x0119:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0119");
                                    break;
                                case 0x011A:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "011A");
                                    break;
                                case 0x011B:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "011B");
                                    break;
                                case 0x011C:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "011C");
                                    break;
                                case 0x011D:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "011D");
                                    break;
                                case 0x011E:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "011E");
                                    break;
                                case 0x011F:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "011F");
                                    break;
                                case 0x0120:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0120");
                                    break;
                                case 0x0121:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0121");
                                    break;
                                case 0x0122:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0122");
                                    break;
                                case 0x0123:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0123");
                                    break;
                                case 0x0124:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0124");
                                    break;
                                case 0x0125:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0125");
                                    break;
                                case 0x0126:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0126");
                                    break;
                                case 0x0127:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0127");
                                    break;
                                case 0x0128:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0128");
                                    break;
                                case 0x0129:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0129");
                                    break;
                                case 0x012A:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "012A");
                                    break;
                                case 0x012B:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "012B");
                                    break;
                                case 0x012C:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "012C");
                                    break;
                                case 0x012D:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "012D");
                                    break;
                                case 0x012E:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "012E");
                                    break;
                                case 0x012F:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "012F");
                                    break;
                                case 0x0130:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0130");
                                    break;
                                case 0x0131:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0131");
                                    break;
                                case 0x0132:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0132");
                                    break;
                                case 0x0134:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0134");
                                    break;
                                case 0x0135:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0135");
                                    break;
                                case 0x0136:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0136");
                                    break;
                                case 0x0137:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0137");
                                    break;
                                case 0x0138:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0138");
                                    break;
                                case 0x0139:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0139");
                                    break;
                                case 0x0203:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0203");
                                    break;
                                case 0x0204:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0204");
                                    break;
                                case 0x0205:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0205");
                                    break;
                                case 0x0206:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0206");
                                    break;
                                case 0x0207:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0207");

                                    break;
                                case 0x0301:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0301");

                                    break;
                                case 0x0302:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0302");

                                    break;
                                case 0x0303:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0303");

                                    break;
                                case 0x0304:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0304");

                                    break;
                                case 0x0305:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0305");

                                    break;
                                case 0x0306:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0306");

                                    break;
                                case 0x0311:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0311");

                                    break;
                                case 0x0312:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0312");

                                    break;
                                case 0x0315:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0315");

                                    break;
                                case 0x0316:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0316");

                                    break;
                                case 0x0317:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0317");

                                    break;
                                case 0x0318:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0318");

                                    break;
                                case 0x0319:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0319");

                                    break;
                                case 0x031A:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "031A");

                                    break;
                                case 0x031B:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "031B");

                                    break;
                                case 0x031C:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "031C");

                                    break;
                                case 0x031D:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "031D");

                                    break;
                                case 0x031E:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "031E");

                                    break;
                                case 0x031F:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "031F");

                                    break;
                                case 0x0800:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0800");

                                    break;
                                case 0x0810:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0810");

                                    break;
                                case 0x0811:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0811");

                                    break;
                                case 0x0812:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0812");

                                    break;
                                case 0x0813:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0813");

                                    break;
                                case 0x0814:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "0814");
                                    break;
                                case 0xFFFF:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "FFFF");
                                    break;
                                case 0xFFFE:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "FFFE");
                                    break;
                                case 0xFFFD:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "FFFD");
                                    break;
                                case 0xFFFC:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "FFFC");
                                    break;
                                case 0xFFFA:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "FFFA");
                                    break;
                                case 0xFFF4:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "FFF4");
                                    break;
                                case 0xFFF3:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "FFF3");
                                    break;
                                case 0xFFEB:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "FFEB");
                                    break;
                                case 0xFFEA:
                                    Err += Resx.MultiLanguage.GetString("IOConnMonitor", "FFEA");
                                    break;
                                // A vendor status not listed leaves Err empty. The cell still
                                // shows the hex value, but the comment cell is cleared.
                                default:
                                    break;
                            }
                            // The comment goes only on the first row of the block's pair.
                            DEGridView[CmtIdx, i * 2].Value = Err;
                        }

                        // Only blocks not marked UserDefine are tied back to a connection drawn on
                        // the main form. User-defined blocks update the grid only.
                        if (!this.DeTable.Blocks[i].UserDefine)
                        {
                            bool exist = false;
                            ConnectionInfo CIInfo = null;
                            // The connection is found by matching the block's adapter device name
                            // against the name of the module behind each connection to the block's
                            // IP address. The first match wins.
                            List<ConnectionInfo> connList = TEipOp.GetAllConnectionFromIP(this.DeTable.Blocks[i].IpAddress);
                            foreach (ConnectionInfo CI in connList)
                            {
                                ModuleInfo mod = TEipOp.GetModule(CI.NodeId, CI.IsRightModule, CI.SlotIdx, CI.ModuleType);
                                if (this.DeTable.Blocks[i].AdapterDeviceName == mod.Name)
                                {
                                    exist = true;
                                    CIInfo = CI;
                                    break;
                                }
                            }

                            // When no drawn connection matches, a message box is shown and the
                            // method returns. The remaining blocks, the grid refresh and the
                            // overall light are then not processed in this call.
                            if (!exist)
                            {
                                DevExpress.XtraEditors.XtraMessageBox.Show("BUG 找不到圖上對應的connection");
                                return;
                            }
                            // Each matched connection is first shown with (true, false). It is
                            // then shown again with a flag pair chosen by the status: (true, true)
                            // for OK, (false, false) for vendor status 0x0203 or 0x0204, and
                            // (false, true) for any other failure.
                            TMainForm.ShowOnlineResultFromDataEx(CIInfo, true, false);

                            if (Status == 1 || Status == 3)
                            {
                                TMainForm.ShowOnlineResultFromDataEx(CIInfo, true, true);
                            }
                            else
                            {
                                // The vendor word is read again here because the vendorStatus in
                                // the colouring branch is scoped to that branch.
                                UInt16 vendorStatus = tcp.ReverseBytes(monitorStatus[i * 2 + 1]);
                                if (vendorStatus == 0x0203 || vendorStatus == 0x0204)
                                {
                                    TMainForm.ShowOnlineResultFromDataEx(CIInfo, false, false);
                                }
                                else
                                {
                                    TMainForm.ShowOnlineResultFromDataEx(CIInfo, false, true);
                                }
                            }
                        }
                    }
                    // A single refresh after the loop repaints every changed cell at once.
                    DEGridView.Refresh();

                    // The form's own connection is always reported as (true, true), whatever the
                    // block results.
                    TMainForm.ShowOnlineResultFromDataEx(TConnInfo, true, true);

                    if (isGreen)
                    {
                        TMainForm.ShowDataExTabOnlineLight(subDevName, UIDefine.LIGHT_SUCCESS);
                    }
                    else
                    {
                        TMainForm.ShowDataExTabOnlineLight(subDevName, UIDefine.LIGHT_ERROR);
                    }

                }
                catch (System.Exception UpdateAfterMonitorException)
                {
                    // Stopping the monitor thread here keeps it from calling back again into a
                    // form that has just failed to update.
                    Console.WriteLine(UpdateAfterMonitorException.ToString());
                    this.MonitorThread.Abort();
                }
            }
            catch (Exception)
            {
                this.MonitorThread.Abort();
                return;
            }

        }

        /// <summary>
        /// dgvEndEdit is true only while EndEdit runs, so code that checks it during the events
        /// EndEdit raises can tell this commit apart from a user-driven one.
        /// </summary>
        public void DataGridViewEndEdit()
        {
            this.dgvEndEdit = true;
            this.DEGridView.EndEdit();
            this.dgvEndEdit = false;           
        }

		/// <summary>
		/// Appends a block to DeTable.Blocks for each peer connection on the form's line, then
		/// chains the start addresses. Returns false when the line holds only this form's own
		/// connection, or when FindModule fails for any peer. In that second case blocks added for
		/// earlier peers stay in the list and OffsetAccumulation is not run.
		/// </summary>
		private bool CreateConnections()
		{
            DataExFileProcess tcp = DataExFileProcess.GetInstance(this.TModuleInfo);

			int lineId = this.TConnInfo.LineId;
			// Every connection on the line is returned, including the one this form belongs to.
			List<ConnectionInfo> connList = this.TEipOp.GetAllConnectionFromLine(lineId);
            // A count of one means the only connection is this form's own, so there is nothing to
            // build.
            if (connList.Count == 1) //remove himself
            {
                return false;
            }
			// Only ordinary (non-RTU) blocks raise this count, so RTU blocks never use up
			// MaxConnCount. The count is also passed to SetData as the block's connection index.
			int SoftwareConnCount = 0;
			foreach (ConnectionInfo CI in connList)
			{
				// Stops as soon as MaxConnCount ordinary blocks have been added. A MaxConnCount of
				// 0 ends the loop before any block is made.
				if (SoftwareConnCount == this.MaxConnCount)
                    break;

				// Connections from this form's own node are skipped so that the module never
				// exchanges data with itself.
				if (CI.NodeId == this.TConnInfo.NodeId)
					continue;

				string PLCIp = DataHandling.IpUintToStr(CI.PortIPAddr);
				string subDevName = "";
				string ErrorMsg = "";
				string edsName = "";
				string adp_comment = "";
				string edsPath = "";
				bool isExpansionModule = true;
				int rtu_node_id = -1;
				ConnectionInfo CIInfo = null;
				// FindModule resolves the peer by its IP and fills the ref outputs. subDevName
				// marks an RTU, isExpansionModule picks the RTU source, adp_comment names the RIO
				// folder, edsPath selects the matching device, and CIInfo gives the node id.
				if (!FindModule(null, PLCIp, ref subDevName, ref ErrorMsg, ref edsName, ref rtu_node_id, ref isExpansionModule, ref adp_comment, ref CIInfo, ref edsPath))
				{
                    //fail
                    return false;
				}
				else
				{
					// For an RTU peer, the device list comes either from the RIO hardware file
					// (expansion module) or from the main form's config-edit dictionary. One block
					// is then added per qualifying device.
					if (subDevName == "RTU")
					{
						List<AHRTUDevice> mergeRTUFromRIOFile = new List<AHRTUDevice>();
						if (isExpansionModule)
						{
							ConnectionEds edsRTU = new ConnectionEds();
							// The RTU index built from the EDS path is the key under which
							// UpdateRTUListFromFile stores the device list in dataExchRTU.RTUDic.
							UInt16 nRTUKey = (UInt16)edsRTU.CreateRTUIndex(edsPath);

							dataExchRTU.UpdateRTUListFromFile(nRTUKey, adp_comment);
							mergeRTUFromRIOFile = dataExchRTU.RTUDic[nRTUKey];
						}
						else
						{
							// May return null when the node has no entry. The null check further
							// down then skips the per-device blocks.
							mergeRTUFromRIOFile = CreateRTUFromConfigEdit(CIInfo.NodeId);
						}

						// The device list is loaded before this check, but on this module type no
						// RTU block is added and the loop goes on to the next peer.
						if (EIPCommon.IsAH10EN(this.TModuleInfo.DeltaModuleId))
						{
							DevExpress.XtraEditors.XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("IOConn", "NOT_SUPPORT"));
							continue;
						}

						if (isExpansionModule)
						{
							EIPBlock RTUBlock = new EIPBlock();
							// The block is added before SetData because SetData receives the
							// Blocks list. On failure, RemoveAt(Count - 1) undoes exactly this
							// Add.
							this.DeTable.Blocks.Add(RTUBlock);
							if (!RTUBlock.SetData(PLCIp, 5, true, this.TConnInfo, this.TEipOp, this.TModuleInfo, SoftwareConnCount, this.DeTable.Blocks, true))
							{
								this.DeTable.Blocks.RemoveAt(this.DeTable.Blocks.Count - 1);
							}
							else
							{
								//update RTU name
								string filePath = ProjectInfo.ProjectPath + "\\" + adp_comment + "\\RIO.dlhw";
								// On success, the block is updated from the RIO.dlhw file in the
								// project folder named by adp_comment, using the device list read
								// above.
								UpdateDeltaRTUConn.UpdateConnFromHWConfig(ref RTUBlock, filePath, mergeRTUFromRIOFile);
							}
						}

						if (mergeRTUFromRIOFile != null && mergeRTUFromRIOFile.Count > 0)
						{
							// Each device flagged isAIO gets its own block, and the device itself
							// is passed to SetData with the flag false.
							if (mergeRTUFromRIOFile.Exists(x => x.isAIO == true))
							{

								foreach (AHRTUDevice RTU in mergeRTUFromRIOFile)
								{
									if (RTU.isAIO)
									{
										EIPBlock RTUBlock = new EIPBlock();
										this.DeTable.Blocks.Add(RTUBlock);
										if (!RTUBlock.SetData(PLCIp, 5, true, this.TConnInfo, this.TEipOp, this.TModuleInfo, SoftwareConnCount, this.DeTable.Blocks,
                                                              false, RTU))
										{
											this.DeTable.Blocks.RemoveAt(this.DeTable.Blocks.Count - 1);
										}
									}
								}
							}


							// For a non-expansion RTU, devices are split by EDS path. Devices
							// matching the peer's EDS path get a positioned block, and every other
							// device gets a block built from the device itself.
							if (!isExpansionModule)
							{
								if (mergeRTUFromRIOFile.Exists(x => x.EDSPathName == edsPath))
								{
									foreach (AHRTUDevice RTU in mergeRTUFromRIOFile)
									{
										if (RTU.EDSPathName == edsPath)
										{
											EIPBlock RTUBlock = new EIPBlock();
											this.DeTable.Blocks.Add(RTUBlock);
											if (!RTUBlock.SetData(PLCIp, 5, true, this.TConnInfo, this.TEipOp, this.TModuleInfo, SoftwareConnCount, this.DeTable.Blocks, true))
											{
												this.DeTable.Blocks.RemoveAt(this.DeTable.Blocks.Count - 1);
											}
											else
											{
												// A positioned block takes Position 1, the device's
												// slot, and its chassis EDS path without the
												// extension.
												RTUBlock.Position = 1;
												RTUBlock.Slot = RTU.Slot;
												RTUBlock.Chassis = RTU.ChassisEdsPathWithoutExtension;

												ConnectionEds edsBlock = new ConnectionEds();
												// When the EDS says the port address is one less
												// than the slot, slot 3 gives Port_Addr 2. Slot 0 is
												// held at 0 so that the UInt16 cast never wraps
												// below zero.
												if (edsBlock.PortAddrMinusOne(RTUBlock.AdapterEdsName, RTUBlock.ConnectionKey, RTUBlock.RTUEdsName))
												{
													if (RTU.Slot == 0)
													{
														RTUBlock.Port_Addr = 0;
													}
													else
													{
														RTUBlock.Port_Addr = (UInt16)(RTU.Slot - 1);
													}
												}
												else
												{
													// Otherwise, Port_Addr equals the slot, so slot 3
													// gives 3.
													RTUBlock.Port_Addr = (UInt16)RTU.Slot;
												}
											}
										}
										else
										{
											EIPBlock RTUBlock = new EIPBlock();
											this.DeTable.Blocks.Add(RTUBlock);
											if (!RTUBlock.SetData(PLCIp, 5, true, this.TConnInfo, this.TEipOp, this.TModuleInfo, SoftwareConnCount, this.DeTable.Blocks,
                                                                  false, RTU))
											{
												this.DeTable.Blocks.RemoveAt(this.DeTable.Blocks.Count - 1);
											}
										}
									}
								}
							}
						}
					}
					else
					{
						// A non-RTU peer gets a single block. Only a successful SetData counts it
						// toward MaxConnCount.
						EIPBlock SoftwareConnBlock = new EIPBlock();
						this.DeTable.Blocks.Add(SoftwareConnBlock);
						if (!SoftwareConnBlock.SetData(PLCIp, 5, true, this.TConnInfo, this.TEipOp, this.TModuleInfo, SoftwareConnCount, this.DeTable.Blocks))
						{
							this.DeTable.Blocks.RemoveAt(this.DeTable.Blocks.Count - 1);
						}
						else
						{
							SoftwareConnCount++;
						}
					}
				}
			}

            // Starts at index 1 so that block 0 keeps its own addresses and every later block
            // follows on from its predecessor. With an empty or one-block list, count is 0 or less
            // and nothing changes.
            this.OffsetAccumulation(1, this.DeTable.Blocks.Count - 1);
			return true;
		}

		/// <summary>
		/// Returns the list stored in TMainForm.UpdateDataEx.RTUDic for the node, not a copy, so
		/// later changes to it show up in that dictionary. A missing key or any other exception
		/// returns null.
		/// </summary>
		private List<AHRTUDevice> CreateRTUFromConfigEdit(int nodeId)
		{
			try
			{
				List<AHRTUDevice> ah = new List<AHRTUDevice>();

				ah = TMainForm.UpdateDataEx.RTUDic[nodeId];

				return ah;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Checks the count blocks starting at blockIndex for two blocks on the same adapter device
		/// that use the same connection key. Blocks with an empty EDS name or a general-device EDS
		/// are ignored. The scan goes through the whole range even after a duplicate is found, and
		/// only returns true or false.
		/// </summary>
		private bool CompileConnDuplicate(int blockIndex, int count)
		{
			//Check duplicate connection
			bool isDuplicated = false;
			ConnectionEds ced = new ConnectionEds();
			// Maps each adapter device name to every connection key of its EDS, each flagged true
			// once a block has used it.
			Dictionary<string, Dictionary<string, bool>> connKeyChk = new Dictionary<string, Dictionary<string, bool>>();
			for (int i = blockIndex; i < blockIndex + count; i++)
			{
				string devName = this.DeTable.Blocks[i].AdapterDeviceName;
				List<string> edsConnKeys = new List<string>();
				edsConnKeys.Clear();
				string edsName = this.DeTable.Blocks[i].AdapterEdsName;
				if ((!EIPCommon.IsGeneralDevice(edsName)) && !string.IsNullOrEmpty(edsName))
				{
					bool isBitWise = false;
					ced.GetAllConnectionKey(DeTable.Blocks[i].AdapterEdsName, ref edsConnKeys, isBitWise);
					
					// The first block of a device seeds the map with all of its EDS keys set to
					// false and then marks its own key. For example, device A with keys K1 and K2,
					// and blocks A/K1, A/K2, A/K1, flags the third block as a duplicate.
					if (!connKeyChk.ContainsKey(devName))
					{
						Dictionary<string, bool> newEdsConn = new Dictionary<string, bool>();
						foreach (string key in edsConnKeys)
							newEdsConn.Add(key, false);

						// When the block's key is not among its EDS keys, a message is shown and
						// the device is still registered with every key false.
						if (!newEdsConn.ContainsKey(DeTable.Blocks[i].ConnectionKey))
						{
							DevExpress.XtraEditors.XtraMessageBox.Show("BUG connection is not exist!");
						}
						else
						{
							newEdsConn[DeTable.Blocks[i].ConnectionKey] = true;
						}

						connKeyChk.Add(devName, newEdsConn);
						continue;
					}

					// Later blocks of the same device are checked against the first block's key
					// set. A key missing from that set throws KeyNotFoundException from the
					// indexer.
					Dictionary<string, bool> currConn = connKeyChk[devName];
					if (currConn[DeTable.Blocks[i].ConnectionKey] == false)//No this connection key
					{
						currConn[DeTable.Blocks[i].ConnectionKey] = true;
						connKeyChk[devName] = currConn;
					}
					else//Exist this connection key
					{
						isDuplicated = true;
					}
				}
			}
			return isDuplicated;
		}

		/// <summary>
		/// Sets each block's input and output start address to the previous block's address plus
		/// half of the previous block's read or write amount. The amounts are halved with integer
		/// division, so an odd amount drops its remainder. Each step reads Blocks[i - 1], so the
		/// blocks must be processed in ascending order, and blockIndex must be at least 1.
		/// </summary>
		private void OffsetAccumulation(int blockIndex, int count)
		{
			//the first item from ESI didn't define start address
			if (blockIndex == 0)
				return;

            // Matches strings made only of decimal digits. It is used to tell plain numeric
            // addresses apart and to find where an area prefix ends.
            Regex m = new Regex(@"^\d+$");
            // On this module type, addresses are plain numbers. For example, a previous InAddress
            // of "100" with ReadAmount 20 gives "110", and a previous address that is not all
            // digits resets the next one to "0".
            if (EIPCommon.IsAH10EN(this.TModuleInfo.DeltaModuleId))
            {
                for (int i = blockIndex; i < blockIndex + count; i++)
                {
                    // RTU blocks with VendCode 799 keep their addresses. The next block still
                    // builds on the skipped block's own addresses.
                    if (DeTable.Blocks[i].isRTUConn && DeTable.Blocks[i].VendCode == 799)
                    {
                        continue;
                    }

                    if (!m.IsMatch(DeTable.Blocks[i - 1].InAddress))
                    {
                        DeTable.Blocks[i].InAddress = "0";
                    }
                    else
                    {
                        // Convert.ToUInt16 throws when a value does not fit in 0 to 65535. The sum
                        // is an int, so the result can go above 65535 without wrapping.
                        DeTable.Blocks[i].InAddress = (Convert.ToUInt16(DeTable.Blocks[i - 1].InAddress) + (Convert.ToUInt16(DeTable.Blocks[i - 1].ReadAmount) / 2)).ToString();
                    }

                    if (!m.IsMatch(DeTable.Blocks[i - 1].OutAddress))
                    {
                        DeTable.Blocks[i].OutAddress = "0";
                    }
                    else
                    {
                        DeTable.Blocks[i].OutAddress = (Convert.ToUInt16(DeTable.Blocks[i - 1].OutAddress) + (Convert.ToUInt16(DeTable.Blocks[i - 1].WriteAmount) / 2)).ToString();
                    }
                }
            }
            else
            {
                // On other modules, addresses carry an area prefix of one or two characters in
                // front of the number. An address that IsValidInOutAddress rejects for the given
                // word count resets the next address to "D0".
                for (int i = blockIndex; i < blockIndex + count; i++)
                {
                    if (DeTable.Blocks[i].isRTUConn && DeTable.Blocks[i].VendCode == 799)
                    {
                        continue;
                    }

                    if (!IsValidInOutAddress(DeTable.Blocks[i - 1].InAddress, Convert.ToUInt16(DeTable.Blocks[i - 1].ReadAmount) / 2, true))
                    {
                        DeTable.Blocks[i].InAddress = "D0";
                    }
                    else
                    {
                        string prevInAddr = DeTable.Blocks[i - 1].InAddress;
                        string addr_Area = "";
                        string addr_NO = "";
                        // When everything after the first character is digits, the prefix is one
                        // character; otherwise it is two. For example, "D100" splits into "D" and
                        // "100", and "AB20" splits into "AB" and "20".
                        if (!m.IsMatch(prevInAddr.Substring(1, prevInAddr.Length - 1)))
                        {
                            addr_Area = prevInAddr.Substring(0, 2);
                            addr_NO = prevInAddr.Substring(2, prevInAddr.Length - 2);
                        }
                        else
                        {
                            addr_Area = prevInAddr.Substring(0, 1);
                            addr_NO = prevInAddr.Substring(1, prevInAddr.Length - 1);
                        }

                        // The prefix is kept and the number is advanced. For example, "D100" with
                        // ReadAmount 8 gives "D104".
                        DeTable.Blocks[i].InAddress = addr_Area + ((Convert.ToUInt16(DeTable.Blocks[i - 1].ReadAmount) / 2) + Convert.ToUInt16(addr_NO)).ToString();
                    }

                    // Output addresses follow the same steps as the input addresses, using
                    // WriteAmount and passing false to IsValidInOutAddress.
                    if (!IsValidInOutAddress(DeTable.Blocks[i - 1].OutAddress, Convert.ToUInt16(DeTable.Blocks[i - 1].WriteAmount) / 2, false))
                    {
                        DeTable.Blocks[i].OutAddress = "D0";
                    }
                    else
                    {
                        string prevOutAddr = DeTable.Blocks[i - 1].OutAddress;
                        string addr_Area = "";
                        string addr_NO = "";
                        if (!m.IsMatch(prevOutAddr.Substring(1, prevOutAddr.Length - 1)))
                        {
                            addr_Area = prevOutAddr.Substring(0, 2);
                            addr_NO = prevOutAddr.Substring(2, prevOutAddr.Length - 2);
                        }
                        else
                        {
                            addr_Area = prevOutAddr.Substring(0, 1);
                            addr_NO = prevOutAddr.Substring(1, prevOutAddr.Length - 1);
                        }

                        // For example, a previous OutAddress "D200" with WriteAmount 6 gives
                        // "D203".
                        DeTable.Blocks[i].OutAddress = addr_Area + ((Convert.ToUInt16(DeTable.Blocks[i - 1].WriteAmount) / 2) + Convert.ToUInt16(addr_NO)).ToString();
                    }
                }

            }


		}
	}
}
