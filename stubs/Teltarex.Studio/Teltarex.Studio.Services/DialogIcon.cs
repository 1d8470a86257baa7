// Stand-in for the IDE (Teltarex Studio host): the icon of a message box.
namespace Teltarex.Studio.Services
{
    public enum DialogIcon
    {
        Question,
        Warning
    }
}
