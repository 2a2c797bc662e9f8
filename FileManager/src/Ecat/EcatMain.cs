/*
 * Imports EtherCAT slave description XML files, writes a per-device .ini and .db for each device,
 * removes devices, and replaces per-device PNG pictures, all under the folder stored in
 * Utility.DescrFilePath["ECAT"]. ESICache.xml in that folder lists the known devices and vendors,
 * and LoadFileFromESICashe loads it into EcatParserTotalDevices, keyed "vendor.product.revision".
 * Importing takes several steps in order: paths are collected, Predecessor copies and checks the
 * files and parses them into ParsedEsiList, the review tree shows the devices, and Install writes
 * the files. Uninstall and image change first reload the dictionary from the cache, then work on
 * the rows the user marked or edited in their tree. DeleteESICach is shared by every path that
 * drops devices from the cache, and it also deletes a vendor's XML once none of that vendor's
 * devices remain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using Obledex.ESIPaser;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;

namespace FileManager.Ecat
{
    public class EcatMain : Base, IInstall, IUninstall, IImgChange
    {
        #region ECAT需要用到的變數

        /// <summary>
        /// Column indexes of the uninstall tree, which has an extra checkbox column first, so each
        /// data column sits one place to the right of the other two layouts.
        /// </summary>
        private enum TreeColum_ECAT_Uninstall
        {
            CHECKBOX,
            VENDOR,
            DES,
            PROCODE,
            REVNO,
            IMAGE
        }
        /// <summary>
        /// Column indexes of the image-change tree; they share positions 0 to 4 with
        /// TreeColum_ECAT_Install.
        /// </summary>
        private enum TreeColum_ECAT_Change
        {
            VENDOR,
            DES,
            PROCODE,
            REVNO,
            IMAGE
        }
        /// <summary>
        /// Column indexes of the install review tree, in the order CreatReviewTreeList adds its
        /// columns; BTN is the sixth column, which holds the change-image button.
        /// </summary>
        private enum TreeColum_ECAT_Install
        {
            VENDOR,
            DES,
            PROCODE,
            REVNO,
            IMAGE,
            BTN
        }

        /// <summary>
        /// ESI file paths picked for import; filled by SetFilePaths and BrowseBtnClick, and
        /// replaced by the copied paths in Predecessor when its checks pass.
        /// </summary>
        private List<string> ECATFileLIst { get; set; }
        /// <summary>
        /// ESI objects parsed by Predecessor; Install writes .ini and .db files from these devices.
        /// </summary>
        private List<ESI> ParsedEsiList { get; set; }
        /// <summary>
        /// Device rows keyed "vendorId.productCode.revisionNo", for example "2.4096.1", filled
        /// either from ESICache.xml or from freshly parsed files; every tree and every delete path
        /// reads it.
        /// </summary>
        private Dictionary<string, ECATInfo> EcatParserTotalDevices { get; set; }
        #endregion


        /// <summary>
        /// Creates all three collections up front so no interface method has to check for null.
        /// </summary>
        public EcatMain()
        {
            ParsedEsiList = new List<ESI>();
            ECATFileLIst = new List<string>();
            EcatParserTotalDevices = new Dictionary<string, ECATInfo>();
        }

        #region 介面IInstall需要實作的Method
        string IInstall.GetLabelPreImportText()
        {
            return Resource.Resx.MultiLanguage.GetString("FileManager", "ESIPreImport") + ".";
        }
        string IInstall.GetLabelImportText()
        {
            return Resource.Resx.MultiLanguage.GetString("FileManager", "ESIImport") + "...";
        }
        string IInstall.GetLabelPreimportNoticeText()
        {
            return Resource.Resx.MultiLanguage.GetString("FileManager", "ESIImage") + ".";
        }
        string[] IInstall.GetInstallOption()
        {
            return new[] { Resource.Resx.MultiLanguage.GetString("FileManager", "ESI_Install_Option1"), Resource.Resx.MultiLanguage.GetString("FileManager", "ESI_Install_Option2") };
        }
        string IInstall.GetExtensionName()
        {
            return "xml";
        }
        /// <summary>
        /// Appends the paths without removing duplicates, so repeated calls add to the list.
        /// </summary>
        void IInstall.SetFilePaths(string[] paths)
        {
            ECATFileLIst.AddRange(paths);
        }
        int IInstall.GetFilePathsCount()
        {
            return ECATFileLIst.Count;
        }
        /// <summary>
        /// Clears only the path and parsed lists; the device dictionary keeps its entries.
        /// </summary>
        void IInstall.CleanFilePaths()
        {
            ParsedEsiList.Clear();
            ECATFileLIst.Clear();
        }
        void IInstall.InitialFolder() { }

        //離開BrowsePath時需要做的事
        void IInstall.OnWizardPageBrosweShow()
        {
            // Removes every key now in the dictionary from ESICache.xml, so devices that
            // Predecessor parsed into the cache are dropped again before the in-memory state is
            // cleared.
            PaserDeleteESICach(EcatParserTotalDevices);
            EcatParserTotalDevices.Clear();
            ParsedEsiList.Clear();
            ECATFileLIst.Clear();
        }
        void IInstall.Install()
        {
            try
            {
                // The progress maximum counts every parsed device, including those whose .ini
                // already exists and get no task.
                int totalDevs = 0;
                foreach (var esi in ParsedEsiList)
                {
                    foreach (var dev in esi.Devices)
                    {
                        totalDevs++;
                    }
                }
                GetInstallingProgressBar().Properties.Maximum = totalDevs;
                // Starts one task per device with no .ini yet; each lambda captures that
                // iteration's esi, device and paths, because C# foreach variables are fresh on
                // every pass.
                List<Task> threads = new List<Task>();
                foreach (var esi in ParsedEsiList)
                {
                    var vendorid = esi.Vendor.Id.ToString();
                    foreach (var device in esi.Devices)
                    {
                        string fullIniPath = Utility.DescrFilePath["ECAT"] + @"\ENIBuilder\ESIIni\" + vendorid + "." + device.ProductCode + "." + device.RevisionNo + ".ini";
                        string fullDbPath = fullIniPath.Replace(".ini", ".db");
                        // A device whose .ini already exists is skipped, so an existing .ini and
                        // .db are never rewritten here.
                        if (!File.Exists(fullIniPath))
                            threads.Add(Task.Factory.StartNew(() =>
                            {
                                esi.WriteIni(fullIniPath, device);
                                esi.WriteDb(Utility.DescrFilePath["ECAT"] + @"\ENIBuilder\ESIIni\" + @"schema.db", fullDbPath, device);
                            })); 
                    }
                }
                // Polls the tasks on the calling thread and moves the bar to the number finished;
                // a task that throws also counts, since IsCompleted is true for faulted tasks.
                int completedTaskCount = threads.Count(t => t.IsCompleted);
                while (completedTaskCount != threads.Count)
                {
                    GetInstallingProgressBar().Position = completedTaskCount;
                    GetInstallingProgressBar().Update();
                    completedTaskCount = threads.Count(t => t.IsCompleted);
                }
                // Sets the bar to the full device total, which covers the devices that were
                // skipped.
                GetInstallingProgressBar().Position = totalDevs;
                GetInstallingProgressBar().Update();
            }
            catch (Exception ex)
            {
                // Any exception raised while setting up the tasks is shown in a message box and is
                // not thrown again.
                MessageBox.Show(ex.ToString());
            }
        }

        //Prepare前一動
        void IInstall.Predecessor()
        {
            // Reloads the dictionary from ESICache.xml so both duplicate checks compare the new
            // files against what is installed now.
            LoadFileFromESICashe();


            // The files are copied into ENIBuilder\EtherCAT only if the user accepted every
            // same-name replacement; on cancel the original paths stay in the list.
            if (CheckNoDuplicateEsiFile(ECATFileLIst.ToArray()))
            {
                var newList = new List<string>();
                foreach (string path in ECATFileLIst)
                {
                    //複製檔案過來
                    newList.Add(CopyFile(path));
                }
                // The list switches to the copied paths only when no cross-file duplicate was
                // found or the user accepted the replacement.
                if (DifferentESIDuplicateDevice(newList))
                {
                    ECATFileLIst = newList;
                }

            }

            // The dictionary is rebuilt from the parsed files alone, so the review tree shows just
            // the devices being imported.
            EcatParserTotalDevices.Clear();
            ParsedEsiList = new List<ESI>();
            List<string> DelPath = new List<string>();
            foreach (var path in ECATFileLIst)
            {
                var esi = new ESI();
                var ecatInfoColl = new List<DeviceInfo>();
                // Parses with the ECAT root and true; a false result shows the file name and
                // queues the path for removal.
                var result = esi.Parse(path, Utility.DescrFilePath["ECAT"], true);
                if (!result)
                {
                    MessageBox.Show(Resource.Resx.MultiLanguage.GetString("FileManager", "ESIPaser") + ": " + path);
                    DelPath.Add(path);
                    continue;
                }

                VendorInfo vendor = esi.Vendor;
                List<DeviceInfo> devicelist = esi.Devices;
                foreach (DeviceInfo device in devicelist)
                {
                    // Builds the shared key, for example vendor 2, product 4096, revision 1 gives
                    // "2.4096.1"; the .ini and .png names use the same key.
                    var vendorkey = vendor.Id.ToString() + "." + device.ProductCode.ToString() + "." +
                                    device.RevisionNo.ToString();
                    var eif = new ECATInfo();
                    eif.VendorId = vendor.Id.ToString();
                    eif.ProductCode = device.ProductCode.ToString();
                    eif.RevisionNo = device.RevisionNo.ToString();
                    eif.IniPath = Utility.DescrFilePath["ECAT"] + @"\ENIBuilder\ESIIni\" + vendorkey +
                                  ".ini";
                    eif.ESIFileName = path;
                    // The display name is the device name plus the revision in hex, parsed as
                    // decimal first; revision "17" gives "Name (0x11)".
                    eif.VendorName = device.Name + " (0x" + string.Format("{0:X}", Convert.ToInt32(device.RevisionNo.ToString(), 10)) + ")";
                    eif.Description = device.DetailName;
                    if (File.Exists(Utility.DescrFilePath["ECAT"] + @"\ENIBuilder\EtherCATImage\" + vendorkey + ".png"))
                    {
                        // The PNG is copied into a new Bitmap while the stream is open, so the
                        // stream can be closed and the file is not kept open.
                        using (FileStream fs = new FileStream(Utility.DescrFilePath["ECAT"] + @"\ENIBuilder\EtherCATImage\" + vendorkey + ".png", FileMode.Open, FileAccess.Read))
                        using (Image loadedImage = Image.FromStream(fs))
                        {
                            eif.DeviceImage = new Bitmap(loadedImage);
                        }
                    }
                    // The parser leaves out devices already cached, by an earlier file too, and
                    // a device repeated in its file, so each key comes once.
                    EcatParserTotalDevices.Add(vendorkey, eif);
                }
                ParsedEsiList.Add(esi);
            }

            // Bad paths are removed after the loop, because the list cannot change while the
            // foreach is enumerating it.
            foreach (var delPath in DelPath)
            {
                ECATFileLIst.Remove(delPath);
            }

        }

        //創造選擇頁面的tree list
        void IInstall.CreatReviewTreeList()
        {
            // Rebuilds the tree each time: it clears nodes and columns, then adds columns in the
            // order of TreeColum_ECAT_Install.
            var treeList = GetInstallReviewTree();
            treeList.Nodes.Clear();
            treeList.Columns.Clear();

            Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "VendorName"));
            Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "Description"));
            Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "Pro"));
            Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "Rev"));
            // The first image column shows the current picture; the second holds the editable
            // button column that SetImage responds to.
            TreeListColumn imgColumn = Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "SoftImage"));
            imgColumn.ColumnEdit = GetPictureColumnEdit();
            imgColumn = Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "ChangeImage"));
            imgColumn.ColumnEdit = GetPictureBtnColumnEdit();
            imgColumn.OptionsColumn.AllowEdit = true;
            treeList.BeginUpdate();
            foreach (var eif in EcatParserTotalDevices)
            {
                // Each row gets five values, for the vendor name, description, product code,
                // revision and picture columns.
                treeList.AppendNode(new object[] { eif.Value.VendorName, eif.Value.Description, eif.Value.ProductCode, eif.Value.RevisionNo, eif.Value.DeviceImage }, null);
            }
            treeList.BestFitColumns();
            treeList.EndUpdate();
        }
        /// <summary>
        /// Finds the dictionary entry by the row's display name, product code and revision; when
        /// more than one entry matches, the last one wins.
        /// </summary>
        void IInstall.SetImage(TreeListNode node, Image img)
        {
            ECATInfo eif = null;
            foreach (var info in EcatParserTotalDevices)
            {
                if (info.Value.VendorName == (string)node.GetValue((int)TreeColum_ECAT_Install.VENDOR) &&
                    info.Value.ProductCode == (string)node.GetValue((int)TreeColum_ECAT_Install.PROCODE) &&
                    info.Value.RevisionNo == (string)node.GetValue((int)TreeColum_ECAT_Install.REVNO))
                    eif = info.Value;
            }
            if (eif == null)
                return;
            // Scales the image to a height of 99 pixels and keeps its aspect ratio; a 300x198
            // image gives ratio 2 and becomes 150x99.
            double ratio = img.Size.Height / 99.0;
            eif.DeviceImage = new Bitmap(img, new Size((int)(img.Size.Width / ratio), (int)(img.Size.Height / ratio)));
            // ImgChanged marks the entry so that IImgChange.ChangeImage writes it to disk.
            eif.ImgChanged = true;
            node.SetValue((int)TreeColum_ECAT_Install.IMAGE, eif.DeviceImage);
        }
        void IInstall.treeList_ImportView_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            // Only cells in the BTN column get the picture button editor, and only when an ECAT
            // path is configured.
            if (Utility.DescrFilePath.ContainsKey("ECAT") && ((e.Column.AbsoluteIndex == (int)TreeColum_ECAT_Install.BTN)))
            {
                e.RepositoryItem = GetPictureBtnColumnEdit();
            }
        }
        void IInstall.BrowseBtnClick(OpenFileDialog openFileDialog)
        {
            openFileDialog.Filter = "ESI File (.xml)|*.xml";
            openFileDialog.Multiselect = true;
            // Starts browsing in the EtherCAT folder under the ECAT root.
            openFileDialog.InitialDirectory = Utility.DescrFilePath["ECAT"] + "\\EtherCAT\\";
            openFileDialog.RestoreDirectory = true;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Selected files are appended, so browsing several times adds to earlier picks.
                ECATFileLIst.AddRange(openFileDialog.FileNames);
            }
        }
        #endregion

        #region 介面IUninstall需要實作的Method
        string IUninstall.GetLabelUninstallText()
        {
            return Resource.Resx.MultiLanguage.GetString("FileManager", "ESIUninstalling") + ".";
        }
        void IUninstall.LoadFileList()
        {
            LoadFileFromESICashe();
        }
        void IUninstall.CreatUninstallTreeList()
        {
            var treeList = GetUninstallReviewTree();
            treeList.Nodes.Clear();
            treeList.Columns.Clear();

            // The checkbox column is editable and every row starts unchecked (false), which
            // Uninstall reads back by TreeColum_ECAT_Uninstall.CHECKBOX.
            TreeListColumn checkColumn = Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "Uninstall"));
            checkColumn.ColumnEdit = GetUninstallCheckColumnEdit();
            checkColumn.OptionsColumn.AllowEdit = true;

            Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "VendorName"));
            Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "Description"));
            Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "Pro"));
            Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "Rev"));
            TreeListColumn imgColumn = Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "SoftImage"));
            imgColumn.ColumnEdit = GetPictureColumnEdit();
            treeList.BeginUpdate();

            foreach (var item in EcatParserTotalDevices)
            {
                treeList.AppendNode(new object[] { false, item.Value.VendorName, item.Value.Description, item.Value.ProductCode, item.Value.RevisionNo, item.Value.DeviceImage }, null);
            }
            treeList.BestFitColumns();
            treeList.EndUpdate();
        }
        /// <summary>
        /// Deletes the .ini of every checked row, then removes those keys from the dictionary and
        /// from ESICache.xml.
        /// </summary>
        void IUninstall.Uninstall()
        {
            var tobeDelVids = new List<string>();


            // The bar advances once per row whether or not the row is checked, so it reaches the
            // maximum after the loop.
            GetUninstallingProgressBar().Properties.Maximum = GetUninstallReviewTree().Nodes.Count;

            foreach (TreeListNode node in GetUninstallReviewTree().Nodes)
            {
                GetUninstallingProgressBar().PerformStep();
                GetUninstallingProgressBar().Update();
                if ((bool)node.GetValue((int)TreeColum_ECAT_Uninstall.CHECKBOX))
                {
                    var vendorName = (string)node.GetValue((int)TreeColum_ECAT_Uninstall.VENDOR);
                    var productCode = (string)node.GetValue((int)TreeColum_ECAT_Uninstall.PROCODE);
                    var revisionNo = (string)node.GetValue((int)TreeColum_ECAT_Uninstall.REVNO);
                    // Rows are matched back to entries by display name, product code and revision,
                    // since the tree does not hold the dictionary key.
                    foreach (var info in EcatParserTotalDevices)
                    {
                        if (info.Value.VendorName == vendorName && info.Value.ProductCode == productCode &&
                            info.Value.RevisionNo == revisionNo)
                        {
                            try
                            {
                                var esiIniPath = Utility.DescrFilePath["ECAT"] + @"\ENIBuilder\ESIIni\" + info.Key + ".ini";
                                // The key is recorded before the delete, so a failed delete still
                                // removes the device from the cache.
                                tobeDelVids.Add(info.Key);
                                if (File.Exists(esiIniPath))
                                {
                                    File.SetAttributes(esiIniPath, FileAttributes.Normal);
                                    File.Delete(esiIniPath);
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.ToString());
                            }
                        }
                    }
                }
            }
            // Keys are removed after the loop, because the dictionary cannot change while the
            // foreach is enumerating it.
            foreach (var del in tobeDelVids)
            {
                EcatParserTotalDevices.Remove(del);
            }
            // The cache update also deletes a vendor's XML when its last device goes.
            DeleteESICach(tobeDelVids);
        }
        #endregion


        #region 介面IImgChange需要實作的Method
        void IImgChange.InitialFolder() { }
        /// <summary>
        /// Reloads the installed devices from ESICache.xml; the image-change tree reads them.
        /// </summary>
        void IImgChange.LoadFileList()
        {
            LoadFileFromESICashe();
        }
        void IImgChange.CreatImgChangeTreeList()
        {
            var treeList = GetImgChangeTree();
            treeList.Nodes.Clear();
            treeList.Columns.Clear();

            Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "VendorName"));
            Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "Description"));
            Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "Pro"));
            Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "Rev"));
            TreeListColumn imgColumn = Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "SoftImage"));
            imgColumn.ColumnEdit = GetPictureColumnEdit();
            imgColumn = Utility.AddTreeColumn(treeList, Resource.Resx.MultiLanguage.GetString("FileManager", "ChangeImage"));
            imgColumn.ColumnEdit = GetPictureBtnColumnEdit();
            imgColumn.OptionsColumn.AllowEdit = true;

            treeList.BeginUpdate();
            foreach (var eif in EcatParserTotalDevices)
            {
                // The sixth value is an empty string for the button column.
                treeList.AppendNode(new object[] { eif.Value.VendorName, eif.Value.Description, eif.Value.ProductCode, eif.Value.RevisionNo, eif.Value.DeviceImage, "" }, null);
            }
            treeList.BestFitColumns();
            treeList.EndUpdate();
        }
        /// <summary>
        /// Writes the PNG of each entry whose picture was replaced by SetImage; other entries are
        /// left alone.
        /// </summary>
        void IImgChange.ChangeImage()
        {
            foreach (var info in EcatParserTotalDevices)
            {
                if (info.Value.DeviceImage != null && info.Value.ImgChanged)
                {
                    // Rebuilds the "vendor.product.revision" key from the stored fields; it
                    // matches the dictionary key set by LoadFileFromESICashe.
                    var index = info.Value.VendorId + "." + info.Value.ProductCode + "." + info.Value.RevisionNo;
                    if (File.Exists(Utility.DescrFilePath["ECAT"] + @"\ENIBuilder\EtherCATImage\" + index + ".png"))
                    {
                        File.SetAttributes(Utility.DescrFilePath["ECAT"] + @"\ENIBuilder\EtherCATImage\" + index + ".png", FileAttributes.Normal);
                        File.Delete(Utility.DescrFilePath["ECAT"] + @"\ENIBuilder\EtherCATImage\" + index + ".png");
                    }
                    // An existing PNG is made writable and deleted first, then the new bitmap is
                    // saved under the same name.
                    info.Value.DeviceImage.Save(Path.Combine(Utility.DescrFilePath["ECAT"], "ENIBuilder", "EtherCATImage", index + ".png"));
                }
            }
        }
        /// <summary>
        /// Works like IInstall.SetImage; it reads columns through TreeColum_ECAT_Install, whose
        /// first five positions match the image-change tree.
        /// </summary>
        void IImgChange.SetImage(TreeListNode node, Image img)
        {
            ECATInfo eif = null;
            foreach (var info in EcatParserTotalDevices)
            {
                if (info.Value.VendorName == (string)node.GetValue((int)TreeColum_ECAT_Install.VENDOR) &&
                    info.Value.ProductCode == (string)node.GetValue((int)TreeColum_ECAT_Install.PROCODE) &&
                    info.Value.RevisionNo == (string)node.GetValue((int)TreeColum_ECAT_Install.REVNO))
                    eif = info.Value;
            }
            if (eif == null)
                return;
            double ratio = img.Size.Height / 99.0;
            eif.DeviceImage = new Bitmap(img, new Size((int)(img.Size.Width / ratio), (int)(img.Size.Height / ratio)));
            eif.ImgChanged = true;
            node.SetValue((int)TreeColum_ECAT_Install.IMAGE, eif.DeviceImage);
        }
        #endregion

        #region 覆寫基礎類別的method

        public override string[] GetActionOption()
        {
            return new[] { Resource.Resx.MultiLanguage.GetString("FileManager", "ESI_Action1"), Resource.Resx.MultiLanguage.GetString("FileManager", "ESI_Action2"), Resource.Resx.MultiLanguage.GetString("FileManager", "ESI_Action3") };
        }
        /// <summary>
        /// Passes a window title and a numeric value to FindWindowsWithText in the base class.
        /// </summary>
        public override void OnWizardComplete()
        {
            FindWindowsWithText("ECAT Builder", 1229u);
        }
        public override void OnFormClosing()
        {
            // Clears the dictionary, then removes from ESICache.xml the devices whose .ini file no
            // longer exists.
            EcatParserTotalDevices.Clear();
            FinalCheckESICache();
        }



        public override void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Expects Argument to be an object array holding, in order, the target .ini path, the
            // DeviceInfo and the ESI that writes it.
            var inputArgs = e.Argument as object[];
            var esipath = (string)inputArgs[0];
            var device = (DeviceInfo)inputArgs[1];
            var esi = (ESI)inputArgs[2];
            var result = esi.WriteIni(esipath, device);
            if (!result)
            {
                MessageBox.Show(Resource.Resx.MultiLanguage.GetString("FileManager", "Ini") + ".");
            }
        }
        #endregion

        /// <summary>
        /// Turns the dictionary keys into a list for DeleteESICach; the ECATInfo values are not
        /// used.
        /// </summary>
        private void PaserDeleteESICach(Dictionary<string, ECATInfo> deleteECATDic)
        {
            var deleteId = new List<string>();
            foreach (var singleEst in deleteECATDic)
            {
                deleteId.Add(singleEst.Key);
            }
            DeleteESICach(deleteId);
        }

        //先將ESI cache中的Device刪除，然後看相同vendor的Device看還有沒有剩，沒有的話將整個Xml刪掉
        private void DeleteESICach(List<string> deleteIniPathName)
        {
            // The whole cache document is loaded once, changed for every key, and saved once at
            // the end.
            var eSICacheDoc = new XmlDocument();
            eSICacheDoc.Load(Utility.DescrFilePath["ECAT"] + "\\ESICache.xml");

            foreach (var deleteIni in deleteIniPathName)
            {
                // ChildNodes is a live list, so after the removals below it holds only the devices
                // that remain.
                var devs = eSICacheDoc.SelectSingleNode("ESICache/Devices").ChildNodes;

                // Loops over a ToList copy, so removing nodes does not disturb the loop.
                foreach (XmlNode item in devs.Cast<XmlNode>().ToList())
                {
                    var subNode = (XmlElement)item;
                    var iniPath = Obledex.ESIPaser.Utility.GetInnerTextByTagName(subNode,"IniPath","");

                    // A Device entry with a blank IniPath throws and stops the method, so the
                    // cache is not saved.
                    if (string.IsNullOrWhiteSpace(iniPath))
                    {
                        throw new Exception();
                    }
                    var fullIniPath = Utility.DescrFilePath["ECAT"] + iniPath;
                    var iniName = Path.GetFileName(fullIniPath);
                    // Drops the four characters of ".ini" from the file name to get the key, for
                    // example "2.4096.1.ini" gives "2.4096.1".
                    var iniKey = iniName.Substring(0, iniName.Length - 4);
                    if (deleteIni == iniKey)
                    {
                        item.ParentNode.RemoveChild(item);
                    }
                }

                // A vendor counts as unused only if no remaining Device has the vendor id from the
                // key's first segment, "2" in "2.4096.1".
                bool isDeviceRemove = true;
                foreach (XmlNode item in devs)
                {
                    var subNode = (XmlElement)item;
                    var vid = Obledex.ESIPaser.Utility.GetInnerTextByTagName(subNode,"VendorID","");
                    var vidTest = deleteIni.Split('.')[0];
                    if (vid == vidTest)
                    {
                        isDeviceRemove = false;
                    }
                }

                if (isDeviceRemove)
                {
                    devs = eSICacheDoc.SelectSingleNode("ESICache/Vendors").ChildNodes;

                    // Vendor nodes are also read from a copy, because matching ones are removed
                    // during the loop.
                    foreach (XmlNode item in devs.Cast<XmlNode>().ToList())
                    {
                        var subNode = (XmlElement)item;
                        var vid = Obledex.ESIPaser.Utility.GetInnerTextByTagName(subNode,"VendorID","");
                        var xmlPath = Obledex.ESIPaser.Utility.GetInnerTextByTagName(subNode,"XmlPath","");
                        if (string.IsNullOrWhiteSpace(xmlPath))
                        {
                            throw new Exception();
                        }
                        var fullXmlPath = Utility.DescrFilePath["ECAT"] + xmlPath;
        
                        var vidTest = deleteIni.Split('.')[0];
                        if (vid == vidTest)
                        {
                            item.ParentNode.RemoveChild(item);
                            // The vendor's stored XML file is made writable and deleted along with
                            // its cache node.
                            if (File.Exists(fullXmlPath))
                            {
                                File.SetAttributes(fullXmlPath, FileAttributes.Normal);
                                File.Delete(fullXmlPath);
                            }
                        }
                    }
                }

            }

            // The changes reach the file only when every key went through without an exception.
            eSICacheDoc.Save(Utility.DescrFilePath["ECAT"] + "\\ESICache.xml");
        }

        private void LoadFileFromESICashe()
        {
            // Clears first so that the dictionary holds only what the cache lists.
            EcatParserTotalDevices.Clear();
            var iReader = new XmlTextReader(Utility.DescrFilePath["ECAT"] + "\\ESICache.xml");
            iReader.MoveToContent();
            var iDoc = new XPathDocument(iReader.ReadSubtree());
            var navigation = iDoc.CreateNavigator();

            // Each Device child is read by element name; the ToString calls below give the
            // element's text.
            var iter = navigation.Select("ESICache/Devices/Device");
            while (iter.MoveNext())
            {
                var node = iter.Current;
                if (node == null)
                    continue;
                var VENDORID = node.SelectSingleNode("VendorID");
                var PRODUCTCODE = node.SelectSingleNode("ProductCode");
                var REVISIONNO = node.SelectSingleNode("RevisionNo");
                var NAME = node.SelectSingleNode("Name");
                var DESCRIPTION = node.SelectSingleNode("Description");
                var INIPATH = node.SelectSingleNode("IniPath");
                var XMLPATH = node.SelectSingleNode("XmlPath");
                // Builds the same display name as Predecessor: the name plus the revision in hex,
                // parsed as decimal first.
                var vendorName = NAME + " (0x" +
                                 string.Format("{0:X}", Convert.ToInt32(REVISIONNO.ToString(), 10)) + ")";
                var eif = new ECATInfo();
                eif.VendorName = vendorName;
                // The cache stores paths relative to the ECAT root, so the root is put in front of
                // them.
                eif.ESIFileName = Utility.DescrFilePath["ECAT"] + XMLPATH;
                eif.Description = DESCRIPTION.ToString();
                eif.RevisionNo = REVISIONNO.ToString();
                eif.ProductCode = PRODUCTCODE.ToString();
                eif.VendorId = VENDORID.ToString();
                eif.IniPath = Utility.DescrFilePath["ECAT"] + INIPATH;

                var vendorkey = VENDORID.ToString() + "." + PRODUCTCODE.ToString() + "." +
                                REVISIONNO.ToString();
                if (File.Exists(Utility.DescrFilePath["ECAT"] + @"\ENIBuilder\EtherCATImage\" + vendorkey + ".png"))
                {
                    // The PNG is copied into a new Bitmap while the stream is open, so the stream
                    // can be closed and the file is not kept open.
                    using (FileStream fs = new FileStream(Utility.DescrFilePath["ECAT"] + @"\ENIBuilder\EtherCATImage\" + vendorkey + ".png", FileMode.Open, FileAccess.Read))
                    using (Image loadedImage = Image.FromStream(fs))
                    {
                        eif.DeviceImage = new Bitmap(loadedImage);
                    }
                }
                // Dictionary.Add throws if two Device entries in the cache share the same key.
                EcatParserTotalDevices.Add(vendorkey, eif);
            }
            iReader.Close();
        }

        private string CopyFile(string path)
        {
            // Copies an ESI file into the ENIBuilder\EtherCAT folder, overwriting any file of that
            // name, and returns the path the rest of the import should use.
            string fileName = Path.GetFileName(path);
            //複製檔案過來
            string copyPath = Utility.DescrFilePath["ECAT"] + "\\ENIBuilder\\EtherCAT\\" + fileName;

            //若待copy 路徑 與現有路徑 相同
            if (path == copyPath)
            {
                //改名
                copyPath = Utility.DescrFilePath["ECAT"] + @"\ENIBuilder\EtherCAT\" + "~" + fileName;
                // The file is already in the target folder, so it cannot be copied onto itself; it
                // goes through a "~"-prefixed copy and back, and the path is returned unchanged.
                File.Copy(path, copyPath, true);
                File.SetAttributes(copyPath, FileAttributes.Normal);
                //刪除
                if (File.Exists(path)) { File.SetAttributes(copyPath, FileAttributes.Normal); File.Delete(path); }
                //恢復原檔名
                File.Copy(copyPath, path, true);
                File.SetAttributes(copyPath, FileAttributes.Normal);
                //刪除
                if (File.Exists(copyPath))
                {
                    File.SetAttributes(copyPath, FileAttributes.Normal);
                    File.Delete(copyPath);
                }
                //回傳同一路徑 (用來檢測DuplicateDevice時 跳過自己)
                return path;
            }

            // A file from elsewhere is copied with overwrite, its attributes are set to Normal,
            // and the copy's path is returned.
            File.Copy(path, copyPath, true);
            File.SetAttributes(copyPath, FileAttributes.Normal);
            return copyPath;
        }
        private bool CheckNoDuplicateEsiFile(string[] newPathArray)
        {
            // Stops at the first file the user declines and returns false; replacements accepted
            // for earlier files in the array are already done.
            foreach (var newPath in newPathArray)
            {
                var esiName = Path.GetFileName(newPath);
                var esi = new ESI();
                // The parse result is not checked; the object is only used to compare its devices
                // in ReplaceDevice.
                esi.Parse(newPath, "", false);
                bool flag = true;
                foreach (var eif in EcatParserTotalDevices)
                {
                    var path = eif.Value.ESIFileName;
                    var pathName = Path.GetFileName(path);
                    // Compares file names only, so a file with the same name in another folder
                    // counts as already installed.
                    var isSame = pathName == esiName;
                    if (isSame)
                    {
                        flag = false;
                        break;
                    }
                }
                if (flag)
                    continue;
                DialogResult result = DialogResult.OK;
                if (!flag)
                {
                    result = MessageBox.Show(esiName + Resource.Resx.MultiLanguage.GetString("FileManager", "ESIExist") + @"?", Resource.Resx.MultiLanguage.GetString("FileManager", "Warning") + "!",
                                                MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.OK)
                    {
                        // Accepting removes only the cached devices that the new file no longer
                        // defines.
                        ReplaceDevice(newPath, esi);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // True means no file clashed by name or the user accepted every clash.
            return true;
        }
        private void ReplaceDevice(string newPath, ESI esi)
        {
            //找出與檔名相符的Vid, Pid, Rev，刪除它最後更新以Cache為主
            var removeDevices = new List<string>();
            // Gathers the keys of cached devices from the same-named file, then drops each key the
            // new file still defines; only the devices that were removed from the file are left.
            // For example, if the cache has 2.100.1 and 2.100.2 from a.xml and the new a.xml has
            // only 2.100.2, then 2.100.1 is deleted.
            foreach (var eif in EcatParserTotalDevices)
            {
                var key = eif.Value.VendorId + "." + eif.Value.ProductCode + "." + eif.Value.RevisionNo;
                var pathName = Path.GetFileName(eif.Value.ESIFileName);
                var newPathName = Path.GetFileName(newPath);
                var isSame = pathName == newPathName;
                if (isSame)
                {
                    removeDevices.Add(key);
                    foreach (var dev in esi.Devices)
                    {
                        var vendor = esi.Vendor;
                        var vendorkey = vendor.Id.ToString() + "." + dev.ProductCode.ToString() + "." +
                                        dev.RevisionNo.ToString();
                        if (vendorkey == key)
                        {
                            removeDevices.Remove(vendorkey);
                        }
                    }
                }
            }
            // Takes the leftover keys out of ESICache.xml and deletes their .ini and .db files.
            DeleteESICach(removeDevices);
            foreach (var removeDevice in removeDevices)
            {
                var fullIniPath = Utility.DescrFilePath["ECAT"] + @"\ENIBuilder\ESIIni\" + removeDevice + ".ini";
                if (File.Exists(fullIniPath))
                {
                    File.SetAttributes(fullIniPath, FileAttributes.Normal);
                    File.Delete(fullIniPath);
                }
                var fullDbPath = Utility.DescrFilePath["ECAT"] + @"\ENIBuilder\ESIIni\" + removeDevice + ".db";
                if (File.Exists(fullDbPath))
                {
                    File.SetAttributes(fullDbPath, FileAttributes.Normal);
                    File.Delete(fullDbPath);
                }
            }
        }

        private bool DifferentESIDuplicateDevice(List<string> pathList)
        {
            // For each copied path, looks for cached devices with the same vendor, product and
            // revision that come from a different ESI file. If there are any, the user either
            // replaces the old file or cancels the whole import.
            var SameEsiDevices = new List<string>();
            foreach (var path in pathList)
            {
                var name = "";
                var iniDuplicateName = "";
                var Newesi = new ESI();
                var parseResult = new List<string>();
                var iniPath = new List<string>();
                var pathDuplicate = new List<string>();
                Newesi.Parse(path, "", false);
                VendorInfo vendor = Newesi.Vendor;
                foreach (DeviceInfo dev in Newesi.Devices)
                {

                    foreach (var eif in EcatParserTotalDevices)
                    {
                        if (eif.Value.VendorId == vendor.Id.ToString())
                        {
                            if (eif.Value.ProductCode == dev.ProductCode.ToString())
                            {
                                if (eif.Value.RevisionNo == dev.RevisionNo.ToString())
                                {
                                    // Compares full paths, so the entry for the file itself is
                                    // skipped when CopyFile returned the original path.
                                    if (eif.Value.ESIFileName != path)
                                    {
                                        var key = eif.Value.VendorId + "." + eif.Value.ProductCode + "." + eif.Value.RevisionNo;

                                        parseResult.Add(key);
                                        //將相同的ini刪除，以新的ini取代
                                        iniPath.Add(eif.Value.IniPath);
                                        pathDuplicate.Add(eif.Value.ESIFileName);
                                        // Collects each clashing file name once, separated by
                                        // "\r", for the prompt; every clashing device name is
                                        // appended to name.
                                        if (!iniDuplicateName.Contains(Path.GetFileName(eif.Value.ESIFileName)))
                                        {
                                            iniDuplicateName = iniDuplicateName +
                                                                Path.GetFileName(eif.Value.ESIFileName) + "\r";
                                        }
                                        name = name + eif.Value.VendorName + "\r";
                                    }
                                }
                            }
                        }
                    }
                }
                var currentPath = Path.GetFileName(path);
                // Without clashes the loop moves on and the file is kept.
                if (parseResult.Count != 0)
                {
                    DialogResult result = MessageBox.Show(Resource.Resx.MultiLanguage.GetString("FileManager", "Duplicate") + "\r" + name +
                                      Resource.Resx.MultiLanguage.GetString("FileManager", "Replace") + " " + iniDuplicateName + " " +
                                      Resource.Resx.MultiLanguage.GetString("FileManager", "ESIFile") + "?", Resource.Resx.MultiLanguage.GetString("FileManager", "Warning") + "!",
                                              MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.OK)
                    {
                        // The old .ini files are deleted, then the .db files that sit next to
                        // them.
                        foreach (var del_path in iniPath)
                        {
                            if (File.Exists(del_path))
                            {
                                File.SetAttributes(del_path, FileAttributes.Normal);
                                File.Delete(del_path);
                            }
                        }
                        foreach (var del_db in iniPath)
                        {
                            var del_db1 = del_db.Replace(".ini", ".db");
                            if (File.Exists(del_db1))
                            {
                                File.SetAttributes(del_db1, FileAttributes.Normal);
                                File.Delete(del_db1);
                            }
                        }
                        // Every device of each older ESI file is dropped from the cache, then that
                        // file itself is deleted. A file listed twice is simply not found the
                        // second time.
                        foreach (var esiPath in pathDuplicate)
                        {
                            var delIniPath = new List<string>();
                            foreach (var eif in EcatParserTotalDevices)
                            {
                                if (eif.Value.ESIFileName == esiPath)
                                {
                                    delIniPath.Add(eif.Key);
                                }
                            }
                            // Only ESICache.xml changes here; EcatParserTotalDevices keeps these
                            // entries until Predecessor clears it.
                            DeleteESICach(delIniPath);
                            if (File.Exists(esiPath))
                            {
                                File.SetAttributes(esiPath, FileAttributes.Normal);
                                File.Delete(esiPath);
                            }
                        }
                        // The next path is checked; the import goes on only if every clash is
                        // accepted.
                        continue;
                    }
                    // On cancel, a file that already lived in ENIBuilder\EtherCAT is kept; any
                    // other copied file is deleted, and false tells Predecessor to keep the
                    // original paths.
                    if (path.Contains(Utility.DescrFilePath["ECAT"] + "\\ENIBuilder\\EtherCAT\\"))
                    {
                        return false;
                    }
                    if (File.Exists(path))
                    {
                        File.SetAttributes(path, FileAttributes.Normal);
                        File.Delete(path);
                    }
                    return false;
                }
            }
            // True means no path had a clash or every clash was replaced.
            return true;
        }

        private void FinalCheckESICache()
        {
            var delIniPath = new List<string>();
            // Lists the cache entries whose .ini file no longer exists under the ECAT root, then
            // removes them through DeleteESICach.
            var dev_Iterator = new XmlTextReader(Utility.DescrFilePath["ECAT"] + "\\ESICache.xml");
            dev_Iterator.MoveToContent();
            var dev_iDoc = new XPathDocument(dev_Iterator.ReadSubtree());
            var dev_Navigation = dev_iDoc.CreateNavigator();

            var dev_Iter = dev_Navigation.Select("ESICache/Devices/Device");
            while (dev_Iter.MoveNext())
            {
                var node = dev_Iter.Current;
                if (node == null)
                    continue;
                var iniPath = node.SelectSingleNode("IniPath");
                var folderPath = Utility.DescrFilePath["ECAT"] + iniPath;
                if (!File.Exists(folderPath))
                {
                    // Drops ".ini" from the file name to get the key, the same way as in
                    // DeleteESICach.
                    var iniName = Path.GetFileName(folderPath).Substring(0, Path.GetFileName(folderPath).Length - 4);
                    delIniPath.Add(iniName);
                }
            }
            dev_Iterator.Close();
            // The reader is closed before DeleteESICach loads and saves the same cache file.
            DeleteESICach(delIniPath);
        }
    }

}
