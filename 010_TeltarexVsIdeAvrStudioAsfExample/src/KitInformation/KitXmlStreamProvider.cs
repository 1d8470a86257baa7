/*
 * Supplies the kit XML stream. Normally it is the embedded KitInfo.xml resource under the
 * KitInfoReader namespace; when TestContextString is non-empty, it is a memory stream of that
 * string's bytes in the default encoding. GetKitInfoStream is virtual so a subclass can provide
 * another source, and it returns null when the embedded resource is not found.
 */
using System.IO;
using System.Reflection;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.KitInformation
{
    public class KitXmlStreamProvider
    {
        public static string TestContextString { get; set; }

        private static Stream TestContextStream
        {
            get { return new MemoryStream(System.Text.Encoding.Default.GetBytes(TestContextString ?? "")); }
        }

        public virtual Stream GetKitInfoStream()
        {
            if (string.IsNullOrEmpty(TestContextString))
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                Stream kitXmlStream = executingAssembly.GetManifestResourceStream(KitInfoResourceFile);
                return kitXmlStream;
            }
            return TestContextStream;
        }

        private static readonly string KitInfoResourceFile = typeof(KitInfoReader).Namespace + ".KitInfo.xml";
    }
}
