// Stand-in for the IDE (Teltarex Studio host): a framework version as the host's ASF service hands it out.
namespace Teltarex.Studio.Services
{
    public class AsfVersion
    {
        public string VersionText { get; set; }

        public string Description { get; set; }

        public override string ToString()
        {
            return VersionText;
        }
    }
}
