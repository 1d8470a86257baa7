namespace FDK.Validator.Validation
{
    using System.Collections.Generic;
    using Teltarex.VsIde.AvrStudio.Project.Management;
    using EnvDTE;
    using Microsoft.VisualStudio.Shell;
    /// <summary>
    /// Validator to check whether Exteranl Make file Project option is set in consumption and Compilation matrix .
    /// </summary>
    public sealed class ExternalMakeFileOptionValidator : FdkValidator
    {
        #region Constructor
        public ExternalMakeFileOptionValidator(Project project)
            : base(project)
        {
            Errorlist = new List<ErrorTask>();
        }
        #endregion

        #region public Properties
        public override List<ErrorTask> Errorlist { get; set; }
        public override List<string> FilePaths { get; set; }
        #endregion

        #region Public methods

        /// <summary>
        /// Reports an error when the active configuration of the project uses an external make file.
        /// </summary>
        public override void Validate()
        {
            // Clear previous error list
            Errorlist.Clear();

            Log("Validating External Make file options in the project toolchain settings");

            // Projects that are not AVR project nodes are skipped without any error.
            AvrProjectNode avrProjectNode = Project.Object as AvrProjectNode;
            if (avrProjectNode != null)
            {
                // Only the active configuration is inspected; other configurations may still use
                // an external make file.
                var isExternalMakeFileUsed = avrProjectNode.ConfigurationManager.GetActiveConfigProperties().UsesExternalMakeFile;
                if (isExternalMakeFileUsed)
                {
                    string errorText = "Packaging External Make file Project is not supported ";
                    // No file path is attached because the setting belongs to the project, not a
                    // file.
                    AddToErrorlist(errorText, string.Empty);
                }
             }
        }
        #endregion
    }

}
