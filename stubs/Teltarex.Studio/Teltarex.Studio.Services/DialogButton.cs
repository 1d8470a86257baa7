// Stand-in for the IDE (Teltarex Studio host): a button of a message box.
namespace Teltarex.Studio.Services
{
    public enum DialogButton
    {
        Yes,
        No
    }
}
