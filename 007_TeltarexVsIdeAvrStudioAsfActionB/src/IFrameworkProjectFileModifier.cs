using System.Collections.Generic;
using System.Linq;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase
{
	/// <summary>
	/// Lets a caller learn which files an executor imported or deleted, so the project file list
	/// can be kept in step with the disk; the two flags tell which list is meaningful.
	/// </summary>
	public interface IFrameworkProjectFileModifier
	{
        /// <summary>
        /// If the module action executor provides a option for importing files into the framework project 
        /// it can return true.This is specially useful when the framework project template does not have 
        /// some deleted/renamed files in the latest version. The framework can also delete a file form the
        /// project.
        /// </summary>
        /// <remarks>
        /// If a executor return true, the FilesImportedFromProject must return a list of new imported
        /// files in the project
        /// </remarks>
        bool CanImportFiles { get; }

        /// <summary>
        /// Specifies whether the module action executor can delete files from the project.
        /// This is specially useful when the framework project template does not have 
        /// some deleted/renamed file in the latest version. The framework can also import a file
        /// into the project.
        /// </summary>
        /// <remarks>
        /// If the property returns true then FilesDeletedFromProject should have a list of deleted
        /// files.
        /// </remarks>
        bool CanDeleteFiles { get; }

        /// <summary>
        /// If the module action executor provides a option for importing files into the 
        /// framework project the execute method should return the list of imported file info
        /// </summary>
        IList<ImportedFileInfo> FilesImportedIntoProject { get; }

        /// <summary>
        /// If the module action executor provides a option for deleting files into the 
        /// framework project the execute method should return the list of deleted file path
        /// </summary>
        IList<string> FilesDeletedFromProject { get; }
	}
}
