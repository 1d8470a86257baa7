/*
 * Kinds of source that ASF content can come from: Git, Directory or Zip.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution
{
    public enum AsfContentType
    {
        Git,
        Directory,
        Zip
    }
}
