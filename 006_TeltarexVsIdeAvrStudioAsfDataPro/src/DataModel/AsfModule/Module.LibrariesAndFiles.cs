/*
 * Exposes a module's build settings (compiler libraries, preprocessor defines, license files and
 * distributable files) as string lists pulled from a Python-side object through the scope's item
 * keys. Most lists come from the shared GetBuildItems helper, which is handed each backing field
 * by reference along with the scope key to read. Defines are built here instead, because each
 * entry from get_build is turned into "name=value" pairs, and the result is kept in _defines so
 * the Python call runs only while that field is null.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule
{
    #region Using Directives
    using IronPython.Hosting;
    using IronPython.Runtime.Types;
    using Microsoft.Win32;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Resources;
    using System.Dynamic;
    using System.Reflection;
    using global::Asf.Service.Interface;
    #endregion

    /// <summary>
    /// Module data model
    /// </summary>
    public partial class Module : IAsfModule
    {
        #region Fields

        /// <summary>
        /// Indexer to store asf python object to avoid memory exhaustion
        /// </summary>
        private static readonly Dictionary<object, string> MapPyModuleObjectToDevice = new Dictionary<object, string>();

        #endregion Fields

        #region Properties


        /// <summary>
        /// Gets the BuildCompilerLibrary
        /// </summary>
        /// <value>The BuildCompilerLibrary.</value>
        public virtual List<string> CompilerLibraries
        {
            get
            {
                return this.GetBuildItems(ref _compilerLibraries, _scope.BuildCompilerLibrary);
            }
        }

        /// <summary>
        /// Gets the BuildDefine
        /// </summary>
        /// <value>The BuildDefine.</value>
        public virtual List<string> Defines
        {
            get
            {
                // The list is built only on first access; later reads return the same instance, so
                // callers that change it change what every later read sees.
                if (_defines == null)
                {
                    _defines = new List<string>();
                    // get the item group list from python dll
                    dynamic temp = PyObject.get_build(_scope.BuildDefine,
                                                      Toolchain,
                                                      false);
                    // Each entry is iterated as a sequence of strings, for example a name followed
                    // by an optional value.
                    foreach (var entry in temp)
                    {
                        var values = new List<string>();
                        foreach (var element in entry)
                        {
                            // Empty elements are dropped, so an entry such as ["DEBUG", ""] leaves
                            // only "DEBUG" pending.
                            if (!string.IsNullOrEmpty(element))
                            {
                                values.Add(element);
                            }

                            // Values pair up in order: ["F_CPU", "8000000"] becomes
                            // "F_CPU=8000000", and ["A", "B", "C"] gives "A=B" with "C" left over.
                            if (values.Count == 2)
                            {
                                _defines.Add(values[0] + "=" + values[1]);
                                values.Clear();
                            }
                        }

                        // A leftover unpaired value, such as "DEBUG" or "C" above, is added on its
                        // own as a define with no value.
                        values.ForEach(_defines.Add);
                    }
                }
                return _defines;
            }
        }

        /// <summary>
        /// Gets the BuildDistributeLicense
        /// </summary>
        /// <value>The BuildDistributeLicense.</value>
        public virtual List<string> LicenseFiles
        {
            get
            {
                return this.GetBuildItems(ref _licenseFiles, _scope.BuildDistributeLicense);
            }
        }

        /// <summary>
        /// Gets the BuildDistributeFile
        /// </summary>
        /// <value>The BuildDistributeFile.</value>
        public virtual List<string> DistributeFiles
        {
            get
            {
                return GetBuildItems(ref _distributeFiles, _scope.BuildDistributeFile);
            }
        }

        /// <summary>
        /// Gets the BuildDistributeUserFile
        /// </summary>
        /// <value>The BuildDistributeUserFile.</value>
        public virtual List<string> DistributeUserFiles
        {
            get
            {
                // A failure while reading user files is swallowed and the property yields an empty
                // list, so callers never see an exception from this getter.
                try
                {
                    this.GetBuildItems(ref _distributeUserFiles, _scope.BuildDistributeUserFile);
                }
                catch
                {
                    _distributeUserFiles = new List<string>();
                }

                return _distributeUserFiles;
            }
        }
        #endregion Properties

    }
}
