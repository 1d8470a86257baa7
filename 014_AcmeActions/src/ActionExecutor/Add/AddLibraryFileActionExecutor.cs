/*
 * Puts a library name at the front of the linker library list in every build configuration of a
 * project. If the name is already listed, it records an INFO log entry on the action info instead.
 * Execute runs AddLibraryName once per configuration through the configuration manager.
 */
using Acme.Actions.ActionInfo;
using Acme.Actions.ActionInfo.Add;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services;
using EnvDTE;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Acme.Actions.ActionExecutor.Add
{
    public class AddLibraryFileActionExecutor : ComponentActionExecutor
    {
        private AddLibraryFileActionInfo addLibraryFileActionInfo;

        public AddLibraryFileActionExecutor(AddLibraryFileActionInfo addLibraryFileActionInfo)
        {
            this.addLibraryFileActionInfo = addLibraryFileActionInfo;
        }
        public override void Execute(Object projectObject)
        {
            try
            {
                dynamic projectHandle = ((Project)projectObject).Object;
                // AddLibraryName runs once per configuration, so the name is added to, or logged
                // for, each one on its own.
                projectHandle.ConfigurationManager.ModifyAllConfigurations(new Action<object>(AddLibraryName));
            }
            catch (Exception ex)
            {
                // The new exception carries the library name and the inner exception of the caught
                // one, not the caught exception itself.
                throw new Exception(string.Format("Failed to add library file {0} to the project toolchain settings . {1}", addLibraryFileActionInfo.LibraryName, ex.Message), ex.InnerException);
            }
        }

        private void AddLibraryName(dynamic configProperties)
        {
            dynamic toolChainOptions = configProperties.ToolchainOptions;
            IList<string> libraries = toolChainOptions.Linker.Libraries;
            // Case is ignored, so "M" and "m" count as the same library.
            if (!(libraries.Contains(addLibraryFileActionInfo.LibraryName, StringComparer.InvariantCultureIgnoreCase)))
                libraries.Insert(0, addLibraryFileActionInfo.LibraryName);
            else
            {
                var log = string.Format("Library Already Present. Cannot add.{0}", addLibraryFileActionInfo.LibraryName);
                // When several configurations already hold the name, each run replaces this log,
                // so only the last one is kept.
                addLibraryFileActionInfo.Log = new ComponentActionLogInfo
                {
                    Status = LogStatus.INFO,
                    StatusDescription = log
                };
            }
            // Writes the edited options back to the configuration.
            configProperties.ToolchainOptions = toolChainOptions;
        }
    }
}
