using System.Collections.Generic;

namespace Acme.DataModel.Model
{
    /// <summary>
    /// This class is a container for all cmsis pack properties.
    /// </summary>
    public class CmsisPackInfo
    {
        #region Members       
        /// <summary>
        /// These defaults are returned until the setters are called. The path fields start empty,
        /// not null.
        /// </summary>
        private string _cmisPackZipFilePath = string.Empty;
        private string _cmsisPackUnZippedFilePath = string.Empty;
        private string _deviceName = "atsamd20j18";
        private string _description = "Description...";
        private string _vendor = "Teltarex:3...";
        private string _name = "TeltarexStartProject";
        /// <summary>
        /// Components, Conditions and Files are get-only, so callers fill these shared instances.
        /// ResetInstance empties the same lists that every holder of a reference sees.
        /// </summary>
        private List<AcmeComponent> _components = new List<AcmeComponent>();
        private List<AcmeCondition> _acmeConditions = new List<AcmeCondition>();
        private List<AcmeFile> _files = new List<AcmeFile>();
        private List<NonsecureCmsisFilesPathInfo> _nonsecureCmsisFilesPathInfo = new List<NonsecureCmsisFilesPathInfo>();
        private bool _isSecuredProject = false;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the local file path for the cmsis.pack zip file.
        /// </summary>
        public string CmisPackZipFilePath
        {
            get
            {
                return _cmisPackZipFilePath;
            }

            set
            {
                _cmisPackZipFilePath = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether secured project.
        /// </summary>
        public bool IsSecuredProject
        {
            get
            {
                return _isSecuredProject;
            }

            set
            {
                _isSecuredProject = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is trust zone device.
        /// </summary>
        public bool IsTrustZoneDevice
        {
            get
            {
                // A case-sensitive substring check, so the name must contain "SAML11" in upper
                // case; the lowercase default name never matches. DeviceName must not be null
                // here.
                return DeviceName.Contains("SAML11");
            }
        }

        /// <summary>
        /// Gets or sets the local file path for the unzippped folder of the cmsis.pack file.
        /// </summary>
        public string CmsisPackUnZippedFilePath
        {
            get
            {
                return _cmsisPackUnZippedFilePath;
            }

            set
            {
                _cmsisPackUnZippedFilePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the cmsis project.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets or sets the description of the project.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the vendor of the cmsis project.
        /// </summary>
        public string Vendor
        {
            get
            {
                return _vendor;
            }

            set
            {
                _vendor = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the target device.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return _deviceName;
            }

            set
            {
                _deviceName = value;
            }
        }

        /// <summary>
        /// Gets  the list of components.
        /// </summary>
        public List<AcmeComponent> Components
        {
            get
            {
                return _components;
            }
        }

        /// <summary>
        /// Gets the list of conditions.
        /// </summary>
        public List<AcmeCondition> Conditions
        {
            get
            {
                return _acmeConditions;
            }
        }

        /// <summary>
        /// Gets the list of files.
        /// </summary>
        public List<AcmeFile> Files
        {
            get
            {
                return _files;
            }
        }

        /// <summary>
        /// Gets or sets the list of nonsecure file info.
        /// </summary>
        public List<NonsecureCmsisFilesPathInfo> NonsecurecmsisFilesPathInfo
        {
            get
            {
                // Unlike the other lists, this one has a setter, so a caller can replace the whole
                // instance.
                return _nonsecureCmsisFilesPathInfo;
            }

            set
            {
                _nonsecureCmsisFilesPathInfo = value;
            }
        }
        #endregion

        /// <summary>
        /// Clears all the stored information in the cmsis pack info storage.
        /// </summary>
        public void ResetInstance()
        {
            // Only these three lists are cleared. Names, paths, IsSecuredProject and
            // NonsecurecmsisFilesPathInfo keep their values.
            this.Components.Clear();
            this.Files.Clear();
            this.Conditions.Clear();
        }

        /// <summary>
        /// Evaluates if two objects are equal
        /// </summary>
        public override bool Equals(object obj)
        {
            CmsisPackInfo objInfo = obj as CmsisPackInfo;
            // Equality rests on DeviceName alone, compared case-sensitively, and ignores every
            // other property. This instance's DeviceName must not be null.
            if (objInfo != null && this.DeviceName.Equals(objInfo.DeviceName))
            {
                return true;
            }

            return false;
        }
    }
}
