using EnvDTE80;
using System;
using System.Linq;

namespace Acme.Utils
{
    /// <summary>
    /// Wraps an EnvDTE project, with most lookups delegated to DteProjectUtils.
    /// </summary>
    public class AcmeProject : IAcmeProject
    {
        public AcmeProject(EnvDTE.Project project)
        {
            // A null project is accepted here, and only IsACMEProject checks for it.
            Project = project;
        }

        /// <summary>
        /// The owning Framework project
        /// </summary>
        public EnvDTE.Project Project { get; set; }

        /// <summary>
        /// Gets the full name of the project.
        /// </summary>
        /// <returns>
        /// The project path.
        /// </returns>
        public string FullName
        {
            get
            {
                return Project.FullName;
            }
        }

        /// <summary>
        /// Gets the unique name of the project.
        /// </summary>
        /// <returns>
        /// The name of the project.
        /// </returns>
        public string Name
        {
            get
            {
                return Project.Name;
            }
        }

        public string SolutionName
        {
            get
            {
                return DteProjectUtils.GetSolutionName();
            }
        }

        public string DeviceName
        {
           get
            {
                // The device name is read from the "avrdevice" project property.
                return DteProjectUtils.GetProjectProperty(Project, "avrdevice");
            }
        }

        /// <summary>
        /// Is project configured to use atzip/gpdsc?
        /// </summary>
        /// <returns></returns>
        public bool HasConfiguration()
        {
            return DteProjectUtils.HasConfiguration(Project);
        }

        /// <summary>
        /// Get the full location of the gpdsc from the project and make sure it exists on the file system
        /// </summary>
        /// <returns></returns>
        public string GetGpdscFilePath()
        {
            return DteProjectUtils.GetGpdscFilePath(Project);
        }

        /// <summary>
        /// Get the full location of the atzip from the project and make sure it exists on the file system
        /// </summary>
        /// <returns></returns>
        public string GetAtzipFilePath()
        {
            return DteProjectUtils.GetAtzipFilePath(Project);
        }

        /// <summary>
        /// Get the full location of the atStartFile /.atsln from the project and make sure it exists on the file system
        /// </summary>
        /// <returns></returns>
        public string GetAtStartFilePath()
        {
            return DteProjectUtils.GetAtStartFilePath(Project);
        }

        /// <summary>
        /// Uses the EnvDte wrapper to get the specified property value string from the project.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public string GetProjectPropertyValue(string propertyName)
        {
            return DteProjectUtils.GetProjectProperty(Project, propertyName);
        }

        /// <summary>
        /// Checks to see if the is an ACME project by looking for a 
        /// non-empty ACME config property in the project.
        /// </summary>
        /// <returns>true for an ACME project</returns>
        public bool IsACMEProject()
        {
            // Stays false when there is no wrapped project, so callers get false rather than a
            // failure.
            bool rc = false;

            if(Project != null)
            {
                // Any non-empty value of the config property counts, and its content is never
                // parsed.
                rc = !String.IsNullOrEmpty(this.GetProjectPropertyValue(ProjectPropertyNames.AcmeProjectConfigElementName));
            }
            return rc;
        }


    }
}
