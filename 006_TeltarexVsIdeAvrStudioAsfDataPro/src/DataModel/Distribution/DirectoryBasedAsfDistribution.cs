namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution
{
	using System.IO;

	using Teltarex.Studio.Services;

	/// <summary>
	/// The directory based asf distribution
	/// </summary>
	public class DirectoryBasedAsfDistribution : AsfDistribution
	{
		/// <summary>
		/// It is a custom distribution.
		/// </summary>
		private bool _customDistribution;

		/// <summary>
		/// Initializes a new instance of the <see cref="DirectoryBasedAsfDistribution"/> class.
		/// </summary>
		/// <param name="asfManifest">The asf manifest.</param>
		/// <param name="installedAsfVersion">The installed asf version.</param>
		/// <param name="basePath">The base path.</param>
		/// <param name="pythonScriptsPath">Path of the python scripts that is referred in the project file.</param>
		/// <param name="dbXmlPath">The db XML path.</param>
		/// <param name="isVisible">if set to <c>true</c> [is visible].</param>
		public DirectoryBasedAsfDistribution(
			AsfManifest asfManifest,
			InstalledAsfVersion installedAsfVersion,
			string basePath,
			string pythonScriptsPath,
			string dbXmlPath = "",
			bool isVisible = true)
			: base(asfManifest, installedAsfVersion, pythonScriptsPath, dbXmlPath, isVisible)
		{
			BasePath = basePath;
			// Entries built from an InstalledAsfVersion are never custom; only the AsfVersion
			// overload marks one as custom.
			this._customDistribution = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DirectoryBasedAsfDistribution"/> class.
		/// </summary>
		/// <param name="asfManifest">The asf manifest.</param>
		/// <param name="asfVersion">The installed asf version.</param>
		/// <param name="basePath">The base path.</param>
		/// <param name="pythonScriptsPath">Path of the python scripts that is referred in the project file.</param>
		/// <param name="dbXmlPath">The db XML path.</param>
		/// <param name="isVisible">if set to <c>true</c> [is visible].</param>
		public DirectoryBasedAsfDistribution(
			AsfManifest asfManifest,
			AsfVersion asfVersion,
			string basePath,
			string pythonScriptsPath,
			string dbXmlPath = "",
			bool isVisible = true)
			: base(asfManifest, asfVersion, pythonScriptsPath, dbXmlPath, isVisible)
		{
			BasePath = basePath;
			// Custom distributions are the only ones built from a plain AsfVersion, so this
			// overload marks the entry custom.
			this._customDistribution = true;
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
			// The relative path is combined as given; a rooted relativePath replaces BasePath.
			return File.Open(Path.Combine(BasePath, relativePath), FileMode.Open, FileAccess.Read);
		}

		/// <summary>
		/// This method tells whether it was a custom distribution.
		/// </summary>
		/// <returns>
		/// <c>true</c> if it is a custom distribution.
		/// </returns>
		public override bool IsCustomDistribution()
		{
			return this._customDistribution;
		}
	}
}
