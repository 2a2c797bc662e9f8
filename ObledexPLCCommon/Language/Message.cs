namespace Obledex.PLC.Language {
    /// <summary>
    ///   Strongly typed access to the strings of Message.resx (neutral culture: English).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Message {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Message() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Obledex.PLC.Language.Message", typeof(Message).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string FailedToCreateFile {
            get {
                return ResourceManager.GetString("FailedToCreateFile", resourceCulture);
            }
        }

        public static string FailedToLoadFile {
            get {
                return ResourceManager.GetString("FailedToLoadFile", resourceCulture);
            }
        }

        public static string FailedToSaveFile {
            get {
                return ResourceManager.GetString("FailedToSaveFile", resourceCulture);
            }
        }

        public static string FileFail {
            get {
                return ResourceManager.GetString("FileFail", resourceCulture);
            }
        }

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

        public static string FileNotMatch {
            get {
                return ResourceManager.GetString("FileNotMatch", resourceCulture);
            }
        }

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

        public static string OutOfRange {
            get {
                return ResourceManager.GetString("OutOfRange", resourceCulture);
            }
        }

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

        public static string WrongFileFormat {
            get {
                return ResourceManager.GetString("WrongFileFormat", resourceCulture);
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

        public static string AsCpuOlderFirmwareBugPreventionMessage1 {
            get {
                return ResourceManager.GetString("AsCpuOlderFirmwareBugPreventionMessage1", resourceCulture);
            }
        }

        public static string SlaveAddressMustSameWithFuncCard_Format {
            get {
                return ResourceManager.GetString("SlaveAddressMustSameWithFuncCard_Format", resourceCulture);
            }
        }
    }
}
