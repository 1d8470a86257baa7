using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Fdk.Common
{
    public class XsltTransform
    {

        /// <summary>
        /// Transforms the xml using xslt.
        /// </summary>
        /// <param name="inputXmlFile">The input XML file.</param>
        /// <param name="xsltFile">The XSLT file.</param>
        /// <param name="outputXmlFile">The output XML file.</param>
        public static void TransformAndCreateXml(string inputXmlFile, string xsltFile, string outputXmlFile)
        {
            // This reader is never disposed, unlike the Stream overload; the file stays open until
            // it is collected.
            XmlReader xsltFileXmlReader = XmlReader.Create(xsltFile);
            TransformAndCreateXml(inputXmlFile, xsltFileXmlReader, outputXmlFile);
        }

        /// <summary>
        /// Transforms the xml using xslt.
        /// </summary>
        /// <param name="inputXmlFile">The input XML file.</param>
        /// <param name="xsltFileStream">The XSLT file.</param>
        /// <param name="outputXmlFile">The output XML file.</param>
        public static void TransformAndCreateXml(string inputXmlFile, Stream xsltFileStream, string outputXmlFile)
        {
            // The caller owns the stream. Disposing the reader here may also close that stream,
            // depending on the reader settings.
            using (XmlReader xsltFileXmlReader = XmlReader.Create(xsltFileStream))
            {
                TransformAndCreateXml(inputXmlFile, xsltFileXmlReader, outputXmlFile);
            }
        }

        private static void TransformAndCreateXml(string inputXmlFile, XmlReader xsltFileXmlReader, string outputXmlFile)
        {
            // The input is loaded fully into a read-only XPath document before the stylesheet
            // compiles, so a bad input file fails before the output file is touched.
            var xpath = new XPathDocument(inputXmlFile);
            var trans = new XslCompiledTransform();
            trans.Load(xsltFileXmlReader);
            // ConformanceLevel.Auto lets the stylesheet emit a fragment or text as well as a full
            // document.
            XmlWriterSettings settings = new XmlWriterSettings()
            {
                Indent = true,
                ConformanceLevel = ConformanceLevel.Auto
            };
            // The output file is created or overwritten only after the stylesheet has loaded, so a
            // bad XSLT leaves any existing output alone.
            using (var xtw = XmlWriter.Create(outputXmlFile, settings))
            {
                trans.Transform(xpath, null, xtw);
                xtw.Flush();
                xtw.Close();
            }
        }
    }
}
