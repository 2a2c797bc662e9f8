/*
 * Converts an AS node between its live rack and module objects and the saved project format, and
 * checks the hardware and data-exchange configuration. GetProjectVirtualRackInfoList writes the
 * racks in RackInfoList order, and LoadNodeProjectAndReturnMessage reads them back by the same
 * index: it updates the main module and group masters that already exist, creates every other
 * module, and gathers alert messages. CompileHardwareConfiguration counts modules across all racks
 * against node-wide limits and against each rack's right-side limit, and stores a result on every
 * module. Parser, CanSetRtu, AddRackInfo and ChangeGroupCountEvent build the first rack and add or
 * remove RTU racks, and every added rack is wired to call Compile when its modules change.
 */
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Network.DeviceBase;
using Obledex.PLC.Network.ProjectConverter;
using System;
using System.Collections.Generic;
using System.Linq;

using FunctionCardBoxSlot = Obledex.PLC.Define.Enum.FunctionCardBoxSlot;
using FunctionCardSlotType = Obledex.PLC.Define.Enum.FunctionCardSlotType;
using DeviceType = Obledex.PLC.ProjectFile.V0003.DeviceType;
using Obledex.PLC.Language;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Interface.ProjectConverter;
using ModulePosition = Obledex.PLC.Define.Enum.ModulePosition;
using Obledex.PLC.Common.Interface.DeviceBase;
using ModuleType = Obledex.PLC.Define.Enum.ModuleType;
using Obledex.PLC.Communication.AsSeries;
using Obledex.PLC.ProjectFile.V0003;
using Obledex.PLC.DescriptionFile.Manager;
using Obledex.PLC.Common.Communication;

namespace Obledex.PLC.Network.Structure
{
    /// <summary>
    /// AS系列的 NodeInfo 設計最為複雜。
    /// 
    /// -------------------
    /// 與其他系列設計比較
    /// -------------------
    /// 1. AS其實可以設計成和 AH差不多，亦即讓主模塊放在底下有RackInfo去描述，這樣可以簡化問題；
    ///    但如此一來 Network View的呈現無法那麼簡潔。目前而言 Network View提供的都是以 Rack為單位。
    /// 2. 設計 AS時，基本上是設計RTU進行調整，而不是直接去設計 AS的 NodeInfo。此外還去考慮到與現存運作
    ///    方式較為接近（因此沿用 GroupInfo)。
    /// 
    /// 
    /// -----------------------------
    /// 幾種結構及必須掌握的性質
    /// -----------------------------
    /// # RTU架構下 RackInfoList 與 VirtualRackInfoList的區別
    /// == RTU架構 ==
    ///   RackInfoList 設計只反映出 Main module與 RTU的結構；
    ///   VirtualRackInfoList設計除有反映出 RackInfoList的架構之外，還會描述實際上 moudule擺放的結構；
    /// 
    /// == profile ==
    /// 比如概念上，我們會規劃為 RackInfoList為一個 RackInfo，然後在裡面的 GroupInfo放入主模塊；
    /// 而在 （沒有）使用 RTU下，還是屬於 RackInfoList為一個 RackInfo，然後在裡面的 GroupInfo放入主模塊；
    /// 由 Network View觀點來看都是一個 Rack；原因是使用方式並沒有差異。
    /// 不過若是有使用 RTU而會具有 2 ~ N RackInfo，而每個 RackInfo內都會有主模塊，是為 RackInfoList。
    /// 這與使用方式的差異，故可以分開理解。這樣的差異應該跟客戶使用方式比較吻合。
    /// 另外一點是有使用 RTU架構造成說 RackInfoList與實際上 module配置的架構有所不同，所以保留了 VirtualRackInfoList
    /// 的觀念，所以 VirtualRackInfoList上其實已經是實際的結構，可直接拿來顯示或輸出
    /// </summary>
    internal partial class NodeInfo_AS : NodeInfoBase
    {
        /// <summary>
        /// Builds the saved form of the node from its identity fields and the rack list from
        /// GetProjectVirtualRackInfoList; IsNeedRack is always false for this node.
        /// </summary>
        public override ProjectNode GetProjectNode()
        {
            var virtualRackInfoList = this.GetProjectVirtualRackInfoList();

            return new ProjectNode
            {
                Guid = this.Id,
                Name = this.Name,
                IsMaster = this.IsMaster,
                IsNeedRack = false,
                Remark = this.Remark,
                HostDevice = this.HostDevice,
                VirtualRackInfoList = virtualRackInfoList
            };
        }


