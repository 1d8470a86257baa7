namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution
{
	using System.Collections.Generic;
	using System.IO;

	/// <summary>
	/// The ASF manifest
	/// </summary>
	public class AsfManifest
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AsfManifest"/> class.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="asfContent">The ASF content.</param>
		/// <param name="followFolderStructure">Use Old(Packs and ASF) or Flat structure.</param>
		public AsfManifest(string id, AsfContent asfContent, bool followFolderStructure)
		{
			Id = id;
			Content = asfContent;
			FollowFolderStructure = followFolderStructure;
		}

		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <value>
		/// The identifier.
		/// </value>
		public string Id { get; private set; }

		/// <summary>
		/// Gets the content.
		/// </summary>
		/// <value>
		/// The content.
		/// </value>
		public AsfContent Content { get; private set; }

		/// <summary>
		/// Gets a value indicating whether [use old or flat structure].
		/// </summary>
		/// <value>
		///   <c>true</c> if [use old or flat structure]; otherwise, <c>false</c>.
		/// </value>
		public bool FollowFolderStructure { get; private set; }

		/// <summary>
		/// Gets the manifest file dir.
		/// </summary>
		/// <value>
		/// The manifest file dir.
		/// </value>
		public string ManifestFileDir { get; set; }

		/// <summary>
		/// Gets the extension XML paths.
		/// </summary>
		/// <value>
		/// The extension XML paths.
		/// </value>
		public IEnumerable<string> ExtensionXmlPaths
		{
			get
			{
				List<string> extensionXmlPaths = new List<string>();

				// Throws NullReferenceException when Content is null, as for manifests created by
				// custom distributions.
				foreach (var version in Content.Versions)
				{
					// Each version's extension.xml sits next to its content cache file; e.g.
					// ManifestFileDir "C:\A" with cache "v1\content.xml.cache" gives
					// "C:\A\v1\extension.xml".
					string extensionXmlPath = Path.Combine(
						Path.GetDirectoryName(
							Path.Combine(ManifestFileDir, version.ContentCacheFilePath)),
						"extension.xml");

					// Versions whose extension.xml is missing are skipped silently.
					if (File.Exists(extensionXmlPath))
					{
						extensionXmlPaths.Add(extensionXmlPath);
					}
				}

				return extensionXmlPaths;
			}
		}
	}
}
