/*
 * Writes a remote URL into a local repository's origin setting at the local configuration level
 * and reads it back, opening and disposing the repository within the one call.
 */
namespace Asf.SourceControlManager.BaseClasses
{
    using LibGit2Sharp;
    public class GitTestHelper
    {
        #region testclasses     
        public static void SetConfigs(string localGitRepoPath, string remoteGitRepoPath)
        {
            using (LibGit2Sharp.Repository repository = new LibGit2Sharp.Repository(localGitRepoPath))
            {
                repository.Config.Set("remote.origin.url", remoteGitRepoPath, ConfigurationLevel.Local);
                string temp = repository.Config.Get<string>("remote.origin.url").Value;
            }
        }
        #endregion
    }
}
