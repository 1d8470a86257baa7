/*
 * Values are not separate bits: OverwriteSilently | DontOverwrite equals 0x3,
 * InvokeExtractProgressEvent.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.PackageExtraction
{
    public enum ExtractionOption
    {
        Throw = 0x0,
        OverwriteSilently = 0x1,
        DontOverwrite = 0x2,
        InvokeExtractProgressEvent = 0x3
    }
}
