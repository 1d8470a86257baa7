namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution
{
	using System.IO;

	using global::Asf.SourceControlManager;
	using global::Asf.SourceControlManager.BaseClasses;

	using Teltarex.Studio.Services;

	/// <summary>
	/// The version controlled asf distribution.
	/// </summary>
	public class VersionControlledAsfDistribution : AsfDistribution
	{
		/// <summary>
		/// The repo path.
		/// </summary>
		private readonly string _repoPath;
		
		/// <summary>
		/// The git repository
		/// </summary>
		private readonly AsfGitRepository _gitRepository;

		/// <summary>
		/// Initializes a new instance of the <see cref="VersionControlledAsfDistribution" /> class.
		/// </summary>
		/// <param name="asfManifest">The asf manifest.</param>
		/// <param name="version">The version.</param>
		/// <param name="repoPath">The repo path.</param>
		/// <param name="distributionDir">The distribution dir.</param>
		/// <param name="dbXmlFilePath">The db XML file path.</param>
		/// <param name="isVisible">if set to <c>true</c> [is visible].</param>
		public VersionControlledAsfDistribution(
			AsfManifest asfManifest, 
			InstalledAsfVersion version, 
			string repoPath, 
			string distributionDir,
			string dbXmlFilePath = "",
			bool isVisible = true)
			: base(asfManifest, version, distributionDir, dbXmlFilePath, isVisible)
		{
			_repoPath = repoPath;
			// Repositories are shared per path, so several versions in one repo reuse one
			// AsfGitRepository.
			AsfGitRepository repo = AsfGitRepositoryManager.Instance.GetRepo(RepoPath);
			if (repo == null)
			{
				// ShortName and ContentId are read from the base class, which has already been
				// built by this point.
				AsfGitRepositoryManager.Instance.Add(new AsfGitRepository(RepoPath, ShortName, ContentId, string.Empty));
				repo = AsfGitRepositoryManager.Instance.GetRepo(RepoPath);
			}

			_gitRepository = repo;
		}

		/// <summary>
		/// Gets the file stream.
		/// </summary>
		/// <param name="relativePath">The relative path.</param>
		/// <returns>
		/// Stream that is read-only.
		/// </returns>
		public override Stream GetFileStream(string relativePath)
		{
			// Files come from the commit named by this version, not from the working tree.
			return this._gitRepository.GetFileStream(this.CommitSha, relativePath);
		}

		/// <summary>
		/// Gets the commit sha.
		/// </summary>
		/// <value>
		/// The commit sha.
		/// </value>
		public string CommitSha
		{
			get
			{
				// Valid only while Version is an InstalledAsfVersion; the constructor takes only
				// that type, so the cast holds.
				return ((InstalledAsfVersion)Version).CommitTag;
			}
		}

		/// <summary>
		/// Gets the repo path.
		/// </summary>
		/// <value>
		/// The repo path.
		/// </value>
		public string RepoPath
		{
			get
			{
				return _repoPath;
			}
		}
	}
}
