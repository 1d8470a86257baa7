/*
 * Builds extension.xml in the VSIX contents directory. It reads an embedded template, replaces
 * $Name$ tokens with values from the FDK manifest, and adds a dependencies block gathered from the
 * framework configuration of every given project. If the manifest has neither a getting-started
 * guide nor a more-info URL, the online-help element is removed. Any failure is added to the error
 * list and thrown again as a plain message.
 */
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Fdk.Common;
using Fdk.Common.FdkManifest;
using Fdk.MetaGenerator;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using XmlBase = Teltarex.VsIde.AvrStudio.Asf.ActionBase;

namespace Fdk.VsixGenerator.PrepareDir.PrepareMetaData
{
    public class PrepareExtensionXml : PrepareMetaData
    {
        /// <summary>
        /// Projects is a copy made from the given sequence. GetDependenciesXmlContent scans it to
        /// collect the extensions those projects use.
        /// </summary>
        protected List<IEnvDteProject> Projects { get; set; }

        public PrepareExtensionXml(string vsixContentsDir, string fdkManifestFilePath, IEnumerable<IEnvDteProject> projects)
            : base(vsixContentsDir, fdkManifestFilePath)
        {
            MetaFileName = "extension.xml";
            Projects = new List<IEnvDteProject>(projects);
        }

        public override void Create()
        {
            try
            {
                Log("Creating extension.xml");
                CreateFdkXml();
            }
            catch (Exception e)
            {
                var message = string.Format("extension.xml Creation Failed : {0}", e.Message);
                AddToErrorlist(message, string.Empty);
                // The new exception holds only the message text and no inner exception.
                throw new Exception(message);
            }
        }

        private void CreateFdkXml()
        {
            Log(string.Format("Writing extension.xml contents : {0}", Path.Combine(VsixContentsDirectory, MetaFileName)));
            WriteFile(GetFdkXmlContent(), Path.Combine(VsixContentsDirectory, MetaFileName));
        }

        /// <summary>
        /// Template tokens are replaced first. The optional element is then removed from the text
        /// that results.
        /// </summary>
        private string GetFdkXmlContent()
        {

            string fdkXmlContents;
            // The template is the embedded resource Fdk.Common.Resources.extension.xml in the
            // assembly that defines Globals. Both the stream and the reader are disposed once the
            // text is read.
            using (Stream tmpContentStream = GetFdkXmlTemplateContentStream())
            {
                using (var sr = new StreamReader(tmpContentStream))
                {
                    fdkXmlContents = sr.ReadToEnd();
                    FdkTokenProcessor.PerformReplacementsInProjectFile(ConstructFdkXmlTokens(), ref fdkXmlContents);
                }
            }
            if (!HasOnlineHelp())
            {
                fdkXmlContents = RemoveOnlineHelpElement(fdkXmlContents);
            }
            return fdkXmlContents;

        }

        /// <summary>
        /// If manifest info is null, this returns an empty dictionary and the template tokens stay
        /// as they are. $Dependencies$ is filled with the XML built by GetDependenciesXmlContent.
        /// </summary>
        private Dictionary<string, string> ConstructFdkXmlTokens()
        {
            var dictionary = new Dictionary<string, string>();
            var fdkManifestInfo = GetFdkManifestInfo();

            if (fdkManifestInfo != null)
            {
                dictionary = new Dictionary<string, string>
                {
                    {"$uuid$", fdkManifestInfo.Id},
                    {"$ShortName$", fdkManifestInfo.ShortName},
                    {"$FullName$", fdkManifestInfo.Name},
                    {"$Author$", fdkManifestInfo.Author},
                    {"$Org$", fdkManifestInfo.Org},
                    {"$Version$", fdkManifestInfo.Version},
                    {"$GettingStartedGuide$", fdkManifestInfo.GettingStartedGuide},
                    {"$PreviewImage$", fdkManifestInfo.PreviewImage},
                    {"$Icon$", fdkManifestInfo.Icon},
                    {"$License$", fdkManifestInfo.License},
                    {"$MoreInfoUrl$", fdkManifestInfo.MoreInfoUrl},
                    {"$Dependencies$", GetDependenciesXmlContent()}
                };
            }

            return dictionary;
        }

        /// <summary>
        /// Virtual, so a subclass can answer without asking the global ASF service. The result
        /// decides whether dependency collection throws.
        /// </summary>
        public virtual bool IsExtensionAvailable(string contentId, string version)
        {
            var asfService = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(Teltarex.Studio.Services.SAsfService)) as Asf.Service.Interface.IAsfServiceEx;
            return asfService.IsExtensionAvailable(contentId, version);
        }

