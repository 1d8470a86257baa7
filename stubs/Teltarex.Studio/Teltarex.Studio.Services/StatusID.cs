// Stand-in for the IDE (Teltarex Studio host): the area a status report comes from.
namespace Teltarex.Studio.Services
{
    public enum StatusID : long
    {
        Utilities = 1000
    }
}
