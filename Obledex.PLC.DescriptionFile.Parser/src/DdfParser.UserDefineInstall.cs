/*
 * Parses the user-defined sections of a DDF XML description into a UserDefine object, and also
 * resolves product icons and device identity. Each SetDdfUserDefine_ method takes one section
 * element and checks its child tags and mandatory attributes. It returns a MyResult that carries a
 * message at the first problem and writes parsed values into the caller's UserDefine passed by
 * ref. GetProductIcon builds an icon path from the _filePath field and reuses loaded images
 * through the shared _imageCache dictionary. GetDdfDevice reads identity attributes from the
 * _xmlElement field, so that field must be set before it is called.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.Language;
using Obledex.PLC.ProjectFile.V0003;
using TEConcept.IOLink;

namespace Obledex.PLC.DescriptionFile.Parser
{
    internal sealed partial class DdfParser
    {
        #region - Define -

        #endregion

        #region - Private Function -

        /// <summary>
        /// Reads a MachineCode section: each child tag (Module, CPU, MBD, EBD, PWR) must carry a
        /// Code attribute, whose text is copied unchanged into the matching MachineCode property.
        /// The first missing attribute or unknown tag ends parsing with a failed MyResult.
        /// </summary>
        private MyResult SetDdfUserDefine_MachineCode(XElement machineCodeTag, ref UserDefine userDefine)
        {
            //must have Module Tag
            if (machineCodeTag.Element("Module") == null)
            {
                // Only Module is required here; an absent CPU, MBD, EBD or PWR tag leaves that
                // property at the value a new MachineCode starts with.
                return new MyResult { Result = false, ErrorMessage = $"Module is mandatory." };
            }

            var machineCode = new MachineCode();
            foreach (var element in machineCodeTag.Elements())
            {
                var value = string.Empty;
                // Matching uses LocalName, so a tag in an XML namespace still matches by its bare
                // name.
                var tagName = element.Name.LocalName;
                XAttribute attribute;
                switch (tagName)
                {
                    // If a tag appears more than once, the later element's code overwrites the
                    // earlier one.
                    case "Module":
                        attribute = element.Attribute("Code");
                        if (attribute == null)
                        {
                            return new MyResult { Result = false, ErrorMessage = $"Module -> Code is mandatory." };
                        }

                        value = attribute.Value;
                        machineCode.ModuleCode = value;
                        break;
                    case "CPU":
                        attribute = element.Attribute("Code");
                        if (attribute == null)
                        {
                            return new MyResult { Result = false, ErrorMessage = $"CPU -> Code is mandatory." };
                        }

                        value = attribute.Value;
                        machineCode.CpuCode = value;
                        break;
                    case "MBD":
                        attribute = element.Attribute("Code");
                        if (attribute == null)
                        {
                            return new MyResult { Result = false, ErrorMessage = $"MBD -> Code is mandatory." };
                        }

                        value = attribute.Value;
                        machineCode.MainRackCode = value;
                        break;
                    case "EBD":
                        attribute = element.Attribute("Code");
                        if (attribute == null)
                        {
                            return new MyResult { Result = false, ErrorMessage = $"EBD -> Code is mandatory." };
                        }

                        value = attribute.Value;
                        machineCode.ExtensionRackCode = value;
                        break;
                    case "PWR":
                        attribute = element.Attribute("Code");
                        if (attribute == null)
                        {
                            return new MyResult { Result = false, ErrorMessage = $"PWR -> Code is mandatory." };
                        }

                        value = attribute.Value;
                        machineCode.PowerCode = value;
                        break;
                    // Any other child name fails the whole section, even after valid tags before
                    // it were read.
                    default:
                        return new MyResult { Result = false, ErrorMessage = $"{element.Name.LocalName} is Unknowm tag." };
                }
            }

            // Assigned only after the loop, so a failed parse leaves userDefine.MachineCode as it
            // was.
            userDefine.MachineCode = machineCode;
            return new MyResult { Result = true };
        }

        /// <summary>
        /// Reads InstallRestrictions. A Module child fills userDefine.InstallRestrictions, and a
        /// CPU child fills userDefine.InstallRestrictionsForCPU; all four Module attributes and
        /// both CPU attributes are mandatory. Unlike MachineCode, each child is stored into
        /// userDefine as soon as it is read. A later unknown tag or missing attribute therefore
        /// returns failure after earlier children were already written.
        /// </summary>
        private MyResult SetDdfUserDefine_InstallRestrictions(XElement installRestrictionsTag, ref UserDefine userDefine)
        {
            //must have Module Tag
            if (installRestrictionsTag.Element("Module") == null)
            {
                return new MyResult { Result = false, ErrorMessage = $"InstallRestrictions -> Module is mandatory." };
            }

            foreach (var element in installRestrictionsTag.Elements())
            {
                // Name.ToString() gives the expanded name, which for a namespaced element reads
                // {namespace}Module and so reaches the default case; the Element("Module") check
                // above also looks only for the name without a namespace.
                var tagName = element.Name.ToString();
                XAttribute attribute;
                switch (tagName)
                {
                    case "Module":
                        var supportRack = string.Empty;
                        var position = string.Empty;
                        var supportGroup = string.Empty;
                        var supportRTUMode = string.Empty;
                        attribute = element.Attribute("SupportRack");
                        if (attribute == null)
                        {
                            return new MyResult { Result = false, ErrorMessage = $"InstallRestrictions -> Module -> SupportRack is mandatory." };
                        }

                        supportRack = attribute.Value;

                        attribute = element.Attribute("Position");
                        if (attribute == null)
                        {
                            return new MyResult { Result = false, ErrorMessage = $"InstallRestrictions -> Module -> Position is mandatory." };
                        }

                        position = attribute.Value;

                        attribute = element.Attribute("SupportGroup");
                        if (attribute == null)
                        {
                            return new MyResult { Result = false, ErrorMessage = $"InstallRestrictions -> Module -> SupportGroup is mandatory." };
                        }

                        supportGroup = attribute.Value;

                        attribute = element.Attribute("SupportRTUMode");
                        if (attribute == null)
                        {
                            return new MyResult { Result = false, ErrorMessage = $"InstallRestrictions -> Module -> SupportRTUMode is mandatory." };
                        }

                        supportRTUMode = attribute.Value;

                        // Only the exact text "0" maps to false; any other value, including "" or
                        // "false", maps to true. int.Parse throws on non-numeric text, so the
                        // exception leaves the method instead of a failed MyResult. The number is
                        // cast to the enum without checking it is a defined member, so "7" becomes
                        // (ModulePosition)7 even if no member has that value.
                        var installRestrictions = new InstallRestrictions
                        {
                            SupportRack = supportRack == "0" ? false : true,
                            Position = (ModulePosition)(int.Parse(position)),
                            SupportGroup = (ModuleSupportGroup)(int.Parse(supportGroup)),
                            SupportRTUMode = supportRTUMode == "0" ? false : true,
                        };

                        // A second Module child replaces the object stored from the first.
                        userDefine.InstallRestrictions = installRestrictions;
                        break;
                    case "CPU":
                        var rSlotCount = string.Empty;
                        var lSlotCount = string.Empty;
                        attribute = element.Attribute("RSlotCount");
                        if (attribute == null)
                        {
                            return new MyResult { Result = false, ErrorMessage = $"InstallRestrictions -> CPU -> RSlotCount is mandatory." };
                        }

                        rSlotCount = attribute.Value;

                        attribute = element.Attribute("LSlotCount");
                        if (attribute == null)
                        {
                            return new MyResult { Result = false, ErrorMessage = $"InstallRestrictions -> CPU -> LSlotCount is mandatory." };
                        }

                        lSlotCount = attribute.Value;

                        // A blank or whitespace-only count becomes 0; other text goes through
                        // long.Parse, so "2" gives 2 and "two" throws a FormatException.
                        var installRestrictionsForCPU = new InstallRestrictionsForCPU
                        {
                            RSlotCount = string.IsNullOrWhiteSpace(rSlotCount) ? 0 : long.Parse(rSlotCount),
                            LSlotCount = string.IsNullOrWhiteSpace(lSlotCount) ? 0 : long.Parse(lSlotCount),
                        };

                        userDefine.InstallRestrictionsForCPU = installRestrictionsForCPU;
                        break;
                    default:
                        return new MyResult { Result = false, ErrorMessage = $"InstallRestrictions -> {element.Name.LocalName} is unknown tag." };
                }
            }

            return new MyResult { Result = true };
        }

        /// <summary>
        /// Collects every EDS child into a new list, each requiring all six numeric attributes; any
        /// other child tag fails the whole section. An ExternalLink with no children still succeeds
        /// and sets EdsList to an empty list, replacing any earlier list.
        /// </summary>
        private MyResult SetDdfUserDefine_ExternalLink(XElement externalLinkTag, ref UserDefine userDefine)
        {
            var edsList = new List<IEds>();
            foreach (var element in externalLinkTag.Elements())
            {
                var tagName = element.Name.ToString();
                if (tagName == "EDS")
                {
                    long id = 0;
                    long vendCode = 0;
                    long prodType = 0;
                    long prodCode = 0;
                    long majRev = 0;
                    long minRev = 0;
                    XAttribute attribute = element.Attribute("Id");
                    if (attribute == null)
                    {
                        return new MyResult { Result = false, ErrorMessage = $"EDS -> Id is mandatory." };
                    }
                    else
                    {
                        // long.Parse throws on non-numeric text rather than producing a failed
                        // MyResult, so a malformed number escapes this method as an exception.
                        id = long.Parse(attribute.Value);
                    }

                    attribute = element.Attribute("VendCode");
                    if (attribute == null)
                    {
                        return new MyResult { Result = false, ErrorMessage = $"EDS -> VendCode is mandatory." };
                    }
                    else
                    {
                        vendCode = long.Parse(attribute.Value);
                    }

                    attribute = element.Attribute("ProdType");
                    if (attribute == null)
                    {
                        return new MyResult { Result = false, ErrorMessage = $"EDS -> ProdType is mandatory." };
                    }
                    else
                    {
                        prodType = long.Parse(attribute.Value);
                    }

                    attribute = element.Attribute("ProdCode");
                    if (attribute == null)
                    {
                        return new MyResult { Result = false, ErrorMessage = $"EDS -> ProdCode is mandatory." };
                    }
                    else
                    {
                        prodCode = long.Parse(attribute.Value);
                    }

                    attribute = element.Attribute("MajRev");
                    if (attribute == null)
                    {
                        return new MyResult { Result = false, ErrorMessage = $"EDS -> MajRev is mandatory." };
                    }
                    else
                    {
                        majRev = long.Parse(attribute.Value);
                    }

                    attribute = element.Attribute("MinRev");
                    if (attribute == null)
                    {
                        return new MyResult { Result = false, ErrorMessage = $"EDS -> MinRev is mandatory." };
                    }
                    else
                    {
                        minRev = long.Parse(attribute.Value);
                    }

                    // Values parsed as long are narrowed to ushort; in an unchecked context the
                    // cast keeps only the low 16 bits, so 65537 becomes 1 and -1 becomes 65535.
                    var eds = new Eds
                    {
                        Id = (ushort)id,
                        VendCode = (ushort)vendCode,
                        ProdType = (ushort)prodType,
                        ProdCode = (ushort)prodCode,
                        MajRev = (ushort)majRev,
                        MinRev = (ushort)minRev,
                    };
                    // Entries keep document order, and duplicate Ids are added as separate
                    // entries.
                    edsList.Add(eds);
                }
                else
                {
                    return new MyResult { Result = false, ErrorMessage = $"ExternalLink -> {element.Name.LocalName} is unknown tag." };
                }
            }

            userDefine.EdsList = edsList;
            return new MyResult { Result = true };
        }

        /// <summary>
        /// Builds one DataExchange per child element, each with nine mandatory attributes. The
        /// child's own tag name is never checked, so every child element is treated as an entry.
        /// The locals are declared once outside the loop, but a missing attribute returns at once,
        /// so every one is reassigned for each child before use.
        /// </summary>
        private MyResult SetDdfUserDefine_DataExchange(XElement dataExchangeTag, ref UserDefine userDefine)
        {
            long id = -1;
            string name = string.Empty;
            string readFunc = string.Empty;
            string writeFunc = string.Empty;
            string areaCode = string.Empty;
            string address = string.Empty;
            string protocolType = string.Empty;
            string connections = string.Empty;
            string dupData = string.Empty;

            var dataExchangeList = new List<IDataExchange>();
            foreach (var element in dataExchangeTag.Elements())
            {
                XAttribute attribute = element.Attribute("Id");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = $"Id is mandatory." };
                }
                else
                {
                    // Parsed as long and cast to ushort below, as with EDS, so 70000 becomes 4464
                    // and non-numeric text throws.
                    id = long.Parse(attribute.Value);
                }

                attribute = element.Attribute("Name");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = $"Name is mandatory." };
                }
                else
                {
                    name = attribute.Value;
                }

                attribute = element.Attribute("ReadFunc");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = $"ReadFunc is mandatory." };
                }
                else
                {
                    readFunc = attribute.Value;
                }

                attribute = element.Attribute("WriteFunc");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = $"WriteFunc is mandatory." };
                }
                else
                {
                    writeFunc = attribute.Value;
                }

                attribute = element.Attribute("AreaCode");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = $"AreaCode is mandatory." };
                }
                else
                {
                    areaCode = attribute.Value;
                }

                attribute = element.Attribute("Address");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = $"Address is mandatory." };
                }
                else
                {
                    address = attribute.Value;
                }

                attribute = element.Attribute("ProtocolType");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = $"ProtocolType is mandatory." };
                }
                else
                {
                    protocolType = attribute.Value;
                }

                attribute = element.Attribute("Connections");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = $"Connections is mandatory." };
                }
                else
                {
                    connections = attribute.Value;
                }

                attribute = element.Attribute("DupData");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = $"DupData is mandatory." };
                }
                else
                {
                    dupData = attribute.Value;
                }

                // ProtocolType is the only attribute converted, through the
                // GetEnumValueFromPrimaryKeyword extension; the others are kept as the raw
                // attribute strings.
                var dataExchange = new DataExchange
                {
                    Id = (ushort)id,
                    Name = name,
                    ReadFunc = readFunc,
                    WriteFunc = writeFunc,
                    AreaCode = areaCode,
                    Address = address,
                    ProtocolType = protocolType.GetEnumValueFromPrimaryKeyword<ProtocolType>(),
                    Connections = connections,
                    DupData = dupData,
                };
                dataExchangeList.Add(dataExchange);
            }

            // Assigned only after every child succeeds, so a failure leaves the previous
            // DataExchangeList in place; an empty section gives an empty list.
            userDefine.DataExchangeList = dataExchangeList;
            return new MyResult { Result = true };
        }

        /// <summary>
        /// Finds the icon for this description file. The base name of _filePath, suffixed by the
        /// current product function when needed, is looked up as .png and then as .bmp in the
        /// folder named by attribute under DESCRIPTION_PATH_DDF. Loaded images are kept in
        /// _imageCache keyed by path, so repeated calls for the same file return the same Image
        /// instance. When neither file exists, the Unknown resource image is returned.
        /// </summary>
        private Image GetProductIcon(string attribute, IProductInformation productInformation)
        {
            //patch, add RoArGPC0800 DDF file rule
            //ex, RoArGPC0800_ProdFunc name(01,02,03)
            var fileName = Path.GetFileNameWithoutExtension(_filePath);
            if (productInformation != null)
            {
                // Example: a _filePath with file name Foo.ddf has ProdFuncNameList holding three
                // names and ProdFuncName equal to the second; the primary keyword of that name is
                // appended, giving Foo_keyword. With one name, or when the current name is the
                // first in the list, plain Foo is used.
                var isMultiple = productInformation.ProdFuncNameList.Count > 1;
                var isDefault = productInformation.ProdFuncName == productInformation.ProdFuncNameList[0];
                if (isMultiple && !isDefault)
                {
                    //multiple cpu function file
                    var prodFuncName = productInformation.ProdFuncName.GetPrimaryKeyword();
                    fileName += $"_{prodFuncName}";
                }
            }

            Image image = null;
            // Both candidate files sit in the same folder and share the computed base name,
            // differing only in extension.
            var iconFolder = Path.Combine(Obledex.PLC.Define.Project.ProjectInfo.DESCRIPTION_PATH_DDF, attribute);
            var filePath_png = Path.Combine(iconFolder, $"{fileName}.png");
            var filePath_bmp = Path.Combine(iconFolder, $"{fileName}.bmp");
            if (File.Exists(filePath_png))
            {
                // Checking the cache first means each path is read and decoded once for the
                // lifetime of _imageCache.
                if (!_imageCache.ContainsKey(filePath_png))
                {
                    // The file is read fully into memory first, so the image file is not held open
                    // after loading. The memory stream stays open for as long as the cached Image
                    // is used, since the Image reads from it.
                    var memoryStream = new MemoryStream(File.ReadAllBytes(filePath_png));
                    _imageCache[filePath_png] = Image.FromStream(memoryStream);
                }
                image = _imageCache[filePath_png];
            }
            else if (File.Exists(filePath_bmp))
            {
                if (!_imageCache.ContainsKey(filePath_png))
                {
                    // The BMP is used only when no PNG exists, and is loaded the same way, through
                    // an in-memory copy of the file.
                    var memoryStream = new MemoryStream(File.ReadAllBytes(filePath_bmp));
                    _imageCache[filePath_png] = Image.FromStream(memoryStream);
                }
                image = _imageCache[filePath_png];
            }
            else
            {
                // The fallback resource is returned directly and is not added to the cache.
                image = Obledex.PLC.Common.Utility.Properties.Resources.Unknown;
            }

            return image;
        }

        /// <summary>
        /// Reads the five ProdIdent attributes of _xmlElement into a DdfDevice. It returns false
        /// with ddfDevice null if _xmlElement is null, in which case errorMessage stays empty. It
        /// also returns false if any attribute is missing or empty; then errorMessage names the
        /// first such attribute in list order and is logged as an error.
        /// </summary>
        private bool GetDdfDevice(out DdfDevice ddfDevice, out string errorMessage)
        {
            errorMessage = string.Empty;
            ddfDevice = null;
            if (_xmlElement == null)
            {
                return false;
            }

            // Each MyPair holds an attribute name as Key and receives its text in Value inside the
            // loop. Value is set through the foreach variable, so the pairs are reference objects,
            // and these named locals see the filled values afterwards.
            var pairVendorCode = new MyPair("VendorCode", string.Empty);
            var pairProdClass = new MyPair("ProdClass", string.Empty);
            var pairProdSeries = new MyPair("ProdSeries", string.Empty);
            var pairProdType = new MyPair("ProdType", string.Empty);
            var pairProdCode = new MyPair("ProdCode", string.Empty);
            var attributeList = new[] { pairVendorCode, pairProdClass, pairProdSeries, pairProdType, pairProdCode };
            foreach (var attribute in attributeList)
            {
                // The attributes are checked in the order VendorCode, ProdClass, ProdSeries,
                // ProdType, ProdCode, which decides which name the error reports when several are
                // missing.
                var value = GetAttribute(_xmlElement, "ProdIdent", attribute.Key);
                if (string.IsNullOrEmpty(value))
                {
                    errorMessage = "Attribute \"" + attribute.Key + "\" is mandatory in the DDF specification, but there is no information in the DDF file.";
                    Log.Write(Level.Error, errorMessage);
                    return false;
                }

                attribute.Value = value;
            }

            // ProdSeries is the only value transformed, mapped through GetDeviceTypeByProdSeries;
            // the other four are stored as the raw attribute text.
            ddfDevice = new DdfDevice
            {
                ProdClass = pairProdClass.Value,
                ProdCode = pairProdCode.Value,
                ProdSeries = GetDeviceTypeByProdSeries(pairProdSeries.Value),
                ProdType = pairProdType.Value,
                VendorCode = pairVendorCode.Value,
            };

            return true;
        }

        #endregion
    }
}
