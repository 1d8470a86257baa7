// Stand-in for the IDE (Teltarex Studio host): facts about the running IDE.
namespace Teltarex.Studio.Services
{
    public interface IStudioInfoService
    {
        string ExecutablePath { get; }

        /// <summary>The IDE's product name as shown to the user.</summary>
        string DisplayName { get; }
    }
}
