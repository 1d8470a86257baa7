/*
 * Runs a Python interface script inside an IronPython engine and wraps the facade object it
 * creates, so .NET callers can query MCU names, MCU group maps, extensions and remote ids through
 * plain methods. A static handshake guards the single instance: BeingInitialization takes a
 * monitor lock and sets a start event, and EndInitialization records the result and releases the
 * lock, so Instance callers on other threads wait until start-up finishes. Initialize must run
 * before any member that uses the facade, because it creates the engine, executes the script and
 * fills the MCU and extension lists. LoadDistribution and RemoveCustomExtension later keep the
 * .NET extension list in step with the Python side.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IronPython.Compiler;
using IronPython.Hosting;
using IronPython.Runtime;
using IronPython.Runtime.Exceptions;
using Microsoft.Scripting.Hosting;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Device;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Properties;
using System.Threading;
using System.Reflection;
using System.Windows.Forms;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting
{
    /// <summary>
    /// Represents the scripting framework for the extension management
    /// </summary>
    public class AsfExtensionManager
    {
        #region private Members

        /// <summary>
        /// the script engine
        /// </summary>
        ScriptEngine _engine;

        /// <summary>
        /// The scope on which the script engine runs
        /// </summary>
        dynamic _scope;

        /// <summary>
        /// The python facade object for the runtime
        /// </summary>
        dynamic _pyObject;

        /// <summary>
        /// Lock object for the instance
        /// </summary>
        static readonly object LockObject = new object();

        /// <summary>
        /// Instance of the asf extension manager
        /// </summary>
        private static AsfExtensionManager _asfExtensionManager;

        /// <summary>
        /// MCU names from the facade's get_all_mcus, filled by LoadMcuList during Initialize and
        /// matched case-insensitively by IsMcuSupported.
        /// </summary>
        private readonly List<string> _mcus = new List<string>();

        /// <summary>
        /// Extension wrappers filled by LoadExtensionList, grown by LoadDistribution and shrunk by
        /// RemoveCustomExtension; Extensions exposes this same list.
        /// </summary>
        private readonly List<Extension> _extensions = new List<Extension>();

        /// <summary>
        /// Set by BeingInitialization and never reset in this class, so Instance can tell "start-up
        /// never began" apart from "start-up in progress or done".
        /// </summary>
        static ManualResetEventSlim InitializationStartEvent = new ManualResetEventSlim();

        /// <summary>
        /// Distinct directories of the extension xml files, rebuilt from scratch on each Initialize
        /// call.
        /// </summary>
        private List<string> _listFdkXmlPaths;

        /// <summary>
        /// Relative to Application.StartupPath; see IronPythonLibPath.
        /// </summary>
        private const string IRON_PYTHON_LIB_PATH = "IronPython\\Lib";

        #endregion private members

        #region public members

        /// <summary>
        /// Gets the extension manager scope
        /// </summary>
        public dynamic Scope
        {
            // Null until Initialize has created the engine scope.
            get
            {
                return _scope;
            }
        }

        /// <summary>
        /// Signal indicating begining of extensionmanager initialization
        /// </summary>
        public static void BeingInitialization()
        {
            // The lock is taken before the event is set, so any thread that sees the event in
            // Instance then blocks on the lock until EndInitialization releases it. The same
            // thread must later call EndInitialization, because Monitor.Exit throws when called
            // from a thread that does not own the lock.
            LockInstance();
            InitializationStartEvent.Set();
        }

        /// <summary>
        /// Signal end of initialization
        /// </summary>
        /// <param name="bInitializationStatus">initialization status</param>
        public static void EndInitialization(bool bInitializationStatus)
        {
            // The flag is written before the lock is released, so waiting threads that resume
            // already see the final status.
            _initialized = bInitializationStatus;
            ReleaseInstance();
        }

        /// <summary>
        /// When set, every Instance call that reaches the locked path rethrows it instead of
        /// handing out the manager.
        /// </summary>
        public static Exception InitializationException { get; set; }

        /// <summary>
        /// Lock the extension manager instance via the lock object
        /// </summary>
        private static void LockInstance()
        {
            Monitor.Enter(LockObject);
        }

        /// <summary>
        /// Release lock on the extension manager instance
        /// </summary>
        private static void ReleaseInstance()
        {
            Monitor.Exit(LockObject);
        }

        private static bool _initialized = false;

        /// <summary>
        /// Gets the instance of the AsfExtensionManager
        /// </summary>
        public static AsfExtensionManager Instance
        {
            get
            {
                // Fast path with no locking once EndInitialization(true) has run.
                if (_initialized)
                {
                    return _asfExtensionManager;
                }

                // Wait(0) returns at once without blocking, so calling Instance before
                // BeingInitialization fails straight away.
                if (!InitializationStartEvent.Wait(0))
                {
                    throw new InvalidOperationException("AsfExtensionManager Instance not initialized..");
                }

                // Blocks while the initializing thread holds the lock. Because Monitor is
                // reentrant, the initializing thread itself can still get the instance here.
                LockInstance();

                try
                {
                    if (InitializationException != null)
                    {
                        // Initialization had been failed before throw exception again
                        throw InitializationException;
                    }

                    // Created lazily under the lock, so at most one instance is built.
                    return _asfExtensionManager ?? (_asfExtensionManager = new AsfExtensionManager());
                }
                finally
                {
                    ReleaseInstance();
                }
            }
        }

        /// <summary>
        /// Set by Initialize to the asf.h template beside the scripts; unlike the script path, its
        /// existence is not checked.
        /// </summary>
        public string AsfHeaderTemplate
        {
            get;
            private set;
        }

        #endregion pubilc Members

        #region public methods

        /// <summary>
        /// Initialize the extension framework
        /// </summary>
        /// <param name="listFdkXmlFiles">the extension xml files</param>
        public void Initialize(List<string> listFdkXmlFiles)
        {
            _listFdkXmlPaths = new List<string>();

            // Both paths are resolved against the directory of the executing assembly; a missing
            // script aborts before any engine is created.
            string scriptPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "scripts\\tools\\project_generator\\asf_avrstudio5_interface.py");
            AsfHeaderTemplate = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "scripts\\tools\\project_generator\\templates\\asf.h");
            if (!File.Exists(scriptPath))
            {
                throw new FileNotFoundException(string.Format(Resources.PythonScriptsMissing, scriptPath));
            }

            // Receives one directory per file, duplicates included, while _listFdkXmlPaths keeps
            // each directory once. For example, two xml files in one folder give two entries here
            // but one there.
            PythonList fdkXmlPathList = new PythonList();

            foreach (string fdkXmlFile in listFdkXmlFiles)
            {
                if (File.Exists(fdkXmlFile))
                {
                    if (!_listFdkXmlPaths.Contains(Path.GetDirectoryName(fdkXmlFile)))
                    {
                        _listFdkXmlPaths.Add(Path.GetDirectoryName(fdkXmlFile));
                    }

                    fdkXmlPathList.Add(Path.GetDirectoryName(fdkXmlFile));
                }
                else
                {
                    // Any missing file aborts Initialize before the engine is created.
                    throw new FileNotFoundException(string.Format("The extension.xml - {0} is missing",fdkXmlFile));
                }
            }

            var localScriptsPath = Path.GetDirectoryName(scriptPath);
            _engine = Python.CreateEngine();
            string libPath = GetIronPythonLibPath();
            // The script's own folder comes first so its modules are found, followed by the
            // library folder.
            _engine.SetSearchPaths(new[] { localScriptsPath, libPath });

            _scope = _engine.CreateScope();

            var myCurrentDirectory = System.Environment.CurrentDirectory;           

            // Executing the script defines its names in the scope, including PythonFacade, which
            // is called next.
            _engine.CreateScriptSourceFromFile(scriptPath).Execute(_scope);

            // The facade and both list loads run with the script folder as current directory, and
            // the previous directory is restored once LoadExtensionList returns.
            System.Environment.CurrentDirectory = localScriptsPath;

            // Calls the PythonFacade callable defined by the script through the dynamic scope,
            // passing it the xml directories.
            _pyObject = _scope.PythonFacade(fdkXmlPathList);

            // Load the Mcu List..
            LoadMcuList();

            // Load the Extension List..
            LoadExtensionList();
            System.Environment.CurrentDirectory = myCurrentDirectory;
        }

        

        /// <summary>
        /// Loads and registers the extension distribution found in the given directory.
        /// </summary>
        public void LoadDistribution( string customdir, out bool isLoaded)
        {
            // Stays false unless a new extension wrapper is added below.
            isLoaded = false;
            IStatusReportService statusReportService = ATServiceProvider.StatusService;
            try
            {
                _pyObject.load_and_register_extension(customdir, null, true);
                // Walks the facade's extensions and wraps only the first one whose object does not
                // already match (by ==) an existing wrapper; the break means at most one extension
                // is added per call.
                foreach (dynamic extensionObject in (PythonList)_pyObject.get_extensions())
                {
                    var alreadyFound = false;

                    foreach (var extn in _extensions)
                    {                        
                        if (extn.ExtensionObject == extensionObject)
                        {
                            alreadyFound = true;
                            break;
                        }
                    }
                    if (alreadyFound == false)
                    {
                        _extensions.Add(new Extension(extensionObject, _scope));
                        isLoaded = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown; they are only written to the output window when the
                // status service is available.
                if (statusReportService != null)
                {
                    var message = string.Format("Failed to load distribution : {0}", ex.Message);
                    statusReportService.WriteOutputWindow(message, "General", StatusSeverity.Error);
                }
            }
        }
        

        /// <summary>
        /// Removes the extension from the extension manager
        /// </summary>
        /// <param name="uuid">the uuid of the extension needed for removal</param>
        public void RemoveCustomExtension(string uuid, string version)
        {
            // Nothing is removed unless both uuid and version are non-empty.
            if (!String.IsNullOrEmpty(uuid) && !String.IsNullOrEmpty(version))
            {
                foreach (Extension extn in _extensions)
                {
                    // Matching ignores case on both uuid and version. The break after removal is
                    // required, because continuing a foreach over a list that has just changed
                    // throws InvalidOperationException.
                    if (extn.Uuid.Equals(uuid, StringComparison.InvariantCultureIgnoreCase)
                        && extn.Version.Equals(version, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Removal of extension is done via the extension manager
                        _extensions.Remove(extn);

                        _pyObject.unregister_extension(extn.Uuid, extn.Version);
                        break;
                    }
                }
            }
        }

        public void GenerateExtensionCacheXmls(string fdkXmlPath)
        {
            // Passes the path straight to the facade; no .NET-side state changes.
            _pyObject.generate_extension_cache_files(fdkXmlPath);
        }

        public List<string> DoSanityCheckToExtension(string fdkXmlPath)
        {
            // Loads the extension through the facade's ext_manager without adding it to
            // _extensions.
            var extension = _pyObject.ext_manager.load_extension(fdkXmlPath, null, true);
            var errorList = (PythonList)extension.get_database().sanity_check(true);
            // A null error list becomes an empty list; otherwise each error object is converted
            // with ToString.
            if (errorList == null)
            {
                return new List<string>();
            }

            return (errorList as IEnumerable<object>).Select(error => (error.ToString())).ToList();
        }

        /// <summary>
        /// Checks if the extension for the corresponding UUID and Version is already installed
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool IsExtensionInstalled(string uuid, string version)
        {
            // Linear scan that uses the same case-insensitive uuid and version match as
            // RemoveCustomExtension.
            foreach (Extension extn in Extensions)
            {
                if (extn.Uuid.Equals(uuid, StringComparison.InvariantCultureIgnoreCase) && extn.Version.Equals(version, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        public string IronPythonLibPath
        {
            get
            {
                // Application.StartupPath is the folder of the host executable, not of this
                // assembly.
                return Path.Combine(Application.StartupPath, IRON_PYTHON_LIB_PATH);
            }
        }

        private string GetIronPythonLibPath()
        {
            var pythonLibPath = IronPythonLibPath;

            // Fallback order is the Program Files folder, then the x86 Program Files folder, then
            // the IRONPYTHONPATH environment variable.
            if (!Directory.Exists(IronPythonLibPath))
            {
                // Check for IRONPYTHONPATH if it is not in local vs extension path
                string x64PythonLibPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\Teltarex\\Teltarex Studio 6.1\\ironpython\\Lib";
                string x86PythonLibPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\Teltarex\\Teltarex Studio 6.1\\ironpython\\Lib";

                if (Directory.Exists(x64PythonLibPath))
                {
                    pythonLibPath = x64PythonLibPath;
                }
                else if (Directory.Exists(x86PythonLibPath))
                {
                    pythonLibPath = x86PythonLibPath;
                }
                else
                {
                    pythonLibPath = Environment.GetEnvironmentVariable("IRONPYTHONPATH");
                }
            }

            // An unset environment variable yields null, and Directory.Exists(null) returns false,
            // so it ends here. The message reports the local path, not the fallback that was
            // tried.
            if (!Directory.Exists(pythonLibPath))
            {
                // Throw exception if both the paths are invalid
                throw new DirectoryNotFoundException(string.Format(Resources.IronPythonLibsMissing, IronPythonLibPath));
            }

            return pythonLibPath;
        }

        /// <summary>
        /// Load the mcu list via the extension framework
        /// </summary>
        private void LoadMcuList()
        {
            // Appends to the list and does not clear it first.
            foreach (dynamic mcu in (PythonList)_pyObject.get_all_mcus())
            {
                _mcus.Add(mcu);
            }
        }

        /// <summary>
        /// Checks if the MCU is supported
        /// </summary>
        /// <param name="mcuName">the name of the mcu to be checked</param>
        /// <returns>returns a boolean if the mcu is supported</returns>
        public bool IsMcuSupported(string mcuName)
        {
            // Uses the LINQ Contains overload with a case-insensitive invariant comparer, so
            // "ATmega" and "atmega" both match.
            return _mcus.Contains(mcuName, StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Gets the list of all devices
        /// </summary>
        public IEnumerable<string> Devices
        {
            get
            {
                return _mcus;
            }
        }

        public IEnumerable<string> GetGroupNames(string mcuName)
        {
            // Passes mcuName unchanged, whereas GetMcu lowercases it first.
            var mcuInfo = _pyObject.get_mcu(mcuName);

            // The group map is returned as a list of strings; Cast throws InvalidCastException if
            // an entry is not a string.
            return ((PythonList)mcuInfo.get_group_map()).Cast<string>().ToList();
        }

        public object GetMcu(string mcuName)
        {
            // Lowercases the name before asking the facade.
            return _pyObject.get_mcu(mcuName.ToLower());
        }

        public IEnumerable<string> get_remote_ids(string mcu_name, string id)
        {
            List<string> remote_ids = new List<string>();

            dynamic mcu_info = GetMcu(mcu_name);

            // Produces one remote id per group in the MCU's group map, in map order.
            foreach (var compile in mcu_info.get_group_map())
            {
                remote_ids.Add(create_remote_id(compile, id));
            }
            return remote_ids;
        }

        private string create_remote_id(dynamic arch_in, string id)
        {
            string arch = string.Empty;

            // Any group name containing "uc" is treated as avr32; every other group, for example
            // "mega", maps to "avr".
            if (((string)arch_in).Contains("uc"))
            {
                arch = "avr32";
            }
            else
            {
                arch = "avr";
            }

            // A leading "avr32." or "avr." prefix is dropped. For example, id
            // "avr32.drivers.gpio#1" with group "uc3a" gives "drivers.gpio#1". strip_hash then
            // makes it "drivers.gpio", and the result is
            // "com.teltarex.avr32.sf.uc3a.drivers.gpio".
            var id_arch = id.Split('.')[0];

            if (id_arch == "avr32")
            {
                // 6 is the length of "avr32." and 4 the length of "avr.", so only the prefix and
                // its dot are dropped.
                id = id.Substring(6);
            }
            else if (id_arch == "avr")
            {
                id = id.Substring(4);
            }
            id = strip_hash(id);
            // The group name is placed between the "sf" part and the stripped id.
            string remote_id = string.Format("com.teltarex.{0}.sf.{1}.{2}", arch, arch_in, id);
            return remote_id;
        }

        private string strip_hash(string str)
        {
            int hashIndex = str.IndexOf('#');
            // Requires index > 0, so a '#' at position 0 is kept, and a string without '#' is
            // returned unchanged.
            if (hashIndex > 0)
            {
                return str.Substring(0, hashIndex);
            }

            return str;
        }

        /// <summary>
        /// Get the device groups..
        /// </summary>
        public DeviceGroupsStore DeviceGroups
        {
            get
            {
                // Built on first access by passing this manager to DeviceGroupsStore.Build, then
                // cached; this check is not done under a lock.
                if (deviceGroupsStore == null)
                {
                    deviceGroupsStore = new DeviceGroupsStore();
                    deviceGroupsStore.Build(this);
                }

                return deviceGroupsStore;
            }
        }

        public IEnumerable<Extension> Extensions
        {
            get
            {
                // Returns the live list, so callers see later additions and removals.
                return _extensions;
            }
        }

        /// <summary>
        /// Loads the extension list..
        /// </summary>
        private void LoadExtensionList()
        {
            // Each facade extension object is wrapped together with the shared engine scope.
            foreach (dynamic extensionObject in (PythonList)_pyObject.get_extensions())
            {
                _extensions.Add(new Extension(extensionObject, _scope));
            }
        }

        public Extension GetExtension(string uuid, string version)
        {
            // string.Compare with ignoreCase uses the current culture, unlike the invariant
            // comparisons elsewhere; returns null when nothing matches.
            return Extensions.FirstOrDefault(extension => (string.Compare(uuid, extension.Uuid, true) == 0) &&
                                                          ((string.Compare(version, extension.Version, true) == 0)));
        }

        /// <summary>
        /// Cache behind DeviceGroups, null until first accessed.
        /// </summary>
        private DeviceGroupsStore deviceGroupsStore;

        #endregion
    }
}
