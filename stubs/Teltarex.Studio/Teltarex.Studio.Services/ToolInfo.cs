// Stand-in for the IDE (Teltarex Studio host): what the tool SDK knows of a tool.
namespace Teltarex.Studio.Services
{
    public class ToolInfo
    {
        public string WebPage { get; set; }
    }
}
