/*
 * Mutable data holder pairing a destination path with an AsfDistribution, plus a flag telling
 * whether the entry is a project file.
 */
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration
{
    public class ImportFileInfo
    {
        public ImportFileInfo()
        {
        }

        public bool IsProjectFile { get; set; }
        public string DestinationPath { get; set; }
        public AsfDistribution Distribution { get; set; }
    }
}
