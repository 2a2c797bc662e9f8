/*
 * Gives typed access, per culture, to the AsSeries message strings. It follows the same pattern as
 * the AhSeries class of the same name but keeps its own resource base name, ResourceManager and
 * Culture. Setting one class's Culture therefore leaves the other unchanged.
 */
namespace Obledex.PLC.Communication.AsSeries {
    /// <summary>
    ///   Strongly typed access to the strings of Language.resx (neutral culture: English).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Language {
        /// <summary>
        /// Null until the first property read, then created once and reused by every lookup of this
        /// class.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null by default. GetString then resolves against the current UI culture of the calling
        /// thread, falling back to the neutral resources.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// All members are static; an instance holds nothing.
        /// </summary>
        internal Language() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The string names the AsSeries resource, not the AhSeries one. Copying this
                    // class to another assembly without changing it would look up a resource that
                    // is not there and throw MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("Obledex.PLC.Communication.AsSeries.Language", typeof(Language).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns the override itself, not the culture a lookup ends up using, so it reads
                // null while the UI culture is in effect.
                return resourceCulture;
            }
            set {
                // Changing this affects every later read in the process, since the field is static
                // and shared by all callers.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each property passes its own name as the key, so renaming a property without renaming
        /// the resource entry makes its lookup return null.
        /// </summary>
        internal static string AsFirmwareOldConfirm {
            get {
                return ResourceManager.GetString("AsFirmwareOldConfirm", resourceCulture);
            }
        }

        internal static string AsSimDownloadWarning {
            get {
                return ResourceManager.GetString("AsSimDownloadWarning", resourceCulture);
            }
        }

        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        internal static string CancelDownload {
            get {
                return ResourceManager.GetString("CancelDownload", resourceCulture);
            }
        }

        internal static string CancelOnline {
            get {
                return ResourceManager.GetString("CancelOnline", resourceCulture);
            }
        }

        internal static string CpuIncorrect {
            get {
                return ResourceManager.GetString("CpuIncorrect", resourceCulture);
            }
        }

        internal static string LabelNameDifferentConfirm {
            get {
                return ResourceManager.GetString("LabelNameDifferentConfirm", resourceCulture);
            }
        }

        internal static string LabelNameEmpty {
            get {
                return ResourceManager.GetString("LabelNameEmpty", resourceCulture);
            }
        }

        /// <summary>
        /// The value is fetched at each access, never cached, so the text follows the culture in
        /// force at that moment.
        /// </summary>
        internal static string MessageNoResponseFromPlc {
            get {
                return ResourceManager.GetString("MessageNoResponseFromPlc", resourceCulture);
            }
        }

        internal static string ModuleDoesNotMatch {
            get {
                return ResourceManager.GetString("ModuleDoesNotMatch", resourceCulture);
            }
        }

        internal static string ModuleIsNotConsistent {
            get {
                return ResourceManager.GetString("ModuleIsNotConsistent", resourceCulture);
            }
        }

        internal static string NoSupportTag {
            get {
                return ResourceManager.GetString("NoSupportTag", resourceCulture);
            }
        }

        internal static string OnlineNoMatchReDownload {
            get {
                return ResourceManager.GetString("OnlineNoMatchReDownload", resourceCulture);
            }
        }

        /// <summary>
        /// Strings that hold format placeholders must be filled in by the caller; this class
        /// returns the raw text only.
        /// </summary>
        internal static string OverwriteConfiguration {
            get {
                return ResourceManager.GetString("OverwriteConfiguration", resourceCulture);
            }
        }

        internal static string PreparingToScan {
            get {
                return ResourceManager.GetString("PreparingToScan", resourceCulture);
            }
        }

        internal static string RecoverRunStatus {
            get {
                return ResourceManager.GetString("RecoverRunStatus", resourceCulture);
            }
        }

        internal static string Scanning {
            get {
                return ResourceManager.GetString("Scanning", resourceCulture);
            }
        }

        internal static string SimulatorError {
            get {
                return ResourceManager.GetString("SimulatorError", resourceCulture);
            }
        }

        internal static string StartingScan {
            get {
                return ResourceManager.GetString("StartingScan", resourceCulture);
            }
        }

        /// <summary>
        /// SwitchCpuStatusToRunFail and SwitchCpuStatusToStopFail are separate keys, so each can be
        /// translated on its own.
        /// </summary>
        internal static string SwitchCpuStatusToRunFail {
            get {
                return ResourceManager.GetString("SwitchCpuStatusToRunFail", resourceCulture);
            }
        }

        internal static string SwitchCpuStatusToStopFail {
            get {
                return ResourceManager.GetString("SwitchCpuStatusToStopFail", resourceCulture);
            }
        }

        internal static string TempStopFailed {
            get {
                return ResourceManager.GetString("TempStopFailed", resourceCulture);
            }
        }

        internal static string TempStopStatus {
            get {
                return ResourceManager.GetString("TempStopStatus", resourceCulture);
            }
        }

        internal static string TheLimitOfRetryTimes {
            get {
                return ResourceManager.GetString("TheLimitOfRetryTimes", resourceCulture);
            }
        }

        /// <summary>
        /// The key must match the resource entry character for character, including the spelling
        /// used here.
        /// </summary>
        internal static string TheNumberOfMouthwashExceedsTheLimit {
            get {
                return ResourceManager.GetString("TheNumberOfMouthwashExceedsTheLimit", resourceCulture);
            }
        }

        internal static string WaitingForScan {
            get {
                return ResourceManager.GetString("WaitingForScan", resourceCulture);
            }
        }

        /// <summary>
        /// As with the other properties, a key absent from the resources gives null, not an
        /// exception.
        /// </summary>
        internal static string WordCountIncorrect {
            get {
                return ResourceManager.GetString("WordCountIncorrect", resourceCulture);
            }
        }
    }
}
