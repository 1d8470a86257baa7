namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.Properties {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Teltarex.VsIde.AvrStudio.Asf.DataProvider.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string FailedToInitializeAsfDistibution {
            get {
                return ResourceManager.GetString("FailedToInitializeAsfDistibution", resourceCulture);
            }
        }

        internal static string IronPythonLibsMissing {
            get {
                return ResourceManager.GetString("IronPythonLibsMissing", resourceCulture);
            }
        }

        internal static string PythonScriptsMissing {
            get {
                return ResourceManager.GetString("PythonScriptsMissing", resourceCulture);
            }
        }
    }
}
