// Stand-in for the IDE (Teltarex Studio host): codes of status reports the IDE knows by name.
namespace Teltarex.Studio.Services
{
    public static class StatusCode
    {
        public const long AsfExampleProjectDirectoryCouldNotBeCreated = 14100;
    }
}