        /// <summary>
        /// Emits one ProjectVirtualRack per entry of RackInfoList, in list order;
        /// LoadNodeProjectAndReturnMessage maps saved racks back onto existing racks by this same
        /// position, so the order must be kept.
        /// </summary>
        public List<ProjectVirtualRack> GetProjectVirtualRackInfoList()
        {
            var list = new List<ProjectVirtualRack>();

            foreach (var rackInfo in RackInfoList)
            {
                var moduleInfoList = new List<ProjectModule>();
                foreach (var module in rackInfo.GetModuleInfoList())
                {
                    var paramValues = new List<ProjectDdfParameterValue>();
                    // Only parameters whose value differs from Default, or that carry at least one
                    // non-blank user comment, are written, so an untouched parameter takes its
                    // default again when the project is loaded.
                    foreach (var ddfParam in module.Modulebase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList)
                    {
                        // A null comment list, or one holding only blank or whitespace strings,
                        // counts as having no comment.
                        bool hasComment = ddfParam.UserComments != null && ddfParam.UserComments.Any(x => !string.IsNullOrWhiteSpace(x));
                        //有改過才匯出
                        if (ddfParam.GetValue() != ddfParam.Default || hasComment)
                        {
                            // Copies the comments into a fresh array; a null list gives an empty
                            // array, so the saved object never holds null comments.
                            var userComments = new string[ddfParam.UserComments?.Count ?? 0];
                            for (int i = 0; i < userComments.Length; i++)
                            {
                                userComments[i] = ddfParam.UserComments[i];
                            }

                            var paramObject = new ProjectDdfParameterValue
                            {
                                Param_N = ddfParam.Param_N,
                                Value = ddfParam.Value,
                                UserComments = userComments
                            };
                            paramValues.Add(paramObject);
                        }
                    }

                    var dataExchangeList = new List<ProjectDdfDataExchange>();
                    // Sorting by Id gives a stable saved order whatever the list order is; each
                    // entry is converted by GetLatestProjectDdfDataExchange.
                    foreach (var dataExchange in module.Modulebase.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList
                        .OrderBy(x => x.Id))
                    {
                        dataExchangeList.Add(this.GetLatestProjectDdfDataExchange(dataExchange));
                    }

                    // Each saved module keeps its sync id, role flags, Guid, DDF version, product
                    // code, device range, parameters and data exchanges; IsPowerModule is derived
                    // from DetailModuleType and decides on load whether the module goes to the
                    // front or the tail of the rack.
                    var moduleObject = new ProjectModule
                    {
                        SyncId = module.SyncId,

                        IsGroupMaster = module.IsGroupMaster,
                        IsMainModule = module.IsMainModule,
                        IsMasterNode = module.IsMasterNode,

                        HostDevice = module.HostDevice,

                        Guid = module.Modulebase.Id,
                        Name = module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Name,
                        Comment = module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Comment,

                        DdfVersion = module.Modulebase.FieldBus.HardwareConfiguration.CurrentDdfVersion,

                        ProdCode = module.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode,
                        DeviceRange = this.GetProjectDeviceRange(module.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange),

                        IoLinkMaster = this.GetProjectIoLinkMaster(module.Modulebase.FieldBus.HardwareConfiguration as IIoLinkInfo),

                        Enable = module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Enabled,
                        IsPowerModule = module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.POWER_MODULE,

                        DdfParameterValues = paramValues,

                        DdfDataExchangeList = dataExchangeList
                    };
                    moduleInfoList.Add(moduleObject);
                }

                // The rack keeps its Guid, name, position and the start addresses of its X, Y and
                // D device ranges, which the load step writes back onto the matching rack.
                var rack = new ProjectVirtualRack
                {
                    Guid = rackInfo.Id,
                    Name = rackInfo.Name,
                    Position = rackInfo.Position,
                    DeviveRangeStartAddressTypeX = rackInfo.DeviveRangeStartAddressTypeX,
                    DeviveRangeStartAddressTypeY = rackInfo.DeviveRangeStartAddressTypeY,
                    DeviveRangeStartAddressTypeD = rackInfo.DeviveRangeStartAddressTypeD,
                    ModuleInfoList = moduleInfoList
                };
                list.Add(rack);
            }

            return list;
        }


        /// <summary>
        /// Returns an empty string for an unknown rack id. The main-module rack uses ShowName as it
        /// is; any other rack adds its position in GetAllRackId, so the rack at index 2 gives
        /// "ShowName_2".
        /// </summary>
        public override string GetRackName(Guid rackId)
        {
            VirtualRack rack = this.GetRackInfoByRackId(rackId);
            if (rack == null)
            {
                return string.Empty;
            }

            int index = this.GetAllRackId().ToList().IndexOf(rackId);
            if (this.IsMainModuleRack(rackId))
            {
                return rack.ShowName;
            }

            return $"{rack.ShowName}_{index}";
        }


