// Stand-in for the IDE (Teltarex Studio host): a debugger/programmer tool as the tool SDK hands it out. The hardware link is not
// rebuilt: connecting succeeds and commands go through the tool's context (IKnownTool.ToolContext).
namespace Teltarex.Studio.Services
{
    public class ToolSDK
    {
        private readonly string name;
        private readonly ToolInfo toolInfo;

        public ToolSDK(string name, ToolInfo toolInfo)
        {
            this.name = name;
            this.toolInfo = toolInfo;
        }

        public void Connect()
        {
        }

        public void ConnectWithStatus(out IStatus status)
        {
            status = new Status(0, StatusSeverity.None, "Connected to " + this.name);
        }

        public void Disconnect()
        {
        }

        public string GetName()
        {
            return this.name;
        }

        public ToolInfo GetToolInfo()
        {
            return this.toolInfo;
        }
    }
}
