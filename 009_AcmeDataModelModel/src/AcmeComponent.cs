using Acme.Utils;
using Acme.Utils.AcmeDebugStatus;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Acme.DataModel.Model
{
    /// <summary>
    /// A pack component named by its C attributes. Its optional condition decides whether it
    /// resolves in the current environment.
    /// </summary>
    public class AcmeComponent
    {
        /// <summary>
        /// Gets or sets a value indicating whether the component is installed as a part of the Packs.
        /// </summary>
        public bool IsInstalled { get; set; }

        /// <summary>
        /// Gets or sets the vendor name of the component.
        /// </summary>
        public string Cvendor { get; set; }

        /// <summary>
        /// Gets or sets the component class.
        /// </summary>
        public string Cclass { get; set; }

        /// <summary>
        /// Gets or sets the component group to which the component belongs within the class.
        /// </summary>
        public string Cgroup { get; set; }

        /// <summary>
        /// Gets or sets the component string configured within the group
        /// </summary>
        public string Csub { get; set; }

        /// <summary>
        /// Gets or sets the version of the component.
        /// </summary>
        public string Cversion { get; set; }

        /// <summary>
        /// Gets or sets the variant the component. The variant attribute is optional.
        /// </summary>
        public string Cvariant { get; set; }

        /// <summary>
        /// Gets or sets the download link path.
        /// </summary>
        public string DownLoadLink { get; set; }

        /// <summary>
        /// Gets or sets the description of the component.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the SubComponents iff the component has no component string of its own.
        /// </summary>
        public List<AcmeComponent> SubComponents { get; set; }

        /// <summary>
        /// Gets or sets the list of files associated with the component
        /// </summary>
        public List<AcmeFile> Files { get; set; }

        /// <summary>
        /// Gets or sets the path of the RteComponents.H file
        /// </summary>
        public string RteComponentsDotH { get; set; }

        /// <summary>
        /// Gets or sets the pack base path of the component
        /// </summary>
        public string PackBasePath { get; set; }

        /// <summary>
        /// Gets or sets expression that can be evaluated to true or false with environment context to determine if this expression is true or false.
        /// </summary>
        public string Condition { get; set; }

        /// <summary>
        /// Gets or sets the condition attached to this component.
        /// </summary>
        public AcmeCondition AcmeCondition { get; set; }

        /// <summary>
        /// Lists only the non-empty attributes, in the fixed order class, group, sub, version,
        /// vendor, variant, each followed by a space. Example: Cclass "Device", Cgroup "Startup"
        /// and Cversion "1.0" give "Cclass:Device Cgroup:Startup Cversion:1.0 ".
        /// </summary>
        public override string ToString()
        {
            StringBuilder strBuild = new StringBuilder();

            if (!string.IsNullOrEmpty(Cclass))
            {
                strBuild.Append($"Cclass:{Cclass} ");
            }
            if (!string.IsNullOrEmpty(Cgroup))
            {
                strBuild.Append($"Cgroup:{Cgroup} ");
            }
            if (!string.IsNullOrEmpty(Csub))
            {
                strBuild.Append($"Csub:{Csub} ");
            }
            if (!string.IsNullOrEmpty(Cversion))
            {
                strBuild.Append($"Cversion:{Cversion} ");
            }
            if (!string.IsNullOrEmpty(Cvendor))
            {
                strBuild.Append($"Cvendor:{Cvendor} ");
            }
            if (!string.IsNullOrEmpty(Cvariant))
            {
                strBuild.Append($"Cvariant:{Cvariant} ");
            }

            return strBuild.ToString();
        }

        /// <summary>
        /// Files starts as an empty list so callers can add to it directly. SubComponents is left
        /// null.
        /// </summary>
        public AcmeComponent()
        {
            this.Files = new List<AcmeFile>();
        }

        /// <summary>
        /// Resolves the component if it can be expanded in the current environment.
        /// </summary>
        /// <returns></returns>
        public bool ResolveComponent()
        {         
            // Every call logs its outcome, so a component reached from several conditions is
            // logged once per call.
            bool isResolved = Resolve();          
            Log(isResolved);
            return isResolved;
        }

        /// <summary>
        /// A component without a condition always resolves. Otherwise the condition's result is
        /// returned as is.
        /// </summary>
        private bool Resolve()
        {
            // if this is a leaf component, then its component string can be resolved as is.
            if (this.AcmeCondition == null)
            {
                return true;
            }

            return this.AcmeCondition.ResolveCondition();
        }

        private void Log(bool isResolved)
        {
            string status = string.Format("Resolving component \"{0}\"", this.ToString());
            if (isResolved)
            {
                AcmeStatusInfoLogger.Success(status);
            }
            else
            {
                AcmeStatusInfoLogger.Error(status);
            }
        }

    }
}
