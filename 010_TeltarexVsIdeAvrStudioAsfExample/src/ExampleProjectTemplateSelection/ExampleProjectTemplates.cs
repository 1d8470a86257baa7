/*
 * Holds the example-project templates known for a device family, keyed by a name looked up without
 * regard to case, together with their category classification and the ASF distribution they come
 * from.
 */
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Configuration.Categories;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection
{
    public class ExampleProjectTemplates
    {
        /// <summary>
        /// Internal, so only code in this assembly creates instances; both collections start empty
        /// and are filled after construction.
        /// </summary>
        internal ExampleProjectTemplates()
        {
            AllExampleProjectTemplatesForDeviceFamily = new Dictionary<string, ExampleProjectTemplateConfigurationInfo>(System.StringComparer.InvariantCultureIgnoreCase);
            AllCategories = new ProjectClassification<ExampleProjectTemplateConfigurationInfo>();
        }

        public IDictionary<string, ExampleProjectTemplateConfigurationInfo> AllExampleProjectTemplatesForDeviceFamily { get; private set; }
        public ProjectClassification<ExampleProjectTemplateConfigurationInfo> AllCategories { get; private set; }
        public AsfDistribution AsfDistribution { get; set; }
    }
}
