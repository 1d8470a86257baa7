// Stand-in for the IDE (Teltarex Studio host): the recent projects list of the start page.
namespace Teltarex.Studio.Services
{
    public interface IStartPageMRUListService
    {
        void Add(string solutionPath);
    }
}
