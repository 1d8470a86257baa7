/*
 * Edits a C master header line by line: it checks whether an #include for a given file is present,
 * adds one, or removes every matching one. One regex recognises include lines, and
 * FileIncludedInMasterHeader compares the captured name, stripped of its delimiters, with the
 * requested name while ignoring case. AddIncludeFile calls HasIncludeFile first so that it never
 * adds a duplicate, and places the new line before a final #endif. All three public methods log
 * failures as warnings and rethrow.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;

namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities
{
    public static class IncludeFileProcessor
    {
        /// <summary>
        /// Matches a line that starts, after optional whitespace, with #include, and captures the
        /// delimited name, so "  #include &lt;board.h&gt;" captures "&lt;board.h&gt;". Names
        /// containing characters other than word characters, slashes, backslashes and dots, such as
        /// hyphens, do not match.
        /// </summary>
        private static readonly Regex _regex =
                new Regex(@"(^\s*#include\s*(?<fileName>[""<][\w\\\/\w\.]+["">])\s*)",
                    RegexOptions.Compiled);

        private static readonly char[] _trimChars = { '\"', '<', '>' };

        public static bool HasIncludeFile(string masterIncludeFilePath, string includeFileName)
        {
            var foundInclude = false;
            try
            {
                using (var sr = File.OpenText(masterIncludeFilePath))
                {
                    string s;

                    // Stops at the first matching line; a missing file throws, and that error is
                    // logged and rethrown.
                    while ((s = sr.ReadLine()) != null)
                    {
                        if (FileIncludedInMasterHeader(s, includeFileName))
                        {
                            foundInclude = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogMessage(
                    MessageCategory.Warning,
                    String.Format(Properties.Resources.ErrorCheckingIncludeHeaderExists,
                        includeFileName ?? String.Empty, e.Message), e.InnerException);
                throw; 
            }

            return foundInclude;
        }

        public static void AddIncludeFile(string masterIncludeFilePath, string includeFileName)
        {
            try
            {
                // A missing header or an empty name is a silent no-op rather than an error.
                if (!File.Exists(masterIncludeFilePath))
                    return;

                if (String.IsNullOrEmpty(includeFileName))
                    return;

                if (HasIncludeFile(masterIncludeFilePath, includeFileName))
                    return;

                // Always uses the angle-bracket form, even if the header's other includes use
                // quotes.
                var includePath = String.Format("#include <{0}>", includeFileName);

                string[] readText = File.ReadAllLines(masterIncludeFilePath);

                int index;

                if (readText.Count() > 0)
                {
                    if (readText[readText.Count() - 1].IndexOf("#endif", StringComparison.InvariantCultureIgnoreCase) == 0)
                        index = readText.Count() - 1;
                    else
                        index = readText.Count();
                }
                else
                    index = 0;

                // Rewrites the whole file in place; every original line is written back with
                // WriteLine, so line endings become the writer's default.
                using (var sw = new StreamWriter(masterIncludeFilePath))
                {
                    for (int i = 0; i < index; i++)
                        sw.WriteLine(readText[i]);

                    sw.WriteLine(includePath);

                    for (int i = index; i < readText.Length; i++)
                        sw.WriteLine(readText[i]);
                }
            }
            catch (Exception e)
            {
                Logger.LogMessage(
                    MessageCategory.Warning,
                    String.Format(Properties.Resources.ErrorAddingIncludeHeaderFile, includeFileName ?? String.Empty,
                        e.Message), e.InnerException);
                throw; 
            }
        }

        public static void RemoveIncludeFile(string masterIncludeFilePath, string includeFileName)
        {
            try
            {
                if (!File.Exists(masterIncludeFilePath))
                    return;

                if (String.IsNullOrEmpty(includeFileName))
                    return;

                // Filtered content goes to a temporary file first and is swapped in only after
                // reading finishes, because the source cannot be rewritten while it is being read.
                var tempFile = Path.GetTempFileName();

                using (var sr = new StreamReader(masterIncludeFilePath))
                using (var sw = new StreamWriter(tempFile))
                {
                    string @str;

                    while ((@str = sr.ReadLine()) != null)
                    {
                        // Every matching include line is dropped, not just the first.
                        if (FileIncludedInMasterHeader(@str, includeFileName))
                            continue;

                        sw.WriteLine(str);
                    }
                }

                if (File.Exists(tempFile))
                {
                    // Delete comes before Move because File.Move fails when the destination
                    // exists; between the two calls the header is absent from disk.
                    File.Delete(masterIncludeFilePath);
                    File.Move(tempFile, masterIncludeFilePath);
                }
            }
            catch (Exception e)
            {
                Logger.LogMessage(
                    MessageCategory.Warning,
                    String.Format(Properties.Resources.ErrorRemovingIncludeHeaderFile, includeFileName ?? String.Empty,
                        e.Message), e.InnerException);
                throw;
            }
        }

        private static bool FileIncludedInMasterHeader(string lineText, string fileName)
        {
            var match = _regex.Match(lineText);

            if (match.Success)
            {
                var matchValue = match.Groups["fileName"].Value;

                if (!String.IsNullOrEmpty(matchValue))
                {
                    // Trim strips quotes and angle brackets from both ends, so "board.h" in quotes
                    // and <board.h> both compare as board.h. A path such as <sub/board.h> matches
                    // only the name "sub/board.h".
                    if (String.Compare(matchValue.Trim(_trimChars), fileName, true) == 0)
                        return true;
                }
            }

            return false;
        }
    }
}
