namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution
{
	using System;
	using System.Xml.Linq;

	/// <summary>
	/// Parses the extension.xml
	/// </summary>
	public class ExtensionXmlParser
	{
		/// <summary>
		/// Save the parsed extension.xml.
		/// </summary>
		private readonly XElement _root;

		/// <summary>
		/// Initializes a new instance of the <see cref="ExtensionXmlParser"/> class.
		/// </summary>
		/// <param name="extensionXmlFilePath">The extension XML file path.</param>
		public ExtensionXmlParser(string extensionXmlFilePath)
		{
			// Loading is eager, so a missing or malformed file throws here rather than in the
			// getters.
			_root = XElement.Load(extensionXmlFilePath);
		}

		/// <summary>
		/// Gets the attribute value.
		/// </summary>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <returns>The value asked for</returns>
		private string GetAttributeValueofRootElement(string attributeName)
		{
			try
			{
				// Reads from the child element named extension under the root, not from the root
				// element itself.
				return _root.Element("extension").Attribute(attributeName).Value;
			}
			catch
			{
				// Any missing element or attribute gives an empty string, which the manager treats
				// as a missing version.
				return String.Empty;
			}
		}

		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <value>
		/// The version.
		/// </value>
		public string Version
		{
			get
			{
				return GetAttributeValueofRootElement("version");
			}
		}

		/// <summary>
		/// Gets the uuid.
		/// </summary>
		/// <value>
		/// The uuid.
		/// </value>
		public string Uuid
		{
			get
			{
				return GetAttributeValueofRootElement("uuid");
			}
		}

		/// <summary>
		/// Gets the org.
		/// </summary>
		/// <value>
		/// The org.
		/// </value>
		public string Org
		{
			get
			{
				return GetAttributeValueofRootElement("org");
			}
		}

		/// <summary>
		/// Gets the shortname.
		/// </summary>
		/// <value>
		/// The shortname.
		/// </value>
		public string Shortname
		{
			get
			{
				return GetAttributeValueofRootElement("shortname");
			}
		}

		/// <summary>
		/// Gets the author.
		/// </summary>
		/// <value>
		/// The author.
		/// </value>
		public string Author
		{
			get
			{
				try
				{
					return _root.Element("extension").Element("author").Attribute("name").Value;
				}
				catch
				{
					// Falls back to the org attribute, which may itself be empty.
					return Org;
				}
			}
		}
	}
}
