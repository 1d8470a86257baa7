/*
 * Builds an AsfManifest from an XML manifest file. The root's Identifier element supplies the
 * content id and an optional FollowFolderStructure flag, and its AsfContent element supplies the
 * content type, path and version list. Read drives the parse and calls the virtual GetContent,
 * which a subclass can replace to take versions from somewhere else. The static helpers turn
 * Content elements and the Type attribute into model values.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Service.ManifestReader
{
    using System.Xml.Linq;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;

    public class AsfManifestReader : IDisposable
    {
        protected readonly string ContentLocation;

        public AsfManifestReader(string contentLocation)
        {
            this.ContentLocation = contentLocation;
        }

        public AsfManifest Read()
        {
            using (var stream = new StreamReader(this.ContentLocation))
            {
                // A missing AsfContent or Identifier element, or a missing Id attribute, leaves a
                // null that the following calls dereference, so the manifest needs all three.
                var root = XElement.Load(stream);
                var asfcontentElement = root.Element("AsfContent");
                var identifierElement = root.Element("Identifier");

                var contentId = identifierElement.Attribute("Id").Value;
                var content = this.GetContent(asfcontentElement, contentId);

                // An absent element yields a boxed true, whose ToString is "True". Present text
                // goes through bool.Parse, which accepts true or false in any case and throws
                // FormatException on anything else.
                bool followFolderStructure = bool.Parse(identifierElement.Element("FollowFolderStructure").GetValueOrDefault(true).ToString());

                var manifest = new AsfManifest(contentId, content, followFolderStructure);
                manifest.ManifestFileDir = Path.GetDirectoryName(this.ContentLocation);
                return manifest;
            }
        }

        public virtual AsfContent GetContent(XElement contentElement, string contentId = "")
        {
            var versionElements = contentElement.Elements("Content");
            var versionList = new List<AsfContentVersion>(ParseContentVersionElements(versionElements));
            // Reversed so the last Content element in the file comes first; for example, versions
            // listed 1, 2, 3 end up as 3, 2, 1.
            versionList.Reverse();
            var asfContent = new AsfContent(ParseContentType(contentElement), contentElement.Attribute("Path").Value, versionList);
            return asfContent;
        }

        /// <summary>
        /// Yields lazily, one version per element. Version, Locator and DbXMLPath are required,
        /// while Description and HelpURL fall back to empty strings.
        /// </summary>
        protected static IEnumerable<AsfContentVersion> ParseContentVersionElements(IEnumerable<XElement> contentVersionElements)
        {
            foreach (var element in contentVersionElements)
            {
                var version = new AsfContentVersion(element.Element("Version").Value,
                                                    element.Element("Description").GetValueOrDefault(string.Empty).ToString(),
                                                    element.Element("HelpURL").GetValueOrDefault(string.Empty).ToString(),
                                                    element.Element("Locator").Value,
                                                    element.Element("DbXMLPath").Value,                                                    
                                                    ParseVersionVisibility(element));
                yield return version;
            }
        }

        protected static bool ParseVersionVisibility(XElement element)
        {
            var visibilityElement = element.Element("IsVisible");
            if (visibilityElement == null)
            {
                return true;
            }
            return bool.Parse(visibilityElement.Value);
        }
        protected static AsfContentType ParseContentType(XElement content)
        {
            return ParseContentType(content.Attribute("Type").Value);
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "Git" or "ZIP" throws
        /// InvalidOperationException.
        /// </summary>
        public static AsfContentType ParseContentType(string contentType)
        {
            switch (contentType)
            {
                case "git":
                    {
                        return AsfContentType.Git;
                    }
                case "dir":
                    {
                        return AsfContentType.Directory;
                    }
                case "zip":
                    {
                        return AsfContentType.Zip;
                    }
                default:
                    {
                        throw new InvalidOperationException("Unknown Asf Content Type: " + contentType);
                    }
            }
        }

        /// <summary>
        /// Holds nothing here; it is virtual so the Git reader can release its repository.
        /// </summary>
        public virtual void Dispose()
        {
            
        }
    }
}
