/*
 * Converts between absolute and relative paths: GetRelativePath lets Uri compute the relative
 * form, and GetAbsolutePath resolves non-rooted paths against the directory containing
 * projDirectory.
 */
using System;

namespace Acme.Utils
{
    public static class AcmePathConvertor
    {
        public static string GetRelativePath(string currentDirectory, string filePath)
        {
            Uri pathUri = new Uri(filePath);

            // Folder must end in a slash
            Uri folderUri = new Uri(currentDirectory);

            // Folder "C:\a\b\" and file "C:\a\b\c\d.txt" give "c/d.txt", which returns as
            // "c\d.txt" on Windows.
            string res = Uri.UnescapeDataString(folderUri.MakeRelativeUri(pathUri).ToString()
                .Replace('/', System.IO.Path.DirectorySeparatorChar));
            return (res);
        }

        public static string GetAbsolutePath(string projDirectory, string OriginalFilePath)
        {
            if (!System.IO.Path.IsPathRooted(OriginalFilePath))
            {
                // projDirectory is read as a file path: "C:\p\x.proj" with "..\f.c" gives
                // "C:\f.c".
                return (System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(projDirectory), OriginalFilePath)));
            }
            return (OriginalFilePath);
        }

    }
}
