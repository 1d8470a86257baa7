/*
 * Copies single files out of an installed ASF distribution to disk, or checks that they exist. The
 * distribution is found from the current project, from a given EnvDTE project, or by version
 * through AsfDistributionManager. The file is then opened as a stream by its repository path and
 * copied to a destination that is created or overwritten.
 */
using System;
using System.IO;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using EnvDTE;

namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities
{
    public static class FileExtractor
    {
        public static void GetFileFromAsfDistribution(string filePathinGitRepo, string dstFile, string extensionId)
        {
            using (var s = ProjectUtilities.GetDistributionForCurrentProject(extensionId).GetFileStream(filePathinGitRepo))
            {
                // FileMode.Create truncates an existing destination file, so stale content from a
                // longer previous file does not remain.
                using (var fileStream = new FileStream(dstFile, FileMode.Create))
                    s.CopyTo(fileStream);
            }
        }

        public static void GetFileFromAsfDistribution(string asfVersion, string filePathinGitRepo, string dstFile, string extensionId)
        {
            // Resolves by explicit version, and reports a version that is not installed with a
            // message naming the file, extension and version.
            var asfDistribution = AsfDistributionManager.Instance.GetVersion(extensionId, asfVersion);

            if (asfDistribution == null)
                throw new Exception(String.Format(
                    "{0} requested from {1} - {2} which is not installed in the system", filePathinGitRepo, extensionId, asfVersion));

            using (var s = asfDistribution.GetFileStream(filePathinGitRepo))
            {
                using (var fileStream = new FileStream(dstFile, FileMode.Create))
                    s.CopyTo(fileStream);
            }
        }

        public static void GetFileFromAsfDistribution(string filePathinGitRepo, string dstFile, string extensionId, EnvDTE.Project project)
        {
            using (var s = ProjectUtilities.GetDistributionForProject(project, extensionId).GetFileStream(filePathinGitRepo))
            {
                using (var fileStream = new FileStream(dstFile, FileMode.Create))
                    s.CopyTo(fileStream);
            }
        }

        public static string GetShaforFileFromAsfDistribution(string filePathinGitRepo, string extensionId)
        {
            return (ProjectUtilities.GetDistributionForCurrentProject(extensionId).GetFileSha1(filePathinGitRepo));
        }

        /// <summary>
        /// Any failure gives false, whether the version is not installed (the null result fails on
        /// GetFileStream), the path is missing, or another error occurs. The stream is opened only
        /// to test presence and is closed in finally.
        /// </summary>
        public static bool IsFileExists(string asfVersion, string filePathinGitRepo, string extensionId)
        {
            Stream stream = null;
            try
            {
                stream = AsfDistributionManager.Instance.GetVersion(extensionId, asfVersion).GetFileStream(filePathinGitRepo);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if(stream != null)
                    stream.Close();
            }
        }
    }
}
