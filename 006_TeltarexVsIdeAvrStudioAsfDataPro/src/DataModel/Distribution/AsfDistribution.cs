/*
 * Wraps one installed framework extension, found by manifest id and version, and exposes its
 * metadata, file hashes, MCU module stores, boards and project templates. The constructor resolves
 * the extension wrapper and works out the base folder that ExampleProjects.xml is read from.
 * Boards and project templates are loaded on first access into private dictionaries and cached
 * there. Board data comes from the extension object's database. Templates come from the cache xml,
 * which the extension manager is asked to generate if it is absent. Subclasses supply
 * GetFileStream, and the SHA-1 helpers hash the streams it returns.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution
{
    using Teltarex.Studio.Services;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData;

    public abstract class AsfDistribution
    {
        /// <summary>
        /// Static and public, so one lock object is shared by every distribution and subclass;
        /// GetMcuModuleStore locks on it, which serializes module store lookups across all
        /// distributions.
        /// </summary>
        public static object SyncRoot = new object();        
        private readonly string distributionDir;
        protected string exampleProjectsXmlPath;
        protected AsfManifest _asfManifest;

        protected AsfDistribution(AsfManifest asfManifest, AsfVersion version, string distributionDir,
            string dbXmlFilePath = "", bool isVisible = true)
        {
            _asfManifest = asfManifest;
            this.IsVisible = isVisible;
            this.distributionDir = distributionDir;

            // A missing extension aborts construction here, because Org, ShortName, Author, Name
            // and the board queries all read ExtensionWrapper without a null check.
            this.ExtensionWrapper = AsfExtensionManager.Instance.GetExtension(asfManifest.Id, version.VersionText);
            if (this.ExtensionWrapper == null)
            {
                throw new Exception("Cannot find the extension wrapper for distribution");
            }

            var db_xml_file_path = dbXmlFilePath;

            // An empty dbXmlFilePath with a non-empty distributionDir uses distributionDir itself
            // as the base. Otherwise the directory part of dbXmlFilePath is used, so
            // "C:\asf\db.xml" gives "C:\asf" and the example path becomes
            // "C:\asf\ExampleProjects.xml".
            if (string.IsNullOrEmpty(db_xml_file_path) && !string.IsNullOrEmpty(distributionDir))
            {
                db_xml_file_path = distributionDir;
            }
            else
            {
                db_xml_file_path = Path.GetDirectoryName(dbXmlFilePath);
            }

            // set the example projects path for this distribution
            exampleProjectsXmlPath = Path.Combine(db_xml_file_path, "ExampleProjects.xml");

            this.BasePath = db_xml_file_path;

            this.McuStore = new McuStore(this);
            this.Version = version;
        }

        /// <summary>
        /// Method to be used only for testing
        /// </summary>
        [Obsolete("Used only during testing")]
        protected AsfDistribution()
        {                        
        }

        /// <summary>
        /// Subclasses return a readable stream for a path relative to the distribution; GetFileSha1
        /// closes the stream after hashing it.
        /// </summary>
        public abstract Stream GetFileStream(string relativePath);

        public string Org
        {
            get
            {
                return this.ExtensionWrapper.Organization;
            }
        }

        public string ShortName
        {
            get
            {
                return this.ExtensionWrapper.ShortName;
            }
        }

        public string Author
        {
            get
            {
                return this.ExtensionWrapper.Author;
            }
        }

        public string Name
        {
            get
            {
                return this.ExtensionWrapper.Fullname;
            }
        }

        /// <summary>
        /// Gives 40 lowercase hex characters, or an empty string if hashing throws.
        /// </summary>
        public string GetFileSha1(string relativePath)
        {
            return GetSha1HashForStream(this.GetFileStream(relativePath));            
        }

        /// <summary>
        /// Hashes the stream from its current position to the end and then closes it. Any exception
        /// is written to the console and turns the result into an empty string instead of
        /// propagating.
        /// </summary>
        protected static string GetSha1HashForStream(Stream fs)
        {
            // create sha signature for String(x2)
            string hashCode = "";
            SHA1CryptoServiceProvider SHA = new SHA1CryptoServiceProvider();
            try
            {                
                var bytes = SHA.ComputeHash(fs);
                fs.Close();
                // BitConverter gives uppercase pairs joined by dashes; for the bytes 0xAB, 0x01 it
                // gives "AB-01", which becomes "AB01" and then "ab01" after the return.
                hashCode = BitConverter.ToString(bytes);
                hashCode = hashCode.Replace("-", "");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return hashCode.ToLower();
        }

        public static string GetSha1HashForFile(string pathName)
        {
            try
            {
                // Opens the file read-only and still allows other readers. Failures to open are
                // printed with the path and give an empty string, the same failure value the
                // stream helper returns.
                using (var reader = new FileStream(pathName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    return GetSha1HashForStream(reader);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("GetHashForFile: {0} with the exception :: {1}", pathName, ex));
                return string.Empty;
            }
        }

        public virtual string SrcDir
        {
            get
            {
                // A relative path under "src" named after the extension's short name, so "asf"
                // gives "src\asf" on Windows; subclasses may override it.
                return "src" + Path.DirectorySeparatorChar + ShortName;
            }
        }

        public virtual string ConfigDir
        {
            get
            {
                return "src" + Path.DirectorySeparatorChar + "Config";
            }
        }

        public virtual bool FollowFolderStructure
        {
            get 
            { 
                return this._asfManifest.FollowFolderStructure; 
            }
        }

        public string BasePath
        {
            get;
            protected set;
        }

        public Extension ExtensionWrapper
        {
            get;
            internal set;
        }

        public string DisplayDistributionName
        {
            get
            {
                // Joins the manifest id and the version with no space, so id "x" and version "3.1"
                // give "x(3.1)".
                return this.ContentId + "(" + Version.VersionText + ")";
            }
        }

        public string VersionText
        {
            get
            {
                return this.Version.VersionText;
            }
        }

        /// <summary>
        /// Returns the version text. It appends -Custom for example in case of custom asf
        /// </summary>
        public string DisplayVersionText
        {
            get
            {
                // The base IsCustomDistribution returns false, so the "-Custom" suffix appears
                // only for subclasses that override it.
                if (this.IsCustomDistribution())
                {
                    return this.Version.VersionText + "-Custom";
                }
                else
                {
                    return this.Version.VersionText;
                }
            }
        }

        /// <summary>
        /// Virtual hook read by DisplayVersionText; subclasses override it to mark a custom
        /// distribution.
        /// </summary>
        public virtual bool IsCustomDistribution()
        {
            return false;
        }

        public string DistributionDir
        {
            get
            {
                return this.distributionDir;
            }
        }

        public string ExampleProjectsXmlPath
        {
            get { return this.exampleProjectsXmlPath; }
        }

        public bool IsVisible
        {
            get;
            private set;
        }

        #region members populated from xmls
        public string ContentId
        {
            get
            {
                return this._asfManifest.Id;
            }
        }

        /// <summary>
        /// Cache of all project templates keyed by project id, holding both example projects and
        /// board templates; it is replaced as a whole when loaded.
        /// </summary>
        private IDictionary<string, ProjectTemplateData> _projecIdtoProject = new Dictionary<string, ProjectTemplateData>();
        private readonly IDictionary<string, Board> _boardIdtoBoard = new Dictionary<string, Board>();

        public McuStore McuStore
        {
            get;
            private set;
        }

        public AsfVersion Version
        {
            get;
            protected set;
        }

        public AsfManifest AsfManifest
        {
            get { return this._asfManifest; }
        }

        public bool IsExampleProjectsXmlLoaded
        {
            get
            {
                // Checks only that the file exists on disk, not whether its contents have been
                // read into the template cache.
                return File.Exists(this.ExampleProjectsXmlPath);
            }
        }

        public McuModuleStore GetMcuModuleStore(string mcuName, string toolchain, EnvDTE.Project project)
        {
            lock (SyncRoot)
            {
                // The shared static lock means two distributions cannot query their stores at the
                // same time.
                return this.McuStore.GetMcuModuleStore(mcuName, toolchain, project);
            }
        }

        public IEnumerable<Module> GetModules(string mcuName, string toolchain, EnvDTE.Project project)
        {
            // Goes through the locked lookup above and returns the values of the store's top-level
            // modules.
            return this.GetMcuModuleStore(mcuName, toolchain, project).TopLevelModules.Values;
        }

        public IEnumerable<ProjectTemplateData> ExampleProjects
        {
            get
            {
                // Example projects and board templates are split from the same cache by
                // IsExampleProject; ToList returns a snapshot, and reading the property may
                // trigger the lazy load.
                return this.ProjectIdToProjectData.Values.Where(projectData => projectData.IsExampleProject).ToList();
            }
        }

        public IEnumerable<ProjectTemplateData> BoardProjectTemplates
        {
            get
            {
                return this.ProjectIdToProjectData.Values.Where(projectData => !projectData.IsExampleProject).ToList();
            }
        }

        /// <summary>
        /// return defined boards
        /// </summary>
        public IEnumerable<Board> Boards
        {
            get
            {
                return this.BoardIdtoBoardData.Values.ToList();
            }
        }

        /// <summary>
        /// Returns the all the boards in the given device
        /// </summary>
        /// <param name="device">device</param>
        /// <returns>board</returns>
        public IEnumerable<Board> GetBoardsForDevice(string device)
        {
            var boardWithDevice = new List<Board>();
            // Queries the extension object on every call with the device name in lower case and
            // wraps each result in a new Board. Nothing is cached here, and the dummy and
            // simulator filter of BoardIdtoBoardData is not applied.
            foreach (var board in this.ExtensionWrapper.ExtensionObject.get_boards(device.ToLower()))
            {
                Board new_board = new Board(board, ContentId, this.Version.VersionText);
                boardWithDevice.Add(new_board);
            }            

            return boardWithDevice;
        }

        public IEnumerable<ProjectTemplateData> GetBoardTemplatesForDevice(string device)
        {
            var boardProjectsForDevice = new List<ProjectTemplateData>();
            foreach (var projectData in this.BoardProjectTemplates)
            {
                // A template without a Device belongs to a device series and matches when the
                // lower-cased device is in that series' group. A template with a Device matches
                // case-insensitively, so "ATmega328P" matches "atmega328p".
                if (string.IsNullOrEmpty(projectData.Device))
                {
                    var deviceSeries = projectData.DeviceSeries;
                    var devicesInSeries = AsfExtensionManager.Instance.DeviceGroups.GetDevicesInGroup(deviceSeries);
                    if (devicesInSeries.Contains(device.ToLower()))
                    {
                        boardProjectsForDevice.Add(projectData);
                    }
                }
                else
                {
                    if (String.Compare(device, projectData.Device, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        boardProjectsForDevice.Add(projectData);
                    }
                }
            }

            return boardProjectsForDevice;
        }

        /// <summary>
        /// Uses the same matching rules as GetBoardTemplatesForDevice but returns true at the first
        /// match and does not build a list.
        /// </summary>
        public bool HasBoardTemplatesForDevice(string device)
        {
            foreach (var projectData in this.BoardProjectTemplates)
            {
                if (string.IsNullOrEmpty(projectData.Device) == true)
                {
                    var deviceSeries = projectData.DeviceSeries;
                    var devicesInSeries = AsfExtensionManager.Instance.DeviceGroups.GetDevicesInGroup(deviceSeries);
                    // A series template whose group lacks the device moves straight to the next
                    // template and skips the Device comparison below.
                    if (devicesInSeries.Contains(device.ToLower()) == false)
                    {
                        continue;
                    }
                    else
                    {
                        return true;
                    }
                }

                if (String.Compare(device, projectData.Device, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        public ProjectTemplateData GetExampleProject(string exampleProjectId)
        {
            // Returns null when no example projects exist. Otherwise the lookup runs against the
            // full template cache, which also holds board template ids.
            if (this.ExampleProjects.Count() == 0)
            {
                return null;
            }
            if (this.ProjectIdToProjectData.ContainsKey(exampleProjectId))
            {
                return this.ProjectIdToProjectData[exampleProjectId];
            }
            return null;
        }

        public ProjectTemplateData GetBoardProject(string boardProjectId)
        {
            // Mirrors GetExampleProject: null when there are no board templates, then a lookup in
            // the full cache.
            if (this.BoardProjectTemplates.Count() == 0)
            {
                return null;
            }
            if (this.ProjectIdToProjectData.ContainsKey(boardProjectId))
            {
                return this.ProjectIdToProjectData[boardProjectId];
            }
            return null;
        }

        public Board GetBoard(string boardId)
        {
            // Reading BoardIdtoBoardData loads the boards on first use; an unknown id gives null.
            if (this.BoardIdtoBoardData.ContainsKey(boardId))
            {
                return this.BoardIdtoBoardData[boardId];
            }

            return null;
        }

        private IDictionary<string, ProjectTemplateData> ProjectIdToProjectData
        {
            get
            {
                // Loads only while the cache is empty. If the file is still absent, or reading
                // yields no entries, the load is tried again on every later access.
                if (this._projecIdtoProject.Count == 0)
                {
                    // If the cache xml is missing, the extension manager is asked to generate the
                    // cache xmls in the folder it is read from. The file is then checked again, because
                    // generation may still not produce it.
                    if (File.Exists(this.exampleProjectsXmlPath) == false)
                    {
						 AsfExtensionManager.Instance.GenerateExtensionCacheXmls(Path.GetDirectoryName(this.exampleProjectsXmlPath));
                    }

                    if (File.Exists(this.exampleProjectsXmlPath))
                    {
                        var templates = ProjectsDataReader.Read(this.exampleProjectsXmlPath, this.Version.VersionText, this.ContentId);
                        this._projecIdtoProject = new Dictionary<string, ProjectTemplateData>(templates);
                    }
                }

                return this._projecIdtoProject;
            }
        }

        private IDictionary<string, Board> BoardIdtoBoardData
        {
            get
            {
                if (this._boardIdtoBoard.Count == 0)
                {
                    // Each board in the extension database is keyed by its id; a later board with
                    // the same id overwrites the earlier one.
                    foreach (dynamic dyn_board in this.ExtensionWrapper.ExtensionObject.get_database().iter_boards())
                    {
                        string boardId = dyn_board.id;
                        // The Contains checks are case-sensitive, so only ids with lowercase
                        // "dummy" or "simulator" are left out of the board cache.
                        if (!boardId.Contains("dummy") && !boardId.Contains("simulator"))
                        {
                            Board boardData = new Board(dyn_board, ContentId, Version.VersionText);
                            this._boardIdtoBoard[dyn_board.id] = boardData;
                        }
                    }
                }

                return this._boardIdtoBoard;
            }
        }
        #endregion
    }
}
