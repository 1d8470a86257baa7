/*
 * Pairs an IProgDbgInterface with its ProgDialogPage; ToString returns the interface's Name, so
 * InterfaceInfo must be set before ToString is called.
 */
using Teltarex.Studio.Services.Tool;

namespace Teltarex.VsIde.AvrStudio.Debugging.Programming
{
    public class GuiProgrammingInterface
    {
        public IProgDbgInterface InterfaceInfo { get; set; }
        public ProgDialogPage InterfacePage { get; set; }

        public override string ToString()
        {
            return InterfaceInfo.Name;
        }
    }
}
