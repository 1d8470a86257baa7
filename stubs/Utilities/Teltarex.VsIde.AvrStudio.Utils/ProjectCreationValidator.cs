// Stand-in for the IDE (Teltarex Studio host): checks of a new project's name and location.
using System;
using System.IO;
using System.Linq;

namespace Teltarex.VsIde.AvrStudio.Utils
{
    public static class ProjectCreationValidator
    {
        /// <summary>A name that is non-empty, has no invalid file name characters and no leading or trailing blank or dot.</summary>
        public static bool ValidateProjectName(string projectName)
        {
            return !string.IsNullOrWhiteSpace(projectName)
                   && projectName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                   && projectName.Trim().Trim('.').Length == projectName.Length;
        }

        /// <summary>A rooted path with no invalid path characters.</summary>
        public static bool ValidateProjectLocation(string projectLocation)
        {
            return !string.IsNullOrWhiteSpace(projectLocation)
                   && projectLocation.IndexOfAny(Path.GetInvalidPathChars()) < 0
                   && Path.IsPathRooted(projectLocation);
        }

        /// <summary>True when the location holds no folder or project file of that name yet.</summary>
        public static bool UniqueProjectInProjectDirectory(string projectLocation, string projectName)
        {
            var projectDir = Path.Combine(projectLocation, projectName);
            return !Directory.Exists(projectDir)
                   || !Directory.EnumerateFiles(projectDir, projectName + ".*proj").Any();
        }
    }
}
