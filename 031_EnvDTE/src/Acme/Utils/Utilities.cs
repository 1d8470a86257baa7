using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Acme.Utils
{
    /// <summary>
    /// File, archive and project helpers of the START importer.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// True when <paramref name="path"/> names the same folder as an entry of <paramref name="list"/>,
        /// whatever its separators, trailing separator or case.
        /// </summary>
        public static bool DirectoryPathInList(string path, IList<string> list)
        {
            string Normalize(string p) => (p ?? string.Empty).Replace('\\', '/').TrimEnd('/');
            return list != null && list.Any(p => string.Equals(Normalize(p), Normalize(path), StringComparison.OrdinalIgnoreCase));
        }

        public static bool IsDirectoryEmpty(string path)
        {
            return !Directory.EnumerateFileSystemEntries(path).Any();
        }

        /// <summary>Reads the text of a resource embedded in the assembly of <typeparamref name="T"/>.</summary>
        public static string GetEmbeddedResource<T>(string resourceName)
        {
            using (var stream = typeof(T).Assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    throw new FileNotFoundException("Embedded resource not found", resourceName);
                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }

        public static void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }

        /// <summary>Extracts the archive <paramref name="zipFile"/> into <paramref name="targetDirectory"/>.</summary>
        public static void Decompress(string zipFile, string targetDirectory, bool overwrite)
        {
            using (var archive = ZipFile.OpenRead(zipFile))
            {
                foreach (var entry in archive.Entries)
                {
                    var target = Path.Combine(targetDirectory, entry.FullName.Replace('\\', '/'));
                    if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (overwrite || !File.Exists(target))
                        entry.ExtractToFile(target, true);
                }
            }
        }

        /// <summary>Names of the files in the archive ('/'-separated); null when there is no archive.</summary>
        public static List<string> GetFileNames(string zipFile)
        {
            if (string.IsNullOrEmpty(zipFile) || !File.Exists(zipFile))
                return null;
            using (var archive = ZipFile.OpenRead(zipFile))
                return archive.Entries.Where(e => !string.IsNullOrEmpty(e.Name)).Select(e => e.FullName.Replace('\\', '/')).ToList();
        }

        /// <summary>Extracts one entry of the archive into <paramref name="targetDirectory"/> and returns the extracted file.</summary>
        public static string ExtractSingleFile(string zipFile, string targetDirectory, string entryName)
        {
            using (var archive = ZipFile.OpenRead(zipFile))
            {
                var entry = archive.Entries.FirstOrDefault(e => e.FullName.Replace('\\', '/') == entryName.Replace('\\', '/'));
                if (entry == null)
                    return null;
                var target = Path.Combine(targetDirectory, entry.FullName.Replace('\\', '/'));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                entry.ExtractToFile(target, true);
                return target;
            }
        }

        /// <summary>True when the START configuration file names a TrustZone middleware.</summary>
        public static bool FindIfTrustzoneMiddlewareAdded(string atstartFile)
        {
            return File.ReadAllText(atstartFile).IndexOf("trustzone", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>Opens the project designer of <paramref name="project"/> on the property page <paramref name="pageGuid"/>.</summary>
        public static void ActivatePropertyPage(EnvDTE.Project project, Guid pageGuid)
        {
            var solution = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SVsSolution)) as IVsSolution;
            var openDocument = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SVsUIShellOpenDocument)) as IVsUIShellOpenDocument;
            if (project == null || solution == null || openDocument == null ||
                solution.GetProjectOfUniqueName(project.UniqueName, out IVsHierarchy hierarchy) != VSConstants.S_OK)
                return;
            hierarchy.GetGuidProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID2.VSHPROPID_ProjectDesignerEditor, out Guid editor);
            var serviceProvider = (Microsoft.VisualStudio.OLE.Interop.IServiceProvider)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider));
            if (openDocument.OpenSpecificEditor(0, project.FullName, ref editor, null, ref pageGuid, project.Name,
                    (IVsUIHierarchy)hierarchy, VSConstants.VSITEMID_ROOT, IntPtr.Zero, serviceProvider, out IVsWindowFrame frame) == VSConstants.S_OK)
                frame?.Show();
        }
    }
}
