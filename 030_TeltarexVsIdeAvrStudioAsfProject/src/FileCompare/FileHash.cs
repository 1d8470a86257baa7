namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FileCompare
{
    using System;
    using System.IO;
    using System.Security.Cryptography;

    /// <summary>
    /// Generate a file's hash
    /// </summary>
    public static class FileHash
    {
        /// <summary>
        /// Gets the hash of the specified file.
        /// </summary>
        /// <param name="filePath">the file whose hash is to be generated</param>
        /// <returns>hash value as in Byte array</returns>
        public static Byte[] ComputeFileHash(string filePath)
        {
            try
            {
                Byte[] hash = null;

                // Checked first so a missing file gets a clear message. The file can still vanish
                // before opening, which the catch reports.
                if (!File.Exists(filePath))
                {
                    throw new Exception(string.Format("File '{0}' does not exist", filePath ?? string.Empty));
                }

                // FileShare.Read lets other readers keep the file open while it is hashed, but the
                // open fails if a writer holds it.
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider())
                    {
                        // Compute MD5 hash
                        hash = provider.ComputeHash(fileStream);
                    }
                }
                return hash;
            }
            catch (Exception ex)
            {
                // The wrapper keeps only ex.Message and no inner exception, so callers lose the
                // original exception type and stack trace.
                throw new Exception(string.Format("Could not compute the hash for file '{0}'. {1}", filePath ?? string.Empty, ex.Message));
            }
        }

        /// <summary>
        /// Gets the hash of the specified file, and returns as an alphanumeric string consisting of base64 numeric and alphabetic characters including characters '+' and '/'
        /// </summary>
        /// <param name="filePath">the file whose hash is to be generated</param>
        /// <returns>hash value as an alphanumeric string</returns>
        public static string ComputeFileHashAsString(string filePath)
        {            
            Byte[] hash = FileHash.ComputeFileHash(filePath);
            try
            {
                // A 16-byte MD5 digest encodes to 24 Base64 characters, ending in "==".
                return Convert.ToBase64String(hash);
            }
            catch(Exception ex)
            {
                throw new Exception(string.Format("Could not compute the hash for file '{0}'. {1}", filePath ?? string.Empty, ex.Message));
            }
        }

        /// <summary>
        /// Compares 2 files and returns <value>true</value> if both files are same
        /// </summary>
        /// <param name="file1Path">file1 to be compared</param>
        /// <param name="file2Path">file2 to be compared</param>
        /// <returns>true or false</returns>
        public static bool AreHashesEqual(string file1Path, string file2Path)
        {
            try
            {
                string originalHash = FileHash.ComputeFileHashAsString(file1Path);
                string fileHash = FileHash.ComputeFileHashAsString(file2Path);
                bool result = false;

                if (string.CompareOrdinal(originalHash, fileHash) == 0)
                {
                    result = true;
                }

                return result;
            }
            catch(Exception ex)
            {
                // Any failure from either file, including a missing file, surfaces as an exception
                // rather than a false result.
                throw new Exception(string.Format("Failed to compare the hashes of the specified files '{0}' and '{1}'. {2}", file1Path ?? string.Empty, file2Path ?? string.Empty, ex.Message));
            }
            
        }
    }
}
