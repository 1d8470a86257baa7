/*
 * Holds the element names and attribute names used when building the ASF XML. The element classes
 * pass these as their element names and attribute keys, for example board, build and module for
 * elements and id, caption and value for attributes. Several names serve more than one element.
 * The value attribute, for instance, is written by the config, device-support, generator, keyword
 * and info elements.
 */
namespace Fdk.DataProvider.DataModel.AsfXml
{
    public class AsfXmlConstants
    {
        /// <summary>
        /// Every member is const, so its text is compiled into each assembly that uses it. Changing
        /// one requires rebuilding those callers.
        /// </summary>
        public const string Value = "value";
        public const string Name = "name";
        public const string Toolchain = "toolchain";
        public const string ToolchainConfig = "toolchain-config";
        public const string ToolchainConfigList = "toolchain-config-list";
        /// <summary>
        /// In this run, Board and Build name elements, while Id, Caption, Vendor, Type and Subtype
        /// are attribute keys written by the board, build and module elements.
        /// </summary>
        public const string Board = "board";
        public const string Id = "id";
        public const string Caption = "caption";
        public const string Mcu = "mcu";
        public const string Vendor = "vendor";
        public const string Build = "build";
        public const string Type = "type";
        public const string Subtype = "subtype";
        public const string IncludePath = "include-path";
        public const string CSource = "c-source";
        public const string ASMSource = "asm-source";
        public const string HeaderFile = "header-file";
        public const string Distribute = "distribute";
        public const string Define = "define";
        public const string LinkerConfig = "linker-config";
        public const string File = "file";
        public const string Directory = "directory";
        public const string UserFile = "user-file";
        public const string License = "license";
        public const string API = "api";
        public const string Path = "path";
        public const string User = "user";
        public const string Script = "script";
        public const string Compiler = "compiler";
        public const string Info = "info";
        public const string Description = "description";
        public const string KeyWord = "keyword";
        public const string Kit = "kit";
        public const string Technology = "technology";
        public const string Category = "category";
        public const string OnlineHelp = "online-help";
        public const string OfflineHelp = "offline-help";
        public const string ModuleHelpPage = "module-help-page";
        public const string Guiflag = "gui-flag";
        public const string MoveToRoot = "move-to-root";
        //project
        public const string Summary = "summary";
        /// <summary>
        /// DeviceSupport is the child element added under board and project elements.
        /// RequireExternal, together with EidRef and IdRef, forms the external require element.
        /// </summary>
        public const string DeviceSupport = "device-support";
        public const string RequireExternal = "require-external";
        public const string EidRef = "eidref";
        public const string IdRef = "idref";
        // Generator
        public const string Generator = "generator";


        //ModuleTypes
        public const string Module = "module";
        public const string Driver = "driver";
        public const string Component = "component";
        public const string Service = "service";
        public const string Library = "library";
        public const string Application = "application";
        public const string Meta = "meta";
        public const string BuildSpecific = "build-specific";

        //ProjectTypes
        public const string Project = "project";
        /// <summary>
        /// Config and Require also name elements, used by the config and require element classes.
        /// </summary>
        public const string Config = "config";
        public const string Normal = "normal";
        public const string Template = "template";
        public const string UnitTest = "unit-test";
        public const string Require = "require";

        //dox
        public const string ASF = "asf";
        public const string XmlVersion = "xmlversion";
        public const string Workspace = "workspace-name";
        public const string ForceCaption = "force-caption";
        public const string ForceDescription = "force-description";
    }
}
