// Stand-in for the IDE (Teltarex Studio host): access to the shell's automation objects.
using EnvDTE;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.Studio.Utilities.Shell
{
    public static class ShellServices
    {
        /// <summary>The shell's DTE, or null outside the IDE.</summary>
        public static DTE DTE()
        {
            return Package.GetGlobalService(typeof(DTE)) as DTE;
        }
    }
}
