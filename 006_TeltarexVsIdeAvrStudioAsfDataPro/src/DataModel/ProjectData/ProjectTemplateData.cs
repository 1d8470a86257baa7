/*
 * Holds one project or solution template as read by ProjectsDataReader. It stores descriptive
 * strings, keyword lists per category, license info keyed by license file, and project references.
 * The board and project-type flags are computed from the stored strings on each read rather than
 * stored. Some collections are shared with callers or clones, so a change made through one
 * reference shows up in the others.
 */
using System.Collections.Generic;
using System.Linq;
using Asf.Service.Interface.ProjectTemplates;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData
{
    public class ProjectTemplateData : IBoardTemplate, IProjectTemplate
    {
        private readonly IDictionary<string, List<string>> _mapCategoryToKeywords = new Dictionary<string, List<string>>();
        private IList<ProjectReference> _projectRefs = new List<ProjectReference>();
        public Dictionary<string, LicenseInfo> LicenseFiles = new Dictionary<string, LicenseInfo>();


        public string Id { get; set; }
        public string Device { get; set; }

        public string DeviceSeries { get; set; }


        public string Caption { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string HelpUrl { get; set; }

        public string HelpPath { get; set; }

        public string AsfVersion { get; set; }

        public string ExtensionId { get; set; }

        public string ProjectType { get; set; }

        /// <summary>
        /// Anything whose type is not "template", ignoring case, counts as an example. A null
        /// ProjectType compares as less than "template", so it also gives true.
        /// </summary>
        public bool IsExampleProject
        {
            get
            {
                return string.Compare(ProjectType, "template", ignoreCase: true) != 0;
            }
        }

        public string BoardVendor { get; set;}

        /// <summary>
        /// Case-insensitive, so "TELTAREX" also matches; a null vendor gives false.
        /// </summary>
        public bool IsTeltarexBoard
        {
            get
            {
                return string.Compare(BoardVendor, "Teltarex", ignoreCase: true) == 0;
            }
        }

        public bool IsUserBoard
        {
            get
            {
                return string.Compare(BoardVendor, "User", ignoreCase: true) == 0;
            }
        }

        public IList<ProjectReference> ProjectRefs
        {
            get
            {
                return _projectRefs;
            }

            set
            {
                _projectRefs = value;
            }
        }

        public IList<string> Categories
        {
            get
            {
                // Returns a new list of the keys, so changing that list does not alter the
                // categories.
                return _mapCategoryToKeywords.Keys.ToList();
            }
        }

        public IList<string> GetKeyWords(string category)
        {
            // An unknown category yields an empty list and a known one yields a copy, so callers
            // cannot change the stored keywords through the result.
            if (_mapCategoryToKeywords.ContainsKey(category))
            {
                return new List<string>(_mapCategoryToKeywords[category]);
            }
            return new List<string>();
        }

        public void AddCategory(string category, List<string> keywords)
        {
            // Replaces any list already stored for this category and keeps the caller's list
            // object itself, so later changes to that list show up here.
            _mapCategoryToKeywords[category] = keywords;
        }

        public ProjectTemplateData Clone()
        {
            // This is a shallow copy: the clone shares the keyword dictionary, the
            // project-reference list and the LicenseFiles dictionary with the original, so adding
            // to one adds to both. Only the string properties can be changed independently.
            return MemberwiseClone() as ProjectTemplateData;
        }
    }

    /// <summary>
    /// Captures license info of a project.
    /// </summary>
    public class LicenseInfo
    {
        /// <summary>
        /// When filled by ProjectsDataReader, the caption may hold several captions joined by
        /// commas.
        /// </summary>
        public LicenseInfo(string licenseCaption, string licenseUuid,string licenseVersion)
        {
            LicenseCaption = licenseCaption;
            LicenseUuid = licenseUuid;
            LicenseVersion = licenseVersion;
        }
        public string LicenseCaption { get; set; }
        public string LicenseUuid { get; set; }
        public string LicenseVersion { get; set; }
    }
}
