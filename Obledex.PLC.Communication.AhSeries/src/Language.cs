/*
 * Gives typed access, per culture, to the AhSeries message strings. Each static property asks one
 * shared ResourceManager for the key of the same name, passing the Culture override when one is
 * set. The ResourceManager is created on first use and kept, so every later lookup reuses it.
 */
namespace Obledex.PLC.Communication.AhSeries {
    /// <summary>
    ///   Strongly typed access to the strings of Language.resx (neutral culture: English).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Language {
        /// <summary>
        /// Filled lazily by the ResourceManager getter and kept in this static field afterwards.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Stays null until Culture is set. With null, ResourceManager.GetString uses the current
        /// UI culture and falls back to the neutral resources.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Every member is static, so an instance carries no state.
        /// </summary>
        internal Language() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the manifest name of the embedded resource. If the
                    // resource is renamed or moved to another namespace, lookups throw
                    // MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("Obledex.PLC.Communication.AhSeries.Language", typeof(Language).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // The field is static, so the new culture applies to every later property read of
                // this class, not to one call only.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Key names match the property names exactly. A key missing from every culture's resources
        /// makes GetString return null.
        /// </summary>
        internal static string Ah5x0FirmwareTooOld {
            get {
                return ResourceManager.GetString("Ah5x0FirmwareTooOld", resourceCulture);
            }
        }

        internal static string AhSimDownloadWarning {
            get {
                return ResourceManager.GetString("AhSimDownloadWarning", resourceCulture);
            }
        }

        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        /// <summary>
        /// This is the text Ah5x0Series.SetDataExchange passes to CommunicationFailedOrCancelled
        /// when the task is cancelled before a table is written.
        /// </summary>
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

        internal static string CancelScan {
            get {
                return ResourceManager.GetString("CancelScan", resourceCulture);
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

        internal static string ModuleNoSupportRedundantMode {
            get {
                return ResourceManager.GetString("ModuleNoSupportRedundantMode", resourceCulture);
            }
        }

        internal static string OnlineNoMatchReDownload {
            get {
                return ResourceManager.GetString("OnlineNoMatchReDownload", resourceCulture);
            }
        }

        internal static string RecoverRunStatus {
            get {
                return ResourceManager.GetString("RecoverRunStatus", resourceCulture);
            }
        }

        internal static string SimulatorError {
            get {
                return ResourceManager.GetString("SimulatorError", resourceCulture);
            }
        }

        internal static string TempStopStatus {
            get {
                return ResourceManager.GetString("TempStopStatus", resourceCulture);
            }
        }

        /// <summary>
        /// Each read performs a fresh lookup, so a Culture change takes effect at the next access.
        /// </summary>
        internal static string WordCountIncorrect {
            get {
                return ResourceManager.GetString("WordCountIncorrect", resourceCulture);
            }
        }
    }
}
