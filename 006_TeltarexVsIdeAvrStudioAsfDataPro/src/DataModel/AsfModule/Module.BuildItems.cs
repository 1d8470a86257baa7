/*
 * Exposes a module's build items as string lists, each tied to a _scope entry. The first five
 * properties pass their backing field by ref to GetBuildItems along with that entry. The
 * config-required header list is built here instead: on first read it is filled from
 * PyObject.get_build for the current Toolchain, reduced to bare file names, and kept in its field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IronPython.Runtime;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule

{
    public partial class Module : global::Asf.Service.Interface.IAsfModule
    {
        public virtual List<string> Include
        {
            get
            {
                return GetBuildItems(ref _include, _scope.BuildInclude);
            }
        }
        public virtual List<string> CSource
        {
            get
            {
                return GetBuildItems(ref _csource, _scope.BuildC);
            }
        }
        public virtual List<string> BuildLinkerScript
        {
            get
            {
                return GetBuildItems(ref _buildLinkerScript, _scope.BuildLinkerScript);
            }
        }
        public virtual List<string> AsmSource
        {
            get
            {
                return GetBuildItems(ref _asmSource, _scope.BuildAssembly);
            }
        }
        public virtual List<string> BuildHeaders
        {
            get
            {
                return GetBuildItems(ref _buildHeaders, _scope.BuildHeader);
            }
        }
        public virtual List<string> ModuleConfigRequiredHeaderFiles
        {
            get
            {
                try
                {
                    // Filled only once, so later reads return the stored list and ignore any later
                    // Toolchain change.
                    if (_moduleConfigRequiredHeaderFiles == null)
                    {
                        _moduleConfigRequiredHeaderFiles = new List<string>();
                        var allRequiredHeaderFilesPyObj = PyObject.get_build(_scope.BuildModuleConfigRequiredHeaderFile, this.Toolchain, true);
                        foreach (var header in allRequiredHeaderFilesPyObj)
                        {
                            var parsedFileName = Path.GetFileName((string)header);
                            // Duplicates are checked after the directory is stripped, so a/x.h and
                            // b/x.h give a single x.h entry.
                            if ((!string.IsNullOrEmpty(header)) && (!_moduleConfigRequiredHeaderFiles.Contains(parsedFileName)))
                            {
                                _moduleConfigRequiredHeaderFiles.Add(parsedFileName);
                            }
                        }
                    }
                    return _moduleConfigRequiredHeaderFiles;
                }
                catch (Exception e)
                {
                    // Any failure returns a new empty list, which is not stored in the field.
                    return new List<string>();
                }
            }
        }
    }
}
