/*
 * Identifies one example project template by id and name and carries its metadata and ASF
 * distribution; the id is the key used in the per-series template dictionaries.
 */
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Configuration.Categories;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection
{
   public class ExampleProjectTemplateConfigurationInfo : IProjectIdentifier
    {
      public ExampleProjectTemplateMetadata TemplateMetadata { get; set; }
      public string Id { get; set; }
      public string Name { get; set; }
      public AsfDistribution AsfDistribution { get; set; }
    }
}
