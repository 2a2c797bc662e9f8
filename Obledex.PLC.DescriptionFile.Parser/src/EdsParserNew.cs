/*
 * Reads a device description file, rewritten into standard INI text, and turns its sections into
 * typed EDS structures. The constructor loads the INI once and keeps the outcome in a result
 * field. Every later read checks that outcome first. GetEipEdsInfo runs the section readers in a
 * fixed order and stops at the first one that fails, passing that reader's error message back.
 * GetEdsDevice is a lighter entry point that reads only the Device section, logs any failure and
 * returns null. Each reader builds its error text from the section name, the field key and the
 * reason.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Common.Utility.IO;
using Obledex.PLC.DescriptionFile.Structure.EDS;
using Obledex.PLC.Language;

namespace Obledex.PLC.DescriptionFile.Parser
{
    public sealed partial class EdsParserNew
    {
        /// <summary>
        /// Static, so all instances share it and it holds the path given to the most recently
        /// constructed parser.
        /// </summary>
        private static string _filePath;

        /// <summary>
        /// Outcome of loading the file: a failure when the file is missing, otherwise the result of
        /// Ini.LoadText. Every reader checks it before touching the parsed INI.
        /// </summary>
        private MyResult<Ini> _edsIni;

        /// <summary>
        /// The file is read and converted only here. Later calls work from the parsed INI held in
        /// _edsIni, not from the file on disk.
        /// </summary>
        public EdsParserNew(string filePath)
        {
            _filePath = filePath;
            // A missing file is stored as a failure result instead of throwing, so the constructor
            // always finishes and callers see the error on their first Get call.
            if (!System.IO.File.Exists(_filePath))
            {
                _edsIni = MyResult<Ini>.Failure(Message.FileNotFound);
                return;
            }

            // The raw file is first rewritten into standard INI text, so the generic Ini loader
            // can parse it.
            var iniContent = EdsConvert.ToStandardIni(_filePath);
            _edsIni = Ini.LoadText(iniContent);
        }

        /// <summary>
        /// Returns only the identity fields of the Device section (vendor, product type, product
        /// code and revisions). On any failure it logs the error and returns null instead of a
        /// result object.
        /// </summary>
        public EdsDevice GetEdsDevice()
        {
            // Checked here so the load error is logged as it is, before GetDevice repeats the same
            // check.
            if (!_edsIni.Result)
            {
                Common.Logger.Log.Write(Common.Logger.Level.Error, _edsIni.ErrorMessage);
                return null;
            }
            
            var eip = GetDevice();
            if (!eip.Result)
            {
                Common.Logger.Log.Write(Common.Logger.Level.Error, eip.ErrorMessage);
                return null;
            }
            // Only five identity fields are copied. Names, catalog, icon and status assemblies
            // read by GetDevice are dropped here.
            var result = new EdsDevice()
            {
                VendCode = eip.ReturnValue.VendCode, 
                ProdType = eip.ReturnValue.ProdType, 
                ProdCode = eip.ReturnValue.ProdCode, 
                MajRev = eip.ReturnValue.MajRev, 
                MinRev = eip.ReturnValue.MinRev, 
            };

            return result;
        }
        
        /// <summary>
        /// Builds the full description by calling each section reader in turn. The first failure
        /// returns that reader's message and ends the parse, so later sections are never read.
        /// </summary>
        public MyResult<EdsInfoNew> GetEipEdsInfo()
        {
            var edsInfo = new EdsInfoNew();
            if (!_edsIni.Result)
            {
                return MyResult<EdsInfoNew>.Failure(_edsIni.ErrorMessage);
            }

            var dc = GetDeviceClassification();
            if (!dc.Result)
            {
                return MyResult<EdsInfoNew>.Failure(dc.ErrorMessage);
            }

            edsInfo.DeviceClassification = dc.ReturnValue;

            var file = GetFile();
            if (!file.Result)
            {
                return MyResult<EdsInfoNew>.Failure(file.ErrorMessage);
            }

            edsInfo.File = file.ReturnValue;

            var device = GetDevice();
            if (!device.Result)
            {
                return MyResult<EdsInfoNew>.Failure(device.ErrorMessage);
            }

            edsInfo.Device = device.ReturnValue;

            // Parameters must be read before Assembly, Modular, Groups and ConnectionManager,
            // because those readers take the parsed parameter list as input.
            var parms = GetParameters();
            if (!parms.Result)
            {
                return MyResult<EdsInfoNew>.Failure(parms.ErrorMessage);
            }

            edsInfo.Params = parms.ReturnValue;

            var asb = GetAssembly(edsInfo.Params);
            if (!asb.Result)
            {
                return MyResult<EdsInfoNew>.Failure(asb.ErrorMessage);
            }

            edsInfo.Assembly = asb.ReturnValue;

            var modular = GetModular(edsInfo.Params);
            if (!modular.Result)
            {
                return MyResult<EdsInfoNew>.Failure(modular.ErrorMessage);
            }

            edsInfo.Modular = modular.ReturnValue;

            var cap = GetCapacity();
            if (!cap.Result)
            {
                return MyResult<EdsInfoNew>.Failure(cap.ErrorMessage);
            }

            edsInfo.Capacity = cap.ReturnValue;

            // Groups and ConnectionManager also take the assemblies, so GetAssembly has to succeed
            // before them.
            var groups = GetGroups(edsInfo.Assembly, edsInfo.Params);
            if (!groups.Result)
            {
                return MyResult<EdsInfoNew>.Failure(groups.ErrorMessage);
            }

            edsInfo.Groups = groups.ReturnValue;

            var dlr = GetDlrClass();
            if (!dlr.Result)
            {
                return MyResult<EdsInfoNew>.Failure(dlr.ErrorMessage);
            }

            edsInfo.DlrClass = dlr.ReturnValue;

            var elClass = GetEthernetLinkClass();
            if (!elClass.Result)
            {
                return MyResult<EdsInfoNew>.Failure(elClass.ErrorMessage);
            }

            edsInfo.EthernetLinkClass = elClass.ReturnValue;

            var iClass = GetTcpIpInterfaceClass();
            if (!iClass.Result)
            {
                return MyResult<EdsInfoNew>.Failure(iClass.ErrorMessage);
            }

            edsInfo.TcpIpInterfaceClass = iClass.ReturnValue;

            var port = GetPort();
            if (!port.Result)
            {
                return MyResult<EdsInfoNew>.Failure(port.ErrorMessage);
            }

            edsInfo.Port = port.ReturnValue;

            var connManager = GetConnectionManager(edsInfo.Assembly, edsInfo.Params);
            if (!connManager.Result)
            {
                return MyResult<EdsInfoNew>.Failure(connManager.ErrorMessage);
            }

            edsInfo.ConnectionManager = connManager.ReturnValue;

            return MyResult<EdsInfoNew>.OK(edsInfo);
        }

        /// <summary>
        /// Reads every ClassN key of the Device Classification section into a ClassN with its list
        /// of classifications. A missing or empty section is a failure.
        /// </summary>
        private MyResult<DeviceClassification> GetDeviceClassification()
        {
            if (!_edsIni.Result)
            {
                return MyResult<DeviceClassification>.Failure(_edsIni.ErrorMessage);
            }

            var edsIni = _edsIni.ReturnValue;

            var section = "Device Classification";
            var keys = edsIni.GetAllKeys(section);
            if (!keys.Any())
            {
                return MyResult<DeviceClassification>.Failure("[" + section + "] does not exist.");
            }

            var deviceClassification = new DeviceClassification();

            // Keeps keys that begin with Class followed by digits and extracts the digit run. The
            // pattern has no end anchor, so a key such as Class2x also yields 2. A digit run too
            // large for uint makes uint.Parse below throw instead of returning a failure.
            var collection = keys.Where(x =>
            {
                var match = Regex.Match(x, @"^Class([\d]+)");
                return match.Success && match.Groups.Count == 2;
            }).Select(y => Regex.Match(y, @"^Class([\d]+)").Groups[1].Value).ToList();

            string classKey = null;
            var classNList = new List<ClassN>();
            foreach (var numValue in collection)
            {
                var num = uint.Parse(numValue);
                // The key is rebuilt from the parsed number, so leading zeros are lost: a key
                // Class01 gives num 1 and is then looked up as Class1.
                classKey = $"Class{num}";
                // The value is split into fields by EdsConvert.GetFieldList. At least one field is
                // required, and every field must be non-blank.
                var fieldList = EdsConvert.GetFieldList(edsIni.ReadString(section, classKey, string.Empty));
                if (fieldList.Count < 1)
                {
                    return MyResult<DeviceClassification>.Failure("[" + section + "] - " + classKey +
                                                                  " - This required field size is less than 1.");
                }

                var @class = new ClassN(num);

                var classifications = new List<ClassN.Classification>();
                for (var fieldCount = 0; fieldCount < fieldList.Count; fieldCount++)
                {
                    var field = fieldList[fieldCount];
                    if (string.IsNullOrWhiteSpace(field))
                    {
                        // The reported position is one-based: the third field (fieldCount 2) is
                        // reported as field 3.
                        return MyResult<DeviceClassification>.Failure(
                            $"[{section}] - {classKey} - Required field keyword in field {fieldCount + 1} is missing.");
                    }

                    // Public keywords map straight to a ClassificationField enum value. Anything
                    // else is treated as vendor specific and must have the form digits_name.
                    var isPublicClassification = EdsConvert.IsPublicClassification(field);
                    var classification = new ClassN.Classification();
                    if (isPublicClassification)
                    {
                        classification.ClassificationField = field.GetEnumValueFromPrimaryKeyword<ClassificationField>();
                    }
                    else
                    {
                        // Vendor Specific Classification
                        classification.ClassificationField = ClassificationField.VendorSpecific;
                        // The text before the first underscore is the vendor part. For example
                        // 1234_Custom yields 1234, which passes the digit check and is then
                        // checked by ToEdsUint against 1 to 65535. A prefix of 0 or 70000 is
                        // rejected.
                        var index = field.IndexOf("_");
                        if (index < 0)
                        {
                            return MyResult<DeviceClassification>.Failure("[" + section + "] - " + classKey + " - " + field +
                                                                          " - Invalid Vendor Specific Field Keyword.");
                        }

                        var vendorPrimaryKeyword = field.Substring(0, index);
                        var regex = new Regex(@"^[0-9]+$");
                        if (!regex.IsMatch(vendorPrimaryKeyword))
                        {
                            return MyResult<DeviceClassification>.Failure("[" + section + "] - " + classKey + " - " + field +
                                                                   " - Invalid Vendor Specific Field Keyword.");
                        }

                        var vendorPrimaryResult = vendorPrimaryKeyword.ToEdsUint(1, 65535);
                        if (!vendorPrimaryResult.Result)
                        {
                            return MyResult<DeviceClassification>.Failure("[" + section + "] - " + classKey + " - " +
                                                                   "Invalid Vendor Specific Field Keyword.");
                        }

                        // The whole field text, vendor prefix included, is stored, not just the
                        // part after the underscore.
                        classification.VendorID_VendorSpecificField = field;
                    }

                    classifications.Add(classification);
                }

                @class.ClassificationList = classifications;
                classNList.Add(@class);
            }

            deviceClassification.ClasseList = classNList;
            return MyResult<DeviceClassification>.OK(deviceClassification);
        }

        /// <summary>
        /// Reads the File section. DescText, CreateDate, CreateTime and Revision are required.
        /// ModDate, ModTime, HomeURL, Exclude and EDSFileCRC are optional, but any optional value
        /// that is present must pass its own check.
        /// </summary>
        private MyResult<File> GetFile()
        {
            if (!_edsIni.Result)
            {
                return MyResult<File>.Failure(_edsIni.ErrorMessage);
            }

            var edsIni = _edsIni.ReturnValue;

            var section = "File";
            var keys = edsIni.GetAllKeys(section);
            if (!keys.Any())
            {
                return MyResult<File>.Failure("[" + section + "] does not exist. This section is required.");
            }

            var file = new File();

            var fieldKey = "DescText";
            // DescText has no blank check of its own. Whether an empty value passes depends on
            // ToEdsString.
            var descTextResult = edsIni.ReadString(section, fieldKey, string.Empty).ToEdsString();
            if (!descTextResult.Result)
            {
                return MyResult<File>.Failure("[" + section + "] - " + fieldKey + " - " + descTextResult.ErrorMessage);
            }

            file.DescText = descTextResult.ReturnValue;

            fieldKey = "CreateDate";
            var createDate = edsIni.ReadString(section, fieldKey, string.Empty);
            if (string.IsNullOrWhiteSpace(createDate))
            {
                return MyResult<File>.Failure("[" + section + "] - " + fieldKey + " - This required field is empty.");
            }

            // Expects a dash-separated month-day-year date. The allowed day range depends on the
            // month, and the year must be four digits other than 0000.
            var r = new Regex(@"((((0[13578]|1[02])-(0[1-9]|[12][0-9]|3[01]))|((0[469]|11)-(0[1-9]|[12][0-9]|30))|(02-(0[1-9]|[1][0-9]|2[0-8])))-([0-9]{3}[1-9]|[0-9]{2}[1-9][0-9]{1}|[0-9]{1}[1-9][0-9]{2}|[1-9][0-9]{3}))|(02-29-(([0-9]{2})(0[48]|[2468][048]|[13579][26])|((0[48]|[2468][048]|[3579][26])00)))");
            if (!r.IsMatch(createDate))
            {
                return MyResult<File>.Failure("[" + section + "] - " + fieldKey + " - Field value is invalid.");
            }

            file.CreateDate = createDate;

            fieldKey = "CreateTime";
            var createTime = edsIni.ReadString(section, fieldKey, string.Empty);
            if (string.IsNullOrWhiteSpace(createTime))
            {
                return MyResult<File>.Failure("[" + section + "] - " + fieldKey + " - This required field is empty.");
            }

            // Expects colon-separated hours, minutes and seconds with hours up to 23. The pattern
            // has no anchors, so it only needs to appear somewhere in the value.
            var t = new Regex(@"(20|21|22|23|[0-1]?\d):[0-5]?\d:[0-5]?\d");
            if (!t.IsMatch(createTime))
            {
                return MyResult<File>.Failure("[" + section + "] - " + fieldKey + " - Field value is invalid.");
            }

            file.CreateTime = createTime;

            fieldKey = "ModDate";
            var moddate = edsIni.ReadString(section, fieldKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(moddate))
            {
                // Same date pattern as CreateDate, applied only when ModDate is present.
                var md = new Regex(@"((((0[13578]|1[02])-(0[1-9]|[12][0-9]|3[01]))|((0[469]|11)-(0[1-9]|[12][0-9]|30))|(02-(0[1-9]|[1][0-9]|2[0-8])))-([0-9]{3}[1-9]|[0-9]{2}[1-9][0-9]{1}|[0-9]{1}[1-9][0-9]{2}|[1-9][0-9]{3}))|(02-29-(([0-9]{2})(0[48]|[2468][048]|[13579][26])|((0[48]|[2468][048]|[3579][26])00)))");
                if (!md.IsMatch(moddate))
                {
                    return MyResult<File>.Failure("[" + section + "] - " + fieldKey + " - Field value is invalid.");
                }

                file.ModDate = moddate;
            }

            fieldKey = "ModTime";
            var modTime = edsIni.ReadString(section, fieldKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(modTime))
            {
                // Same time pattern as CreateTime, applied only when ModTime is present.
                var mt = new Regex(@"(20|21|22|23|[0-1]?\d):[0-5]?\d:[0-5]?\d");
                if (!mt.IsMatch(modTime))
                {
                    return MyResult<File>.Failure("[" + section + "] - " + fieldKey + " - Field value is invalid.");
                }

                file.ModTime = modTime;
            }

            fieldKey = "Revision";
            var revision = edsIni.ReadString(section, fieldKey, string.Empty);
            if (string.IsNullOrWhiteSpace(revision))
            {
                return MyResult<File>.Failure("[" + section + "] - " + fieldKey + " - This required field is empty.");
            }

            // Surrounding double quotes are removed before the pattern check, so the stored
            // Revision is unquoted.
            if (revision.StartsWith("\"") && revision.EndsWith("\""))
            {
                revision = revision.Substring(1, revision.Length - 2);
            }

            var re = new Regex(@"^[1-9]d*.d*|0.d*[1-9]d*$");
            if (!re.IsMatch(revision))
            {
                return MyResult<File>.Failure("[" + section + "] - " + fieldKey + " - Field value is invalid.");
            }

            file.Revision = revision;

            fieldKey = "HomeURL";
            var homeUrl = edsIni.ReadString(section, fieldKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(homeUrl))
            {
                var result = EdsConvert.ToEdsString(homeUrl);
                if (!result.Result)
                {
                    return MyResult<File>.Failure("[" + section + "] - " + fieldKey + " - " + result.ErrorMessage);
                }

                file.HomeURL = result.ReturnValue;
            }

            fieldKey = "Exclude";
            var exclude = edsIni.ReadString(section, fieldKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(exclude))
            {
                // Takes the first File_Exclude value whose primary keyword contains the field
                // text, so a partial value that is part of a keyword also matches. If no keyword
                // contains it, the parse fails.
                var excludes = EnumExtension.GetEnumList<File_Exclude>();
                var hasValue = false;
                foreach (var e in excludes)
                {
                    if (e.GetPrimaryKeyword().Contains(exclude))
                    {
                        file.Exclude = e;
                        hasValue = true;
                        break;
                    }
                }

                if (!hasValue)
                {
                    return MyResult<File>.Failure("[" + section + "] - " + fieldKey + " - Field value is invalid.");
                }
            }

            fieldKey = "EDSFileCRC";
            var crc = edsIni.ReadString(section, fieldKey, string.Empty);
            // The CRC text is stored as read, with no format check.
            if (!string.IsNullOrWhiteSpace(crc))
            {
                file.EDSFileCRC = crc;
            }

            return MyResult<File>.OK(file);
        }

        /// <summary>
        /// Reads the Device section. Vendor and product codes, vendor and product names, product
        /// type text and both revisions are required. Catalog, icons, the rack exclusion flag and
        /// status assemblies are optional.
        /// </summary>
        private MyResult<Device> GetDevice()
        {
            if (!_edsIni.Result)
            {
                return MyResult<Device>.Failure(_edsIni.ErrorMessage);
            }

            var edsIni = _edsIni.ReturnValue;

            var section = "Device";
            var keys = edsIni.GetAllKeys(section);
            if (!keys.Any())
            {
                return MyResult<Device>.Failure("[" + section + "] does not exist. This section is required.");
            }

            var device = new Device();
            var fieldKey = "VendCode";
            // VendCode must be in 1 to 65535. ProdType and ProdCode below allow 0 to 65535.
            var vendCodeResult = edsIni.ReadString(section, fieldKey, string.Empty).ToEdsUint(1, 65535);
            if (!vendCodeResult.Result)
            {
                return MyResult<Device>.Failure("[" + section + "] - " + fieldKey + " - " + vendCodeResult.ErrorMessage);
            }

            device.VendCode = vendCodeResult.ReturnValue;

            fieldKey = "VendName";

            var vendorNameResult = edsIni.ReadString(section, fieldKey, string.Empty).ToEdsString();
            if (!vendorNameResult.Result)
            {
                return MyResult<Device>.Failure("[" + section + "] - " + fieldKey + " - " + vendorNameResult.ErrorMessage);
            }

            device.VendName = vendorNameResult.ReturnValue;

            fieldKey = "ProdType";

            var prodTypeResult = edsIni.ReadString(section, fieldKey, string.Empty).ToEdsUint(0, 65535);
            if (!prodTypeResult.Result)
            {
                return MyResult<Device>.Failure("[" + section + "] - " + fieldKey + " - " + prodTypeResult.ErrorMessage);
            }

            device.ProdType = prodTypeResult.ReturnValue;

            fieldKey = "ProdTypeStr";
            var prodTypeStrResult = edsIni.ReadString(section, fieldKey, string.Empty).ToEdsString();
            if (!prodTypeStrResult.Result)
            {
                return MyResult<Device>.Failure("[" + section + "] - " + fieldKey + " - " +
                                                prodTypeStrResult.ErrorMessage);
            }

            device.ProdTypeStr = prodTypeStrResult.ReturnValue;

            fieldKey = "ProdCode";
            var prodCodeResult = edsIni.ReadString(section, fieldKey, string.Empty).ToEdsUint(0, 65535);
            if (!prodCodeResult.Result)
            {
                return MyResult<Device>.Failure("[" + section + "] - " + fieldKey + " - " + prodCodeResult.ErrorMessage);
            }

            device.ProdCode = prodCodeResult.ReturnValue;

            fieldKey = "ProdName";
            var prodName = edsIni.ReadString(section, fieldKey, string.Empty);
            // ProdName is checked for blankness here, before conversion, so an empty name fails
            // with the required-field message.
            if (string.IsNullOrWhiteSpace(prodName))
            {
                return MyResult<Device>.Failure("[" + section + "] - " + fieldKey + " - This required field is empty.");
            }

            var prodNameResult = EdsConvert.ToEdsString(prodName);
            if (!prodNameResult.Result)
            {
                return MyResult<Device>.Failure("[" + section + "] - " + fieldKey + " - " + prodNameResult.ErrorMessage);
            }

            device.ProdName = prodNameResult.ReturnValue;

            fieldKey = "MajRev";
            // MajRev is limited to 1 to 127. MinRev below allows 1 to 255.
            var majrevResult = edsIni.ReadString(section, fieldKey, string.Empty).ToEdsUsint(1, 127);
            if (!majrevResult.Result)
            {
                return MyResult<Device>.Failure("[" + section + "] - " + fieldKey + " - " + majrevResult.ErrorMessage);
            }

            device.MajRev = majrevResult.ReturnValue;

            fieldKey = "MinRev";
            var minrevResult = edsIni.ReadString(section, fieldKey, string.Empty).ToEdsUsint(1, 255);
            if (!minrevResult.Result)
            {
                return MyResult<Device>.Failure("[" + section + "] - " + fieldKey + " - " + minrevResult.ErrorMessage);
            }

            device.MinRev = minrevResult.ReturnValue;

            fieldKey = "Catalog";
            var catalog = edsIni.ReadString(section, fieldKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(catalog))
            {
                var catalogResult = EdsConvert.ToEdsString(catalog);
                if (!catalogResult.Result)
                {
                    return MyResult<Device>.Failure("[" + section + "] - " + fieldKey + " - " + catalogResult.ErrorMessage);
                }

                device.Catalog = catalogResult.ReturnValue;
            }

            var hasIconContents = false;
            fieldKey = "IconContents";
            var iconContents = edsIni.ReadString(section, fieldKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(iconContents))
            {
                // All double quotes are stripped from IconContents. A value made only of quotes,
                // such as "", becomes blank and is rejected.
                iconContents = iconContents.Replace("\"", string.Empty);
                if (string.IsNullOrWhiteSpace(iconContents))
                {
                    return MyResult<Device>.Failure("[" + section + "] - " + fieldKey + " - Field value is empty.");
                }

                device.IconContents = iconContents;
                hasIconContents = true;
            }

            fieldKey = "Icon";
            var icon = edsIni.ReadString(section, fieldKey, string.Empty);
            // Icon is optional on its own but required once IconContents is present.
            if (hasIconContents && string.IsNullOrWhiteSpace(icon))
            {
                return MyResult<Device>.Failure("[" + section + "] - " + fieldKey + " - This required field is empty.");
            }

            if (!string.IsNullOrWhiteSpace(icon))
            {
                var iconResult = EdsConvert.ToEdsString(icon);
                if (!iconResult.Result)
                {
                    return MyResult<Device>.Failure("[" + section + "] - " + fieldKey + " - " + iconResult.ErrorMessage);
                }

                device.Icon = iconResult.ReturnValue;
            }

            fieldKey = "ExcludeFromAdapterRackConnection";
            var exclude = edsIni.ReadString(section, fieldKey, string.Empty);
            if (!string.IsNullOrWhiteSpace(exclude))
            {
                // Only the exact, case-sensitive text Yes sets the flag. Any other non-blank value
                // sets it to false, and a missing key leaves the property unset.
                if (exclude.Equals("Yes"))
                {
                    device.ExcludeFromAdapterRackConnection = true;
                }
                else
                {
                    device.ExcludeFromAdapterRackConnection = false;
                }
            }

            fieldKey = "DeviceStatusAssembly";
            // Missing keys read as -1. Only positive values are stored, so 0 and negative numbers
            // leave DeviceStatusAssembly unset.
            var statusValue = edsIni.ReadInteger(section, fieldKey, -1);
            if (statusValue > 0)
            {
                device.DeviceStatusAssembly = (uint)statusValue;
            }

            fieldKey = "DeviceStatusAssembly2";
            // Follows the same rule as DeviceStatusAssembly: only a positive value is stored.
            var status2Value = edsIni.ReadInteger(section, fieldKey, -1);
            if (status2Value > 0)
            {
                device.DeviceStatusAssembly2 = (uint)status2Value;
            }
            
            return MyResult<Device>.OK(device);
        }
    }
}
