/*
 * Gathers, as constants, the MSBuild 2003 XML namespace and the element names found in such a
 * project file. These cover property and item groups, the device, output type, project version and
 * toolchain name, compile, link, none and folder items, a custom compilation setting, toolchain
 * settings with list values, and the pre-build, post-build and output path elements. No parsing
 * happens here.
 */
namespace Toolchain.XC8ToolchainProvider.XC8Common.GCCProject
{
    public class GCCParserConstants
    {
        public const string Namespace = "http://schemas.microsoft.com/developer/msbuild/2003";
        public const string PropertyGroupElementName = "PropertyGroup";
        public const string DeviceElementName = "avrdevice";
        public const string OutputTypeElementName = "OutputType";
        public const string ProjectVersionElementName = "ProjectVersion";
        public const string ToolchainIdElement = "ToolchainName";
        public const string ItemGroupElementName = "ItemGroup";
        public const string CompileElementName = "Compile";
        public const string LinkElementName = "Link";
        public const string NoneElementName = "None";
        public const string FolderElementName = "Folder";
        public const string compilerSettingElement = "CustomCompilationSetting";  
        public const string ToolchainSettingsElement = "ToolchainSettings";
        public const string AvrGccElement = "AvrGcc";
        public const string ListValuesElement = "ListValues";
        public const string ValueElement = "Value";
        public const string PrebuildElement = "PreBuildEvent";
        public const string PostbuidElement = "PostBuildEvent";
        public const string OutputPathElement = "OutputPath";
    }
}
