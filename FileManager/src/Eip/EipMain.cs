/*
 * Manages EtherNet/IP EDS device description files through three wizard modes: installing them,
 * uninstalling them and replacing their network image. Installing runs in a fixed order.
 * SetFilePaths or BrowseBtnClick gather paths, Predecessor parses each file into an EipInfo with a
 * hex key and an error text, CreatReviewTreeList shows the results, and Install copies the valid
 * files, updates the XML catalog ProdCatalog.edsit and saves their images under the EIP root.
 * Uninstall and image change first load the catalog into the same EipList through
 * LoadFileListFromXml, then act on the rows the user marks in their trees. Tree rows are tied back
 * to list entries by the hex key, and each tree's cell order must match its column enum.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Reflection;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using FileManager;
using EdsParser = Obledex.PLC.DescriptionFile.Parser.EdsParser;
namespace FileManager.Eip
{
    /// <summary>
    /// Implements the three wizard interfaces over one shared EipList, so the mode that ran last
    /// decides what the list holds. Each mode's first step refills it: OnWizardPageBrosweShow
    /// clears it before Predecessor appends, and LoadFileListFromXml clears it and reloads it.
    /// </summary>
    public class EipMain : Base, IInstall, IUninstall, IImgChange
    {
        #region Variable
        /// <summary>
        /// Holds one EipInfo per device row. Tree rows keep no reference to their entry, so
        /// SetImage and Uninstall find entries again by EdsFileName with Find, which returns the
        /// first match.
        /// </summary>
        List<EipInfo> EipList = new List<EipInfo>();
        /// <summary>
        /// Cell indices for the install review tree. The order matches the columns added in
        /// CreatReviewTreeList and the object array each row is built from. BTN gets no value in
        /// that array and only carries the button editor.
        /// </summary>
        private enum TreeColumInstall
        {
           FILENAME,
           EDSNAME,
           VENDOR,
           PRODTYPE,
           PRODNAME,
           MAJ,
           MIN,
           ERR,
           IMAGE,
           BTN,
        }
        /// <summary>
        /// Cell indices for the uninstall tree. CHECKBOX at index 0 holds the bool that Uninstall
        /// reads, and EDSNAME is how a checked row is tied back to its EipList entry.
        /// </summary>
        private enum TreeColumUninstall
        {
            CHECKBOX,
            EDSNAME,
            VENDOR,
            PRODTYPE,
            PRODNAME,
            MAJ,
            MIN,
            IMAGE,
        }

        /// <summary>
        /// Cell indices for the image-change tree. EDSNAME is the lookup key in
        /// IImgChange.SetImage, and IMAGE is the cell it refreshes after scaling a new picture.
        /// </summary>
        private enum TreeColumChangeImage
        {
            EDSNAME,
            VENDOR,
            PRODTYPE,
            PRODNAME,
            MAJ,
            MIN,
            IMAGE,
            BTN,
        }
        #endregion
        #region Global Variable

        /// <summary>
        /// Catalog loaded by LoadFileListFromXml. Each EipInfo.XmlElement points into this tree, so
        /// removing such an element in Uninstall edits this document, which Uninstall then saves.
        /// It stays null until a load has run.
        /// </summary>
        private XElement ProdListFile;
        #endregion
        #region IInstall
        /// <summary>
        /// Paths chosen for installing, added by SetFilePaths and BrowseBtnClick without removing
        /// repeats. A path given twice yields a second entry, which Predecessor marks as a
        /// duplicate key.
        /// </summary>
        List<string> ImportFiles = new List<string>();
        /// <summary>
        /// Version value written only when Install has to build a new catalog root. An existing
        /// catalog keeps whatever Version it already carries.
        /// </summary>
        string ProdCatalogVer_EIPEDS = "1.0";
        string IInstall.GetLabelPreImportText()
        {
            return Resource.Resx.MultiLanguage.GetString("FileManager", "EDSPreImport") + ".";
        }
        string IInstall.GetLabelImportText()
        {
            return Resource.Resx.MultiLanguage.GetString("FileManager", "EDSImport") + "...";
        }
        string IInstall.GetLabelPreimportNoticeText()
        {
            return Resource.Resx.MultiLanguage.GetString("FileManager", "EDSImage") + ".";
        }
        string[] IInstall.GetInstallOption()
        {
            return new string[] { Resource.Resx.MultiLanguage.GetString("FileManager", "EDS_Install_Option1"),
                                  Resource.Resx.MultiLanguage.GetString("FileManager", "EDS_Install_Option2")};
        }
        /// <summary>
        /// Returned without a leading dot. Predecessor compares against ".eds" with the dot after
        /// lower-casing, so a name such as "FILE.EDS" is accepted too.
        /// </summary>
        string IInstall.GetExtensionName()
        {
            return "eds";
        }
        /// <summary>
        /// Appends rather than replaces, so repeated calls accumulate until CleanFilePaths or
        /// OnWizardPageBrosweShow empties the list.
        /// </summary>
        void IInstall.SetFilePaths(string[] paths)
        {
            this.ImportFiles.AddRange(paths);
        }
        int IInstall.GetFilePathsCount()
        {
            return this.ImportFiles.Count;
        }
        void IInstall.CleanFilePaths()
        {
            this.ImportFiles.Clear();
        }
        /// <summary>
        /// Directory.CreateDirectory also creates missing parent folders, so one call builds both
        /// EIP_EDS and Index_Table under the EIP root. The image folders that Install writes into
        /// are made by IImgChange.InitialFolder.
        /// </summary>
        void IInstall.InitialFolder()
        {
			string fileRoot = Utility.DescrFilePath["EIP"];

            if (!Directory.Exists(fileRoot + "\\EIP_EDS\\Index_Table"))
            {
                Directory.CreateDirectory(fileRoot + "\\EIP_EDS\\Index_Table");
            }
        }
        /// <summary>
        /// Clears both the chosen paths and the parsed entries. Without this, returning to the
        /// browse page and running Predecessor again would add new entries on top of the previous
        /// run's list.
        /// </summary>
        void IInstall.OnWizardPageBrosweShow()
        {
            ImportFiles.Clear();
            EipList.Clear();
        }
        /// <summary>
        /// Installs each entry in EipList that has no ErrorMessage. It copies the EDS into EIP_EDS
        /// under its hex key, reads rack and parameter data from the copy, replaces the device's
        /// element in the catalog and saves its network image and icon. It works only from EipList,
        /// so Predecessor must have run first; ImportFiles is not read here.
        /// </summary>
        void IInstall.Install()
        {
            try
            {
				string fileRoot = Utility.DescrFilePath["EIP"];
                // Copies the catalog to a backup before anything changes; the catch block below
                // copies it back if any step fails. Catalog saves done for earlier files in the
                // loop are rolled back as well.
                if (File.Exists(fileRoot + "\\EIP_EDS\\Index_Table\\ProdCatalog.edsit"))
                {
                    File.Copy(fileRoot + "\\EIP_EDS\\Index_Table\\ProdCatalog.edsit", fileRoot + "\\ProdCatalog_temp.edsit", true);
                }
                // The catalog is loaded once and changed in memory across the whole loop. Each
                // pass saves the full document, so later devices are added on top of earlier ones.
                XmlDocument doc = new XmlDocument();
                // An empty or missing catalog file is rebuilt with a bare ProdCatalog root that
                // carries the Version attribute, instead of being loaded.
                if (File.Exists(fileRoot + "\\EIP_EDS\\Index_Table\\ProdCatalog.edsit") && File.ReadAllText(fileRoot + "\\EIP_EDS\\Index_Table\\ProdCatalog.edsit") != "")
                {
                	doc.Load(fileRoot + "\\EIP_EDS\\Index_Table\\ProdCatalog.edsit");
				}
                else
                {

					XmlElement subElement;
					XmlAttribute subAttr;
                    // File.Create returns an open stream; Close releases it so the StreamWriter
                    // below can open the same path. If no entry gets installed, the file stays
                    // empty, and the check above treats it as missing on the next run.
                    File.Create(fileRoot + "\\EIP_EDS\\Index_Table\\ProdCatalog.edsit").Close();
                    subElement = doc.CreateElement("ProdCatalog");
                    subAttr = doc.CreateAttribute("Version");
                    subAttr.Value = ProdCatalogVer_EIPEDS;
                    subElement.Attributes.Append(subAttr);
                    doc.AppendChild(subElement);
                }

                // Maximum is set to the entry count, and PerformStep runs once per entry before
                // that entry is processed, error entries included.
                this.GetInstallingProgressBar().Properties.Maximum = EipList.Count;
                foreach (EipInfo EIP in EipList)
                {
                    this.GetInstallingProgressBar().PerformStep();
                    this.GetInstallingProgressBar().Update();
                    // Only entries that passed the checks in Predecessor are installed; entries
                    // with an error are skipped but still move the progress bar.
                    if (String.IsNullOrEmpty(EIP.ErrorMessage))
                    {
                        // The target is EIP_EDS plus the key, e.g.
                        // EIP_EDS\0001000C000700020003.eds. Two source files with the same key
                        // would land on one path, and Predecessor's duplicate flag keeps the
                        // second one out.
                        string EDSPath = fileRoot + "\\EIP_EDS\\" + EIP.EdsFileName + ".eds";
                        // Skips a file that is already the installed copy, so a file is never
                        // copied onto itself.
                        if (EIP.SourceFilePath != EDSPath)
                        {
                            // Everything from here down to the image saves sits inside this check.
                            // For a file that is already the installed copy, the catalog entry and
                            // the images are therefore left unchanged as well.
                            System.IO.File.Copy(EIP.SourceFilePath, EDSPath, true);
							EdsParser edsPaser = EdsParser.GetInstance();
                            string s;
							
                            // Each read passes "" as its fourth argument. An empty SlotWidth then
                            // skips the rack reading below, and an empty IconContent makes the
                            // icon come from CreateIconImage.
                            edsPaser.ReadString(EDSPath, "Modular", "DefineSlotsInRack", "", out s);
                            EIP.DefineSlotsInRack = s;
                            edsPaser.ReadString(EDSPath, "Modular", "Width", "", out s);
                            EIP.SlotWidth = s;
                            edsPaser.ReadString(EDSPath, "Device", "IconContents", "", out s);
                            EIP.IconContent = s;

                            // Read Chassis
                            int i = 1;
                            if (EIP.SlotWidth != "")
							{
                                // An existing list is reused, not cleared, so racks read earlier
                                // on the same entry stay in it.
                                if (EIP.ChassisList == null)
								{
                                    EIP.ChassisList = new List<EipChassisInfo>();
                                }

                                while (true)
                                {
                                    // A new list for each rack keeps the values of one rack from
                                    // mixing with the next.
                                    List<string> rack = new List<string>();
                                	edsPaser.ReadStringList(EDSPath, "Modular", "Rack"+i.ToString(), ref rack);
                                    // Rack entries are read as Rack1, Rack2, ... until one has
                                    // fewer than 5 values. The first 5 values form the rack key,
                                    // each as 4 hex digits; values from index 8 onward are the
                                    // slot numbers, joined with commas, e.g. "1,2,3".
                                    if (rack.Count < 5)
									{
                                        break;
                                    }
                                    string rackEDSName = "";
                                    // For a rack whose first five values are 1, 12, 7, 2 and 3,
                                    // the key is "0001000C000700020003", the same 20-character
                                    // shape as the device key built in Predecessor. Values at
                                    // indices 5 to 7 are not read.
                                    for (int j = 0; j < 5; j++)
									{
                                        int val;
                                        // The parse result is not checked, so a value that fails
                                        // to parse writes whatever Utility.IntTryParse leaves in
                                        // val.
                                        Utility.IntTryParse(rack[j], out val);
                                        rackEDSName += val.ToString("X4");
                                    }
                                    string slotNo="";

                                    // If the entry has 8 or fewer values this loop does not run,
                                    // and SlotNo ends up as an empty string.
                                    for (int j = 8; j < rack.Count; j++)
									{
                                        int val;
                                        Utility.IntTryParse(rack[j], out val);
                                        slotNo = slotNo + val.ToString() + ",";
                                    }
                                    // Trim(',') strips commas from both ends. Here it only removes
                                    // the trailing one, since each value is written before its
                                    // comma.
                                    slotNo=slotNo.Trim(',');
                                    var echassis = new EipChassisInfo() { SlotNo = slotNo, EdsFileName = rackEDSName };
                                    EIP.ChassisList.Add(echassis);
                                    i++;
                                }
                            }

                            // Read Parameters
                            List<string> paramList = new List<string>();
                            // Returns keys for the whole Params section. Both passes below filter
                            // them by prefix, so any other keys in the section are ignored.
                            edsPaser.ReadAllKeys(EDSPath, "Params", ref paramList);
                            if (paramList.Count != 0)
                            {
                                // The list is created only when the section has keys. With no keys
                                // it stays as it was, null for a new entry, and the catalog gets
                                // no EDSParam element.
                                EIP.EdsParamList = new List<EdsParam>();
                            }
                            foreach (string param in paramList)
                            {
                                uint number;
                                // Keys shorter than 5 characters make Substring throw, and that
                                // lands in the outer catch.
                                if (Utility.UIntTryParse(param.Substring(5), out number))
                                {
                                    // The number is parsed before the prefix is checked. "Enum12",
                                    // for example, gives Substring(5) "2", which parses, and is
                                    // then rejected here because its first five characters are
                                    // "Enum1".
                                    if (param.Substring(0, 5) != "Param")
                                        continue;
                                    List<string> values = new List<string>();
                                    // An entry with fewer than three values makes values[1] or
                                    // values[2] throw. That ends the whole Install in the catch
                                    // block.
                                    edsPaser.ReadStringList(EDSPath, "Params", param, ref values);
                                    uint dataType;
                                    // Index 1 of the param entry is taken as the data type and
                                    // index 2 as the help string. A parameter is recorded only
                                    // when both are set.
                                    Utility.UIntTryParse(values[1], out dataType);
                                    string helpString = values[2];

                                    // Example: Param3 with data type 200 and help text "Speed" is
                                    // recorded as No 3. With an empty help text or a data type of
                                    // 0, it is left out and never appears in the EDSParam lists.
                                    if (helpString != "" && dataType != 0)
                                    {
                                        if (dataType != 0)
                                        {
                                            EdsParam edsParam = new EdsParam();
                                            edsParam.No = number;
                                            EIP.EdsParamList.Add(edsParam);
                                        }
                                    }
                                }
                            }
                            foreach (string param in paramList)
                            {
                                uint number;
                                // This second pass marks a recorded parameter as a combo box when
                                // an "Enum" key with the same number exists. It needs the first
                                // pass to have built EdsParamList.
                                if (Utility.UIntTryParse(param.Substring(4), out number))
                                {

                                    if (param.Substring(0, 4) != "Enum")
                                        continue;
                                    // This relies on EdsParamList being non-null, which only holds
                                    // when the Params section has at least one key.
                                    if (EIP.EdsParamList.Any(x => x.No == number))
                                    {
                                        // FirstOrDefault after Any returns the first entry with
                                        // that number. If the number occurred twice, only that
                                        // first entry would be marked.
                                        EdsParam edsParam = EIP.EdsParamList.FirstOrDefault(x => x.No == number);
                                        edsParam.IsCombox = true;
                                    }
                                }

                            }

                            XmlNode root = doc.DocumentElement;
                            XmlNodeList userList;
                            userList = root.ChildNodes;
                            // catchClass ends all three loops once the old device entry is gone.
                            // Breaking right away also stops the loops from walking node lists
                            // that have just changed.
                            bool catchClass = false;
                            // Removes any earlier entry with the same key before the new one is
                            // appended, so reinstalling a device replaces it rather than
                            // duplicating it. The class element is removed once its last device
                            // entry goes, so no empty class is left behind.
                            foreach (XmlNode xn in userList)
                            {
                                XmlElement xe = (XmlElement)xn;
                                // Vendor and class names carry their codes in decimal, e.g. vendor
                                // 1 and type 12 give ProdVendor1 and ProdClass12, while the device
                                // element uses the hex key. The casts assume every child is an
                                // element, as in catalogs written by this method.
                                if (xe.Name == "ProdVendor" + EIP.VendorCode)
                                {
                                    XmlNodeList userList2 = xn.ChildNodes;
                                    foreach (XmlNode xn2 in userList2)
                                    {
                                        xe = (XmlElement)xn2;
                                        if (xe.Name == "ProdClass" + EIP.ProductTypeCode)
                                        {
                                            XmlNodeList userList3 = xn2.ChildNodes;
                                            foreach (XmlNode xn3 in userList3)
                                            {
                                                xe = (XmlElement)xn3;
                                                if (xe.Name=="EdsName"+EIP.EdsFileName)
                                                {
                                                    xn2.RemoveChild(xn3);
                                                    // The XmlNodeList is live, so after RemoveChild its
                                                    // Count already reflects the removal.
                                                    if (userList3.Count==0)
                                                    {
                                                        // Only the class element is dropped here. A vendor
                                                        // left without classes stays as an empty element.
                                                        xn.RemoveChild(xn2);

                                                    }
                                                    catchClass = true;
                                                    break;
                                                }
                                            }
                                            if (catchClass)
                                            {
                                                break;
                                            }
                                        }
                                        
                                    }
                                    if (catchClass)
                                    {
                                        break;
                                    }
                                }
                               

                            }
                            // A relative path on the document starts at the document node, so it
                            // matches the root named ProdCatalog and then the vendor child.
                            XmlNode tmpNode = doc.SelectSingleNode("ProdCatalog/ProdVendor"+EIP.VendorCode);
                            if (tmpNode == null)
							{
                                XmlElement vendorElement = doc.CreateElement("ProdVendor"+EIP.VendorCode);
                                XmlAttribute vendorAttr = doc.CreateAttribute("VendorName");
                                vendorAttr.Value = EIP.VendorName;
                                vendorElement.Attributes.Append(vendorAttr);

                                //加入Vendor element
                                root.AppendChild(vendorElement);

                            }
                            // Looked up again so tmpNode is set whether the vendor was just
                            // created or was already there.
                            tmpNode = doc.SelectSingleNode("ProdCatalog/ProdVendor" + EIP.VendorCode);
                          
                            userList = tmpNode.ChildNodes;
                            
                            bool ClassExit = false;
                            // ClassExit only turns true if the vendor already has children, since
                            // the lookup runs once per child. A brand new vendor therefore always
                            // gets a new class element.
                            foreach (XmlNode xn in userList)
                            {
                                tmpNode = doc.SelectSingleNode( "ProdCatalog/ProdVendor"+ EIP.VendorCode + "/ProdClass"+EIP.ProductTypeCode);
                                if (tmpNode != null)
								{
                                    ClassExit = true;

                                }  
                            }
                            if (!ClassExit)
                            {
								XmlElement classElement = doc.CreateElement("ProdClass"+EIP.ProductTypeCode);
                                XmlAttribute classNameAttr = doc.CreateAttribute("ClassName");
                                classNameAttr.Value = EIP.ProductType;
                                classElement.Attributes.Append(classNameAttr);

                                //加入Class element
                                doc.SelectSingleNode("ProdCatalog/ProdVendor" + EIP.VendorCode).AppendChild(classElement);
                                // When no class element existed, the new one is the last child of
                                // the vendor, so tmpNode now points at it. When it did exist,
                                // tmpNode still holds the class node found by the loop above.
                                tmpNode = doc.SelectSingleNode("ProdCatalog/ProdVendor"+EIP.VendorCode).LastChild;

                            }
                            // The new device element goes under the class node held in tmpNode.
                            // Together with the removal above, a reinstall leaves one element for
                            // this key instead of two.
                            XmlElement edsElement = doc.CreateElement("EdsName" + EIP.EdsFileName);
                            tmpNode.AppendChild(edsElement);
                            edsElement = (XmlElement)tmpNode.LastChild;
							
                            XmlAttribute edsAttr = doc.CreateAttribute("ProdName");
							edsAttr.Value = EIP.ProductName;
							edsElement.Attributes.Append(edsAttr);

							edsAttr = doc.CreateAttribute("ProdCode");
							// ProdCode is written in decimal, while the element name holds it in
							// hex. LoadFileListFromXml reads neither ProdCode nor Width back.
							edsAttr.Value = EIP.ProductCode.ToString();
							edsElement.Attributes.Append(edsAttr);

							edsAttr = doc.CreateAttribute("MajRev");
							edsAttr.Value = EIP.MajRev.ToString();
							edsElement.Attributes.Append(edsAttr);

							edsAttr = doc.CreateAttribute("MinRev");
							edsAttr.Value = EIP.MinRev.ToString();
							edsElement.Attributes.Append(edsAttr);

                            // DefineSlotsInRack and Width are written even when empty.
                            // LoadFileListFromXml reads DefineSlotsInRack for every device and
                            // throws if the attribute is missing.
                            edsAttr = doc.CreateAttribute("DefineSlotsInRack");
                            edsAttr.Value = EIP.DefineSlotsInRack;
                            edsElement.Attributes.Append(edsAttr);

                            edsAttr = doc.CreateAttribute("Width");
                            edsAttr.Value = EIP.SlotWidth;
                            edsElement.Attributes.Append(edsAttr);

                            // Rack elements go under the device element and are named by the rack
                            // key, e.g. RackEds0001000C000700020003 with SlotNo "1,2,3".
                            // LoadFileListFromXml walks only three levels, so it never sees them.
                            if (EIP.ChassisList != null)
                            {
                                foreach (var ch in EIP.ChassisList)
                                {
                                    edsElement = doc.CreateElement("RackEds" + ch.EdsFileName);
                                    edsAttr = doc.CreateAttribute("SlotNo");
                                    edsAttr.Value = ch.SlotNo;
                                    edsElement.Attributes.Append(edsAttr);
                                    // The device element is found again by its full path because
                                    // edsElement now holds the new rack element.
                                    doc.SelectSingleNode("ProdCatalog/ProdVendor" + EIP.VendorCode + "/ProdClass" + EIP.ProductTypeCode + "/EdsName" + EIP.EdsFileName).AppendChild(edsElement);
                                }
                            }

                            if (EIP.EdsParamList != null && EIP.EdsParamList.Count != 0)
                            {

                                string no = "";
                                string iscombobox = "";
                                // The order follows EdsParamList, which is the order in which
                                // ReadAllKeys returned the Param keys, not sorted by number.
                                foreach (var param in EIP.EdsParamList)
                                {
                                    no = no + param.No.ToString() + ",";
                                    if (param.IsCombox)
                                    {
                                        iscombobox += "1,";
                                    }
                                    else
                                    {
                                        iscombobox += "0,";
                                    }
                                }
                                // Drops the trailing comma. The list is known to be non-empty
                                // here, so Length - 1 is at least 1. "No" and "IsCombobox" hold
                                // matching positions, e.g. "3,5" and "0,1".
                                no = no.Substring(0, no.Length - 1);
                                iscombobox = iscombobox.Substring(0, iscombobox.Length - 1);
								
                                edsElement = doc.CreateElement("EDSParam");
                                edsAttr = doc.CreateAttribute("No");
                                edsAttr.Value = no;
                                edsElement.Attributes.Append(edsAttr);
                                edsAttr = doc.CreateAttribute("IsCombobox");
                                edsAttr.Value = iscombobox;
                                edsElement.Attributes.Append(edsAttr);
                                doc.SelectSingleNode("ProdCatalog/ProdVendor" + EIP.VendorCode + "/ProdClass" + EIP.ProductTypeCode + "/EdsName" + EIP.EdsFileName).AppendChild(edsElement);
                            }
							
							// The catalog is written after each device, so one that installs fine
							// stays on disk even if a later file fails.
							using (TextWriter tw = new StreamWriter(fileRoot + "\\EIP_EDS\\Index_Table\\ProdCatalog.edsit", false, System.Text.Encoding.UTF8))
							{
								doc.Save(tw);
							}


                           

                            // The old image is deleted first, so a saved file never keeps stale
                            // contents.
                            if (File.Exists(fileRoot + "\\EIP_EDS\\Image\\ProdNetIcon\\" + EIP.EdsFileName + ".png"))
                            {
                                File.Delete(fileRoot + "\\EIP_EDS\\Image\\ProdNetIcon\\" + EIP.EdsFileName + ".png");
                            }
                            // Path.Combine builds the same path as the string checked above. The
                            // image is written for every installed entry, even when ImgChanged is
                            // false, so whatever NWimage holds after Predecessor or SetImage ends
                            // up on disk.
                            EIP.NWimage.Save(Path.Combine(fileRoot, "EIP_EDS", "Image", "ProdNetIcon", EIP.EdsFileName + ".png"));

                            if (EIP.IconContent != "")
                            {
                                if (File.Exists(fileRoot + "\\EIP_EDS\\Image\\ProdIcon\\" + EIP.EdsFileName + ".ico"))
                                {
                                    File.Delete(fileRoot + "\\EIP_EDS\\Image\\ProdIcon\\" + EIP.EdsFileName + ".ico");
                                }
                                // The icon in the EDS is stored as Base64 image data. When it is
                                // missing, an icon is made by CreateIconImage.
                                Byte[] b = System.Convert.FromBase64String(EIP.IconContent);
                                // FromBase64String throws on text that is not valid Base64, and
                                // FromStream throws on bytes that are not an image. Either one
                                // ends Install in the catch block.
                                MemoryStream ms = new MemoryStream(b);
                                System.Drawing.Image im = Image.FromStream(ms);
                                // No encoder writes the icon format, so the icon is saved as PNG.
                                im.Save(Path.Combine(fileRoot, "EIP_EDS", "Image", "ProdIcon", EIP.EdsFileName + ".ico"), System.Drawing.Imaging.ImageFormat.Png);
                            }
                            else
                            {
                                EIP.CreateIconImage().Save(Path.Combine(fileRoot, "EIP_EDS", "Image", "ProdIcon", EIP.EdsFileName + ".ico"));

                            }

                        }


                    }


                }



            }

            catch (Exception ex)
            {
				// Shows the full exception text. Only the catalog is restored: EDS copies and
				// images written before the failure stay in place, and the backup file stays next
				// to EIP_EDS.
				string fileRoot = Utility.DescrFilePath["EIP"];
                MessageBox.Show(ex.ToString());
                // The restore happens only when ProdCatalog_temp.edsit exists. It is made at the
                // start only if a catalog already existed.
                if (File.Exists(fileRoot + "\\ProdCatalog_temp.edsit"))
                {
                    File.Copy(fileRoot + "\\ProdCatalog_temp.edsit", fileRoot + "\\EIP_EDS\\Index_Table\\ProdCatalog.edsit", true);
                }

            }






        }
        /// <summary>
        /// Parses each chosen path into an EipInfo and appends it to EipList, valid or not. A
        /// rejected entry carries ErrorMessage, which makes Install skip it and the review tree
        /// disable its image button. The checks run in order: extension, required Device keys,
        /// number parsing, product type name, EDS classification, then duplicate key.
        /// </summary>
        void IInstall.Predecessor()
        {
            this.GetInstallPredecessingProgressBar().Properties.Maximum = ImportFiles.Count;
            // Maps product type codes to names. The lookup runs once per file in the try block
            // below.
            ResourceManager resourceProdType = new ResourceManager("FileManager.Eip.ProdType", Assembly.GetExecutingAssembly());
            foreach (string file in ImportFiles)
            {
                this.GetInstallPredecessingProgressBar().PerformStep();
                this.GetInstallPredecessingProgressBar().Update();
                // A path without the .eds extension is dropped with no entry, so it never shows in
                // the review tree. The progress bar has already stepped for it.
                if (Path.GetExtension(file).ToLower() != ".eds")
                    continue;
                EipInfo eipItem = new EipInfo();
                EdsParser edsPaser = EdsParser.GetInstance();
                string stringVendName;
                string stringProdType;
                string stringProdTypeStr;
                string stringProdCode;
                string stringProdName;
                string stringMajRev;
                string stringMinRev;
                string stringVendCode;
                // VendCode is not part of the emptiness test below. An empty code is caught by the
                // integer parse instead and gets the ImportError text.
                edsPaser.ReadString(file, "Device", "VendCode", "", out stringVendCode);
                edsPaser.ReadString(file, "Device", "VendName", "", out stringVendName);
                edsPaser.ReadString(file, "Device", "ProdType", "", out stringProdType);
                edsPaser.ReadString(file, "Device", "ProdTypeStr", "", out stringProdTypeStr);
                edsPaser.ReadString(file, "Device", "ProdCode", "", out stringProdCode);
                edsPaser.ReadString(file, "Device", "ProdName", "", out stringProdName);
                edsPaser.ReadString(file, "Device", "MajRev", "", out stringMajRev);
                edsPaser.ReadString(file, "Device", "MinRev", "", out stringMinRev);
                eipItem.VendorName = stringVendName;
                eipItem.ProductType = stringProdTypeStr;
                eipItem.ProductName = stringProdName;
                eipItem.SourceFilePath = file;
                // Files with a required field missing are still listed, carrying an error, so the
                // review tree can show why they will not be installed.
                if (stringProdType == "" || stringVendName == "" || stringProdCode == "" || stringProdName == "" || stringMajRev == "" || stringMinRev == "")
                {
                    eipItem.ErrorMessage = "VendName or ProdName or ProdCode or ProdTypeStr is empty in the source file.";
                    EipList.Add(eipItem);
                    continue;
                }
                int iVendorCode;
                if (!Utility.IntTryParse(stringVendCode, out iVendorCode))
                {

                    eipItem.ErrorMessage = Resource.Resx.MultiLanguage.GetString("FileManager", "ImportError") + ".";
                    EipList.Add(eipItem);
                    continue;
                }
                int iProductTypeCode;
                if (!Utility.IntTryParse(stringProdType, out iProductTypeCode))
                {
                    eipItem.ErrorMessage = Resource.Resx.MultiLanguage.GetString("FileManager", "ImportError") + ".";
                    EipList.Add(eipItem);
                    continue;
                }
                try
                {
                    // The product type name comes from the ProdType resource when it has a key for
                    // this code, e.g. code 12 gives key "hex0x0C". Otherwise the ProdTypeStr text
                    // from the file is used.
                    eipItem.ProductType = resourceProdType.GetString("hex0x" + iProductTypeCode.ToString("X2"));
                    if (String.IsNullOrEmpty(eipItem.ProductType))
                    {
                        eipItem.ProductType = stringProdTypeStr;
                    }
                }
                catch (Exception ex)
                { }
                int iProductCode;
                if (!Utility.IntTryParse(stringProdCode, out iProductCode))
                {
                    eipItem.ErrorMessage = Resource.Resx.MultiLanguage.GetString("FileManager", "ImportError") + ".";
                    EipList.Add(eipItem);
                    continue;
                }
                int iMajRev;
                if (!Utility.IntTryParse(stringMajRev, out iMajRev))
                {
                    eipItem.ErrorMessage = Resource.Resx.MultiLanguage.GetString("FileManager", "ImportError") + ".";
                    EipList.Add(eipItem);
                    continue;
                }
                int iMinRev;
                if (!Utility.IntTryParse(stringMinRev, out iMinRev))
                {
                    eipItem.ErrorMessage = Resource.Resx.MultiLanguage.GetString("FileManager", "ImportError");
                    EipList.Add(eipItem);
                    continue;
                }
                // Catalog key for the device: five fields, each as 4 upper-case hex digits, joined
                // into 20 characters. Example: vendor 1, type 12, code 7, rev 2.3 gives
                // "0001000C000700020003". Install, uninstall and image change all match entries by
                // this key. Each field over 0xFFFF widens the key past 20 characters.
                string edsFileName = iVendorCode.ToString("X4") + iProductTypeCode.ToString("X4") + iProductCode.ToString("X4") + iMajRev.ToString("X4") + iMinRev.ToString("X4");

                eipItem.VendorCode = iVendorCode;
                eipItem.ProductTypeCode = iProductTypeCode;
                eipItem.ProductCode = iProductCode;
                eipItem.MajRev = iMajRev;
                eipItem.MinRev = iMinRev;
                eipItem.EdsFileName = edsFileName;

                // 確認是否為EDS file
                List<string> sections = new List<string>();
                // Modular files are accepted as they are. Any other file must carry "EtherNetIP"
                // in one of its Device Classification values, or it is rejected as not an EDS.
                edsPaser.ReadAllKeys(file, "Modular", ref sections);
                // An empty key list means the Modular section has no keys. That is the only case
                // that needs the classification test.
                if (sections.Count == 0)
                {
                    List<string> DevClsNums = new List<string>();
                    edsPaser.ReadAllKeys(file, "Device Classification", ref DevClsNums);
                    bool CIPFlag = false;
                    foreach (string DevClsNum in DevClsNums)
                    {
                        string tmpDevCls;
                        edsPaser.ReadString(file, "Device Classification", DevClsNum, "", out tmpDevCls);
                        if (tmpDevCls == "EtherNetIP")
                        {
                            CIPFlag = true;
                            break;
                        }
                    }
                    if (!CIPFlag)
                    {
                        eipItem.ErrorMessage = Resource.Resx.MultiLanguage.GetString("FileManager", "NotEDS");
                        EipList.Add(eipItem);
                        continue;
                    }
                }

                // Called only for entries that passed every check above, duplicates included.
                // Entries stopped earlier never reach this call.
                eipItem.CreateNwImage();
                // When a key is already in the list, the later file is flagged as a duplicate and
                // kept out of Install. The first one stays valid.
                if (EipList.Find(x => x.EdsFileName == eipItem.EdsFileName) != null)
                {
                    eipItem.ErrorMessage = Resource.Resx.MultiLanguage.GetString("FileManager", "SameEDS");
                }
                EipList.Add(eipItem);

            }

        }
        /// <summary>
        /// Rebuilds the install review tree from EipList, so it must run after Predecessor. The
        /// rows it adds are what SetImage and CustomNodeCellEdit read later.
        /// </summary>
        void IInstall.CreatReviewTreeList()
        {
            TreeList treeView = this.GetInstallReviewTree();
            treeView.Nodes.Clear();
            treeView.Columns.Clear();
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "Vendor"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "EDSFileName"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "VendorName"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "ProType"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "ProName"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "MajRev"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "MinRev"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "ErrorMessage"));
            TreeListColumn colImage = Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "SoftImage"));
            colImage.ColumnEdit = this.GetPictureColumnEdit();
            colImage = Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "ChangeImage"));
            colImage.ColumnEdit = this.GetPictureBtnColumnEdit();
            colImage.OptionsColumn.AllowEdit = true;

            // BeginUpdate and EndUpdate bracket the appends, so the tree redraws once, after
            // BestFitColumns has sized the columns to the new rows.
            treeView.BeginUpdate();
            foreach (var it in EipList)
            {
                // The order of values must match TreeColumInstall, because SetImage and
                // CustomNodeCellEdit read cells by those indices.
                treeView.AppendNode(new object[] { Path.GetFileNameWithoutExtension(it.SourceFilePath), it.EdsFileName, it.VendorName,
												   it.ProductType, it.ProductName, it.MajRev, it.MinRev, it.ErrorMessage, it.NWimage },null);
            }
            treeView.BestFitColumns();
            treeView.EndUpdate();
        }
        /// <summary>
        /// Applies a picture chosen for a row. It finds the entry by the row's EDSNAME cell, which
        /// holds the EdsFileName string set in CreatReviewTreeList, stores a scaled copy with
        /// ImgChanged set and shows it in the row. A row whose key matches no entry is ignored.
        /// </summary>
        void IInstall.SetImage(TreeListNode node, Image img)
        {
            EipInfo eipItem = EipList.Find(i => i.EdsFileName == (string)node.GetValue((int)TreeColumInstall.EDSNAME));
            if (eipItem == null)
            {
                return;
            }
            // Scales the picture to 99 pixels high and keeps its aspect ratio, e.g. 200x300
            // becomes 66x99.
            double scale = img.Size.Height / EipInfo.NW_IMAGE_HEIGHT;
            eipItem.NWimage = new Bitmap(img, new Size((int)(img.Size.Width / scale), (int)(img.Size.Height / scale)));
            eipItem.ImgChanged = true;
            node.SetValue((int)TreeColumInstall.IMAGE, eipItem.NWimage);

        }
        /// <summary>
        /// Picks the editor for each cell. Only the BTN column is handled; every other column keeps
        /// the editor set on the column.
        /// </summary>
        void IInstall.treeList_ImportView_CustomNodeCellEdit(object sender, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e)
        {
            if (e.Column.AbsoluteIndex == (int)TreeColumInstall.BTN)
            {
                object err = e.Node.GetValue((int)(TreeColumInstall.ERR));
                // Rows that carry an error get the disabled button, so their image cannot be
                // changed.
                if (err != null && (string)err!="")
                {
                    e.RepositoryItem = this.GetDisablePictureBtnColumnEdit();
                }
                else
                {
                    e.RepositoryItem = this.GetPictureBtnColumnEdit();
                }
            }
        }
        /// <summary>
        /// Multiselect lets several files be added at once. A cancelled dialog adds nothing, and
        /// chosen names are appended to any earlier picks.
        /// </summary>
        void IInstall.BrowseBtnClick(OpenFileDialog openFileDialog)
        {
            openFileDialog.Filter = "EDS File (.eds)|*.eds";
            openFileDialog.Multiselect = true;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                ImportFiles.AddRange(openFileDialog.FileNames);
            }
        }
        #endregion
        #region IUninstall
        string IUninstall.GetLabelUninstallText()
        {
            return Resource.Resx.MultiLanguage.GetString("FileManager", "EDSUninstalling") + ".";
        }
        /// <summary>
        /// Replaces EipList with the entries of the installed catalog. Each entry keeps its
        /// XElement, so Uninstall can remove it from ProdListFile.
        /// </summary>
        void IUninstall.LoadFileList()
        {
            LoadFileListFromXml();
        }
        /// <summary>
        /// Every catalog entry starts unchecked. The check column is the one given AllowEdit, so
        /// the user marks devices there.
        /// </summary>
        void IUninstall.CreatUninstallTreeList()
        {
            TreeList treeView = this.GetUninstallReviewTree();
            treeView.Nodes.Clear();
            treeView.Columns.Clear();
            TreeListColumn col = Utility.AddTreeColumn(treeView, "Uninstall");
            col.ColumnEdit = this.GetUninstallCheckColumnEdit();
            col.OptionsColumn.AllowEdit = true;
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "EDSFileName"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "VendorName"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "ProType"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "ProName"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "MajRev"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "MinRev"));
            col = Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "SoftImage"));
            col.ColumnEdit = this.GetPictureColumnEdit();

            treeView.BeginUpdate();
            foreach (var it in EipList)
            {
                // The order of values must match TreeColumUninstall; the first cell is the
                // checkbox that Uninstall reads as a bool.
                treeView.AppendNode(new object[] {false, it.EdsFileName, it.VendorName, it.ProductType, it.ProductName, it.MajRev, it.MinRev, it.NWimage },null);
            }

            treeView.BestFitColumns();
            treeView.EndUpdate();
        }
        /// <summary>
        /// Deletes each checked device. It removes the device's element from ProdListFile, deletes
        /// its EDS copy, icon and network image, and writes the catalog once at the end. Unchecked
        /// rows and rows without a matching entry are left alone.
        /// </summary>
        void IUninstall.Uninstall()
        {
            this.GetUninstallingProgressBar().Properties.Maximum = this.GetUninstallReviewTree().Nodes.Count;
			string fileRoot = Utility.DescrFilePath["EIP"];
            string prodCatFile = fileRoot + "\\EIP_EDS\\Index_Table\\ProdCatalog.edsit";
            EipInfo eipItem;
            foreach (TreeListNode node in this.GetUninstallReviewTree().Nodes)
            {
                this.GetUninstallingProgressBar().PerformStep();
                this.GetUninstallingProgressBar().Update();
                // The cast to bool needs the checkbox cell to hold a bool; CreatUninstallTreeList
                // starts every row with false.
                if ((bool)node.GetValue((int)TreeColumUninstall.CHECKBOX))
                {
                    eipItem = EipList.Find(i => i.EdsFileName == (string)node.GetValue((int)TreeColumUninstall.EDSNAME));
                    if (eipItem != null)
                        {
                        string fileEDSName = fileRoot + "\\EIP_EDS\\" + eipItem.EdsFileName + ".eds";
                        // Removing the element from the in-memory catalog only matters once
                        // ProdListFile is saved after the loop. Errors while deleting files are
                        // ignored, so the entry is removed even when a file stays on disk.
                        eipItem.XmlElement.Remove();
                        // When its last device goes, an empty class or vendor element is left in
                        // the catalog. LoadFileListFromXml simply finds nothing under it.
                        try
                        {
                            if (File.Exists(fileEDSName))
                            {
                                File.Delete(fileEDSName);
                            }
                            string fProdIcon = fileRoot + "\\EIP_EDS\\Image\\ProdIcon\\" + eipItem.EdsFileName + ".ico";
                            if (File.Exists(fProdIcon))
                            {
                                File.Delete(fProdIcon);

                            }
                            string fProdNetIcon = fileRoot + "\\EIP_EDS\\Image\\ProdNetIcon\\" + eipItem.EdsFileName + ".png";
                            if (File.Exists(fProdNetIcon))
                            {
                                File.Delete(fProdNetIcon);
                            }  
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // Saves over the catalog loaded by LoadFileListFromXml, so LoadFileList must have run
            // before Uninstall.
            ProdListFile.Save(prodCatFile);
        }
        #endregion
        #region IImgChange
        /// <summary>
        /// Creates both image folders. Install and ChangeImage save their images into these
        /// folders.
        /// </summary>
        void IImgChange.InitialFolder()
        {
			string fileRoot = Utility.DescrFilePath["EIP"];

            if (!Directory.Exists(fileRoot + "\\EIP_EDS\\Image\\ProdIcon"))
            {
                Directory.CreateDirectory(fileRoot + "\\EIP_EDS\\Image\\ProdIcon");
            }
            if (!Directory.Exists(fileRoot + "\\EIP_EDS\\Image\\ProdNetIcon"))
            {
                Directory.CreateDirectory(fileRoot + "\\EIP_EDS\\Image\\ProdNetIcon");
            }
        }
        void IImgChange.LoadFileList()
        {
            LoadFileListFromXml();

        }
        void IImgChange.CreatImgChangeTreeList()
        {
            TreeList treeView = this.GetImgChangeTree();
            treeView.Nodes.Clear();
            treeView.Columns.Clear();
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "EDSFileName"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "VendorName"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "ProType"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "ProName"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "MajRev"));
            Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "MinRev"));
            TreeListColumn colPic = Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "SoftImage"));
            colPic.ColumnEdit = this.GetPictureColumnEdit();
            colPic = Utility.AddTreeColumn(treeView, Resource.Resx.MultiLanguage.GetString("FileManager", "ChangeImage"));
            colPic.ColumnEdit = this.GetLoadImgColumnEdit();
            colPic.OptionsColumn.AllowEdit = true;

            treeView.BeginUpdate();
            foreach (var it in EipList)
            {
                // The order of values must match TreeColumChangeImage; the last empty cell holds
                // the load-image button.
                treeView.AppendNode(new object[] { it.EdsFileName, it.VendorName,it.ProductType, it.ProductName, it.MajRev, it.MinRev, it.NWimage,""},null);
            }
            treeView.BestFitColumns();
            treeView.EndUpdate();
        }
        /// <summary>
        /// Writes images only and leaves the catalog untouched, since each image file is found by
        /// the key in its name.
        /// </summary>
        void IImgChange.ChangeImage()
        {
			string fileRoot = Utility.DescrFilePath["EIP"];

            foreach (var it in EipList)
            {
                // Only images the user replaced are written; the others stay as they are on disk.
                if (it.NWimage != null && it.ImgChanged)
                {
                    string fileProdNetIcon = Path.Combine(fileRoot, "EIP_EDS", "Image", "ProdNetIcon", it.EdsFileName + ".png");
                    if (File.Exists(fileProdNetIcon))
                    {
                        File.Delete(fileProdNetIcon);
                    }
                    it.NWimage.Save(fileProdNetIcon);
                }
            }
        }
        /// <summary>
        /// Uses the same scaling as IInstall.SetImage. The new picture is written to disk only when
        /// ChangeImage runs.
        /// </summary>
        void IImgChange.SetImage(TreeListNode node, Image img)
        {
            EipInfo eipItem = EipList.Find(i => i.EdsFileName == (string)node.GetValue((int)TreeColumChangeImage.EDSNAME));
            if (eipItem == null)
            {
                return;
            }
            double scale = img.Size.Height / EipInfo.NW_IMAGE_HEIGHT;
            eipItem.NWimage = new Bitmap(img, new Size((int)(img.Size.Width / scale), (int)(img.Size.Height / scale)));
            eipItem.ImgChanged = true;
            node.SetValue((int)TreeColumChangeImage.IMAGE, eipItem.NWimage);
        }
        #endregion

        /// <summary>
        /// Rebuilds EipList from ProdCatalog.edsit and keeps the parsed tree in ProdListFile. Each
        /// entry gets its vendor and class names from its ancestors, plus its revisions, its key,
        /// the XElement it came from and, when a PNG exists, its network image.
        /// </summary>
        private void LoadFileListFromXml()
        {
            EipList.Clear();
			string fileRoot = Utility.DescrFilePath["EIP"];
            string prodCatFile = fileRoot + "\\EIP_EDS\\Index_Table\\ProdCatalog.edsit";
            // Expects the layout ProdCatalog / vendor / class / device. A missing attribute or a
            // revision that is not a number throws here.
            ProdListFile = XElement.Load(prodCatFile);
            foreach (XElement vendor in ProdListFile.Elements())
            {
                string vendorName = vendor.Attribute("VendorName").Value;
                foreach (XElement prodClass in vendor.Elements())
                {
                    string className = prodClass.Attribute("ClassName").Value;
                    foreach (XElement EDS in prodClass.Elements())
                    {
                        string prodName = EDS.Attribute("ProdName").Value;
                        string majRev = EDS.Attribute("MajRev").Value;
                        string minRev = EDS.Attribute("MinRev").Value;
                        string definslot = EDS.Attribute("DefineSlotsInRack").Value;
                        string edsFileName = EDS.Name.ToString();
                        // Element names are "EdsName" plus the key, so dropping the first 7
                        // characters leaves the key. Other children of a class element, if
                        // present, would be read here as devices too.
                        edsFileName = edsFileName.Substring(7);
                        EipInfo eipItem = new EipInfo();
                        // With no PNG on disk NWimage is not set here. That is why ChangeImage
                        // checks it for null before saving.
                        if (File.Exists(fileRoot + "\\EIP_EDS\\Image\\ProdNetIcon\\" + edsFileName + ".png"))
                        {
                            // The image is copied out of a stream that is closed at once, so the PNG
                            // file stays free to be deleted or overwritten later.
                            using (FileStream fs = new FileStream(fileRoot + "\\EIP_EDS\\Image\\ProdNetIcon\\" + edsFileName + ".png", FileMode.Open, FileAccess.Read))
                            using (Image loadedImage = Image.FromStream(fs))
                            {
                                eipItem.NWimage = new Bitmap(loadedImage);
                            }
                        }
                        eipItem.VendorName = vendorName;
                        // ProductType here is the ClassName text written by Install, the resolved
                        // type name, not the numeric code.
                        eipItem.ProductType = className;
                        eipItem.ProductName = prodName;
                        eipItem.MajRev = int.Parse(majRev);
                        eipItem.MinRev = int.Parse(minRev);
                        eipItem.EdsFileName = edsFileName;
                        eipItem.XmlElement = EDS;
                        eipItem.ImgChanged = false;
                        EipList.Add(eipItem);
                    }
                }
            }
        }

        public override string[] GetActionOption()
        {
            return new string[] { Resource.Resx.MultiLanguage.GetString("FileManager", "EDS_Action1"), Resource.Resx.MultiLanguage.GetString("FileManager", "EDS_Action2"),
                                  Resource.Resx.MultiLanguage.GetString("FileManager", "EDS_Action3")};
        }
        public override void OnWizardComplete()
        {
			FindWindowsWithText("EIP Builder", 1229);
        }
        /// <summary>
        /// Left empty: nothing is done for this file type when the form closes, and
        /// backgroundWorker_DoWork below is empty too.
        /// </summary>
        public override void OnFormClosing()
        {
        }
        public override void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
        }

    }
}
