namespace Sytemex.Converter.UI.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Sytemex.Converter.UI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Add {
            get {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }

        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }

        public static string ButtonAddFilesMore {
            get {
                return ResourceManager.GetString("ButtonAddFilesMore", resourceCulture);
            }
        }

        public static string ButtonLikeLink {
            get {
                return ResourceManager.GetString("ButtonLikeLink", resourceCulture);
            }
        }

        public static string ButtonLikeNormal {
            get {
                return ResourceManager.GetString("ButtonLikeNormal", resourceCulture);
            }
        }

        public static string ButtonLikeOver {
            get {
                return ResourceManager.GetString("ButtonLikeOver", resourceCulture);
            }
        }

        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }

        public static string Cut {
            get {
                return ResourceManager.GetString("Cut", resourceCulture);
            }
        }

        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }

        public static string FileNotSupportedAlertFormFileNotSupportedText {
            get {
                return ResourceManager.GetString("FileNotSupportedAlertFormFileNotSupportedText", resourceCulture);
            }
        }

        public static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }

        public static string WaitItemsAddingFormCurrentProcessingText {
            get {
                return ResourceManager.GetString("WaitItemsAddingFormCurrentProcessingText", resourceCulture);
            }
        }
    }
}
