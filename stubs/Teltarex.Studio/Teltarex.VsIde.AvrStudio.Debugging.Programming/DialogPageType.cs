// Stand-in for the IDE (Teltarex Studio host): the kind of a page of the device programming dialog.
namespace Teltarex.VsIde.AvrStudio.Debugging.Programming
{
    public enum DialogPageType
    {
        Other
    }
}
