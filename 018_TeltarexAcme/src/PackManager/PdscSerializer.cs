using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Acme.PackManager
{
    /// <summary>
    /// XML (de)serialization of pack descriptions and of the project's START configuration.
    /// </summary>
    public static class PdscSerializer
    {
        public static string SerializeToXmlString<T>(T value)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
                return writer.ToString();
            }
        }

        public static T DeserializeFromXml<T>(string xml)
        {
            using (var reader = new StringReader(xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        /// <summary>Reads the file at <paramref name="path"/>; default when there is no such file.</summary>
        public static T DeSerialize<T>(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return default(T);
            using (var reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }
}