        /// <summary>
        /// Same naming rule as GetRackName, but the index comes from RackInfoList.IndexOf. The rack
        /// is not checked for null here, so rackId must name an existing rack.
        /// </summary>
        public override string GetNodeName(Guid rackId)
        {
            VirtualRack virtualRack = this.GetRackInfoByRackId(rackId);
            string nodeName = string.Empty;
            int nodeIndex = this.RackInfoList.IndexOf(virtualRack);

            if (virtualRack.IsMainModuleGroup())
            {
                nodeName = virtualRack.ShowName;
            }
            else
            {
                nodeName = $"{virtualRack.ShowName}_{nodeIndex}";
            }

            return nodeName;
        }


        /// <summary>
        /// Writes the IODD description file of every module reached from each rack's main module in
        /// the Append direction into the given folder.
        /// </summary>
        public override void SaveAttachDescriptionFile(string descriptionFileFolderPath)
        {
            var rackInfoList = this.GetRackInfoList();

            foreach (var rackInfo in rackInfoList)
            {
                // The helper returns null when its traversal fails, so every rack must have a main
                // module it can walk from.
                var moduleInfoList = this.GetModuleInfoListByDirection(rackInfo.Id, AppendDirection.Append);
                foreach (var module in moduleInfoList)
                {
                    this.SaveIoddDescriptionFile(module.Modulebase, descriptionFileFolderPath);
                }
            }
        }
        /// <summary>
        /// Reuses the racks and the main and group-master modules that already exist and adds every
        /// other module. Alerts for unknown devices and IO-Link problems are returned instead of
        /// stopping the load; modules that cannot be added are logged and skipped.
        /// </summary>
        public override List<string> LoadNodeProjectAndReturnMessage(ProjectNode nodeProject, Func<IDdfParameterValue, bool> confirmLoadModuleParam)
        {
            this.Id = nodeProject.Guid;
            this.Remark = nodeProject.Remark;

            var alertSet = new List<string>();

            foreach (var projectRack in nodeProject.VirtualRackInfoList)
            {
                // Saved rack i is mapped onto existing rack i, so the node must already hold at
                // least as many racks as the project lists.
                int rackIndex = nodeProject.VirtualRackInfoList.IndexOf(projectRack);
                var rackInfo = this.GetRackInfoList().ToList()[rackIndex];
                // The rack takes the saved Guid first, so the lookups below by rackId, such as the
                // group master and the added modules, use the project's id.
                rackInfo.Id = projectRack.Guid;
                var rackId = rackInfo.Id;
                rackInfo.DeviveRangeStartAddressTypeD = projectRack.DeviveRangeStartAddressTypeD;
                rackInfo.DeviveRangeStartAddressTypeY = projectRack.DeviveRangeStartAddressTypeY;
                rackInfo.DeviveRangeStartAddressTypeX = projectRack.DeviveRangeStartAddressTypeX;

                foreach (var module in projectRack.ModuleInfoList)
                {
                    // Each saved module takes one of three paths: the main module and the group
                    // master already exist and are updated in place, and any other module is
                    // created and then filled in.
                    if (module.IsMainModule)
                    {
                        // The main module is node-wide, not per rack; if there is none, the saved
                        // entry is skipped.
                        var mainModuleBase = this.GetMainModuleBase();
                        if (mainModuleBase == null)
                        {
                            continue;
                        }

                        this.SetDeviceRange(module, mainModuleBase);

                        mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = module.Comment;
                        // The DDF version is changed before SetParameter and SetDataExchange, so
                        // the saved values are applied after the version switch.
                        mainModuleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(module.DdfVersion);

                        this.SetParameter(module, mainModuleBase, confirmLoadModuleParam);
                        this.SetDataExchange(module, mainModuleBase);
                        // An empty saved Guid keeps the module's current Id.
                        if (module.Guid != default(Guid))
                        {
                            mainModuleBase.Id = module.Guid;
                        }
                        mainModuleBase.SyncId.Value = module.SyncId.Value;

                        //因RTU台數有修改，需同步主模塊 function card box 內的的 RTU card
                        int currRackRTU_count = nodeProject.VirtualRackInfoList.Count - 1;
                        int mainModuleBase_RTU_count;
                        mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.GetRemoteModuleCount(out mainModuleBase_RTU_count);
                        // The function card box is updated only when RTUs are in use and the main
                        // module's current count differs. It then gets an RTU_2 card on slot 1 and
                        // the new remote count.
                        if (currRackRTU_count > 0 && //0為沒開RTU功能
                            mainModuleBase_RTU_count != currRackRTU_count)
                        {
                            var portId = mainModuleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.Slot_1);
                            mainModuleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.AddFunctionCardSlot(portId, FunctionCardSlotType.RTU_2);
                            //目前工作模式預設是 Master。因沒有 UI介面，也看不出該參數。Slave setting代碼見"_64_SlaveSetting"，先設計起來。
                            mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.GetWorkingModeParameterNo();
                            mainModuleBase.FieldBus.HardwareConfiguration.RtuBehavior.SetRemoteModuleCount(currRackRTU_count);
                        }

                    }
                    else if (module.IsGroupMaster)
                    {
                        // Looked up by rackId, which now holds the saved rack Guid.
                        var groupMasterModuleBase = this.GetGroupMasterModuleBase(rackId);
                        if (groupMasterModuleBase == null)
                        {
                            continue;
                        }

                        this.SetDeviceRange(module, groupMasterModuleBase);

                        groupMasterModuleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment = module.Comment;
                        groupMasterModuleBase.FieldBus.HardwareConfiguration.ChangeDdfVersion(module.DdfVersion);

                        this.SetParameter(module, groupMasterModuleBase, confirmLoadModuleParam);
                        this.SetDataExchange(module, groupMasterModuleBase);
                        if (module.Guid != default(Guid))
                        {
                            groupMasterModuleBase.Id = module.Guid;
                        }
                        groupMasterModuleBase.SyncId.Value = module.SyncId.Value;
                    }

                    //此設計部單純只有Name, ProdCode, DeviceRange, ConfigurationType這四個Project Attribute，
                    //目的除了是為了讓AS GroupInfo，甚至是未來SE系列等使用的外，一個主要因素是因為傳統包了非常多的Option Class，
                    //將來要擴充會變得困難，故此利用乾淨的數個Class(ex. ModuleInfo, IModuleInfo ,ModuleBase)去盡量推薦設計(詳見ModuleBase.cs)
                    if (!module.IsMainModule && !module.IsGroupMaster)
                    {
                        // The id stays -1 when the product code cannot be resolved;
                        // IsUnknownDevice is then asked about the id that was used.
                        int diaDeviceId = -1;
                        var result = DiaReader.GetDiaDeviceIdByProdCode(module.ProdCode);
                        if (result.Result)
                        {
                            diaDeviceId = (int)result.ReturnValue;
                        }
                        MyResult<Guid> addModuleResult = null;
                        // Power modules are placed at the front of the rack and all others are
                        // appended at the tail in saved order, so the saved sequence of non-power
                        // modules is rebuilt as written.
                        if (module.IsPowerModule)
                        {
                            addModuleResult = this.AddModuleToFront(rackId, diaDeviceId, true);
                        }
                        else
                        {
                            addModuleResult = this.AddModuleToTail(rackId, diaDeviceId, true, module.Name);
                        }

                        // A failed add is only logged as a warning; the rest of the rack still
                        // loads.
                        if (!addModuleResult.Result)
                        {
                            Obledex.PLC.Common.Logger.Log.Write(Level.Warn, addModuleResult.ErrorMessage);
                            continue;
                        }

                        var addedModuleInfo = this.GetModuleInfo(addModuleResult.ReturnValue);
                        // For an unknown device the alert names the rack from GetRackName, the
                        // slot index from GetModuleLocation and the saved module name.
                        if (DiaReader.IsUnknownDevice(diaDeviceId))
                        {
                            //Name	發生 <target name>裝置的 <location> 處有開啟未知的模組：<module name>的問題。
                            //將相應模組名稱及位置註明於訊息文字中顯示供使用者知悉
                            this.GetModuleLocation(addedModuleInfo.Modulebase, out int rackNo, out int slotIndex);
                            alertSet.Add(string.Format(Message.UnknownDeviceNameInfo, GetRackName(rackId), slotIndex, module.Name));
                        }

                        // Unlike the main module and group master paths, this path also restores
                        // the Enabled flag and the IO-Link settings.
                        if (!addedModuleInfo.IsMainModule)
                        {
                            this.SetDeviceRange(module, addedModuleInfo.Modulebase);

                            addedModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Comment = module.Comment;
                            addedModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Enabled = module.Enable;

                            addedModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ChangeDdfVersion(module.DdfVersion);

                            this.SetParameter(module, addedModuleInfo.Modulebase, confirmLoadModuleParam);
                            this.SetDataExchange(module, addedModuleInfo.Modulebase);
                            // SetIoLink can add its own messages to alertSet.
                            this.SetIoLink(module, addedModuleInfo.Modulebase, ref alertSet);

                            if (module.Guid != default(Guid))
                            {
                                addedModuleInfo.Modulebase.Id = module.Guid;
                            }

                            addedModuleInfo.Modulebase.SyncId.Value = module.SyncId.Value;
                        }
                    }
                }
            }

