/*
 * Supplies the executable name and fetch arguments that GitExeImplementation passes to
 * ProcessCaller.
 */
namespace Asf.SourceControlManager.Commands
{
    public class GitCommands
    {
        public static string GitExePath
        {
            get 
            { 
                return "git";
            }
        }
        
        public const string Fetch = "fetch --progress -v";
    }
}
