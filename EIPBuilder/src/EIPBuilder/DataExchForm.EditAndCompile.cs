/*
 * Validates and applies edits made in the data-exchange grid, where each connection block owns an
 * input row (even) and an output row (odd), and a blank pair at the bottom starts a new block.
 * DEGridView_CellEndEdit runs the column-specific checks and asks FindModule what the edited IP
 * belongs to. It then sends plain connections to CreateNewConnection and RTUs to
 * CreateRTUDataMappingTable, which adds a head block plus one block per device.
 * CreateNewConnection stores the value through DataToSwStruct and SetData, places RTU heads in
 * their chassis, grows the grid and runs Compile on that block; Compile colours bad addresses and
 * gathers per-block error text. These methods share DeTable.Blocks, DEGridView and MaxConnCount,
 * with row / 2 as the block index throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using EIPBuilder.Utility;
using EIPBuilder.EIP;

namespace EIPBuilder
{
    public partial class DataExchForm : XtraForm
    {
        #region Grid View Event Section

        /// <summary>
        /// Handles the end of a cell edit. Block i sits on rows 2i and 2i+1, and the last two rows
        /// are the blank pair with no block yet. A rejected value on an existing block leads to
        /// AddDataToTable(row / 2, 1) and a return. In the blank pair the handler returns without
        /// that call.
        /// </summary>
        private void DEGridView_CellEndEdit(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // While isDeleting is set, no validation or block creation runs for this edit.
            if (isDeleting)
            {
                return;
            }

            // When dgvEndEdit is set, an empty block list or an edit in the bottom blank pair ends
            // the handler before any validation.
            if (dgvEndEdit)
            {
                if (DeTable.Blocks.Count == 0 || e.RowIndex == DEGridView.Rows.Count - 1 || e.RowIndex == DEGridView.Rows.Count - 2)
                {
                    return;
                }
            }

            // RW checkbox
            if (e.ColumnIndex == GetColumnIndex(ColumnInfo.Tag))
            {
                // Ending an edit in the Tag (RW checkbox) column changes nothing here.
                return;
            }

            // A null value is never stored. Outside the blank pair, AddDataToTable is called for
            // the edited block before returning.
            if(DEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value == null)
            {
                if (e.RowIndex != DEGridView.Rows.Count - 1 && e.RowIndex != DEGridView.Rows.Count - 2)
                {
                    AddDataToTable(e.RowIndex / 2 /*Value is block index*/, 1);
                }
                return;
            }
            string enteredValue = DEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
            // An empty string is turned away exactly like null, so clearing a cell never reaches
            // SetData.
            if (enteredValue == "")
            {
                if (e.RowIndex != DEGridView.Rows.Count - 1 && e.RowIndex != DEGridView.Rows.Count - 2)
                {
                    AddDataToTable(e.RowIndex / 2 /*Value is block index*/, 1);
                }
                return;
            }

            // colProperty tells what the column means, read from the UI definition by column
            // index, and picks which rule below applies.
            short colProperty = DeTable.TheUIDefine.Columns[e.ColumnIndex].ColProperty;
            // Tag identifiers are checked only for an existing block in tag mode (UseTag "1"). The
            // name must pass CheckTagVariableRule and must not match the TagName of any block with
            // the same IP, compared without regard to case.
            if (colProperty == (int)NetworkNode.ConstantValues.TAG_N_IDENTIFIER && CheckUseTag(e.RowIndex))
            {
               
                if (!DataHandling.CheckTagVariableRule(enteredValue))
                {
                    if (e.RowIndex != DEGridView.Rows.Count - 1 && e.RowIndex != DEGridView.Rows.Count - 2)
                    {
                        AddDataToTable(e.RowIndex / 2 /*Value is block index*/, 1);
                    }
                    return;
                }
                else if (!CheckRwAddressDuplicate(DeTable.Blocks[e.RowIndex / 2], enteredValue))
                {
                    if (e.RowIndex != DEGridView.Rows.Count - 1 && e.RowIndex != DEGridView.Rows.Count - 2)
                    {
                        AddDataToTable(e.RowIndex / 2 /*Value is block index*/, 1);
                    }
                    return;
                }
            }
            else if(colProperty == (int)NetworkNode.ConstantValues.LENGTH &&!CheckLengthRule(e.RowIndex,enteredValue))
            {
                if (e.RowIndex != DEGridView.Rows.Count - 1 && e.RowIndex != DEGridView.Rows.Count - 2)
                {
                    AddDataToTable(e.RowIndex / 2 /*Value is block index*/, 1);
                }
                return;
            }
            // T addr only need to check when change slave
            else if (colProperty == (int)NetworkNode.ConstantValues.TADDR && e.RowIndex / 2 < DeTable.Blocks.Count &&
                DeTable.Blocks[e.RowIndex / 2].UseTag == "1" && e.RowIndex % 2 == 0)
            {
                // In tag mode, the even row's T address column holds a slave tag key. The key is
                // refused with a warning when another block already uses that key's address as its
                // InAddress.
                bool isntDuplicate = CheckDuplicateTag(e.RowIndex, enteredValue);
                if (!isntDuplicate)
                {
                    // The address shown in the warning comes from the same key lookup that
                    // CheckDuplicateTag just made.
                    string tAddr = DataExchTag.SlaveDataExchTagDic[enteredValue].Address;
                    XtraMessageBox.Show(
                        Resource.Resx.MultiLanguage.GetString("IOConn", "Duplicate")
                        + "\n"
                        + Resource.Resx.MultiLanguage.GetString("IOConn", "Identifiers") + ": " + enteredValue
                        + "\n"
                        + Resource.Resx.MultiLanguage.GetString("IOConn", "ADDRESS") + ": " + tAddr
                        , "EIP Builder"
                        , MessageBoxButtons.OK
                        , MessageBoxIcon.Warning);

                    AddDataToTable(e.RowIndex / 2 /*Value is block index*/, 1);
                    return;
                }

            }

            // An edit in the blank pair would add a block. So when Blocks.Count already equals
            // MaxConnCount, the user is told the upper bound is reached and nothing is created.
            if (e.RowIndex == DEGridView.Rows.Count - 1 || e.RowIndex == DEGridView.Rows.Count - 2)
            {
                // If create MaxConnCount, last row will not be processed
                if (MaxConnCount == DeTable.Blocks.Count)
                {
                    XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("IOConn", "UPPER_BOUND"));

                    // Station address and property 13 cells keep what was typed. In any other
                    // column the typed value is removed so the blank pair stays empty.
                    switch (colProperty)
                    {
                        case (int)NetworkNode.ConstantValues.STATION_ADDRESS:
                        case 13:
                            { }
                            break;
                        default:
                            DEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = null;
                            break;
                    }
                    return;
                }
            }

            // FindModule fills these locals through ref parameters. stationAdd, IS_NETWORK_NODE,
            // connectionIndex, RTUCreateTime and tpUnit then decide between the RTU path and the
            // plain path.
            bool IS_NETWORK_NODE = true;
            string stationAdd = "";
            string ip = "";

            //station address browse define and set..
            string browseDefine = "";
            string tempWriteAddress = "";
            int connectionIndex = -1;
            NetworkNode.ConnectionInfo connInfo = null;
            string RTUCreateTime = "";
            string tpUnit = "";

            try
            {
                // An IP edit on an existing user-defined block must be a valid IP and must not
                // equal any connection IP already on this line. Non-user-defined blocks and the
                // blank pair take the IP as typed.
                if (colProperty == (int)NetworkNode.ConstantValues.IP_ADDRESS)
                {
                    if (e.RowIndex / 2 < DeTable.Blocks.Count)
                    {
                        if (DeTable.Blocks[e.RowIndex / 2].UserDefine)
                        {
                            if (DataHandling.IsValidateIp(enteredValue) && CheckKeyInIpAddressNoDuplicate(enteredValue))
                            {
                                    ip = enteredValue;
                            }
                            else
                            {
                                AddDataToTable(e.RowIndex / 2 /*Value is block index*/, 1);
                                return;
                            }
                        }
                        else
                        {
                            ip = enteredValue;
                        }
                    }
                    else
                    {
                        ip = enteredValue;
                    }
                }
                else
                {
                    // For other columns, the edited block's stored IP is used. With no blocks at
                    // all, ip stays empty.
                    if (DeTable.Blocks.Count != 0)
                    {
                        ip = DeTable.Blocks[e.RowIndex / 2].IpAddress;
                    }
                }
            }
            catch (Exception ex)
            {
                //Comes from user input error ip
                AddDataToTable(e.RowIndex / 2 /*Value is block index*/, 1);
                return;
            }
            // FindModule looks up the module for this IP and writes its results back into the ref
            // locals. A stationAdd of "RTU" selects the RTU path.
            FindModule(null, ip, ref stationAdd, ref browseDefine, ref tempWriteAddress, ref connectionIndex, ref IS_NETWORK_NODE, ref RTUCreateTime, ref connInfo, ref tpUnit);


            bool createRTUConnection = true;
            List<AHRTUDevice> RTUHWDic = new List<AHRTUDevice>();
            // For an RTU, the device list comes from the RTU file list when IS_NETWORK_NODE is
            // set. That list is keyed by a UInt16 index built from tpUnit and refreshed from
            // RTUCreateTime first. Otherwise the list comes from the edit-session configuration
            // for connectionIndex.
            if (stationAdd == "RTU")
            {
                if (IS_NETWORK_NODE)
                {
                    ConnectionEds tempConnEds = new ConnectionEds();
                    UInt16 RTUConnIndex = (UInt16)tempConnEds.CreateRTUIndex(tpUnit);

                    dataExchRTU.UpdateRTUListFromFile(RTUConnIndex, RTUCreateTime);
                    RTUHWDic = dataExchRTU.RTUDic[RTUConnIndex];
                }
                else
                {
                    RTUHWDic = CreateRTUFromConfigEdit(connectionIndex);
                }

                // Modules recognised by IsAH10EN cannot take RTU connections. The check runs after
                // the device list is built, and it stops before anything is added.
                if (EIPCommon.IsAH10EN(TModuleInfo.DeltaModuleId))
                {
                    XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("IOConn", "NOT_SUPPORT"));
                    return;
                }

                // IS_NETWORK_NODE is passed as isDeltaRTU and tpUnit as edsPath. A network-node
                // RTU therefore gets its head block created first. A configured RTU gets its head
                // created when the device with that EDS path is reached.
                CreateRTUDataMappingTable(e.RowIndex, enteredValue, e.ColumnIndex, colProperty, createRTUConnection,
                    connectionIndex, IS_NETWORK_NODE, RTUCreateTime, RTUHWDic, tpUnit);
            }
            else
            {
                // A plain connection on a new row adds exactly one block, so it must fit one more
                // under MaxConnCount.
                if (e.RowIndex / 2 >= DeTable.Blocks.Count && DeTable.Blocks.Count + 1 > MaxConnCount)
                {
                    // Example: with MaxConnCount 8 and 8 blocks, typing in the blank pair stops
                    // here. Edits to existing blocks (row / 2 < Count) are never limited.
                    XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("IOConn", "EXCEED_MAX"));
                    return;
                }

                // A false createRTUConnection selects the plain SetData overload in
                // DataToSwStruct, and no device is passed.
                createRTUConnection = false;
                CreateNewConnection(e.RowIndex, enteredValue, e.ColumnIndex, colProperty,
                    createRTUConnection, null, RTUHWDic, RTUCreateTime);
            }

            // Any edit that gets this far marks the project as changed, whether or not the block
            // accepted the value.
            ProjectInfo.IsOperated = true;
        }

        /// <summary>
        /// Returns false when the typed IP text equals, as a string, the text form of any
        /// connection IP on the current line (TConnInfo.LineId). Other blocks of this grid are
        /// included only through that list.
        /// </summary>
        private bool CheckKeyInIpAddressNoDuplicate(string enteredValue)
        {
            List<string> existIpAddr = new List<string>();
            List<NetworkNode.ConnectionInfo> connectionInfos = TEipOp.GetAllConnectionFromLine(TConnInfo.LineId);

            foreach (NetworkNode.ConnectionInfo cInfo in connectionInfos)
            {
                existIpAddr.Add(DataHandling.IpUintToStr(cInfo.PortIPAddr));
            }

            if (existIpAddr.Contains(enteredValue))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates a typed connection length for the block owning rowIndex. Any exception, such
        /// as an index past the last block, yields false.
        /// </summary>
        private bool CheckLengthRule(int rowIndex, string enteredValue)
        {
            try
            {
                int blkIdx = rowIndex / 2;
                DataExBlock blk = DeTable.Blocks[blkIdx];

                bool isInput;
                // Even rows are the input side of a block and odd rows the output side. This
                // chooses which EDS limits and value lists apply.
                if (rowIndex % 2 == 0)
                {
                    isInput = true;
                }
                else
                {
                    isInput = false;
                }

                // Only digits pass, so a sign, space or decimal point returns false. An empty
                // string matches the pattern but then fails in Convert.ToInt32 and is caught as
                // false. A digit string too large for Int32 is caught the same way.
                Match match = Regex.Match(enteredValue, @"^[0-9]*$", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    int minVal = 0, maxVal = 0;
                    ConnectionEds connEds = new ConnectionEds();
                    // RTU AIO/DIO connections pass RTUEdsName as well, so their limits also take
                    // the RTU EDS into account.
                    if (blk.isRTUConn && blk.isAIODIOConn)
                    {
                        if (isInput)
                        {
                            connEds.isAdjustLength(true, blk.AdapterEdsName, blk.ConnectionKey, ref minVal, ref maxVal, blk.RTUEdsName);
                        }
                        else
                        {
                            connEds.isAdjustLength(false, blk.AdapterEdsName, blk.ConnectionKey, ref minVal, ref maxVal, blk.RTUEdsName);
                        }
                    }
                    else
                    {
                        if (isInput)
                        {
                            connEds.isAdjustLength(true, blk.AdapterEdsName, blk.ConnectionKey, ref minVal, ref maxVal);
                        }
                        else
                        {
                            connEds.isAdjustLength(false, blk.AdapterEdsName, blk.ConnectionKey, ref minVal, ref maxVal);
                        }
                    }

                    int enteredVal = Convert.ToInt32(enteredValue);

                    // Example: with limits 0..496, "500" returns false here and "0" passes on to
                    // the list check.
                    if (enteredVal > maxVal || enteredVal < minVal)
                    {
                        return false;
                    }

                    // excludeVal receives the values the EDS enumerates for this length. An empty
                    // list lets any in-range value pass. Otherwise the typed text must appear in
                    // the list exactly, so "08" does not match "8".
                    List<string> excludeVal = new List<string>();
                    if (blk.isRTUConn && blk.isAIODIOConn)
                    {
                        if (isInput)
                        {
                            connEds.isEnumParam(true, blk.AdapterEdsName, blk.ConnectionKey, ref excludeVal, blk.RTUEdsName);
                        }
                        else
                        {
                            connEds.isEnumParam(false, blk.AdapterEdsName, blk.ConnectionKey, ref excludeVal, blk.RTUEdsName);
                        }
                    }
                    else
                    {
                        if (isInput)
                        {
                            connEds.isEnumParam(true, blk.AdapterEdsName, blk.ConnectionKey, ref excludeVal);
                        }
                        else
                        {
                            connEds.isEnumParam(false, blk.AdapterEdsName, blk.ConnectionKey, ref excludeVal);
                        }
                    }
                    if(excludeVal.Count == 0)
                    {
                        return true;
                    }

                    if(excludeVal.Contains(enteredValue))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the blocks for an RTU. For a Delta RTU, the head connection is created at index
        /// first. Then one block is created per analog device. For a non-Delta RTU, the head is
        /// created together with the input/output device blocks. nodeID is not read here.
        /// </summary>
        public void CreateRTUDataMappingTable(int index, string enteredValue, int column, short colProperty, 
            bool CreateRTUConnection, int nodeID, bool isDeltaRTU, string RTUCreateTime, List<AHRTUDevice> RTUHWDic, string edsPath)
        {
            bool wasSuccessStoreRTUConn = false;
            if (isDeltaRTU)
            {
                CreateRTUConnection = true;
                wasSuccessStoreRTUConn = CreateNewConnection(index, enteredValue, column, colProperty,
                    CreateRTUConnection, null, RTUHWDic, RTUCreateTime);
            }

            //DataMappingTable
            if (RTUHWDic != null && RTUHWDic.Count != 0)
            {
                int rowIndex = 0;
                // When the head block was stored at index, its two rows are taken, so device
                // blocks start at the next pair. For example, index 10 gives rowIndex 12 for the
                // first device.
                if (wasSuccessStoreRTUConn)
                    rowIndex = index + 2;
                else
                    rowIndex = index;

                //AIO
                if (RTUHWDic.Exists((AHRTUDevice x) => (x.isAIO)))
                {
                    int count = RTUHWDic.Count((AHRTUDevice x) => (x.isAIO));
                    if (DeTable.Blocks.Count + count > MaxConnCount)
                    {
                        XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("IOConn", "EXCEED_MAX"));
                        return;
                    }

                    foreach (AHRTUDevice Dev in RTUHWDic)
                    {
                        if (Dev.isAIO)
                        {
                            CreateNewConnection(rowIndex, enteredValue, column, colProperty,
                                CreateRTUConnection, Dev, RTUHWDic, RTUCreateTime);
                            // rowIndex advances even when CreateNewConnection refused the device,
                            // unlike the input/output loop below.
                            rowIndex = rowIndex + 2;
                        }
                    }
                }

                // For a non-Delta RTU, no input/output blocks are made unless some device's
                // EDSPathName equals edsPath.
                if (!isDeltaRTU)
                {
                    //	Input/Output/InputOutput
                    int inputOutputCount = RTUHWDic.Count((AHRTUDevice x) => (!x.isAIO));
                    // The count includes the device matching edsPath when it is not analog, since
                    // that device still results in a head block.
                    if (DeTable.Blocks.Count + inputOutputCount > MaxConnCount)
                    {
                        XtraMessageBox.Show(Resource.Resx.MultiLanguage.GetString("IOConn", "EXCEED_MAX"));
                        return;
                    }
                    // The matching device creates the head block at index itself, with no device
                    // attached. Every other non-analog device gets a block at rowIndex with its
                    // device.
                    if (RTUHWDic.Exists((AHRTUDevice x) => (x.EDSPathName == edsPath)))
                    {
                        foreach (AHRTUDevice Dev in RTUHWDic)
                        {
                            if (Dev.EDSPathName == edsPath)
                            {
                                CreateRTUConnection = true;
                                wasSuccessStoreRTUConn = CreateNewConnection(index, enteredValue, column, colProperty,
                                    CreateRTUConnection, null, RTUHWDic, RTUCreateTime);

                                // rowIndex moves past the head's two rows only when the head was
                                // stored.
                                if(wasSuccessStoreRTUConn)
                                    rowIndex = rowIndex + 2;

                                continue;
                            }

                            if (Dev.isAIO == false)
                            {
                                wasSuccessStoreRTUConn = CreateNewConnection(rowIndex, enteredValue, column, colProperty,
                                    CreateRTUConnection, Dev, RTUHWDic, RTUCreateTime);

                                if(wasSuccessStoreRTUConn)
                                    rowIndex = rowIndex + 2;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores one edited value and updates the grid around it. Returns false only when
        /// DataToSwStruct refuses the value. A true result does not depend on Compile.
        /// </summary>
        private bool CreateNewConnection(int rowIndex, string enteredValue, int colIndex, short colProperty,
            bool CreateRTUConnection, AHRTUDevice RTUDic, List<AHRTUDevice> RTUDeviceDic, string RTUCreateTime)
        {
            bool wasSuccessEIP = DataToSwStruct(rowIndex, enteredValue, colIndex, CreateRTUConnection, RTUDic);

            if (!wasSuccessEIP)
            {
                // A refused value in the station address or property 13 column stays in the cell.
                // In other columns, AddDataToTable is called for the block.
                switch (colProperty)
                {
                    case (int)NetworkNode.ConstantValues.STATION_ADDRESS:
                    case 13:
                        break;
                    default:
                        AddDataToTable(rowIndex / 2 /*Value is block index*/, 1);
                        break;
                }
                return false;
            }
            ChangeControlsState(rowIndex / 2 /*Value is block index*/);

            // The block looked at is the one owning the edited row, which is the block just
            // created when a new connection was added.
            DataExBlock blk = DeTable.Blocks[rowIndex / 2];
            // Chassis placement is set only for an RTU head block, not an AIO/DIO device block,
            // and only when its IP column was edited.
            if (CreateRTUConnection && blk.isRTUConn && !blk.isAIODIOConn && colProperty == (int)NetworkNode.ConstantValues.IP_ADDRESS)
            {
                // Delta modules read placement from RIO.dlhw in the RTUCreateTime folder under the
                // project path, for example <ProjectPath>\<RTUCreateTime>\RIO.dlhw.
                if(blk.VendCode == (int)HWCONFIG.INDUSTRIAL_TYPE.DELTA_MODULE)
                {
                    //Delta RTU - Get Chassis information
                    string RTUHWFile = Utility.ProjectInfo.ProjectPath + "\\" + RTUCreateTime + "\\RIO.dlhw";
                    UpdateDeltaRTUConn.UpdateConnFromHWConfig(ref blk, RTUHWFile, RTUDeviceDic);
                }
                else
                {
                    //eIPCNET: get position source from edit session(not dlhw file)
                    AHRTUDevice tempPos = RTUDeviceDic.Find((AHRTUDevice x) => (x.isRTU));
                    // The first device flagged isRTU supplies the chassis EDS and the slot.
                    // Position is always 1.
                    blk.Chassis = tempPos.ChassisEdsPathWithoutExtension;
                    blk.Position = 1;
                    blk.Slot = tempPos.Slot;
                    
                    //Keep same to HW config, but port_addr lots of -1
                    ConnectionEds connEds = new ConnectionEds();
                    
                    bool needSetPortAddrMinusOne = connEds.PortAddrMinusOne(blk.AdapterEdsName, blk.ConnectionKey, blk.RTUEdsName);
                    // When the EDS asks for it, Port_Addr is the slot minus one, held at 0 for
                    // slot 0: slot 3 gives 2 and slot 0 gives 0. Otherwise Port_Addr equals the
                    // slot.
                    if (needSetPortAddrMinusOne)
                    {
                        if(tempPos.Slot == 0)
                            blk.Port_Addr = 0;
                        else
                            blk.Port_Addr = (UInt16)(tempPos.Slot - 1);
                    }
                    else
                    {
                        blk.Port_Addr = (UInt16)tempPos.Slot;
                    }
                }
            }


            AddDataToTable(rowIndex / 2, 1);

            // An edit in the blank pair has just become a block. Two new rows and their controls
            // are added for the next block index, so an empty pair stays at the bottom.
            if (rowIndex == DEGridView.Rows.Count - 1 || rowIndex == DEGridView.Rows.Count - 2)
            {
                DEGridView.Rows.Add();

                DEGridView.Rows.Add();

                AddControlsInTable(rowIndex / 2 + 1, 1);
            }

            Dictionary<string, string> blkToErrorMsg = new Dictionary<string, string>();
            List<int> errorBlkDelete = new List<int>();
            // Only this block is compiled, to colour its cells. The error map, delete list and
            // result are discarded, so a compile error does not undo the creation.
            Compile(rowIndex / 2 /*Value is block index*/, 1, ref blkToErrorMsg, ref errorBlkDelete);
            return true;
        }
        
        #region RW check
        /// <summary>
        /// Returns false when any block with the same IP, the given block included, already has
        /// this TagName, compared without regard to case.
        /// </summary>
        private bool CheckRwAddressDuplicate(DataExBlock blk,string value)
        {
            string ip = blk.IpAddress;
            foreach(DataExBlock blkOthers in DeTable.Blocks)
            {
                if(blkOthers.IpAddress == ip)
                {
                    if(blkOthers.TagName.ToUpper() == value.ToUpper())
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region t address
        /// <summary>
        /// Maps the tag key to its slave address and returns false when a block other than the one
        /// owning row index already has that address as InAddress.
        /// </summary>
        private bool CheckDuplicateTag(int index, string addressKey)
        {
            string enteredValueT = DataExchTag.SlaveDataExchTagDic[addressKey].Address;
            for (int i = 0; i < DeTable.Blocks.Count; i++)
            {
                if (i != index / 2 && DeTable.Blocks[i].InAddress == enteredValueT)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// True only for an existing block in tag mode (UseTag "1"). Rows in the blank pair return
        /// false.
        /// </summary>
        private bool CheckUseTag(int rowIndex)
        {
            int rowIdx = rowIndex / 2;
            if (DeTable.Blocks.Count <= rowIdx)
                return false;


            if (DeTable.Blocks[rowIdx].UseTag == "1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks count blocks starting at blockIndex. Bad fields are coloured red and good ones
        /// black. Each failing block's index goes into erroeBlockDelete and its joined message into
        /// blockToErrorMsg. Returns false if any check failed.
        /// </summary>
        private bool Compile(int blockIndex, int count, ref Dictionary<string, string> blockToErrorMsg, ref List<int> erroeBlockDelete)
        {
            // Grid styling runs on the UI thread. From another thread, the same arguments go
            // through Invoke and the boxed result is unboxed. The dictionary and list are passed
            // as objects, so entries added there reach the caller.
            if (!(DEGridView.InvokeRequired))
            {
                bool isOK = true;
                // RW address errors are coloured in the tag/identifier column and scanner in/out
                // address errors in the T address column. Row i * 2 is block i's input side and i
                // * 2 + 1 its output side.
                int readCol = GetColumnIndex((int)NetworkNode.ConstantValues.TAG_N_IDENTIFIER);
                int inOutCol = GetColumnIndex((int)NetworkNode.ConstantValues.TADDR);
                // The error map is cleared but erroeBlockDelete is not. It keeps what the caller
                // put in, and a block with several errors is added once per error.
                blockToErrorMsg.Clear();
                string errorMsg;

                try
                {
                    for (int i = blockIndex; i < (blockIndex + count); i++)
                    {
                        errorMsg = "";

                        string readAddr = DeTable.Blocks[i].ReadAddress;
                        string writeAddr = DeTable.Blocks[i].WriteAddress;


                        // A Delta RTU head flagged CannotSetUpDeltaRTU is reported on its own, and
                        // the remaining checks still run.
                        if (DeTable.Blocks[i].isRTUConn &&!DeTable.Blocks[i].isAIODIOConn && DeTable.Blocks[i].VendCode == (int)HWCONFIG.INDUSTRIAL_TYPE.DELTA_MODULE &&
                            DeTable.Blocks[i].CannotSetUpDeltaRTU)
                        {
                            //never open "RIO" hw config
                            erroeBlockDelete.Add(i);
                            isOK = false;
                            if (errorMsg != "")
                                errorMsg = errorMsg + "; " + Resource.Resx.MultiLanguage.GetString("IOConn", "NEVER_OPEN_RTUHWCONFIG");
                            else
                                errorMsg = Resource.Resx.MultiLanguage.GetString("IOConn", "NEVER_OPEN_RTUHWCONFIG");                            
                        }

                        // An empty IP turns both rows red and skips the RW address checks for this
                        // block.
                        if (DeTable.Blocks[i].IpAddress == "")
                        {
                            erroeBlockDelete.Add(i);
                            isOK = false;
                            if (errorMsg != "")
                                errorMsg = errorMsg + "; " + Resource.Resx.MultiLanguage.GetString("IOConn", "IP") +" "+Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR");
                            else
                                errorMsg = Resource.Resx.MultiLanguage.GetString("IOConn", "IP") +" "+ Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR");
                            DEGridView[readCol, i * 2].Style.ForeColor = Color.Red;
                            DEGridView[readCol, i * 2 + 1].Style.ForeColor = Color.Red;
                        }
                        else
                        {
                            //using hand configuration from IPConfigForm
                            if (!DeTable.Blocks[i].isCfgZero)
                            {
                                //Using EDSFile to configure the connection
                                if (!DeTable.Blocks[i].HasEds)
                                {
                                    // Blocks without an EDS only get their colour reset here.
                                    // Blocks with isCfgZero set get no RW address check at all.
                                    DEGridView[readCol, i * 2].Style.ForeColor = Color.Black;
                                    DEGridView[readCol, i * 2 + 1].Style.ForeColor = Color.Black;
                                }
                                else
                                {
                                    // An invalid read address counts as an error only outside tag
                                    // mode (UseTag "0"). In tag mode its colour is left unchanged.
                                    // A valid but blank read address is always an error.
                                    if (!(IsValidRWAddress(readAddr, true, DeTable.Blocks[i].AdapterEdsName, DeTable.Blocks[i].ConnectionKey)))
                                    {
                                        if (DeTable.Blocks[i].UseTag == "0")
                                        {
                                            erroeBlockDelete.Add(i);
                                            isOK = false;
                                            if (errorMsg != "")
                                                errorMsg = errorMsg + "; " + Resource.Resx.MultiLanguage.GetString("IOConn", "RW_ADDR") + " (IN) "+ Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR");
                                            else
                                                errorMsg = Resource.Resx.MultiLanguage.GetString("IOConn", "RW_ADDR") + " (IN) " + Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR");
                                            DEGridView[readCol, i * 2].Style.ForeColor = Color.Red;
                                        }
                                    }
                                    else if (string.IsNullOrWhiteSpace(readAddr))
                                    {
                                        erroeBlockDelete.Add(i);
                                        isOK = false;
                                        if (errorMsg != "")
                                            errorMsg = errorMsg + "; " + Resource.Resx.MultiLanguage.GetString("IOConn", "RW_ADDR") + " (IN) " +Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR");
                                        else
                                            errorMsg = Resource.Resx.MultiLanguage.GetString("IOConn", "RW_ADDR") + " (IN) " + Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR");
                                        DEGridView[readCol, i * 2].Style.ForeColor = Color.Red;
                                    }
                                    else
                                    {
                                        DEGridView[readCol, i * 2].Style.ForeColor = Color.Black;
                                    }

                                    // The write address is checked whatever the tag mode.
                                    if (!(IsValidRWAddress(writeAddr, false, DeTable.Blocks[i].AdapterEdsName, DeTable.Blocks[i].ConnectionKey)))
                                    {
                                        erroeBlockDelete.Add(i);
                                        isOK = false;
                                        if (errorMsg != "")
                                            errorMsg = errorMsg + "; " + Resource.Resx.MultiLanguage.GetString("IOConn", "RW_ADDR") + " (OUT) " + Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR");
                                        else
                                            errorMsg = Resource.Resx.MultiLanguage.GetString("IOConn", "RW_ADDR") + " (OUT) " + Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR");
                                        DEGridView[readCol, i * 2 + 1].Style.ForeColor = Color.Red;
                                    }
                                    else
                                    {
                                        DEGridView[readCol, i * 2 + 1].Style.ForeColor = Color.Black;
                                    }
                                }
                            }

                            //enter manual of inaddress and outaddress
                            if (DeTable.Blocks[i].UseTag == "0")
                            {
                                // Outside tag mode, the hand-entered scanner addresses are checked
                                // against half the read and write amounts using integer division.
                                // ReadAmount 10 checks for 5, and 7 checks for 3.
                                string TInAddr = DeTable.Blocks[i].InAddress;
                                string TOutAddr = DeTable.Blocks[i].OutAddress;
                                if (!IsValidInOutAddress(TInAddr, (Convert.ToUInt16(DeTable.Blocks[i].ReadAmount)) / 2, true))
                                {
                                    erroeBlockDelete.Add(i);
                                    isOK = false;
                                    if (errorMsg != "")
                                        errorMsg = errorMsg + "; " +Resource.Resx.MultiLanguage.GetString("IOConn", "SCANNER")+" "+Resource.Resx.MultiLanguage.GetString("IOConn", "ADDRESS") +" (IN) "+ Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR");
                                    else
                                        errorMsg = Resource.Resx.MultiLanguage.GetString("IOConn", "SCANNER") + " " + Resource.Resx.MultiLanguage.GetString("IOConn", "ADDRESS") + " (IN) " + Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR");
                                    DEGridView[inOutCol, i * 2].Style.ForeColor = Color.Red;
                                }
                                else
                                {
                                    DEGridView[inOutCol, i * 2].Style.ForeColor = Color.Black;
                                }
                                
                                if (!IsValidInOutAddress(TOutAddr, (Convert.ToUInt16(DeTable.Blocks[i].WriteAmount)) / 2, false))
                                {
                                    erroeBlockDelete.Add(i);
                                    isOK = false;
                                    if (errorMsg != "")
                                        errorMsg = errorMsg + "; " + Resource.Resx.MultiLanguage.GetString("IOConn", "SCANNER") +" "+Resource.Resx.MultiLanguage.GetString("IOConn", "ADDRESS") +" (OUT) "+ Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR");
                                    else
                                        errorMsg = Resource.Resx.MultiLanguage.GetString("IOConn", "SCANNER") + " " + Resource.Resx.MultiLanguage.GetString("IOConn", "ADDRESS") + " (OUT) " + Resource.Resx.MultiLanguage.GetString("IOConn", "ERROR");
                                    DEGridView[inOutCol, i * 2 + 1].Style.ForeColor = Color.Red;
                                }
                                else
                                {
                                    DEGridView[inOutCol, i * 2 + 1].Style.ForeColor = Color.Black;
                                }
                            }
                            // No corresponding t address may be caused by no slaves being available,
                            // so check the no-slave situation
                            else if (DataExchTag.SlaveDataExchTagDic.Count == 0)
                            {
                                // The empty slave tag dictionary is reported as a warning, yet it
                                // still sets isOK false and lists the block for deletion.
                                erroeBlockDelete.Add(i);
                                isOK = false;
                                if (errorMsg != "")
                                    errorMsg = errorMsg + "; " + Resource.Resx.MultiLanguage.GetString("Common", "WARNING") + ": " + Resource.Resx.MultiLanguage.GetString("IOConn", "NO_CORRESPOND_TAG");
                                else
                                    errorMsg = Resource.Resx.MultiLanguage.GetString("Common", "WARNING") + ": " + Resource.Resx.MultiLanguage.GetString("IOConn", "NO_CORRESPOND_TAG");
                            }
                        }

                        if (errorMsg != "")
                        {
                            // Keys are one-based block numbers, so block index 0 is "Block #1".
                            // Each index appears once per call, so Add meets no duplicate key.
                            string errorBlock = "Block #" + (i + 1);
                            blockToErrorMsg.Add(errorBlock, errorMsg);
                        }
                    }
                }
                catch (ArgumentOutOfRangeException Error)
                {
                    // An out-of-range block or grid index stops the loop and returns false. Errors
                    // found so far stay in the map, and the grid refresh is skipped.
                    return false;
                }

                DEGridView.Refresh();
                return isOK;
            }
            else
            {
                CompileCallBack TempCallBack = new CompileCallBack(Compile);
                return (bool)(Invoke(TempCallBack, new object[] { blockIndex, count, blockToErrorMsg, erroeBlockDelete }));
            }
        }

        /// <summary>
        /// Writes one typed value into the block model. An existing block is edited through
        /// SetData. An edit in the pair right after the last block appends a new EIPBlock. Returns
        /// whether the value was taken.
        /// </summary>
        private bool DataToSwStruct(int rowIndex, string enteredValue, int colIndex,
            bool CreateRTUConnection, AHRTUDevice RTUHWDic)
        {
            // For example, row 7 is block 3's odd (output) row and row 6 is its even (input) row.
            int blockIndex = rowIndex / 2; //Value is block index, even is normal col, odd is read/write col;
            bool isReadCol = false;
            if (rowIndex % 2 == 0)
            {
                isReadCol = true;
            }
            else
            {
                isReadCol = false;
            }
            short colProperty = DeTable.TheUIDefine.Columns[colIndex].ColProperty;

            if (blockIndex < DeTable.Blocks.Count)	//Edit original connection
            {
                // In tag mode, the even row's T address holds a tag key, which is replaced by that
                // tag's slave address before being stored.
                if (DeTable.Blocks[blockIndex].UseTag == "1" && rowIndex % 2 == 0 &&
                    colProperty == (int)NetworkNode.ConstantValues.TADDR)	//Check Tag's address to comfirm UI data indepently
                {
                    //User can enter TAG, but internal system need to get true addr
                    enteredValue = DataExchTag.SlaveDataExchTagDic[enteredValue].Address;
                }

                // The RTU overload takes the extra true flag and the device. Only the plain path
                // marks the block as edited online.
                if (CreateRTUConnection)
                {
                    if(DeTable.Blocks[blockIndex].SetData(enteredValue,
                    colProperty, isReadCol, TConnInfo, TEipOp, TModuleInfo, blockIndex, DeTable.Blocks, true, RTUHWDic, null))
                        return true;
                    else
                        return false;
                }
                else
                {
                    if (DeTable.Blocks[blockIndex].SetData(enteredValue,
                    colProperty, isReadCol, TConnInfo, TEipOp, TModuleInfo, blockIndex, DeTable.Blocks, null))
                    {
                        if (ProjectInfo.IsOnlineEdit)
                            DeTable.Blocks[blockIndex].isOnlineEdit = true;

                        return true;
                    }
                    else
                        return false;
                }
            }
            else if ((blockIndex == DeTable.Blocks.Count) && enteredValue != "")	//new connection
            {
                // Only the pair right after the last block can start a block, and not from the
                // station address or property 13 column.
                if (colProperty == (int)NetworkNode.ConstantValues.STATION_ADDRESS || colProperty == 13)
                {
                    return false;
                }

                EIPBlock tempBlk = new EIPBlock();
                // The block is appended first, so the list handed to SetData already holds it at
                // blockIndex.
                DeTable.Blocks.Add(tempBlk);
                if (CreateRTUConnection)
                {
                    if (!tempBlk.SetData(enteredValue, colProperty, isReadCol, TConnInfo, TEipOp, TModuleInfo, blockIndex, DeTable.Blocks, true, RTUHWDic, null))
                    {
                        DeTable.Blocks.RemoveAt(DeTable.Blocks.Count - 1);

                        return false;
                    }
                }
                else if (!tempBlk.SetData(enteredValue, colProperty, isReadCol, TConnInfo, TEipOp, TModuleInfo, blockIndex, DeTable.Blocks, null) && tempBlk.EDSNotComplete)
                {
                    int Col = GetColumnIndex((int)NetworkNode.ConstantValues.IP_ADDRESS);

                        DeTable.Blocks.RemoveAt(DeTable.Blocks.Count - 1);

                        DEGridView[Col, rowIndex].Value = "";

                        return false;
                }
                
                // Shows the new block count, and for a block begun from the IP column calls
                // OffsetAccumulation on the last block.
                SetLabelBlockCountText(DeTable.Blocks.Count.ToString());
                
                // store priority for new connection
                if (colProperty == (int)NetworkNode.ConstantValues.IP_ADDRESS)
                    OffsetAccumulation(DeTable.Blocks.Count - 1, 1);
                
                if (ProjectInfo.IsOnlineEdit)
                    tempBlk.isOnlineEdit = true;

                return true;
            }
            // Reached for an index past the blank pair or an empty value on a new row.
            return false;
        }

        /// <summary>
        /// Returns a connection table index not yet used by any block. It picks the value after the
        /// first gap between sorted indexes, or one past the largest when there is no gap.
        /// </summary>
        private byte FindConnTblIndex(List<DataExBlock> blocks)
        {
            int Result = -1;
            byte[] IndexMap = new byte[blocks.Count];

            for (int Iterator = 0; Iterator < blocks.Count; Iterator++)
                IndexMap[Iterator] = blocks.ToArray()[Iterator].swConnTblIndex;

            // Example: {3, 0, 1} sorts to {0, 1, 3}; 3 - 1 is not 1, so the result is 2. {0, 1, 2}
            // has no gap and gives 3. No blocks gives 0.
            Array.Sort<byte>(IndexMap);

            for (int Condition = 0; Condition < IndexMap.Length; Condition++)
            {
                if (Condition <= (IndexMap.Length - 2))
                {
                    int Value = IndexMap[Condition + 1] - IndexMap[Condition];
                    if (Value != 1)
                    {
                        Result = Convert.ToByte(IndexMap[Condition]) + 1;
                        break;
                    }
                }
            }

            if (Result != -1)
                Result = Convert.ToByte(Result);
            else
            {
                // With no gap, the result is one past the largest index. Convert.ToByte throws an
                // OverflowException when the largest is 255.
                if (blocks.Count != 0)
                    Result = IndexMap[blocks.Count - 1] + 1;
                else
                    Result = 0;
            }

            return Convert.ToByte(Result);
        }

        /// <summary>
        /// Only the exact text "MULTICAST" gives multicast. Any other value, including null or a
        /// different case, gives point-to-point.
        /// </summary>
        private UInt16 GetCnxnType(string mult)
        {
            if (mult == "MULTICAST")
                return (UInt16)NetworkNode.PrmDefinition.kCrCnxnTypeMulticast;
            else
                return (UInt16)NetworkNode.PrmDefinition.kCrCnxnTypePointToPoint;

        }

        /// <summary>
        /// Turns the trigger text into the trigger enum, then lets the EDS entry for this
        /// connection give the value actually used.
        /// </summary>
        private UInt16 GetTriggerMode(string trig, string connectionKey, string eds)
        {
            ConnectionEds connsEds = new ConnectionEds();
            UInt16 iTrigger = 0;
            if(trig == "TRIGGER_CYCLIC")
            {
                iTrigger = (UInt16)TRIGGERMODE.kCrCnxnTriggerModeCyclic;
            }
            else if(trig == "TRIGGER_CHANGE")
            {
                iTrigger = (UInt16)TRIGGERMODE.kCrCnxnTriggerModeChange;
            }
            else if(trig == "TRIGGER_APPLICATION")
            {
                iTrigger = (UInt16)TRIGGERMODE.kCrCnxnTriggerModeProgrammed;
            }
            else
            {
                // An unknown trigger text shows a message box and leaves iTrigger at 0 for the EDS
                // lookup.
                XtraMessageBox.Show("BUG 無法辨識trigger mode");
            }

            return connsEds.GetTriggerModeValue(eds, connectionKey, iTrigger);
        }

        /// <summary>
        /// Loads upload data from &lt;ProjectPath&gt;\&lt;CPU CreateTime&gt;\&lt;module
        /// CreateTime&gt;_P&lt;PortIdx&gt;.temp. For example, module time T on port 1 reads
        /// T_P1.temp. It then starts a table repaint thread.
        /// </summary>
        public void FinishUpload()
        {
            String projectPath = Utility.ProjectInfo.ProjectPath + "\\" + TNodeInfo.CpuModule.CreateTime;
            string tempfile = projectPath + "\\" + TModuleInfo.CreateTime + "_P" + TConnInfo.PortIdx + ".temp";

            if (!(System.IO.File.Exists(tempfile)))
            {
                XtraMessageBox.Show("BUG 找不到檔案，無法顯示上載資料！");
            }
            else
            {
                // The online flag tells ReadFile the data came from an upload.
                bool isOnline = true;

                MyLogger.Trace(
                    Utility.NodeProtocol.EIP,
                    "*****Data Exh Form finish upload*****");
                this.ReadFile(tempfile, isOnline);
            }

            // The repaint thread starts whether or not the temp file was found.
            RepaintThread = new Thread(new ThreadStart(this.TableRepaint));
            RepaintThread.Start();
        }

        #endregion
    }
}