            // An empty list means nothing needed the user's attention.
            return alertSet;
        }

        /// <summary>
        /// AS 系列專案讀取
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="ispIniInfo"></param>
        /// <returns></returns>
        public override MyResult LoadLegacyHwProject(string filePath,
            IspSoftIniInfo ispIniInfo)
        {
            // Only a main module whose DeviceType is AS is handed to the legacy AS loader; any
            // other type yields a failure result.
            var deviceType = GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.DeviceType;
            if (deviceType == DeviceType.AS)
            {
                return LoadLegacyHwconfigProjectForAs(filePath, ispIniInfo);
            }

            return MyResult.Failure("Unsupported device");
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this reads !cpuChanged || (all three checks
        /// hold). Without a CPU change every parameter is imported; with one, fixed-speed counter,
        /// position-detect counter and "pulse"-unit parameters are dropped.
        /// </summary>
        public bool ShouldParamImportedFromAsSeriesProject(IDdfParameterValue ddfParam,
            // AS CPU model changed => does not import: param with FieldType of StandardSpeedCounter(only one, for DVP01PU-EH) 
            // or param-with-unit-pulse(for ALL pulse modules in AS)
            bool cpuChanged) =>
            !cpuChanged || ddfParam.FieldType != FieldType.FixSpeedCounter && ddfParam.FieldType != FieldType.PositionDetectSpeedCounter &&
            ddfParam.Parameter.UnitName != "pulse";

        #region 大分類：NetworkInfoList的相關特定操作及資料尋找供使用(profile)
        /// <summary>
        /// Walks from the rack's main module in the given direction. Returns null, not an empty
        /// list, when the walk reports failure.
        /// </summary>
        public IEnumerable<ModuleInfo> GetModuleInfoListByDirection(Guid rackId, AppendDirection direction)
        {
            var root = this.GetRackMainModuleInfo(rackId);
            List<ModuleInfo> list = new List<ModuleInfo>();
            if (this.GetModuleInfoListByDirection(root, direction, ref list))
            {
                return list;
            }

            return null;
        }

        public IEnumerable<ModuleBase> GetModuleBaseListByDirection(Guid rackId, AppendDirection direction)
        {
            // Relies on the other overload returning a list; if it returns null, Select throws.
            return this.GetModuleInfoListByDirection(rackId, direction).Select(x => x.Modulebase);
        }

        #endregion
        #region 大分類：新增Module相關UI所需要的額外函式供使用(profile)

        /// <summary>
        /// 判斷檢查機架上是否被強制機器，如有則不可做其他動作
        /// </summary>
        public override bool ExistedForceDevice()
        {
            // ContainsKey is checked first so modules absent from ForceDeviceMap count as not
            // forced instead of throwing; a module counts only when its entry is true.
            return GetAllModuleInfoList().Any(x => TemporaryFile.ForceDeviceMap.ContainsKey(x.Modulebase) && TemporaryFile.ForceDeviceMap[x.Modulebase]);
        }

        /// <summary>
        /// 編譯當前專案的 hardware configuration
        /// </summary>
        /// <returns></returns>
        public override MyResult CompileHardwareConfiguration()
        {
            // The maximum module count comes from the node's main module and applies to all racks
            // together.
            var mainModuleHardConf = this.GetMainModuleBase().FieldBus.HardwareConfiguration;

            var maxSupportModuleCount = mainModuleHardConf.GetMaxSupportModuleCount();
            // These counters span every rack of the node, while rightSideModuleCount below
            // restarts for each rack.
            var totalModule = 0;
            var analogModuleCount = 0;
            var networkModuleCount = 0;
            var pulseModuleCount = 0;

            MyResult sumResult = MyResult.OK();
            List<string> errorInfoList = new List<string>();
            foreach (var rack in this.RackInfoList)
            {
                int rightSideModuleCount = 0;
                var rackMainModule = this.GetRackMainModuleBase(rack.Id);
                var moduleBaseList = rack.GetModuleBaseList().ToList();
                foreach (var moduleBase in moduleBaseList)
                {
                    var moduleResult = MyResult.OK();
                    this.GetModuleLocation(moduleBase, out int rackId, out int slotId);
                    var name = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                    // Power modules, the main module and group masters are not counted toward any
                    // limit.
                    if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.POWER_MODULE &&
                        !moduleBase.IsMainModule &&
                        !moduleBase.IsGroupMaster)
                    {
                        totalModule++;
                        rightSideModuleCount++;
                        switch (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType)
                        {
                            case DetailModuleType.ANALOG_MODULE:
                                {
                                    //E-8020833_5.09_AS+AS系列_ME_使用超過5台回報錯誤訊息
                                    analogModuleCount++;
                                    // With a limit of N, the (N+1)th analog module in rack order,
                                    // and every later one, fails; earlier ones stay valid.
                                    if (analogModuleCount > MAX_AIO_MODULE_COUNT)
                                    {
                                        moduleResult = MyResult.Failure(
                                            $"{name}：{string.Format(Message.TheNumberOfAnalogModuleIsOutOfLimit, MAX_AIO_MODULE_COUNT)}");
                                        moduleResult.ErrorInfo1 = CompileFailedState.AddModule;
                                    }
                                    break;
                                }
                            case DetailModuleType.PULSE_MODULE:
                                {
                                    //v5.09 機種上防呆功能
                                    pulseModuleCount++;
                                    if (pulseModuleCount > MAX_PIO_MODULE_COUNT)
                                    {
                                        moduleResult = MyResult.Failure(
                                            $"{name}：{string.Format(Message.TheNumberOfPulseModuleIsOutOfLimit, MAX_PIO_MODULE_COUNT)}");
                                        moduleResult.ErrorInfo1 = CompileFailedState.AddModule;
                                    }
                                    break;
                                }
                            case DetailModuleType.NETWORK_MODULE:
                                {
                                    //v5.09 機種上防呆功能
                                    networkModuleCount++;
                                    if (networkModuleCount > MAX_NIO_MODULE_COUNT)
                                    {
                                        moduleResult = MyResult.Failure(
                                            $"{name}：{string.Format(Message.TheNumberOfNetworkModuleIsOutOfLimit, MAX_NIO_MODULE_COUNT)}");
                                        moduleResult.ErrorInfo1 = CompileFailedState.AddModule;
                                    }
                                    break;
                                }
                            default:
                                break;
                        }
                    }

                    // This check sits outside the counting branch, so once the total exceeds the
                    // maximum, every later module fails, power and main modules included.
                    if (totalModule > maxSupportModuleCount)
                    {
                        moduleResult = MyResult.Failure(
                            $"{name}：{string.Format(Message.TheTotalNumberOfModulesIsOutOfLimit, maxSupportModuleCount)}");
                        moduleResult.ErrorInfo1 = CompileFailedState.AddModule;
                    }

                    // The right-side limit comes from the install restrictions of this rack's own
                    // main module, so each rack is limited separately.
                    var rightSideMaxModuleCount = (int)rackMainModule.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.InstallRestrictionsForCPU.RSlotCount;
                    if (rightSideModuleCount > rightSideMaxModuleCount)
                    {
                        moduleResult = MyResult.Failure(
                            $"{name}：{string.Format(Message.TheRightSideNumberOfModulesIsOutOfLimit, rightSideMaxModuleCount)}");
                        moduleResult.ErrorInfo1 = CompileFailedState.AddModule;
                    }

                    // Modules of type MAIN_MODULE are also left out of the install check; the
                    // others must appear in the rack main module's catalog for ModulePosition.All
                    // with a matching type and name.
                    if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.POWER_MODULE &&
                        moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.MAIN_MODULE &&
                        !moduleBase.IsMainModule &&
                        !moduleBase.IsGroupMaster)
                    {
                        // When the configuration does not implement IProductCatalog, the install
                        // check is skipped.
                        var ihc = rackMainModule.FieldBus.HardwareConfiguration as IProductCatalog;
                        if (ihc != null && !ihc.GetProductListByInstallRestriction(ModulePosition.All).Any(x => x.ProductType == moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType &&
                                                                          x.ProductName == moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name))
                        {
                            // Each failing check overwrites moduleResult, so a module keeps only
                            // the last failure found: type limit, then total, then right side,
                            // then install restriction.
                            moduleResult = MyResult.Failure(
                                string.Format(Message.InvalidModuleInstallRestriction, name, this.GetRackName(rack.Id)));
                            moduleResult.ErrorInfo1 = CompileFailedState.AddModule;
                        }

                    }

                    // Every module gets a result, including a success that replaces an earlier
                    // failure.
                    moduleBase.FieldBus.HardwareConfiguration.Compile = moduleResult;
                    // One failing module makes the whole compile fail, but the loop goes on so
                    // every module gets its own result and message.
                    sumResult.Result &= moduleResult.Result;
                    if (!moduleResult.Result)
                    {
                        errorInfoList.Add(moduleResult.ErrorMessage);
                    }
                }
            }

            if (!sumResult.Result)
            {
                sumResult.ErrorMessage = string.Join(System.Environment.NewLine, errorInfoList);
            }

            // Device ranges are updated whether or not the compile succeeded.
            this.UpdateDeviceRange();

            return sumResult;
        }

