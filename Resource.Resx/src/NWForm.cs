/*
 * Gives typed access to the strings in the embedded resource set "Resource.Resx.NWForm", and each
 * static property reads the one entry whose key equals its name. All reads go through the
 * ResourceManager property, which creates a single manager bound to this class's assembly on first
 * use and caches it in a static field. The Culture property fills a second static field that each
 * read hands to GetString. Setting it once therefore redirects every later lookup, and leaving it
 * null lets the calling thread's CurrentUICulture decide.
 */
namespace Resource.Resx {
    /// <summary>
    ///   지역화된 문자열 등을 찾기 위한 강력한 형식의 리소스 클래스입니다.
    /// </summary>
    // 이 클래스는 ResGen 또는 Visual Studio와 같은 도구를 통해 StronglyTypedResourceBuilder
    // 클래스에서 자동으로 생성되었습니다.
    // 멤버를 추가하거나 제거하려면 .ResX 파일을 편집한 다음 /str 옵션을 使用하여 ResGen을
    // 다시 실행하거나 VS 프로젝트를 다시 빌드하십시오.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class NWForm {
        /// <summary>
        /// Holds the one manager for this resource set; it stays null until ResourceManager is
        /// first read, after which every property reuses it.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Optional culture handed to each lookup. When it is null, GetString resolves the thread's
        /// CurrentUICulture on every call, so changes to the thread's culture are followed.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Internal parameterless constructor with an empty body; the class is used only through
        /// its static members.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal NWForm() {
        }
        
        /// <summary>
        ///   이 클래스에서 사용하는 캐시된 ResourceManager 인스턴스를 반환합니다.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Uses a reference check instead of ==, so the test does not depend on any
                // equality operator a type might define.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // Binds to the base name "Resource.Resx.NWForm" in the assembly that declares
                    // NWForm. Building the manager does not open the resources, so a wrong name
                    // shows up only at the first GetString call.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Resource.Resx.NWForm", typeof(NWForm).Assembly);
                    resourceMan = temp;
                }
                // All later calls return this same instance.
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   이 강력한 형식의 리소스 클래스를 使用하여 모든 리소스 조회에 대한 현재 스레드의 CurrentUICulture
        ///   속성을 재정의합니다.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // Applies only to this class, because Main and UpDownForm keep their own culture
                // fields and must be set separately.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// A missing key yields null, not an exception, so code that formats or displays the result
        /// receives null.
        /// </summary>
        public static string ADD_CONNECTION_DISABLED {
            get {
                return ResourceManager.GetString("ADD_CONNECTION_DISABLED", resourceCulture);
            }
        }
        
        public static string ADD_STATION_DISABLED {
            get {
                return ResourceManager.GetString("ADD_STATION_DISABLED", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key keeps the property's spelling, "CloseDataExchagneTab", and must match the .resx
        /// entry character for character.
        /// </summary>
        public static string CloseDataExchagneTab {
            get {
                return ResourceManager.GetString("CloseDataExchagneTab", resourceCulture);
            }
        }
        
        /// <summary>
        /// UpDownForm also has a COMMENT property, but this one reads from a different resource
        /// set, so the two texts can differ.
        /// </summary>
        public static string COMMENT {
            get {
                return ResourceManager.GetString("COMMENT", resourceCulture);
            }
        }
        
        public static string COMMENT_CONTENT {
            get {
                return ResourceManager.GetString("COMMENT_CONTENT", resourceCulture);
            }
        }
        
        public static string DATA_EXCHANGE {
            get {
                return ResourceManager.GetString("DATA_EXCHANGE", resourceCulture);
            }
        }
        
        public static string DELETE_CONNECTION_DISABLED {
            get {
                return ResourceManager.GetString("DELETE_CONNECTION_DISABLED", resourceCulture);
            }
        }
        
        public static string DELETE_STATION_DISABLED {
            get {
                return ResourceManager.GetString("DELETE_STATION_DISABLED", resourceCulture);
            }
        }
        
        public static string DELETE_STATION_MESSAGE {
            get {
                return ResourceManager.GetString("DELETE_STATION_MESSAGE", resourceCulture);
            }
        }
        
        public static string DUPLICATION_CONNECTION {
            get {
                return ResourceManager.GetString("DUPLICATION_CONNECTION", resourceCulture);
            }
        }
        
        public static string DUPLICATION_IP {
            get {
                return ResourceManager.GetString("DUPLICATION_IP", resourceCulture);
            }
        }
        
        public static string INSERT_NEW_NAME {
            get {
                return ResourceManager.GetString("INSERT_NEW_NAME", resourceCulture);
            }
        }
        
        public static string IS_CPU_NAME {
            get {
                return ResourceManager.GetString("IS_CPU_NAME", resourceCulture);
            }
        }
        
        public static string IS_DEFAULT_MODULE_NAME {
            get {
                return ResourceManager.GetString("IS_DEFAULT_MODULE_NAME", resourceCulture);
            }
        }
        
        public static string MAX_LENGTH {
            get {
                return ResourceManager.GetString("MAX_LENGTH", resourceCulture);
            }
        }
        
        public static string MODULE_CONNECTED_SAME_NETWORK {
            get {
                return ResourceManager.GetString("MODULE_CONNECTED_SAME_NETWORK", resourceCulture);
            }
        }
        
        public static string NETWORK_VIEW {
            get {
                return ResourceManager.GetString("NETWORK_VIEW", resourceCulture);
            }
        }
        
        public static string NOT_CONNECT {
            get {
                return ResourceManager.GetString("NOT_CONNECT", resourceCulture);
            }
        }
        
        public static string NOT_SELECTPORT {
            get {
                return ResourceManager.GetString("NOT_SELECTPORT", resourceCulture);
            }
        }
        
        public static string PARAMETER {
            get {
                return ResourceManager.GetString("PARAMETER", resourceCulture);
            }
        }
        
        public static string PORT_CONNECT_SAME_NETWORK {
            get {
                return ResourceManager.GetString("PORT_CONNECT_SAME_NETWORK", resourceCulture);
            }
        }
        
        public static string RENAME {
            get {
                return ResourceManager.GetString("RENAME", resourceCulture);
            }
        }
        
        public static string SAME_CPU_NAME {
            get {
                return ResourceManager.GetString("SAME_CPU_NAME", resourceCulture);
            }
        }
        
        public static string SAME_MODULE_NAME {
            get {
                return ResourceManager.GetString("SAME_MODULE_NAME", resourceCulture);
            }
        }
        
        public static string SAME_NETWORK_NAME {
            get {
                return ResourceManager.GetString("SAME_NETWORK_NAME", resourceCulture);
            }
        }
        
        public static string SCANNER_CANNOT_RENAME {
            get {
                return ResourceManager.GetString("SCANNER_CANNOT_RENAME", resourceCulture);
            }
        }
        
        public static string UNSELECTED_DRIVER {
            get {
                return ResourceManager.GetString("UNSELECTED_DRIVER", resourceCulture);
            }
        }
        
        public static string UNSELECTED_NETWORK {
            get {
                return ResourceManager.GetString("UNSELECTED_NETWORK", resourceCulture);
            }
        }
        
        public static string USE_DEFAULT_MODULE_NAME {
            get {
                return ResourceManager.GetString("USE_DEFAULT_MODULE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        /// Adding a string to this set needs a new .resx entry plus a property of this shape whose
        /// key matches the entry name.
        /// </summary>
        public static string USE_DEFAULT_NETWORK_NAME {
            get {
                return ResourceManager.GetString("USE_DEFAULT_NETWORK_NAME", resourceCulture);
            }
        }
    }
}
