/*
 * Gives typed access to the Message.resx texts, whose keys cover files, racks, modules, tags and
 * device ranges. Every property passes its own name as the key to one lazily created
 * ResourceManager and reads the entry in Culture or, while that is null, in the thread's current
 * UI culture. Nothing but the manager itself is cached here, so each property read repeats the
 * lookup.
 */
namespace Obledex.PLC.Language {
    /// <summary>
    ///   Strongly typed access to the strings of Message.resx (neutral culture: English).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Message {
        /// <summary>
        /// Filled by the ResourceManager getter on first access and then kept for the rest of the
        /// process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Stays null until Culture is set. A null culture makes GetString use CurrentUICulture,
        /// which is per thread, so a background thread may get a different language.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Internal constructor: no code outside the assembly can create an instance, and none is
        /// needed because every member is static.
        /// </summary>
        internal Message() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Built on the first read. The base name names the embedded Message resources in
                // this class's assembly; a mismatch surfaces as MissingManifestResourceException
                // on the first lookup, not here.
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Obledex.PLC.Language.Message", typeof(Message).Assembly);
                }
                // Reading ResourceManager alone creates the manager, and every later read returns
                // the same instance.
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns null until something sets it, not the culture actually in effect.
                return resourceCulture;
            }
            // Setting null goes back to the thread's UI culture. The value affects only Message,
            // not Common, FileManager or IOLinkPortEventCode.
            set {
                resourceCulture = value;
            }
        }

        public static string FailedToCreateFile {
            get {
                // The string literal is the key and must match the .resx entry exactly, including
                // case. Renaming only the property keeps lookups working, but changing only the
                // literal makes this return null.
                return ResourceManager.GetString("FailedToCreateFile", resourceCulture);
            }
        }

        public static string FailedToLoadFile {
            get {
                // For a culture with no entry, ResourceManager falls back through the parent
                // cultures to the neutral English resources before giving up.
                return ResourceManager.GetString("FailedToLoadFile", resourceCulture);
            }
        }

        public static string FailedToSaveFile {
            get {
                return ResourceManager.GetString("FailedToSaveFile", resourceCulture);
            }
        }

        /// <summary>
        /// Each read calls GetString again, so a Culture change between two reads of FileFail
        /// yields texts in two different cultures.
        /// </summary>
        public static string FileFail {
            get {
                return ResourceManager.GetString("FileFail", resourceCulture);
            }
        }

        /// <summary>
        /// Read before any culture is set, this gives the text for the thread's UI culture at the
        /// moment of the read, not at the class's first use.
        /// </summary>
        public static string FileIsError {
            get {
                return ResourceManager.GetString("FileIsError", resourceCulture);
            }
        }

        public static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// If the entry under this key is not a string, GetString throws InvalidOperationException
        /// instead of returning a value.
        /// </summary>
        public static string FileNotMatch {
            get {
                return ResourceManager.GetString("FileNotMatch", resourceCulture);
            }
        }

        /// <summary>
        /// A culture whose resources lack this key falls back to the neutral text for this key
        /// alone; other keys in the same culture are unaffected.
        /// </summary>
        public static string FilePathDoesNotExist {
            get {
                return ResourceManager.GetString("FilePathDoesNotExist", resourceCulture);
            }
        }

        public static string IsWrong {
            get {
                return ResourceManager.GetString("IsWrong", resourceCulture);
            }
        }

        /// <summary>
        /// Returns null, not empty, when no culture has the key. string.Format with a null format
        /// throws ArgumentNullException, while concatenation treats null as empty.
        /// </summary>
        public static string OutOfRange {
            get {
                return ResourceManager.GetString("OutOfRange", resourceCulture);
            }
        }

        /// <summary>
        /// With Culture set, GetString ignores the thread's UI culture entirely, so one assignment
        /// applies to every thread that reads this property.
        /// </summary>
        public static string SetParamValueFail {
            get {
                return ResourceManager.GetString("SetParamValueFail", resourceCulture);
            }
        }

        public static string SizeOutOfRange {
            get {
                return ResourceManager.GetString("SizeOutOfRange", resourceCulture);
            }
        }

        public static string WrongCpuValue {
            get {
                return ResourceManager.GetString("WrongCpuValue", resourceCulture);
            }
        }

        /// <summary>
        /// ResourceManager compares keys case-sensitively by default, so "WrongFileFormat" and
        /// "wrongFileFormat" would be different keys.
        /// </summary>
        public static string WrongFileFormat {
            get {
                return ResourceManager.GetString("WrongFileFormat", resourceCulture);
            }
        }

        /// <summary>
        /// Property order has no effect on lookups; each key is found by name alone.
        /// </summary>
        public static string AddModuleToMainRackInRedundantModeError {
            get {
                return ResourceManager.GetString("AddModuleToMainRackInRedundantModeError", resourceCulture);
            }
        }

        /// <summary>
        /// ResourceManager caches resource sets per culture, so reads after the first one in a
        /// culture do not reload the resources.
        /// </summary>
        public static string AddModuleToSlotFail {
            get {
                return ResourceManager.GetString("AddModuleToSlotFail", resourceCulture);
            }
        }

        public static string AddRackErrorInRedundantMode {
            get {
                return ResourceManager.GetString("AddRackErrorInRedundantMode", resourceCulture);
            }
        }

        public static string AddressStartsFrom {
            get {
                return ResourceManager.GetString("AddressStartsFrom", resourceCulture);
            }
        }

        /// <summary>
        /// The property takes no arguments and does no formatting; the text comes back exactly as
        /// stored for the chosen culture.
        /// </summary>
        public static string CannotFindDdfParam {
            get {
                return ResourceManager.GetString("CannotFindDdfParam", resourceCulture);
            }
        }

        public static string CompileDeviceRangeFailed {
            get {
                return ResourceManager.GetString("CompileDeviceRangeFailed", resourceCulture);
            }
        }

        public static string CpuGroup {
            get {
                return ResourceManager.GetString("CpuGroup", resourceCulture);
            }
        }

        public static string DeviceNotBeAdded {
            get {
                return ResourceManager.GetString("DeviceNotBeAdded", resourceCulture);
            }
        }

        public static string DeviceRangeOverflow {
            get {
                return ResourceManager.GetString("DeviceRangeOverflow", resourceCulture);
            }
        }

        public static string DeviceRangeSettingConflict {
            get {
                return ResourceManager.GetString("DeviceRangeSettingConflict", resourceCulture);
            }
        }

        public static string DigitalIoPointsShouldBeSmallerThanValue {
            get {
                return ResourceManager.GetString("DigitalIoPointsShouldBeSmallerThanValue", resourceCulture);
            }
        }

        public static string ExceedsTheDeviceRange {
            get {
                return ResourceManager.GetString("ExceedsTheDeviceRange", resourceCulture);
            }
        }

        public static string FailRecoveryOfflineSetting {
            get {
                return ResourceManager.GetString("FailRecoveryOfflineSetting", resourceCulture);
            }
        }

        public static string FailedToLoadAhRack {
            get {
                return ResourceManager.GetString("FailedToLoadAhRack", resourceCulture);
            }
        }

        /// <summary>
        /// Nothing here catches exceptions: if the lookup throws, for instance because the
        /// resources are missing from the assembly, the exception reaches whoever reads this
        /// property.
        /// </summary>
        public static string FailedToLoadCpuParameters {
            get {
                return ResourceManager.GetString("FailedToLoadCpuParameters", resourceCulture);
            }
        }

        public static string FailedToLoadModule {
            get {
                return ResourceManager.GetString("FailedToLoadModule", resourceCulture);
            }
        }

        public static string FailedToLoadOldHwProjectFiles {
            get {
                return ResourceManager.GetString("FailedToLoadOldHwProjectFiles", resourceCulture);
            }
        }

        public static string FailedToLoadPowerModule {
            get {
                return ResourceManager.GetString("FailedToLoadPowerModule", resourceCulture);
            }
        }

        public static string GroupName {
            get {
                return ResourceManager.GetString("GroupName", resourceCulture);
            }
        }

        public static string ImplementTagResult {
            get {
                return ResourceManager.GetString("ImplementTagResult", resourceCulture);
            }
        }

        public static string InvalidModuleInstallRestriction {
            get {
                return ResourceManager.GetString("InvalidModuleInstallRestriction", resourceCulture);
            }
        }

        public static string IoddVersionSupported {
            get {
                return ResourceManager.GetString("IoddVersionSupported", resourceCulture);
            }
        }

        public static string LimitRackEmcModuleQuantity {
            get {
                return ResourceManager.GetString("LimitRackEmcModuleQuantity", resourceCulture);
            }
        }

        /// <summary>
        /// The key is spelled exactly as the property. Any change to the name must be made in the
        /// literal and the .resx entry together, or this returns null.
        /// </summary>
        public static string LimitRackNioModuleQuatity {
            get {
                return ResourceManager.GetString("LimitRackNioModuleQuatity", resourceCulture);
            }
        }

        public static string LoadMasterDataExchangeFailed {
            get {
                return ResourceManager.GetString("LoadMasterDataExchangeFailed", resourceCulture);
            }
        }

        public static string LoadModuleDataExchangeFailed {
            get {
                return ResourceManager.GetString("LoadModuleDataExchangeFailed", resourceCulture);
            }
        }

        public static string LoadPowerDataFailed {
            get {
                return ResourceManager.GetString("LoadPowerDataFailed", resourceCulture);
            }
        }

        public static string LostSomeFunctionBecauseFirmwareVersionIsOlderThanDdfVersion {
            get {
                return ResourceManager.GetString("LostSomeFunctionBecauseFirmwareVersionIsOlderThanDdfVersion", resourceCulture);
            }
        }

        public static string MainPortNotMappingIoddFile {
            get {
                return ResourceManager.GetString("MainPortNotMappingIoddFile", resourceCulture);
            }
        }

        public static string ModuleCanOnlyBePlacedInTheMainGroup {
            get {
                return ResourceManager.GetString("ModuleCanOnlyBePlacedInTheMainGroup", resourceCulture);
            }
        }

        /// <summary>
        /// A separate key from ModuleCanOnlyBePlacedInTheMainGroup; the two are looked up
        /// independently, and nothing here chooses between them.
        /// </summary>
        public static string ModuleCanOnlyBePlacedInTheMainGroupWithDeviceName {
            get {
                return ResourceManager.GetString("ModuleCanOnlyBePlacedInTheMainGroupWithDeviceName", resourceCulture);
            }
        }

        public static string ModuleCanOnlyBePlacedInTheRemoteGroup {
            get {
                return ResourceManager.GetString("ModuleCanOnlyBePlacedInTheRemoteGroup", resourceCulture);
            }
        }

        public static string ModuleCanOnlyBePlacedInTheRemoteGroupWithDeviceName {
            get {
                return ResourceManager.GetString("ModuleCanOnlyBePlacedInTheRemoteGroupWithDeviceName", resourceCulture);
            }
        }

        public static string ModuleParameterNotScannedBecauseFirmwareIsTooOld {
            get {
                return ResourceManager.GetString("ModuleParameterNotScannedBecauseFirmwareIsTooOld", resourceCulture);
            }
        }

        public static string MoveModuleFail {
            get {
                return ResourceManager.GetString("MoveModuleFail", resourceCulture);
            }
        }

        public static string NotSupportDevice {
            get {
                return ResourceManager.GetString("NotSupportDevice", resourceCulture);
            }
        }

        /// <summary>
        /// Differs from OverlapEipAsRtu below by one letter of the key; swapping the two literals
        /// would give each property the other's text without any error.
        /// </summary>
        public static string OverlapEipAhRtu {
            get {
                return ResourceManager.GetString("OverlapEipAhRtu", resourceCulture);
            }
        }

        public static string OverlapEipAsRtu {
            get {
                return ResourceManager.GetString("OverlapEipAsRtu", resourceCulture);
            }
        }

        public static string PasteCutModuleFail {
            get {
                return ResourceManager.GetString("PasteCutModuleFail", resourceCulture);
            }
        }

        public static string PleaseModifyTheDeviceAddress {
            get {
                return ResourceManager.GetString("PleaseModifyTheDeviceAddress", resourceCulture);
            }
        }

        public static string RTUPortNotMappingIoddFile {
            get {
                return ResourceManager.GetString("RTUPortNotMappingIoddFile", resourceCulture);
            }
        }

        public static string Rack {
            get {
                return ResourceManager.GetString("Rack", resourceCulture);
            }
        }

        public static string RangeWithDescription {
            get {
                return ResourceManager.GetString("RangeWithDescription", resourceCulture);
            }
        }

        /// <summary>
        /// The getter returns the stored text unchanged; any placeholders it holds are left for the
        /// caller to fill.
        /// </summary>
        public static string RealVersion_Format {
            get {
                return ResourceManager.GetString("RealVersion_Format", resourceCulture);
            }
        }

        public static string RemoveModuleFail {
            get {
                return ResourceManager.GetString("RemoveModuleFail", resourceCulture);
            }
        }

        /// <summary>
        /// Key written exactly as the property name; the .resx entry must carry the same spelling.
        /// </summary>
        public static string ReplaceRackSlotLessThen {
            get {
                return ResourceManager.GetString("ReplaceRackSlotLessThen", resourceCulture);
            }
        }

        public static string ReplaceRackSure {
            get {
                return ResourceManager.GetString("ReplaceRackSure", resourceCulture);
            }
        }

        public static string SlotIsNotAvailable {
            get {
                return ResourceManager.GetString("SlotIsNotAvailable", resourceCulture);
            }
        }

        /// <summary>
        /// One of a run of Tag* keys. Each is a separate entry, so adding, removing or renaming one
        /// leaves the others resolving as before.
        /// </summary>
        public static string TagCharCheck {
            get {
                return ResourceManager.GetString("TagCharCheck", resourceCulture);
            }
        }

        public static string TagCommentTooLong {
            get {
                return ResourceManager.GetString("TagCommentTooLong", resourceCulture);
            }
        }

        public static string TagFirstNumberCheck {
            get {
                return ResourceManager.GetString("TagFirstNumberCheck", resourceCulture);
            }
        }

        public static string TagLastUnderlineCheck {
            get {
                return ResourceManager.GetString("TagLastUnderlineCheck", resourceCulture);
            }
        }

        public static string TagLengthCheck {
            get {
                return ResourceManager.GetString("TagLengthCheck", resourceCulture);
            }
        }

        public static string TagNameDuplicate {
            get {
                return ResourceManager.GetString("TagNameDuplicate", resourceCulture);
            }
        }

        public static string TagNameIllegal {
            get {
                return ResourceManager.GetString("TagNameIllegal", resourceCulture);
            }
        }

        public static string TagNameTooLong {
            get {
                return ResourceManager.GetString("TagNameTooLong", resourceCulture);
            }
        }

        public static string TagProgrammingCheck {
            get {
                return ResourceManager.GetString("TagProgrammingCheck", resourceCulture);
            }
        }

        public static string TagRegisterCheck {
            get {
                return ResourceManager.GetString("TagRegisterCheck", resourceCulture);
            }
        }

        public static string TagTwoUnderlineCheck {
            get {
                return ResourceManager.GetString("TagTwoUnderlineCheck", resourceCulture);
            }
        }

        /// <summary>
        /// The Left, Right and Total module limit texts are separate keys, so a culture's .resx
        /// needs all three to translate them all; any missing one falls back to the neutral text.
        /// </summary>
        public static string TheLeftSideNumberOfModulesIsOutOfLimit {
            get {
                return ResourceManager.GetString("TheLeftSideNumberOfModulesIsOutOfLimit", resourceCulture);
            }
        }

        public static string TheNumberOfAnalogModuleIsOutOfLimit {
            get {
                return ResourceManager.GetString("TheNumberOfAnalogModuleIsOutOfLimit", resourceCulture);
            }
        }

        public static string TheNumberOfNetworkModuleIsOutOfLimit {
            get {
                return ResourceManager.GetString("TheNumberOfNetworkModuleIsOutOfLimit", resourceCulture);
            }
        }

        public static string TheNumberOfPulseModuleIsOutOfLimit {
            get {
                return ResourceManager.GetString("TheNumberOfPulseModuleIsOutOfLimit", resourceCulture);
            }
        }

        public static string TheRightSideNumberOfModulesIsOutOfLimit {
            get {
                return ResourceManager.GetString("TheRightSideNumberOfModulesIsOutOfLimit", resourceCulture);
            }
        }

        public static string TheTotalNumberOfModulesIsOutOfLimit {
            get {
                return ResourceManager.GetString("TheTotalNumberOfModulesIsOutOfLimit", resourceCulture);
            }
        }

        public static string TypeAndRange {
            get {
                return ResourceManager.GetString("TypeAndRange", resourceCulture);
            }
        }

        public static string TypeRegister {
            get {
                return ResourceManager.GetString("TypeRegister", resourceCulture);
            }
        }

        /// <summary>
        /// Key spelled as written here, distinct from UnknownDeviceInfo below; each literal must
        /// match its own .resx entry.
        /// </summary>
        public static string UnknowDeviceType {
            get {
                return ResourceManager.GetString("UnknowDeviceType", resourceCulture);
            }
        }

        public static string UnknownDeviceInfo {
            get {
                return ResourceManager.GetString("UnknownDeviceInfo", resourceCulture);
            }
        }

        public static string UnknownDeviceNameInfo {
            get {
                return ResourceManager.GetString("UnknownDeviceNameInfo", resourceCulture);
            }
        }

        /// <summary>
        /// Static property: no instance is needed, and it can be read before or after Culture is
        /// set; only the culture at the moment of the read matters.
        /// </summary>
        public static string UnsupportedVersion {
            get {
                return ResourceManager.GetString("UnsupportedVersion", resourceCulture);
            }
        }

        public static string LoadDataExchangeFailed {
            get {
                return ResourceManager.GetString("LoadDataExchangeFailed", resourceCulture);
            }
        }

        public static string LoadDataExchangeModeFailed {
            get {
                return ResourceManager.GetString("LoadDataExchangeModeFailed", resourceCulture);
            }
        }

        /// <summary>
        /// The trailing 1 is part of the key; no other numbered variant of this name has a property
        /// in this class.
        /// </summary>
        public static string AsCpuOlderFirmwareBugPreventionMessage1 {
            get {
                return ResourceManager.GetString("AsCpuOlderFirmwareBugPreventionMessage1", resourceCulture);
            }
        }

        /// <summary>
        /// Like RealVersion_Format, returned unformatted; a caller passing it to string.Format must
        /// check it for null first.
        /// </summary>
        public static string SlaveAddressMustSameWithFuncCard_Format {
            get {
                return ResourceManager.GetString("SlaveAddressMustSameWithFuncCard_Format", resourceCulture);
            }
        }
    }
}
