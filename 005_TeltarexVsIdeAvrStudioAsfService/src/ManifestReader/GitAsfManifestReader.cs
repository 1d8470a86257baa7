/*
 * Reads a manifest whose content is a Git repository. The base Read calls this class's GetContent,
 * which ignores Content elements and lists the repository's tags as versions instead. The
 * repository is registered with the shared repository manager. For each tag, the key files are
 * extracted once into a folder keyed by extension name, extension version and tag name under local
 * application data. The opened repository is kept in a field so Dispose can release it.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Service.ManifestReader
{
    using global::Asf.SourceControlManager;
    using global::Asf.SourceControlManager.BaseClasses;
    using global::Asf.SourceControlManager.FileExtractor;
    using Microsoft.VisualStudio.ExtensionManager;
    using System.Xml.Linq;
    using System.Collections.Generic;
    using System;
    using System.IO;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;

    public class GitAsfManifestReader : AsfManifestReader, IDisposable
    {
        private IInstalledExtension _installedExtension;
        private AsfGitRepository _repository;

        public GitAsfManifestReader(string contentLocation, IInstalledExtension installedExtension) : base(contentLocation)
        {
            this._installedExtension = installedExtension;
        }

        public override AsfContent GetContent(XElement contentElement, string contentId = "")
        {
            var repoRelativelocation = contentElement.Attribute("Path").Value;
            // The Path attribute is relative to the manifest's directory; for example, manifest
            // C:\x\m.xml with Path "repo" gives C:\x\repo.
            var repoLocation = Path.Combine(Path.GetDirectoryName(this.ContentLocation), repoRelativelocation);
            var gitContent = GetAsfContentFromGitRepo(repoLocation, contentId);
            return gitContent;
        }

        private AsfContent GetAsfContentFromGitRepo(string path, string contentId)
        {
            var versions = this.GetVersionsFromTags(path, contentId);
            var content = new AsfContent(AsfContentType.Git, path,versions);
            return content;
        }

        private IEnumerable<AsfContentVersion> GetVersionsFromTags(string repoPath, string contentId)
        {
            var versions = new List<AsfContentVersion>();
            // The per-extension cache root is the local-app-data root, then the extension name,
            // then its version.
            var currentRootPath = Path.Combine(GitAsfManifestReader.RootPathInLocalAppData, this._installedExtension.Header.Name, this._installedExtension.Header.Version.ToString());
            AsfGitRepositoryManager.Instance.Add(repoPath, this._installedExtension.Header.Name, contentId, currentRootPath);
            this._repository = AsfGitRepositoryManager.Instance.GetRepo(repoPath);
            System.IO.Directory.CreateDirectory(currentRootPath);
            foreach (AsfTag tag in this._repository.Tags)
            {
                var tagRoot = Path.Combine(currentRootPath, tag.Name);
                // Extraction runs only when the tag folder does not yet exist, so later loads
                // reuse the files extracted earlier.
                if (!Directory.Exists(tagRoot))
                {
                    System.IO.Directory.CreateDirectory(tagRoot);
                    KeyFileExtractor.ExtractKeyFiles(tag, this._repository, tagRoot);
                }

                string tagVersion = tag.Name;

                string description = String.Empty;
                string helpUrl = String.Empty;

                var contentFile = Path.Combine(tagRoot, "content.xml.cache");
                // Each tag becomes a visible version named after the tag and located by the tag's
                // Sha, with its database read from content.xml.cache in the tag folder.
                var version = new AsfContentVersion(tagVersion, description, helpUrl, tag.Sha, contentFile, true);
                versions.Add(version);
            }

            return versions;
        }

        public static string RootPathInLocalAppData
        {
            get
            {
                var rootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Teltarex\TeltarexStudio\6.1\XDKExtensions");
                return rootPath;
            }
        }

        /// <summary>
        /// The repository is set only once GetContent has run, hence the null check.
        /// </summary>
        public override void Dispose()
        {
            if (_repository != null)
            {
                this._repository.Dispose();
            }
            base.Dispose();
        }
    }
}
