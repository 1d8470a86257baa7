// Stand-in for the IDE (Teltarex Studio host): a register value field (a fuse or lockbit setting) shown in the device programming dialog.
namespace Teltarex.Programming
{
    public class GuiRegisterValueField
    {
        public string ValueName { get; set; }
    }
}
