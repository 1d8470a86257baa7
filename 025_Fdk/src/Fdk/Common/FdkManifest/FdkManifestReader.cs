/*
 * Builds an FdkManifestInfo from a manifest file, starting from its defaults. Id comes from the
 * Identifier element's Id attribute. Each string property then takes the inner text of the first
 * element with its name, and SupportedProducts is filled from an IsolatedShell element. An element
 * that is not found leaves the default in place. XmlDocument.Load throws on a missing file or
 * malformed XML, and that exception reaches the caller.
 */
using System;
using System.Xml;
using System.Reflection;

namespace Fdk.Common.FdkManifest
{
    public static class FdkManifestReader
    {
        public static FdkManifestInfo Read(string fdkFilePath)
        {
            FdkManifestInfo fdkManifestInfo = new FdkManifestInfo();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(fdkFilePath);

            XmlElement oRoot = xmlDoc.DocumentElement;
            if (oRoot != null)
            {
                var supportedProducts = new SupportedProducts();

                // The indexer [0] returns null when the file has no Identifier, and the default
                // Id is then kept. A missing "Id" attribute throws on Value.
                var identifierXmlAttributeCollection = oRoot.GetElementsByTagName("Identifier")[0]?.Attributes;
                if (identifierXmlAttributeCollection != null)
                {
                    fdkManifestInfo.Id = identifierXmlAttributeCollection["Id"].Value;
                }

                var stringType = typeof(string);

                // Runs after the Identifier step, so an element named Id at any depth would
                // overwrite the Id taken from the attribute. GetElementsByTagName searches all
                // descendants, so the first match in document order wins.
                foreach (PropertyInfo property in typeof(FdkManifestInfo).GetProperties())
                {
                    if (property.PropertyType == stringType)
                    {
                        var xmlNodeList = oRoot.GetElementsByTagName(property.Name);
                        if (xmlNodeList[0] != null)
                        {
                            // Goes through the property setter, so MoreInfoUrl and
                            // GettingStartedGuide are escaped on the way in; no validator runs
                            // here.
                            property.SetValue(fdkManifestInfo, xmlNodeList[0].InnerText, null);
                        }
                    }
                }

                var isolatedShellNodeList = oRoot.GetElementsByTagName("IsolatedShell");
                if (isolatedShellNodeList[0] != null)
                {
                    var isolatedShellNode = isolatedShellNodeList[0];
                    supportedProducts.IsolatedShell = isolatedShellNode.InnerText;
                    if (isolatedShellNode.Attributes?["Version"] != null)
                    {
                        // A missing "Version" attribute keeps the default Version.
                        supportedProducts.Version = isolatedShellNode.Attributes["Version"].Value;
                    }
                }

                fdkManifestInfo.SupportedProducts = supportedProducts;
            }
            return fdkManifestInfo;
        }
    }
}
