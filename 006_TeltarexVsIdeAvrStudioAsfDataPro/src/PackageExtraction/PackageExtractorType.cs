/*
 * Selects which package extractor is used: the Zip one or MockDummy.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.PackageExtraction
{
    public enum PackageExtractorType
    {
        Zip,
        MockDummy
    }
}
