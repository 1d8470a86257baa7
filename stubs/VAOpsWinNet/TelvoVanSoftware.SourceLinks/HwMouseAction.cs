// Stand-in for the IDE (Teltarex Studio host): the mouse action that opens a link.
namespace TelvoVanSoftware.SourceLinks
{
    public enum HwMouseAction
    {
        DoubleClick,
        CtrlClick,
        AltClick
    }
}
