/*
 * Declares the abstract contract for a device's hardware configuration on top of ProtocolBase. It
 * exposes the selected DDF description and its version, behaviour objects for registers,
 * parameters, data exchange, tags and function cards, and the device's physical ports. It also
 * declares operations to switch DDF version, clone, reload and check module limits. No member has
 * a body here, so every behaviour comes from a subclass.
 */
using System.Collections.Generic;
using System.Dynamic;
using Obledex.PLC.Common;
using Obledex.PLC.Common.Interface;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.Language;
using Obledex.PLC.Network.DeviceBase.HWCONFIG;
using Obledex.PLC.ProjectFile.V0003;

namespace Obledex.PLC.Network.DeviceBase
{
    public abstract class HardwareConfiguration : ProtocolBase
    {
        #region Properties

        /// <summary>
        /// Only getters are declared for the DDF list, the selected DDF and its version, so through
        /// this type a different version can be requested only via the Change methods below.
        /// </summary>
        public abstract IEnumerable<IDdfInfo> DdfInfoList { get; }
        public abstract IDdfInfo DdfInfo { get; }
        public abstract string CurrentDdfVersion { get; }
        /// <summary>
        /// ModuleState and Compile are the only settable properties in this contract.
        /// </summary>
        public abstract ModuleState ModuleState { get; set; }
        /// <summary>
        /// 運用於驗證
        /// </summary>
        public abstract MyResult Compile { get; set; }
        public abstract IAppearanceImage AppearanceImage { get;  }
        public abstract IEvent NotifyEvent { get; }
        public abstract IRegister Register { get; }
        public abstract IRtuBehavior RtuBehavior { get; }
        public abstract IProductInfo ProductInfo { get; }
        public abstract IParameterBehavior ParameterBehavior { get; }
        public abstract IDataExchangeBehavior DataExchangeBehavior { get; }
        public abstract ICommunication Communication { get; }
        public abstract IEnumerable<PhysicalPortBase> AllPhysicalPortList { get; }
        public abstract IEnumerable<PhysicalPortBase> PhysicalPortList { get; }
        public abstract ITagBehavior TagBehavior { get; }
        public abstract IFunctionCardBehavior FunctionCardBehavior { get; }

        #endregion

        #region Functions

        /// <summary>
        /// Returns the abstract type, so a caller that needs the concrete class must cast the
        /// result.
        /// </summary>
        public abstract HardwareConfiguration Clone();
        public abstract IReadOnlyList<IPhysicalPort> GetPhysicalPorts();
        public abstract bool ChangeDdfVersion(string version);
        public abstract bool ChangeToMostCompatibleDdfVersion(string firmwareVersion);
        public abstract bool ChangeToClosetDdfVersion(string firmwareVersion, bool selectLowerVersion);
        public abstract bool ChangeToLatestDdfVersion();
        public abstract void Reload();
        public abstract int GetMaxSupportModuleCount();
        public abstract bool CanAppendModule(ModuleBase moduleBase, AppendDirection direction);
        public abstract IEnumerable<ProtocolType> GetSupportProtocolListByPortId(int portId);
        public abstract MyResult<IDeviceRange> GetDdfInfoDeviceRange();
        public abstract void InitializeNormalExchangeFromDdf();
        /// <summary>
        /// 因為使用者使用功能卡切換ddf會導致normalexchange 消失，因此會依據原本的配置檔來決定要不要新增新的.
        /// 但此時會遇到 ddf 的 connection id 跟實際上設備設定不一致的情況， 因此必須詳細再設定判斷
        /// </summary>
        public abstract void UpdateNormalExchangeFromDdf();

        #endregion

    }
}
