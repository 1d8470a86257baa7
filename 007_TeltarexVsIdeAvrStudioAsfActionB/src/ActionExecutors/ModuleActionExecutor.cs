using System.Collections.Generic;
using System.Linq;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using System.IO;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors
{
    /// <summary>
    /// executes only include action
    /// </summary>
    public abstract class ModuleActionExecutor : IModuleActionExecutor, IFrameworkProjectFileModifier
    {
        /// <summary>
        /// Executes the include action.
        /// </summary>
        public abstract void Execute(object project);

        /// <summary>
        /// The file lists are created here and their setters are private, so they are never null
        /// and subclasses can only add to or clear the same list instances.
        /// </summary>
        protected ModuleActionExecutor()
        {
            // Starts empty, so a caller reading it after Execute sees no imports unless the
            // executor added some.
            this.FilesImportedIntoProject = new List<ImportedFileInfo>();
            // Starts empty for the same reason; callers should consult CanDeleteFiles before
            // relying on its contents.
            this.FilesDeletedFromProject = new List<string>();//Files that are deleted from the project
        }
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
        public virtual bool CanImportFiles 
        { 
            // By default an executor imports nothing; an override returning true takes on the duty
            // of filling FilesImportedIntoProject during Execute.
            get
            {
                return false;
            } 
        }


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
        public virtual bool CanDeleteFiles 
        {
            // By default an executor deletes nothing; an override returning true takes on the duty
            // of filling FilesDeletedFromProject during Execute.
            get 
            {
                return false;
            } 
        }
        /// <summary>
        /// If the module action executor provides a option for importing files into the 
        /// framework project the execute method should return the list of imported file info
        /// </summary>
        public IList<ImportedFileInfo> FilesImportedIntoProject { get; private set; }

        /// <summary>
        /// If the module action executor provides a option for deleting files into the 
        /// framework project the execute method should return the list of deleted file path
        /// </summary>
        public IList<string> FilesDeletedFromProject { get; private set; }

        /// <summary>
        /// Copies the file.
        /// </summary>
        /// <param name="distribution">The distribution.</param>
        /// <param name="src">The SRC.</param>
        /// <param name="dst">The DST.</param>
        protected void CopyFile(AsfDistribution distribution, string src, string dst)
        {
            // Both streams are disposed even if copying throws, so a failed copy leaves no open
            // handle on the distribution file or the target.
            using (Stream source = distribution.GetFileStream(src))
            {
                // FileMode.Create overwrites an existing file at dst, and throws if its folder
                // does not exist.
                using (FileStream destination = new FileStream(dst, FileMode.Create))
                {
                    source.CopyTo(destination);
                }
            }
        }
    }
}
