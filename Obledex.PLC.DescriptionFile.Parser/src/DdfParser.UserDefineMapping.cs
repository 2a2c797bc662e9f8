/*
 * Reads the user-defined sections of a device description XML into structure objects: mode-scoped
 * mapping tables, the mode list, ParamRW items, communication settings and physical ports. Each
 * method walks the child elements of one XElement. It checks that required attributes exist and
 * that id attributes parse as long, then builds one object per child. A failure comes back as a
 * MyResult with Result false and a message naming the attribute, and the first failure stops the
 * walk. The mapping, mode and port readers append to lists on the object passed by ref, so entries
 * read before a failure stay there, while ParamRW and ParamComm results are assigned to userDefine
 * only at the end.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.DescriptionFile.Structure;
using Obledex.PLC.DescriptionFile.Structure.DDF;
using Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.Mapping;
using Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML;
using Obledex.PLC.Language;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Mode = Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML.Mode;
using PhysicalPort = Obledex.PLC.DescriptionFile.Structure.DDF.UserDefine.XML.PhysicalPort;

namespace Obledex.PLC.DescriptionFile.Parser
{
    internal sealed partial class DdfParser
    {
        #region UserDefine
      

        #region 讀取

        /// <summary>
        /// Fills the mapping tables from a tag whose children are modes, and every row read below
        /// carries the numeric Id of its enclosing mode as ModeId. result is passed by ref, so a
        /// caller may pass null and get a fresh Mapping back, or pass an existing one to add more
        /// rows. Rows are appended to the list properties of result, so those lists must already
        /// exist on the Mapping object.
        /// </summary>
        private MyResult GetDdfUserDefine_Mapping(XElement mappingTag, ref Mapping result)
        {
            // Only a null result is replaced; an existing Mapping keeps its rows and new rows are
            // added after them.
            if (result == null)
            {
                result = new Mapping();
            }

            // Each direct child is treated as a mode whatever its tag name, and only its Id
            // attribute is read at this level.
            foreach (var mode in mappingTag.Elements())
            {
                // The null-conditional passes null to TryParse when Id is absent, and TryParse
                // returns false for null, so a missing Id and a non-numeric Id give the same
                // error. TryParse accepts surrounding whitespace and a leading sign, so " 7" gives
                // 7 and "-7" gives -7, while "7.0" or a value above 9223372036854775807 fails.
                if (!long.TryParse(mode.Attribute("Id")?.Value, out long modeId))
                {
                    return new MyResult {Result = false, ErrorMessage = "Mapping -> Mode Id can not tryparse to long type."};
                }

                foreach (var element in mode.Elements())
                {
                    // LocalName drops any XML namespace, so the switch matches the bare tag name;
                    // matching is case-sensitive, and tags not listed in the switch are skipped
                    // without an error.
                    var tagName = element.Name.LocalName;

                    switch (tagName)
                    {
                        // Each child becomes one row linking a DataExchangeMenuId to a
                        // DataExchangeId; Id, DataExchangeMenuId and DataExchangeId are all
                        // required and must parse as long.
                        case "DataExchangeMenuDataExchange":
                            foreach (var menuTag in element.Elements())
                            {
                                // ModeId is set from the enclosing mode, so all rows under the
                                // same mode element share it.
                                var mapping = new MappingDataExchangeMenuDataExchange {ModeId = modeId};

                                var attribute = menuTag.Attribute("Id");
                                if (attribute == null)
                                {
                                    // Returning here leaves rows already added to result in place,
                                    // because result is the caller's object and is not rolled
                                    // back.
                                    return new MyResult {Result = false, ErrorMessage = "Mapping -> DataExchangeMenuDataExchange -> Id is mandatory."};
                                }

                                if (!long.TryParse(attribute.Value, out long id))
                                {
                                    return new MyResult {Result = false, ErrorMessage = "Mapping -> DataExchangeMenuDataExchange -> Id can not tryparse to long type."};
                                }

                                mapping.ItemId = id;

                                attribute = menuTag.Attribute("DataExchangeMenuId");
                                if (attribute == null)
                                {
                                    return new MyResult {Result = false, ErrorMessage = "Mapping -> DataExchangeMenuDataExchange -> DataExchangeMenuId is mandatory."};
                                }

                                if (!long.TryParse(attribute.Value, out long dataExchangeMenuId))
                                {
                                    return new MyResult {Result = false, ErrorMessage = "Mapping -> DataExchangeMenuDataExchange -> DataExchangeMenuId can not tryparse to long type."};
                                }

                                mapping.DataExchangeMenuId = dataExchangeMenuId;

                                attribute = menuTag.Attribute("DataExchangeId");
                                if (attribute == null)
                                {
                                    return new MyResult {Result = false, ErrorMessage = "Mapping -> DataExchangeMenuDataExchange -> DataExchangeId is mandatory."};
                                }

                                if (!long.TryParse(attribute.Value, out long dataExchangeId))
                                {
                                    return new MyResult {Result = false, ErrorMessage = "Mapping -> DataExchangeMenuDataExchange -> DataExchangeId can not tryparse to long type."};
                                }

                                mapping.DataExchangeId = dataExchangeId;

                                // The row is added only after all three attributes pass, so a
                                // failing child never leaves a half-filled row in the list.
                                result.DataExchangeMenuDataExchangeList.Add(mapping);
                            }

                            break;
                        // DeviceRange rows need an Id, while InputId and OutputId are each
                        // optional; when one is absent its property is left as MappingDeviceRange
                        // initializes it.
                        case "DeviceRange":
                            foreach (var userDefineTag in element.Elements())
                            {
                                var mapping = new MappingDeviceRange {ModeId = modeId};

                                var attribute = userDefineTag.Attribute("Id");
                                if (attribute == null)
                                {
                                    return new MyResult {Result = false, ErrorMessage = "Mapping -> DeviceRange -> Id is mandatory."};
                                }

                                if (!long.TryParse(attribute.Value, out long id))
                                {
                                    return new MyResult {Result = false, ErrorMessage = "Mapping -> DeviceRange -> Id can not tryparse to long type."};
                                }

                                mapping.ItemId = id;

                                attribute = userDefineTag.Attribute("InputId");
                                // An InputId attribute that is present but empty does not parse
                                // and is an error, unlike a missing one, which is simply skipped.
                                if (attribute != null)
                                {
                                    if (!long.TryParse(attribute.Value,out long inputId))
                                    {
                                        return new MyResult {Result = false, ErrorMessage = "Mapping -> DeviceRange -> InputId can not tryparse to long type."};
                                    }

                                    mapping.DeviceRangeInputId = inputId;
                                }

                                attribute = userDefineTag.Attribute("OutputId");
                                if (attribute != null)
                                {
                                    if (!long.TryParse(attribute.Value, out long outputId))
                                    {
                                        return new MyResult {Result = false, ErrorMessage = "Mapping -> DeviceRange -> OutputId can not tryparse to long type."};
                                    }

                                    mapping.DeviceRangeOutputId = outputId;
                                }

                                // The row is added even when neither InputId nor OutputId is
                                // present, so a DeviceRange row may carry only its Id and ModeId.
                                result.DeviceRangeList.Add(mapping);
                            }

                            break;
                        // NormalExchange rows hold InputId and OutputId as lists rather than
                        // single numbers; the attribute text is handed to SplitParamNoToList and
                        // its result is stored as returned.
                        case "NormalExchange":
                            foreach (var mapTag in element.Elements())
                            {
                                var mapping = new MappingNormalExchange {ModeId = modeId};

                                var attribute = mapTag.Attribute("Id");
                                if (attribute == null)
                                {
                                    return new MyResult {Result = false, ErrorMessage = "Mapping -> NormalExchange -> Id is mandatory."};
                                }

                                if (!long.TryParse(attribute.Value, out long id))
                                {
                                    return new MyResult {Result = false, ErrorMessage = "Mapping -> NormalExchange -> Id can not tryparse to long type."};
                                }

                                mapping.ItemId = id;

                                attribute = mapTag.Attribute("InputId");
                                // No error result is produced for InputId or OutputId here; any
                                // handling of their text is left to SplitParamNoToList.
                                if (attribute != null)
                                {
                                    var inputList = attribute.Value.SplitParamNoToList();

                                    mapping.NormalExchangeInput = inputList;
                                }

                                attribute = mapTag.Attribute("OutputId");
                                if (attribute != null)
                                {
                                    var outputList = attribute.Value.SplitParamNoToList();

                                    mapping.NormalExchangeOutput = outputList;
                                }

                                // As with DeviceRange, a NormalExchange row with neither InputId
                                // nor OutputId is still added.
                                result.NormalExchangeList.Add(mapping);
                            }
                            break;
                        // ParamMenuParamRW rows link a ParamMenuId to a ParamRWId; Id, ParamMenuId
                        // and ParamRWId are all required and must parse as long.
                        case "ParamMenuParamRW":
                            foreach (var mapTag in element.Elements())
                            {
                                var mapping = new MappingParamMenuParamRW { ModeId = modeId };

                                var attribute = mapTag.Attribute("Id");
                                if (attribute == null)
                                {
                                    return new MyResult { Result = false, ErrorMessage = "Mapping -> ParamMenuParamRW -> Id is mandatory." };
                                }

                                if (!long.TryParse(attribute.Value, out long id))
                                {
                                    return new MyResult { Result = false, ErrorMessage = "Mapping -> ParamMenuParamRW -> Id can not tryparse to long type." };
                                }

                                mapping.ItemId = id;

                                attribute = mapTag.Attribute("ParamMenuId");
                                if (attribute == null)
                                {
                                    return new MyResult { Result = false, ErrorMessage = "Mapping -> ParamMenuParamRW -> ParamMenuId is mandatory." };
                                }

                                if (!long.TryParse(attribute.Value, out long paramMenuId))
                                {
                                    return new MyResult { Result = false, ErrorMessage = "Mapping -> ParamMenuParamRW -> ParamMenuId can not tryparse to long type." };
                                }

                                mapping.ParamMenuId = paramMenuId;

                                attribute = mapTag.Attribute("ParamRWId");
                                if (attribute == null)
                                {
                                    return new MyResult { Result = false, ErrorMessage = "Mapping -> ParamMenuParamRW -> ParamRWId is mandatory." };
                                }

                                if (!long.TryParse(attribute.Value, out long paramRwId))
                                {
                                    return new MyResult { Result = false, ErrorMessage = "Mapping -> ParamMenuParamRW -> ParamRWId can not tryparse to long type." };
                                }

                                mapping.ParamRWId = paramRwId;

                                result.ParamMenuParamRWList.Add(mapping);
                            }
                            break;
                        // PhysicalPortDataExchange rows tie a PhysicalPortId to a DataExchangeId;
                        // all three attributes are required, and this section's messages begin
                        // with the section name rather than with Mapping.
                        case "PhysicalPortDataExchange":
                            foreach (var mapTag in element.Elements())
                            {
                                var mapping = new MappingPhysicalPortDataExchange { ModeId = modeId };

                                var attribute = mapTag.Attribute("Id");
                                if (attribute == null)
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortDataExchange -> Id is mandatory." };
                                }

                                if (!long.TryParse(attribute.Value, out long id))
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortDataExchange -> Id can not tryparse to long type." };
                                }

                                mapping.ItemId = id;

                                attribute = mapTag.Attribute("PhysicalPortId");
                                if (attribute == null)
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortDataExchange -> PhysicalPortId is mandatory." };
                                }

                                if (!long.TryParse(attribute.Value, out long physicalPortId))
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortDataExchange -> PhysicalPortId can not tryparse to long type." };
                                }

                                mapping.PhysicalPortId = physicalPortId;

                                attribute = mapTag.Attribute("DataExchangeId");
                                if (attribute == null)
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortDataExchange -> DataExchangeId is mandatory." };
                                }

                                if (!long.TryParse(attribute.Value, out long dataExchangeId))
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortDataExchange -> DataExchangeId can not tryparse to long type." };
                                }

                                mapping.DataExchangeId = dataExchangeId;

                                result.PhysicalPortDataExchangeList.Add(mapping);
                            }

                            break;
                        // PhysicalPortFunctionCard rows need four longs: Id, PhysicalPortId,
                        // CardNo and OccupySlotCount, checked in that order so the first missing
                        // one is the one reported.
                        case "PhysicalPortFunctionCard":
                            foreach (var mapTag in element.Elements())
                            {
                                var mapping = new MappingPhysicalPortFunctionCard { ModeId = modeId };

                                var attribute = mapTag.Attribute("Id");
                                if (attribute == null)
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> Id is mandatory." };
                                }

                                if (!long.TryParse(attribute.Value, out long id))
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> Id can not tryparse to long type." };
                                }

                                mapping.ItemId = id;

                                attribute = mapTag.Attribute("PhysicalPortId");
                                if (attribute == null)
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> PhysicalPortId is mandatory." };
                                }

                                if (!long.TryParse(attribute.Value, out long physicalPortId))
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> PhysicalPortId can not tryparse to long type." };
                                }

                                mapping.PhysicalPortId = physicalPortId;

                                // The CardNo attribute is stored in the CardId property, so the
                                // XML name and the property name differ.
                                attribute = mapTag.Attribute("CardNo");
                                if (attribute == null)
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> CardNo is mandatory." };
                                }

                                if (!long.TryParse(attribute.Value, out long cardId))
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> CardNo can not tryparse to long type." };
                                }

                                mapping.CardId = cardId;

                                // OccupySlotCount is parsed as a long with no range check, so "0"
                                // or "-1" is stored as read.
                                attribute = mapTag.Attribute("OccupySlotCount");
                                if (attribute == null)
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> OccupySlotCount is mandatory." };
                                }

                                if (!long.TryParse(attribute.Value, out long occupySlotCount))
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortFunctionCard -> OccupySlotCount can not tryparse to long type." };
                                }

                                mapping.OccupySlotCount = occupySlotCount;

                                result.PhysicalPortFunctionCardList.Add(mapping);
                            }
                            break;
                        // PhysicalPortSupportProtocol rows tie one PhysicalPortId to one
                        // ProtocolId, so a port listed with several protocols needs one child
                        // element per protocol, each with its own Id.
                        case "PhysicalPortSupportProtocol":
                            foreach (var mapTag in element.Elements())
                            {
                                var mapping = new MappingPhysicalPortSupportProtocol { ModeId = modeId };

                                var attribute = mapTag.Attribute("Id");
                                if (attribute == null)
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortSupportProtocol -> Id is mandatory." };
                                }

                                if (!long.TryParse(attribute.Value, out long id))
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortSupportProtocol -> Id can not tryparse to long type." };
                                }

                                mapping.ItemId = id;

                                attribute = mapTag.Attribute("PhysicalPortId");
                                if (attribute == null)
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortSupportProtocol -> PhysicalPortId is mandatory." };
                                }

                                if (!long.TryParse(attribute.Value, out long physicalPortId))
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortSupportProtocol -> PhysicalPortId can not tryparse to long type." };
                                }

                                mapping.PhysicalPortId = physicalPortId;

                                attribute = mapTag.Attribute("ProtocolId");
                                if (attribute == null)
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortSupportProtocol -> ProtocolId is mandatory." };
                                }

                                if (!long.TryParse(attribute.Value, out long protocolId))
                                {
                                    return new MyResult { Result = false, ErrorMessage = "PhysicalPortSupportProtocol -> ProtocolId can not tryparse to long type." };
                                }

                                mapping.ProtocolId = protocolId;

                                result.PhysicalPortSupportProtocolList.Add(mapping);
                            }
                            break;
                        // DeviceStatus rows carry one required NormalExchangedInputId, parsed as a
                        // single long, unlike the list-valued InputId of NormalExchange rows.
                        case "DeviceStatus":
                            foreach (var mapTag in element.Elements())
                            {
                                var mapping = new MappingDeviceStatus { ModeId = modeId };

                                var attribute = mapTag.Attribute("Id");
                                if (attribute == null)
                                {
                                    return new MyResult { Result = false, ErrorMessage = "Mapping -> DeviceStatus -> Id is mandatory." };
                                }

                                if (!long.TryParse(attribute.Value, out long id))
                                {
                                    return new MyResult { Result = false, ErrorMessage = "Mapping -> DeviceStatus -> Id can not tryparse to long type." };
                                }

                                mapping.ItemId = id;

                                attribute = mapTag.Attribute("NormalExchangedInputId");
                                if (attribute == null)
                                {
                                    return new MyResult { Result = false, ErrorMessage = "Mapping -> DeviceStatus -> NormalExchangedInputId is mandatory." };
                                }

                                if (!long.TryParse(attribute.Value, out long normalExchangedInputId))
                                {
                                    return new MyResult { Result = false, ErrorMessage = "Mapping -> DeviceStatus -> NormalExchangedInputId can not tryparse to long type." };
                                }

                                mapping.NormalExchangedInputId = normalExchangedInputId;

                                result.DeviceStatusList.Add(mapping);
                            }
                            break;
                    }
                }
            }

            // Success is returned only after every mode and every row has been read; an empty
            // mapping tag also succeeds, leaving result unchanged apart from its creation when it
            // was null.
            return new MyResult { Result = true };
        }

        /// <summary>
        /// Reads the mode list: every child needs Id, Name and GroupAttr, and each becomes a Mode
        /// appended to userDefineRelated.ModeList in document order. The ref parameter is never
        /// reassigned, so ModeList must already exist on the object passed in, and modes read
        /// before a failing child stay in it.
        /// </summary>
        private MyResult GetDdfUserDefine_Mode(XElement modeTag, ref UserDefineRelated userDefineRelated)
        {
            foreach (var userDefineModeTag in modeTag.Elements())
            {
                // These start empty but are overwritten before use in each pass, or the method
                // returns first, so no value carries over from one child to the next.
                var name = string.Empty;
                var groupAttr = string.Empty;

                var attribute = userDefineModeTag.Attribute("Id");
                if (attribute == null)
                {
                    return new MyResult {Result = false, ErrorMessage = "Id is mandatory."};
                }

                if (!long.TryParse(attribute.Value, out long id))
                {
                    return new MyResult { Result = false, ErrorMessage = "Id can not tryparse to long type." };
                }

                // Name and GroupAttr are taken as text with no further checks, so an empty string
                // passes; only a missing attribute is an error.
                attribute = userDefineModeTag.Attribute("Name");
                if (attribute == null)
                {
                    return new MyResult {Result = false, ErrorMessage = "Name is mandatory."};
                }

                name = attribute.Value;

                attribute = userDefineModeTag.Attribute("GroupAttr");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = "GroupAttr -> Name is mandatory." };
                }

                groupAttr = attribute.Value;

                // Repeated Ids are not detected here; two children with Id "1" produce two Mode
                // entries.
                var mode = new Mode
                {
                    ItemId = id,
                    Name = name,
                    GroupAttr = groupAttr
                };
                userDefineRelated.ModeList.Add(mode);

            }

            return new MyResult { Result = true };
        }

        /// <summary>
        /// Builds the ParamRW list from children whose tag name carries the id, for example
        /// Item-12. All eight attributes are required and kept as text, and a non-empty ParamNo
        /// must pass CheckParameterExist against parameterInfoList. The list is assigned to
        /// userDefine only after every child passes, so on any error userDefine.ParamRWList keeps
        /// what it held before.
        /// </summary>
        private MyResult SetDdfUserDefine_ParamRW(XElement paramRWTag, IEnumerable<IParameterInfo> parameterInfoList, ref UserDefine userDefine)
        {
            // These hold the current child's values; each is reassigned in every pass before it is
            // used, so none leaks between children.
            var name = string.Empty;
            var readFunc = string.Empty;
            var writeFunc = string.Empty;
            var areaCode = string.Empty;
            var address = string.Empty;
            var paramNo = string.Empty;
            var checksum = string.Empty;
            var writeLimit = string.Empty;
            // A new list is built and swapped in at the end rather than appended to any existing
            // ParamRWList.
            var paramRWList = new List<IParamRW>();

            foreach (var paramRWItemTag in paramRWTag.Elements())
            {
                // The id comes from the element name: "Item-12" becomes "12" after Replace and
                // parses to 12. A name without the prefix such as "12" also parses, since Replace
                // finds nothing to remove. Name.ToString includes a namespace in braces when one
                // is present, which makes the parse fail. Any failure here is reported as a
                // missing Id.
                if (!long.TryParse(paramRWItemTag.Name.ToString().Replace("Item-", string.Empty), out long id))
                {
                    return new MyResult { Result = false, ErrorMessage = "Id is mandatory." };
                }

                var attribute = paramRWItemTag.Attribute("Name");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = "Name is mandatory." };
                }

                name = attribute.Value;

                attribute = paramRWItemTag.Attribute("ReadFunc");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = "ReadFunc is mandatory." };
                }

                readFunc = attribute.Value;

                attribute = paramRWItemTag.Attribute("WriteFunc");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = "WriteFunc is mandatory." };
                }

                writeFunc = attribute.Value;

                attribute = paramRWItemTag.Attribute("AreaCode");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = "AreaCode is mandatory." };
                }

                areaCode = attribute.Value;

                attribute = paramRWItemTag.Attribute("Address");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = "Address is mandatory." };
                }

                address = attribute.Value;

                attribute = paramRWItemTag.Attribute("ParamNo");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = "ParamNo is mandatory." };
                }

                paramNo = attribute.Value;

                // An empty ParamNo skips the lookup, so items with no parameter number are
                // allowed; any other value, including whitespace, goes through
                // CheckParameterExist.
                if (!paramNo.Equals(string.Empty))
                {
                    // The error text uses checkResult.ReturnValue rather than paramNo, so the
                    // value shown is whatever CheckParameterExist returns.
                    var checkResult = CheckParameterExist(parameterInfoList, paramNo);

                    if (!checkResult.Result)
                    {
                        return new MyResult
                        {
                            Result = false,
                            ErrorMessage = string.Format("Cannot find Parameter : {0}", checkResult.ReturnValue)
                        };
                    }
                }

                attribute = paramRWItemTag.Attribute("CheckSum");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = "CheckSum is mandatory." };
                }

                checksum = attribute.Value;

                attribute = paramRWItemTag.Attribute("WriteLimit");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = "WriteLimit is mandatory." };
                }

                writeLimit = attribute.Value;

                // The long id is narrowed to ushort by a plain cast; in the default unchecked
                // context values outside 0 to 65535 wrap, so 70000 becomes 4464 and -1 becomes
                // 65535.
                var paramRW = new ParamRW
                {
                    Id = (ushort)id,
                    Name = name,
                    ReadFunc = readFunc,
                    WriteFunc = writeFunc,
                    AreaCode = areaCode,
                    Address = address,
                    ParamNo = paramNo,
                    Checksum = checksum,
                    WriteLimit = writeLimit
                };

                paramRWList.Add(paramRW);

            }

            // Reached only when every child passed; an empty paramRWTag sets ParamRWList to an
            // empty list.
            userDefine.ParamRWList = paramRWList;

            return new MyResult { Result = true };
        }

        /// <summary>
        /// Reads communication settings into one ParamComm. Every attribute is optional and every
        /// recognised tag is kept, so this method has no error path and always returns success.
        /// Tags other than Display, COM1, COM2, Eth1, Eth2 and CAN are ignored, and matching is
        /// case-sensitive, so "com1" is skipped.
        /// </summary>
        private MyResult SetDdfUserDefine_ParamComm(XElement paramCommTag, ref UserDefine userDefine)
        {
            // A fresh ParamComm is built on each call and assigned to userDefine at the end,
            // replacing any earlier one.
            var paramComm = new ParamComm();

            // Each list collects entries of its kind in document order and is copied onto
            // paramComm only if it is not empty.
            var comList = new List<ICom>();
            var canList = new List<ICan>();
            var ethList = new List<IEth>();

            foreach (var element in paramCommTag.Elements())
            {
                var tagName = element.Name.LocalName;

                switch (tagName)
                {
                    case "Display":
                        // Only one Display is kept: if the tag appears twice, the later one
                        // replaces the earlier.
                        var display = new Display();

                        // The attribute variable declared in this case belongs to the whole switch
                        // block, so the later cases assign it without redeclaring; they rely on
                        // this declaration coming first in the text.
                        var attribute = element.Attribute("Label");
                        if (attribute != null)
                        {
                            display.Label = attribute.Value;
                        }

                        paramComm.Display = display;
                        break;
                    // COM1 and COM2 share one path and one Com type, and the tag name is not
                    // copied onto the Com, so which port an entry came from is not recorded here
                    // apart from its place in ComList.
                    case "COM1":
                    case "COM2":
                        var com = new Com();

                        // Each missing attribute leaves the matching property as Com initializes
                        // it; values are stored as text with no parsing, so a BaudRate of "abc" is
                        // accepted.
                        attribute = element.Attribute("Interface");
                        if (attribute != null)
                        {
                            com.Interface = attribute.Value;
                        }

                        attribute = element.Attribute("BaudRate");
                        if (attribute != null)
                        {
                            com.BaudRate = attribute.Value;
                        }

                        attribute = element.Attribute("DataFormat");
                        if (attribute != null)
                        {
                            com.DataFormat = attribute.Value;
                        }

                        attribute = element.Attribute("StationNum");
                        if (attribute != null)
                        {
                            com.StationNum = attribute.Value;
                        }

                        attribute = element.Attribute("Mode");
                        if (attribute != null)
                        {
                            com.Mode = attribute.Value;
                        }

                        comList.Add(com);

                        break;
                    // Eth1 and Eth2 are handled like the COM tags: one Eth per tag, text values,
                    // and no parsing of IP, Mask or Port.
                    case "Eth1":
                    case "Eth2":
                        var eth = new Eth();

                        attribute = element.Attribute("Mode");
                        if (attribute != null)
                        {
                            eth.Mode = attribute.Value;
                        }

                        attribute = element.Attribute("IP");
                        if (attribute != null)
                        {
                            eth.IP = attribute.Value;
                        }

                        attribute = element.Attribute("Mask");
                        if (attribute != null)
                        {
                            eth.Mask = attribute.Value;
                        }

                        attribute = element.Attribute("Port");
                        if (attribute != null)
                        {
                            eth.Port = attribute.Value;
                        }

                        ethList.Add(eth);
                        break;
                    // Each CAN tag adds its own Can entry, so several CAN tags give several
                    // entries in CanList.
                    case "CAN":
                        var can = new Can();

                        attribute = element.Attribute("InputAddr");
                        if (attribute != null)
                        {
                            can.InputAddr = attribute.Value;
                        }

                        attribute = element.Attribute("InputCount");
                        if (attribute != null)
                        {
                            can.InputCount = attribute.Value;
                        }

                        attribute = element.Attribute("OutputAddr");
                        if (attribute != null)
                        {
                            can.OutputAddr = attribute.Value;
                        }

                        attribute = element.Attribute("OutputCount");
                        if (attribute != null)
                        {
                            can.OutputCount = attribute.Value;
                        }

                        canList.Add(can);

                        break;
                }
            }

            // When no tag of a kind appears, the list property is left untouched rather than set
            // to an empty list, so readers see whatever ParamComm gives by default.
            if (comList.Any())
            {
                paramComm.ComList = comList;
            }

            if (canList.Any())
            {
                paramComm.CanList = canList;
            }

            if (ethList.Any())
            {
                paramComm.EthList = ethList;
            }

            userDefine.ParamComm = paramComm;

            return new MyResult { Result = true };
        }

        /// <summary>
        /// Reads the physical ports: each child needs Id and Type and becomes a PhysicalPort
        /// appended to userDefineRelated.PhysicalPortList. Because the list is appended to, ports
        /// read before a failing child stay in it, and the list must already exist on the object
        /// passed in.
        /// </summary>
        private MyResult SetDdfUserDefine_PhysicalPort(XElement physicalPortTag, ref UserDefineRelated userDefineRelated)
        {
            // These hold the current child's text and are overwritten in each pass before use.
            var idText = string.Empty;
            var type = string.Empty;

            foreach (var physicalPortItemTag in physicalPortTag.Elements())
            {
                var attribute = physicalPortItemTag.Attribute("Id");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = "Id is mandatory." };
                }

                // The Id is held as text and converted only when the port is built. A missing
                // attribute or a non-numeric Id is reported as an error result.
                idText = attribute.Value;

                // Type is checked before the Id is parsed, so a child with a non-numeric Id and no
                // Type reports the missing Type first.
                attribute = physicalPortItemTag.Attribute("Type");
                if (attribute == null)
                {
                    return new MyResult { Result = false, ErrorMessage = "Type is mandatory." };
                }

                // Type is kept exactly as given; an empty string passes.
                type = attribute.Value;

                // Leading zeros are not kept: "03" parses to 3 and is stored as PortId 3.
                if (!long.TryParse(idText, out long portId))
                {
                    return new MyResult { Result = false, ErrorMessage = "Id can not tryparse to long type." };
                }

                var physicalPort = new PhysicalPort
                {
                    PortId = portId,
                    Type = type
                };

                // Repeated PortIds are not checked; two ports with Id 1 both go into the list.
                userDefineRelated.PhysicalPortList.Add(physicalPort);
            }

            return new MyResult { Result = true };
        }

        #endregion
        #endregion
    }
}
