namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution
{
	using System.IO;

	using Teltarex.Studio.Services;
	using Teltarex.VsIde.AvrStudio.Asf.DataProvider.PackageExtraction;

	/// <summary>
	/// The Zip based asf distribution
	/// </summary>
	public class ZipBasedAsfDistribution : AsfDistribution
	{
		/// <summary>
		/// The zip package extractor
		/// </summary>
		private readonly ZipPackageExtractor _zipPackageExtractor = new ZipPackageExtractor();

		/// <summary>
		/// Initializes a new instance of the <see cref="ZipBasedAsfDistribution"/> class.
		/// </summary>
		/// <param name="asfManifest">The asf manifest.</param>
		/// <param name="installedAsfVersion">The installed asf version.</param>
		/// <param name="basePath">The base path.</param>
		/// <param name="pythonScriptsPath">Path of the python scripts that is referred in the project file.</param>
		/// <param name="dbXmlPath">The db XML path.</param>
		/// <param name="isVisible">if set to <c>true</c> [is visible].</param>
		public ZipBasedAsfDistribution(
			AsfManifest asfManifest,
			InstalledAsfVersion installedAsfVersion,
			string basePath,
			string pythonScriptsPath,
			string dbXmlPath = "",
			bool isVisible = true)
			: base(asfManifest, installedAsfVersion, pythonScriptsPath, dbXmlPath, isVisible)
		{
			BasePath = basePath;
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
			// Extracts the file from the archive at BasePath on each call.
			string packedFilePath = this._zipPackageExtractor.ExtractFile(BasePath, relativePath);

			// Returns null rather than throwing when extraction produced no file; callers must
			// check for null.
			return File.Exists(packedFilePath)
				? File.Open(packedFilePath, FileMode.Open, FileAccess.Read)
				: null;
		}

		/// <summary>
		/// This method tells whether it was a custom distribution.
		/// </summary>
		/// <returns>
		/// <c>true</c> if it is a custom distribution.
		/// </returns>
		public override bool IsCustomDistribution()
		{
			// Zip-based entries are never custom and are never unregistered through the extension
			// manager.
			return false;
		}
	}
}
