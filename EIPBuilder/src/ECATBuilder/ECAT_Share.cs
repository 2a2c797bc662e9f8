/*
 * Packs an ECAT project into one byte buffer and keeps the index of where each packed file sits in
 * it. The index lives in one shared ECATProjectIndexInfo instance. CompressProject compresses the
 * network file, the ESI ini of each non-master node and the tag file back to back, recording each
 * offset and size. Save writes the shared instance through the Delta.IO serializer, and Load
 * replaces it. FileExists checks the same source files that CompressProject reads, so running it
 * first catches a missing one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using EIPBuilder.Utility;
using EIPBuilder;
using EIPBuilder.NetworkNode;
using EIPBuilder.MessageWindow;

namespace ECATBuilder
{
    /// <summary>
    /// One packed file's name, its byte offset in the combined buffer and its compressed size,
    /// marked serializable so it is saved with the index.
    /// </summary>
    [Serializable]
    public class ProjectFileInfo
    {
        public string FileName { get; set; }
        public uint BeginPostion { get; set; }
        public uint FileSize { get; set; }
    }

    /// <summary> Project 檔的索引表，控制細部的 file 1. network, 2. tag table, 3. esi.inis 4. version , 包住所有 filebuffer </summary>
    class ECATProjectIndexInfo
    {
        /// <summary>
        /// The shared index. Load swaps in a new object, so a reference taken from GetInstance
        /// before a Load keeps pointing at the old one.
        /// </summary>
        private static ECATProjectIndexInfo instance = new ECATProjectIndexInfo();
        /// <summary>
        /// Paths are built on each use, so they follow the current ProjectInfo.ProjectPath.
        /// </summary>
        private string NetworkFilePath { get { return ProjectInfo.ProjectPath + "\\" + ProjectInfo.ECAT_NETWORK; } }
        private string TagFilePath { get { return ProjectInfo.ProjectPath + "\\" + ProjectInfo.ECAT_TAG; } }

        public System.Version VersionNo { get; private set; }
        public ProjectFileInfo NetworkFile { get; set; }
        public List<ProjectFileInfo> EsiIniFiles { get; set; }
        public ProjectFileInfo TagFile { get; set; }

        public ECATProjectIndexInfo()
        {
            VersionNo = new Version("0.1");
            EsiIniFiles = new List<ProjectFileInfo>();
            NetworkFile = new ProjectFileInfo();
            TagFile = new ProjectFileInfo();
        }

        public static ECATProjectIndexInfo GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// 檢查工程的 Network File 及 ESI INI 是否存在        
        /// </summary>
        /// <returns>
        /// True: 檔案齊全 , False: 有檔案缺失
        /// </returns>
        public bool FileExists()
        {
            // Network file
            if (!File.Exists(NetworkFilePath))
                return false;

            // Tag file
            if (!File.Exists(TagFilePath))
                return false;

            // ESI ini file
            BaseOperator op = ProjectInfo.GetOperator();
            // Master nodes are skipped. Every other node's ini is named after its
            // CpuModule.CreateTime, and the first missing file ends the check with false.
            foreach (int id in op.GetAllNodeId())
            {
                NodeInfo node = op.GetNode(id);
                if (node.IsMaster) continue;

                string stationID = node.CpuModule.CreateTime;
                string esiIniPath = ProjectInfo.ProjectPath + "\\" + stationID + ".ini";
                if (!File.Exists(esiIniPath))
                    return false;
            }
            return true;
        }

        public bool CompressProject(ref byte[] pakData)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);

            // One temp file is reused for every compression, and each result is read back right
            // after its Compress call, before the next call writes to the same path.
            string tempPath = ProjectInfo.EcatProjectPath + "\\ECATTEMP\\Temp_CompressFile";
            bool ans = Compression.Compress(NetworkFilePath, tempPath);
            // A failed compression returns false without touching pakData, but index fields
            // already set during this call keep their new values.
            if (!ans) return false;

            byte[] buffer = File.ReadAllBytes(tempPath);
            NetworkFile.FileName = ProjectInfo.ECAT_NETWORK;
            NetworkFile.BeginPostion = 0; // network 放在最前面
            NetworkFile.FileSize = (uint)buffer.Length;
            writer.Write(buffer, 0, buffer.Length);

            // 把所有的ESI ini資料全部暫時整合在一個檔案 , 並將每個ini file的位置當做ini的ID
            EsiIniFiles.Clear();
            BaseOperator op = ProjectInfo.GetOperator();
            foreach (int id in op.GetAllNodeId())
            {
                NodeInfo node = op.GetNode(id);
                if (node.IsMaster) continue;

                string stationID = node.CpuModule.CreateTime;
                string esiIniPath = ProjectInfo.ProjectPath + "\\" + stationID + ".ini";

                ans = Compression.Compress(esiIniPath, tempPath);
                if (!ans) return false;

                buffer = File.ReadAllBytes(tempPath);
                ProjectFileInfo esiIniInfo = new ProjectFileInfo();
                esiIniInfo.FileName = stationID + ".ini";
                // Each offset is the buffer length before that write, so the files sit back to
                // back. With a 100-byte network block and a 40-byte first ini, that ini starts at
                // 100 and the next file at 140.
                esiIniInfo.BeginPostion = (uint)stream.Length;
                esiIniInfo.FileSize = (uint)buffer.Length;
                EsiIniFiles.Add(esiIniInfo);
                writer.Write(buffer, 0, buffer.Length);
            }

            // 把 tag 資料整合在檔案 , 並將 tag file 的位置當做 tag file 的 id
            ans = Compression.Compress(TagFilePath, tempPath);
            if (!ans) return false;

            buffer = File.ReadAllBytes(tempPath);
            TagFile.FileName = ProjectInfo.ECAT_TAG;
            TagFile.BeginPostion = (uint)stream.Length;
            TagFile.FileSize = (uint)buffer.Length;
            writer.Write(buffer, 0, buffer.Length);

            // Final layout is the network file at offset 0, then the non-master ini files in
            // GetAllNodeId order, then the tag file.
            pakData = stream.ToArray();
            writer.Close();
            stream.Close();
            return true;
        }

        public bool Save(string fileName, bool isSecurity = true)
        {
            try
            {
                using (Delta.IO.XmlSerializer sr = new Delta.IO.XmlSerializer())
                {
                    sr.SerializationIgnoredAttributeType = null;

                    // Always serializes the shared instance rather than this object, so calling
                    // Save on a separately constructed index still writes the singleton.
                    if (isSecurity) sr.SerializeToSecurityFile(instance, fileName);
                    else sr.Serialize(instance, fileName);
                }
            }
            catch (Exception ex)
            {
                // Serializer errors are shown in a message box and turned into a false result
                // instead of being rethrown.
                XtraMessageBox.Show(ex.Message, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        public bool Load(string fileName, bool isSecurity = true)
        {
            try
            {
                using (Delta.IO.XmlDeserializer char_sr = new Delta.IO.XmlDeserializer())
                {
                    // If the file is missing, loading is skipped but the method still returns
                    // true, leaving the current instance in place.
                    if (File.Exists(fileName))
                    {
                        Object tempsr;
                        if (isSecurity)
                        {
                            tempsr = char_sr.DeserializeFromSecurityFile(fileName);
                        }
                        else
                        {
                            tempsr = char_sr.Deserialize(fileName);
                        }
                        // Content that does not deserialize to this type makes the cast throw,
                        // which is caught and returns false.
                        instance = (ECATProjectIndexInfo)tempsr;
                    }
                }
            }
            catch (Exception ex)
            {
                XtraMessageBox.Show(ex.Message, "ECAT Builder", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }


    } // end of class

} // end of namespace
