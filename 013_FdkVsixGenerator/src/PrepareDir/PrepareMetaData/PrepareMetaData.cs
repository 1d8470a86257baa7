/*
 * Base for the steps that write metadata files into the VSIX contents directory. It adds a
 * per-step output file name and a log routed to FdkPackageOutputLogger.
 */
using Fdk.Common;
using Fdk.Common.OutputLogger;

namespace Fdk.VsixGenerator.PrepareDir.PrepareMetaData
{
    public abstract class PrepareMetaData : PrepareDir
    {
        public string ParentDir { get; set; }
        /// <summary>
        /// Empty until a subclass sets it, either in its constructor or, for the license, inside
        /// Create.
        /// </summary>
        public string MetaFileName = string.Empty;

        protected PrepareMetaData(string vsixContentsDirectory, string fdkManifestFilePath)
            : base(vsixContentsDirectory, fdkManifestFilePath)
        {
        }

        /// <summary>
        /// Virtual so that a subclass can redirect logging.
        /// </summary>
        public virtual void Log(string message)
        {
            FdkPackageOutputLogger.Log(message);
        }
    }
}
