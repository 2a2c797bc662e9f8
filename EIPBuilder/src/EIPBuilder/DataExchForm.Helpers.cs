using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using EIPBuilder.EIP;
using EIPBuilder.Utility;

namespace EIPBuilder
{
    public partial class DataExchForm : DevExpress.XtraEditors.XtraForm
    {
        #region Invoke callbacks
        public delegate void UpdateAfterMonitorCallBack(UInt16[] monitorStatus, int blockCount);
        private delegate void AddDataToTableCallBack(int blockIndex, int count);
        private delegate void AddControlsInTableCallBack(int blockIndex, int count);
        private delegate void ChangeControlsStateCallBack(int blockIndex);
        private delegate void DgvRowClearCallBack();
        private delegate void SetLabelBlockCountTextCallBack(string text);
        private delegate void SetDgvRowCountCallBack(int count);
        private delegate void ColumnWidthAdjustCallBack();
        private delegate bool CompileCallBack(int blockIndex, int count, ref System.Collections.Generic.Dictionary<string, string> blockToErrorMsg, ref System.Collections.Generic.List<int> erroeBlockDelete);
        private delegate void ShowMonitorColumnsCallBack();
        private delegate void HideMonitorColumnsCallBack();
        private delegate void DeGridView_ChangeSelectionCallBack();
        private delegate void ShowOnlineExceptionCallBack(string msg, ushort errorCat);
        #endregion

        /// <summary>
        /// Loads the table file (key MAP_DATA of section IO_CONN) into DeTable. A file whose length
        /// is no whole number of tagged records holds untagged ones.
        /// </summary>
        public void ReadFile(string path, bool isFinishUpload)
        {
            Delta.IO.IniHelper ini = new Delta.IO.IniHelper(path);
            DeLenthDefine.UseTag(TModuleInfo);
            byte[] data = new byte[DeLenthDefine.TOTAL_LENGTH * MaxConnCount];
            int len = ini.ReadMultiKey(DataExFileProcess.SECTION, DataExFileProcess.KEY, ref data);
            bool isUseTag = len % DeLenthDefine.TOTAL_LENGTH == 0;
            if (!isUseTag)
            {
                DeLenthDefine.NoUseTag(TModuleInfo);
            }
            Unpack(data, len, isUseTag, isFinishUpload, path);
            DeLenthDefine.UseTag(TModuleInfo);
        }

        /// <summary>
        /// The device letters of a master device code (DataExFwPacket.ASS_MASTER_DEV), as the
        /// table shows addresses: "D" for ASS_MASTER_DEV_D.
        /// </summary>
        private string GetMasterDev(ushort devNum)
        {
            return UpdateDeltaRTUConn.GetMasterDev(devNum);
        }

        private bool IsTagConnect(string edsPath, string connectionKey)
        {
            return new ConnectionEds().IsTagConnect(edsPath, connectionKey);
        }

        /// <summary>
        /// In tag mode the input row of a block shows its tag name in place of the address.
        /// </summary>
        private void ShowTagUI(DataExBlock block, int rowIndex, bool isRead, bool isReset)
        {
            int index = GetColumnIndex(ColumnInfo.InputAmount);
            DEGridView[index, rowIndex].Value = isReset ? block.TagName : DEGridView[index, rowIndex].Value;
            DEGridView[index, rowIndex].ReadOnly = !isRead;
        }

        /// <summary>
        /// Reads the addresses of an AIO/DIO connection from its configuration data.
        /// </summary>
        private bool GetReadWriteAddrFromConfig(byte[] configData, out string readAddr, out string writeAddr, string edsName, string connKey)
        {
            readAddr = "";
            writeAddr = "";
            return new EIPBlock().GetReadWriteAddrShowText(configData, ref readAddr, ref writeAddr, edsName, connKey);
        }

        /// <summary>
        /// Allows or stops the table's editing commands (its context menu and buttons), as
        /// monitoring ends or starts.
        /// </summary>
        public void EnableBtn(bool enable)
        {
            contextMenuStrip1.Enabled = enable;
            foreach (Control control in splitContainer1.Panel1.Controls)
            {
                if (control is DevExpress.XtraEditors.SimpleButton)
                {
                    control.Enabled = enable;
                }
            }
        }

        /// <summary>
        /// Reloads the tags of the programming tool's project whenever its tag file is written, so
        /// the table checks tag names against the current list.
        /// </summary>
        private void MonitorEIPTagFile()
        {
            string folder = ProjectInfo.IspProjectPath;
            string name = ProjectInfo.IspProjectName + ProjectInfo.EIP_TAG;
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return;
            }
            FileSystemWatcher watcher = new FileSystemWatcher(folder, name);
            watcher.NotifyFilter = NotifyFilters.LastWrite;
            watcher.Changed += (sender, e) =>
            {
                DateTime writeTime = File.GetLastWriteTime(e.FullPath);
                // One save raises several events; the tags are read once per write time.
                if (fileWriteTime.ContainsKey(e.FullPath) && (DateTime)fileWriteTime[e.FullPath] == writeTime)
                {
                    return;
                }
                fileWriteTime[e.FullPath] = writeTime;
                DataExchTag.AddTagToDataExchTagDic();
            };
            watcher.EnableRaisingEvents = true;
            this.FormClosed += (sender, e) => watcher.Dispose();
        }
    }
}
