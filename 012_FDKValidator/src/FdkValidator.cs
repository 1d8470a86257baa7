using Teltarex.VsIde.AvrStudio.Project.Management;
using EnvDTE;
using Fdk.Common;
using Fdk.Common.OutputLogger;
using Microsoft.VisualStudio.Shell;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace FDK.Validator
{
    /// <summary>
    /// Entity that support to validate the contents based on the input.
    /// </summary>
    public abstract class FdkValidator
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FdkValidator" /> class.
        /// </summary>
        /// <param name="project">The project.</param>
        protected FdkValidator(Project project)
        {
            // A null project is allowed and leaves ProjectItemsInfo and avrProjectNode unset, so
            // members that read them fail on such an instance.
            Project = project;

            if (Project == null) return;

            ProjectItemsInfo = ProjectUtilities.PopulateSourceFilesInProject(Project);
            // Stays null when the project is not an AVR project node; ProjectOutputDir and
            // ProjectOutputFile then swallow the failure and return an empty string.
            avrProjectNode = Project.Object as AvrProjectNode;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the errorlist.
        /// </summary>
        /// <value>The errorlist.</value>
        public abstract List<ErrorTask> Errorlist { get; set; }

        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        /// <value>The file path.</value>
        public abstract List<string> FilePaths { get; set; }

        /// <summary>
        /// Gets or sets the project
        /// </summary>
        /// <value>The project</value>
        public Project Project { get; protected set; }


        /// <summary>
        /// Gets or sets the project items info.
        /// </summary>
        /// <value>The project items info.</value>
        public ProjectItemsInfo ProjectItemsInfo { get; protected set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public abstract void Validate();
        #endregion

        #region Protected Methods
        protected AvrProjectNode avrProjectNode
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the project output dir.
        /// </summary>
        /// <value>The project output directory.</value>
        protected string ProjectOutputDir
        {
            get
            {
                string projectOutputDir = string.Empty;
                try
                {
                    // The output directory is the project folder joined with the active
                    // configuration name; any failure yields an empty string instead of an
                    // exception.
                    projectOutputDir = Path.Combine(avrProjectNode.ProjectFolder,avrProjectNode.GetActiveConfiguration(avrProjectNode.ProjectName));
                }
                catch (Exception)
                {
                }

                return projectOutputDir;
            }
        }

        /// <summary>
        /// Gets the project output type.
        /// </summary>
        /// <value>The project output type.</value>
        protected string ProjectOutputType
        {
            get
            {
                // Unlike its neighbours this getter has no catch, so a failure while reading the
                // property reaches the caller.
                return ProjectUtilities.GetProjectPropertyDispatcher(avrProjectNode, "OutputType");
            }
        }

        /// <summary>
        /// Gets the project output file.
        /// </summary>
        /// <value>The project output file.</value>
        protected string ProjectOutputFile
        {
            get
            {
                string projectOutputFile = string.Empty;
                try
                {
                    // File name and extension are concatenated directly, so "app" and ".elf" give
                    // "app.elf"; the extension is expected to carry its own dot.
                    projectOutputFile = ProjectUtilities.GetProjectPropertyDispatcher(avrProjectNode, "OutputFileName") + ProjectUtilities.GetProjectPropertyDispatcher(avrProjectNode, "OutputFileExtension");
                }
                catch (Exception)
                {
                }

                return projectOutputFile;
            }
        }

        /// <summary>
        /// Validates the schema.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="schemaFilePath">The schema file path.</param>
        /// <returns></returns>
        protected bool ValidateSchema(string filePath, string schemaFilePath)
        {
            // Success is judged by whether the error list grew, so entries already present from
            // earlier checks do not make this call fail.
            int errCount = Errorlist.Count;
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.Schemas.Add(null, schemaFilePath);
                settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);
                settings.ValidationType = ValidationType.Schema;
                // The reader validates while the document loads; schema problems arrive through
                // ValidationCallBack rather than as exceptions.
                using (XmlReader reader = XmlReader.Create(filePath, settings))
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(reader);
                    // After Load has consumed the reader this loop normally finds nothing more to
                    // read.
                    while (reader.Read())
                    {
                    }
                    reader.Close();
                }
            }
            catch (Exception exception)
            {
                // Load failures, a missing file or a missing schema all end up as one error entry
                // and make the method return false.
                Errorlist.Add(new ErrorTask(exception));
            }
            if (Errorlist.Count > errCount)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validations the CallBack.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        protected void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            // Schema warnings keep Warning severity and errors keep Error, so only schema errors
            // count toward a failed validation.
            var errorMessage = new ErrorTask
            {
                ErrorCategory =
                    args.Severity == XmlSeverityType.Error
                        ? TaskErrorCategory.Error
                        : TaskErrorCategory.Warning,
                Line = args.Exception.LineNumber,
                Column = args.Exception.LinePosition,
                Document = args.Exception.SourceUri,
                Text = args.Exception.Message,
                HierarchyItem = ProjectUtilities.GetProjectHierarchy(Project)
            };

            Errorlist.Add(errorMessage);
        }

        /// <summary>
        /// Add the Error in Error List Window 
        /// </summary>
        /// <param name="errorMsg"> The Error Message.</param>
        /// <param name="filePath">The File Path</param>
        protected void AddToErrorlist(string errorMsg, string filePath)
        {
            // No ErrorCategory is set, so the entry keeps the ErrorTask default category.
            var errorMessage = new ErrorTask
            {
                Text = errorMsg,
                Document = !string.IsNullOrEmpty(filePath) ? filePath : string.Empty,
                HierarchyItem = ProjectUtilities.GetProjectHierarchy(Project)
            };

            Errorlist.Add(errorMessage);
        }

        /// <summary>
        /// Add the Error in Error List Window  with Error warning catergory
        /// </summary>
        /// <param name="errorMsg"> The Error Message.</param>
        /// <param name="filePath">The File Path</param>
        protected void AddToWarningList(string errorMsg, string filePath)
        {
            var errorMessage = new ErrorTask
            {
                Text = errorMsg,
                ErrorCategory=TaskErrorCategory.Warning,
                Document = !string.IsNullOrEmpty(filePath) ? filePath : string.Empty,
                HierarchyItem = ProjectUtilities.GetProjectHierarchy(Project)
            };

            Errorlist.Add(errorMessage);
        }
       
        /// <summary>
        /// Logs the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        protected void Log(string message)
        {
            FdkPackageOutputLogger.Log(message);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the project item.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public string GetProjectItem(string fileName)
        {
            // Keys are full paths; only the file name is compared, ignoring case, and the first
            // match wins when two folders hold files of the same name.
            foreach (string key in ProjectItemsInfo.ProjectItems.Keys)
            {
                string name = Path.GetFileName(key);
                if (name != null && name.Equals(fileName, StringComparison.OrdinalIgnoreCase))
                {
                    return key;
                }
            }
            // An empty string, not null, signals that no project item matched.
            return string.Empty;
        }

        #endregion
    }
}
