/*
 * Serves the strings of the embedded resource set "Resource.Resx.UpDownForm" through static
 * properties, one per key. Each property calls GetString on a manager that the ResourceManager
 * property creates on first access and caches for all later reads. Every lookup passes the culture
 * stored through the Culture property, and a null culture means the thread's CurrentUICulture.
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
    public class UpDownForm {
        /// <summary>
        /// Manager created lazily, null until first use and then shared by every property in this
        /// class.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Culture override for this resource set alone; it is null by default.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UpDownForm() {
        }
        
        /// <summary>
        ///   이 클래스에서 사용하는 캐시된 ResourceManager 인스턴스를 반환합니다.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The first property read builds the manager. If the resource set is absent from
                // the assembly, the failure comes from GetString, not from this constructor call.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Resource.Resx.UpDownForm", typeof(UpDownForm).Assembly);
                    resourceMan = temp;
                }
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
                // A culture without satellite resources is accepted, and lookups then fall back
                // through its parent cultures to the neutral set.
                resourceCulture = value;
            }
        }
        
        public static string ALL_DONE {
            get {
                return ResourceManager.GetString("ALL_DONE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses the same key as NWForm.COMMENT but resolves it from this class's own set, so its
        /// text is independent.
        /// </summary>
        public static string COMMENT {
            get {
                return ResourceManager.GetString("COMMENT", resourceCulture);
            }
        }
        
        public static string CONTINUE {
            get {
                return ResourceManager.GetString("CONTINUE", resourceCulture);
            }
        }
        
        public static string NAME {
            get {
                return ResourceManager.GetString("NAME", resourceCulture);
            }
        }
        
        public static string NO_CHECK_ITEM {
            get {
                return ResourceManager.GetString("NO_CHECK_ITEM", resourceCulture);
            }
        }
        
        public static string OPTION {
            get {
                return ResourceManager.GetString("OPTION", resourceCulture);
            }
        }
        
        public static string PASSWORD {
            get {
                return ResourceManager.GetString("PASSWORD", resourceCulture);
            }
        }
        
        public static string PAUSE {
            get {
                return ResourceManager.GetString("PAUSE", resourceCulture);
            }
        }
        
        public static string PAUSE_FIRST {
            get {
                return ResourceManager.GetString("PAUSE_FIRST", resourceCulture);
            }
        }
        
        public static string PAUSING {
            get {
                return ResourceManager.GetString("PAUSING", resourceCulture);
            }
        }
        
        public static string PROJECT_DOWNLOADER {
            get {
                return ResourceManager.GetString("PROJECT_DOWNLOADER", resourceCulture);
            }
        }
        
        public static string PROJECT_UPLOADER {
            get {
                return ResourceManager.GetString("PROJECT_UPLOADER", resourceCulture);
            }
        }
        
        public static string SECOND {
            get {
                return ResourceManager.GetString("SECOND", resourceCulture);
            }
        }
        
        public static string START {
            get {
                return ResourceManager.GetString("START", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every property here, this returns null when the key is absent from the resolved
        /// culture and all its fallbacks.
        /// </summary>
        public static string STATUS {
            get {
                return ResourceManager.GetString("STATUS", resourceCulture);
            }
        }
    }
}
