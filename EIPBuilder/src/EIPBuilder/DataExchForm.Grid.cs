/*
 * Builds and maintains the data-exchange grid, where each block in DeTable.Blocks fills two
 * consecutive rows: block i uses rows 2*i and 2*i+1, so every handler finds its block as RowIndex
 * / 2. AddControlsInTable and ShowTextBoxAtLength place typed cells in those row pairs, and column
 * positions come from GetColumnIndex over DeTable.TheUIDefine.Columns, whose order must match the
 * grid's columns. CellPainting and SelectedBgColorHandle make merged columns look like one cell
 * per pair by hiding the inner border and sharing CellClickRow/CellClickCol, with PressKeyDown
 * from KeyDown steering the selection. Context-menu, key and button handlers change DeTable.Blocks
 * first, then call TableRepaint or AddDataToTable and set ProjectInfo.IsOperated. Helpers called
 * from other threads marshal to the UI thread with Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Obledex.ESIPaser;
using Delta.IO;
using EIPBuilder.Utility;
using EIPBuilder.EIP;
using EIPBuilder.NetworkNode;
using NLog;
using Resource.Resx;
using DevExpress.XtraEditors;

namespace EIPBuilder
{
    public partial class DataExchForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Replaces the length cell of one row with a fresh text box cell showing ReadAmount when
        /// isReadAmont is true, otherwise WriteAmount. RTU connections and general devices always
        /// get a read-only gray cell. Other devices are editable only when CanAdjestRead or
        /// CanAdjestWrite allows it for the chosen direction. In monitor mode the cell is read-only
        /// whatever the earlier branches chose.
        /// </summary>
        private void ShowTextBoxAtLength(bool isReadAmont, DataExBlock item, int rowIndex)
        {
            // repaint amount
            int amountID = GetColumnIndex(UIDefine.ATB_LENGTH);
            // A single new cell object is created per call and assigned to the grid in whichever
            // branch runs, so the old cell's value, style and read-only state are dropped.
            DataGridViewTextBoxCell tBoxAll = new DataGridViewTextBoxCell();
            if (item.isRTUConn || EIPCommon.IsGeneralDevice(item.AdapterEdsName))
            {
                if (isReadAmont)
                {
                    DEGridView[amountID, rowIndex] = tBoxAll;
                    DEGridView[amountID, rowIndex].Value = item.ReadAmount;
                    DEGridView[amountID, rowIndex].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    DEGridView[amountID, rowIndex].ReadOnly = true;
                    DEGridView[amountID, rowIndex].Style.BackColor = Color.LightGray;
                }
                else
                {
                    DEGridView[amountID, rowIndex] = tBoxAll;
                    DEGridView[amountID, rowIndex].Value = item.WriteAmount;
                    DEGridView[amountID, rowIndex].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    DEGridView[amountID, rowIndex].ReadOnly = true;
                    DEGridView[amountID, rowIndex].Style.BackColor = Color.LightGray;
                }
            }
            else
            {
                // The four branches cover every combination of isReadAmont and the matching
                // CanAdjest flag. The editable branches set no gray background, so the cell keeps
                // the default colour.
                if ((item.CanAdjestRead) && (isReadAmont == true))
                {
                    DEGridView[amountID, rowIndex] = tBoxAll;
                    DEGridView[amountID, rowIndex].Value = item.ReadAmount;
                    DEGridView[amountID, rowIndex].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    DEGridView[amountID, rowIndex].ReadOnly = false;
                }
                else if ((!item.CanAdjestRead) && (isReadAmont == true))
                {
                    DEGridView[amountID, rowIndex] = tBoxAll;
                    DEGridView[amountID, rowIndex].Value = item.ReadAmount;
                    DEGridView[amountID, rowIndex].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    DEGridView[amountID, rowIndex].ReadOnly = true;
                    DEGridView[amountID, rowIndex].Style.BackColor = Color.LightGray;
                }
                else if ((item.CanAdjestWrite) && (isReadAmont == false))
                {
                    DEGridView[amountID, rowIndex] = tBoxAll;
                    DEGridView[amountID, rowIndex].Value = item.WriteAmount;
                    DEGridView[amountID, rowIndex].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    DEGridView[amountID, rowIndex].ReadOnly = false;
                }
                else if ((!item.CanAdjestWrite) && (isReadAmont == false))
                {
                    DEGridView[amountID, rowIndex] = tBoxAll;
                    DEGridView[amountID, rowIndex].Value = item.WriteAmount;
                    DEGridView[amountID, rowIndex].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    DEGridView[amountID, rowIndex].ReadOnly = true;
                    DEGridView[amountID, rowIndex].Style.BackColor = Color.LightGray;
                }
            }

            // Applied last so it overrides the editable branches above. Monitor mode never allows
            // editing the length.
            if (ProjectInfo.IsMonitor)
            {
                DEGridView[amountID, rowIndex].ReadOnly = true;
                DEGridView[amountID, rowIndex].Style.BackColor = Color.LightGray;
            }
        }

        /// <summary>
        /// Reads the input and output start addresses and ranges for the current module from the
        /// ISP hardware file and returns them as decimal strings through the ref parameters. When
        /// the project was not opened from the hardware file it returns false and leaves all four
        /// arguments unchanged.
        /// </summary>
        private bool GetStartAddrFromHw(ref string inStartAddr, ref string inScope, ref string outStartAddr, ref string outScope)
        {
            if (ProjectInfo.IsOpenFromHw)
            {
                // The file name with a "~" prefix is tried first, and the plain project file is
                // used only when that file does not exist.
                string hwPath = ProjectInfo.IspProjectPath + "\\~" + ProjectInfo.IspProjectName + ".hw";
                if (!System.IO.File.Exists(hwPath))
                {
                    hwPath = ProjectInfo.IspProjectPath + "\\" + ProjectInfo.IspProjectName + ".hw";
                }
                Ini ini = new Ini(hwPath);
                string[] startAAndScopeItems;
                string defaultValue = "";
                //Input Start Address
                defaultValue = ini.ReadIni(TModuleInfo.Rack.ToString() + TModuleInfo.Slot.ToString(), "Param53", 500);
                // Only the first comma-separated field is used, and it is parsed as hexadecimal. A
                // stored "1A,..." becomes "1A" and is returned as "26". A first field that is not
                // valid hex makes Convert.ToUInt32 throw.
                startAAndScopeItems = defaultValue.Split(',');
                inStartAddr = Convert.ToUInt32(startAAndScopeItems[0], 16).ToString();
                //Input Scope
                defaultValue = ini.ReadIni(TModuleInfo.Rack.ToString() + TModuleInfo.Slot.ToString(), "Param54", 500);
                startAAndScopeItems = defaultValue.Split(',');
                inScope = Convert.ToUInt32(startAAndScopeItems[0], 16).ToString();
                //Output Start Address
                defaultValue = ini.ReadIni(TModuleInfo.Rack.ToString() + TModuleInfo.Slot.ToString(), "Param55", 500);
                startAAndScopeItems = defaultValue.Split(',');
                outStartAddr = Convert.ToUInt32(startAAndScopeItems[0], 16).ToString();
                //Output Scope
                defaultValue = ini.ReadIni(TModuleInfo.Rack.ToString() + TModuleInfo.Slot.ToString(), "Param56", 500);
                startAAndScopeItems = defaultValue.Split(',');
                outScope = Convert.ToUInt32(startAAndScopeItems[0], 16).ToString();

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the position of the first column definition whose ColProperty equals property,
        /// found by a linear scan. If no definition matches, the result equals the number of column
        /// definitions. Example: properties [3, 7, 9] with property 7 give 1, and property 5 gives
        /// 3.
        /// </summary>
        public int GetColumnIndex(short property)
        {
            int index = 0;
            foreach (ColumnInfo col in DeTable.TheUIDefine.Columns)
            {
                if (col.ColProperty == property)
                {
                    break;
                }
                index = index + 1;
            }
            return index;
        }

        /// <summary>
        /// Clears every grid row. A call from a worker thread is re-posted to the UI thread with
        /// Invoke, which blocks until the clear has run.
        /// </summary>
        private void DgvRowClear()
        {
            if (this.DEGridView.InvokeRequired)
            {
                DgvRowClearCallBack ST = new DgvRowClearCallBack(DgvRowClear);
                this.Invoke(ST);
            }
            else
            {
                DEGridView.Rows.Clear();
            }
        }
        /// <summary>
        /// Sets the block count label and marshals to the UI thread the same way.
        /// </summary>
        private void SetLabelBlockCountText(string text)
        {
            if (this.Label_Count.InvokeRequired)
            {
                SetLabelBlockCountTextCallBack ST = new SetLabelBlockCountTextCallBack(SetLabelBlockCountText);
                this.Invoke(ST, new object[] { text });
            }
            else
            {
                Label_Count.Text = text;
            }
        }

        /// <summary>
        /// Setting RowCount adds or removes rows at the end to reach count, and Refresh repaints
        /// right away. Callers need 2 * blocks rows so that each block gets its pair.
        /// </summary>
        private void SetDgvRowCount(int count)
        {
            if (this.DEGridView.InvokeRequired)
            {
                SetDgvRowCountCallBack ST = new SetDgvRowCountCallBack(SetDgvRowCount);
                this.Invoke(ST, new object[] { count });
            }
            else
            {
                this.DEGridView.RowCount = count;
                this.DEGridView.Refresh();
            }
        }

        private void DEGridView_SizeChanged(object sender, EventArgs e)
        {
            DEGridView_ColumnWidthAdjust();
        }

        /// <summary>
        /// Resets every column to the width in its definition and adds those widths up. If the
        /// total is narrower than the grid, selected columns switch to Fill so they share the spare
        /// width. Example: definitions summing to 800 px in a 1000 px grid leave 200 px for the
        /// fill columns.
        /// </summary>
        public void DEGridView_ColumnWidthAdjust()
        {
            if (this.DEGridView.InvokeRequired)
            {
                ColumnWidthAdjustCallBack ST = new ColumnWidthAdjustCallBack(DEGridView_ColumnWidthAdjust);
                this.Invoke(ST);
                // The return makes sure the rest runs only once, on the UI thread, through the
                // Invoke above.
                return;
            }

            // With no columns yet created, the index lookups below would point past the column
            // collection, so the method stops here.
            if (DEGridView.Columns.Count == 0)
            {
                return;
            }

            int readAmtIndex = GetColumnIndex((short)ColName.ReadAmt);
            int ipIndex = GetColumnIndex((short)ColName.IP);
            int deltaIndex = GetColumnIndex((short)ColName.Delta);
            int yCoordIndex = GetColumnIndex((short)ColName.YCoord);
            int writeAddrIndex = GetColumnIndex((short)ColName.WriteAddr);
            int readAddrIndex = GetColumnIndex((short)ColName.ReadAddr);
            int typeIdIndex = GetColumnIndex((short)ColName.Type_ID);

            int columnIndex = 0;

            int tempW = 0;
            // Assumes grid column n matches column definition n. A grid with fewer columns than
            // definitions would throw on the indexer.
            foreach (ColumnInfo col in DeTable.TheUIDefine.Columns)
            {
                DEGridView.Columns[columnIndex].Width = col.ColWidth;
                // Every column is reset to None first, so fill columns chosen on a previous resize
                // do not stay in Fill when the grid becomes narrower.
                DEGridView.Columns[columnIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                tempW = tempW + col.ColWidth;
                columnIndex = columnIndex + 1;
            }
            // In monitor mode only the read amount column takes the spare width. In edit mode IP,
            // Delta, write and read addresses and Type_ID share it, plus YCoord for AH10EN
            // modules.
            if (ProjectInfo.IsMonitor)
            {
                if (tempW < DEGridView.Width)
                {
                    DEGridView.Columns[readAmtIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
            }
            else
            {
                if (tempW < DEGridView.Width)
                {
                    DEGridView.Columns[ipIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    DEGridView.Columns[deltaIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    if (EIPCommon.IsAH10EN(TModuleInfo.DeltaModuleId))
                    {
                        DEGridView.Columns[yCoordIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    }
                    DEGridView.Columns[writeAddrIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    DEGridView.Columns[readAddrIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    DEGridView.Columns[typeIdIndex].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
            }
            DEGridView.Invalidate();
            DEGridView.Update();
        }

        /// <summary>
        /// Builds the cells for count blocks starting at blockIndex, one column definition at a
        /// time, covering both rows of each block. The main row 2*i takes the editable control, and
        /// the second row 2*i+1 is usually made read-only so that only one cell per merged column
        /// accepts input. After all columns are built, ChangeControlsState runs once per block.
        /// </summary>
        private void AddControlsInTable(int blockIndex, int count)
        {
            if (this.DEGridView.InvokeRequired)
            {
                AddControlsInTableCallBack ST = new AddControlsInTableCallBack(AddControlsInTable);
                this.Invoke(ST, new object[] { blockIndex, count });
                return;
            }

            int columnIndex = 0;
            foreach (ColumnInfo col in DeTable.TheUIDefine.Columns)
            {
                short colProp = col.ColProperty;

                // Image and Sw columns both get a check box on the main row. Image starts checked
                // and Sw starts unchecked. In monitor mode the check box is flat, grayed and
                // read-only.
                if (colProp == (short)ColName.Image)
                {
                    for (int i = blockIndex; i < blockIndex + count; i++)
                    {
                        DataGridViewCheckBoxCell tCBoxWSw = new DataGridViewCheckBoxCell();
                        tCBoxWSw.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        int rowIndex = i * 2;
                        DEGridView[columnIndex, rowIndex] = tCBoxWSw;

                        if (ProjectInfo.IsMonitor)
                        {
                            tCBoxWSw.ReadOnly = true;
                            tCBoxWSw.FlatStyle = FlatStyle.Flat;
                            tCBoxWSw.Style.ForeColor = Color.DarkGray;
                            DEGridView[columnIndex, i * 2].Style.BackColor = Color.LightGray;
                            DEGridView[columnIndex, i * 2 + 1].Style.BackColor = Color.LightGray;
                        }
                        else
                        {
                            tCBoxWSw.ReadOnly = false;
                        }
                        DEGridView[columnIndex, rowIndex].Value = true;
                        DEGridView[columnIndex, i * 2 + 1].ReadOnly = true;
                    }
                }
                else if (colProp == (short)ColName.Sw)
                {
                    for (int i = blockIndex; i < blockIndex + count; i++)
                    {
                        DataGridViewCheckBoxCell tCBoxWSw = new DataGridViewCheckBoxCell();
                        tCBoxWSw.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        int rowIndex = i * 2;
                        DEGridView[columnIndex, rowIndex] = tCBoxWSw;
                        if (ProjectInfo.IsMonitor)
                        {
                            tCBoxWSw.ReadOnly = true;
                            tCBoxWSw.FlatStyle = FlatStyle.Flat;
                            tCBoxWSw.Style.ForeColor = Color.DarkGray;
                            DEGridView[columnIndex, i * 2].Style.BackColor = Color.LightGray;
                            DEGridView[columnIndex, i * 2 + 1].Style.BackColor = Color.LightGray;
                        }
                        else
                        {
                            tCBoxWSw.ReadOnly = false;
                        }
                        DEGridView[columnIndex, rowIndex].Value = false;
                        DEGridView[columnIndex, i * 2 + 1].ReadOnly = true;
                    }
                }
                else if (colProp == (short)ColName.IP)
                {
                    // The IP list is rebuilt for every block. It offers the port IP of each
                    // connection on the same line whose module differs from this connection's
                    // module, skipping the address held in DeleteIPsToSync.
                    for (int i = blockIndex; i < blockIndex + count; i++)
                    {
                        DataGridViewComboBoxCell tIpComboBox = new DataGridViewComboBoxCell();
                        tIpComboBox.FlatStyle = FlatStyle.Popup;
                        int lineId = TConnInfo.LineId;
                        List<ConnectionInfo> conns = TEipOp.GetAllConnectionFromLine(lineId);
                        // With only one connection on the line, the combo box is left with no
                        // items, since that connection is this module's own.
                        if (conns.Count > 1)
                        {
                            foreach (ConnectionInfo info in conns)
                            {
                                // Modules are compared with != on the results of GetModule, so two
                                // connections count as the same module only when that comparison
                                // finds them equal.
                                if (TEipOp.GetModule(info.NodeId, info.IsRightModule, info.SlotIdx, info.ModuleType) != TEipOp.GetModule(TConnInfo.NodeId, TConnInfo.IsRightModule, TConnInfo.SlotIdx, TConnInfo.ModuleType))
                                {
                                    string ip = DataHandling.IpUintToStr(info.PortIPAddr);
                                    if ((DeleteIPsToSync == null) || (DeleteIPsToSync != ip))
                                    {
                                        tIpComboBox.Items.Add(ip);
                                    }
                                }
                            }
                        }
                        DEGridView[columnIndex, i * 2] = tIpComboBox;

                        if (ProjectInfo.IsMonitor)
                        {
                            tIpComboBox.ReadOnly = true;
                            DEGridView[columnIndex, i * 2].Style.BackColor = Color.LightGray;
                            DEGridView[columnIndex, i * 2 + 1].Style.BackColor = Color.LightGray;
                        }
                        // The combo box starts with an empty value, and the user picks from the
                        // items added above.
                        DEGridView[columnIndex, i * 2].Value = "";
                        DEGridView[columnIndex, i * 2].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        DEGridView[columnIndex, i * 2 + 1].ReadOnly = true;
                    }
                }
                else if (colProp == (short)ColName.Model || colProp == (short)ColName.ModuleSize)
                {
                    for (int i = blockIndex; i < blockIndex + count; i++)
                    {
                        DataGridViewDisableButtonCell tModelButton = new DataGridViewDisableButtonCell();
                        tModelButton.Value = "…";
                        tModelButton.Style.Alignment = DataGridViewContentAlignment.BottomCenter;
                        DEGridView[columnIndex, i * 2] = tModelButton;
                        DEGridView[columnIndex, i * 2 + 1].ReadOnly = true;
                        tModelButton.Enabled = true;
                        if (ProjectInfo.IsMonitor)
                        {
                            tModelButton.Enabled = false;
                            DEGridView[columnIndex, i * 2].Style.BackColor = Color.LightGray;
                            DEGridView[columnIndex, i * 2 + 1].Style.BackColor = Color.LightGray;
                        }
                    }
                }
                else if (colProp == (short)ColName.XCoord)
                {
                    for (int i = blockIndex; i < blockIndex + count; i++)
                    {
                        DataGridViewImageCell tPicture1Button = new DataGridViewImageCell();
                        tPicture1Button.Value = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.arrow_left.ico"));
                        tPicture1Button.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        DEGridView[columnIndex, i * 2] = tPicture1Button;
                        DEGridView[columnIndex, i * 2].ReadOnly = true;
                        DataGridViewImageCell tPicture2Button = new DataGridViewImageCell();
                        tPicture2Button.Value = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("EIPBuilder.Resources.Icons.arrow_right.ico"));
                        tPicture2Button.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        DEGridView[columnIndex, i * 2 + 1] = tPicture2Button;
                        DEGridView[columnIndex, i * 2 + 1].ReadOnly = true;
                        DEGridView[columnIndex, i * 2].Style.BackColor = Color.LightGray;
                        DEGridView[columnIndex, i * 2 + 1].Style.BackColor = Color.LightGray;
                    }
                }
                else if ((colProp == (short)ColName.Delta) || 
                         (colProp == (short)ColName.Type_ID) ||
                         (colProp == (short)ColName.YCoord) ||
                         (colProp == (short)ColName.Instance))
                {
                    for (int i = blockIndex; i < blockIndex + count; i++)
                    {
                        DEGridView[columnIndex, i * 2].ReadOnly = true;
                        DEGridView[columnIndex, i * 2 + 1].ReadOnly = true;
                        DEGridView[columnIndex, i * 2].Style.BackColor = Color.LightGray;
                        DEGridView[columnIndex, i * 2 + 1].Style.BackColor = Color.LightGray;
                    }
                }
                else if (colProp == (short)ColName.WriteAddr || 
                         colProp == (short)ColName.ReadAddr || 
                         colProp == (short)ColName.WriteAmt ||
                         colProp == (short)ColName.ReadAmt)
                {
                    if (ProjectInfo.IsMonitor)
                    {
                        for (int i = blockIndex; i < blockIndex + count; i++)
                        {
                            DEGridView[columnIndex, i * 2].ReadOnly = true;
                            DEGridView[columnIndex, i * 2 + 1].ReadOnly = true;

                            if (colProp != (short)ColName.ReadAmt)
                            {
                                DEGridView[columnIndex, i * 2].Style.BackColor = Color.LightGray;
                                DEGridView[columnIndex, i * 2 + 1].Style.BackColor = Color.LightGray;
                            }
                        }
                    }
                }
                columnIndex = columnIndex + 1;
            }
            // Runs after all columns exist, because ChangeControlsState may adjust cells built in
            // any column.
            for (int i = blockIndex; i < blockIndex + count; i++)
            {
                ChangeControlsState(i);
            }
        }

        // 還原cell顏色
        private void DEGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            e.AdvancedBorderStyle.Bottom = DataGridViewAdvancedCellBorderStyle.None;
            if (e.RowIndex >= 1 && e.ColumnIndex >= 0)
            {
                int columnIndex = -1;
                bool colMerge = false;
                // Scans the definitions until the painted column is reached. If the loop ends
                // without a match, colMerge holds the last definition's flag.
                foreach (ColumnInfo col in DeTable.TheUIDefine.Columns)
                {
                    columnIndex = columnIndex + 1;
                    colMerge = col.ColMerge;
                    if (e.ColumnIndex == columnIndex)
                    {
                        break;
                    }
                }

                if (colMerge)
                {
                    if (e.RowIndex % 2 == 0)
                    {
                        e.AdvancedBorderStyle.Top = DEGridView.AdvancedCellBorderStyle.Top;
                    }
                    else
                    {
                        e.AdvancedBorderStyle.Top = DataGridViewAdvancedCellBorderStyle.None;
                    }
                    // CellClickRow holds the odd row of the selected pair, so the lower half is
                    // painted with the selection colour and the whole pair appears selected.
                    if (e.RowIndex == CellClickRow && e.ColumnIndex == CellClickCol)
                    {
                        e.CellStyle.BackColor = e.CellStyle.SelectionBackColor;
                    }
                }
                else
                {
                    e.AdvancedBorderStyle.Top = DEGridView.AdvancedCellBorderStyle.Top;
                }
            }
        }

        /// <summary>
        /// Only AH10EN modules get tooltips, and only on the write address column. Even rows show
        /// the input range and odd rows show the output range, both read from the hardware file.
        /// The ini file is read again each time a cell in that column is formatted.
        /// </summary>
        private void DEGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (EIPCommon.IsAH10EN(TModuleInfo.DeltaModuleId))
            {
                int writeAddrIndex = GetColumnIndex((short)ColName.WriteAddr);

                if (e.ColumnIndex == writeAddrIndex && e.Value != null)
                {
                    DataGridViewCell cell = DEGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    String inStartAddr = "", outStartAddr = "", inScope = "", outScope = "";
                    if (GetStartAddrFromHw(ref inStartAddr, ref inScope, ref outStartAddr, ref outScope))
                    {
                        if (e.RowIndex % 2 == 0)
                        {
                            cell.ToolTipText = MultiLanguage.GetString("IOConn", "RANGE") + " [ 0~" + inScope + " ]";
                        }
                        else
                        {
                            cell.ToolTipText = MultiLanguage.GetString("IOConn", "RANGE") + " [ 0~" + outScope + " ]";
                        }
                    }
                    else
                    {
                        LogManager.GetCurrentClassLogger().Warn("BUG 非從isp開啟，無法取得資料");
                    }
                }
            }
        }

        /// <summary>
        /// Keeps selection in merged columns on the even (main) row of a block and records the
        /// paired odd row in CellClickRow/CellClickCol for CellPainting. In other columns it clears
        /// those fields to -1 so that no extra cell is highlighted.
        /// </summary>
        private void DEGridView_SelectedBgColorHandle()
        {
            if (DEGridView.CurrentCell == null)
            {
                return;
            }

            int columnIndex = -1;
            bool colMerge = false;
            // Same definition scan as in CellPainting, matched against the current cell's column.
            foreach (ColumnInfo col in DeTable.TheUIDefine.Columns)
            {
                columnIndex = columnIndex + 1;
                colMerge = col.ColMerge;
                if (DEGridView.CurrentCell.ColumnIndex == columnIndex)
                {
                    break;
                }
            }
            if (colMerge)
            {
                if (DEGridView.CurrentCell.RowIndex % 2 == 0)
                {
                    if (PressKeyDown && DEGridView.CurrentCell.RowIndex + 2 < DEGridView.RowCount)
                    {
                        // Pressing Down on an even row jumps two rows to the next block's even
                        // row, when a following pair exists.
                        DEGridView.CurrentCell = DEGridView.Rows[DEGridView.CurrentCell.RowIndex + 2].Cells[DEGridView.CurrentCell.ColumnIndex];
                        CellClickCol = DEGridView.CurrentCell.ColumnIndex;
                        CellClickRow = DEGridView.CurrentCell.RowIndex + 1;
                    }
                    else
                    {
                        CellClickCol = DEGridView.CurrentCell.ColumnIndex;
                        CellClickRow = DEGridView.CurrentCell.RowIndex + 1;
                    }
                }
                else if (DEGridView.CurrentCell.RowIndex >= 1)
                {
                    if (PressKeyDown)
                    {
                        // On one of the last two rows there is no next pair, so Down falls back to
                        // the even row above instead of moving past the grid.
                        if ((DEGridView.CurrentCell.RowIndex == DEGridView.RowCount - 1) || (DEGridView.CurrentCell.RowIndex == DEGridView.RowCount - 2))
                        {
                            DEGridView.CurrentCell = DEGridView.Rows[DEGridView.CurrentCell.RowIndex - 1].Cells[DEGridView.CurrentCell.ColumnIndex];
                            CellClickCol = DEGridView.CurrentCell.ColumnIndex;
                            CellClickRow = DEGridView.CurrentCell.RowIndex + 1;
                        }
                        else
                        {
                            DEGridView.CurrentCell = DEGridView.Rows[DEGridView.CurrentCell.RowIndex + 1].Cells[DEGridView.CurrentCell.ColumnIndex];
                            CellClickCol = DEGridView.CurrentCell.ColumnIndex;
                            CellClickRow = DEGridView.CurrentCell.RowIndex + 1;
                        }
                    }
                    else
                    {
                        DEGridView.CurrentCell = DEGridView.Rows[DEGridView.CurrentCell.RowIndex - 1].Cells[DEGridView.CurrentCell.ColumnIndex];
                        CellClickCol = DEGridView.CurrentCell.ColumnIndex;
                        CellClickRow = DEGridView.CurrentCell.RowIndex + 1;
                    }
                }
            }
            else
            {
                CellClickCol = -1;
                CellClickRow = -1;
            }
            // A full Refresh is needed because the highlighted odd row is not the current cell, so
            // the grid would not repaint it by itself.
            DEGridView.Refresh();
        }

        private void DEGridView_SelectionChanged(object sender, EventArgs e)
        {
            DEGridView_SelectedBgColorHandle();
        }

        /// <summary>
        /// Inserts a new empty block before the block of the current row. An index equal to
        /// Blocks.Count is allowed and appends at the end. Only the EIP protocol type creates a
        /// block.
        /// </summary>
        private void MenuItem_Insert_Click(object sender, EventArgs e)
        {
            int currentBlockIndex = DEGridView.CurrentCell.RowIndex / 2;
            if (currentBlockIndex <= DeTable.Blocks.Count)
            {
                EIPBlock dataExBlock;
                switch (DeTable.ProtocolType)
                {
                    //- EIP
                    case (short)EnumDataExProtocolType.EIP:
                        dataExBlock = new EIPBlock();
                        DeTable.Blocks.Insert(currentBlockIndex, dataExBlock);
                        break;
                }
                TableRepaint("insert", currentBlockIndex);
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("BUG: Block插入位置錯誤");
            }
            ProjectInfo.IsOperated = true;
        }

        private void DEGridView_MouseDown(object sender, MouseEventArgs e)
        {
            // On a right click over a cell whose row is not selected, the selection moves to that
            // row and its cell becomes current. The context menu handlers read CurrentCell, so
            // they then act on the row under the pointer.
            DataGridView dgv = sender as DataGridView;
            if (e.Button == MouseButtons.Right)
            {
                DataGridView.HitTestInfo target = dgv.HitTest(e.X, e.Y);
                if (target.Type == DataGridViewHitTestType.Cell && !dgv.Rows[target.RowIndex].Selected)
                {
                    dgv.ClearSelection();
                    dgv.CurrentCell = dgv.Rows[target.RowIndex].Cells[target.ColumnIndex];
                    dgv.Rows[target.RowIndex].Selected = true;
                }
            }
        }

        /// <summary>
        /// 區塊的按鈕: Help 欄選擇連線 (有 EDS 用 HelpForm, 沒有 EDS 的裝置用 HelpForm_NonEDS, 組態大小取自同 IP 節點上載的 cfg_size),
        /// Property 欄設定連線屬性 (RPI, 觸發方式, PropertyFrm)
        /// </summary>
        private void DEGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header clicks, cells that are not disable-button cells, disabled buttons,
            // and rows past the last block.
            DataGridViewDisableButtonCell button = e.RowIndex < 0 ? null : DEGridView[e.ColumnIndex, e.RowIndex] as DataGridViewDisableButtonCell;
            if (button == null || !button.Enabled || e.RowIndex / 2 >= DeTable.Blocks.Count)
            {
                return;
            }
            DataExBlock block = DeTable.Blocks[e.RowIndex / 2];
            Form form;
            if (e.ColumnIndex == GetColumnIndex(ColumnInfo.SetSlaveModule))
            {
                if (block.HasEds)
                    form = new HelpForm(ref block, DeLenthDefine.CFG_DATA_LENGTH);
                else
                    form = new HelpForm_NonEDS(TModuleInfo, ((NodeEIP)TEipOp.GetNode(TEipOp.GetAllConnectionFromIP(block.IpAddress)[0].NodeId).NodeBase).cfg_size, ref block, DeLenthDefine.CFG_DATA_LENGTH);
            }
            else
            {
                form = new PropertyFrm(block.AdapterEdsName, ref block);
            }
            // The dialog is disposed after use. Only OK redraws that one block's rows through
            // AddDataToTable and marks the project changed.
            using (form)
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    AddDataToTable(e.RowIndex / 2, 1);
                    ProjectInfo.IsOperated = true;
                }
            }
        }

        /// <summary>
        /// Clearing replaces the current block with a new empty EIPBlock at the same index, so the
        /// blocks after it keep their positions. The whole table is then repainted.
        /// </summary>
        private void MenuItem_Clean_Click(object sender, EventArgs e)
        {
            int currentBlockIndex = DEGridView.CurrentCell.RowIndex / 2;
            if (currentBlockIndex < DeTable.Blocks.Count)
            {
                EIPBlock dataExBlock;
                switch (DeTable.ProtocolType)
                {
                    //- EIP
                    case (short)EnumDataExProtocolType.EIP:
                        dataExBlock = new EIPBlock();
                        DeTable.Blocks.RemoveAt(currentBlockIndex);
                        DeTable.Blocks.Insert(currentBlockIndex, dataExBlock);
                        break;
                }
                TableRepaint();
            }
            else
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("BUG: Block清除位置錯誤");
            }
            ProjectInfo.IsOperated = true;
        }

        /// <summary>
        /// Swaps the current block with the one above in DeTable.Blocks. TableRepaint with "moveup"
        /// and the original index then updates the grid rows to match.
        /// </summary>
        private void MenuItem_MoveUp_Click(object sender, EventArgs e)
        {
            int currentBlockIndex = DEGridView.CurrentCell.RowIndex / 2;
            // 資料交換Block位置交換
            DataExBlock tempBlock = DeTable.Blocks[currentBlockIndex]; //此Block往上移
            DeTable.Blocks[currentBlockIndex] = DeTable.Blocks[currentBlockIndex - 1];
            DeTable.Blocks[currentBlockIndex - 1] = tempBlock;
            // 資料顯示表格交換
            TableRepaint("moveup", currentBlockIndex); //此Block往上移
            ProjectInfo.IsOperated = true;
        }

        /// <summary>
        /// Swaps the current block with the one below, then repaints with "movedown".
        /// </summary>
        private void MenuItem_MoveDown_Click(object sender, EventArgs e)
        {
            int currentBlockIndex = DEGridView.CurrentCell.RowIndex / 2;
            // 資料交換Block位置交換
            DataExBlock tempBlock = DeTable.Blocks[currentBlockIndex]; //此Block往下移
            DeTable.Blocks[currentBlockIndex] = DeTable.Blocks[currentBlockIndex + 1];
            DeTable.Blocks[currentBlockIndex + 1] = tempBlock;
            // 資料顯示表格交換
            TableRepaint("movedown", currentBlockIndex); //此Block往下移
            ProjectInfo.IsOperated = true;
        }

        /// <summary>
        /// A current row beyond the last block is a blank row, so a warning is shown instead of
        /// deleting.
        /// </summary>
        private void MenuItem_Delete_Click(object sender, EventArgs e)
        {
            int currentBlockIndex = DEGridView.CurrentCell.RowIndex / 2;
            if (currentBlockIndex >= DeTable.Blocks.Count)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(MultiLanguage.GetString("IOConn","CANNOT_DELETE"));
            }
            else
            {
                BlockDelete(currentBlockIndex);
            }

            ProjectInfo.IsOperated = true;
        }

        /// <summary>
        /// After the user confirms, every block is removed and the whole grid is repainted.
        /// </summary>
        private void btn_DeleteAll_Click(object sender, EventArgs e)
        {
            string title = MultiLanguage.GetString("IOConn","CONNECTION_DELETE");
            string sureDeletAll = MultiLanguage.GetString("IOConn","SURE_DELETEALL");
            DialogResult r = DevExpress.XtraEditors.XtraMessageBox.Show(sureDeletAll, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (r != System.Windows.Forms.DialogResult.Yes)
            {
                return;
            }
            else
            {
                DeTable.Blocks.Clear();
                TableRepaint();
            }
        }

        /// <summary>
        /// Asks for confirmation, and only a No answer cancels. Deleting an RTU block deletes every
        /// block that shares its RTU_EDSIndex, repainting and updating the count after each
        /// removal.
        /// </summary>
        private void BlockDelete(int deleteIndex)
        {
            string title = MultiLanguage.GetString("IOConn", "CONNECTION_DELETE");
            string sureDelet = MultiLanguage.GetString("IOConn", "SURE_DELETE");
            DialogResult r = DevExpress.XtraEditors.XtraMessageBox.Show(sureDelet, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (r == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            if (DeTable.Blocks[deleteIndex].isRTUConn)
            {
                ushort rtuIdx = DeTable.Blocks[deleteIndex].RTU_EDSIndex;
                // After each removal the loop index is reset to the new count, so the scan starts
                // again from the last block. Example: with blocks 1 and 4 sharing an index, block
                // 4 is removed first, the scan restarts at the end, and block 1 is removed next.
                for (int i = (DeTable.Blocks.Count - 1); i >= 0; i--)
                {
                    DataExBlock item = DeTable.Blocks[i];
                    if (item.RTU_EDSIndex == rtuIdx)
                    {
                        DeTable.Blocks.RemoveAt(i);
                        TableRepaint("delete", i);
                        SetLabelBlockCountText(DeTable.Blocks.Count.ToString());
                        i = DeTable.Blocks.Count;//從最後一個block重新檢查
                    }
                }
            }
            else
            {
                switch (DeTable.ProtocolType)
                {
                    //- EIP
                    case (short)EnumDataExProtocolType.EIP:
                        DeTable.Blocks.RemoveAt(deleteIndex);
                        break;
                }
                TableRepaint("delete", deleteIndex);
                SetLabelBlockCountText(DeTable.Blocks.Count.ToString());
            }
        }

        /// <summary>
        /// Records whether the last key was Down, for SelectedBgColorHandle to decide where to move
        /// in merged columns. Any other key clears the flag.
        /// </summary>
        private void DEGridView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down)
            {
                this.PressKeyDown = true;
            }
            else
            {
                PressKeyDown = false;
            }

            // The Delete key works like the Delete menu item. It marks the project changed only
            // when a real block was targeted.
            if (e.KeyCode == Keys.Delete)
            {
                int currentBlockIndex;
                currentBlockIndex = DEGridView.CurrentCell.RowIndex / 2;
                if (currentBlockIndex >= DeTable.Blocks.Count)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(MultiLanguage.GetString("IOConn", "CANNOT_DELETE"));
                }
                else
                {
                    BlockDelete(currentBlockIndex);
                    ProjectInfo.IsOperated = true;
                }
            }
        }

        private void DEGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
        }

        private void DataGridViewTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
        }
    }
}