        /// <summary>
        /// Merges the extensions from every project into one dependency per Uuidref. Only
        /// extensions that at least one selected module comes from are counted. An extension that
        /// is not installed stops the build.
        /// </summary>
        private string GetDependenciesXmlContent()
        {
            var dependencies = new Dictionary<string, ProjectFrameworkConfigExtensionInfo>();

            foreach (var projectObj in Projects)
            {
                var frameworkConfig = projectObj.ProjectFrameworkConfig;
                // A project with no framework config or no selected options adds no dependencies.
                if ((frameworkConfig != null) && (frameworkConfig.SelectedOptions.Count > 0))
                {
                    foreach (var projectFrameworkConfigExtensionInfo in frameworkConfig.ExtensionsUsed)
                    {
                        var extensionInfo = projectFrameworkConfigExtensionInfo.Value;
                        if (IsAnyModuleAddedFromExtension(projectFrameworkConfigExtensionInfo.Key, frameworkConfig))
                        {
                            // Installation is checked with the dictionary key and its version,
                            // before any merging.
                            if (!IsExtensionAvailable(projectFrameworkConfigExtensionInfo.Key, projectFrameworkConfigExtensionInfo.Value.Version))
                            {
                                throw new Exception(string.Format("Please check if extension with UUID- {0} and version {1} is installed.", projectFrameworkConfigExtensionInfo.Key, projectFrameworkConfigExtensionInfo.Value.Version));
                            }
                            // Version conflict example: project A uses extension X 1.0 and project
                            // B uses X 2.0. At B, the stored entry's Version is replaced with the
                            // latest distribution's VersionText and a warning naming project B is
                            // added.
                            if (dependencies.ContainsKey(extensionInfo.Uuidref) && (dependencies[extensionInfo.Uuidref].Version != extensionInfo.Version))
                            {
                                var latestDist = AsfDistributionManager.Instance.GetLatest(extensionInfo.Uuidref);
                                var version = latestDist.Version.VersionText;
                                var vendor = latestDist.Org;
                                var name = latestDist.Name;
                                var message = String.Format("Projects in the solution depend on multiple versions of extension {0}-{1}-{2}. Choosing the latest version {3}  ", extensionInfo.Uuidref, vendor, name, version);
                                AddToWarningList(message, projectObj.FullName, projectObj);
                                dependencies[extensionInfo.Uuidref].Version = version;
                            }
                            else
                            {
                                // A first sighting, or the same version seen again, stores or
                                // overwrites the entry for that Uuidref.
                                dependencies[extensionInfo.Uuidref] = extensionInfo;
                            }
                        }
                    }
                }
            }
            // Result shape: <dependencies> holding one <content-extension eid uuidref version/>
            // per merged extension. When no extension qualifies, it is an empty <dependencies/>
            // element.
            var dependenciesRootXml = new XElement("dependencies");
            foreach (var info in dependencies.Values)
            {
                // An entry with an empty Uuidref or Version fails the whole extension.xml build,
                // not just that dependency.
                if (!string.IsNullOrEmpty(info.Uuidref) && !string.IsNullOrEmpty(info.Version))
                {
                    // eid is the lower-cased Uuidref, while uuidref keeps the original case.
                    var contentXml = new XElement("content-extension", new XAttribute("eid", info.Uuidref.ToLower()), new XAttribute("uuidref", info.Uuidref), new XAttribute("version", info.Version));
                    dependenciesRootXml.Add(contentXml);
                }
                else
                {
                    throw new Exception("Failed to Add dependency information for one of the extensions that you have added to the project. One of following fields of the extension included in your project is empty. Organisation, shortName, Version, eid.");

                }
            }


            return dependenciesRootXml.ToString();
        }

        /// <summary>
        /// True when any selected option's ContentId matches extensionId, ignoring case under the
        /// invariant culture.
        /// </summary>
        private static bool IsAnyModuleAddedFromExtension(string extensionId, ProjectFrameworkConfig frameworkConfig)
        {
            return frameworkConfig.SelectedOptions.Any(option => option.Value.ContentId.Equals(extensionId, StringComparison.InvariantCultureIgnoreCase));
        }

        private static Stream GetFdkXmlTemplateContentStream()
        {
            var a = Assembly.GetAssembly(typeof(Fdk.Common.Globals.Globals));
            return a.GetManifestResourceStream("Fdk.Common.Resources.extension.xml");
        }

        /// <summary>
        /// Online help is kept if either GettingStartedGuide or MoreInfoUrl is non-empty.
        /// </summary>
        private bool HasOnlineHelp()
        {
            FdkManifestInfo manifestInfo = GetFdkManifestInfo();


            if (!string.IsNullOrEmpty(manifestInfo.GettingStartedGuide) || (!string.IsNullOrEmpty(manifestInfo.MoreInfoUrl)))
                return true;
            return false;
        }

        /// <summary>
        /// Removes every online-help element at any depth. If the text is empty or is not valid
        /// XML, the input is returned unchanged.
        /// </summary>
        private static string RemoveOnlineHelpElement(string extensionXmlContent)
        {
            try
            {
                if (!string.IsNullOrEmpty(extensionXmlContent))
                {
                    var root = XElement.Parse(extensionXmlContent);
                    root.Descendants().Where(x => x.Name == "online-help").Remove();
                    // Writing the result out through XElement drops any XML declaration the
                    // template text had.
                    return root.ToString();
                }
                return extensionXmlContent;
            }
            catch (Exception)
            {
                return extensionXmlContent;
            }
        }

    }
}
