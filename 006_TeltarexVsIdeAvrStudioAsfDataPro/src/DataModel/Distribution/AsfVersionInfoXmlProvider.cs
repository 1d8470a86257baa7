namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml.Linq;

	using Teltarex.Studio.Services;
	using Teltarex.VsIde.AvrStudio.Utils;

	/// <summary>
	/// Retrieves ASF version information from an ASF manifest XML file.
	/// E.g.
	/// <AsfContent>
	///   <!-- install asf 2.8.4.0 content -->
	///   <Content contentId="com.teltarex.avrstudio.asf" language="en" version="2.8.4.0">
	///     <Version>2.8.4.0</Version>
	///     <Locator>f95eb0c65311b88141febce2acde17fa4f2e259f</Locator>
	///     <Description>
	///      -------------------------
	///       This version requires Studio 6.1
	///      -------------------------
	///     </Description>
	///     <HelpURL>...</HelpURL>
	///   </Content>
	/// </AsfContent>
	/// </summary>
	public class AsfVersionInfoXmlProvider : IAsfVersionInfoProvider
	{
		/// <summary>
		/// Element name defining version
		/// </summary>
		public const string ElementNameAsfVersion = "Version";

		/// <summary>
		/// Element name defining version commit tag
		/// </summary>
		public const string ElementNameAsfVersionCommitTag = "Locator";

		/// <summary>
		/// Element name defining version description
		/// </summary>
		public const string ElementNameAsfVersionDescription = "Description";

		/// <summary>
		/// Element name defining version help URL
		/// </summary>
		public const string ElementNameAsfVersionHelpUrl = "HelpURL";

		/// <summary>
		/// Element name defining version content
		/// </summary>
		public const string ElementNameAsfContent = "AsfContent";

		/// <summary>
		/// Element name defining version content
		/// </summary>
		public const string ElementNameContent = "Content";

		/// <summary>
		/// Dictionary mapping a version to it's version information
		/// </summary>
		private readonly IDictionary<string, InstalledAsfVersion> _versionNumToVersionInfoDictionary = new Dictionary<string, InstalledAsfVersion>(StringComparer.InvariantCultureIgnoreCase);

		/// <summary>
		/// Initializes a new instance of the <see cref="AsfVersionInfoXmlProvider"/> class.
		/// </summary>
		/// <param name="asfManifestStream">The ASF manifest stream.</param>
		public AsfVersionInfoXmlProvider(Stream asfManifestStream)
		{
			// The stream is always closed after loading, so it cannot be reused by the caller.
			LoadFromStream(asfManifestStream);
		}

		/// <summary>
		/// Gets a list of versions installed based on the contents of the ASF manifest file.
		/// </summary>
		/// <returns>
		/// List of installed versions
		/// </returns>
		public IList<InstalledAsfVersion> GetInstalledAsfVersions()
		{
			try
			{
				return this.GetInstalledVersions();
			}
			catch (Exception ex)
			{
				// The wrapper keeps only the inner exception of the caught one, not the exception
				// itself.
				throw new Exception(
					string.Format("Could not get the list of installed ASF versions from the ASF manifest. {0}", ex.Message),
					ex.InnerException);
			}
		}

		/// <summary>
		/// Gets the version information on the latest version from the ASF manifest.
		/// </summary>
		/// <returns>
		/// Latest version
		/// </returns>
		public InstalledAsfVersion GetLatestAsfVersion()
		{
			try
			{
				// Depends on the sort order of InstalledAsfVersion; returns null when the manifest
				// held no versions.
				return this.GetInstalledVersions().LastOrDefault();
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("Failed to retrieve version information on the latest ASF version from the ASF manifest. {0}", ex.Message), ex.InnerException);
			}
		}

		public InstalledAsfVersion GetOldestAsfVersion()
		{
			// Null when the manifest held no versions; unlike the other getters, failures are not
			// wrapped here.
			return this.GetInstalledVersions().FirstOrDefault();
		}

		/// <summary>
		/// Loads and holds installed/available version information from an ASF manifest.
		/// </summary>
		/// <param name="asfManifestStream">Stream to the ASF manifest</param>
		/// <exception cref="System.Exception">An exception if failed to load version information from the given stream.</exception>
		public void LoadFromStream(Stream asfManifestStream)
		{
			try
			{
				// Expects AsfContent as a direct child of the loaded root element; if it is
				// absent, no versions are loaded and no error is raised.
				XElement asfContentElement = XElement.Load(asfManifestStream).Element(ElementNameAsfContent);

				if (asfContentElement != null)
				{
					// Descendants finds Content elements at any depth, but only in no namespace,
					// because the name carries no namespace.
					asfContentElement.Descendants(ElementNameContent).
						Select(
							versionElement => GetInstalledAsfVersion(versionElement)).
						ForEach(version =>
						{
							if (version != null)
							{
								// A later entry with the same version text, compared without
								// regard to case, replaces an earlier one.
								this._versionNumToVersionInfoDictionary[version.VersionText] = version;
							}
						});
				}
			}
			catch (Exception ex)
			{
				throw new Exception(
					string.Format("Failed to load installed version information from ASF manifest. {0}", ex.Message),
					ex.InnerException);
			}
			finally
			{
				if (asfManifestStream != null)
				{
					asfManifestStream.Close();
				}
			}
		}

		/// <summary>
		/// Gets the installed ASF version.
		/// </summary>
		/// <param name="elementVersion">The element version.</param>
		/// <returns>
		/// Installed ASF version
		/// </returns>
		private static InstalledAsfVersion GetInstalledAsfVersion(XElement elementVersion)
		{
			InstalledAsfVersion installedVersion = null;

			try
			{
				// Child elements are looked up in the namespace of the Content element itself.
				XNamespace ns = elementVersion.Name.Namespace;

				// A missing child element throws NullReferenceException here, so Version, Locator,
				// Description and HelpURL are all required.
				installedVersion = new InstalledAsfVersion
				{
					VersionText = elementVersion.Element(ns + ElementNameAsfVersion).Value,
					CommitTag = elementVersion.Element(ns + ElementNameAsfVersionCommitTag).Value,
					Description = elementVersion.Element(ns + ElementNameAsfVersionDescription).Value,
					HelpUrl = elementVersion.Element(ns + ElementNameAsfVersionHelpUrl).Value
				};

				if (string.IsNullOrEmpty(installedVersion.VersionText))
				{
					throw new Exception("Version number missing for an installed version specified in the ASF manifest.");
				}

				if (string.IsNullOrEmpty(installedVersion.CommitTag))
				{
					throw new Exception(
						string.Format("Commit tag missing for installed version '{0}' specified in the ASF manifest.",
							installedVersion.VersionText));
				}
			}
			catch (Exception ex)
			{
				// One bad Content element makes the whole manifest load fail.
				throw new Exception(
					string.Format("Error getting version information from the ASF manifest. {0}", ex.Message),
					ex.InnerException);
			}

			return installedVersion;
		}

		/// <summary>
		/// Gets a sorted list of installed versions.
		/// </summary>
		/// <returns>
		/// Sorted list of installed versions
		/// </returns>
		private List<InstalledAsfVersion> GetInstalledVersions()
		{
			var installedVersions = this._versionNumToVersionInfoDictionary.Values.ToList();
			// Sorts with the default comparer of InstalledAsfVersion; the oldest and latest
			// getters rely on this order.
			installedVersions.Sort();
			return installedVersions;
		}
	}
}
