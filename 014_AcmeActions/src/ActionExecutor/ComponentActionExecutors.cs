/*
 * Turns each action info into the executor that carries it out. The info classes' ActionExecutor
 * properties call the single shared instance and pass themselves. Each Get method then wraps that
 * info in a new executor of the matching type. No executor is cached, so every request gives a
 * separate object, and the factory keeps no state apart from its own instance.
 */
using Acme.Actions.ActionInfo.Add;
using Acme.Actions.ActionInfo.Remove;
using Acme.Actions.ActionInfo.Backup;

using Acme.Actions.ActionExecutor.Add;
using Acme.Actions.ActionExecutor.Remove.ToolchainUpdater;
using Acme.Actions.ActionExecutor.Remove;
using Acme.Actions.ActionExecutor.Add.ToolchainUpdater;
using Acme.Actions.ActionExecutor.Backup;

namespace Acme.Actions.ActionExecutor
{
	public class ComponentActionExecutors : IComponentActionExecutors
	{
		/// <summary>
		/// Holds the shared factory once Instance has been read; it is null until then.
		/// </summary>
		private static ComponentActionExecutors _instance;

		#region  Constructor
		/// <summary>
		/// Private, so Instance is the only way to get a factory.
		/// </summary>
		private ComponentActionExecutors() { }

		#endregion

		/// <summary>
		/// Creates the factory on first access and returns the cached one on every later access.
		/// </summary>
		public static ComponentActionExecutors Instance => _instance ?? (_instance = new ComponentActionExecutors());

		#region Add

		/// <summary>
		/// Builds a fresh executor around the given info, so repeated calls with the same info give
		/// distinct executors.
		/// </summary>
		public IComponentActionExecutor GetImportFileExecutor(ImportActionInfo importActionInfo)
		{
			return new ImportActionExecutor (importActionInfo);
		}

		public IComponentActionExecutor GetIncludeFileExecutor(IncludeActionInfo includeActionInfo)
		{
			return new IncludeActionExecutor(includeActionInfo);
		}

		public IComponentActionExecutor GetIncludeAllFileExecutor(IncludeAllActionInfo includeAllActionInfo)
		{
			return new IncludeAllActionExecutor(includeAllActionInfo);
		}

		public IComponentActionExecutor GetRetComponentDotHInfoExecutor(AddRteComponentsDotHInfo addRteComponentsDotHInfo)
		{
			return new AddRteComponentDotHExecutor(addRteComponentsDotHInfo);
		}
		#endregion Add

		#region  Remove
		public IComponentActionExecutor GetRemoveMainFileExecutor(RemoveMainFileActionInfo removeMainFileActionInfo)
		{
			return new RemoveMainFileActionExecutor(removeMainFileActionInfo);
		}

		public IComponentActionExecutor GetAddLibraryPathActionExecutor(AddLibraryPathActionInfo addLibraryPathActionInfo)
		{
			return new AddLibraryPathActionExecutor(addLibraryPathActionInfo);
		}

		public IComponentActionExecutor GetAddLibraryFileExecutor(AddLibraryFileActionInfo addLibraryFileActionInfo)
		{
			return new AddLibraryFileActionExecutor(addLibraryFileActionInfo);
		}

		/// <summary>
		/// This is the only factory method that takes a second argument. FileCopyActionInfo passes
		/// its own ProjectProperty here, and the value reaches the executor along with the info.
		/// </summary>
		public IComponentActionExecutor GetFileCopyActionExecutor(FileCopyActionInfo FileCopyActionInfo, string projectProperty)
		{
			return new FileCopyActionExecutor(FileCopyActionInfo, projectProperty);
		}

		public IComponentActionExecutor GetRemoveFileExecutor(RemoveFileActionInfo removeFileActionInfo)
		{
			return new RemoveFileActionExecutor(removeFileActionInfo);
		}

		public IComponentActionExecutor GetRemoveIncludeActionExecutor(RemoveIncludeActionInfo removeIncludeActionInfo)
		{
			return new RemoveIncludeActionExecutor(removeIncludeActionInfo);
		}

