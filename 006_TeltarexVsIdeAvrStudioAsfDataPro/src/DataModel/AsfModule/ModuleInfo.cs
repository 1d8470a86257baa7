/*
 * Wraps a Module and surfaces its id, caption, description, license, type, links and
 * configurations as read-through properties. It also holds its own editable value, default value
 * and applied-changes flag. The copy constructors copy these values and keep the same Module
 * reference.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule
{
    using System.Collections.Generic;
    using Distribution;

    public class ModuleInfo
    {
        /// <summary>
        /// Copies the value, default and proxy but not ChangesApplied, so the copy starts with
        /// false.
        /// </summary>
        public ModuleInfo(ModuleInfo moduleInfo)
        {
            this.ModuleValue = moduleInfo.ModuleValue;
            this.DefaultModuleValue = moduleInfo.DefaultModuleValue;
            this.ModuleProxy = moduleInfo.ModuleProxy;
        }

        /// <summary>
        /// A call with one argument binds to the constructor above, so this one runs only when the
        /// flag is passed.
        /// </summary>
        public ModuleInfo(ModuleInfo moduleInfo, bool changesApplied = false) : this(moduleInfo)
        {
            this.ChangesApplied = changesApplied;
        }

        /// <summary>
        /// With the default null proxy, any property that reads ModuleProxy throws
        /// NullReferenceException.
        /// </summary>
        public ModuleInfo(Module moduleProxy = null)
        {
            this.ModuleProxy = moduleProxy;
        }

        public string ModuleValue { get; set; }

        public string DefaultModuleValue { get; set; }

        public Module ModuleProxy { get; private set; }

        public virtual string ModuleId => this.ModuleProxy.Id;

        /// <summary>
        /// Reads two levels deep, so AsfDistribution must also be non-null.
        /// </summary>
        public virtual string ContentId => this.ModuleProxy.AsfDistribution.ContentId;

        public virtual string ModuleName => this.ModuleProxy.Caption;

        public string ModuleDescription => this.ModuleProxy.Description;

        public string LicenseType => this.ModuleProxy.LicenseType;

        public virtual string ModuleType => this.ModuleProxy.ModuleType;

        public bool EnableLicenseHyperlink => this.ModuleProxy.EnableLicenseHyperlink;

        public bool Visible => true;

        public string ModuleHelpUrl => this.ModuleProxy.HelpUrl;

        public string ModuleGettingStartedUrl => this.ModuleProxy.GettingStartedUrl;

        public virtual IEnumerable<string> Configurations => this.ModuleProxy.Configurations;

        public virtual string CurrentConfiguration => this.ModuleProxy.CurrentConfiguration;

        public virtual bool ChangesApplied { get; set; }
    }
}
