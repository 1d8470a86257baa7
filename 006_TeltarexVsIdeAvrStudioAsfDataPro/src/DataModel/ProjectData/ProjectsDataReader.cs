/*
 * Reads a master project XML file into a map from template id to ProjectTemplateData. Each
 * top-level child element is parsed as a solution when its local name is "solution" in any case,
 * and otherwise as a single project. Both paths fill the same model and read keywords and licenses
 * the same way, and the caller-supplied ASF version and extension id are then stamped on every
 * result. A missing required child element makes the parser throw, while a missing optional one
 * leaves its property null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData
{
    public class ProjectsDataReader : IDisposable
    {
        public static Dictionary<string, ProjectTemplateData> Read(string masterProjXml, string asfVersion, string extensionId)
        {
            // XElement.Load reads the whole document, but only the root's direct children are
            // visited, and every one of them is treated as a project or solution, whatever its
            // name.
            var xElementCollection = XElement.Load(masterProjXml).Elements();

            var projMap = new Dictionary<string, ProjectTemplateData>();
            foreach (var domProject in xElementCollection)
            {
                var project = domProject.Name.LocalName.ToLower() == "solution" ? LoadSolutionProject(domProject) : LoadProject(domProject);
                if (project != null)
                {
                    project.AsfVersion = asfVersion;
                    project.ExtensionId = extensionId;
                    // A later element with the same id replaces an earlier one, and a null id
                    // makes the dictionary throw.
                    projMap[project.Id] = project;
                }
            }
            return projMap;
        }

        public void Dispose()
        {

        }

        private static ProjectTemplateData LoadProject(XElement projectElement)
        {
            // Each of these elements is required: Element returns null when the element is absent,
            // and reading Value then throws NullReferenceException.
            var projectData = new ProjectTemplateData
            {
                Id = projectElement.Element("ProjectId").Value,
                Device =  projectElement.Element("ProjectDevice").Value,
                Caption = projectElement.Element("ProjectCaption").Value,
                Name = projectElement.Element("ProjectName").Value,
                Description = projectElement.Element("ProjectDescription").Value,
                HelpUrl = projectElement.Element("ProjectHelpUrl").Value,
                DeviceSeries = projectElement.Element("ProjectDeviceSeries").Value,
                ProjectType = projectElement.Element("ProjectType").Value
            };
            // BoardVendor and HelpPath are optional and stay null when absent; BoardVendor is what
            // IsTeltarexBoard and IsUserBoard test.
            if (projectElement.Element("ProjectBoardVendor") != null)
            {
                projectData.BoardVendor = projectElement.Element("ProjectBoardVendor").Value;
            }
            if (projectElement.Element("ProjectHelpPath") != null)
                projectData.HelpPath = projectElement.Element("ProjectHelpPath").Value;

            // Each ProjectKeywords block becomes one category. The last Category child wins, a
            // block without one gets the empty string as its category, other child names are
            // ignored, and a later block with the same category replaces the earlier block's
            // keywords. Names are matched with XName.ToString, which includes any namespace, so
            // only unqualified elements match.
            foreach (var projectKeywords in projectElement.Elements("ProjectKeywords"))
            {
                var category = string.Empty;
                var keywords = new List<string>();

                foreach (var keyword in projectKeywords.Elements())
                {
                    switch (keyword.Name.ToString())
                    {
                        case "Category":
                            category = keyword.Value;
                            break;

                        case "Keyword":
                            keywords.Add(keyword.Value);
                            break;
                    }
                }
                projectData.AddCategory(category, keywords);
            }

            // LicensedCaption values are joined with commas and the trailing comma is trimmed:
            // captions A and B give "A,B," and then "A,B". TrimEnd removes every trailing comma,
            // including one that ended the last caption itself. The result is keyed by the
            // LicenseFile value, which is the empty string when absent, and a later license for
            // the same file overwrites the earlier one.
            foreach (var licenseInfo in projectElement.Elements("ProjectLicense"))
            {
                string licenseFile = string.Empty;
                string licenseCaption = string.Empty;
                string licenseUuid = string.Empty;
                string licenseVersion = string.Empty;
                foreach (var licenseElement in licenseInfo.Elements())
                {
                    switch (licenseElement.Name.ToString())
                    {
                        case "LicenseFile":
                            licenseFile = licenseElement.Value;
                            break;

                        case "LicensedCaption":
                            licenseCaption = licenseCaption  + licenseElement.Value  +",";
                            break;

                        case "LicenseUuid":
                            licenseUuid = licenseElement.Value;
                            break;

                        case "LicenseVersion":
                            licenseVersion = licenseElement.Value;
                            break;
                    }
                }
                var licInfo = new LicenseInfo(licenseCaption.TrimEnd(','), licenseUuid, licenseVersion);
                projectData.LicenseFiles[licenseFile] = licInfo;
            }
            return projectData;
        }

        private static ProjectTemplateData LoadSolutionProject(XElement solutionProjectElement)
        {
            // Solutions read their fields from Solution* elements, except the device, which still
            // comes from ProjectDevice. All of these are required. No board vendor is read, so a
            // solution never counts as a Teltarex or user board.
            var exampleProject = new ProjectTemplateData
            {
                Device = solutionProjectElement.Element("ProjectDevice").Value,
                Id = solutionProjectElement.Element("SolutionId").Value,
                Caption = solutionProjectElement.Element("SolutionCaption").Value,
                Name = solutionProjectElement.Element("SolutionName").Value,
                Description = solutionProjectElement.Element("SolutionDescription").Value,
                DeviceSeries = solutionProjectElement.Element("SolutionDeviceSeries").Value,
                HelpUrl = solutionProjectElement.Element("SolutionHelpUrl").Value,
                ProjectType = solutionProjectElement.Element("SolutionType").Value
            };
            if (solutionProjectElement.Element("SolutionHelpPath") != null)
                exampleProject.HelpPath = solutionProjectElement.Element("SolutionHelpPath").Value;

            // Project references are filled only for solutions; keywords and licenses are parsed
            // exactly as in LoadProject.
            PopulateProjectReference(solutionProjectElement, exampleProject);
            PopulateKeywords(solutionProjectElement, exampleProject);
            PopulateLicence(solutionProjectElement, exampleProject);
            return exampleProject;
        }

        private static void PopulateKeywords(XElement solutionProjectElement, ProjectTemplateData exampleProject)
        {
            foreach (var projectKeyword in solutionProjectElement.Elements("ProjectKeywords"))
            {
                var category = string.Empty;
                var keywords = new List<string>();

                foreach (var keyword in projectKeyword.Elements())
                {
                    switch (keyword.Name.ToString())
                    {
                        case "Category":
                            category = keyword.Value;
                            break;

                        case "Keyword":
                            keywords.Add(keyword.Value);
                            break;
                    }
                }
                exampleProject.AddCategory(category, keywords);
            }
        }

        private static void PopulateProjectReference(XElement solutionProjectElement, ProjectTemplateData exampleProject)
        {
            foreach (var projectRef in solutionProjectElement.Elements("ProjectRef"))
            {
                // A ProjectRef without a ProjectId or DependsOn child leaves that field null. The
                // struct is added to the list as a copy, so it has to be fully filled before the
                // Add call.
                var projectReference = new ProjectReference();
                foreach (var referenceElement in projectRef.Elements())
                {
                    switch (referenceElement.Name.ToString())
                    {
                        case "ProjectId":
                            projectReference.Id = referenceElement.Value;
                            break;

                        case "DependsOn":
                            projectReference.DependsOn = referenceElement.Value;
                            break;
                    }
                }
                exampleProject.ProjectRefs.Add(projectReference);
            }
        }

        private static void PopulateLicence(XElement solutionProjectElement, ProjectTemplateData exampleProject)
        {
            foreach (var licenseInfo in solutionProjectElement.Elements("ProjectLicense"))
            {
                string licenseFile = string.Empty;
                string licenseCaption = string.Empty;
                string licenseUuid = string.Empty;
                string licenseVersion = string.Empty;
                foreach (var licenseElement in licenseInfo.Elements())
                {
                    switch (licenseElement.Name.ToString())
                    {
                        case "LicenseFile":
                            licenseFile = licenseElement.Value;
                            break;

                        case "LicensedCaption":
                            // Repeated captions accumulate with commas, as in LoadProject, before
                            // the trailing comma is trimmed below.
                            licenseCaption = licenseCaption + licenseElement.Value + ",";
                            break;

                        case "LicenseUuid":
                            licenseUuid = licenseElement.Value;;
                            break;

                        case "LicenseVersion":
                            licenseVersion =licenseElement.Value;
                            break;
                    }
                }
                var licInfo = new LicenseInfo(licenseCaption.TrimEnd(','), licenseUuid, licenseVersion);
                exampleProject.LicenseFiles[licenseFile] = licInfo;
            }
        }
    }
}
