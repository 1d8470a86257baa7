namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Teltarex.VsIde.AvrStudio.Asf.ActionBase.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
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
                resourceCulture = value;
            }
        }

        internal static string AddApiHeaderOperationActionDescription {
            get {
                return ResourceManager.GetString("AddApiHeaderOperationActionDescription", resourceCulture);
            }
        }
		
		internal static string AddAssemblerFlagOperationActionElementDescription {
            get {
                return ResourceManager.GetString("AddAssemblerFlagOperationActionElementDescription", resourceCulture);
            }
        }

        internal static string AddIncludeOperationActionDescription {
            get {
                return ResourceManager.GetString("AddIncludeOperationActionDescription", resourceCulture);
            }
        }

        internal static string AddLibraryOperationActionElementDescription {
            get {
                return ResourceManager.GetString("AddLibraryOperationActionElementDescription", resourceCulture);
            }
        }

        internal static string AddLibraryPathOperationActionElementDescription {
            get {
                return ResourceManager.GetString("AddLibraryPathOperationActionElementDescription", resourceCulture);
            }
        }

        internal static string AddPostBuildCommand {
            get {
                return ResourceManager.GetString("AddPostBuildCommand", resourceCulture);
            }
        }

        internal static string DefineSymbolOperationActionElementDescription {
            get {
                return ResourceManager.GetString("DefineSymbolOperationActionElementDescription", resourceCulture);
            }
        }
        internal static string DeleteOperationActionElementDescription {
            get {
                return ResourceManager.GetString("DeleteOperationActionElementDescription", resourceCulture);
            }
        }
        
        internal static string ImportOperationActionElementDescription {
            get {
                return ResourceManager.GetString("ImportOperationActionElementDescription", resourceCulture);
            }
        }

        internal static string PropertyNotFoundInAppbuilderContext {
            get {
                return ResourceManager.GetString("PropertyNotFoundInAppbuilderContext", resourceCulture);
            }
        }

        internal static string RemoveApiHeaderOperationActionDescription {
            get {
                return ResourceManager.GetString("RemoveApiHeaderOperationActionDescription", resourceCulture);
            }
        }
		
		 internal static string RemoveAssemblerFlagOperationActionElementDescription {
            get {
                return ResourceManager.GetString("RemoveAssemblerFlagOperationActionElementDescription", resourceCulture);
            }
        }

        internal static string RemoveDefineSymbolOperationActionElementDescription {
            get {
                return ResourceManager.GetString("RemoveDefineSymbolOperationActionElementDescription", resourceCulture);
            }
        }
        internal static string RemoveIncludeOperationActionElementDescription {
            get {
                return ResourceManager.GetString("RemoveIncludeOperationActionElementDescription", resourceCulture);
            }
        }

        internal static string RemoveLibraryOperationActionElementDescription {
            get {
                return ResourceManager.GetString("RemoveLibraryOperationActionElementDescription", resourceCulture);
            }
        }

        internal static string RemoveLibraryPathOperationActionElementDescription {
            get {
                return ResourceManager.GetString("RemoveLibraryPathOperationActionElementDescription", resourceCulture);
            }
        }

        internal static string RemovePostBuildCommand {
            get {
                return ResourceManager.GetString("RemovePostBuildCommand", resourceCulture);
            }
        }
    }
}
