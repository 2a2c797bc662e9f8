/*
 * Loads one description XML file per instance and turns its sections into typed device data. The
 * constructor stores the path and loads the root once into _xmlElement, and the readers work from
 * that element. GetDdfInfo is the main path: it picks a firmware version, which defaults to the
 * first entry of the string-sorted FWVer list, and reads the device identity, the product and the
 * Parameter section. It then passes the UserDefine PLC element to GetDdfUserDefine, which sends
 * each child section to its setter and finally builds the modes in SetModes. CheckFileConfirm runs
 * the structural checks and then a trial GetDdfInfo. GetDdfImage looks for an icon file next to
 * the file first and then in a shared folder, and the static registry lookup works without any
 * instance.
 */
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Project;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Obledex.PLC.DescriptionFile.Parser
{
    using DdfInterface = Common.Interface.DescriptionFile;
    using Structure = DescriptionFile.Structure;

    internal sealed partial class DdfParser
    {
        /// <summary>
        /// The path and parsed root belong to each DdfParser instance, so constructing a new
        /// parser does not change what existing instances read.
        /// </summary>
        private string _filePath;
        /// <summary>
        /// Holds the root loaded by the constructor and stays null when the file was missing or
        /// could not be loaded. GetLasteVersion, GetVersionList, CheckFileConfirm,
        /// GetInstallRestrictions and GetDdfInfo read it without a null check, so they need an
        /// instance whose constructor reported no error.
        /// </summary>
        private XElement _xmlElement;

        #region Public Method
        /// <summary>
        /// The instance is created even when loading fails, so callers must check errorMessage
        /// before using it. An empty message means success, FileNotFound means the path does not
        /// exist, and FileNotMatch means it exists but loading gave null.
        /// </summary>
        public DdfParser(string filePath, out string errorMessage)
        {
            // Set on every path so that an empty string reliably means success.
            errorMessage = string.Empty;
            // Cleared first so that a missing file leaves GetXmlElement returning null.
            _filePath = string.Empty;
            // File.Exists returns false for a null or empty path and for a directory, so all of
            // these take the FileNotFound branch.
            if (File.Exists(filePath))
            {
                // The path is stored before GetXElement runs, and that call is given only a flag,
                // not the path.
                _filePath = filePath;
                // A null result means the file exists but could not be loaded as the expected XML,
                // which is reported as a mismatch rather than as a missing file.
                _xmlElement = GetXElement(true);
                if (_xmlElement == null)
                {
                    // _filePath stays set in this branch, so GetDdfImage can still find an icon
                    // for a file whose XML failed to load.
                    errorMessage = Language.Message.FileNotMatch;
                }
            }
            else
            {
                // Both _filePath and _xmlElement stay unset here, so GetXmlElement returns null
                // and GetDdfImage returns the Unknown image.
                errorMessage = Language.Message.FileNotFound;
            }
        }
        /// <summary>
        /// 得到ISP Device的路徑
        /// </summary>
        /// <param name="ispPath"></param>
        /// <returns></returns>
        public static bool GetIspDeviceDataPath(out string ispPath)
        {
            // On a false return ispPath can be null rather than empty, because a missing key or
            // value comes back as null through the as cast.
            ispPath = string.Empty;
            // The native registry view is tried first, then the Wow6432Node view, so a 32-bit
            // install on a 64-bit host is still found.
            string keyPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\APP Paths\ISPDeviceData";
            string keyPathHostWin64 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\APP Paths\ISPDeviceData";
            string valueName = "Path";
            try
            {
                // With a null default, Registry.GetValue gives null both for a missing key and for
                // a missing value, and the as cast also turns a non-string value such as a DWORD
                // into null.
                ispPath = Registry.GetValue(keyPath, valueName, null) as string;
                // Whitespace-only values count as absent, so the second key is tried and false is
                // returned if both are blank.
                ispPath = ispPath?.Trim();
                if (string.IsNullOrWhiteSpace(ispPath))
                {
                    // Reached only when the first key gave nothing usable, so a non-blank native
                    // value is never overridden by the Wow6432Node value.
                    ispPath = Registry.GetValue(keyPathHostWin64, valueName, null) as string;
                }
                ispPath = ispPath?.Trim();
                if (string.IsNullOrWhiteSpace(ispPath))
                {
                    return false;
                }
                return true;
            }
            catch
            {
                // Any exception from the registry read, such as a permissions error, is turned
                // into false, and ispPath keeps whatever it held when the exception was thrown.
                return false;
            }
        }

        /// <summary>
        /// 得到XML Document
        /// </summary>
        /// <returns></returns>
        public XElement GetXmlElement()
        {
            // This depends on the constructor leaving _filePath empty for a missing file, and it
            // also returns null if the file was deleted after loading.
            if (!File.Exists(_filePath))
            {
                return null;
            }
            // Non-null only when the constructor's load succeeded and the file is still on disk.
            return _xmlElement;
        }

        public string GetProdSeries()
        {
            // A failed lookup is logged, but it is not reported to the caller as a failure, and
            // the out value is still returned.
            if (!GetAttribute("Product", "ProdIdent", "ProdSeries", out string prodSeries))
            {
                Log.Write(Level.Error, string.Format(Language.Message.FileIsError, "\"ProdSeries\""));
            }

            return prodSeries;
        }
        public string GetProdType()
        {
            // Unlike GetProdSeries, a missing ProdType is not logged; the caller receives whatever
            // GetAttribute put in the out value.
            GetAttribute("Product", "ProdIdent", "ProdType", out string prodType);
            return prodType;
        }
        /// <summary>
        /// 獲得Parameter結點中最後的"FWVer"屬性
        /// </summary>
        /// <returns></returns>
        public string GetLasteVersion()
        {
            // The Parameter section must exist, because its Elements are read below without a null
            // check.
            string fwVersion = string.Empty;
            // Elements are read in document order and each FWVer found overwrites the previous
            // one, so the result is the last one listed, not the highest. If no child has FWVer,
            // the result is empty.
            foreach (XElement element in _xmlElement.Element("Parameter").Elements())
            {
                XAttribute attribute = element.Attribute("FWVer");
                if (attribute != null)
                {
                    // Only elements that carry FWVer change the result; other children are passed
                    // over.
                    fwVersion = attribute.Value;

                }
            }

            return fwVersion;
        }
        public DdfInterface.DdfDevice GetUniqueAttridute()
        {
            // >以下是為了得到含有VendorCode, Prod Class, ProdSeries, ProdType, ProdCode等屬性值.
            if (!GetAttribute("Product", "ProdIdent", "VendorCode", out string vendorCode))
            {
                // The five attributes are checked in a fixed order and the first missing one ends
                // the method, so only that name is logged even if others are also absent.
                Log.Write(Level.Error, string.Format(Language.Message.FileIsError, "\"VendorCode\""));
                // A null return means at least one ProdIdent attribute could not be read; no
                // partial DdfDevice is returned.
                return null;
            }
            if (!GetAttribute("Product", "ProdIdent", "ProdClass", out string prodClass))
            {
                Log.Write(Level.Error, string.Format(Language.Message.FileIsError, "\"ProdClass\""));
                return null;
            }
            if (!GetAttribute("Product", "ProdIdent", "ProdSeries", out string prodSeries))
            {
                Log.Write(Level.Error, string.Format(Language.Message.FileIsError, "\"ProdSeries\""));
                return null;
            }
            if (!GetAttribute("Product", "ProdIdent", "ProdType", out string prodType))
            {
                Log.Write(Level.Error, string.Format(Language.Message.FileIsError, "\"ProdType\""));
                return null;
            }
            if (!GetAttribute("Product", "ProdIdent", "ProdCode", out string prodCode))
            {
                Log.Write(Level.Error, string.Format(Language.Message.FileIsError, "\"ProdCode\""));
                return null;
            }

            // Only ProdSeries goes through StringDeviceTypeConverter; the other four values are
            // stored exactly as read.
            return new DdfInterface.DdfDevice()
            {
                VendorCode = vendorCode,
                ProdClass = prodClass,
                ProdSeries = StringDeviceTypeConverter(prodSeries),
                ProdType = prodType,
                ProdCode = prodCode,
            };
        }

        /// <summary>
        /// 設備圖片
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Image GetDdfImage()
        {
            // The built-in Unknown image is the result whenever no matching icon file is found.
            System.Drawing.Image img = Common.Utility.Properties.Resources.Unknown;
            // A parser built for a missing file has an empty _filePath and returns Unknown here
            // without looking at any folder.
            if (!System.IO.File.Exists(_filePath))
            {
                return img;
            }
            //先檢查DDF檔案旁邊有沒有對應的圖檔
            //獲得此DDF檔案檔名
            string ddfFileName = System.IO.Path.GetFileNameWithoutExtension(_filePath);
            //獲得此DDF檔案所在目錄
            string ddfDirectory = System.IO.Path.GetDirectoryName(_filePath);

            //先找ddf檔案目錄下是否有ProdSimIcon資料夾
            System.IO.DirectoryInfo ddfDeviceProdSimIconfolder = new System.IO.DirectoryInfo(System.IO.Path.Combine(ddfDirectory, "ProdSimIcon"));
            // A ProdSimIcon folder next to the DDF file takes priority over the shared folder
            // under DESCRIPTION_PATH_DDF.
            if (ddfDeviceProdSimIconfolder.Exists)
            {
                //獲得ProdSimIcon資料夾裡面所有檔案
                List<System.IO.FileInfo> ddfDeviceProdSimIconfolderfiles = ddfDeviceProdSimIconfolder.GetFiles().ToList();
                //如果有檔案
                if (ddfDeviceProdSimIconfolderfiles.Count != 0)
                {
                    //如果ddf旁邊有icon檔案
                    System.IO.FileInfo ddfDeviceIcon = ddfDeviceProdSimIconfolderfiles.FirstOrDefault(x => x.Name.Contains(ddfFileName));
                    // The match uses Contains, not equality. For "ABC.ddf", both "ABC.png" and
                    // "XABC_1.png" match, and the first file in GetFiles order wins.
                    if (ddfDeviceIcon != null)
                    {
                        // Image.FromFile keeps the file open while the returned Image is alive.
                        img = System.Drawing.Image.FromFile(System.IO.Path.Combine(ddfDirectory, "ProdSimIcon", ddfDeviceIcon.Name));
                        // Returning here means the shared folder is never consulted once a local
                        // icon matches.
                        return img;
                    }
                }
            }

            //DDF檔案旁邊沒有圖檔
            //找DDFDevice裡面是否有ProdSimIcon
            string ddfDeviceProdSimIconfolderPath = System.IO.Path.Combine(ProjectInfo.DESCRIPTION_PATH_DDF, "ProdSimIcon");
            // If the shared folder is absent, the icon lookup ends here with the Unknown image.
            if (!Directory.Exists(ddfDeviceProdSimIconfolderPath))
            {
                // The local folder was either missing, empty or without a name match, and there is
                // no shared folder either.
                return img;
            }

            System.IO.DirectoryInfo sharedProdSimIconfolder = new System.IO.DirectoryInfo(ddfDeviceProdSimIconfolderPath);
            if (sharedProdSimIconfolder.Exists)
            {
                //獲得ProdSimIcon資料夾裡面所有檔案
                List<System.IO.FileInfo> ddfDeviceProdSimIconfolderfiles = sharedProdSimIconfolder.GetFiles().ToList();
                //如果有檔案
                if (ddfDeviceProdSimIconfolderfiles.Count != 0)
                {
                    //如果有對應的icon檔案
                    System.IO.FileInfo ddfDeviceIcon = ddfDeviceProdSimIconfolderfiles.FirstOrDefault(x => x.Name.Contains(ddfFileName));
                    if (ddfDeviceIcon != null)
                    {
                        // The shared folder uses the same Contains match as the local folder.
                        // Image.FromFile throws for a file that is not a readable image and
                        // nothing here catches that, so any file whose name contains the DDF name
                        // has to be an image.
                        img = System.Drawing.Image.FromFile(System.IO.Path.Combine(ddfDeviceProdSimIconfolderPath, ddfDeviceIcon.Name));
                        return img;
                    }
                }
            }

            // Reached when the shared folder is empty or has no file whose name contains the DDF
            // file name.
            return img;
        }

        /// <summary>
        /// 設備檔案確認
        /// </summary>
        /// <returns></returns>
        public MyResult CheckFileConfirm()
        {
            // >檢查文檔本身結構是否正確
            if (!IsValidXml(_xmlElement.ToString(), out string message))
            {
                // Each check returns at its first failure, so the caller gets only one message
                // even when several sections are wrong. The XML check works on the serialized
                // loaded root, which requires _xmlElement to be non-null.
                return MyResult.Failure(message);
            }

            // >檢查 OrigVersion
            MyResult result = CheckOrigVersion(_xmlElement);
            // CheckOrigVersion returns a MyResult of its own, so its message is passed through
            // unchanged.
            if (!result.Result)
            {
                return result;
            }

            // >讀取  Product...
            if (!CheckProductTag(_xmlElement.Element("Product"), out string message2))
            {
                // The Product check reports through an out string, so it is wrapped into a failure
                // result here.
                return MyResult.Failure(message2);
            }

            // > 檢查 Parameter
            result = CheckParameterTag(_xmlElement.Element("Parameter"));
            // Element returns null for a missing section, and that null is what the tag checks
            // receive.
            if (!result.Result)
            {
                return result;
            }

            // > 檢查 UserDefine
            result = CheckUserDefineTag(_xmlElement.Element("UserDefine"));
            if (!result.Result)
            {
                return result;
            }


            // The trial parse reads attributes such as FWVer through .Value without null checks,
            // so a missing attribute throws. The catch turns that into a failure result carrying
            // the exception text.
            try
            {
                // The parsed ddfInfo is discarded. The call only tests that a parse with the
                // default version and cpuFirst set to true succeeds.
                if (!GetDdfInfo(out DescriptionFile.Structure.DdfInfo ddfInfo, out string message3))
                {
                    return MyResult.Failure(message3);
                }
            }
            catch (Exception ex)
            {
                // ex.ToString includes the exception type, message and stack trace, so the
                // returned message can be long.
                return MyResult.Failure("DDF format is incorrect, " + ex.ToString());
            }

            // Success means every check passed and the default-version parse completed without
            // error.
            return MyResult.OK();
        }

        /// <summary>
        /// 取得DDF的版本號
        /// 適用於程式初始的時候，只想知道ddf的版本號碼
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetVersionList()
        {
            List<string> fwVersionList = new List<string>();

            // FWVer values are gathered from the top-level children of each section. For
            // UserDefine they come from the children of its PLC element instead.
            List<string> parameterFwVersionList = GetVersionList("Parameter");
            // For example, Parameter children with FWVer "1.0" and "1.2" plus a UserDefine
            // OrigVersion "1.2" give ["1.0","1.2","1.2"], which becomes ["1.0","1.2"] after
            // Distinct and OrderBy.
            fwVersionList.AddRange(parameterFwVersionList);
            parameterFwVersionList = GetVersionList("Product");
            fwVersionList.AddRange(parameterFwVersionList);
            parameterFwVersionList = GetVersionList("Communication");
            fwVersionList.AddRange(parameterFwVersionList);
            parameterFwVersionList = GetVersionList("Register");
            fwVersionList.AddRange(parameterFwVersionList);
            parameterFwVersionList = GetVersionList("Exception");
            fwVersionList.AddRange(parameterFwVersionList);
            parameterFwVersionList = GetVersionList("UserDefine");
            fwVersionList.AddRange(parameterFwVersionList);
            // Duplicates are removed, and the values are sorted as plain strings, not as numbers.
            // So "1.10" sorts before "1.9", and callers that take the first entry get the lowest
            // string.
            return fwVersionList.Distinct().OrderBy(x => x).ToList();

            // The local function takes a section name, so the calls above with a string argument
            // reach it, while calls made elsewhere with no argument reach the outer public method.
            List<string> GetVersionList(string elementName)
            {
                List<string> versionList = new List<string>();

                XElement element = _xmlElement.Element(elementName);
                // A missing section adds nothing to the list; it is not treated as an error.
                if (element == null)
                {

                    return versionList;
                }
                if (!element.Elements().Any())
                {
                    return versionList;
                }
                // For UserDefine the FWVer values sit one level deeper, on the version elements
                // inside PLC, so the section's own children are not scanned.
                if (elementName == "UserDefine")
                {
                    XElement plc = element.Element("PLC");
                    if (plc == null)
                    {
                        return versionList;
                    }
                    if (!plc.Elements().Any())
                    {
                        return versionList;
                    }
                    foreach (XElement userDef in plc.Elements())
                    {
                        // Elements without FWVer are skipped here, whereas GetDdfUserDefine reads
                        // FWVer on every PLC child and throws when it is missing.
                        XAttribute fwVer = userDef.Attribute("FWVer");
                        if (fwVer != null)
                        {
                            versionList.Add(fwVer.Value);
                        }
                    }
                }
                else
                {
                    foreach (XElement userDef in element.Elements())
                    {
                        XAttribute fwVer = userDef.Attribute("FWVer");
                        if (fwVer != null)
                        {
                            versionList.Add(fwVer.Value);
                        }
                    }
                }

                return versionList;
            }
        }

        /// <summary>
        /// 解析出符合特定版本號碼安裝限制
        /// 如果沒有回傳null
        /// </summary>
        /// <param name="installRestrictions"></param>
        /// <param name="ddfVersion"></param>
        /// <returns></returns>
        public bool GetInstallRestrictions(out DdfInterface.IInstallRestrictions installRestrictions, string ddfVersion)
        {
            // installRestrictions stays null unless a matching OrigVersion holds an
            // InstallRestrictions element that parses without error.
            installRestrictions = null;
            // >讀取  UserDefine...
            if (ddfVersion == null)
            {
                IEnumerable<string> fwVersionList = GetVersionList();
                if (!fwVersionList.Any())
                {
                    // A file with no FWVer anywhere cannot pick a default version, so the method
                    // fails.
                    return false;
                }
                // With no version given, the first entry of the string-sorted version list is
                // used.
                ddfVersion = fwVersionList.FirstOrDefault();
            }

            XElement userDefine = _xmlElement.Element("UserDefine");
            // If UserDefine is absent, the method returns true with installRestrictions still
            // null.
            if (userDefine != null)
            {
                XElement xmlPlc = userDefine.Element("PLC");
                if (xmlPlc == null)
                {
                    // A UserDefine section without PLC fails, while a missing UserDefine section
                    // succeeds.
                    return false;
                }

                // Used only as a temporary target for the setter; nothing but its
                // InstallRestrictions is taken from it.
                DescriptionFile.Structure.UserDefine userDefineData = new DescriptionFile.Structure.UserDefine();

                IEnumerable<XElement> xmlOrigPlc_ModeList = xmlPlc.Elements();
                if (!xmlOrigPlc_ModeList.Any())
                {
                    // An empty PLC element also counts as a failure.
                    return false;
                }

                foreach (XElement orignPlc in xmlOrigPlc_ModeList)
                {
                    // Only OrigVersion children are considered; other mode elements under PLC are
                    // skipped.
                    if (!orignPlc.Name.LocalName.Equals("OrigVersion"))
                    {
                        continue;
                    }

                    // A child without FWVer throws here, because .Value is read without a null
                    // check.
                    if (ddfVersion != orignPlc.Attribute("FWVer").Value)
                    {
                        // The version must match exactly as a string, so "1.0" and "1.00" are
                        // different versions here.
                        continue;
                    }

                    foreach (XElement xElement in orignPlc.Elements())
                    {
                        // XName.ToString includes the namespace in braces when one is present, so
                        // a namespaced element would not match, unlike the LocalName check on
                        // OrigVersion above.
                        string nodeName = xElement.Name.ToString();
                        switch (nodeName)
                        {
                            case "InstallRestrictions":
                                if (!SetDdfUserDefine_InstallRestrictions(xElement, ref userDefineData).Result)
                                {
                                    // A setter failure returns false even when an earlier matching
                                    // OrigVersion has already set installRestrictions.
                                    return false;
                                }
                                // If several OrigVersion elements carry the same FWVer, the last
                                // InstallRestrictions read wins.
                                installRestrictions = userDefineData.InstallRestrictions;
                                break;
                        }
                    }
                }
            }
            // True is also returned when no OrigVersion matches ddfVersion, in which case
            // installRestrictions stays null.
            return true;

        }


        /// <summary>
        /// 获取DDF信息
        /// DDF版本可以用messageBox先显示列表给用户选,然后传进来让其选择某个版...若不传则获取第一个BasicDdf版本
        /// 获取DDF信息
        /// [FI, ModbusTCP選項]
        /// DDF有分3部分...Synchronizer_INFO(ParameterInfo)/BasicDdf(DdfDevice/DdfProduct)/UserDefine(offset)
        /// 不一定都要轉
        /// 所以只轉function需要用的
        /// </summary>
        /// <param name="ddfInfo"></param>
        /// <param name="errorMessage"></param>
        /// <param name="ddfVersion"></param>
        /// <param name="cpuFirst"></param>
        /// <returns></returns>
        public bool GetDdfInfo(out DescriptionFile.Structure.DdfInfo ddfInfo, out string errorMessage, string ddfVersion = null, bool cpuFirst = true)
        {
            errorMessage = string.Empty;
            // A new DdfInfo is assigned before any check, so on a false return callers still get a
            // non-null object that may be only partly filled.
            ddfInfo = new DescriptionFile.Structure.DdfInfo();
            if (ddfVersion == null)
            {
                IEnumerable<string> fwVersionList = GetVersionList();
                if (!fwVersionList.Any())
                {
                    // Without any FWVer in the file there is no default version, so parsing stops
                    // before any section is read.
                    errorMessage = "version not found";
                    Log.Write(Level.Error, errorMessage);
                    return false;
                }
                // The default is the first entry of the string-sorted list of every FWVer in the
                // file.
                ddfVersion = fwVersionList.FirstOrDefault();
            }

            #region -Product-
            XElement product = _xmlElement.Element("Product");
            if (product == null)
            {
                errorMessage = "Tag \"Product\" does not exist in DDF";
                // Unlike the other failures in this method, a missing Product is returned without
                // a log entry.
                return false;
            }


            // The device identity is read independently of ddfVersion; only the product part is
            // version-specific.
            if (!GetDdfDevice(out DdfInterface.DdfDevice device, out errorMessage))
            {
                // errorMessage is filled by GetDdfDevice and only logged here.
                Log.Write(Level.Error, errorMessage);
                return false;
            }

            // cpuFirst is used only by the product reader; no other section receives it.
            if (!GetDdfProduct(product, ddfVersion, out DescriptionFile.Structure.Product ddfProduct, out errorMessage, cpuFirst))
            {
                Log.Write(Level.Error, errorMessage);
                return false;
            }

            ddfInfo.Product = ddfProduct;
            // Basic is built after the product is read because the network icon lookup takes
            // ddfProduct.ProductInformation. FWVer records the version that was requested or
            // defaulted, not any fallback chosen later for UserDefine.
            DescriptionFile.Structure.Basic basic = new DescriptionFile.Structure.Basic()
            {
                Device = device,
                FWVer = ddfVersion,
                NetworkIcon = GetProductIcon("ProdNetIcon", ddfProduct.ProductInformation),
                SimulateIcon = GetProductIcon("ProdSimIcon", null),
            };
            ddfInfo.Basic = basic;

            // This stays null when there is no Parameter section. That null is then passed on to
            // the ParamRW and LatchedParamMax readers.
            List<DescriptionFile.Structure.ParameterInfo> parameterInfoList = null;
            // >以下是為了得到含有Parameter映射表資訊.
            XElement parameter = _xmlElement.Element("Parameter");
            if (parameter != null)
            {
                // On success parameterInfoList is filled here and later handed to the UserDefine
                // readers that need parameter data.
                if (!GetDdfParameter(parameter, ddfVersion, out DescriptionFile.Structure.Parameter parameterData, out parameterInfoList, out errorMessage))
                {
                    Log.Write(Level.Error, errorMessage);
                    return false;
                }
                // ddfInfo.Parameter is left unset when the file has no Parameter section.
                ddfInfo.Parameter = parameterData;
            }
            #endregion

            #region -UserDefine-
            XElement userDefine = _xmlElement.Element("UserDefine");
            // UserDefine is optional, but when it is present it must contain a PLC element.
            if (userDefine != null)
            {
                XElement xmlPlc = userDefine.Element("PLC");
                if (xmlPlc == null)
                {
                    errorMessage = "UserDefine PLC not found";
                    Log.Write(Level.Error, errorMessage);
                    return false;
                }

                // ddfVersion is passed by value, so a fallback version chosen inside
                // GetDdfUserDefine does not change the FWVer already stored in Basic.
                MyResult result2 = GetDdfUserDefine(xmlPlc, ddfVersion, parameterInfoList, out DescriptionFile.Structure.UserDefine userDefineData);
                if (!result2.Result)
                {
                    // The prefix is put in front of the section chain built inside, giving for
                    // example "Cannot import UserDefine: UserDefine -> Mode -> ...".
                    errorMessage = "Cannot import UserDefine: " + result2.ErrorMessage;
                    Log.Write(Level.Error, errorMessage);
                    return false;
                }

                ddfInfo.UserDefine = userDefineData;
            }
            #endregion
            // Success means Product and Basic are set, while Parameter and UserDefine are set only
            // if their sections exist.
            return true;
        }
        #endregion

        #region Private Method
        /// <summary>
        /// 取得UserDefine下版本中的內容
        /// </summary>
        /// <param name="userDefineInformation"></param>
        /// <param name="ddfVersion"></param>
        /// <param name="parameterList"></param>
        /// <param name="userDefine"></param>
        /// <returns></returns>
        private MyResult GetDdfUserDefine(XElement userDefineInformation, string ddfVersion, List<DescriptionFile.Structure.ParameterInfo> parameterList, out DescriptionFile.Structure.UserDefine userDefine)
        {
            // Assigned first so every return path, failures included, hands back a non-null
            // object.
            userDefine = new DescriptionFile.Structure.UserDefine();


            // The direct children of PLC are the per-version elements, each identified by its
            // FWVer attribute.
            IEnumerable<XElement> xmlOrigPlc_ModeList = userDefineInformation.Elements();
            if (!xmlOrigPlc_ModeList.Any())
            {
                return new MyResult
                {
                    Result = false,
                    ErrorMessage = "Tag \"UserDefine\" in DDF File doesn't have any data.",
                };
            }

            // The name is compared through ToString, so only an OrigVersion with no namespace is
            // found.
            XElement originVersionElement = xmlOrigPlc_ModeList.FirstOrDefault(x => x.Name.ToString() == "OrigVersion");
            if (originVersionElement == null)
            {
                return new MyResult
                {
                    Result = false,
                    ErrorMessage = "Tag \"origVersion\" in DDF File doesn't have any data.",
                };
            }

            // Reading .Value throws if OrigVersion has no FWVer, so this line acts as a presence
            // check for that attribute.
            _ = originVersionElement.Attribute("FWVer").Value;


            // Every child of PLC must carry FWVer, or this lookup throws.
            XElement targetUserDefineElement = xmlOrigPlc_ModeList.FirstOrDefault(x => x.Attribute("FWVer").Value == ddfVersion);
            List<XElement> parentXmlList = new List<XElement>();
            if (targetUserDefineElement != null)
            {
                // An element that matches the version but has no children is handled like a
                // missing version by the fallback below.
                parentXmlList = targetUserDefineElement.Elements().ToList();
            }

            //檢查版本是否有效。 以FWVer屬性值來找，無效版本就往下找出最近可替代的版本
            if (targetUserDefineElement == null || !parentXmlList.Any())
            {
                // Only version elements that have children are candidates, so an empty element
                // whose FWVer equals the request can never be chosen.
                IEnumerable<XElement> elementList = xmlOrigPlc_ModeList.Where(x => x.Elements().Any());
                List<string> versionList = elementList.Select(x => x.Attribute("FWVer").Value).ToList();

                // First throws InvalidOperationException when no version element has children.
                // Otherwise the first candidate in document order is the default, which is what a
                // request below every listed version ends up with.
                string targetVersion = versionList.First();
                foreach (string searchVersion in versionList.ToList())
                {
                    if (searchVersion == ddfVersion)
                    {
                        break;
                    }

                    // string.Compare is culture-sensitive text comparison, not numeric, so "1.10"
                    // counts as lower than "1.9".
                    if (string.Compare(searchVersion, ddfVersion) > 0)
                    {
                        // The walk goes in document order and stops at the first version above the
                        // request. With ["1.0","1.2","2.0"] and a request of "1.5", it keeps
                        // "1.0", then "1.2", then stops at "2.0", so "1.2" is used. With a request
                        // of "0.9" it stops at once and "1.0" is used.
                        break;
                    }

                    targetVersion = searchVersion;
                }
                // Only the local copy changes; the caller's version string is left as it was.
                ddfVersion = targetVersion;
            }
            // Looked up again because ddfVersion may have been replaced by the fallback version
            // above.
            targetUserDefineElement = xmlOrigPlc_ModeList.FirstOrDefault(x => x.Attribute("FWVer").Value == ddfVersion);

            // Mapping and relatedData only gather the Mode, Mapping, NormalExchange, DeviceRange,
            // DataExchangeMenu, FunctionCard, ParamMenu, PhysicalPort and SupportProtocol
            // sections. All other sections are written straight into userDefine by their setters.
            Structure.DDF.UserDefine.Mapping.Mapping mapping = new Structure.DDF.UserDefine.Mapping.Mapping();
            Structure.DDF.UserDefine.XML.UserDefineRelated relatedData = new Structure.DDF.UserDefine.XML.UserDefineRelated();
            // Mode, Mapping and the other related sections are only collected here and joined in
            // SetModes after the loop, so their order within the version element does not matter.
            // The first failing section aborts the whole import.
            foreach (XElement xmlOrigPlcMode_UserDef in targetUserDefineElement.Elements())
            {
                // Element names with no case below fall through the switch and are ignored without
                // an error.
                string nodeName = xmlOrigPlcMode_UserDef.Name.ToString();
                switch (nodeName)
                {
                    case "DataExchange":
                        // Writes into the result object through ref, so whatever earlier sections
                        // stored in userDefine stays there.
                        MyResult result2 = SetDdfUserDefine_DataExchange(xmlOrigPlcMode_UserDef, ref userDefine);
                        if (!result2.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> DataExchange -> " + result2.ErrorMessage,
                            };
                        }
                        break;
                    case "ExternalLink":
                        MyResult result09 = SetDdfUserDefine_ExternalLink(xmlOrigPlcMode_UserDef, ref userDefine);
                        if (!result09.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> ExternalLink -> " + result09.ErrorMessage,
                            };
                        }
                        break;
                    case "InstallRestrictions":
                        MyResult result08 = SetDdfUserDefine_InstallRestrictions(xmlOrigPlcMode_UserDef, ref userDefine);
                        if (!result08.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> InstallRestrictions -> " + result08.ErrorMessage,
                            };
                        }
                        break;
                    case "MachineCode":
                        MyResult result10 = SetDdfUserDefine_MachineCode(xmlOrigPlcMode_UserDef, ref userDefine);
                        if (!result10.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> MachineCode -> " + result10.ErrorMessage,
                            };
                        }
                        break;
                    case "PurchaseList":
                        MyResult result15 = SetDdfUserDefine_PurchaseList(xmlOrigPlcMode_UserDef, ref userDefine);
                        if (!result15.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> PurchaseList -> " + result15.ErrorMessage,
                            };
                        }
                        break;
                    case "ParamComm":
                        MyResult result14 = SetDdfUserDefine_ParamComm(xmlOrigPlcMode_UserDef, ref userDefine);
                        if (!result14.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> ParamComm -> " + result14.ErrorMessage,
                            };
                        }
                        break;
                    case "ParamRW":
                        // parameterList is null when the file has no Parameter section, and that
                        // null is passed to this setter unchanged.
                        MyResult result11 = SetDdfUserDefine_ParamRW(xmlOrigPlcMode_UserDef, parameterList, ref userDefine);
                        if (!result11.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> ParamRW -> " + result11.ErrorMessage,
                            };
                        }
                        break;
                    case "Mode":
                        // Mode entries go into relatedData and become IMode objects only in
                        // SetModes.
                        MyResult result00 = GetDdfUserDefine_Mode(xmlOrigPlcMode_UserDef, ref relatedData);
                        if (!result00.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> Mode -> " + result00.ErrorMessage,
                            };
                        }
                        break;
                    case "Mapping":
                        // The mapping collected here is what SetModes uses to link each mode id to
                        // ports, protocols, menus and exchange lists.
                        MyResult result01 = GetDdfUserDefine_Mapping(xmlOrigPlcMode_UserDef, ref mapping);
                        if (!result01.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> Mapping -> " + result01.ErrorMessage,
                            };
                        }
                        break;
                    case "NormalExchange":
                        MyResult result02 = SetDdfUserDefine_NormalExchange(xmlOrigPlcMode_UserDef, ref relatedData);
                        if (!result02.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> NormalExchange -> " + result02.ErrorMessage,
                            };
                        }
                        break;
                    case "DeviceRange":
                        MyResult result03 = SetDdfUserDefine_DeviceRange(xmlOrigPlcMode_UserDef, ref relatedData);
                        if (!result03.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> DeviceRange -> " + result03.ErrorMessage,
                            };
                        }
                        break;
                    case "DataExchangeMenu":
                        MyResult result04 = SetDdfUserDefine_DataExchangeMenu(xmlOrigPlcMode_UserDef, ref relatedData);
                        if (!result04.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> DataExchangeMenu -> " + result04.ErrorMessage,
                            };
                        }
                        break;
                    case "LatchedParamMax":
                        // Like ParamRW, this setter receives the possibly null parameter list from
                        // the Parameter section.
                        MyResult result05 = SetDdfUserDefine_LatchedParamMax(xmlOrigPlcMode_UserDef, parameterList, ref userDefine);
                        if (!result05.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> LatchedParamMax -> " + result05.ErrorMessage,
                            };
                        }
                        break;
                    case "FunctionCard":
                        MyResult result06 = SetDdfUserDefine_FunctionCard(xmlOrigPlcMode_UserDef, ref relatedData);
                        if (!result06.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> FunctionCard -> " + result06.ErrorMessage,
                            };
                        }
                        break;
                    case "ParamMenu":
                        MyResult result07 = SetDdfUserDefine_ParamMenu(xmlOrigPlcMode_UserDef, ref relatedData);
                        if (!result07.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> ParamMenu -> " + result07.ErrorMessage,
                            };
                        }
                        break;
                    case "PhysicalPort":
                        MyResult result12 = SetDdfUserDefine_PhysicalPort(xmlOrigPlcMode_UserDef, ref relatedData);
                        if (!result12.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> PhysicalPort -> " + result12.ErrorMessage,
                            };
                        }
                        break;
                    case "SupportProtocol":
                        MyResult result13 = SetDdfUserDefine_SupportProtocol(xmlOrigPlcMode_UserDef, ref relatedData);
                        if (!result13.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> SupportProtocol -> " + result13.ErrorMessage,
                            };
                        }
                        break;
                    case "Slots":
                        // Slots, MappingRedundant, SupportBackplane and SupportPower all write
                        // directly into userDefine rather than into the related data.
                        MyResult result16 = SetDdfUserDefine_Slots(xmlOrigPlcMode_UserDef, ref userDefine);
                        if (!result16.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> Slots -> " + result16.ErrorMessage,
                            };
                        }
                        break;
                    case "MappingRedundant":
                        MyResult result17 = SetDdfUserDefine_MappingRedundant(xmlOrigPlcMode_UserDef, ref userDefine);
                        if (!result17.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> MappingRedundant -> " + result17.ErrorMessage,
                            };
                        }
                        break;
                    case "SupportBackplane":
                        MyResult result18 = SetDdfUserDefine_SupportBackplane(xmlOrigPlcMode_UserDef, ref userDefine);
                        if (!result18.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> SupportBackplane -> " + result18.ErrorMessage,
                            };
                        }
                        break;
                    case "SupportPower":
                        MyResult result19 = SetDdfUserDefine_SupportPower(xmlOrigPlcMode_UserDef, ref userDefine);
                        if (!result19.Result)
                        {
                            return new MyResult
                            {
                                Result = false,
                                ErrorMessage = "UserDefine -> SupportPower -> " + result19.ErrorMessage,
                            };
                        }
                        break;
                }
            }
            // Modes are built only after every section is read, since each mode is assembled from
            // mapping and related data that may appear in any order.
            userDefine.ModeList = SetModes(mapping, relatedData, userDefine);
            // Success is returned only after every recognised section parsed without error.
            return new MyResult
            {
                Result = true,
            };
        }

        /// <summary>
        /// One IMode is produced for each Mode entry, with each list resolved through the mapping
        /// by the mode's ItemId.
        /// </summary>
        private IEnumerable<DdfInterface.IMode> SetModes(Structure.DDF.UserDefine.Mapping.Mapping mappingData, Structure.DDF.UserDefine.XML.UserDefineRelated relatedData, Structure.UserDefine userDefine)
        {
            // A ModeList with no Mode entries gives an empty list rather than null.
            List<DdfInterface.IMode> modeList = new List<DdfInterface.IMode>();
            foreach (Structure.DDF.UserDefine.XML.Mode mode in relatedData.ModeList)
            {
                // In the default unchecked context the ushort cast keeps only the low 16 bits, so
                // an ItemId of 65537 becomes Id 1. The lookups below still use the full ItemId.
                DescriptionFile.Structure.Mode ddfMode = new DescriptionFile.Structure.Mode()
                {
                    Id = (ushort)mode.ItemId,
                    ModuleMode = mode.Name.GetEnumValueFromPrimaryKeyword<Define.Enum.ModuleMode>(),
                    GroupAttribute = mode.GroupAttr,
                    PhysicalPortList = GetPhysicalPortList(mode.ItemId, mappingData, relatedData, userDefine),
                    ProtocolTypeList = GetProtocolListByModeId(mode.ItemId, mappingData, relatedData),
                    ParamMenuList = GetParamMenuList(mode.ItemId, mappingData, relatedData, userDefine),
                    DataExchangeMenuList = GetDataExchangeMenuList(mode.ItemId, mappingData, relatedData, userDefine),
                    DeviceRange = GetDeviceRange(mode.ItemId, mappingData, relatedData),
                    NormalExchangeIuputList = GetNormalExchangeIuputList(mode.ItemId, mappingData, relatedData),
                    NormalExchangeOutputList = GetNormalExchangeOutputList(mode.ItemId, mappingData, relatedData),
                    DeviceStatusList = GetDeviceStatusList(mode.ItemId, mappingData, relatedData),
                    GroupAttributeList = GetGroupAttributeList(mode.GroupAttr),
                };

                // Modes keep the order in which their Mode entries were collected.
                modeList.Add(ddfMode);
            }
            // The list is set on userDefine.ModeList by the caller, which replaces whatever was
            // there before.
            return modeList;
        }

        /// <summary>
        /// The input and output wrappers pass the same mode id, mapping and related data, so both
        /// lists for one mode come from the same mapping entries.
        /// </summary>
        private List<DdfInterface.INormalExchangeItem> GetNormalExchangeIuputList(Int64 modeId, Structure.DDF.UserDefine.Mapping.Mapping mappingData, Structure.DDF.UserDefine.XML.UserDefineRelated relatedData)
        {
            // true selects the input side of the normal-exchange data.
            return GetNormalExchangeList(modeId, true, mappingData, relatedData);
        }

        private List<DdfInterface.INormalExchangeItem> GetNormalExchangeOutputList(Int64 modeId, Structure.DDF.UserDefine.Mapping.Mapping mappingData, Structure.DDF.UserDefine.XML.UserDefineRelated relatedData)
        {
            // false selects the output side of the normal-exchange data.
            return GetNormalExchangeList(modeId, false, mappingData, relatedData);
        }
        #endregion
    }
}
