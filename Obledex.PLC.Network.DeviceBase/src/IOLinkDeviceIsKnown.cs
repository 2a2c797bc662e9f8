/*
 * Models an IO-Link device whose description is loaded from the IODD database by id. The
 * constructor loads the model, turns its service-role menus into one flat parameter list, and
 * picks a process data layout that fills Input and Output. When the IODD defines a process data
 * condition, a change to the linked parameter clears both lists, rebuilds them for the new layout
 * and raises ProcessDataChangedNotfied. ISDU answers and modified parameters are written back into
 * the shared IODD model, and error and event codes become a port status and text. Tag methods
 * derive, save, load and name PLC tags for the process data entries, and all boolean entries of
 * one direction share a single array tag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Obledex.PLC.Common.Communication;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Common.Utility.IO;
using Obledex.PLC.DescriptionFile.DdfParameter;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Define;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.Language;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.ProjectFile.V0003;
using MoreLinq;
using TEConcept.IOLink.IODD;
using TEConcept.IOLink.IODD.Models;
using TEConcept.IOLink.IODD.Types;
using Obledex.PLC.Define.Protocol.HWCONFIG.IOLink;

namespace Obledex.PLC.Network.DeviceBase
{
  
    /// <summary>
    /// The constructor builds the state in a fixed order: the IODD model, then the parameter list,
    /// then Input and Output, then the process data layout. Most members below read IoddModel,
    /// AllParameterList, Input or Output without null checks, so they rely on that construction
    /// having run.
    /// </summary>
    public class IOLinkDeviceIsKnown : IOLinkDeviceBase, IIOLinkDeviceInformation, IIoddParameter, IIOLinkDeviceProcessData, ITagBehavior, IDisposable, IIoddUnique
    {
        #region IIOLinkDeviceInformation
        /// <summary>
        /// The vendor and identity properties in this region read IoddModel on every access and
        /// cache nothing, so they always reflect the model loaded in the constructor.
        /// </summary>
        public string VendorName
        {
            get
            {
                return IoddModel.DeviceBasicInfo.VendorName;
            }
        }
        public string VendorURL
        {
            get
            {
                return IoddModel.DeviceBasicInfo.VendorUrl;
            }
        }
        /// <summary>
        /// Gives one display string with three support flags from the IODD basic info; GetSioIsduDs
        /// explains its format.
        /// </summary>
        public string SioIsduDs
        {
            get
            {
                return GetSioIsduDs();
            }
        }
        public string Description
        {
            get
            {
                return GetDescription();
            }
        }

        public Image VendorLogo
        {
            get
            {
                return GetVendorLogo();
            }
        }
        public Image DeviceIcon
        {
            get
            {
                return GetDeviceIcon();
            }
        }

        /// <summary>
        /// Builds the string in the order SIO, ISDU, Data Storage, with a check mark for a
        /// supported feature and a cross for an unsupported one. For example, SIO and Data Storage
        /// supported but ISDU not gives "✔ / ✘ / ✔".
        /// </summary>
        string GetSioIsduDs()
        {
            string strSIO = string.Empty;
            string strISDU = string.Empty;
            string strDS = string.Empty;
            if (IoddModel.DeviceBasicInfo.SioSupported)
            {
                strSIO = "✔";
            }
            else
            {
                strSIO = "✘";
            }
            if (IoddModel.DeviceBasicInfo.IsduSupported)
            {
                strISDU = "✔";
            }
            else
            {
                strISDU = "✘";
            }
            if (IoddModel.DeviceBasicInfo.DataStorageSupported)
            {
                strDS = "✔";
            }
            else
            {
                strDS = "✘";
            }

            return strSIO + " / " + strISDU + " / " + strDS;
        }

        /// <summary>
        /// Looks up the device variant whose ProductId equals DeviceName. The constructor sets
        /// DeviceName to the product id it is given, so this selects the variant the port was
        /// configured with.
        /// </summary>
        string GetDescription()
        {
            return IoddModel.DeviceIdentity.DeviceVariantCollection.DeviceVariants.FirstOrDefault(x => x.ProductId == DeviceName).Description.Value;
        }

        /// <summary>
        /// The logo file name comes from the IODD basic info and is resolved under the IODD
        /// description root in this device's own folder, _folderName. The method returns null when
        /// the name is empty or the file does not exist.
        /// </summary>
        Image GetVendorLogo()
        {
            string vendorLogoFilePath = string.Empty;
            Image vendorLogo = null;
            var vendorLogoIconFileName = IoddModel.DeviceBasicInfo.VendorLogo;
            if (!String.IsNullOrEmpty(vendorLogoIconFileName))
            {
                vendorLogoFilePath = System.IO.Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, _folderName, vendorLogoIconFileName);
                if (File.Exists(vendorLogoFilePath))
                {
                    // The whole file is read into memory first, so the image is built from a
                    // MemoryStream and not from an open file handle on the description file.
                    using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(vendorLogoFilePath)))
                    {
                        vendorLogo = Image.FromStream(ms);
                    }
                }
            }
            return vendorLogo;
        }

        /// <summary>
        /// Works like GetVendorLogo, but takes the file name from the DeviceSymbol of the variant
        /// matching DeviceName. It returns null when no symbol is named or the file is missing.
        /// </summary>
        Image GetDeviceIcon()
        {
            string deviceIconFilePath = string.Empty;
            Image deviceIcon = null;
            var deviceIconFileName = IoddModel.DeviceIdentity.DeviceVariantCollection.DeviceVariants.FirstOrDefault(x => x.ProductId == DeviceName).DeviceSymbol;
            if (!String.IsNullOrEmpty(deviceIconFileName))
            {
                deviceIconFilePath = System.IO.Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, _folderName, deviceIconFileName);
                if (File.Exists(deviceIconFilePath))
                {
                    using (MemoryStream ms = new MemoryStream(File.ReadAllBytes(deviceIconFilePath)))
                    {
                        deviceIcon = Image.FromStream(ms);
                    }
                }
            }
            return deviceIcon;
        }

        #endregion
        #region IIODDParameter
        /// <summary>
        /// Set only in the constructors, through GetIoddModel. Every parameter, process data
        /// layout, event and ISDU answer in this class goes through this one model instance.
        /// </summary>
        public IOLinkDeviceDescription_t IoddModel { get; }
        /// <summary>
        /// A flat list in which each IoddParameter refers to its parent by ID, built by
        /// GetAllParameterList. Root entries use parent 0.
        /// </summary>
        List<IoddParameter> _allParameterList;
        public List<IoddParameter> AllParameterList
        {
            get
            {
                return _allParameterList;
            }
        }
        /// <summary>
        /// Computed again on every read through GetModifiedParameterList. It is not a stored
        /// snapshot.
        /// </summary>
        public List<IoddParameter> ModifiedParameterList
        {
            get
            {
                return GetModifiedParameterList();
            }
        }
        public Action<byte[]> SetOnlinePortStatusNotify { set; get; }
        /// <summary>
        /// Writes each parameter's RawData into the model as a successful (OK) ISDU answer at its
        /// index and subindex. The copy constructor uses this to move edited values onto a freshly
        /// loaded model. Unlike SetIsduAnswer, no ValueChangeNotify is raised here.
        /// </summary>
        public void SetModifiedParameterList(List<IoddParameter> modifiedParameterList)
        {
            if (!modifiedParameterList.Any())
                return;

            foreach (var modifiedParameter in modifiedParameterList)
            {
                IoddModel.SetIsduAnswer(modifiedParameter.Index, modifiedParameter.Subindex, IsduResponse.OK, modifiedParameter.RawData);
            }
        }

        /// <summary>
        /// Resolution order: first the IODD standard error table, matched on both codes. Then three
        /// built-in texts for error code 0x0081. Otherwise a generic message. The codes are printed
        /// in decimal, so errorCode 0x0081 with additionalCode 0x0004 gives "ErrorCode：129,
        /// AdditionalErrorCode：4".
        /// </summary>
        public string GetErrorMessage(ushort errorCode, ushort additionalCode)
        {
            string strError = string.Empty;

            var error = StandardDefinitionsParser_t.StandardErrors.FirstOrDefault(x => x.Code == errorCode && x.AdditionalCode == additionalCode);
            if (error != null)
                strError = error.Description.Value;
            else
            {
                if (errorCode == 0x0081)
                { 
                    switch (additionalCode)
                    {
                        case 0x0001:
                            strError = "Device not in IO-Link mode.";
                            break;
                        case 0x0002:
                            strError = "Device is not connected.";
                            break;
                        case 0x0003:
                            strError = "Device is doing IO-Link connection procedure and not finished.";
                            break;
                        default:
                            strError = $"Could not find the corresponding error code. ErrorCode：{errorCode}, AdditionalErrorCode：{additionalCode}";
                            break;
                    }
                }
                else
                { 
                    strError = $"Could not find the corresponding error code. ErrorCode：{errorCode}, AdditionalErrorCode：{additionalCode}";
                }
            }

            return strError;
        }

        /// <summary>
        /// Chooses the lookup by where the event came from: master events use a fixed table, device
        /// events use the IODD definitions. Any other IOLinkType throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public (IOLinkPortOnlineStatus, string) GetEventCodeInformation(IOLinkType iOLinkType, ushort eventCode)
        {
            switch (iOLinkType)
            {
                case IOLinkType.MASTER:
                    return GetEventCodeInformationIfDataFromMaster(eventCode);
                case IOLinkType.DEVICE:
                    return GetEventCodeInformationIfDataFromDevice(eventCode);
                default:
                    throw new ArgumentOutOfRangeException(nameof(iOLinkType));
            }
        }

        /// <summary>
        /// A fixed mapping from master event codes to a port status and the matching text constant.
        /// Code 0x0000 is handled the same as 0xFF21 and is the only OK result. An unlisted code
        /// becomes WARN with its decimal value as text, so 0x1234 gives "4660".
        /// </summary>
        public (IOLinkPortOnlineStatus, string) GetEventCodeInformationIfDataFromMaster(ushort eventCode)
        {
            switch (eventCode)
            {
                case 0x8CA0:
                   return (IOLinkPortOnlineStatus.WARN, IOLinkPortEventCode.EventCode_8CA0);
                case 0x8CA1:
                   return (IOLinkPortOnlineStatus.WARN, IOLinkPortEventCode.EventCode_8CA1);
                case 0x8CA2:
                   return (IOLinkPortOnlineStatus.WARN, IOLinkPortEventCode.EventCode_8CA2);
                case 0x8CA3:
                   return (IOLinkPortOnlineStatus.WARN, IOLinkPortEventCode.EventCode_8CA3);
                case 0x8CA4:
                   return (IOLinkPortOnlineStatus.ERROR, IOLinkPortEventCode.EventCode_8CA4);
                case 0x8CA5:
                   return (IOLinkPortOnlineStatus.WARN, IOLinkPortEventCode.EventCode_8CA5);
                case 0x8CA6:
                   return (IOLinkPortOnlineStatus.ERROR, IOLinkPortEventCode.EventCode_8CA6);
                case 0x8CA7:
                   return (IOLinkPortOnlineStatus.WARN, IOLinkPortEventCode.EventCode_8CA7);
                case 0x8CA8:
                   return (IOLinkPortOnlineStatus.ERROR, IOLinkPortEventCode.EventCode_8CA8);
                case 0x8CA9:
                   return (IOLinkPortOnlineStatus.WARN, IOLinkPortEventCode.EventCode_8CA9);
                case 0x8CAA:
                   return (IOLinkPortOnlineStatus.WARN, IOLinkPortEventCode.EventCode_8CAA);
                case 0x8CAB:
                   return (IOLinkPortOnlineStatus.WARN, IOLinkPortEventCode.EventCode_8CAB);
                case 0x8CAC:
                   return (IOLinkPortOnlineStatus.ERROR, IOLinkPortEventCode.EventCode_8CAC);
                case 0x8CAD:
                   return (IOLinkPortOnlineStatus.WARN, IOLinkPortEventCode.EventCode_8CAD);
                case 0x8CAE:
                   return (IOLinkPortOnlineStatus.ERROR, IOLinkPortEventCode.EventCode_8CAE);
                case 0x0000:
                case 0xFF21:
                    return (IOLinkPortOnlineStatus.OK, IOLinkPortEventCode.EventCode_FF21);
                case 0xFF22:
                    return (IOLinkPortOnlineStatus.WARN, IOLinkPortEventCode.EventCode_FF22);
                case 0xFF23:
                    return (IOLinkPortOnlineStatus.WARN, IOLinkPortEventCode.EventCode_FF23);
                case 0xFF24:
                    return (IOLinkPortOnlineStatus.WARN, IOLinkPortEventCode.EventCode_FF24);
                case 0xFF25:
                    return (IOLinkPortOnlineStatus.WARN, IOLinkPortEventCode.EventCode_FF25);
                default:
                    return (IOLinkPortOnlineStatus.WARN, eventCode.ToString());
            }
        }

        /// <summary>
        /// A zero code means no event, and it gives the same OK result as the master table.
        /// Otherwise the standard IODD events are searched first and then the device's own IODD
        /// events. If neither matches, the result is WARN with the decimal code.
        /// </summary>
        public (IOLinkPortOnlineStatus, string) GetEventCodeInformationIfDataFromDevice(ushort eventCode)
        {
            if (eventCode == 0x0000)
            {
                return (IOLinkPortOnlineStatus.OK, IOLinkPortEventCode.EventCode_FF21);
            }
            var standardEventCollection = TEConcept.IOLink.IODD.StandardDefinitionsParser_t.StandardEvents;
            if (standardEventCollection.Any())
            {
                foreach (var standardEvent in standardEventCollection)
                {
                    // For a matching standard entry: a null Value gives WARN. A null Name gives
                    // the status from EventType with the bare code as text. A Name with a null
                    // Description is skipped, so the search moves on to later standard entries and
                    // then to the device events.
                    if (standardEvent.Key.Equals(eventCode))
                    {
                        if (standardEvent.Value != null)
                        {
                            if (standardEvent.Value.Name != null)
                            {
                                if (standardEvent.Value.Description == null)
                                    continue;
                                // Only an event of type ERROR gives ERROR status. Every other
                                // event type is reported as WARN.
                                return ((standardEvent.Value.EventType == EventType.ERROR ? IOLinkPortOnlineStatus.ERROR : IOLinkPortOnlineStatus.WARN),
                                    standardEvent.Value.Name.Value + " - " + standardEvent.Value.Description.Value);
                            }
                            return ((standardEvent.Value.EventType == EventType.ERROR ? IOLinkPortOnlineStatus.ERROR : IOLinkPortOnlineStatus.WARN),
                                eventCode.ToString());
                        }
                        return (IOLinkPortOnlineStatus.WARN, eventCode.ToString());
                    }
                }
            }
            // The device-specific events defined in the loaded IODD are searched only after no
            // standard event has produced a result.
            var eventCollection = IoddModel.EventCollection;
            if (eventCollection.Events.Any())
            {
                foreach (var _event in eventCollection.Events)
                {
                    if (_event.Code.Equals(eventCode))
                    {
                        return ((_event.EventType == EventType.ERROR ? IOLinkPortOnlineStatus.ERROR : IOLinkPortOnlineStatus.WARN),
                            _event.Name.Value + " - " + _event.Description.Value);
                    }
                }
            }
            return (IOLinkPortOnlineStatus.WARN, eventCode.ToString());
        }

        /// <summary>
        /// Records the answer in the IODD model first, then tells the matching flat-list parameter
        /// (same index and subindex) that its value changed. Any exception from either step is
        /// returned as a failed MyResult with the full exception text instead of being thrown.
        /// </summary>
        public MyResult SetIsduAnswer(ushort index, ushort subindex, IsduResponse isduResponse, byte[] data, ushort errorCode, ushort additionalCode)
        {
            try
            {
                IoddModel.SetIsduAnswer(index, subindex, isduResponse, data, errorCode, additionalCode);
                var ioddParameter = AllParameterList.FirstOrDefault(x => x.Index == index && x.Subindex == subindex);
                if (ioddParameter != null)
                    ioddParameter.ValueChangeNotify();
            }
            catch (Exception e)
            {
                return new MyResult { Result = false, ErrorMessage = e.ToString() };
            }
            return new MyResult { Result = true };
        }
        #endregion
        #region Private Method
        /// <summary>
        /// Walks the menus for the SERVICE role. Each root gets parent id 0, and its expandable
        /// children are added depth-first by AddParameter. A parent is always added before its
        /// children, so a parent ID is always in the list before anything points to it.
        /// </summary>
        void GetAllParameterList()
        {
            _allParameterList = new List<IoddParameter>();
            var modelRootList = IoddModel.BuildMenuRole(UserRole.SERVICE);
            foreach (var modelRoot in modelRootList)
            {
                IoddParameter parameter = new IoddParameter(modelRoot,0);
                _allParameterList.Add(parameter);
                if (((ITreeElement)modelRoot).CanExpand())
                {
                    AddParameter(modelRoot.Childs(),parameter.ID);
                }
            }   
        }


        /// <summary>
        /// A read-only child also gets its backing variable added once, found by index and
        /// deduplicated by name, as an extra node. That node becomes the parent of this child only,
        /// and later siblings keep parentId as their parent.
        /// </summary>
        void AddParameter(List<AbstractModelBase_t> childList,int parentId)
        {
            // childParentId starts again from parentId for each child. A variable node found for
            // one read-only child therefore never becomes the parent of that child's siblings.
            foreach (var child in childList)
            {
                int childParentId = parentId;
                // Variable需額外新增一個非Only Read資料於Parameter 當作變數區
                if(child is AbstractParameterBase_t abstractParameterBase_T && abstractParameterBase_T.GetAccessRights() == Access.READ)
                {
                    // GetIndex throws NotSupportedException for node types it does not list, so
                    // any read-only parameter reaching this point must be a button, variable,
                    // record item, array item or menu.
                    var index = GetIndex(abstractParameterBase_T);
                    var variable = IoddModel.VariableCollection.Variables.FirstOrDefault(x => x.Index == index);
                    if (variable != null)
                    {
                        // Matching is by display name across the whole list built so far, not just
                        // this branch. A second read-only child with the same variable name reuses
                        // the first variable node as its parent.
                        var same = _allParameterList.FirstOrDefault(x => x.Name == variable.Name.Value);
                        if (same == null)
                        {
                            IoddParameter ioddParameter = new IoddParameter(variable, parentId);
                            childParentId = ioddParameter.ID; 
                            _allParameterList.Add(ioddParameter);
                        }
                        else
                        {
                            childParentId = same.ID;
                        }
                    }
                }
                
                // The child is added after its optional variable node and before its own children,
                // which keeps the parent-before-child order of the flat list.
                IoddParameter parameter = new IoddParameter(child, childParentId);
                _allParameterList.Add(parameter);
                var iTreeElement = (ITreeElement)child;
                if (iTreeElement.CanExpand())
                {
                    AddParameter(iTreeElement.Childs(),parameter.ID);
                }
            }
        }

        /// <summary>
        /// Returns the ISDU index of the node, or -1 for a menu, which has no index. For a record
        /// item it also calls GetRecordItemVariable after reading the index. Any type not listed
        /// throws.
        /// </summary>
        int GetIndex(AbstractModelBase_t abstractModelBase)
        {
            int index = -1;
            switch (abstractModelBase)
            {
                case ButtonModel_t modelButton when abstractModelBase is ButtonModel_t:
                    index = modelButton.Index;
                    break;
                case VariableModel_t modelVariable when abstractModelBase is VariableModel_t:
                    index = modelVariable.Index;
                    break;
                case RecordItemModel_t modelRecord when abstractModelBase is RecordItemModel_t:
                    index = modelRecord.Index;
                    modelRecord.GetRecordItemVariable();
                    break;
                case ArrayItemModel_t modelArray when abstractModelBase is ArrayItemModel_t:
                    index = modelArray.Index;
                    break;
                case MenuModel_t _ when abstractModelBase is MenuModel_t:
                    break;
                default:
                    throw new NotSupportedException();
            }
            return index;
        }

        /// <summary>
        /// Returns only leaf entries (no children) whose ValueState is Writeable or Changed. Menus
        /// and other grouping nodes are never part of the result. An empty parameter list gives an
        /// empty result.
        /// </summary>
        List<IoddParameter> GetModifiedParameterList()
        {
            List<IoddParameter> modifiedParameterList = new List<IoddParameter>();
            if (!_allParameterList.Any())
                return modifiedParameterList;
            foreach (var parameter in _allParameterList)
            {
                if (!parameter.HasChild)
                {
                    if(parameter.ValueState == ValueState.Writeable || parameter.ValueState == ValueState.Changed)
                        modifiedParameterList.Add(parameter);
                }
            }
            return modifiedParameterList;
        }

        /// <summary>
        /// The conditional variables are initialized here, before GetAllParameterList and
        /// InitializeProcessData. Those two read the variable collection, including the process
        /// data condition, from this model.
        /// </summary>
        IOLinkDeviceDescription_t GetIoddModel(uint ioddDeviceId)
        {
            var model = DiaReader.GetIOLinkDeviceDescriptionByIoddDeviceId(ioddDeviceId);
            //Initialize ConditionalVariable
            model.VariableCollection.InitializeConditionalVariables();
            return model;
        }

        #endregion
        #region IIOLinkDeviceProcessData
        /// <summary>
        /// Created in each constructor before InitializeProcessData, which clears these and refills
        /// them. Both keep the same instance afterwards; only their ProcessDataList contents are
        /// replaced.
        /// </summary>
        public ProcessData Input { get; protected set; }
        public ProcessData Output { get; protected set; }
        /// <summary>
        /// Invoked only after UpdateProcessDataListIfParameterValueChanged has rebuilt both lists.
        /// A failed rebuild does not raise it.
        /// </summary>
        public Action ProcessDataChangedNotfied { set; get; }
        /// <summary>
        /// The Id of the process data layout now in use. It is set by InitializeProcessData or by a
        /// condition change, and it is part of the checksum.
        /// </summary>
        public string ProcessDataId { get; private set; }
        public void SetProcessDataInData(byte[] data)
        {
            // Passes the raw input bytes to the Input process data, which decodes them into its
            // entries.
            Input.SetValue(data);
        }
        public void SetProcessDataOutData(byte[] data)
        {
            return; //無輸出區資料
        }

        /// <summary>
        /// Removes the delegate that InitializeProcessData put on the condition parameter, so the
        /// parameter no longer calls back into this device. When no condition parameter was found,
        /// the field is null and nothing is done.
        /// </summary>
        public void Dispose()
        {
            if (_conditionIoddParameter != null)
                _conditionIoddParameter.ProcessDataIdChangedNotify -= _updateProcessDataListIfParameterValueChanged;
        }
        #endregion

        #region UploadDevice
        /// <summary>
        /// All boolean entries of one direction are folded into one tag on the first boolean entry.
        /// For example, three one-bit booleans give TagLength 3, "ARRAY [3] OF BOOL", and the
        /// address "INXX" + start + ".0". Every other entry gets its own tag, sized and typed from
        /// its bit length.
        /// </summary>
        public void SetTagInfo()
        {
            if (Input.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                int _totalBoolLength = Input.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Input.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
                boolItem.TagLength = _totalBoolLength; ;
                boolItem.TagDataType = $"ARRAY [{_totalBoolLength}] OF BOOL";
                // The ".0" suffix marks the bit-0 start of the folded array. LoadTagFromFile
                // rebuilds exactly this string to match saved tags, so both formats must change
                // together.
                boolItem.TagAddress = DataType.INXX.ToString() + boolItem.PlcAddress.StartValue.ToString() + ".0";
            }
            foreach (var data in Input.ProcessDataList)
            {
                if (data.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    data.TagLength = data.BitLength;
                    data.TagDataType = data.BitLength.ConvertBitLengthToIspTagDataType();
                    // Non-boolean addresses have no bit suffix. This is also the key
                    // LoadTagFromFile looks up.
                    data.TagAddress = DataType.INXX.ToString() + data.PlcAddress.StartValue.ToString();
                }
            }
            // The output side applies the same folding and addressing rules as the input side,
            // including the same "INXX" address prefix.
            if (Output.ProcessDataList.Any(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN))
            {
                int _totalBoolLength = Output.ProcessDataList.Where(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Output.ProcessDataList.FirstOrDefault(x => x.DataType == IoddDescription.DATA_TYPE_BOOLEAN);
                boolItem.TagLength = _totalBoolLength;
                boolItem.TagDataType = $"ARRAY [{_totalBoolLength}] OF BOOL";
                boolItem.TagAddress = DataType.INXX.ToString() + boolItem.PlcAddress.StartValue.ToString() + ".0";
            }
            foreach (var data in Output.ProcessDataList)
            {
                if (data.DataType != IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    data.TagLength = data.BitLength;
                    data.TagDataType = data.BitLength.ConvertBitLengthToIspTagDataType();
                    data.TagAddress = DataType.INXX.ToString() + data.PlcAddress.StartValue.ToString();
                }
            }
        }

        /// <summary>
        /// Writes one INI section per tag that has a name or a comment. Named tags use the running
        /// tagCount as the section name; unnamed tags with only a comment use "NoName_" plus
        /// noTagNameCount. Both counters are shared references that are increased here, so several
        /// devices can write into one file without section clashes.
        /// </summary>
        public void SaveTagToFile(Ini ini, string location, ReferenceInt tagCount, ReferenceInt noTagNameCount, Guid targetGuid)
        {
            foreach (var item in Input.ProcessDataList)
            {
                ITag data = item;
                if (data != null)
                {
                    // A tag with neither a name nor a comment is not written at all. Such a tag
                    // also uses up no counter value.
                    if (!string.IsNullOrWhiteSpace(data.TagName) || !string.IsNullOrWhiteSpace(data.TagComment))
                    {
                        if (string.IsNullOrWhiteSpace(data.TagName))
                        {
                            string totalLocation = location + " Description: " + data.TagDescription;
                            SaveToFile("NoName_" + noTagNameCount.Value, data, totalLocation);
                            noTagNameCount.Value++;
                        }
                        else
                        {
                            string totalLocation = location + " Description: " + data.TagDescription;
                            SaveToFile(tagCount.Value.ToString(), data, totalLocation);
                            tagCount.Value++;
                        }
                    }
                }
            }
            
            // Output tags are written after input tags and continue the same two counters.
            foreach (var item in Output.ProcessDataList)
            {
                ITag data = item;
                if (data != null)
                {
                    if (!string.IsNullOrWhiteSpace(data.TagName) || !string.IsNullOrWhiteSpace(data.TagComment))
                    {
                        if (string.IsNullOrWhiteSpace(data.TagName))
                        {
                            string totalLocation = location + " Description: " + data.TagDescription;
                            SaveToFile("NoName_" + noTagNameCount.Value, data, totalLocation);
                            noTagNameCount.Value++;
                        }
                        else
                        {
                            string totalLocation = location + " Description: " + data.TagDescription;
                            SaveToFile(tagCount.Value.ToString(), data, totalLocation);
                            tagCount.Value++;
                        }
                    }
                }
            }

            // TagLocation is the caller's location with the tag description appended. Only the
            // text before the first '/' of the data type string is stored.
            void SaveToFile(string section, ITag tag, string totalLocation)
            {
                ini.WriteString(section, "TagName", tag.TagName);
                ini.WriteString(section, "TagComment", tag.TagComment);
                ini.WriteString(section, "TagType", tag.TagType.ToString());
                ini.WriteString(section, "TagDataType", tag.TagDataType.ToString().Split('/').First());
                ini.WriteString(section, "TagLength", tag.TagLength.ToString());
                ini.WriteString(section, "TagAddress", tag.TagAddress);
                ini.WriteString(section, "TagDescription", tag.TagDescription);
                ini.WriteString(section, "TagLocation", totalLocation);
                ini.WriteString(section, "TagGuid", tag.TagGuid.ToString());
                ini.WriteString(section, "TargetGuid", targetGuid.ToString());
            }
        }

        /// <summary>
        /// Restores name, comment and Guid by matching each saved TagInfo on its address string.
        /// The address is rebuilt the same way SetTagInfo builds it, so the folded boolean tag
        /// matches on the ".0" form. Entries with no saved match keep their current values.
        /// </summary>
        public void LoadTagFromFile(List<TagInfo> tagList)
        {
            //Input BOOL
            if (Input.ProcessDataList.Any(x => x.DataType == Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN))
            {
                int _totalBoolLength = Input.ProcessDataList.Where(x => x.DataType == Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Input.ProcessDataList.FirstOrDefault(x => x.DataType == Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN);
                // Only the first boolean entry, which carries the folded array tag, receives the
                // saved name. The other boolean entries are left as they are.
                TagInfo info = tagList.FirstOrDefault(x => x.TagAddress.Equals(DataType.INXX.ToString() + boolItem.PlcAddress.StartValue.ToString() + ".0"));
                if (info != null)
                {
                    boolItem.TagName = info.TagName;
                    boolItem.TagComment = info.TagComment;
                    boolItem.TagGuid = info.TagGuid;
                }
            }

            //Input except BOOL
            foreach (var data in Input.ProcessDataList)
            {
                if (data.DataType != Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    // Matching uses an exact, case-sensitive string comparison of the address.
                    TagInfo info = tagList.FirstOrDefault(x => x.TagAddress.Equals(DataType.INXX.ToString() + data.PlcAddress.StartValue.ToString()));
                    if (info != null)
                    {
                        data.TagName = info.TagName;
                        data.TagComment = info.TagComment;
                        data.TagGuid = info.TagGuid;
                    }
                }
            }

            //Output BOOL
            if (Output.ProcessDataList.Any(x => x.DataType == Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN))
            {
                int _totalBoolLength = Output.ProcessDataList.Where(x => x.DataType == Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Output.ProcessDataList.FirstOrDefault(x => x.DataType == Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN);
                TagInfo info = tagList.FirstOrDefault(x => x.TagAddress.Equals(DataType.INXX.ToString() + boolItem.PlcAddress.StartValue.ToString() + ".0"));
                if (info != null)
                {
                    boolItem.TagName = info.TagName;
                    boolItem.TagComment = info.TagComment;
                    boolItem.TagGuid = info.TagGuid;
                }
            }
            foreach (var data in Output.ProcessDataList)
            {
                if (data.DataType != Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    TagInfo info = tagList.FirstOrDefault(x => x.TagAddress.Equals(DataType.INXX.ToString() + data.PlcAddress.StartValue.ToString()));
                    if (info != null)
                    {
                        data.TagName = info.TagName;
                        data.TagComment = info.TagComment;
                        data.TagGuid = info.TagGuid;
                    }
                }
            }
        }

        /// <summary>
        /// 檢查Tag名稱是否重複
        /// </summary>
        /// <param name="tagGuid"></param>
        /// <param name="newName"></param>
        /// <returns>False為沒有重複</returns>
        public bool CheckTagNameDeplicate(Guid tagGuid, string newName)
        {
            // A tag is a duplicate only when it has a different Guid and the same name, ignoring
            // case. Renaming a tag to its own current name therefore is not reported. Returns true
            // on the first conflict, checking inputs before outputs.
            foreach (var item in Input.ProcessDataList)
            {
                ITag data = item;
                if (data != null)
                {
                    if (!data.TagGuid.Equals(tagGuid) && data.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            
            foreach (var item in Output.ProcessDataList)
            {
                ITag data = item;
                if (data != null)
                {
                    if (!data.TagGuid.Equals(tagGuid) && data.TagName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Clears names and comments on every entry of both directions. Guids, addresses and data
        /// types are kept.
        /// </summary>
        public void ClearAllTag()
        {
            foreach (var data in Input.ProcessDataList)
            {
                data.TagName = string.Empty;
                data.TagComment = string.Empty;
            }
            foreach (var data in Output.ProcessDataList)
            {
                data.TagName = string.Empty;
                data.TagComment = string.Empty;
            }
        }

        /// <summary>
        /// Names tags in the order: input boolean array tag, other inputs, output boolean array
        /// tag, other outputs. Since AutoCorrectTagName may depend on names given earlier, this
        /// order can affect the result.
        /// </summary>
        public void SetDefaultName(string name, bool skipAlreadyExist, Func<Guid, string, string> AutoCorrectTagName)
        {
            if (Input.ProcessDataList.Any(x => x.DataType == Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN))
            {
                int _totalBoolLength = Input.ProcessDataList.Where(x => x.DataType == Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Input.ProcessDataList.FirstOrDefault(x => x.DataType == Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN);
                if(boolItem != null)
                    SetDefaultTagName(boolItem, name);
            }
            foreach (var data in Input.ProcessDataList)
            {
                if (data.DataType != Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN)
                {
                    SetDefaultTagName(data, name);
                }
            }
            if (Output.ProcessDataList.Any(x => x.DataType == Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN))
            {
                int _totalBoolLength = Output.ProcessDataList.Where(x => x.DataType == Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN).Sum(x => x.BitLength);
                var boolItem = Output.ProcessDataList.FirstOrDefault(x => x.DataType == Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN);
                if(boolItem != null)
                    SetDefaultTagName(boolItem, name);
            }

            // The proposed name is the base name, an underscore and the tag description. The
            // caller's AutoCorrectTagName receives the tag's Guid and may return a changed name,
            // which is then stored. The comment is always cleared.
            void SetDefaultTagName(ITag tag, string oldName)
            {
                oldName = oldName + "_" + tag.TagDescription;
                var newName = AutoCorrectTagName(tag.TagGuid, oldName);
                tag.TagName = newName;
                tag.TagComment = string.Empty;

            }

            foreach (var data in Output.ProcessDataList)
            {
                if (data.DataType != Obledex.PLC.Define.Protocol.HWCONFIG.IOLink.IoddDescription.DATA_TYPE_BOOLEAN)
                { 
                    SetDefaultTagName(data, name);
                }
            }
        }


        /// <summary>
        /// Returns every entry, inputs first, then outputs, including boolean entries that are not
        /// the carrier of the folded tag.
        /// </summary>
        public List<ITag> GetAllTagList()
        {
            List<ITag> tagList = new List<ITag>();
            foreach (var item in Input.ProcessDataList)
            {
                tagList.Add(item);
            }
            foreach (var item in Output.ProcessDataList)
            {
                tagList.Add(item);
            }
            return tagList;
        }
        #endregion
        #region DeviceBase
        /// <summary>
        /// The parameter whose value chooses the process data layout. It is kept so Dispose can
        /// reach it.
        /// </summary>
        IoddParameter _conditionIoddParameter;
        /// <summary>
        /// The delegate stored on the condition parameter is kept in a field so that Dispose can
        /// remove the same instance.
        /// </summary>
        Action<string> _updateProcessDataListIfParameterValueChanged;

        /// <summary>
        /// With a process data condition, the layout is the one whose Id matches the condition
        /// parameter's current value. Without a condition, the first layout is used. Each failure
        /// logs a warning and returns early, which leaves Input and Output empty because they were
        /// cleared at the start.
        /// </summary>
        void InitializeProcessData()
        {
            //Get _processDataList
            Input.ProcessDataList.Clear();
            Output.ProcessDataList.Clear();
            var processDataLayoutList = IoddModel.BuildProcessDataLayouts();
            ProcessDataLayoutModel_t processDataLayout = null;

                // Needs AllParameterList to be built already, because the condition parameter is
                // looked up there by its index.
                var condition = IoddModel.VariableCollection.ProcessDataCondition;
                if (condition != null)
                {
                    var conditionIndex = condition.Index;
                    _conditionIoddParameter = null;
                    foreach (var conditionVariable in AllParameterList)
                    {
                        if(conditionVariable.IsConditionProcessDataParameter(conditionIndex))
                        {
                            _conditionIoddParameter = conditionVariable;
                            break;
                        }
                    }
                    if(_conditionIoddParameter == null)
                    {
                        Log.Write(Level.WARN, $"[IO-Link] Port{PortId}, {DeviceName}：Unable to find the corresponding parameter.");
                        return;
                    }
                    _updateProcessDataListIfParameterValueChanged = (value) => UpdateProcessDataListIfParameterValueChanged(value);
                    // From here on, a value change of this parameter calls
                    // UpdateProcessDataListIfParameterValueChanged with the new value.
                    _conditionIoddParameter.ProcessDataIdChangedNotify = _updateProcessDataListIfParameterValueChanged;
                    var processDataIdMyResult = GetProcessDataId(_conditionIoddParameter.FormattedValue.ToString());
                    if (!processDataIdMyResult.Result)
                    {
                    Log.Write(Level.WARN, processDataIdMyResult.ErrorMessage);
                    return;
                }
                string processDataId = processDataIdMyResult.ReturnValue;
                ProcessDataId = processDataId;
                processDataLayout = processDataLayoutList.FirstOrDefault(x => x.Id == processDataId);
                    if (processDataLayout == null)
                    {
                        Log.Write(Level.WARN, $"[IO-Link] Port{PortId}, {DeviceName}：Unable to find the corresponding process data.");
                        return;
                    }
                }
                else
                {
                    processDataLayout = processDataLayoutList.FirstOrDefault();
                    if(processDataLayout == null)
                    {
                    Log.Write(Level.WARN, $"[IO-Link] Port{PortId}, {DeviceName}：Unable to find the corresponding process data.");
                    return;
                    }
                    ProcessDataId = processDataLayout.Id;
                }
                // A layout may define only one direction. A missing model leaves that side's list
                // empty.
                if(processDataLayout.ProcessDataInModel != null)
                    Input.SetProcessDataList(DeviceRangeInOut.INPUT, processDataLayout.ProcessDataInModel);
                if(processDataLayout.ProcessDataOutModel != null)
                    Output.SetProcessDataList(DeviceRangeInOut.OUTPUT, processDataLayout.ProcessDataOutModel);

        }

        /// <summary>
        /// Takes the text inside the last pair of parentheses. For example, "Mode A (2)" splits
        /// into "Mode A ", "2" and "" and returns "2". A string with no parentheses, such as "2",
        /// is returned unchanged.
        /// </summary>
        string ExtractSingleValueFromString(string svalue)
        {
            // expand enum definitions
            var v = svalue.Split('(', ')');
            if (v.Length > 2)
                svalue = v[v.Length - 2]; // extract value from string
            return svalue;
        }

        /// <summary>
        /// Compares the extracted value with each process data item's condition value as text. The
        /// first match gives the layout Id. If nothing matches, a failed result with a log message
        /// naming the port and device is returned.
        /// </summary>
        MyResult<string> GetProcessDataId(string value)
        {
            value = ExtractSingleValueFromString(value);
            var answer = IoddModel.ProcessDataCollection.Items
                .FirstOrDefault(x => ((Condition_t)x.Condition).Value == value);
            if (answer == null)
            {
                return new MyResult<string>
                {
                    Result = false,
                    ErrorMessage = $"[IO-Link] Port{PortId}, {DeviceName}：Unable to find the corresponding process data id."
                };
            }
            return new MyResult<string>
            {
                Result = true,
                ReturnValue = answer.Id
            };
        }

        /// <summary>
        /// Clears both lists before looking up the new layout. A value with no matching layout
        /// therefore leaves the device with no process data entries and raises no change
        /// notification.
        /// </summary>
        void UpdateProcessDataListIfParameterValueChanged(string value)
        {
            Input.ProcessDataList.Clear();
            Output.ProcessDataList.Clear();
            var processDataIdMyResult = GetProcessDataId(value.ToString());
            if (!processDataIdMyResult.Result)
            {
                Log.Write(Level.WARN, processDataIdMyResult.ErrorMessage);
                return;
            }
            string processDataId = processDataIdMyResult.ReturnValue;
            ProcessDataId = processDataId;
            // Layouts are built again from the model on each change; they are not cached from
            // initialization.
            var processDataLayout = IoddModel.BuildProcessDataLayouts().FirstOrDefault(x => x.Id == processDataId);
            if (processDataLayout == null)
            {
                Log.Write(Level.WARN, $"[IO-Link] Port{PortId}, {DeviceName}：Unable to find the corresponding process data.");
                return;
            }
            if (processDataLayout.ProcessDataInModel != null)
                Input.SetProcessDataList(DeviceRangeInOut.INPUT, processDataLayout.ProcessDataInModel);
            if (processDataLayout.ProcessDataOutModel != null)
                Output.SetProcessDataList(DeviceRangeInOut.OUTPUT, processDataLayout.ProcessDataOutModel);
            ProcessDataChangedNotfied?.Invoke();
        }
        #endregion
        /// <summary>
        /// One-based port number derived from the zero-based index, so PortIndex 3 gives PortId 4.
        /// </summary>
        public override byte PortId { get { return (byte)(PortIndex + 1); } }
        public override byte PortIndex { get; }

        #region DeviceBase
        public override Guid Guid { get; set; }
        public override string DeviceName { get; }
        public string ProductId
        {
            get { return _productId; }
        }

        public Obledex.PLC.Define.Enum.IoddVersion Version
        {
            get { return IoddModel.DeviceBasicInfo.IoddVersion.ChangeToEnum<Obledex.PLC.Define.Enum.IoddVersion>(); }
        }

        public uint DeviceId
        {
            get { return IoddModel.DeviceBasicInfo.DeviceId; }
        }

        public uint VendorId
        {
            get { return IoddModel.DeviceBasicInfo.VendorId; }
        }

        public override IoLinkPortType PortType
        {
            get { return IoLinkPortType.IOLINK; }
        }

        /// <summary>
        /// This setter and the ones below store the value and then raise OnPropertyChanged with the
        /// property name.
        /// </summary>
        public override DIDOType DIDOType
        {
            get { 
                return _diDoType; 
            }
            set
            {
                _diDoType = value;
                OnPropertyChanged("DIDOType");
            }
        }

        public override OperatingMode OperatingMode
        {
            get { return _operatingMode; }
            set
            {
                _operatingMode = value;
                OnPropertyChanged("OperatingMode");
            }
        }

        public override PortCycle PortCycle
        {
            get { return _portCycle; }
            set
            {
                _portCycle = value;
                OnPropertyChanged("PortCycle");
            }
        }

        public override InspectionLevel InspectionLevel
        {
            get { return _inspectionLevel; }
            set
            {
                _inspectionLevel = value;
                OnPropertyChanged("InspectionLevel");
            }
        }

        public override DataStorage DataStorage
        {
            get { return _dataStorage; }
            set
            {
                _dataStorage = value;
                OnPropertyChanged("DataStorage");
            }
        }

        public override uint CycleTimeUs
        {
            get { return _cycleTimeUs; }
            set
            {
                _cycleTimeUs = value;
                OnPropertyChanged("CycleTimeUs");
            }
        }

        public override IOLinkPortOnlineStatus PortStatus
        {

            get
            {
                return _portStatus;
            }
            set
            {
                _portStatus = value;
                OnPropertyChanged("PortStatus");
            }

        }
        public override string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
                OnPropertyChanged("Comment");
            }
        }
        #endregion
        #region VariableDeclaration
        string _productId;
        OperatingMode _operatingMode;
        PortCycle _portCycle;
        DIDOType _diDoType;
        InspectionLevel _inspectionLevel;
        DataStorage _dataStorage;
        uint _cycleTimeUs;
        string _folderName;

        IOLinkPortOnlineStatus _portStatus;
        string _comment;
        #endregion

        #region Other Method
        /// <summary>
        /// clone devcie
        /// </summary>
        /// <returns></returns>
        public override IOLinkDeviceBase Clone()
        {
            return new IOLinkDeviceIsKnown(this);
        }

        /// <summary>
        /// Adds each setting multiplied by PortId, so the same settings on another port give a
        /// different sum. Every product is cast to ushort and the sum wraps: with PortId 2 and
        /// CycleTimeUs 40000, the term 80000 becomes 14464.
        /// </summary>
        public override ushort GetChecksum()
        {
            ushort checksum = 0;
            checksum += (ushort)(PortId * PortId);
            checksum += (ushort)(PortId * (int)OperatingMode);
            checksum += (ushort)(PortId * (int)PortCycle);
            checksum += (ushort)(PortId * (int)InspectionLevel);
            checksum += (ushort)(PortId * (int)DataStorage);
            checksum += (ushort)(PortId * (int)Version);
            checksum += (ushort)(PortId * (int)DIDOType);
            checksum += (ushort)(PortId * CycleTimeUs);
            checksum += (ushort)(PortId * VendorId);
            checksum += (ushort)(PortId * DeviceId);
            // Strings are included as the sum of their UTF-16 bytes. For example, "AB" gives
            // 65+0+66+0 = 131, and with PortId 2 that term adds 262.
            var productIdbyte = Encoding.Unicode.GetBytes(ProductId);
            checksum += (ushort)(PortId * productIdbyte.Sum(x => (int)x));
            var processDataIdbyte = Encoding.Unicode.GetBytes(ProcessDataId);
            checksum += (ushort)(PortId * processDataIdbyte.Sum(x => (int)x));
            // PLC address start and length are included only when that direction has address
            // bytes, so a device with no output data adds no output terms.
            if (Input.AddressByteFromInitial.Length != 0)
            {
                checksum += (ushort)(PortId * Input.AddressWordFromPlc.StartValue);
                checksum += (ushort)(PortId * Input.AddressWordFromPlc.Length);
            }
            if (Output.AddressByteFromInitial.Length != 0)
            {
                checksum += (ushort)(PortId * Output.AddressWordFromPlc.StartValue);
                checksum += (ushort)(PortId * Output.AddressWordFromPlc.Length);
            }

            return checksum;
        }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="portIndex">0-3</param>
        /// <param name="ioddDeviceId">iodddeviceId in dia</param>
        /// <param name="productId">productId from ioddue,Notice: the productId in dia is not the same</param>
        public IOLinkDeviceIsKnown(uint portIndex, uint ioddDeviceId, string productId)
        {
            this._productId = productId;
            IoddModel = GetIoddModel(ioddDeviceId);
            GetAllParameterList();
            PortIndex = (byte)portIndex;
            DeviceName = productId;
            _diDoType = DIDOType.NO_SPECIFIC;
            _operatingMode = OperatingMode.IOLINK_4;
            _portCycle = PortCycle.Cycle_5;
            _inspectionLevel = InspectionLevel.CompatibleCheck;
            _dataStorage = DataStorage.DISABLE;
            _cycleTimeUs = IoddModel.DeviceBasicInfo.MinCycleTime;
            _folderName = DiaReader.GetIoddFolderName(ioddDeviceId);
            _portStatus = IOLinkPortOnlineStatus.NONE;
            Input = new ProcessData(DeviceRangeInOut.INPUT);
            Output = new ProcessData(DeviceRangeInOut.OUTPUT);
            // Each new device gets a new random Guid.
            Guid = System.Guid.NewGuid();
            InitializeProcessData();
        }

        /// <summary>
        /// Copies the port settings through the property setters, so property change notifications
        /// are raised. Modified parameters are read from the source before anything else, then the
        /// IODD is looked up again by version, vendor id, device id and name. If that lookup fails,
        /// InvalidOperationException is thrown.
        /// </summary>
        public IOLinkDeviceIsKnown(IOLinkDeviceIsKnown deviceIsKnown)
        {
            this._productId = deviceIsKnown.DeviceName;
            this.PortIndex = deviceIsKnown.PortIndex;
            this.DeviceName = deviceIsKnown.DeviceName;
            this.DIDOType = deviceIsKnown.DIDOType;
            this.OperatingMode = deviceIsKnown.OperatingMode;
            this.PortCycle = deviceIsKnown.PortCycle;
            this.InspectionLevel = deviceIsKnown.InspectionLevel;
            this.DataStorage = deviceIsKnown.DataStorage;
            this.CycleTimeUs = deviceIsKnown.CycleTimeUs;
            this.PortStatus = deviceIsKnown.PortStatus;
            // The copy gets its own new Guid and does not keep the source's.
            Guid = System.Guid.NewGuid();

            var modifiedParameterList = deviceIsKnown.ModifiedParameterList;
            var ioddDeviceId = DiaReader.GetIoddDeviceId(deviceIsKnown.Version, deviceIsKnown.VendorId, deviceIsKnown.DeviceId, deviceIsKnown.DeviceName);
            if(!ioddDeviceId.Result)
                throw new InvalidOperationException();
            _folderName = DiaReader.GetIoddFolderName(ioddDeviceId.ReturnValue);
            // Like the other constructor, this path calls GetIoddModel, so
            // InitializeConditionalVariables is run on this model.
            IoddModel = GetIoddModel((uint)ioddDeviceId.ReturnValue);
            GetAllParameterList();
            // Replays the source's edited values onto the new model after the flat list exists and
            // before process data is initialized. The condition parameter's value, and so the
            // chosen layout, can therefore follow the source's edits.
            SetModifiedParameterList(modifiedParameterList);

            Input = new ProcessData(DeviceRangeInOut.INPUT);
            Output = new ProcessData(DeviceRangeInOut.OUTPUT);
            InitializeProcessData();
        }

        #endregion

    }

}
