using Microsoft.VisualStudio.Shell;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using Fdk.Common;

namespace FDK.Validator.Validation
{
    /// <summary>
    /// Entity that support to validate the asf-manifest.xml file
    /// </summary>
    public sealed class AsfManifestFdkValidator : FdkValidator
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AsfManifestFdkValidator" /> class.
        /// </summary>
        /// <param name="filePaths">The file paths.</param>
        /// <param name="project">The project.</param>
        public AsfManifestFdkValidator(List<string> filePaths, EnvDTE.Project project)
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
            // Clearing first lets the same instance be validated again without repeating old
            // messages.
            Errorlist.Clear();
            ValidateSanity();
            // With no files the sanity check has already recorded the error and the loop does
            // nothing further.
            foreach (string filePath in FilePaths)
            {
                Validate(filePath);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Validates the prerequisites that need to be verified before validation can commence.
        /// </summary>
        private void ValidateSanity()
        {
            if (FilePaths == null || FilePaths.Count == 0)
            {
                AddToErrorlist("asf-manifest.xml doesn't exist", string.Empty);
            }
        }

        /// <summary>
        /// Validates the specified file path.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        private void Validate(string filePath)
        {
            // The content check runs even when the schema check fails, so one file can produce
            // both schema and content errors.
            ValidateSchema(filePath, GetSchemaFile());
            ValidateContent(filePath);
        }

        /// <summary>
        /// Validates the content.
        /// </summary>
        /// <param name="filePath"></param>
        private void ValidateContent(string filePath)
        {
            XmlDocument xDoc = new XmlDocument();
            // An unreadable file has already been recorded by ValidateSchema, so the content
            // check is skipped for it.
            try
            {
                xDoc.Load(filePath);
            }
            catch (Exception)
            {
                return;
            }
            XmlNodeList assetsNodeContent =xDoc.GetElementsByTagName("AsfContent");
            if (assetsNodeContent.Count > 0)
            {
                string result;
                // Only the first AsfContent element is inspected.
                if (HasContentType((XmlElement) assetsNodeContent[0], out result))
                {
                    AddToErrorlist(result, filePath);
                }
            }
                
            else
            {
                AddToErrorlist("Element Asf Content is missing", filePath);
            }

            ValidateSourceAndConfigPath(xDoc, filePath);
        }

        /// <summary>
        /// Checks the content type in the manifest.xml.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="errors">The errors.</param>
        /// <returns></returns>
        private static bool HasContentType(XmlElement node, out string errors)
        {
            errors = string.Empty;
            bool hasError = false;

            if (node.HasAttribute("Type"))
            {
                string contentType = node.GetAttribute("Type");
                // Only "git" and "dir", ignoring case, are accepted as content types.
                if (!contentType.Equals("git", StringComparison.InvariantCultureIgnoreCase) && !contentType.Equals("dir", StringComparison.InvariantCultureIgnoreCase))
                {
                    errors = "Attribute type in Element AsfContent has invalid value";
                    hasError = true;
                }
            }
            else
            {
                errors = "Attribute type in asfcontent is missing";
                hasError = true;
            }
            return hasError;
        }

        /// <summary>
        /// Gets the schema file.
        /// </summary>
        /// <returns></returns>
        private static string GetSchemaFile()
        {
            // The schema is looked for in a Resources folder next to the add-in assembly.
            string schemaFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"Resources\asf-manifest.xsd");
            return schemaFile;
        }

        /// <summary>
        /// Validates the source and configuration path.
        /// </summary>
        /// <param name="xmlDocument">The XML document.</param>
        private void ValidateSourceAndConfigPath(XmlDocument xmlDocument,string filepath)
        {
            // Relative directories resolve against the folder of the project this validator was
            // created for.
            string projectFolderPath = Path.GetDirectoryName(Project.FullName).Replace("\\", "/") + @"/";
            var asfManifestNode = xmlDocument.DocumentElement;

            // Source Dir
            if (asfManifestNode != null)
            {
                // A missing or blank SourceDir is accepted and only a non-empty path that is not an
                // existing directory is reported.
                string sourceDir = asfManifestNode.GetElementsByTagName("SourceDir")[0]?.InnerText;

                if ((!string.IsNullOrWhiteSpace(sourceDir)) && (!Directory.Exists(Path.Combine(projectFolderPath, sourceDir))))
                {
                    AddToErrorlist("Element SourceDir content has invalid path", filepath);
                }
                //Config Dir
                string configDir = asfManifestNode.GetElementsByTagName("ConfigDir")[0]?.InnerText;

                if ((!string.IsNullOrWhiteSpace(configDir)) && (!Directory.Exists(Path.Combine(projectFolderPath, configDir))))
                {
                    AddToErrorlist("Element ConfigDir content has invalid path", filepath);
                }
            }
        }
        #endregion

    }
}
