/*
 * Parses the kit information XML into a table of KitInfo objects keyed by kit id.
 * ReadKitInformation gets the stream from KitXmlStreamProvider, loads it as an XElement, and
 * builds one KitInfo from each KitInfo child of the root. A failure at either stage is rethrown
 * with a message naming that stage and including the original message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Teltarex.VsIde.AvrStudio.Utils;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.KitInformation
{
    public static class KitInfoReader
    {
        public static IDictionary<string, KitInfo> ReadKitInformation()
        {
            try
            {
                return GetKitInfoFromXml(GetKitsXElement());
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Failed to read kit information. {0}", ex.Message), ex.InnerException);
            }
        }

        private static IDictionary<string, KitInfo> GetKitInfoFromXml(XElement kitsElement)
        {
            IDictionary<string, KitInfo> dictionaryKitInfo = new Dictionary<string, KitInfo>(StringComparer.InvariantCultureIgnoreCase);
            // Only direct KitInfo children of the root are read. Ids compare case-insensitively,
            // and a repeated id keeps the last element.
            kitsElement.Elements(KitElementNames.KitInfoElementName).ToList().ForEach(kitInfoElement =>
            {
                KitInfo kitInfo = GetKitInfo(kitInfoElement);
                dictionaryKitInfo[kitInfo.Id] = kitInfo;
            });

            return dictionaryKitInfo;
        }

        private static KitInfo GetKitInfo(XElement kitElement)
        {
            var kitInfo = new KitInfo
                              {
                                  Id = kitElement.AttributeValue(KitElementNames.KitInfoIdAttributeName),
                                  KitName = kitElement.OptionalElementValue(KitElementNames.KitInfoNameElementName, string.Empty),
                                  KitInfoWebPageUrl = string.Format(kitElement.OptionalElementValue(KitElementNames.KitInfoKitInfoUrlElementName, string.Empty)),
                                  BuyKitWebPageUrl = kitElement.OptionalElementValue(KitElementNames.KitInfoBuyKitUrlElementName, string.Empty)
                              };

            string kitImageName = kitElement.OptionalElementValue(KitElementNames.KitInfoKitImageElementName, string.Empty);
            // A KitImage value is placed into KitImageUrlFormat's {0}, so "board.png" becomes a
            // pack URI ending in KitInformation/Images/board.png. A missing or empty image gives
            // an empty URL.
            kitInfo.KitImageUrl = string.IsNullOrEmpty(kitImageName) ? string.Empty : string.Format(KitImageUrlFormat, kitImageName);

            return kitInfo;
        }

        private static XElement GetKitsXElement()
        {
            try
            {
                XElement kitsXElement = null;

                // The stream is disposed once loaded. A null stream means the embedded resource
                // was not found and is turned into an error.
                using (var kitInfoResourceStream = new KitXmlStreamProvider().GetKitInfoStream())
                {
                    if (kitInfoResourceStream == null)
                    {
                        throw new Exception("Could not load XML resource containing kit information.");
                    }

                    kitsXElement = XElement.Load(kitInfoResourceStream);
                }

                return kitsXElement;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error reading kit information from XML resource. {0}", ex.Message), ex.InnerException);
            }
        }

        // This has to be updated when the kit resource file name is renamed.
        private static readonly string KitInfoResourceFile = typeof (KitInfoReader).Namespace + ".KitInfo.xml";
        // Note: This needs to be updated with the required kit image resources.
        private const string KitImageUrlFormat = "pack://application:,,,/Asf.ExampleProject;component/KitInformation/Images/{0}";

        /// <summary>
        /// Element and attribute names of the kit XML shared by the parsing methods above.
        /// </summary>
        private static class KitElementNames
        {
            internal const string KitsElementName = "Kits";
            internal const string KitInfoElementName = "KitInfo";
            internal const string KitInfoIdAttributeName = "Id";
            internal const string KitInfoNameElementName = "Name";
            internal const string KitInfoKitImageElementName = "KitImage";
            internal const string KitInfoKitInfoUrlElementName = "KitInfoUrl";
            internal const string KitInfoBuyKitUrlElementName = "BuyKitUrl";
        }
    }
}
