using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder
{
    /// <summary>
    /// One value for each kind of project or IDE that a provider can serve.
    /// </summary>
    public enum AppBuilderProviderType
    {
        AvrStudio5,
        AvrStudio4,
        GccMakeProject,
        IAR
    }



    /// <summary>
    /// Atleast one provider needs to be implemented for any IDE. This provider will be used
    /// based on the loaded project/IDE at that moment.
    /// </summary>
    public interface IAppBuilderProvider
    {
        /// <summary>
        /// This is a string, not AppBuilderProviderType, so a value may lie outside that enum.
        /// </summary>
        string ProviderType { get; }
        /// <summary>
        /// Name is separate from ProviderType and can stand for the provider in messages.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Builds ide specific executors to execute each of the common action in project.
        /// </summary>
        IAppBuilderActionExecutors ActionExecutors { get; }

        /// <summary>
        /// Builds ide specific filters for executing actions. Filter will allow/disallow a particular action to be performed.
        /// </summary>
        IAppBuilderActionFilters ActionFilters { get; }
    }
}