        /// <summary>
        /// 編譯當前專案的 data eexchange table
        /// </summary>
        public override MyResult CompileDataExchangeTable()
        {
            // Checks every data exchange entry of every module in every rack and gathers all
            // failures instead of stopping at the first one.
            MyResult sumResult = MyResult.OK();
            List<string> errorInfoList = new List<string>();

            var mainModule = this.GetMainModuleBase();
            foreach (VirtualRack rack in this.RackInfoList)
            {
                foreach (var moduleBase in rack.GetModuleBaseList())
                {
                    foreach (var de in moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.DdfDataExchangeList)
                    {
                        var result = moduleBase.FieldBus.HardwareConfiguration.DataExchangeBehavior.IsDataExchangeTableSettingValid(de.Id);

                        if (!result.Result)
                        {
                            sumResult.Result = false;
                            // Messages from the node's main module get a "CPU: " prefix to show
                            // where they came from.
                            if (moduleBase == mainModule) result.ErrorMessage = $"CPU: {result.ErrorMessage}";
                            errorInfoList.Add(result.ErrorMessage);
                        }
                    }
                }
            }

            if (!sumResult.Result)
            {
                sumResult.ErrorMessage = string.Join(System.Environment.NewLine, errorInfoList);
            }

            return sumResult;
        }
        #endregion

