namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig
{
    /// <summary>
    /// Contains the elements specified in the framework.config file
    /// </summary>
    public static class FrameworkConfigFileElements
    {
        /// <summary>
        /// Framework config file name
        /// </summary>
        public const string FrameworkConfigFileName = "Framework.config";

        /// <summary>
        /// Element FrameworkData
        /// </summary>
        public const string ElementFrameworkData = "framework-data";

        /// <summary>
        /// Element Options
        /// </summary>
        public const string ElementOptions = "options";

        /// <summary>
        /// Element options project
        /// </summary>
        public const string ElementProject = "project";

        /// <summary>
        /// Element Options board
        /// </summary>
        public const string ElementBoard = "board";

        /// <summary>
        /// Element options file
        /// </summary>
        public const string ElementFiles = "files";

        /// <summary>
        /// Element options documentation
        /// </summary>
        public const string ElementDocumentation = "documentation";

        /// <summary>
        /// Attribute to link to the documentation root file for a module
        /// </summary>
        public const string AttributeDocumentationHelp = "help";

        /// <summary>
        /// Element offline-documentation
        /// </summary>
        public const string ElementOfflineDocumentation = "offline-documentation";

        /// <summary>
        /// Element Option
        /// </summary>
        public const string ElementOption = "option";

        /// <summary>
        /// Element Configurations
        /// </summary>
        public const string ElementConfigurations = "configurations";
		
        /// <summary>
        /// Element Configuration
        /// </summary>
        public const string ElementConfiguration = "configuration";

        /// <summary>
        /// Attribute key
        /// </summary>
        public const string AttributeKey = "key";

        /// <summary>
        /// Attribute value
        /// </summary>
        public const string AttributeValue = "value";

        /// <summary>
        /// Attribute option id
        /// </summary>
        public const string AttributeOptionId = "id";

        /// <summary>
        /// Attribute value
        /// </summary>
        public const string AttributeOptionValue = "value";

        /// <summary>
        /// Atttribute config
        /// </summary>
        public const string AttributeConfigValue = "config";

        /// <summary>
        /// Attribute default
        /// </summary>
        public const string AttributeDefault = "default";

        /// <summary>
        /// Attribute contentid
        /// </summary>
        public const string ContentId = "content-id";

        /// <summary>
        /// Element dependencies
        /// </summary>
        public const string ElementDependencies = "dependencies";

        /// <summary>
        /// Element Fdk Extension
        /// </summary>
        public const string ElementFdkExtension = "content-extension";

        /// <summary>
        /// Attribut Org
        /// </summary>
        public const string AttributeFdkOrg = "org";

        /// <summary>
        /// Attribute uuid
        /// </summary>
        public const string AttributeUuidref = "uuidref";

        /// <summary>
        /// Attribute short name
        /// </summary>
        public const string AttributeFdkShortName = "shortname";

        /// <summary>
        /// Attribute version
        /// </summary>
        public const string AttributeFdkVersion = "version";

        /// <summary>
        /// Attribute EID
        /// </summary>
        public const string AttributeFdkEId = "eid";

        /// <summary>
        /// Element file of ASF
        /// </summary>
        public const string ElementFile = "file";

        /// <summary>
        /// Element project path of ASF
        /// </summary>
        public const string AttributeFileProjectPath = "path";

        /// <summary>
        /// Element framework id of ASF
        /// </summary>
        public const string AttributeFileFrameworkId = "framework";

        /// <summary>
        /// Element framework version of ASF
        /// </summary>
        public const string AttributeFileFrameworkVersion = "version";

        /// <summary>
        /// Element framework source of ASF
        /// </summary>
        public const string AttributeFileFrameworkSource = "source";

        /// <summary>
        /// Element changed of ASF
        /// </summary>
        public const string AttributeFileIsChanged = "changed";
    }
}
