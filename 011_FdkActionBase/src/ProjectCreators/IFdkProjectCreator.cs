/*
 * Contract for building a whole project from one model.
 */
namespace Fdk.ActionBase.ProjectCreators
{
    public interface IFdkProjectCreator
    {
        void Create();
    }
}
