/*
 * Reads an XML device description file into vendor, group and device objects, then can turn one
 * parsed device into an INI file or a copied database, and can record the file's devices in an
 * ESICache.xml index. Parse streams the file and hands each Vendor, Group, Device and
 * InfoReference element to a matching parser, and those parsers fill the shared Vendor, Groups and
 * Devices members. The writers and the cache builder only read those members, so Parse must run
 * first. ParseHexInt and ParseBoolean turn hex text marked with '#' and boolean text into numbers
 * before they are stored. Devices reach their groups only through their GroupType string, and that
 * lookup happens when the cache is written.
 */
namespace Obledex.ESIPaser
{
    using Delta.General;
    using Delta.IO;
    using Obledex.ESIPaser.EntityController;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Data.SQLite;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.XPath;

    /// <summary>
    /// Holds the parsed content of one or more description files. The lists are only appended to,
    /// so calling Parse twice on the same instance gathers groups, devices and references from both
    /// files, while Vendor fields are assigned again by the second file.
    /// </summary>
    public class ESI
    {
        /// <summary>
        /// Text of every InfoReference element met while reading, in document order.
        /// </summary>
        public List<string> InfoReference { get; set; }

        /// <summary>
        /// Filled by ParseVendor. Its Id and Name go into every INI file, every cache device entry
        /// and the cache vendor entry, so a device never carries a vendor id of its own.
        /// </summary>
        public VendorInfo Vendor { get; set; }

        /// <summary>
        /// Group definitions, looked up by their Type string when cache entries need a group name
        /// or image. A device whose GroupType matches no entry gets empty strings.
        /// </summary>
        public List<GroupInfo> Groups { get; set; }

        /// <summary>
        /// Devices in file order. When ESICache.xml already exists, CreateCache removes entries
        /// from this list, so after a cached Parse it holds only the devices that were new to the
        /// cache.
        /// </summary>
        public List<DeviceInfo> Devices { get; set; }

        /// <summary>
        /// Creates empty containers so that each parser can add to them without null checks.
        /// </summary>
        public ESI()
        {
            this.InfoReference = new List<string>();
            this.Vendor = new VendorInfo();
            this.Groups = new List<GroupInfo>();
            this.Devices = new List<DeviceInfo>();
        }