        //--------------------------------------
        // 兩個初始化函式
        // Parser：用來產生AS樣板
        //--------------------------------------
        private void Parser(int diaDeviceId)
        {
            // Builds the first rack, which holds the main module; with an empty rack list,
            // AddRackInfo's capacity check always passes.
            this._AutoSyncId.Value = -1;//第一個值為0
            VirtualRack virtualRack = new VirtualRack(diaDeviceId, this._AutoSyncId);
            // The module info uses the same device id as the rack and the node's IsMaster flag.
            ModuleInfo moduleInfo = this.CreateModuleInfo(diaDeviceId, true, false, this.IsMaster, "");
            this.AddRackInfo(virtualRack, moduleInfo);
        }

        /// <summary>
        /// 是否可以新增此數量的RTU。會判斷包含新增RTU台數後，會不會D超過範圍
        /// 用來判斷是否還可以新增RTU。會用此函式。
        /// </summary>
        /// <param name="count">要新增的長度</param>
        private bool CanSetRtu(uint count)
        {
            // count is the total RTU count being asked for. An empty node always passes, and a
            // node with only its main rack passes up to MAX_RTU_RACK_COUNT.
            List<VirtualRack> virtualRackList = this.RackInfoList;

            if (!virtualRackList.Any())
            {
                return true;
            }
            else if (virtualRackList.Count == 1) //單純主站
            {
                if (count > MAX_RTU_RACK_COUNT)
                {
                    return false;
                }

                return true;
            }

            // 非單純主站
            // 計算出扣掉舊有RTU的台數
            int existCount = virtualRackList.Count - 1;

            // A count below the existing RTU count needs no new D space. An equal count still goes
            // through the D check, with needD of zero.
            if (existCount > count)
            {
                return true;
            }

            // D usage is measured from the last rack, whose group master must exist; its input
            // start plus one D block per module in that rack, minus one, is the last D in use.
            var lastRackInfo = virtualRackList.LastOrDefault();
            var lastRack_ModuleMoudleBase_List = lastRackInfo.GetModuleBaseList();
            var lastRack_GM_moduleMoudleBase = lastRackInfo.GetGroupMasterModuleInfo().Modulebase;

            // 取得 DeviceRange 的最大欄位
            if (!(this.GetMainModuleBase().FieldBus.HardwareConfiguration is IDeviceRangeRule idr))
            {
                // Sizes and the end of the RTU D area come only from a main module that implements
                // IDeviceRangeRule.
                throw new InvalidOperationException();
            }

            // 已使用到的 D 佔量末端
            var usedD = (uint)(lastRack_GM_moduleMoudleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue + lastRack_ModuleMoudleBase_List.Count * (long)idr.DEVICERANGE_D_SIZE - 1 /* -1是為了只要有設為0也會佔空間的情霅*/);

            // 還需要佔量的 D
            var needD = (count - existCount) * (long)idr.DEVICERANGE_D_SIZE;

            // 是否足夠新定義一組RTU主站長度
            if ((uint)(usedD + needD) >= idr.END_DEVICERANGE_RTU_TYPE_D)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 新增機架
        /// </summary>
        /// <param name="rackInfo"></param>
        /// <param name="moduleInfo"></param>
        /// <returns></returns>
        private Guid AddRackInfo(VirtualRack rackInfo, ModuleInfo moduleInfo)
        {
            // The current rack count is passed as the RTU count, which is one more than the RTUs
            // that exist now. A refusal returns an empty Guid and leaves the list unchanged.
            if (!this.CanSetRtu((uint)this.RackInfoList.Count))
            {
                return default(Guid);
            }

            this.RackInfoList.Add(rackInfo);

            // Compile is subscribed under the key nameof(NodeInfo_AS) before the first module is
            // added, so the first module's add notification already triggers a compile.
            rackInfo.AddedFirstModuleNotify.Subscribe(nameof(NodeInfo_AS), this.Compile);
            rackInfo.AppendedModuleNotify.Subscribe(nameof(NodeInfo_AS), this.Compile);
            rackInfo.RemoveModuleNotifty.Subscribe(nameof(NodeInfo_AS), this.Compile);
            rackInfo.InsertedModuleNotifty.Subscribe(nameof(NodeInfo_AS), this.Compile);

            // Listeners hear about the new rack before it holds any module.
            this.AddedRackNotify.Invoke(new AddedRackEventArgs { RackId = rackInfo.Id });
            rackInfo.AddFirstModule(moduleInfo);
            return rackInfo.Id;
        }

        /// <summary>
        /// groupCount is the wanted RTU count; the current count leaves out the main-module rack.
        /// </summary>
        private void ChangeGroupCountEvent(int groupCount)
        {
            var virtualRackListCount = this.RackInfoList.Count - 1;

            if (virtualRackListCount > groupCount)
            {
                // Racks are removed from the end: virtualRackListCount - i is always the last
                // index of the shrinking list. With four racks and groupCount 1, indexes 3 and
                // then 2 are removed.
                for (int i = 0; i < virtualRackListCount - groupCount; i++)
                {
                    var removeRackId = this.RackInfoList[virtualRackListCount - i].Id;

                    this.RackInfoList.RemoveAll(x => x.Id == removeRackId);

                    this.RemovedRackNotify.Invoke(new RemovedRackEventArgs { RackId = removeRackId });
                }
            }
            else if (virtualRackListCount < groupCount)
            {
                // Each new RTU rack is built from the device id of a fixed product code. If that
                // code cannot be resolved, nothing is added for that step.
                for (int i = 0; i < groupCount - virtualRackListCount; i++)
                {
                    var groupResult = DiaReader.GetDiaDeviceIdByProdCode("0x000002000401");
                    if (groupResult.Result)
                    {
                        var groupDiaId = (int)groupResult.ReturnValue;
                        var rackId = this.AddRackInfo(groupDiaId);

                        // The new rack's last module in the Append direction gets an RTU_2
                        // function card on slot 1. The rack must have been added, since
                        // FirstOrDefault finds nothing for an empty Guid.
                        var firstModule = this.RackInfoList.FirstOrDefault(x => x.Id == rackId).GetLastModule(AppendDirection.Append);
                        (firstModule.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior)
                            .AddFunctionCardSlot((firstModule.Modulebase.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.Slot_1),
                            FunctionCardSlotType.RTU_2);
                    }
                }
                // Compile runs once after all racks are added; the removal branch does not call it
                // here.
                this.Compile(Id);
            }
        }

        private MyResult CanInsertModule(Guid dstRackId, ModuleInfo srcModule, ModuleInfo dstModule, AppendDirection direction)
        {
            // The rack checks come first, then the node-wide counts, then the device range. The
            // first failure is returned. When _DeviceRangeRule is null, canCreateRangeModule is
            // null and the range check is skipped.
            var rackResult = this.GetRackInfoByRackId(dstRackId).CanInsertModuleByRackLimitAndInstallRestriction(srcModule, dstModule, direction);
            if (!rackResult.Result)
            {
                return rackResult;
            }

            // Node-wide limits are checked against the detail type of the module being inserted.
            var allModuleCount = this.CheckAllModuleCount(srcModule.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType);
            if (!allModuleCount.Result)
            {
                return allModuleCount;
            }

            var canCreateRangeModule = this._DeviceRangeRule?.CheckIfCreateModule(dstRackId, srcModule.Modulebase);
            if (canCreateRangeModule != null && !canCreateRangeModule.Result)
            {
                return canCreateRangeModule;
            }


            // Reached only when the rack, count and range checks all pass.
            return new MyResult { Result = true };
        }
    }
}
