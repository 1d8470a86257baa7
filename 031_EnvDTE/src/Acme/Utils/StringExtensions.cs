using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Acme.Utils
{
    /// <summary>
    /// String helpers for the paths and templates of the START importer.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>Writes every '\' as '/'.</summary>
        public static string ReplaceWithAltDirectorySeparator(this string path)
        {
            return path?.Replace('\\', Path.AltDirectorySeparatorChar == '\\' ? '/' : Path.AltDirectorySeparatorChar);
        }

        /// <summary>Include paths are relative to the build folder, one level below the project: "Config" gives "../Config".</summary>
        public static string ResolveIncludePath(this string path)
        {
            return "../" + path.ReplaceWithAltDirectorySeparator().TrimStart('/');
        }

        /// <summary>Config files are imported into the project's config folder: "a/b/conf.h" gives "Config/conf.h".</summary>
        public static string GetRelativeConfigFilePath(this string fileName)
        {
            return DteProjectUtils.ProjectConfigFolderName + "/" + Path.GetFileName(fileName.ReplaceWithAltDirectorySeparator().Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>Replaces each key of <paramref name="tokens"/> with its value.</summary>
        public static string Replace(this string text, Dictionary<string, string> tokens)
        {
            return tokens.Aggregate(text, (current, token) => current.Replace(token.Key, token.Value ?? string.Empty));
        }

        /// <summary>MD5 hash (lower-case hex) of the content of the file at <paramref name="filePath"/>.</summary>
        public static string GetMD5Hash(this string filePath)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(filePath))
            {
                return string.Concat(md5.ComputeHash(stream).Select(b => b.ToString("x2")));
            }
        }

        public static string RemoveWhiteSpaces(this string text)
        {
            return new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }
    }
}
