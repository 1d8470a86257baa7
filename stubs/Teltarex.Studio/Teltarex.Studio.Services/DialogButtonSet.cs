// Stand-in for the IDE (Teltarex Studio host): the buttons a message box offers.
namespace Teltarex.Studio.Services
{
    public enum DialogButtonSet
    {
        Ok,
        YesNo,
        Continue
    }
}