		public IComponentActionExecutor GetRemoveIncludeAllActionExecutor(RemoveIncludeAllActionInfo removeIncludeAllActionInfo)
		{
			return new RemoveIncludeAllActionExecutor(removeIncludeAllActionInfo);
		}

		public IComponentActionExecutor GetRemoveToolchainActionExecutor(RemoveToolchainActionInfo removeToolchainActionInfo)
		{
			return new RemoveToolchainActionExecutor(removeToolchainActionInfo); 
		}

		public IComponentActionExecutor GetAddToolchainActionExecutor(AddToolchainActionInfo addToolchainActionInfo)
		{
			return new AddToolchainActionExecutor(addToolchainActionInfo);
		}

		public IComponentActionExecutor GetRemoveLibraryFileActionExecutor(RemoveLibraryFileActionInfo removeLibraryFileActionInfo)
		{
			return new RemoveLibraryFileActionExecutor(removeLibraryFileActionInfo);
		}

		public IComponentActionExecutor GetRemoveLibraryPathActionExecutor(RemoveLibrarySearchPathActionInfo removeLibrarySearchPathActionInfo)
		{
			return new RemoveLibrarySearchPathActionExecutor(removeLibrarySearchPathActionInfo);
		}

        public IComponentActionExecutor GetRemoveLinkerPathActionExecutor(RemoveLinkerScriptPathActionInfo removeLinkerScriptActionInfo)
        {
            return new RemoveLinkerPathActionExecutor(removeLinkerScriptActionInfo);
        }
		#endregion Remove

		#region Back Up
		/// <summary>
		/// The backup executor needs only this info; its ModifiedFileItem decides which project
		/// file gets copied.
		/// </summary>
		public IComponentActionExecutor GetBackUpActionExecutor(BackUpActionInfo backUpActionInfo)
		{
			return new BackupActionExecutor(backUpActionInfo);
		}
		#endregion

		#region Nano
		/// <summary>
		/// Builds the executor for the info that sets the linker option UseNewlibNano.
		/// </summary>
		public IComponentActionExecutor GetUseNewlibNanoActionExecutor(UseNewlibActionInfo useNewlibActionInfo)
		{
			return new UseNewlibNanoActionExecutor(useNewlibActionInfo);
		}
		/// <summary>
		/// The parameter holds the float-support info, which is passed unchanged to
		/// AddFloatSupportActionExecutor.
		/// </summary>
		public IComponentActionExecutor GetAddFloatSupportActionExecutor(AddFloatSupportActionInfo useNewlibActionInfo)
		{
			return new AddFloatSupportActionExecutor(useNewlibActionInfo);
		}
		#endregion

		/// <summary>
		/// Internal, so it can be called only from within this assembly; the same holds for the
		/// methods below.
		/// </summary>
		internal IComponentActionExecutor GetImportToolchainSettingsExecutor(ImportToolchainSettingsActionInfo importToolchainSettingsActionInfo)
		{
			return new ImportToolchainSettingsActionExecutor(importToolchainSettingsActionInfo);
		}

        /// <summary>
        /// Wraps the linker script info, with its FilePath and isReconfiguration flag, in a new
        /// executor.
        /// </summary>
        internal IComponentActionExecutor GetLinkerScriptSettingsExecutor(IncludeLinkerScriptPathInfo includeNonSecuredLinkerScriptInfo)
        {
			return new IncludeLinkerScriptPathActionExecutor(includeNonSecuredLinkerScriptInfo);
        }

        internal IComponentActionExecutor GetImportNonsecureFilesExecutor(ImportNonsecureFilesActionInfo importNonsecureFilesPathInfo)
        {
            return new ImportNonsecureFilesActionExecutor(importNonsecureFilesPathInfo);
        }

        /// <summary>
        /// Returns the removal counterpart of the import executor, which removes each listed file
        /// and saves the project.
        /// </summary>
        internal IComponentActionExecutor GetRemoveNonsecureFilesExecutor(RemoveNonsecureFilesActionInfo removeNonsecureFilesPathInfo)
        {
			return new RemoveNonsecureFilesActionExecutor(removeNonsecureFilesPathInfo);
        }
    }
}
