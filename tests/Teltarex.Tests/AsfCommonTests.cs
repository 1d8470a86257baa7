using Microsoft.VisualStudio.Project;
using Teltarex.VsIde.AvrStudio.Asf.Common.AppBuilder;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Xunit;

namespace Teltarex.Tests
{
    /// <summary>
    /// 024's device-support check over the stand-in ASF content. The licence window and the
    /// wizard host (008) are WPF windows and do not run under Mono.
    /// </summary>
    public class AsfCommonTests
    {
        private static EnvDTE.Project Project(ProjectNode node, string device)
        {
            node.SetProjectProperty("avrdevice", device);
            return (EnvDTE.Project)node.GetAutomationObject();
        }

        [Fact]
        public void DeviceIsSupportedOnlyWhenAsfContentHasIt()
        {
            Assert.NotNull(AsfDataTests.Distribution);

            Assert.True(AppBuilderCompatibility.IsDeviceSupportedByAsf(Project(new AvrProjectNode { ProjectName = "A" }, "ATmega328P")));
            // The unsupported device is logged with the resource text before the answer.
            Assert.False(AppBuilderCompatibility.IsDeviceSupportedByAsf(Project(new AvrProjectNode { ProjectName = "B" }, "atxmega128a1")));
        }

        [Fact]
        public void ProjectWithoutDeviceOrAvrNodeIsNotSupported()
        {
            Assert.False(AppBuilderCompatibility.IsDeviceSupportedByAsf(Project(new AvrProjectNode(), null)));
            Assert.False(AppBuilderCompatibility.IsDeviceSupportedByAsf(Project(new ProjectNode(), "atmega328p")));
        }
    }
}
