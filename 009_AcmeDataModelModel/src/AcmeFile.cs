using System.IO;
using Acme.Utils.AcmeDebugStatus;

namespace Acme.DataModel.Model
{
    /// <summary>
    /// A file listed by a pack component, with the condition that decides whether it applies.
    /// OriginalFilePath needs PackBasePath and Name both set, because Path.Combine throws on null
    /// and returns Name alone when Name is rooted. Example: "C:\packs\x" and "src\a.c" give
    /// "C:\packs\x\src\a.c".
    /// </summary>
    public class AcmeFile
    {
        /// <summary>
        /// Gets or sets the category this component belongs to.
        /// </summary>
        public AcmeFileCategoryEnum Category { get; set; }

        /// <summary>
        /// Gets or sets the attribute this component adheres to.
        /// </summary>
        public AcmeFileAttributeEnum Attribute { get; set; }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the pack base path of the CMSIS project.
        /// </summary>
        public string PackBasePath { get; set; }

        /// <summary>
        /// Gets the actual file path of this component in the disk.
        /// </summary>
        public string OriginalFilePath => Path.Combine(this.PackBasePath, this.Name);

        /// <summary>
        /// Gets or sets the src file path of the component. eg: _rtos/RTX/Source/TOOLCHAIN/RTX_Handlers_CA.s
        /// </summary>
        public string Src { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the condition to which this file belongs.
        /// </summary>
        public string ConditionId { get; set; }

        /// <summary>
        /// Gets or sets the condition to which this file belongs.
        /// </summary>
        public AcmeCondition Condition { get; set; }

        /// <summary>
        /// Logs success or error on every call, after the condition has logged its own result.
        /// </summary>
        public bool ResolveFile()
        {
            var resolved = this.Resolve();
            this.Log(resolved);
            return resolved;
        }

        private bool Resolve()
        {
            // A file without a condition always resolves. Only files with a condition log the
            // attempt first.
            if (this.Condition == null)
            {
                return true;
            }

            AcmeStatusInfoLogger.Info($"Trying to resolve file \"{this.Name}\"");

            return this.Condition.ResolveCondition();
        }

        private void Log(bool isResolved)
        {
            if (isResolved)
            {
                AcmeStatusInfoLogger.Success($"Resolving file \"{this.Name}\"");
            }
            else
            {
                AcmeStatusInfoLogger.Error($"Resolving file \"{this.Name}\"");
            }
        }
    }
}
