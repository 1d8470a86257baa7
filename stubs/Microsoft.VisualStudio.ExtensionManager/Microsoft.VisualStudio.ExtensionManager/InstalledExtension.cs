// Stand-in for the IDE (Teltarex Studio host): an installed extension read from the extension.vsixmanifest in its folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.VisualStudio.ExtensionManager
{
    public class InstalledExtension : IInstalledExtension
    {
        public const string ManifestFileName = "extension.vsixmanifest";

        public string InstallPath { get; private set; }

        public ExtensionHeader Header { get; private set; }

        public IEnumerable<ExtensionContent> Content { get; private set; }

        /// <summary>
        /// Reads Vsix/Identifier (Id, Name, Version) and each Vsix/Content element (its name or Type
        /// attribute is the content type, its text the relative path), whatever the schema namespace.
        /// </summary>
        public static InstalledExtension Load(string manifestPath)
        {
            XElement root = XElement.Load(manifestPath);
            XElement identifier = root.Elements().First(e => e.Name.LocalName == "Identifier");
            Func<XElement, string, string> text = (parent, name) =>
                parent.Elements().Where(e => e.Name.LocalName == name).Select(e => e.Value.Trim()).FirstOrDefault() ?? string.Empty;

            Version version;
            Version.TryParse(text(identifier, "Version"), out version);
            return new InstalledExtension
            {
                InstallPath = Path.GetDirectoryName(Path.GetFullPath(manifestPath)),
                Header = new ExtensionHeader
                {
                    Identifier = (string)identifier.Attribute("Id"),
                    Name = text(identifier, "Name"),
                    Version = version ?? new Version(0, 0)
                },
                Content = root.Elements().Where(e => e.Name.LocalName == "Content").Elements()
                    .Select(e => new ExtensionContent
                    {
                        ContentTypeName = (string)e.Attribute("Type") ?? e.Name.LocalName,
                        RelativePath = e.Value.Trim()
                    }).ToList()
            };
        }
    }
}
