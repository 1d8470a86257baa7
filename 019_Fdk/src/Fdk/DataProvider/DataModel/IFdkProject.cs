using Fdk.Common.Globals;

namespace Fdk.DataProvider.DataModel
{
    /// <summary>
    /// ATBDK user project interface
    /// </summary>
    public interface IFdkProject
    {
        /// <summary>
        /// Project UniqueId Element
        /// Unique project identifier.
        /// Use uniqueidgen tool to obtain Id. Should never be changed.
        /// </summary>
        string UniqueId { get; set; }

        /// <summary>
        /// User defined description of project.
        ///</summary>
        string Description { get; set; }

        /// <summary>
        /// Url to doxygen-generated project help.
        /// </summary>
        string HelpUrl { get; set; }

        /// <summary>
        /// type of project (stack/example/module/unit-test)
        /// </summary>
        ProjectTypes ProjectType { get; }

        /// <summary>
        /// project resolved from solution local path.
        /// </summary>
        string ProjectName { get; set; }

        /// <summary>
        /// Project (module/stack/example/unit-test) path
        /// </summary>
        string ProjectPath { get; set; }

        /// <summary>
        /// Indicates if project file is created
        /// </summary>
        bool IsProjectDirectoryCreated { set; get; }

        /// <summary>
        /// solution name is resolved from solutions local path.
        /// </summary>
        string SolutionName { get; set; }

        /// <summary>
        /// Asf.xml path
        /// </summary>
        string AsfXmlPath { get; set; }

        /// <summary>
        /// programming language used in module
        /// </summary>
        string ProjectLanguageName { get; }

        /// <summary>
        /// name of the file template to be used when creating a module
        /// </summary>
        string ProjectTemplateFileName { get; }

        /// <summary>
        /// Source files path
        /// </summary>
        /// <value>String contains only path without file name</value>
        string SourcePath { get; set; }

        /// <summary>
        /// Configuration files path
        /// </summary>
        /// <value>String contains only path without file name</value>
        string ConfigPath { get; set; }

        /// <summary>
        /// Version of the project
        /// </summary>
        string Version { get; set; }

        /// <summary>
        /// Project author
        /// </summary>
        string Author { set; get; }

        /// <summary>
        /// Install for all users
        /// </summary>
        bool AllUsers { get; set; }
    }
}
