/*
 * Declares every IFdkProject property, plus the board and ASF settings for example projects, as
 * abstract members. A subclass such as AsfExampleProjectContributor supplies all storage and
 * behaviour. The class adds no state or logic of its own.
 */
using System;
using Fdk.Common;
using Fdk.DataProvider.ProjectSettingsSaver;

namespace Fdk.DataProvider.DataModel
{
    public abstract class FdkExampleProject : IFdkProject
    {
        #region IFdkProject properties

        public abstract string UniqueId { get; set; }
        public abstract string Description { get; set; }
        public abstract string HelpUrl { get; set; }
        public abstract Common.Globals.ProjectTypes ProjectType { get; }
        public abstract string ProjectName { get; set; }
        public abstract string ProjectPath { get; set; }
        public abstract bool IsProjectDirectoryCreated { get; set; }
        public abstract string SolutionName { get; set; }
        /// <summary>
        /// ProjectLanguageName, ProjectTemplateFileName and ProjectType have getters only, so they
        /// cannot be assigned through this type.
        /// </summary>
        public abstract string ProjectLanguageName { get; }
        public abstract string ProjectTemplateFileName { get; }
        public abstract string AsfXmlPath { get; set; }
        public abstract string SourcePath { get; set; }
        public abstract string ConfigPath { get; set; }
        public abstract bool AllUsers { get; set; }
        #endregion

        #region IBoardProject for ASF properties

        public abstract string BoardId { get; set; }
        public abstract string Name { get; set; }
        public abstract string ShortName { get; set; }
        public abstract string Caption { get; set; }
        public abstract string Device { get; set; }
        public abstract string DeviceSeries { get; set; }
        public abstract string AsfVersion { get; set; }
        public abstract string Version { get; set; }
        public abstract string Author { get; set; }
        public abstract string Org { get; set; }
        #endregion
    }
}
