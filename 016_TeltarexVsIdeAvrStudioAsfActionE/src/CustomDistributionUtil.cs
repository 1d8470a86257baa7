/*
 * Helpers for projects built on a custom distribution: one decides whether distribution files are
 * added to a project as links, the other maps a relative include path onto the distribution's base
 * path. Both methods are static and share no state.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor
{
    using System;
    using System.IO;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;

    using Project = EnvDTE.Project;

    public class CustomDistributionUtil
    {
        /// <summary>
        /// True only when both arguments are non-null, the distribution is custom and the project's
        /// AddCustomDistributionFilesAsLink setting is on.
        /// </summary>
        public static bool CanAddFilesAsLink(AsfDistribution distribution, EnvDTE.Project project)
        {
            if (distribution == null || project == null)
            {
                return false;
            }

             if (distribution.IsCustomDistribution() && project.GetProject().AddCustomDistributionFilesAsLink)
             {
                return true;
             }

            return false;
        }

        public static string GetAbsolutePathOfCustomDistroIncludePath(AsfDistribution customDistribution, string includeFolderPath)
        {
            // Paths of non-custom distributions pass through unchanged.
            if (!customDistribution.IsCustomDistribution())
            {
                return includeFolderPath;
            }

            //
            // The include path will be for example ../src/ASF/common/boards
            // or ../tmp/asf/common/boards 
            // or in case of project with User files, it will be ../boards
            //

            // Replace the src/ with tmp/ as that's the the real path (temp distro path)
            string absPath = includeFolderPath;
            // The "..\" plus SrcDir prefix is normalised the same way as the result, so the
            // case-insensitive search below can match it.
            string orgSrc = (@"..\" + customDistribution.SrcDir).GetConventionalFilePath();
            int srcIndex = absPath.IndexOf(orgSrc, StringComparison.InvariantCultureIgnoreCase);
            if (srcIndex >= 0)
            {
                // Swaps the matched prefix for BasePath, keeping any text before and after it.
                absPath = absPath.Substring(0, srcIndex) + customDistribution.BasePath + absPath.Substring(srcIndex + orgSrc.Length);
            }
            else if (absPath.StartsWith("../") && !absPath.StartsWith("../src"))
            {
                // Drops the three-character "../", so "../boards" becomes BasePath combined with
                // "boards".
                absPath = absPath.Substring(3);
                absPath = Path.Combine(customDistribution.BasePath, absPath);
            }
                        
            return absPath.GetConventionalFilePath();
        }
    }
}
