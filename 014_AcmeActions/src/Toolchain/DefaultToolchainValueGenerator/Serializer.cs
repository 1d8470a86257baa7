/*
 * Reads and writes a ToolChainSettings object as XML at one fixed path, using a
 * DataContractSerializer and tab-indented output.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Acme.Actions.Toolchain.DefaultToolchainValueGenerator
{
    public class Serializer
    {
        private string _filePath;
        private readonly DataContractSerializer _serializer =
            new DataContractSerializer(typeof(ToolChainSettings));
        private readonly XmlWriterSettings _xmlWriterSettings =
            new XmlWriterSettings() { Indent = true, IndentChars = "\t" };

        public Serializer(string filePath)
        {
            _filePath = filePath;
        }

        /// <summary>
        /// Creates the file or overwrites an existing one; disposing the writer at the end of the
        /// using block flushes the XML to disk.
        /// </summary>
        public void Write(ToolChainSettings toolChainSettings)
        {
            using (XmlWriter writer = XmlWriter.Create(_filePath, _xmlWriterSettings))
                _serializer.WriteObject(writer, toolChainSettings);
        }

        public ToolChainSettings Read()
        {
            // A missing file gives an empty ToolChainSettings whose Configurations is null, so
            // callers must allow for that.
            if (!File.Exists(_filePath))
                return new ToolChainSettings();

            using (FileStream fileStream = File.OpenRead(_filePath))
                return (ToolChainSettings)_serializer.ReadObject(fileStream);
        }
    }
}