        /// <summary>
        /// Returns false when the file is missing, when any required element fails to parse, or
        /// when anything throws, including a malformed number or an error in the cache step. A
        /// false result can leave Groups and Devices partly filled. descrFilePath is used only when
        /// ParseCache is true, and it names the directory that holds ESICache.xml.
        /// </summary>
        public bool Parse(string filePath, string descrFilePath, bool ParseCache)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }
            try
            {
                XmlTextReader reader = new XmlTextReader(filePath);
                // With no resolver set, external DTDs and entities named by the file are not
                // fetched.
                reader.XmlResolver = null;
                reader.MoveToContent();
                // Elements with the handled names that sit inside an element already handled are
                // not matched again, because that element is consumed whole. Unhandled container
                // elements are stepped into, so Device elements are found at any depth.
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        string name = reader.Name;
                        if (name != null)
                        {
                           
                            if (name == "InfoReference")
                            {
                                // ReadSubtree hands the whole current element, children included,
                                // to a new XPathDocument whose root is the document node. That is
                                // why the element is then selected by its own name.
                                XPathNavigator navigator2 = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                XPathNavigator navigator = navigator2.SelectSingleNode("InfoReference");
                                // Value is the text of the element and all its descendants joined
                                // together.
                                this.InfoReference.Add(navigator.Value);
                            }
                            else if (name == "Vendor")
                            {
                                XPathNavigator vendorNode = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                vendorNode = vendorNode.SelectSingleNode("Vendor");
                                // One invalid Vendor, Group or Device ends the whole parse with
                                // false, and the elements parsed before it stay in the lists.
                                if (!this.ParseVendor(vendorNode))
                                {
                                    return false;
                                }
                            }
                            
                            else if(name == "Group")
                            {
                                XPathNavigator groupNode = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                groupNode = groupNode.SelectSingleNode("Group");
                                if (!this.ParseGroup(groupNode))
                                {
                                    return false;
                                }
                            }
                            else if(name == "Device")
                            {
                                XPathNavigator deviceNode = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                deviceNode = deviceNode.SelectSingleNode("Device");
                                if (!this.ParseDevice(deviceNode))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                // Reached only after the whole file has been read, so every Group is known before
                // the cache step looks groups up by type.
                reader.Close();
                if (ParseCache)
                {
                    // An exception thrown while writing the cache is caught below and turns an
                    // otherwise successful parse into false.
                    CreateCache(filePath, descrFilePath);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes one device to an INI file and uses this instance's Vendor for the vendor section.
        /// Sections are written in the order Vendor, Device, TxPdo, RxPdo and InitCmd. There is no
        /// path that returns false.
        /// </summary>
        public bool WriteIni(string fileName, DeviceInfo device)
        {
            // Deleting the file first keeps keys and sections left by an earlier device of the
            // same file name from mixing with the new ones.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            Ini DeviceIni = new Ini(fileName);
            DeviceIni.Write("Vendor", "Id", this.Vendor.Id.ToString());
            DeviceIni.Write("Vendor", "Name", this.Vendor.Name);
            DeviceIni.Write("Device", "Physics", device.Physics);
            // Numbers are written in decimal, so a ProductCode parsed from "#x10" is stored as
            // "16".
            DeviceIni.Write("Device", "ProductCode", device.ProductCode.ToString());
            DeviceIni.Write("Device", "RevisionNo", device.RevisionNo.ToString());
            // When the attribute was present in the file, this holds the 0 or 1 produced by
            // ParseBoolean.
            DeviceIni.Write("Device", "UseLrdLwr", device.UseLrdLwr.ToString());
            // The Type key takes the text of the device's Type element and the Name key takes its
            // Name element, as stored by ParseType and ParseDevice.
            DeviceIni.Write("Device", "Type", device.Name);
            DeviceIni.Write("Device", "Name", device.DetailName);
            DeviceIni.Write("Device", "GroupType", device.GroupType);
            // This writes "1" when the device has a DC node and "0" when it has none.
            DeviceIni.Write("Device", "IsSupportDC", device.Dc != null ? "1" : "0");

            // TxPdos are written before RxPdos. Each call also sets its own TxPdoSections or
            // RxPdoSections key in the Device section.
            WritePdoIni(DeviceIni, device.TxPdos, PdoType.TxPdo);
            WritePdoIni(DeviceIni, device.RxPdos, PdoType.RxPdo);
            // Init command types are resolved from the device's profile in memory, not from
            // Object_ sections of the INI, which this method never writes.
            WriteInitCmd(DeviceIni, device);

            return true;
        }

        /// <summary>
        /// Copies templateDb over dbFileName, then writes the device's info type, data types and
        /// objects through ModelEsiOperator in that order, and stops at the first step that reports
        /// false. A missing template or a failed copy returns false before any database work. A
        /// device with no Profile returns true after only the copy, so its info type is not written
        /// either.
        /// </summary>
        public bool WriteDb(string templateDb, string dbFileName, DeviceInfo device)
        {
            if (!File.Exists(templateDb))
            {
                return false;
            }
            try
            {
                // The third argument lets an existing dbFileName be overwritten.
                File.Copy(templateDb, dbFileName, true);
            }
            catch (Exception)
            { return false; }

            ModelEsiOperator esiOp = new ModelEsiOperator(dbFileName, Obledex.ESIPaser.EntityController.RepositoryFactory.DbName.ESI, null, true);
            if (device.Profile != null)
            {
                // InfoType is the device's parsed Info object. It stays unset when the file had no
                // Info element, and it is passed to the operator as it is.
                bool result = WriteInfoTypeToDb(esiOp, device.InfoType);
                if (result == false)
                {
                    return false;
                }
                result = WriteDataTypeToDb(esiOp, device.Profile.DataTypes);
                if (result == false)
                {
                    return false;
                }

                // Objects are written last, after the data types whose names they use as their
                // Type.
                result = WriteObjectToDb(esiOp, device.Profile.Objects);
                if (result == false)
                {
                    return false;
                }
            }
            return true;
        }

        private bool WriteInfoTypeToDb(ModelEsiOperator esiOp, InfoTypeInfo infoTypeInfo)
        {
            return esiOp.AddInfoType(infoTypeInfo);
        }

        private bool WriteObjectToDb(ModelEsiOperator esiOp, List<DicObjectInfo> objList)
        {
            return esiOp.AddObjectType(objList);
        }

        /// <summary>
        /// The result of AddDataTypeType is not used, so this step always reports success and never
        /// stops WriteDb.
        /// </summary>
        private bool WriteDataTypeToDb(ModelEsiOperator esiOp, List<DicDataTypeInfo> dataTypelist)
        {
            esiOp.AddDataTypeType(dataTypelist);
            return true;
        }

        /// <summary>
        /// Writes one section per init command and lists the section names in
        /// Device/InitCmdSections. Section names use the decimal index and subindex, so Index
        /// 0x6060 and SubIndex 0 give "InitCmd_24672_0". Two commands with the same index and
        /// subindex share one section: the later values replace the earlier ones, and the name
        /// appears twice in the list.
        /// </summary>
        private void WriteInitCmd(Ini ini, DeviceInfo device)
        {
            List<InitCmdInfo> initCmdlist = device.InitCmd;
            List<string> list = new List<string>();
            for (int i = 0; i < initCmdlist.Count; i++)
            {
                InitCmdInfo InitCmd = initCmdlist.ToArray()[i];
                string InitCmdSec = "InitCmd_" + InitCmd.Index.ToString() + "_" + InitCmd.SubIndex.ToString();
                // Symbol is left empty, and MyNativeInitCmd and Ccs are fixed to "T" and "1" for
                // every command taken from the file.
                ini.Write(InitCmdSec, "Symbol", "");
                // Transition is written as the name of the Trans enum member, such as "PS",
                // through ToString.
                ini.Write(InitCmdSec, "Transition", InitCmd.InitCmdTrans.ToString());
                ini.Write(InitCmdSec, "Index", InitCmd.Index.ToString());
                ini.Write(InitCmdSec, "SubIndex", InitCmd.SubIndex.ToString());
                // Resolved from the profile by index and subindex. It is empty when the device has
                // no profile or no object with this index.
                ini.Write(InitCmdSec, "Type", FindInitCmdType(device, InitCmd.Index, InitCmd.SubIndex));
                // Data is the element text as read from the file, not converted to a number.
                ini.Write(InitCmdSec, "Data", InitCmd.Data.ToString());
                ini.Write(InitCmdSec, "MyNativeInitCmd","T");
                ini.Write(InitCmdSec, "Ccs","1");
                if (InitCmd.Comment != null)
                {
                    ini.Write(InitCmdSec, "Comment", InitCmd.Comment);
                }
                // CompleteAccess is written only when ParseInitCmd found the attribute, and its
                // value is then 0 or 1.
                if (InitCmd.CompleteAccess != null)
                {
                    ini.Write(InitCmdSec, "CompleteAccess", InitCmd.CompleteAccess.ToString());
                }
                list.Add(InitCmdSec);
            }
            // Appending a comma after each name and trimming the last one gives "A,B" for two
            // sections and an empty string when there are no commands.
            string InitCmdSections = string.Empty;
            foreach (string s in list)
            {
                InitCmdSections += s + ",";
            }
            InitCmdSections = InitCmdSections.TrimEnd(',');
            ini.Write("Device", "InitCmdSections", InitCmdSections);
            // Set on every call, whether or not any init command was written.
            ini.Write("MyObjectCheck", "ObjectExist", "Y");
        }

        /// <summary>
        /// Looks up an init command's type in an INI that already holds Object_0, Object_1 and
        /// further sections. The search stops at the first number whose Index key is empty, so a
        /// gap in the numbering ends it. index and subIdx must match the stored text exactly, and
        /// WriteObject and WriteDataTypeIni store both in decimal. Returns the object's Type,
        /// replaced by a sub item's Type when the object's data type lists a sub item with that
        /// SubIdx, or an empty string when no object matches.
        /// </summary>
        private string FindInitCmdType(Ini DeviceIni, string index, string subIdx)
        {
            string objprefix = "Object_";
            string type = string.Empty;
            int i = 0;
            while (true)
            {
                string idxTemp = DeviceIni.ReadString(objprefix + i.ToString(), "Index", "", 1000);
                if (string.IsNullOrWhiteSpace(idxTemp))
                {
                    break;
                }

                if (idxTemp == index)
                {
                    type = DeviceIni.ReadString(objprefix + i.ToString(), "Type", "", 1000);
                    // The object's Type names a DataType_ section written by WriteDataTypeIni. A
                    // type without sub items has an empty SubItemSections, and then the object's
                    // own type is kept.
                    string SubItemSections = DeviceIni.ReadString("DataType_" + type, "SubItemSections", "", 1000);
                    if (string.IsNullOrWhiteSpace(SubItemSections))
                    {
                        break;
                    }
                    string[] subArray = SubItemSections.Split(',');
                    foreach (string s in subArray)
                    {
                        string subTemp = DeviceIni.ReadString(s, "SubIdx", "", 1000);
                        if (subIdx == subTemp)
                        {
                            type = DeviceIni.ReadString(s, "Type", "", 1000);
                            break;
                        }
                    }
                    // Only the first object with a matching Index is examined.
                    break;
                }
                i++;
            }
            return type;
        }

        /// <summary>
        /// Does the same lookup against the parsed profile. The first object whose Index equals
        /// index gives the type, and if a data type of that name has a sub item whose SubIdx equals
        /// subIdx, that sub item's type is returned instead. For example, an object 0x1C12 typed
        /// "DT1C12", whose data type has a sub item with SubIdx 1 of type "UINT", yields "UINT" for
        /// subIdx 1 and "DT1C12" for subIdx 5.
        /// </summary>
        private string FindInitCmdType(DeviceInfo device, uint index, uint subIdx)
        {
            string type = string.Empty;
            if (device.Profile != null)
            {
                List<DicObjectInfo> objectlist = device.Profile.Objects;
                DicObjectInfo obj = objectlist.Find(x => x.Index == index);
                if (obj == null)
                {
                    return type;
                }
                type = obj.Type;
                List<DicDataTypeInfo> dataTypelist = device.Profile.DataTypes;
                // If no data type carries this name, the object's own type is returned.
                DicDataTypeInfo dataType = dataTypelist.Find(y => y.Name == type);
                if (dataType == null || dataType.SubItems.Count == 0)
                {
                    return type;
                }
                // Sub items parsed without a SubIdx element never match.
                SubItemInfo subitem = dataType.SubItems.Find(z => z.SubIdx == subIdx && z.SubIdx != null);
                if (subitem == null)
                {
                    return type;
                }
                type = subitem.Type;
            }
            return type;
        }

        /// <summary>
        /// Writes one Object_n section per profile object, where n is the list position, with Index
        /// and BitSize in decimal. It reads DataType_ sections back through WriteMyFlagPdoMapping,
        /// so WriteDataTypeIni must run on the same Ini first for the My* keys to come from the
        /// data type. Otherwise the object's own flags, type and bit size are copied into them. A
        /// device without a profile writes nothing and returns true.
        /// </summary>
        private bool WriteObject(Ini ini, DeviceInfo device)
        {
            if (device.Profile == null)
            {
                return true;
            }
            List<DicObjectInfo> objectlist = device.Profile.Objects;
            for (int i = 0; i < objectlist.Count; i++)
            {
                DicObjectInfo obj = objectlist[i];
                string ObjSec = "Object_" + i.ToString();
                ini.Write(ObjSec, "Index", obj.Index.ToString());
                ini.Write(ObjSec, "Name", obj.Name);
                ini.Write(ObjSec, "Type", obj.Type);
                ini.Write(ObjSec, "BitSize", obj.BitSize.ToString());
                // The three Info keys are written only when ParseObjects set the matching value,
                // which it does only when the object had that Info child.
                if (obj.InfoDefaultData != null)
                {
                    ini.Write(ObjSec, "Info_DefaultData", obj.InfoDefaultData.ToString());
                }
                if (obj.InfoDefaultString != null)
                {
                    ini.Write(ObjSec, "Info_DefaultString", obj.InfoDefaultString);
                }
                if (obj.InfoDefaultValue != null)
                {
                    ini.Write(ObjSec, "Info_DefaultValus", obj.InfoDefaultValue.ToString());
                }
                string subName = string.Empty;
                string subDefaultData = string.Empty;
                // Each sub item adds its name and default, each followed by a comma, and the last
                // comma is not trimmed. Sub items A with default 5 and B without a default give
                // SubName "A,B," and SubDefaultData "5,,".
                if (obj.ObjSubItem != null)
                {
                    foreach (string[] item in obj.ObjSubItem)
                    {
                        subName += item[0] + ",";
                        subDefaultData += item[1] + ",";
                    }
                }
                
                ini.Write(ObjSec, "SubName", subName);
                ini.Write(ObjSec, "SubDefaultData", subDefaultData);
                ini.Write(ObjSec, "Flag_Access", Utility.CreateFlagsAccess(obj.FlagsAccess));
                ini.Write(ObjSec, "Flag_PdoMapping", Utility.CreateFlagsMapping(obj.FlagsPdoMapping));
                // Returns false when the object's type has no sub item list in the INI. The
                // fallback below then takes the My* keys from the object itself.
                bool result = WriteMyFlagPdoMapping(ini, ObjSec, obj.Type);
                if (result == false)
                {
                    ini.Write(ObjSec, "MyFlagPdoMapping", Utility.CreateFlagsMapping(obj.FlagsPdoMapping));
                    ini.Write(ObjSec,"MyType",obj.Type);
                    ini.Write(ObjSec,"MyBitSize", obj.BitSize.ToString());
                }
            }
            return true;
        }

        /// <summary>
        /// If ESICache.xml is missing, DeleteExistDeviceInDevices returns false and a new cache
        /// holding all devices is written. Otherwise devices already in the cache under the same
        /// vendor id, product code and revision, or repeating an earlier device of the file, are
        /// dropped from Devices, and only the remaining ones are appended.
        /// </summary>
        private void CreateCache(string filePath, string descrFilePath)
        {
            // A missing cache is detected only through the FileNotFoundException caught inside
            // DeleteExistDeviceInDevices. In this branch the vendor removal that follows finds no
            // file either and returns false without writing.
            if (!DeleteExistDeviceInDevices(descrFilePath))
            {
                DeleteExistVendorInESICache(descrFilePath);
                // descrFilePath is joined with a backslash, so it must name a directory. Passing
                // null as the encoding makes XmlTextWriter write UTF-8.
                using (XmlTextWriter writer = new XmlTextWriter(descrFilePath + "\\ESICache.xml", null))
                {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartDocument();
                    writer.WriteStartElement("ESICache");
                    writer.WriteStartElement("Devices");
                    // DeviceIdx counts the devices written by this call starting from 0. Indexes
                    // therefore restart for every file and are not unique across a cache that
                    // holds several files.
                    int iCount = 0;
                    foreach (DeviceInfo device in Devices)
                    {
                        // IniPath names the INI file for the device, built from the decimal vendor
                        // id, product code and revision. For example, vendor 2, product 1100 and
                        // revision 65536 give "2.1100.65536.ini".
                        string sPath = ".\\ENIBuilder\\ESIIni\\" + this.Vendor.Id.ToString()
                            + "." + device.ProductCode.ToString() + "." + device.RevisionNo.ToString() + ".ini";
                        writer.WriteStartElement("Device");
                        writer.WriteElementString("Physics", device.Physics);
                        writer.WriteElementString("VendorID", this.Vendor.Id.ToString());
                        writer.WriteElementString("ProductCode", device.ProductCode.ToString());
                        writer.WriteElementString("RevisionNo", device.RevisionNo.ToString());
                        writer.WriteElementString("Name", device.Name);
                        writer.WriteElementString("DeviceIdx", iCount++.ToString());
                        writer.WriteElementString("Description", device.DetailName);
                        // GroupID holds the group's display name for the default language id, not
                        // its Type string. It is empty when no group or name matches.
                        writer.WriteElementString("GroupID", GetGroupNameFromGroupType(device.GroupType));
                        string groupImage = this.GetImageDataFromGroupType(device.GroupType);
                        writer.WriteElementString("GroupImage", groupImage);
                        writer.WriteElementString("DeviceImage", device.DeviceImageData16x14);
                        writer.WriteElementString("IniPath", sPath);
                        // XmlPath keeps only the file name of the parsed file under a fixed
                        // folder, so files with the same name in different folders map to the same
                        // path.
                        writer.WriteElementString("XmlPath", "\\ENIBuilder\\EtherCAT\\" + Path.GetFileName(filePath));
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    // A new cache holds exactly one Vendor entry, the current vendor.
                    writer.WriteStartElement("Vendors");
                    writer.WriteStartElement("Vendor");
                    writer.WriteElementString("VendorID", this.Vendor.Id.ToString());
                    writer.WriteElementString("VendorName", this.Vendor.Name);
                    writer.WriteElementString("CompanyImage", this.Vendor.ImageData16x14);
                    writer.WriteElementString("XmlPath", "\\ENIBuilder\\EtherCAT\\" + Path.GetFileName(filePath));
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
            else
            {
                // Removes this vendor's old entry before a new one is appended below, so a vendor
                // id and name pair appears once in Vendors however often its files are parsed.
                DeleteExistVendorInESICache(descrFilePath);
                // Device entries are added after the existing ones. By now Devices holds only the
                // entries that DeleteExistDeviceInDevices left in place.
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(descrFilePath + "\\ESICache.xml");
                // The existing file must contain the ESICache/Devices and ESICache/Vendors
                // containers, which the other branch writes.
                XmlNode xmlDevices = doc.SelectSingleNode("ESICache/Devices");
                // As in the other branch, DeviceIdx restarts at 0 for this file.
                int iCount = 0;
                foreach (DeviceInfo device in Devices)
                {
                    string sPath = "\\ENIBuilder\\ESIIni\\" + this.Vendor.Id.ToString()
                           + "." + device.ProductCode.ToString() + "." + device.RevisionNo.ToString() + ".ini";
                    // Child elements are created in the same order as in the other branch, so
                    // entries from both branches have the same shape.
                    XmlNode nDevice = doc.CreateElement("Device");
                    XmlNode xnNodeTmp;

                    xnNodeTmp = doc.CreateElement("Physics");
                    xnNodeTmp.InnerText = device.Physics;
                    nDevice.AppendChild(xnNodeTmp);

                    xnNodeTmp = doc.CreateElement("VendorID");
                    xnNodeTmp.InnerText = this.Vendor.Id.ToString();
                    nDevice.AppendChild(xnNodeTmp);

                    xnNodeTmp = doc.CreateElement("ProductCode");
                    xnNodeTmp.InnerText = device.ProductCode.ToString();
                    nDevice.AppendChild(xnNodeTmp);

                    xnNodeTmp = doc.CreateElement("RevisionNo");
                    xnNodeTmp.InnerText = device.RevisionNo.ToString();
                    nDevice.AppendChild(xnNodeTmp);

                    xnNodeTmp = doc.CreateElement("Name");
                    xnNodeTmp.InnerText = device.Name;
                    nDevice.AppendChild(xnNodeTmp);

                    xnNodeTmp = doc.CreateElement("DeviceIdx");
                    xnNodeTmp.InnerText = iCount++.ToString();
                    nDevice.AppendChild(xnNodeTmp);

                    xnNodeTmp = doc.CreateElement("Description");
                    xnNodeTmp.InnerText = device.DetailName;
                    nDevice.AppendChild(xnNodeTmp);

                    xnNodeTmp = doc.CreateElement("GroupID");
                    xnNodeTmp.InnerText = GetGroupNameFromGroupType(device.GroupType);
                    nDevice.AppendChild(xnNodeTmp);

                    xnNodeTmp = doc.CreateElement("GroupImage");
                    xnNodeTmp.InnerText = this.GetImageDataFromGroupType(device.GroupType);
                    nDevice.AppendChild(xnNodeTmp);

                    xnNodeTmp = doc.CreateElement("DeviceImage");
                    xnNodeTmp.InnerText = device.DeviceImageData16x14;
                    nDevice.AppendChild(xnNodeTmp);

                    xnNodeTmp = doc.CreateElement("IniPath");
                    xnNodeTmp.InnerText = sPath;
                    nDevice.AppendChild(xnNodeTmp);

                    xnNodeTmp = doc.CreateElement("XmlPath");
                    xnNodeTmp.InnerText = "\\ENIBuilder\\EtherCAT\\" + Path.GetFileName(filePath);
                    nDevice.AppendChild(xnNodeTmp);

                    xmlDevices.AppendChild(nDevice);

                }
                // The variable is reused for the Vendors container, and the new Vendor entry goes
                // after any existing vendors.
                xmlDevices = doc.SelectSingleNode("ESICache/Vendors");
                XmlNode nVendor = doc.CreateElement("Vendor");
                XmlNode nodeTmp;

                nodeTmp = doc.CreateElement("VendorID");
                nodeTmp.InnerText = this.Vendor.Id.ToString();
                nVendor.AppendChild(nodeTmp);

                nodeTmp = doc.CreateElement("VendorName");
                nodeTmp.InnerText = this.Vendor.Name;
                nVendor.AppendChild(nodeTmp);

                nodeTmp = doc.CreateElement("CompanyImage");
                nodeTmp.InnerText = this.Vendor.ImageData16x14;
                nVendor.AppendChild(nodeTmp);

                nodeTmp = doc.CreateElement("XmlPath");
                nodeTmp.InnerText = "\\ENIBuilder\\EtherCAT\\" + Path.GetFileName(filePath);
                nVendor.AppendChild(nodeTmp);

                xmlDevices.AppendChild(nVendor);
                // Saving rewrites the whole cache file, including entries that came from other
                // files.
                doc.Save(descrFilePath + "\\ESICache.xml");
            }
        }
        /// <summary>
        /// Loads ESICache.xml, removes every Vendor entry whose VendorID and VendorName text equal
        /// this vendor's decimal id and name, and saves the file. Returns false only when the file
        /// is not found; other exceptions pass to the caller.
        /// </summary>
        private bool DeleteExistVendorInESICache(string descrFilePath)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(descrFilePath + "\\ESICache.xml");
                XmlNodeList xmlVendorsNodes = doc.SelectSingleNode("ESICache/Vendors").ChildNodes;
                foreach (XmlNode xmlVendorNode in xmlVendorsNodes)
                {
                    XmlElement xmlVendor = (XmlElement)xmlVendorNode;
                    // VendorID is compared as text. This matches because CreateCache always writes
                    // the id in decimal.
                    string temp = Utility.GetInnerTextByTagName(xmlVendor, "VendorID", "");
                    string tempVendorName = Utility.GetInnerTextByTagName(xmlVendor, "VendorName", "");
                    if (temp.ToString() == this.Vendor.Id.ToString() && tempVendorName.ToString() == this.Vendor.Name.ToString())
                    {
                        xmlVendorNode.ParentNode.RemoveChild(xmlVendorNode);
                    }
                }
                doc.Save(descrFilePath + "\\ESICache.xml");
                return true;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
        }
        /// <summary>
        /// Removes from Devices every device whose product code and revision already appear in a
        /// cached Device entry with this vendor's id, plus later repeats within the file itself.
        /// All three values are compared as decimal text, the form CreateCache writes. Returns
        /// false only when the cache file does not exist, and in that case Devices is left
        /// unchanged.
        /// </summary>
        private bool DeleteExistDeviceInDevices(string descrFilePath)
        {
            try
            {
                List<DeviceInfo> RepaceDeviceInfos = new List<DeviceInfo>();
                XmlTextReader reader = new XmlTextReader(descrFilePath + "\\ESICache.xml");
                reader.XmlResolver = null;
                reader.MoveToContent();
                // The cache is loaded from the root element's subtree, so ESICache becomes a child
                // of the document node and the path starts with it.
                XPathNavigator doc2 = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                XPathNodeIterator xnlDevices =  doc2.Select("ESICache/Devices/Device");
                while (xnlDevices.MoveNext()) {
                    if (xnlDevices.Current != null)
                    {
                        XPathNavigator xnDevice = xnlDevices.Current;
                        XPathNavigator VendorID = xnDevice.SelectSingleNode("VendorID");
                        XPathNavigator ProductCode = xnDevice.SelectSingleNode("ProductCode");
                        XPathNavigator RevisionNo = xnDevice.SelectSingleNode("RevisionNo");
                        // Every device of this file is checked against each cached entry, so a
                        // device matched by several entries is added more than once. Removing an
                        // item that is no longer in the list does nothing, so these repeats cause
                        // no harm.
                        foreach (DeviceInfo deviceInfo in this.Devices)
                        {
                            // This vendor check does not depend on deviceInfo, because all devices
                            // share this.Vendor.
                            if (VendorID.ToString() == this.Vendor.Id.ToString())
                            {
                                if (ProductCode.ToString() == deviceInfo.ProductCode.ToString())
                                {
                                    if (RevisionNo.ToString() == deviceInfo.RevisionNo.ToString())
                                    {
                                        RepaceDeviceInfos.Add(deviceInfo);
                                    }
                                }
                            }
                        }
                    }
                }
                reader.Close();
                // A device that repeats the product code and revision of an earlier device of the
                // file is left out too, so that each device is cached and returned once.
                RepaceDeviceInfos.AddRange(this.Devices.Where((d, i) => this.Devices.FindIndex(e => e.ProductCode == d.ProductCode && e.RevisionNo == d.RevisionNo) < i));
                // Example: devices A (product 1, revision 1), B (2, 1) and C (1, 1) with an empty
                // cache leave A and B. If the cache already lists product 2, revision 1 for this
                // vendor, only A remains.
                foreach (DeviceInfo deviceInfo in RepaceDeviceInfos)
                {
                    this.Devices.Remove(deviceInfo);
                }
                return true;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
            
        }

        /// <summary>
        /// Builds summary keys for an object from its data type's sub items. The first sub item's
        /// Type and BitSize become MyType and MyBitSize. The Flag_PdoMapping texts of all sub items
        /// are joined and classified by the letters they contain: flags "", "T" and "T" give "T",
        /// flags "T" and "R" give "TR", and all empty flags give "N". Returns false without writing
        /// when the data type has no SubItemSections in the INI.
        /// </summary>
        private bool WriteMyFlagPdoMapping(Ini ini, string ObjSec, string dataTypeName)
        {
            string dataTypeSec = "DataType_" + dataTypeName;
            string SubSections = ini.ReadString(dataTypeSec, "SubItemSections", "", 500);
            if (string.IsNullOrWhiteSpace(SubSections))
            {
                return false;
            }
            string[] subArray = SubSections.Split(',');
            string flagstr = string.Empty;
            for (int i = 0; i < subArray.Length; i++)
            {
                if (i == 0)
                {
                    string temp = ini.ReadString(subArray[i], "Type", "", 500);
                    ini.Write(ObjSec, "MyType", temp);
                    temp = ini.ReadString(subArray[i], "BitSize", "", 500);
                    ini.Write(ObjSec, "MyBitSize", temp);
                }
                string flagTemp = ini.ReadString(subArray[i], "Flag_PdoMapping", "", 500);
                flagstr += flagTemp;
            }
            // Only upper-case letters are checked, and only whether they occur, so a single sub
            // item flagged "TR" already gives "TR".
            if (flagstr.Contains("T") && !flagstr.Contains("R"))
            {
                ini.Write(ObjSec, "MyFlagPdoMapping", "T");
            }
            else if(flagstr.Contains("R") && !flagstr.Contains("T"))
            {
                ini.Write(ObjSec, "MyFlagPdoMapping", "R");
            }
            else if(flagstr.Contains("T") && flagstr.Contains("R"))
            {
                ini.Write(ObjSec, "MyFlagPdoMapping", "TR");
            }
            else
            {
                ini.Write(ObjSec, "MyFlagPdoMapping", "N");
            }
            return true;
        }

        /// <summary>
        /// Writes one DataType_&lt;Name&gt; section per data type and one
        /// DataType_&lt;Name&gt;_SubItem_&lt;j&gt; section per sub item, and lists the sub item
        /// sections in SubItemSections. Two data types with the same name write into the same
        /// section, and later keys replace earlier ones. Always returns true.
        /// </summary>
        private bool WriteDataTypeIni(Ini ini, List<DicDataTypeInfo> dataTypelist)
        {
            for (int i = 0; i < dataTypelist.Count; i++)
            {
                DicDataTypeInfo dataType = dataTypelist[i];
                string dataTypeSec = "DataType_" + dataType.Name;
                ini.Write(dataTypeSec, "Name", dataType.Name);
                ini.Write(dataTypeSec, "BitSize", dataType.BitSize.ToString());
                if (dataType.BaseType != null)
                {
                    ini.Write(dataTypeSec, "BaseType", dataType.BaseType);
                }
                if (dataType.LBound != null)
                {
                    ini.Write(dataTypeSec, "LBound", dataType.LBound.ToString());
                }
                if (dataType.Elements != null)
                {
                    ini.Write(dataTypeSec, "Elements", dataType.Elements.ToString());
                }
                // Each enum value becomes its own key holding the text, and the keys are listed in
                // Enum in the order the dictionary returns them. For values "0" to Off and "1" to
                // On this gives keys 0=Off and 1=On, and Enum=0,1.
                if (dataType.enumInfo != null && dataType.enumInfo.Count != 0)
                {
                    string temp = string.Empty;
                    foreach (KeyValuePair<string, string> pair in dataType.enumInfo)
                    {
                        ini.Write(dataTypeSec, pair.Key, pair.Value);
                        temp = temp + pair.Key + ",";
                    }
                    temp = temp.TrimEnd(',');
                    ini.Write(dataTypeSec, "Enum", temp);

                }
                string SubSections = string.Empty;
                for (int j = 0; j < dataType.SubItems.Count; j++)
                {
                    string subSec = dataTypeSec + "_SubItem_" + j.ToString();
                    SubSections = SubSections + subSec + ",";
                    // SubIdx is written only when the SubItem had a SubIdx element in the file.
                    if (dataType.SubItems[j].SubIdx != null)
                    {
                        ini.Write(subSec, "SubIdx", dataType.SubItems[j].SubIdx.ToString());
                    }
                    ini.Write(subSec,"Name", dataType.SubItems[j].Name);
                    ini.Write(subSec,"Type", dataType.SubItems[j].Type);
                    ini.Write(subSec,"BitSize", dataType.SubItems[j].BitSize.ToString());
                    ini.Write(subSec,"BitOffs", dataType.SubItems[j].BitOffs.ToString());
                    ini.Write(subSec,"Flag_Access", Utility.CreateFlagsAccess(dataType.SubItems[j].FlagsAccess));
                    ini.Write(subSec,"Flag_PdoMapping", Utility.CreateFlagsMapping(dataType.SubItems[j].FlagsPdoMapping));
                }
                // Removing the last character drops the trailing comma. A data type without sub
                // items keeps SubItemSections empty, and WriteMyFlagPdoMapping reads that as
                // having no sub items.
                if (!string.IsNullOrWhiteSpace(SubSections))
                {
                    SubSections = SubSections.Remove(SubSections.Length - 1);
                }
                
                ini.Write(dataTypeSec,"SubItemSections",SubSections);
            }
            return true;
        }

        /// <summary>
        /// Writes one section per PDO, named RxPdo_i or TxPdo_i by list position, plus entry
        /// sections named after it, such as TxPdo_0_Entry_1. It then writes the comma list of PDO
        /// section names into the Device section. Indexes, subindexes, bit lengths and Sm are
        /// written in decimal.
        /// </summary>
        private void WritePdoIni(Ini ini, List<PdoInfo> pdos, PdoType pdoType)
        {
            List<string> PdoSections = new List<string>();
            for (int i = 0; i < pdos.Count; i++)
            {
                PdoInfo pdo = pdos[i];
                string pdoSec = string.Empty;
                // Any type other than RxPdo uses the TxPdo_ prefix.
                if(pdoType == PdoType.RxPdo)
                {
                    pdoSec = "RxPdo_" + i.ToString();
                }
                else
                {
                    pdoSec = "TxPdo_" + i.ToString();
                }
                PdoSections.Add(pdoSec);
                ini.Write(pdoSec, "Symbol", "");
                ini.Write(pdoSec, "Fixed", pdo.Fixed.ToString());
                ini.Write(pdoSec, "Sm", pdo.Sm.ToString());
                ini.Write(pdoSec, "MyNativePdo", "T");
                ini.Write(pdoSec, "Index", pdo.Index.ToString());
                ini.Write(pdoSec, "Name", pdo.Name);
                string excludeStr = string.Empty;
                // Excluded PDO indexes are joined in decimal, so Exclude elements "#x1A00" and
                // "#x1A01" give "6656,6657".
                foreach (uint exclude in pdo.Excludes)
                {
                    excludeStr = excludeStr + exclude + ",";
                }
                if(!string.IsNullOrWhiteSpace(excludeStr))
                {
                    excludeStr = excludeStr.Remove(excludeStr.Length - 1);
                }
                ini.Write(pdoSec, "Exclude", excludeStr);
                List<string> EntrySections = new List<string>();
                for (int j = 0; j < pdo.PdoEntries.Count; j++)
                {
                    PdoEntryInfo entry = pdo.PdoEntries[j];
                    string entrySec = pdoSec + "_Entry_" + j.ToString();
                    EntrySections.Add(entrySec);
                    ini.Write(entrySec, "Symbol", "");
                    ini.Write(entrySec, "Index", entry.Index.ToString());
                    ini.Write(entrySec, "SubIndex", entry.Subindex.ToString());
                    ini.Write(entrySec, "MyNativePdo", "T");
                    ini.Write(entrySec, "BitLen", entry.BitLen.ToString());
                    ini.Write(entrySec, "Name", entry.Name);
                    ini.Write(entrySec, "DataType", entry.Datatype);
                    // Name, DataType and Comment stay null when the entry lacked them, and they
                    // are passed to the Ini as they are.
                    ini.Write(entrySec, "Comment", entry.Comment);
                }
                string str2 = string.Empty;
                foreach (string sec in EntrySections)
                {
                    str2 = str2 + sec + ",";
                }
                if(!string.IsNullOrWhiteSpace(str2))
                {
                    str2 = str2.Remove(str2.Length - 1);
                }
                ini.Write(pdoSec, "EntrySections", str2);
            }
            string str = string.Empty;
            foreach (string PdoSection in PdoSections)
            {
                str = str + PdoSection + ",";
            }
            // With no PDOs the list key is still written, with an empty value.
            if(!string.IsNullOrWhiteSpace(str))
            {
                str = str.Remove(str.Length - 1);
            }
            if (pdoType == PdoType.RxPdo)
            {
                ini.Write("Device", "RxPdoSections", str);
            }
            else
            {
                ini.Write("Device", "TxPdoSections", str);
            }
        }

        /// <summary>
        /// Id and Name are required and ImageData16x14 is optional. The Id goes through
        /// ParseHexInt, so "#x2" and "2" both give 2.
        /// </summary>
        private bool ParseVendor(XPathNavigator vendorNode)
        {
            XPathNavigator idNode = vendorNode.SelectSingleNode("Id");
            if (idNode == null)
            {
                return false;
            }
            this.Vendor.Id = this.ParseHexInt(idNode.Value);
            idNode = vendorNode.SelectSingleNode("Name");
            if (idNode == null)
            {
                return false;
            }
            this.Vendor.Name = idNode.Value;
            idNode = vendorNode.SelectSingleNode("ImageData16x14");
            if (idNode != null)
            {
                this.Vendor.ImageData16x14 = idNode.Value;
            }

            return true;
        }
        /// <summary>
        /// Builds one group from a Group element and adds it to Groups; only Type is required.
        /// Names and comments are kept with their LcId attributes, so that
        /// GetGroupNameFromGroupType can pick one by language id. The three image children are
        /// stored separately, and GetImageDataFromGroupType chooses among them later.
        /// </summary>
        private bool ParseGroup(XPathNavigator groupNode)
        {
            GroupInfo group = new GroupInfo();

            // type
            XPathNavigator typeNode = groupNode.SelectSingleNode("Type");
            if (typeNode == null)
            {
                return false;
            }
            group.Type = typeNode.Value;

            group.NameList = this.ParseNameType(groupNode, "Name");
            group.CommentList = this.ParseNameType(groupNode, "Comment");

            XPathNavigator imgNode = groupNode.SelectSingleNode("Image16x14");
            if (imgNode != null)
            {
                group.Image16x14 = imgNode.Value;
            }
            imgNode = groupNode.SelectSingleNode("ImageFile16x14");
            if (imgNode != null)
            {
                group.ImageFile16x14 = imgNode.Value;
            }
            imgNode = groupNode.SelectSingleNode("ImageData16x14");
            if (imgNode != null)
            {
                group.ImageData16x14 = imgNode.Value;
            }
            this.Groups.Add(group);

            return true;
        }

        /// <summary>
        /// Collects every direct child named tag, in document order, with its text and optional
        /// integer LcId. A non-numeric LcId throws, and Parse catches it. No matching children give
        /// an empty list.
        /// </summary>
        private List<NameTypeInfo> ParseNameType(XPathNavigator node, string tag)
        {
            List<NameTypeInfo> nameList = new List<NameTypeInfo>();
            XPathNodeIterator l = node.Select(tag);
            while (l.MoveNext())
            {
                if (l.Current != null)
                {
                    XPathNavigator nameNode = l.Current;

                    NameTypeInfo name = new NameTypeInfo();
                    string sLcId = nameNode.GetAttribute("LcId", "");
                    if (!string.IsNullOrEmpty(sLcId))
                    {
                        name.LcId = int.Parse(sLcId);
                    }
                    name.Name = nameNode.Value;
                    nameList.Add(name);
                }
            }
            return nameList;
        }

        /// <summary>
        /// Builds one device and adds it to Devices only when every required part parses. The
        /// Physics attribute, Type, Name and GroupType are required, while Info, Profile, image,
        /// PDOs, CoE init commands and DC are optional. A failure returns false before the device
        /// is added.
        /// </summary>
        private bool ParseDevice(XPathNavigator deviceNode)
        {
            DeviceInfo device = new DeviceInfo();

            string sPhysics = deviceNode.GetAttribute("Physics", "");
            if (string.IsNullOrEmpty(sPhysics))
            {
                return false;
            }
            device.Physics = sPhysics;

            // type
            XPathNavigator typeNode = deviceNode.SelectSingleNode("Type");
            if (typeNode == null)
            {
                return false;
            }
            if (!this.ParseType(device, typeNode))
            {
                return false;
            }

            // detailType
            XPathNavigator nameNode = deviceNode.SelectSingleNode("Name");
            if (nameNode == null)
            {
                return false;
            }
            // When several Name elements exist, SelectSingleNode takes the first.
            device.DetailName = nameNode.Value;

            // infoType
            XPathNavigator infoTypeNode = deviceNode.SelectSingleNode("Info");
            if (infoTypeNode != null)
            {
                InfoTypeInfo infoType = new InfoTypeInfo();
                if (!this.ParseInfoType(infoType, infoTypeNode))
                {
                    return false;
                }
                device.InfoType = infoType;
            }
            XPathNavigator imageNode = deviceNode.SelectSingleNode("GroupType");
            if (imageNode == null)
            {
                return false;
            }
            // GroupType links the device to a group by Type string, and the link is resolved only
            // when the cache is written.
            device.GroupType = imageNode.Value;
            // profile
            XPathNavigator profileNode = deviceNode.SelectSingleNode("Profile");
            if (profileNode != null)
            {
                ProfileInfo profile = new ProfileInfo();
                if (!this.ParseProfile(profile, profileNode))
                {
                    return false;
                }
                device.Profile = profile;
            }
            imageNode = deviceNode.SelectSingleNode("ImageData16x14");
            if (imageNode != null)
            {
                device.DeviceImageData16x14 = imageNode.Value;
            }
            // RxPdo
            if (!this.ParsePdos(device.RxPdos, deviceNode, "RxPdo"))
            {
                return false;
            }
            //TxPdo
            if (!this.ParsePdos(device.TxPdos, deviceNode, "TxPdo"))
            {
                return false;
            }

            // initCmd
            XPathNavigator ccTypeNode = deviceNode.SelectSingleNode("Mailbox/CoE");
            if (ccTypeNode != null)
            {
                if (!this.ParseInitCmd(device.InitCmd, ccTypeNode))
                {
                    return false;
                }
            }

            XPathNavigator dcNode = deviceNode.SelectSingleNode("DC");
            if (dcNode != null)
            {
                DCInfo dc = new DCInfo();
                if (!this.ParseDcInfo(dc, dcNode))
                {
                    return false;
                }
                device.Dc = dc;
            }
           
            this.Devices.Add(device);

            return true;
        }

        /// <summary>
        /// Copies the ProductCode, RevisionNo and UseLrdLwr attributes when they are present and
        /// non-empty, and keeps the DeviceInfo defaults otherwise. It stores the element text as
        /// Name. It has no false path; a malformed number throws instead.
        /// </summary>
        private bool ParseType(DeviceInfo device, XPathNavigator typeNode)
        {
            string str = typeNode.GetAttribute("ProductCode", "");
            if (!string.IsNullOrEmpty(str))
            {
                device.ProductCode = this.ParseHexInt(str);
            }
            str = typeNode.GetAttribute("RevisionNo", "");
            if (!string.IsNullOrEmpty(str))
            {
                device.RevisionNo = this.ParseHexInt(str);
            }
            str = typeNode.GetAttribute("UseLrdLwr", "");
            if (!string.IsNullOrEmpty(str))
            {
                device.UseLrdLwr = this.ParseBoolean(str);
            }
            device.Name = typeNode.Value;

            return true;
        }

        /// <summary>
        /// Reads Port children. Each needs a Type text that Enum.Parse accepts for PortType,
        /// matched case-sensitively, or the call throws. The first four ports fill PortA to PortD
        /// in order; further ports are read but not kept. RxDelay and TxDelay must be decimal
        /// integers.
        /// </summary>
        private bool ParseInfoType(InfoTypeInfo infoType, XPathNavigator infoTypeNode)
        {
            XPathNodeIterator l = infoTypeNode.Select("Port");
            List<InfoTypePortInfo> portList = new List<InfoTypePortInfo>();
            while (l.MoveNext())
            {
                if (l.Current != null)
                {
                    InfoTypePortInfo portInfo = new InfoTypePortInfo();

                    XPathNavigator portNode = l.Current;
                    XPathNavigator typeNode = portNode.SelectSingleNode("Type");
                    if (typeNode == null)
                    {
                        return false;
                    }
                    portInfo.Type = (PortType)Enum.Parse(typeof(PortType), typeNode.Value);

                    typeNode = portNode.SelectSingleNode("Connector");
                    if (typeNode != null)
                    {
                        portInfo.Connector = typeNode.Value;
                    }

                    typeNode = portNode.SelectSingleNode("Label");
                    if (typeNode != null)
                    {
                        portInfo.Label = typeNode.Value;
                    }

                    typeNode = portNode.SelectSingleNode("RxDelay");
                    if (typeNode != null)
                    {
                        portInfo.RxDelay = Int32.Parse(typeNode.Value);
                    }

                    typeNode = portNode.SelectSingleNode("TxDelay");
                    if (typeNode != null)
                    {
                        portInfo.TxDelay = Int32.Parse(typeNode.Value);
                    }

                    portList.Add(portInfo);
                }
            }

            // port[0]
            if (portList.Count > 0 && portList[0] != null)
            {
                infoType.PortA = portList[0];
            }
            if (portList.Count > 1 && portList[1] != null)
            {
                infoType.PortB = portList[1];
            }
            if (portList.Count > 2 && portList[2] != null)
            {
                infoType.PortC = portList[2];
            }
            if (portList.Count > 3 && portList[3] != null)
            {
                infoType.PortD = portList[3];
            }

            return true;
        }

        /// <summary>
        /// Reads DataTypes before Objects from Profile/Dictionary. A profile without a Dictionary
        /// leaves both lists empty and returns true.
        /// </summary>
        private bool ParseProfile(ProfileInfo profile, XPathNavigator profileNode)
        {
            XPathNavigator dictionaryNode = profileNode.SelectSingleNode("Dictionary");
            if (dictionaryNode != null)
            {
                XPathNavigator dataTypesNode = dictionaryNode.SelectSingleNode("DataTypes");
                if (dataTypesNode != null)
                {
                    if (!this.ParseDataTypes(profile.DataTypes, dataTypesNode))
                    {
                        return false;
                    }
                }

                XPathNavigator objectsNode = dictionaryNode.SelectSingleNode("Objects");
                if (!this.ParseObjects(profile.Objects, objectsNode))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads every InitCmd child of the CoE node. Transition, Index, SubIndex and Data are
        /// required, while Comment and the CompleteAccess attribute are optional. Index and
        /// SubIndex go through ParseHexInt, while Data stays text.
        /// </summary>
        private bool ParseInitCmd(List<InitCmdInfo> Initlist, XPathNavigator deviceNode)
        {
            XPathNodeIterator l = deviceNode.Select("InitCmd");
            while (l.MoveNext())
            {
                InitCmdInfo initCmd = new InitCmdInfo();
                if (l.Current != null)
                {
                    XPathNavigator initCmdNode = l.Current;

                    // transition
                    XPathNavigator typeNode = initCmdNode.SelectSingleNode("Transition");
                    if (typeNode == null)
                    {
                        return false;
                    }
                    // Any unknown transition text, including lower-case forms, maps to OS.
                    initCmd.InitCmdTrans = this.ParseInitCmdTransition(typeNode.Value);

                    // index
                    typeNode = initCmdNode.SelectSingleNode("Index");
                    if (typeNode == null)
                    {
                        return false;
                    }
                    initCmd.Index = this.ParseHexInt(typeNode.Value);

                    // subIndex
                    typeNode = initCmdNode.SelectSingleNode("SubIndex");
                    if (typeNode == null)
                    {
                        return false;
                    }
                    initCmd.SubIndex = this.ParseHexInt(typeNode.Value);

                    // data
                    typeNode = initCmdNode.SelectSingleNode("Data");
                    if (typeNode == null)
                    {
                        return false;
                    }
                    initCmd.Data = typeNode.Value;

                    // comment
                    typeNode = initCmdNode.SelectSingleNode("Comment");
                    if (typeNode != null)
                    {
                        initCmd.Comment = typeNode.Value;
                    }

                    string str = initCmdNode.GetAttribute("CompleteAccess","");
                    if(!string.IsNullOrWhiteSpace(str))
                    {
                        initCmd.CompleteAccess = ParseBoolean(str);
                    }

                    Initlist.Add(initCmd);
                }
            }
            return true;
        }

        /// <summary>
        /// Adds one entry to dc.OpModes per OpMode element. Name and AssignActivate are required,
        /// and AssignActivate goes through ParseHexInt. The mere presence of CycleTimeSync0 or
        /// CycleTimeSync1 sets the matching enabled flag; their values are not read.
        /// </summary>
        private bool ParseDcInfo(DCInfo dc, XPathNavigator dcNode)
        {
            XPathNodeIterator l = dcNode.Select("OpMode");
            while (l.MoveNext())
            {
                OpModeInfo opMode = new OpModeInfo();
                if (l.Current != null)
                {
                    XPathNavigator opModeNode = l.Current;
                    XPathNavigator typeNode = opModeNode.SelectSingleNode("Name");
                    if (typeNode == null)
                    {
                        return false;
                    }
                    opMode.Name = typeNode.Value;
                    typeNode = opModeNode.SelectSingleNode("AssignActivate");
                    if (typeNode == null)
                    {
                        return false;
                    }
                    opMode.AssignActivate = this.ParseHexInt(typeNode.Value);
                    typeNode = opModeNode.SelectSingleNode("Desc");
                    if (typeNode != null)
                    {
                        opMode.Description = typeNode.Value;
                    }

                    typeNode = opModeNode.SelectSingleNode("CycleTimeSync0");
                    if (typeNode != null)
                    {
                        opMode.Latch0Enabled = true;
                    }

                    typeNode = opModeNode.SelectSingleNode("CycleTimeSync1");
                    if (typeNode != null)
                    {
                        opMode.Latch1Enabled = true;
                    }
                    dc.OpModes.Add(opMode);
                }
            }
            return true;
        }

        /// <summary>
        /// Parses each DataType with a required Name and BitSize, optional BaseType and ArrayInfo
        /// bounds, its EnumInfo entries and its SubItem children. BitSize, LBound and Elements are
        /// read with int.Parse, so unlike indexes they must be decimal.
        /// </summary>
        private bool ParseDataTypes(List<DicDataTypeInfo> dataTypes, XPathNavigator dataTypesNode)
        {
            XPathNodeIterator l = dataTypesNode.Select("DataType");
            while (l.MoveNext())
            {
                DicDataTypeInfo dataType = new DicDataTypeInfo();
                // Each data type gets a new dictionary, so enum keys only need to be unique within
                // one data type.
                dataType.enumInfo = new Dictionary<string, string>();
                if (l.Current != null)
                {
                    XPathNavigator dataTypeNode = l.Current;
                    XPathNavigator typeNode = dataTypeNode.SelectSingleNode("Name");
                    if (typeNode == null)
                    {
                        return false;
                    }
                    dataType.Name = typeNode.Value;
                    typeNode = dataTypeNode.SelectSingleNode("BitSize");
                    if (typeNode == null)
                    {
                        return false;
                    }
                    dataType.BitSize = int.Parse(typeNode.Value);
                    ParseEnumInfo(dataType.enumInfo, dataTypeNode);
                    typeNode = dataTypeNode.SelectSingleNode("BaseType");
                    if (typeNode != null)
                    {
                        dataType.BaseType = typeNode.Value;
                    }
                    typeNode = dataTypeNode.SelectSingleNode("ArrayInfo/LBound");
                    if (typeNode != null)
                    {
                        dataType.LBound = int.Parse(typeNode.Value);
                    }

                    typeNode = dataTypeNode.SelectSingleNode("ArrayInfo/Elements");
                    if (typeNode != null)
                    {
                        dataType.Elements = int.Parse(typeNode.Value);
                    }
                    ParseSubItem(dataType.SubItems, dataTypeNode);
                    dataTypes.Add(dataType);
                }
            }
            return true;
        }

        /// <summary>
        /// Fills enumInfo from each EnumInfo child, using the Enum text with leading zeros trimmed
        /// as the key and the Text as the value. Returns false at the first entry that lacks Text
        /// or Enum, and earlier entries stay in place.
        /// </summary>
        private bool ParseEnumInfo(Dictionary<string, string> enumInfo, XPathNavigator dataTypeNode)
        {
            XPathNodeIterator l = dataTypeNode.Select("EnumInfo");
            while (l.MoveNext())
            {
                if (l.Current != null)
                {
                    // data
                    XPathNavigator enumInfoNode = l.Current;

                    string text = string.Empty;
                    string enums = string.Empty;

                    XPathNavigator nameOrEnumNameNode = enumInfoNode.SelectSingleNode("Text");
                    if (nameOrEnumNameNode == null)
                    {
                        return false;
                    }
                    text = nameOrEnumNameNode.Value;

                    nameOrEnumNameNode = enumInfoNode.SelectSingleNode("Enum");
                    if (nameOrEnumNameNode == null)
                    {
                        return false;
                    }
                    enums = nameOrEnumNameNode.Value;
                    // Trimming leading '0' characters makes the key independent of leading zeros, so
                    // an Enum of "007" and one of "7" give the same key. An all-zero value trims
                    // to empty and is put back as "0". Trailing zeros are kept, so "10" stays
                    // "10".
                    enums = enums.TrimStart('0');
                    if(string.IsNullOrWhiteSpace(enums))
                    {
                        enums = "0";
                    }
                    // Dictionary.Add throws on a key already present. Two entries whose Enum texts
                    // trim to the same key, such as "01" and "1", therefore end the whole parse
                    // through Parse's catch.
                    enumInfo.Add(enums, text);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the SubItem children of a data type. Name, Type, BitSize and BitOffs are required,
        /// the last two as decimal integers, while SubIdx is optional and goes through ParseHexInt.
        /// Access and PdoMapping flags are mapped only when present; otherwise the SubItemInfo
        /// defaults stay.
        /// </summary>
        private bool ParseSubItem(List<SubItemInfo> subItemlist, XPathNavigator dataTypeNode)
        {
            XPathNodeIterator l = dataTypeNode.Select("SubItem");
            while (l.MoveNext())
            {
                SubItemInfo subItem = new SubItemInfo();
                if (l.Current != null)
                {
                    // data
                    XPathNavigator subItemNode = l.Current;

                    XPathNavigator nameOrEnumNameNode = subItemNode.SelectSingleNode("SubIdx");
                    if (nameOrEnumNameNode != null)
                    {
                        subItem.SubIdx = this.ParseHexInt(nameOrEnumNameNode.Value);
                    }
                    nameOrEnumNameNode = subItemNode.SelectSingleNode("Name");
                    if (nameOrEnumNameNode == null)
                    {
                        return false;
                    }
                    subItem.Name = nameOrEnumNameNode.Value;

                    nameOrEnumNameNode = subItemNode.SelectSingleNode("Type");
                    if (nameOrEnumNameNode == null)
                    {
                        return false;
                    }
                    subItem.Type = nameOrEnumNameNode.Value;

                    nameOrEnumNameNode = subItemNode.SelectSingleNode("BitSize");
                    if (nameOrEnumNameNode == null)
                    {
                        return false;
                    }
                    subItem.BitSize = int.Parse(nameOrEnumNameNode.Value);

                    nameOrEnumNameNode = subItemNode.SelectSingleNode("BitOffs");
                    if (nameOrEnumNameNode == null)
                    {
                        return false;
                    }
                    subItem.BitOffs = int.Parse(nameOrEnumNameNode.Value);

                    nameOrEnumNameNode = subItemNode.SelectSingleNode("Flags/Access");
                    if (nameOrEnumNameNode != null)
                    {
                        subItem.FlagsAccess = this.ParseFlagsAccess(nameOrEnumNameNode.Value);
                    }

                    nameOrEnumNameNode = subItemNode.SelectSingleNode("Flags/PdoMapping");
                    if (nameOrEnumNameNode != null)
                    {
                        subItem.FlagsPdoMapping = this.ParseFlagsPdoMapping(nameOrEnumNameNode.Value);
                    }
                    subItemlist.Add(subItem);
                }
            }
            return true;
        }


        /// <summary>
        /// Reads each Object with a required Index, Name, Type and BitSize, then optional Info
        /// defaults, Info sub items and flags. Type is read before DefaultData because
        /// ParseDefaultData chooses its decoding from the type name.
        /// </summary>
        private bool ParseObjects(List<DicObjectInfo> objects, XPathNavigator objectsNode)
        {
            XPathNodeIterator l = objectsNode.Select("Object");
            while (l.MoveNext())
            {
                DicObjectInfo obj = new DicObjectInfo();

                if (l.Current != null)
                {
                    // data
                    XPathNavigator objNode = l.Current;
                    XPathNavigator indexNode = objNode.SelectSingleNode("Index");
                    if (indexNode == null)
                    {
                        return false;
                    }
                    obj.Index = this.ParseHexInt(indexNode.Value);
                    indexNode = objNode.SelectSingleNode("Name");
                    if (indexNode == null)
                    {
                        return false;
                    }
                    obj.Name = indexNode.Value;
                    indexNode = objNode.SelectSingleNode("Type");
                    if (indexNode == null)
                    {
                        return false;
                    }
                    obj.Type = indexNode.Value;
                    indexNode = objNode.SelectSingleNode("BitSize");
                    if (indexNode == null)
                    {
                        return false;
                    }
                    obj.BitSize = int.Parse(indexNode.Value);
                    indexNode = objNode.SelectSingleNode("Info/DefaultString");
                    if (indexNode != null)
                    {
                        obj.InfoDefaultString = indexNode.Value;
                    }
                    indexNode = objNode.SelectSingleNode("Info/DefaultValue");
                    if (indexNode != null)
                    {
                        // DefaultValue goes through ParseHexInt like the indexes, so "#x10"
                        // becomes 16.
                        obj.InfoDefaultValue = ParseHexInt(indexNode.Value); 
                    }
                    indexNode = objNode.SelectSingleNode("Info/DefaultData");
                    if (indexNode != null)
                    {
                        obj.InfoDefaultData = ParseDefaultData(obj.Type, indexNode.Value);
                    }
                    //subitem
                    indexNode = objNode.SelectSingleNode("Info");
                    if (indexNode != null)
                    {
                        obj.ObjSubItem = ParserObjSubItem(indexNode);
                    }
                    indexNode = objNode.SelectSingleNode("Flags/Access");
                    if (indexNode != null)
                    {
                        obj.FlagsAccess = this.ParseFlagsAccess(indexNode.Value);
                    }
                    indexNode = objNode.SelectSingleNode("Flags/PdoMapping");
                    if (indexNode != null)
                    {
                        obj.FlagsPdoMapping = this.ParseFlagsPdoMapping(indexNode.Value);
                    }

                    objects.Add(obj);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a name and default value pair for each SubItem under an object's Info element.
        /// The default is the text of ParseHexInt's result, or an empty string when the sub item
        /// has no Info/DefaultValue, because ToString on an empty nullable gives "".
        /// </summary>
        private List<string[]> ParserObjSubItem(XPathNavigator objNode)
        {
            List<string[]> subItemlist = new List<string[]>();
            XPathNodeIterator l = objNode.Select("SubItem");
            while (l.MoveNext())
            {
                if (l.Current != null)
                {
                    // Slot 0 holds the name and slot 1 the default, and WriteObject reads them in
                    // that order.
                    string[] sArray = new string[2];
                    string name = string.Empty;
                    ulong? defaultValue = null;

                    XPathNavigator xpathNavi = l.Current;
                    XPathNavigator nameOrNode = xpathNavi.SelectSingleNode("Name");
                    name = nameOrNode.Value;

                    nameOrNode = xpathNavi.SelectSingleNode("Info/DefaultValue");
                    if (nameOrNode != null)
                    {
                        defaultValue = ParseHexInt(nameOrNode.Value);
                    }

                    sArray[0] = name;
                    sArray[1] = defaultValue.ToString();
                    subItemlist.Add(sArray);
                }
            }
            return subItemlist;
        }

        /// <summary>
        /// Reads every child named nodeName. Only "RxPdo" builds receive PDOs; any other name
        /// builds TxPdo objects. Index and Name are required, and the Fixed and Sm attributes are
        /// optional. A PDO whose entries fail to parse fails the whole list.
        /// </summary>
        private bool ParsePdos(List<PdoInfo> pdos, XPathNavigator deviceNode, string nodeName)
        {
            XPathNodeIterator l = deviceNode.Select(nodeName);
            while (l.MoveNext())
            {
                if (l.Current != null)
                {
                    XPathNavigator pdoNode = l.Current;
                    PdoInfo pdo;
                    if (nodeName == "RxPdo")
                    {
                        pdo = new PdoInfo(PdoType.RxPdo);
                    }
                    else
                    {
                        pdo = new PdoInfo(PdoType.TxPdo);
                    }
                    string str = pdoNode.GetAttribute("Fixed", "");
                    if (!string.IsNullOrEmpty(str))
                    {
                        // Fixed is stored as the 0 or 1 from ParseBoolean.
                        pdo.Fixed = this.ParseBoolean(str);
                    }
                    str = pdoNode.GetAttribute("Sm", "");
                    if (!string.IsNullOrEmpty(str))
                    {
                        pdo.Sm = this.ParseHexInt(str);
                    }
                    XPathNavigator indexNode = pdoNode.SelectSingleNode("Index");
                    if (indexNode == null)
                    {
                        return false;
                    }
                    pdo.Index = this.ParseHexInt(indexNode.Value);
                    indexNode = pdoNode.SelectSingleNode("Name");
                    if (indexNode == null)
                    {
                        return false;
                    }
                    pdo.Name = indexNode.Value;
                    this.ParsePdoExclude(pdo, pdoNode);
                    if (!this.ParsePdoEntry(pdo, pdoNode))
                    {
                        return false;
                    }
                    pdos.Add(pdo);
                }
            }
            return true;
        }

        /// <summary>
        /// Each Exclude text goes through ParseHexInt and is added in document order.
        /// </summary>
        private void ParsePdoExclude(PdoInfo pdo, XPathNavigator pdoNode)
        {
            XPathNodeIterator l = pdoNode.Select("Exclude");
            while (l.MoveNext())
            {
                if (l.Current != null)
                {
                    uint value = this.ParseHexInt(l.Current.Value);
                    pdo.Excludes.Add(value);
                }
            }
        }

        /// <summary>
        /// Index and BitLen are required and both go through ParseHexInt. SubIndex, Name, Comment
        /// and DataType are optional and keep their defaults when absent.
        /// </summary>
        private bool ParsePdoEntry(PdoInfo pdo, XPathNavigator pdoNode)
        {
            XPathNodeIterator l = pdoNode.Select("Entry");
            while (l.MoveNext())
            {
                if (l.Current != null)
                {
                    PdoEntryInfo pdoEntry = new PdoEntryInfo();
                    XPathNavigator entryNode = l.Current;
                    XPathNavigator nNode = entryNode.SelectSingleNode("Index");
                    if (nNode == null)
                    {
                        return false;
                    }
                    pdoEntry.Index = this.ParseHexInt(nNode.Value);
                    nNode = entryNode.SelectSingleNode("BitLen");
                    if (nNode == null)
                    {
                        return false;
                    }
                    pdoEntry.BitLen = this.ParseHexInt(nNode.Value);
                    nNode = entryNode.SelectSingleNode("SubIndex");
                    if (nNode != null)
                    {
                        pdoEntry.Subindex = this.ParseHexInt(nNode.Value);
                    }
                    nNode = entryNode.SelectSingleNode("Name");
                    if (nNode != null)
                    {
                        pdoEntry.Name = nNode.Value;
                    }
                    nNode = entryNode.SelectSingleNode("Comment");
                    if (nNode != null)
                    {
                        pdoEntry.Comment = nNode.Value;
                    }
                    nNode = entryNode.SelectSingleNode("DataType");
                    if (nNode != null)
                    {
                        pdoEntry.Datatype = nNode.Value;
                    }
                    pdo.PdoEntries.Add(pdoEntry);
                }
            }
            return true;
        }

        /// <summary>
        /// Text that starts with '#' is read as hex. "#x1A" loses its '#' and becomes "x1A", gains
        /// a leading '0' and becomes "0x1A", and Convert.ToUInt32 with base 16 accepts that prefix,
        /// giving 26. Any other text is parsed as a decimal uint. An empty string throws at str[0],
        /// and text out of range or with other characters also throws; Parse turns these exceptions
        /// into false.
        /// </summary>
        private uint ParseHexInt(string str)
        {
            if (str[0] == '#')
            {
                str = str.Replace("#", "");
                str = "0" + str;
                return Convert.ToUInt32(str, 16);
            }
            return uint.Parse(str);
        }

        /// <summary>
        /// Returns 1 for "true" in any letter case or for "1", and 0 for everything else, including
        /// "0", "false" and unexpected text.
        /// </summary>
        private uint ParseBoolean(string str)
        {
            if (str.ToUpper() == "TRUE" || str == "1")
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// For types whose name contains "STRING", the text goes to
        /// DataHandling.AsciiStringToString. Other types accept hex text of 2, 4 or 8 characters,
        /// which gets a 0x prefix and is parsed by DataHandling.UIntTryParse. Two characters are
        /// kept as they are, four go through the ushort ReverseBytes overload and eight through the
        /// uint one. Any other length, such as 0, 6, odd lengths or more than 8, yields "0". The
        /// result is returned as decimal text.
        /// </summary>
        private string ParseDefaultData(string type, string str)
        {
            string result = string.Empty;
            if(type.Contains("STRING"))
            {
                result = DataHandling.AsciiStringToString(str);
            }
            else
            {
                uint temp1 = 0;
                int length = str.Length;
                if (length <= 8 && length%2 == 0)
                {
                    str = "0x" + str;
                    uint temp = 0;
                    DataHandling.UIntTryParse(str, out temp);

                    switch (length)
                    {
                        case 2:
                            temp1 = temp;
                            break;
                        case 4:
                            temp1 = DataHandling.ReverseBytes((ushort)temp);
                            break;
                        case 8:
                            temp1 = DataHandling.ReverseBytes(temp);
                            break;
                    }
                }
                result = temp1.ToString();
            }
            return result;
        }

        /// <summary>
        /// Maps the exact texts IP, PS, SO and SP to their Trans members. Every other text, OS
        /// included, becomes Trans.OS.
        /// </summary>
        private Trans ParseInitCmdTransition(string trans)
        {
            if (trans == "IP")
            {
                return Trans.IP;
            }
            if (trans == "PS")
            {
                return Trans.PS;
            }
            if (trans == "SO")
            {
                return Trans.SO;
            }
            if (trans == "SP")
            {
                return Trans.SP;
            }
            return Trans.OS;
        }
        /// <summary>
        /// Accepts only the lower-case texts ro, rw and wo; anything else, including upper case,
        /// falls back to Ro.
        /// </summary>
        private Access ParseFlagsAccess(string str)
        {
            if (str == "ro")
            {
                return Access.Ro;
            }
            if (str == "rw")
            {
                return Access.Rw;
            }
            if (str == "wo")
            {
                return Access.Wo;
            }
            return Access.Ro;
        }
        /// <summary>
        /// Compares case-insensitively: t, r, and tr or rt in either order. Anything else gives
        /// None.
        /// </summary>
        private PdoMapping ParseFlagsPdoMapping(string str)
        {
            if (str.ToLower() == "t")
            {
                return PdoMapping.TxPdo;
            }
            if (str.ToLower() == "r")
            {
                return PdoMapping.RxPdo;
            }
            if (str.ToLower() == "tr" || str.ToLower() == "rt")
            {
                return PdoMapping.TxOrRxPdo;
            }
            return PdoMapping.None;
        }

        /// <summary>
        /// Public entry point to the private info-type parser, so it can be run on a single node
        /// without a full Parse.
        /// </summary>
        public bool TestParseInfoType(InfoTypeInfo infoType, XPathNavigator infoTypeNode)
        {
            return ParseInfoType(infoType,infoTypeNode);
        }

        /// <summary>
        /// Public entry point to the private group parser; the parsed group is added to Groups just
        /// as Parse would add it.
        /// </summary>
        public bool TestParseGroup(XPathNavigator groupNode)
        {
            return this.ParseGroup(groupNode);
        }

        /// <summary>
        /// Returns the first non-empty image of the first group with this Type, preferring
        /// Image16x14, then ImageData16x14, then ImageFile16x14. No matching group, or a group with
        /// no image, gives an empty string.
        /// </summary>
        private string GetImageDataFromGroupType(string groupType)
        {
            GroupInfo group = this.Groups.Find((GroupInfo x) => x.Type == groupType);
            if (group == null)
            {
                return string.Empty;
            }
            if(!string.IsNullOrEmpty(group.Image16x14))
            {
                return group.Image16x14;
            }
            if(!string.IsNullOrEmpty(group.ImageData16x14))
            {
                return group.ImageData16x14;
            }
            if(!string.IsNullOrEmpty(group.ImageFile16x14))
            {
                return group.ImageFile16x14;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the Name of the first group with this Type whose name list has an entry for the
        /// given lcId, which is 1033 unless the caller passes another. A name without an LcId
        /// attribute matches only if NameTypeInfo's default LcId equals lcId.
        /// </summary>
        private string GetGroupNameFromGroupType(string groupType, int lcId = 1033)
        {
            GroupInfo group = this.Groups.Find((GroupInfo x)=> x.Type == groupType);
            if (group == null)
            {
                return string.Empty;
            }
            NameTypeInfo nameType = group.NameList.Find((NameTypeInfo y) => y.LcId == lcId);
            if (nameType == null)
            {
                return string.Empty;
            }
            return nameType.Name;
        }

    }
}
