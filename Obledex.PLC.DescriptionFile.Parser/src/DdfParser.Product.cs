/*
 * Reads the attributes of a description file's product section into one ProductInformation object,
 * with one GetDdfProduct_ method per child element. GetDdfProduct_ProdIdent creates the object.
 * The other GetDdfProduct_ methods take it by ref and add their fields to it.
 * GetDdfProduct_ProdAppear copies ProdCode into the icon fields, so it needs the object that
 * ProdIdent has filled. Most methods return false with a message naming the missing required
 * attribute; optional attributes default to empty strings or zero. The remaining helpers map
 * series text to a device type, read one trimmed attribute from a descendant, and check version
 * and mandatory tags in a whole document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.DescriptionFile.Parser
{
    /// <summary>
    /// 負責讀取、解析ddf內涵。<br />
    /// </summary>
    internal sealed partial class DdfParser
    {
        /// <summary>
        /// Builds a new ProductInformation from the identity element. Seven attributes are required
        /// and ProdGroup is optional. The method fails if a required attribute is absent or if the
        /// series text cannot be mapped to a DeviceType. On a missing attribute the caller gets a
        /// fresh, empty object. On a series failure, VendorCode and ProdClass are already set.
        /// </summary>
        private bool GetDdfProduct_ProdIdent(XElement prodIdentTag, out ProductInformation productInformation,
            out string errorMessage)
        {
            errorMessage = string.Empty;
            productInformation = new ProductInformation();

            // Each MyPair holds an attribute name as Key and the value read from that attribute.
            // The loop below assigns item.Value inside a foreach, which only compiles if MyPair is
            // a class. So the array and these locals share the same objects, and the values
            // written in the loop are visible through vendorCode and the other locals.
            var vendorCode = new MyPair("VendorCode", string.Empty);
            var prodClass = new MyPair("ProdClass", string.Empty);

            var prodSeries = new MyPair("ProdSeries", string.Empty);

            // Tries the primary-keyword lookup on the captured prodSeries value, which is the same
            // text passed in at the call below. If that lookup throws, it scans the DeviceType
            // list for the first type whose display name contains the argument, in list order. If
            // even an empty value reaches this scan, Contains("") is true for every name, so the
            // first listed type is returned.
            DeviceType GetProdSeries(string prodSeriesValue)
            {
                try
                {
                    return prodSeries.Value.GetEnumValueFromPrimaryKeyword<DeviceType>();
                }
                catch
                {
                    //有時候會發生 類似 IFD-X，SPD網路中顯示IS-LINK-X，會找不到IS-LINK-X
                    foreach (var item in EnumExtension.GetEnumList<DeviceType>())
                        if (item.GetDisplayName().Contains(prodSeriesValue))
                            return item;
                    // No display name matched. The caller treats this value as a failure.
                    return DeviceType.UnknownDeviceType;
                }
            }

            var prodType = new MyPair("ProdType", string.Empty);
            var prodCode = new MyPair("ProdCode", string.Empty);

            var prodGroup = string.Empty;
            var checkUnit = new MyPair("CheckUnit", string.Empty);
            var prodaliasLen = new MyPair("ProdaliasLen", string.Empty);

            // Every one of these seven attributes must exist, and the first missing one aborts
            // with the element name and key. An attribute that is present but empty still passes
            // and yields an empty string.
            var items = new[] { vendorCode, prodClass, prodSeries, prodType, prodCode, checkUnit, prodaliasLen };
            foreach (var item in items)
            {
                var attr = prodIdentTag.Attribute(item.Key);
                if (attr == null)
                {
                    errorMessage = $"{prodIdentTag.Name} {item.Key} not found";
                    return false;
                }

                item.Value = attr.Value;
            }

            // ProdGroup is optional and stays an empty string when it is absent.
            var attributeProdGroup = prodIdentTag.Attribute("ProdGroup");
            if (attributeProdGroup != null) prodGroup = attributeProdGroup.Value;

            productInformation.VendorCode = vendorCode.Value;
            productInformation.ProdClass = prodClass.Value;
            // Mapping the series text is the only check on content in this method. All other
            // values are stored exactly as written.
            productInformation.ProdSeries = GetProdSeries(prodSeries.Value);
            if (productInformation.ProdSeries == DeviceType.UnknownDeviceType)
            {
                errorMessage = $"{prodIdentTag.Name} DeviceType not found";
                return false;
            }

            productInformation.ProdType = prodType.Value;
            productInformation.ProdCode = prodCode.Value;
            productInformation.ProdGroup = prodGroup;
            productInformation.CheckUnit = checkUnit.Value;
            productInformation.ProdaliasLen = prodaliasLen.Value;

            return true;
        }

        /// <summary>
        /// Copies the single required MaxParamToD attribute into DataExchangeMaxParamToD as raw
        /// text. Nothing is written to productInformation if the attribute is missing.
        /// </summary>
        private bool GetDdfProduct_DataExch(XElement dataExchTag, ref ProductInformation productInformation,
            out string errorMessage)
        {
            errorMessage = string.Empty;

            var maxParamToD = new MyPair("MaxParamToD", string.Empty);
            var items = new[] { maxParamToD };
            XAttribute attr;
            foreach (var item in items)
            {
                attr = dataExchTag.Attribute(item.Key);
                if (attr == null)
                {
                    errorMessage = $"{dataExchTag.Name} {item.Key} not found";
                    return false;
                }

                item.Value = attr.Value;
            }

            productInformation.DataExchangeMaxParamToD = maxParamToD.Value;

            return true;
        }

        /// <summary>
        /// Reads the naming and capability attributes, with a CHT and a CHS variant for each name.
        /// Five attributes are required: ProdDescrName, ProdBriefName, ProdProgAble, ProdParamBak
        /// and ProdSpecName. All writes to productInformation happen after every check, so a false
        /// return leaves the object untouched. cpuFirst only matters when the function name lists
        /// more than one module type.
        /// </summary>
        private bool GetDdfProduct_ProdDescr(XElement prodDescrTag, ref ProductInformation productInformation,
            out string errorMessage, bool cpuFirst = true)
        {
            errorMessage = string.Empty;

            var prodFuncName = string.Empty;

            _ = string.Empty;
            _ = string.Empty;

            var prodDescrName = string.Empty;
            var prodDescrNameCHT = string.Empty;
            var prodDescrNameCHS = string.Empty;

            var prodBriefName = string.Empty;
            var prodBriefNameCHT = string.Empty;
            var prodBriefNameCHS = string.Empty;

            var prodAxisNum = string.Empty;
            var ioPoint = string.Empty;
            var prodProgAble = string.Empty;
            var prodParamBak = string.Empty;

            var prodClassName = string.Empty;
            var prodClassNameCHT = string.Empty;
            var prodClassNameCHS = string.Empty;

            var prodSpecName = string.Empty;
            var prodSpecNameCHT = string.Empty;
            var prodSpecNameCHS = string.Empty;

            // ProdFuncName is optional. When it is absent, the later parsing works on an empty
            // string.
            var attr = prodDescrTag.Attribute("ProdFuncName");
            if (attr != null) prodFuncName = attr.Value;

            attr = prodDescrTag.Attribute("ProdFuncName_CHT");
            if (!string.IsNullOrWhiteSpace(attr?.Value)) _ = attr.Value;

            attr = prodDescrTag.Attribute("ProdFuncName_CHS");
            if (!string.IsNullOrWhiteSpace(attr?.Value)) _ = attr.Value;

            attr = prodDescrTag.Attribute("ProdDescrName");
            if (attr == null)
            {
                errorMessage = $"{prodDescrTag.Name} ProdDescrName not found";
                return false;
            }

            prodDescrName = attr.Value;

            // A localised name that is missing, empty or only whitespace falls back to the base
            // name. For example, ProdDescrName="Main" with ProdDescrName_CHT="  " gives "Main" for
            // CHT. The same pattern repeats for the brief, class and spec names below.
            attr = prodDescrTag.Attribute("ProdDescrName_CHT");
            if (string.IsNullOrWhiteSpace(attr?.Value))
                prodDescrNameCHT = prodDescrName;
            else
                prodDescrNameCHT = attr.Value;

            attr = prodDescrTag.Attribute("ProdDescrName_CHS");
            if (string.IsNullOrWhiteSpace(attr?.Value))
                prodDescrNameCHS = prodDescrName;
            else
                prodDescrNameCHS = attr.Value;

            // ProdBriefName is required and, like ProdDescrName, fails with the element name in
            // the message.
            attr = prodDescrTag.Attribute("ProdBriefName");
            if (attr == null)
            {
                errorMessage = $"{prodDescrTag.Name} ProdBriefName not found";
                return false;
            }

            prodBriefName = attr.Value;

            attr = prodDescrTag.Attribute("ProdBriefName_CHT");
            if (string.IsNullOrWhiteSpace(attr?.Value))
                prodBriefNameCHT = prodBriefName;
            else
                prodBriefNameCHT = attr.Value;

            attr = prodDescrTag.Attribute("ProdBriefName_CHS");
            if (string.IsNullOrWhiteSpace(attr?.Value))
                prodBriefNameCHS = prodBriefName;
            else
                prodBriefNameCHS = attr.Value;

            // ProdAxisNum and IOPoint are optional and remain empty strings when absent.
            attr = prodDescrTag.Attribute("ProdAxisNum");
            if (attr != null) prodAxisNum = attr.Value;

            attr = prodDescrTag.Attribute("IOPoint");
            if (attr != null) ioPoint = attr.Value;

            // ProdProgAble and ProdParamBak are required flags, kept as raw text.
            attr = prodDescrTag.Attribute("ProdProgAble");
            if (attr == null)
            {
                errorMessage = $"{prodDescrTag.Name} ProdProgAble not found";
                return false;
            }

            prodProgAble = attr.Value;

            attr = prodDescrTag.Attribute("ProdParamBak");
            if (attr == null)
            {
                errorMessage = $"{prodDescrTag.Name} ProdParamBak not found";
                return false;
            }

            prodParamBak = attr.Value;

            // ProdClassName is optional. When it is absent, its CHT and CHS values are empty
            // unless those attributes are given themselves.
            attr = prodDescrTag.Attribute("ProdClassName");
            if (attr != null) prodClassName = attr.Value;

            attr = prodDescrTag.Attribute("ProdClassName_CHT");
            if (string.IsNullOrWhiteSpace(attr?.Value))
                prodClassNameCHT = prodClassName;
            else
                prodClassNameCHT = attr.Value;

            attr = prodDescrTag.Attribute("ProdClassName_CHS");
            if (string.IsNullOrWhiteSpace(attr?.Value))
                prodClassNameCHS = prodClassName;
            else
                prodClassNameCHS = attr.Value;

            // ProdSpecName is required, in the same way as the description and brief names.
            attr = prodDescrTag.Attribute("ProdSpecName");
            if (attr == null)
            {
                errorMessage = $"{prodDescrTag.Name} ProdSpecName not found";
                return false;
            }

            prodSpecName = attr.Value;

            attr = prodDescrTag.Attribute("ProdSpecName_CHT");
            if (string.IsNullOrWhiteSpace(attr?.Value))
                prodSpecNameCHT = prodSpecName;
            else
                prodSpecNameCHT = attr.Value;

            attr = prodDescrTag.Attribute("ProdSpecName_CHS");
            if (string.IsNullOrWhiteSpace(attr?.Value))
                prodSpecNameCHS = prodSpecName;
            else
                prodSpecNameCHS = attr.Value;

            // A dotted name is split, and each non-blank segment is mapped to a DetailModuleType.
            // For example, "A.B." yields segments "A", "B" and "", and only the first two are
            // mapped. A name without a dot becomes CPUMODULE if it contains "CPU", and otherwise
            // goes through a single keyword lookup.
            var prodFuncNameList = new List<DetailModuleType>();
            if (prodFuncName.Contains("."))
            {
                foreach (var item in prodFuncName.Split('.'))
                    if (!string.IsNullOrWhiteSpace(item))
                        prodFuncNameList.Add(item.GetEnumValueFromPrimaryKeyword<DetailModuleType>());
            }
            else if (prodFuncName.Contains("CPU"))
                prodFuncNameList.Add(DetailModuleType.CPUMODULE);
            else
                prodFuncNameList.Add(prodFuncName.GetEnumValueFromPrimaryKeyword<DetailModuleType>());

            productInformation.ProdFuncNameList = prodFuncNameList;
            // A single entry can also come from a dotted name with one non-blank segment, such as
            // "CPU.". In that case the whole string, dot included, is tested again. "CPU."
            // contains "CPU", so it gives CPUMODULE.
            if (productInformation.ProdFuncNameList.Count == 1)
            {
                if (prodFuncName.Contains("CPU"))
                    productInformation.ProdFuncName = DetailModuleType.CPUMODULE;
                else
                    productInformation.ProdFuncName = prodFuncName.GetEnumValueFromPrimaryKeyword<DetailModuleType>();
            }
            else
            {
                // With several entries, cpuFirst picks CPUMODULE if it is listed, and otherwise
                // picks the first non-CPU entry. For example, [CPUMODULE, X] with cpuFirst false
                // gives X. When nothing matches, FirstOrDefault yields the enum's default value.
                // If the choice equals Unknown, the first list entry is used instead.
                if (cpuFirst)
                    productInformation.ProdFuncName =
                        productInformation.ProdFuncNameList.FirstOrDefault(x => x == DetailModuleType.CPUMODULE);
                else
                    productInformation.ProdFuncName =
                        productInformation.ProdFuncNameList.FirstOrDefault(x => x != DetailModuleType.CPUMODULE);

                //資訊有誤
                if (productInformation.ProdFuncName == DetailModuleType.Unknown)
                    productInformation.ProdFuncName = productInformation.ProdFuncNameList.FirstOrDefault();
            }

            // The ENG fields take the base attributes, and the CHT and CHS fields take the values
            // resolved above.
            productInformation.ProdDescrNameENG = prodDescrName;
            productInformation.ProdDescrNameCHT = prodDescrNameCHT;
            productInformation.ProdDescrNameCHS = prodDescrNameCHS;

            productInformation.ProdBriefNameENG = prodBriefName;
            productInformation.ProdBriefNameCHT = prodBriefNameCHT;
            productInformation.ProdBriefNameCHS = prodBriefNameCHS;

            productInformation.ProdAxisNum = prodAxisNum;
            productInformation.IOPoint = ioPoint;
            productInformation.ProdProgAble = prodProgAble;
            productInformation.ProdParamBak = prodParamBak;

            productInformation.ProdClassNameENG = prodClassName;
            productInformation.ProdClassNameCHT = prodClassNameCHT;
            productInformation.ProdClassNameCHS = prodClassNameCHS;

            productInformation.ProdSpecNameENG = prodSpecName;
            productInformation.ProdSpecNameCHT = prodSpecNameCHT;
            productInformation.ProdSpecNameCHS = prodSpecNameCHS;
            return true;
        }

        /// <summary>
        /// Copies dimensions, weight and current consumption from the appearance element. The four
        /// size and weight attributes are required, and the two consumption attributes are
        /// optional. Every value is stored as text without parsing. Nothing is written to
        /// productInformation if a required attribute is missing.
        /// </summary>
        private bool GetDdfProduct_ProdAppear(XElement prodAppearTag, ref ProductInformation productInformation,
            out string errorMessage)
        {
            errorMessage = string.Empty;

            var prodLength = new MyPair("ProdLength", string.Empty);
            var prodWidth = new MyPair("ProdWidth", string.Empty);
            var prodHeight = new MyPair("ProdHeight", string.Empty);
            var prodWeight = new MyPair("ProdWeight", string.Empty);

            var prodIcon = string.Empty;
            var prodNetIcon = string.Empty;
            var prodSimIcon = string.Empty;

            var currentConsumption = new MyPair("CurrentConsumption", string.Empty);
            var extCurrentConsumption = new MyPair("ExtCurrentConsumption", string.Empty);

            // 沒find到CurrentConsumption 不會提示!
            // prodIcon、prodNetIcon、prodSimIcon沒找到則可以直接帶入ProdCode，不會造成掛掉，故不提示！
            //需要的
            var isRequired = new[] { prodLength, prodLength, prodWidth, prodHeight, prodWeight };
            //可有可無
            var isOptional = new[] { currentConsumption, extCurrentConsumption };
            // The error message here holds only the attribute key, without the element name that
            // ProdIdent includes.
            foreach (var item in isRequired)
            {
                var attr = prodAppearTag.Attribute(item.Key);
                if (attr == null)
                {
                    errorMessage = $"{item.Key} not found";
                    return false;
                }

                item.Value = attr.Value;
            }

            // Optional consumption values stay as empty strings when their attributes are absent.
            foreach (var item in isOptional)
            {
                var attr = prodAppearTag.Attribute(item.Key);
                if (attr != null) item.Value = attr.Value;
            }

            // No icon attribute is read. All three icon fields take the ProdCode already on
            // productInformation, so ProdCode "ABC" gives "ABC" for each. This is why the identity
            // element has to be parsed first.
            prodIcon = productInformation.ProdCode;
            prodNetIcon = productInformation.ProdCode;
            prodSimIcon = productInformation.ProdCode;

            productInformation.ProdLength = prodLength.Value;
            productInformation.ProdWidth = prodWidth.Value;
            productInformation.ProdHeight = prodHeight.Value;
            productInformation.ProdWeight = prodWeight.Value;

            productInformation.ProdIcon = prodIcon;
            productInformation.ProdNetIcon = prodNetIcon;
            productInformation.ProdSimIcon = prodSimIcon;
            productInformation.CurrentConsumption = currentConsumption.Value;
            productInformation.ExtCurrentConsumption = extCurrentConsumption.Value;

            return true;
        }

        /// <summary>
        /// Reads module I/O sizes, all of them optional, so the method never fails on a missing
        /// attribute. MaxParamLength and the two DescQuan values stay text. The lengths and begin
        /// addresses are parsed with long.Parse, and a blank value becomes 0. Text that is not an
        /// integer throws FormatException, and a value outside long's range throws
        /// OverflowException. Both exceptions propagate to the caller instead of producing a false
        /// result.
        /// </summary>
        private bool GetDdfProduct_ModuleIO(XElement moduleIOTag, ref ProductInformation productInformation)
        {
            var maxParamLength = new MyPair("MaxParamLength", string.Empty);
            var deReadLen = new MyPair("DEReadLen", string.Empty);
            var deReadLenMax = new MyPair("DEReadLenMax", string.Empty);
            var deReadLenMin = new MyPair("DEReadLenMin", string.Empty);
            var deWriteLen = new MyPair("DEWriteLen", string.Empty);
            var deWriteLenMax = new MyPair("DEWriteLenMax", string.Empty);
            var deWriteLenMin = new MyPair("DEWriteLenMin", string.Empty);
            var inDataDescQuan = new MyPair("InDataDescQuan", string.Empty);
            var outDataDescQuan = new MyPair("OutDataDescQuan", string.Empty);
            var aSReadBeginAddr = new MyPair("ASReadBeginAddr", string.Empty);
            var aSWriteBeginAddr = new MyPair("ASWriteBeginAddr", string.Empty);
            var items = new[]
            {
                maxParamLength, deReadLen, deReadLenMax, deReadLenMin, deWriteLen, deWriteLenMax, deWriteLenMin,
                inDataDescQuan, outDataDescQuan, aSReadBeginAddr, aSWriteBeginAddr
            };
            foreach (var item in items)
            {
                var attr = moduleIOTag.Attribute(item.Key);
                if (attr != null) item.Value = attr.Value;
            }

            productInformation.MaxParamLength = maxParamLength.Value;
            // Worked values: an absent or blank "DEReadLen" gives 0. "128" gives 128. " 64 " gives
            // 64, because long.Parse accepts surrounding whitespace by default. "0x10" throws.
            productInformation.DEReadLen = string.IsNullOrWhiteSpace(deReadLen.Value) ? 0 : long.Parse(deReadLen.Value);
            productInformation.DEReadLenMax = string.IsNullOrWhiteSpace(deReadLenMax.Value)
                ? 0
                : long.Parse(deReadLenMax.Value);
            productInformation.DEReadLenMin = string.IsNullOrWhiteSpace(deReadLenMin.Value)
                ? 0
                : long.Parse(deReadLenMin.Value);
            productInformation.DEWriteLen = string.IsNullOrWhiteSpace(deWriteLen.Value)
                ? 0
                : long.Parse(deWriteLen.Value);
            productInformation.DEWriteLenMax = string.IsNullOrWhiteSpace(deWriteLenMax.Value)
                ? 0
                : long.Parse(deWriteLenMax.Value);
            productInformation.DEWriteLenMin = string.IsNullOrWhiteSpace(deWriteLenMin.Value)
                ? 0
                : long.Parse(deWriteLenMin.Value);
            // These two counts are kept as raw text, unlike the numeric lengths around them.
            productInformation.InDataDescQuan = inDataDescQuan.Value;
            productInformation.OutDataDescQuan = outDataDescQuan.Value;
            productInformation.ASReadBeginAddr = string.IsNullOrWhiteSpace(aSReadBeginAddr.Value)
                ? 0
                : long.Parse(aSReadBeginAddr.Value);
            productInformation.ASWriteBeginAddr = string.IsNullOrWhiteSpace(aSWriteBeginAddr.Value)
                ? 0
                : long.Parse(aSWriteBeginAddr.Value);

            return true;
        }

        /// <summary>
        /// Reads placement limits. Six attributes are required, and eight rack and register
        /// attributes are optional. The register attributes are mapped to DataType. Nothing is
        /// written to productInformation if a required attribute is missing.
        /// </summary>
        private bool GetDdfProduct_InstallLimit(XElement installLimitTag, ref ProductInformation productInformation,
            out string errorMessage)
        {
            errorMessage = string.Empty;

            var locationType = new MyPair("LocationType", string.Empty);
            var instMainRack = new MyPair("InstMainRack", string.Empty);
            var setupPos = new MyPair("SetupPos", string.Empty);
            var maxRack = new MyPair("MaxRack", string.Empty);
            var rSlotQuan = new MyPair("RSlotQuan", string.Empty);
            var lSlotQuan = new MyPair("LSlotQuan", string.Empty);
            var rackType = new MyPair("RackType", string.Empty);
            var supportInReg = new MyPair("SupportInReg", string.Empty);
            var supportOutReg = new MyPair("SupportOutReg", string.Empty);
            var nodeType = new MyPair("NodeType", string.Empty);
            var extCard = new MyPair("ExtCard", string.Empty);
            var highSpeedMod = new MyPair("HighSpeedMod", string.Empty);
            var highSpeedModQuan = new MyPair("HighSpeedModQuan", string.Empty);
            var fieldDevice = new MyPair("FieldDevice", string.Empty);

            // The required list is checked first, and the first missing key aborts the method.
            // Optional values stay empty when their attributes are absent.
            var isRequired = new[] { locationType, nodeType, extCard, highSpeedMod, highSpeedModQuan, fieldDevice };
            var isOptional = new[]
            {
                instMainRack, setupPos, maxRack, rSlotQuan, lSlotQuan, rackType, supportInReg, supportOutReg
            };
            foreach (var item in isRequired)
            {
                var attr = installLimitTag.Attribute(item.Key);
                if (attr == null)
                {
                    errorMessage = $"{item.Key} not found";
                    return false;
                }

                item.Value = attr.Value;
            }

            foreach (var item in isOptional)
            {
                var attr = installLimitTag.Attribute(item.Key);
                if (attr != null) item.Value = attr.Value;
            }

            productInformation.LocationType = locationType.Value;
            productInformation.InstMainRack = instMainRack.Value;
            productInformation.SetupPos = setupPos.Value;
            productInformation.MaxRack = maxRack.Value;
            productInformation.RSlotQuan = rSlotQuan.Value;
            productInformation.LSlotQuan = lSlotQuan.Value;
            productInformation.RackType = rackType.Value;
            // When SupportInReg or SupportOutReg is absent, an empty string reaches the keyword
            // lookup. What it returns then depends on that extension.
            productInformation.SupportInReg = supportInReg.Value.GetEnumValueFromPrimaryKeyword<DataType>();
            productInformation.SupportOutReg = supportOutReg.Value.GetEnumValueFromPrimaryKeyword<DataType>();
            productInformation.NodeType = nodeType.Value;
            productInformation.ExtCard = extCard.Value;
            productInformation.HighSpeedMod = highSpeedMod.Value;
            productInformation.HighSpeedModQuan = highSpeedModQuan.Value;
            productInformation.FieldDevice = fieldDevice.Value;

            return true;
        }

        /// <summary>
        /// Copies the optional Relay and Transistor attributes, which default to empty strings. The
        /// method always succeeds.
        /// </summary>
        private bool GetDdfProduct_PurchList(XElement purchListTag, ref ProductInformation productInformation)
        {
            var relay = string.Empty;
            var transistor = string.Empty;

            XAttribute attr = purchListTag.Attribute("Relay");
            if (attr != null) relay = attr.Value;

            attr = purchListTag.Attribute("Transistor");
            if (attr != null) transistor = attr.Value;

            productInformation.Relay = relay;
            productInformation.Transistor = transistor;

            return true;
        }

        /// <summary>
        /// Builds one ProductHWDescr per child element, whose name must be "Item-" followed by an
        /// integer. For example, "Item-3" gives ItemId 3. A name like "Item-A", or a namespaced
        /// name, makes int.TryParse fail, because XName.ToString puts the namespace in braces
        /// before the local name. The method then returns false, and HWDescrList is not assigned.
        /// An element with no children assigns an empty list.
        /// </summary>
        private bool GetDdfProduct_HWDescr(XElement hWDescrTag, ref ProductInformation productInformation)
        {
            var targetItems = hWDescrTag.Elements().ToList();
            if (targetItems == null) return true;

            var list = new List<ProductHWDescr>();
            foreach (var item in targetItems)
            {
                var temp = new ProductHWDescr();
                if (!int.TryParse(item.Name.ToString().Replace("Item-", string.Empty), out var hwDescrItem))
                    return false;

                temp.ItemId = hwDescrItem;

                // Every item attribute is optional. Absent ones leave that property at
                // ProductHWDescr's initial value.
                var attr = item.Attribute("Name");
                if (attr != null) temp.Name = attr.Value;

                attr = item.Attribute("Name_CHT");
                if (attr != null) temp.Name_CHT = attr.Value;

                attr = item.Attribute("Name_CHS");
                if (attr != null) temp.Name_CHS = attr.Value;

                attr = item.Attribute("Location");
                if (attr != null) temp.Location = attr.Value;

                attr = item.Attribute("Length");
                if (attr != null) temp.Length = attr.Value;

                attr = item.Attribute("ContentName");
                if (attr != null) temp.ContentName = attr.Value;

                attr = item.Attribute("ContentName_CHT");
                if (attr != null) temp.ContentName_CHT = attr.Value;

                attr = item.Attribute("ContentName_CHS");
                if (attr != null) temp.ContentName_CHS = attr.Value;

                list.Add(temp);
            }

            productInformation.HWDescrList = list;
            return true;
        }

        /// <summary>
        /// Copies four optional link path attributes, which default to empty strings. The method
        /// always succeeds.
        /// </summary>
        private bool GetDdfProduct_SoftLink(XElement softLinkTag, ref ProductInformation productInformation)
        {
            var latAddrPath = string.Empty;
            var varAddrPath = string.Empty;
            var taskTypePath = string.Empty;
            var extModLink = string.Empty;

            XAttribute attr = softLinkTag.Attribute("LatAddrPath");
            if (attr != null) latAddrPath = attr.Value;

            attr = softLinkTag.Attribute("VarAddrPath");
            if (attr != null) varAddrPath = attr.Value;

            attr = softLinkTag.Attribute("TaskTypePath");
            if (attr != null) taskTypePath = attr.Value;

            attr = softLinkTag.Attribute("ExtModLink");
            if (attr != null) extModLink = attr.Value;

            productInformation.LatAddrPath = latAddrPath;
            productInformation.VarAddrPath = varAddrPath;
            productInformation.TaskTypePath = taskTypePath;
            productInformation.ExtModLink = extModLink;

            return true;
        }

        /// <summary>
        /// Matches case-insensitively on prefixes, tested in order. "ah500" gives AH, "ASX" gives
        /// AS, and "IFD-X" gives IFD_System. Any other text gives Others. A null argument throws at
        /// ToUpper.
        /// </summary>
        private DeviceType GetDeviceTypeByProdSeries(string prodSeries)
        {
            //看到哪補哪
            if (prodSeries.ToUpper().StartsWith("AS")) return DeviceType.AS;
            if (prodSeries.ToUpper().StartsWith("AH")) return DeviceType.AH;
            if (prodSeries.ToUpper().StartsWith("IFD")) return DeviceType.IFD_System;
            return DeviceType.Others;
        }

        /// <summary>
        /// Returns the trimmed attribute value from the first element named tag anywhere below
        /// xmlElement. xmlElement itself is not searched. The result is an empty string if the
        /// element is null, the tag is absent or the attribute is absent. For example, with
        /// &lt;A&gt;&lt;B x=" 1 "/&gt;&lt;/A&gt;, passing A, "B" and "x" returns "1".
        /// </summary>
        private string GetAttribute(XElement xmlElement, string tag, string attribute)
        {
            if (xmlElement == null)
                return string.Empty;

            if (xmlElement.Descendants(tag).FirstOrDefault() == null)
                return string.Empty;

            if (xmlElement.Descendants(tag).FirstOrDefault().Attribute(attribute) == null)
                return string.Empty;

            return xmlElement.Descendants(tag).FirstOrDefault().Attribute(attribute).Value.Trim();
        }

        /// <summary>
        /// 檢查程式版本與參數是否一樣
        /// </summary>
        /// <param name="xmlElement">文件內容</param>
        /// <returns>Ok / ErrorMessage</returns>
        private MyResult CheckOrigVersion(XElement xmlElement)
        {
            // Product/OrigVersion and Parameter/OrigVersion must both exist, because the chained
            // Element calls dereference them directly. Only a missing FWVer attribute turns into a
            // MyResult error.
            XElement tempElement = null;
            tempElement = xmlElement.Element("Product").Element("OrigVersion");
            if (tempElement.Attribute("FWVer") == null)
                return new MyResult { Result = false, ErrorMessage = tempElement.Name.LocalName + ", \"FWVer\" has no value.", };

            var productVersionAttribute = tempElement.Attribute("FWVer").Value;
            // Any error message from this point names the Parameter side's OrigVersion element.
            tempElement = xmlElement.Element("Parameter").Element("OrigVersion");
            if (tempElement.Attribute("FWVer") == null)
                return new MyResult { Result = false, ErrorMessage = tempElement.Name.LocalName + ", \"FWVer\" has no value.", };

            var parameterVersionAttribute = tempElement.Attribute("FWVer").Value;
            // string.Equals compares ordinally and is case-sensitive, so "1.0" and "1.00" count as
            // different versions.
            if (!productVersionAttribute.Equals(parameterVersionAttribute))
                return new MyResult { Result = false, ErrorMessage = tempElement.Name.LocalName + ", 原始版本不一致" };

            return new MyResult { Result = true, };
        }

        private MyResult CheckUserDefineTag(XElement xmlElement)
        {
            // The PLC element itself must exist, because Element("PLC") is dereferenced at once.
            // The null check below only covers a missing OrigVersion under it.
            xmlElement = xmlElement.Element("PLC").Element("OrigVersion");
            if (xmlElement == null)
                return new MyResult { Result = false, ErrorMessage = "Mandatory tag \"OrigVersion\" does not exist.", };

            // MachineCode and Mode must be child elements of OrigVersion. Attributes with those
            // names do not satisfy the check.
            if (xmlElement.Element("MachineCode") == null)
                return new MyResult { Result = false, ErrorMessage = "Mandatory tag \"MachineCode\" does not exist.", };

            if (xmlElement.Element("Mode") == null)
                return new MyResult { Result = false, ErrorMessage = "Mandatory tag \"Mode\" does not exist.", };

            return new MyResult { Result = true, };
        }
    }
}
