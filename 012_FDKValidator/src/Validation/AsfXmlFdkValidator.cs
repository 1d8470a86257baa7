using System.Linq;
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Microsoft.VisualStudio.Shell;

namespace FDK.Validator.Validation
{
    /// <summary>
    /// Entity that support to validate the Asf.xml file
    /// </summary>
    public sealed class AsfXmlFdkValidator : FdkValidator
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AsfXmlFdkValidator" /> class.
        /// </summary>
        /// <param name="filePaths">The file paths.</param>
        /// <param name="project">The project.</param>
        public AsfXmlFdkValidator(List<string> filePaths, EnvDTE.Project project)
            : base(project)
        {
            FilePaths = filePaths;
            Errorlist = new List<ErrorTask>();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the errorlist.
        /// </summary>
        /// <value>The errorlist.</value>
        public override List<ErrorTask> Errorlist
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the file paths.
        /// </summary>
        /// <value>The file paths.</value>
        public override List<string> FilePaths
        {
            get;
            set;
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// Validates this instance.
        /// </summary>
        public override void Validate()
        {
            Errorlist.Clear();
            // Each check adds its own entry independently, so all three can report in one run.
            ValidateProjectCaption();
            ValidateAsfPresent();
            ValidateAsfApiFile();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Validates the name of the project.
        /// </summary>
        private void ValidateProjectCaption()
        {
            // verify if the project only contains alphanumeric,white spaces,dashes and underscores
            if (Project.Name.All(c => char.IsLetterOrDigit(c) || char.IsWhiteSpace(c) || c == '_' || c == '-'))
            {
                return;
            }
            var errorMessage = new ErrorTask
            {
                Text = "The special characters are not allowed in project name. The allowed characters are alphanumeric,dashes and underscores.",
                HierarchyItem = Fdk.Common.ProjectUtilities.GetProjectHierarchy(Project)
            };

            Errorlist.Add(errorMessage);
        }

        /// <summary>
        /// Validates if asf.xml is present
        /// </summary>
        private void ValidateAsfPresent()
        {
            if (((ProjectUtilities.GetAsfXmlAutoGenerationFlag()==true))
              || (!string.IsNullOrWhiteSpace(Fdk.Common.ProjectUtilities.GetProjectItem(Project, "asf.xml"))))
            {
                return;
            }
            var errorMessage = new ErrorTask
            {
                Text = string.Format("There is no user added asf.xml in the project {0}. Please add it or enable auto generation of asf.xml",Project.Name),
                HierarchyItem = Fdk.Common.ProjectUtilities.GetProjectHierarchy(Project)
            };

            Errorlist.Add(errorMessage);
        }

        /// <summary>
        /// Validates if asf.h is empty
        /// </summary>
        private void ValidateAsfApiFile()
        {
            string asfApi = Fdk.Common.ProjectUtilities.GetProjectItem(Project, "asf.h");

            // Without an asf.h file there is nothing to warn about.
            if(string.IsNullOrWhiteSpace(asfApi))
            {
                // Asf Api not available
                return;
            }
            var configuration = Project.GetProjectFrameworkConfig();
            // When framework options are selected the asf.h content can be ignored, and no warning
            // is given.
            if(configuration.SelectedOptions!=null && configuration.SelectedOptions.Count>0)
            {
                // Asf.h content can be ignored
                return;
            }
            
                    // Reported only as a warning, so it never makes validation fail.
                    AddToWarningList("Packaging will ignore file named \"asf.h\" . Please rename the file to consider for packaging.", asfApi);
                    return;
        }


        #endregion
    }
}
