/*
 * Removes one library name from the linker's library list in every build configuration of a
 * project. ModifyAllConfigurations calls Modifications for each configuration, and names are
 * matched case-insensitively with the invariant culture. When the library is not listed, an INFO
 * log is recorded instead of an error, and the options are still written back.
 */
using Acme.Actions.ActionInfo;
using Acme.Actions.ActionInfo.Remove;
using EnvDTE;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Acme.Actions.ActionExecutor.Remove
{
    public class RemoveLibraryFileActionExecutor : ComponentActionExecutor
    {
        private readonly RemoveLibraryFileActionInfo _removeLibraryFileActionInfo;

        public RemoveLibraryFileActionExecutor(RemoveLibraryFileActionInfo removeLibraryFileActionInfo)
        {
            _removeLibraryFileActionInfo = removeLibraryFileActionInfo;
        }

        public override void Execute(object projectObject)
        {
            try
            {
                var project = (Project)projectObject;
                dynamic prjProperties = project.Object;
                prjProperties.ConfigurationManager.ModifyAllConfigurations(new Action<object>(Modifications));
            }
            catch (Exception ex)
            {
                // The new message names the library, and the new exception takes the caught
                // exception's InnerException.
                throw new Exception(string.Format("Failed to remove library file {0} from the project toolchain settings {1}",
                                                          _removeLibraryFileActionInfo.LibraryName, ex.Message), ex.InnerException);
            }
        }

        private void Modifications(dynamic configProperties)
        {
            var toolchainOptions = configProperties.ToolchainOptions;
            // Libraries is used as a List<string> so that FindIndex can locate the entry.
            var linkerLibraries = toolchainOptions.Linker.Libraries as List<string>;
            if (linkerLibraries.Contains(_removeLibraryFileActionInfo.LibraryName, StringComparer.InvariantCultureIgnoreCase))
            {
                // FindIndex uses the same comparer as Contains, so "LIBM.A" matches a stored
                // "libm.a", and only the first match is removed.
                linkerLibraries.RemoveAt(linkerLibraries.FindIndex(library => StringComparer.InvariantCultureIgnoreCase.Equals(library, _removeLibraryFileActionInfo.LibraryName)));
            }
            else
            {
                var statusDesc = string.Format("LibraryNotPresentCannotRemove {0} ", _removeLibraryFileActionInfo.LibraryName);
                _removeLibraryFileActionInfo.Log = new ComponentActionLogInfo {Status = LogStatus.INFO, StatusDescription = statusDesc};
            }
            // The options are assigned back whether or not a library was removed.
            configProperties.ToolchainOptions = toolchainOptions;
        }
    }
}
