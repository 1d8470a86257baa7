/*
 * Provides static helpers for a Visual Studio extension: reading IDE state through the DTE
 * service, expanding $(NAME) tokens in strings, normalizing and shortening paths, launching links,
 * storing settings in the registry, and formatting log and debug output. Token expansion runs
 * through ReplaceTokens, which passes each upper-cased token name to resolvers such as the closure
 * from CreateTokenResolver. That closure asks GetActiveDocumentPath, GetSolutionPath or
 * GetProjectPath for a path through a LazyPathInfo, at most once per resolver. Every registry
 * helper works on the shared hive from GetRegistryHive, and settings live under the key from
 * GetSourceLinksKeyPath. WriteRegistryValue and ReadRegistryValue share one encoding: booleans and
 * byte-sized values are stored as one-byte binary data, and other enums as their underlying
 * integer.
 */
using System.Collections.Generic;
using System.Diagnostics; // for output debug string
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.Win32;
using VaWPFTheming.ThreadSafe;
using EnvDTE;
using System;
using TelvoVanSoftware.SourceLinks;

/// <summary>
/// The class is static, so its hive and registry-root fields are shared by the whole process.
/// </summary>
static class SourceLinkUtilities
{
    #region Native API Wrappers

    /// <summary>
    /// Platform invoke declarations used by the logging helpers, SelectInExplorer and
    /// ActiveWindowOwner.
    /// </summary>
    internal class NativeMethods
    {
        /// <summary>
        /// Sends text to an attached debugger or debug-output listener; when neither is present the
        /// text is simply not shown.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = false)]
        internal static extern void OutputDebugString(string message);

        /// <summary>
        /// Returns the active window attached to the calling thread's message queue, or zero when
        /// that thread has none; ActiveWindowOwner falls back in the zero case.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr GetActiveWindow();

        /// <summary>
        /// Builds an item ID list for a path; the caller owns the returned pointer and must release
        /// it with ILFree.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern IntPtr ILCreateFromPathW(string fullPath);

        /// <summary>
        /// When cidl is zero, pidlFolder names the single item to select, and Explorer opens the
        /// item's parent folder with that item highlighted.
        /// </summary>
        [DllImport("shell32.dll", ExactSpelling = true)]
        public static extern int SHOpenFolderAndSelectItems(IntPtr pidlFolder, uint cidl, IntPtr apidl, uint dwFlags);

        [DllImport("shell32.dll", ExactSpelling = true)]
        public static extern void ILFree(IntPtr pidl);
    }

    #endregion

    /// <summary>
    /// The folder named SourceLinks next to the executing assembly's file, computed once when the
    /// class is first used.
    /// </summary>
    internal static readonly string SourceLinksFolder = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "SourceLinks");
    /// <summary>
    /// Root hive for every registry helper below. It starts as the current-user hive, and
    /// SetRegistryHive replaces it for all later reads and writes.
    /// </summary>
    private static Microsoft.Win32.RegistryKey __RegistryKey = Registry.CurrentUser;

    #region DTE and IDE Information Methods

    /// <summary>
    /// Opens Explorer on the folder that holds fullPath, with that item selected. Returns false
    /// when no item ID list can be built, true when the shell call succeeds, and throws for a null
    /// or empty path or a failing HRESULT.
    /// </summary>
    internal static bool SelectInExplorer(string fullPath)
    {
        if (string.IsNullOrEmpty(fullPath))
        {
            throw new ArgumentNullException("fullPath");
        }

        // A relative path is resolved against the current directory before the shell builds its ID
        // list from it.
        fullPath = Path.GetFullPath(fullPath);

        IntPtr pidl = NativeMethods.ILCreateFromPathW(fullPath);
        if (pidl != IntPtr.Zero)
        {
            try
            {
                // A failing HRESULT turns into an exception here, and the finally block still
                // releases the ID list whichever way the call ends.
                Marshal.ThrowExceptionForHR(NativeMethods.SHOpenFolderAndSelectItems(pidl, 0, IntPtr.Zero, 0));
                return true;
            }
            finally
            {
                NativeMethods.ILFree(pidl);
            }
        }
        return false;
    }

    /// <summary>
    /// Flags whether the caller runs on the UI thread.
    /// </summary>
    public static bool IsUiThread()
    {
        return VaWPFTheming.ThreadSafe.ThreadHelper.IsUIThread;
    }

    /// <summary>
    /// Gets the path of the active (focused) document.
    /// </summary>
    public static string GetActiveDocumentPath(EnvDTE.DTE pDTE = null)
    {
        // A caller may pass a DTE it already holds; otherwise the global service is looked up, and
        // if that lookup gives null the method returns null.
        if (pDTE == null) pDTE = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;

        if (pDTE != null && pDTE.ActiveDocument != null)
        {
            string path = pDTE.ActiveDocument.FullName;
            // In this mode the caller gets a "..\"-prefixed tail of the path, not the absolute
            // path: depth 3 keeps the file name plus three parent folders. CreateTokenResolver
            // derives FILEDIR, FILENAME and FILEEXT from this shortened form.
            if (Logger.IsDevStudio())
            {
                // Teltarex Studio configured, so remove platform suffixes such as win32 and win64 and shorten the path.
                path = ShortenPath(path, 3);
            }
            return path;
        }
        return null;
    }

    /// <summary>
    /// Gets the path of the active solution.
    /// </summary>
    public static string GetSolutionPath(EnvDTE.DTE pDTE = null)
    {
        // Same lookup as GetActiveDocumentPath, but a solution that is open and unsaved, or no
        // solution at all, can give an empty FullName, and LazyPathInfo treats that as a missing
        // path.
        if (pDTE == null) pDTE = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;

        if (pDTE != null && pDTE.Solution != null)
        {
            string path = pDTE.Solution.FullName;
            // Depth 1 keeps the solution file name plus one parent folder.
            if (Logger.IsDevStudio())
            {
                // Teltarex Studio configured, so remove platform suffixes such as win32 and win64 and shorten the path.
                path = ShortenPath(path, 1);
            }
            return path;
        }
        return null;
    }

    /// <summary>
    /// Gets the path of the active project.
    /// </summary>
    public static string GetProjectPath(EnvDTE.DTE pDTE = null)
    {
        if (pDTE == null) pDTE = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;

        // Each step from ActiveDocument to ProjectItem to ContainingProject can be null, for
        // example for a document outside any project, and any null step makes the method return
        // null.
        if (pDTE != null && pDTE.ActiveDocument != null && pDTE.ActiveDocument.ProjectItem != null && pDTE.ActiveDocument.ProjectItem.ContainingProject != null)
        {
            string path = pDTE.ActiveDocument.ProjectItem.ContainingProject.FullName;
            // Depth 2 keeps the project file name plus two parent folders.
            if (Logger.IsDevStudio())
            {
                // Teltarex Studio configured, so remove platform suffixes such as win32 and win64 and shorten the path.
                path = ShortenPath(path, 2);
            }
            return path;
        }
        return null;
    }

    /// <summary>
    /// Return the common anchors used by SourceLinks for path replacement.
    /// </summary>
    /// <returns></returns>
    internal static Func<string, string> CreateTokenResolver()
    {
        // When the DTE service is unavailable this returns null instead of a resolver;
        // ReplaceTokens skips null entries in its resolver list.
        EnvDTE.DTE pDTE = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
        if (pDTE != null)
        {
            // These captured variables outlive each call of the returned closure, so each kind of
            // path is fetched from the IDE at most once per resolver. A resolver reused after the
            // active document changes keeps giving the first document's values.
            LazyPathInfo filepath = null;
            LazyPathInfo solutionpath = null;
            LazyPathInfo projectpath = null;

            return (anchor_id) =>
            {
                string value = null;
                // anchor_id arrives upper-cased from ReplaceTokens. An id with a known prefix but
                // an unknown ending, such as FILESIZE, leaves value null, so later resolvers or
                // the literal token text are used instead.
                if (anchor_id.StartsWith("FILE"))
                {
                    if (filepath == null)
                    {
                        // Created only on the first FILE request, so resolving solution or project
                        // tokens never reads the active document.
                        filepath = new LazyPathInfo(() => GetActiveDocumentPath(pDTE));
                    }
                    switch (anchor_id)
                    {
                        case "FILEPATH":
                            value = filepath.GetPath();
                            break;
                        case "FILEDIR":
                            value = filepath.GetDirectory();
                            break;
                        case "FILENAME":
                            // FILENAME drops the extension and FILEEXT keeps the leading dot:
                            // "a.cpp" gives "a" and ".cpp".
                            value = filepath.GetFileNameWithoutExtension();
                            break;
                        case "FILEEXT":
                            value = filepath.GetExtension();
                            break;
                    }
                }
                else if (anchor_id.StartsWith("SOLUTION"))
                {
                    if (solutionpath == null)
                    {
                        // Solution tokens resolve against the same lazily evaluated pattern, each
                        // sharing one cached solution path.
                        solutionpath = new LazyPathInfo(() => GetSolutionPath(pDTE));
                    }
                    switch (anchor_id)
                    {
                        case "SOLUTIONPATH":
                            value = solutionpath.GetPath();
                            break;
                        case "SOLUTIONDIR":
                            value = solutionpath.GetDirectory();
                            break;
                        case "SOLUTIONNAME":
                            value = solutionpath.GetFileNameWithoutExtension();
                            break;
                        case "SOLUTIONEXT":
                            value = solutionpath.GetExtension();
                            break;
                    }
                }
                else if (anchor_id.StartsWith("PROJECT"))
                {
                    if (projectpath == null)
                    {
                        // Project tokens use the project path shortened to depth 2 in the special
                        // mode, so PROJECTDIR may be a relative-looking "..\" path.
                        projectpath = new LazyPathInfo(() => GetProjectPath(pDTE));
                    }
                    switch (anchor_id)
                    {
                        case "PROJECTPATH":
                            value = projectpath.GetPath();
                            break;
                        case "PROJECTDIR":
                            value = projectpath.GetDirectory();
                            break;
                        case "PROJECTNAME":
                            value = projectpath.GetFileNameWithoutExtension();
                            break;
                        case "PROJECTEXT":
                            value = projectpath.GetExtension();
                            break;
                    }
                }

                // A null result means this resolver does not handle the token.
                return value;
            };
        }
        return null;
    }

    #endregion

    #region Path Related Methods

    /// <summary>
    /// Removes platform and configuration suffixes from a path and keeps only its last components.
    /// </summary>
    internal static string ShortenPath(string path, int depth)
    {
        // Each pattern matches anywhere in the path, not only at its end. "win[0-9]+" deletes text
        // such as Win32 or win64 without regard to case, even inside longer folder or file names.
        path = Regex.Replace(path, "win[0-9]+", "", RegexOptions.IgnoreCase);
        // "MyStore.sln" becomes "My.sln", and on the next line "All.sln" becomes ".sln".
        path = Regex.Replace(path, "store[.]sln", ".sln", RegexOptions.IgnoreCase);
        path = Regex.Replace(path, "all[.]sln", ".sln", RegexOptions.IgnoreCase);
        // Drops an underscore-and-digits suffix right before an extension, for example
        // "app_12.vcxproj" becomes "app.vcxproj".
        path = Regex.Replace(path, "_[0-9]+([.]\\w+)", "$1");
        // Example: "C:\work\proj\src\a.cpp" with depth 3 stops at the separator before "work" and
        // gives "..\work\proj\src\a.cpp". A removed folder such as "win64" leaves two adjacent
        // separators, and both count toward depth. With too few separators, the cleaned path comes
        // back without a prefix.
        int index = FindSeparatorFromEnd(path, depth);
        if (index != -1)
        {
            return ".." + path.Substring(index);
        }
        return path;
    }

    /// <summary>
    /// Finds the index of a directory separator, counting from the end of the path and skipping the given number of separators.
    /// </summary>
    private static int FindSeparatorFromEnd(string path, int skip)
    {
        // Scans from right to left and returns the (skip+1)th separator from the end, so skip 0
        // gives the last one. Both '\' and '/' count as separators.
        for (int i = path.Length - 1; i >= 0; i--)
        {
            if (path[i] == Path.DirectorySeparatorChar || path[i] == Path.AltDirectorySeparatorChar)
            {
                if (skip-- == 0)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Matches "$(", one or more word characters, then ")"; group 1 holds the bare name. "$(A-B)"
    /// or a name with a space inside is not treated as a token.
    /// </summary>
    internal static readonly Regex MacroPattern = new Regex(@"[$][(](\w+)[)]", RegexOptions.Compiled);

    /// <summary>
    /// Expand common anchors in a string starting with '$(' and ending with ')'.  Optionally specify a list of callback
    /// resolvers for the anchors.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="resolvers"></param>
    /// <returns></returns>
    public static string ReplaceTokens(string source, params Func<string, string>[] resolvers)
    {
        // Null, empty and whitespace-only input comes back as given, and no resolver is called.
        if (string.IsNullOrWhiteSpace(source))
        {
            return source;
        }

        // Regex.Replace makes a single pass, so text returned by a resolver is not scanned again
        // for further tokens.
        source = MacroPattern.Replace(source, (match) =>
        {
            // Remove '$(' and ')' from match value
            string anchor = match.Groups[1].Value.ToUpper();
            // Resolvers are tried in order and the first non-null result wins; an empty string
            // counts as a result and removes the token. Example: "$(SolutionDir)\out" with a
            // resolver that maps SOLUTIONDIR to "C:\s" gives "C:\s\out".
            if (resolvers != null && resolvers.Length > 0)
            {
                // Attempt to resolve value
                string value = null;
                foreach (var resolver in resolvers)
                {
                    if (resolver != null)
                    {
                        value = resolver(anchor);
                        if (value != null)
                        {
                            return value;
                        }
                    }
                }
            }

            // No value for this anchor - use $(...)
            return match.Value;
        });

        return source;
    }

    /// <summary>
    /// Sanitizes a file name by replacing invalid file name characters with a replacement character.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="replacement"></param>
    /// <returns></returns>
    public static string SanitizeFileName(string source, char replacement = '_')
    {
        // Each character listed by Path.GetInvalidFileNameChars, including both separator
        // characters, is replaced one for one, so the length does not change: "a/b:c" becomes
        // "a_b_c". source must not be null.
        var chars = source.ToCharArray();
        var invalid = Path.GetInvalidFileNameChars();
        for (int i = 0; i < chars.Length; i++)
        {
            if (Array.IndexOf(invalid, chars[i]) >= 0)
            {
                chars[i] = replacement;
            }
        }
        return new string(chars);
    }

    /// <summary>
    /// Determines whether two file paths refer to the same file
    /// </summary>
    public static bool PathsEqual(string a, string b)
    {
        // Both arguments go through GetComparablePath with include_file left true, so a path to a
        // missing file or to a directory becomes null. The normalized strings are then compared
        // ordinally.
        return string.Equals(GetComparablePath(a), GetComparablePath(b));
    }

    /// <summary>
    /// Equality comparer whose case sensitivity can be switched after construction; Equals uses
    /// string.Compare with the current culture. Switching the flag while the comparer backs a
    /// dictionary or set changes hash codes for entries already stored, so existing entries may no
    /// longer be found.
    /// </summary>
    public class StringCaseComparer : IEqualityComparer<string>
    {
        private bool ignoreCase;

        public StringCaseComparer(bool ignoreCase = false) { SetIgnoreCase(ignoreCase); }

        public bool GetIgnoreCase() { return ignoreCase; }

        public void SetIgnoreCase(bool value) { ignoreCase = value; }

        public bool Equals(string x, string y) { return string.Compare(x, y, GetIgnoreCase()) == 0; }

        public int GetHashCode(string obj) { return GetIgnoreCase() ? System.StringComparer.CurrentCultureIgnoreCase.GetHashCode(obj) : obj.GetHashCode(); }
    }

    /// <summary>
    /// Converts the specified file path into something that other methods can compare consistently.
    /// </summary>
    public static string GetComparablePath(string path, bool include_file = true)
    {
        {
            try
            {
                // Null, empty and whitespace-only paths give null, not an exception.
                if(string.IsNullOrWhiteSpace(path))
                {
                    return null;
                }

                // When include_file is true the path must name an existing file. When it is false,
                // directories and paths that do not exist yet also pass through.
                if (include_file == true)
                {
                    if (!System.IO.File.Exists(path))
                    {
                        return null;
                    }
                }

                // Example: "c:/Src/a.cpp" becomes "C:\SRC\A.CPP". A "file:" URI is first turned
                // into a local path, and a trailing separator is removed. FormC normalization
                // makes the composed and decomposed spellings of the same accented letter compare
                // equal.
                return Path.GetFullPath(path.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(path).LocalPath : path)
                       .Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar) // Re-map Alternate
                       .TrimEnd(Path.DirectorySeparatorChar) // Trim end
                       .Normalize(System.Text.NormalizationForm.FormC) // Normalize character bytes
                       .ToUpper(); // Make uppercase text
            }
            catch (Exception ex)
            {
                // If a step fails, such as on illegal characters or a malformed URI, the error is
                // logged and the raw path is returned upper-cased, so callers still get a string
                // they can compare, just not normalized.
                SourceLinkUtilities.LogError(string.Format("GetComparablePath failed to resolve path: \"{0}\"", path));
                SourceLinkUtilities.LogException(ex, true);
            }
            // Default value
            return path != null ? path.ToUpper() : null;
        }
    }

    #endregion

    #region Link Behavior Methods

    /// <summary>
    /// Process the LinkBehavior on a openHandler URL.
    /// </summary>
    /// <param name="OutputURL"></param>
    /// <param name="Arguments"></param>
    /// <param name="behavior"></param>
    public static void OpenLink(string OutputURL, string Arguments, HwLinkOptions.LinkBehavior behavior)
    {
        // A behavior value that is not listed below does nothing.
        switch (behavior)
        {
            case HwLinkOptions.LinkBehavior.OpenInExtBrowser:

                // Keep nice formatting for browser display but provide to Uri ...
                UriBuilder builder = new UriBuilder(OutputURL);

                System.Diagnostics.Process.Start(builder.Uri.AbsoluteUri, string.Empty);
                break;

            case HwLinkOptions.LinkBehavior.OpenInIntBrowser:

                // Without the DTE service nothing is opened.
                EnvDTE.DTE pDTE = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
                if (pDTE != null)
                {
                    // Keep nice formatting for browser display but provide to Uri ...
                    UriBuilder oUri = new UriBuilder(OutputURL);
                    string temp = oUri.Uri.AbsoluteUri;
                    // Opens the URI in the IDE's own browser window through ItemOperations.
                    pDTE.ItemOperations.Navigate(temp, vsNavigateOptions.vsNavigateOptionsDefault);
                }
                break;

            case HwLinkOptions.LinkBehavior.ShellExecute:
                {
                    // Determine the Current Directory - use it as the working base for the Process.
                    EnvDTE.DTE DTE = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;

                    if (DTE != null)
                    {
                        // The working directory is the active document's folder. With no active
                        // document, GetDirectoryName(null) gives null and the process starts in
                        // the current directory.
                        string cd = Path.GetDirectoryName(DTE.ActiveDocument != null ? DTE.ActiveDocument.FullName : null);

                        // In the special mode with debugging on, the directory, URL and arguments
                        // are only written to the log file, and nothing is launched.
                        if (Logger.IsDevStudio() && Logger.IsDebugOn())
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendLine("ShellExecute");
                            sb.AppendLine("CD: " + cd);
                            sb.AppendLine("URL: " + OutputURL);
                            sb.AppendLine("ARGS: " + Arguments);

                            Logger.LogMessageToFile(sb.ToString().Trim(), false);
                        }
                        else
                        {
                            // OutputURL is the program or document to start and Arguments is its
                            // command line.
                            System.Diagnostics.Process.Start(new ProcessStartInfo(OutputURL, Arguments)
                            {
                                WorkingDirectory = cd
                            });
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Gets a user-friendly description of a mouse action.
    /// </summary>
    /// <param name="action"></param>
    /// <returns></returns>
    public static string DescribeMouseAction(HwMouseAction action)
    {
        // CtrlClick and AltClick get their own labels; every other value is described as a
        // double-click.
        switch (action)
        {
            case HwMouseAction.CtrlClick:
                return "Ctrl+Left-Click";
            case HwMouseAction.AltClick:
                return "Alt+Left-Click";
            default:
                return "Double-Click";
        }
    }

    #endregion

    #region Settings Methods

    /// <summary>
    /// Defines the root directory to use when opening up the settings registry key.
    /// </summary>
    private static string _ToolbarRegistryRoot;

    /// <summary>
    /// Gets the root registry path of the settings.
    /// </summary>
    public static string GetRegistryBasePath()
    {
        // Filled on the first call and reused after that; nothing in this class assigns a
        // different root, so the value never changes.
        if (string.IsNullOrEmpty(_ToolbarRegistryRoot))
        {
            _ToolbarRegistryRoot = @"Software\Teltarex\TelvoVan\Visual Assist X\TeltarexStudio7";
        }
        return _ToolbarRegistryRoot;
    }

    /// <summary>
    /// Gets the registry path to our settings.
    /// </summary>
    public static string GetSourceLinksKeyPath()
    {
        // This is the settings key used by ReadSetting, WriteSetting, GetPluginPaths and
        // GetIncludeDebugPlugins.
        return GetRegistryBasePath() + @"\SourceLinks";
    }

    /// <summary>
    /// Builds "&lt;Program Files&gt;\SourceLinksPlugins;" with a trailing semicolon, or returns an
    /// empty string when neither the environment variable nor the special folder gives a Program
    /// Files path.
    /// </summary>
    public static string GetDefaultPluginPaths()
    {
        string plugin_path = string.Empty;
        string path = Environment.GetEnvironmentVariable("ProgramFiles");
        if (string.IsNullOrEmpty(path))
        {
            // fall back to Environment.SpecialFolder.ProgramFiles - not as reliable as env variable in some cases
            path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        }
        if (!string.IsNullOrEmpty(path))
        {
            plugin_path = Path.Combine(path, "SourceLinksPlugins");
        }
        // plugin_path is non-empty exactly when path was, so the separator is added only in that
        // case.
        if (!string.IsNullOrEmpty(plugin_path))
        {
            // paths are seperated with a ';'
            plugin_path += ";";
        }
        return plugin_path;
    }

    /// <summary>
    /// List of paths seperated by ';' that are used for loading plugins.
    /// </summary>
    public static string GetPluginPaths()
    {
        // Only a missing key or value falls back to the default list. A stored empty string is
        // returned as it is, because ReadRegistryValue converts strings before its empty check.
        return SourceLinkUtilities.ReadRegistryValue<string>(SourceLinkUtilities.GetSourceLinksKeyPath(), "PluginPaths", null, false) ?? GetDefaultPluginPaths();
    }

    /// <summary>
    /// Flags whether to load debug plugins, or plugins that are available in debug builds.
    /// </summary>
    public static bool GetIncludeDebugPlugins()
    {
        // This read matches how WriteRegistryValue stores booleans: a one-byte binary value whose
        // first byte is not zero means true.
        return SourceLinkUtilities.ReadRegistryValue<bool>(SourceLinkUtilities.GetSourceLinksKeyPath(), "IncludeDebugPlugins", false);
    }

    /// <summary>
    /// Converts a string guid to a nullable value.
    /// </summary>
    internal static Guid? ParseGuid(string guid)
    {
        // Whitespace and text that Guid.TryParse rejects both give null, so callers cannot tell
        // the two cases apart.
        if (string.IsNullOrWhiteSpace(guid))
        {
            return null;
        }

        Guid actualGuid;
        if (Guid.TryParse(guid, out actualGuid))
        {
            return actualGuid;
        }

        return null;
    }

    /// <summary>
    /// Reads a value under the settings key without throwing; any failure returns defaultValue.
    /// </summary>
    internal static T ReadSetting<T>(string key, T defaultValue = default(T))
    {
        return SourceLinkUtilities.ReadRegistryValue<T>(SourceLinkUtilities.GetSourceLinksKeyPath(), key, defaultValue, false);
    }

    /// <summary>
    /// A null value deletes the setting instead of storing it, and failures are logged and
    /// swallowed.
    /// </summary>
    internal static void WriteSetting<T>(string key, T value)
    {
        SourceLinkUtilities.WriteRegistryValue(SourceLinkUtilities.GetSourceLinksKeyPath(), key, value, false);
    }

    /// <summary>
    /// Gets the base RegistryKey where settings are stored.
    /// </summary>
    public static RegistryKey GetRegistryHive()
    {
        return __RegistryKey;
    }

    /// <summary>
    /// Sets the base RegistryKey where settings are stored.
    /// </summary>
    public static void SetRegistryHive(RegistryKey value)
    {
        // Every later call to a registry helper uses the new key. This class does not dispose the
        // old or the new key, so the caller keeps responsibility for their lifetime.
        __RegistryKey = value;
    }

    /// <summary>
    /// Flags whether the key exists.
    /// </summary>
    public static bool SubKeyExists(string keyPath)
    {
        // OpenSubKey gives null for a missing key. Exceptions such as a denied access are not
        // caught here.
        using (var key = GetRegistryHive().OpenSubKey(keyPath, false))
        {
            return key != null;
        }
    }

    /// <summary>
    /// Flags whether the key has the specified value.
    /// </summary>
    public static bool ValueExists(string keyPath, string valueName)
    {
        try
        {
            using (var key = GetRegistryHive().OpenSubKey(keyPath, false))
            {
                if (key != null)
                {
                    string[] value_names = key.GetValueNames();
                    // Array.IndexOf uses exact, case-sensitive string equality, so a value stored
                    // as "Name" is not found when asked for as "name".
                    return Array.IndexOf(value_names, valueName) >= 0;
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged without notification and reported as "not present".
            SourceLinkUtilities.LogException(ex, false);
        }
        return false;
    }

    /// <summary>
    /// Writes the key value at the specified path in the Registry.
    /// If value is null, the value is deleted.
    /// </summary>
    public static bool WriteRegistryValue(string keyPath, string valueName, object value, bool throwOnError = false)
    {
        try
        {
            // In this design-mode case nothing is written and false is returned, with no exception
            // even when throwOnError is set.
            if (Logger.IsDevStudio() && SolutionPaths.IsInDesignMode())
            {
                return false;
            }

            // CreateSubKey opens the key for writing, or creates it together with any missing
            // parent keys.
            using (var subKey = GetRegistryHive().CreateSubKey(keyPath))
            {
                if (subKey == null)
                {
                    if (throwOnError)
                    {
                        throw new Exception("Can not create subkey: " + keyPath);
                    }
                    else
                    {
                        return false;
                    }
                }

                // The value is deleted only when it exists, because DeleteValue throws for a name
                // that is not present.
                if (value == null)
                {
                    if (subKey.GetValue(valueName, null) != null)
                    {
                        subKey.DeleteValue(valueName);
                    }
                }
                else if (value is string)
                {
                    subKey.SetValue(valueName, value, RegistryValueKind.String);
                }
                else if (value is bool)
                {
                    // Booleans are stored as a one-byte binary value, 1 or 0, which
                    // ReadRegistryValue turns back into a bool.
                    subKey.SetValue(valueName, new byte[] { (bool)value ? (byte)1 : (byte)0 });
                }
                else if (value is byte)
                {
                    subKey.SetValue(valueName, new byte[] { (byte)value });
                }
                else if (value.GetType().IsEnum)
                {
                    // Byte-backed enums use the same one-byte binary form. Other enums are
                    // converted to their underlying integer type, so an int-backed value of 3 is
                    // stored as the integer 3. ReadRegistryValue maps either form back through
                    // Enum.ToObject.
                    Type underlyingType = Enum.GetUnderlyingType(value.GetType());
                    if (underlyingType == typeof(byte))
                    {
                        subKey.SetValue(valueName, new byte[] { (byte)value });
                    }
                    else
                    {
                        subKey.SetValue(valueName, Convert.ChangeType(value, underlyingType));
                    }
                }
                else
                {
                    // For any other type, RegistryKey.SetValue picks the registry type from the
                    // value.
                    subKey.SetValue(valueName, value);
                }
                return true;
            }
        }
        catch (Exception ex)
        {
            // Any failure is logged. With throwOnError the original exception is rethrown;
            // otherwise false is returned.
            SourceLinkUtilities.LogException(ex, false);
            if (throwOnError)
            {
                throw;
            }
        }
        return false;
    }

    /// <summary>
    /// Gets the name of all subkeys for the specified keyPath. If there are inadequate permissions
    /// or the key does not exist, an empty string array is returned.
    /// </summary>
    public static string[] GetSubKeyNames(string keyPath, bool throwOnError = false)
    {
        // Unlike GetValueNames, a missing key gives an empty array here.
        using (var key = GetRegistryHive().OpenSubKey(keyPath))
        {
            if (key == null)
            {
                if (throwOnError)
                {
                    throw new Exception("Can not open subkey: " + keyPath);
                }
                else
                {
                    return new string[] { };
                }
            }
            else
            {
                return key.GetSubKeyNames() ?? new string[] { };
            }
        }
    }

    /// <summary>
    /// Gets the name of all values for the specified keyPath. If the key does not exist,
    /// null is returned.
    /// </summary>
    public static string[] GetValueNames(string keyPath, bool throwOnError = false)
    {
        using (var key = GetRegistryHive().OpenSubKey(keyPath))
        {
            if (key == null)
            {
                if (throwOnError)
                {
                    throw new Exception("Can not open subkey: " + keyPath);
                }
                else
                {
                    // A missing key gives null, not an empty array, so callers must check for
                    // null.
                    return null;
                }
            }
            else
            {
                return key.GetValueNames();
            }
        }
    }

    /// <summary>
    /// Deletes the specified subkey and any child subkeys recursively under the base registry key.
    /// </summary>
    public static void DeleteRegistrySubKeyTree(string keyPath, bool throwOnMissingSubKey = false)
    {
        // In the design-mode case the method returns silently and deletes nothing.
        if (Logger.IsDevStudio() && SolutionPaths.IsInDesignMode())
        {
            return;
        }

        // When throwOnMissingSubKey is false a missing key is ignored; when it is true
        // DeleteSubKeyTree throws.
        GetRegistryHive().DeleteSubKeyTree(keyPath, throwOnMissingSubKey);
    }

    /// <summary>
    /// Reads a setting from the registry.
    /// </summary>
    public static T ReadRegistryValue<T>(string keyPath, string valueName, T defaultValue = default(T), bool throwOnError = false)
    {
        // Converts the stored data to T through the checks below, in order, and returns at the
        // first one that applies. A missing key or value, null data or a failed conversion returns
        // defaultValue, unless throwOnError asks for an exception.
        try
        {
            using (var key = GetRegistryHive().OpenSubKey(keyPath))
            {
                if (key == null)
                {
                    if (throwOnError)
                    {
                        throw new Exception("Can not open subkey: " + keyPath);
                    }
                    return defaultValue;
                }

                // Passing defaultValue makes a missing value come back as the default object
                // itself, which then returns through the exact-type check further down.
                object value = key.GetValue(valueName, defaultValue);
                if (value == null)
                {
                    return defaultValue;
                }

                Type type = typeof(T);

                // For a nullable T such as bool?, the string, bool and enum checks test the
                // underlying type, so a stored one-byte binary value still reads as a bool.
                if (default(T) == null)
                {
                    Type u = Nullable.GetUnderlyingType(type);
                    if (u != null)
                    {
                        type = u;
                    }
                }

                // The value comes back as text. A single-element array, such as a multi-string
                // value with one entry, gives that entry, and a DWORD 5 gives "5".
                if (type == typeof(string))
                {
                    Array array = value as Array;
                    if (array != null && array.Length == 1)
                    {
                        value = array.GetValue(0);
                        string str = value == null ? null : value.ToString();
                        return (str == null) ? defaultValue : (T)(object)str;
                    }
                    return (T)(object)value.ToString();
                }

                if (type == typeof(bool))
                {
                    // Only binary data is handled here: bytes {1} give true and an empty array
                    // gives false. A DWORD falls through to the general conversions below.
                    if (value is byte[])
                    {
                        byte[] array = value as byte[];
                        return (T)(object)(array.Length > 0 && array[0] > 0);
                    }
                }

                // Enum names are matched case-sensitively against the stored string, and an
                // unmatched name falls through to the general conversions. A byte array uses its
                // first byte, an empty array gives defaultValue, and any other data, such as a
                // DWORD, goes to Enum.ToObject.
                if (type.IsEnum)
                {
                    if (value is string)
                    {
                        var stringValue = value as string;
                        foreach (var v in Enum.GetValues(type))
                        {
                            if (string.Equals(Enum.GetName(type, v), stringValue))
                            {
                                return (T)v;
                            }
                        }
                    }
                    else if (value is byte[])
                    {
                        var byteValue = value as byte[];
                        if (byteValue.Length > 0)
                        {
                            return (T)Enum.ToObject(type, byteValue[0]);
                        }
                        return defaultValue;
                    }
                    else
                    {
                        return (T)Enum.ToObject(type, value);
                    }
                }

                // For targets other than string, an empty string counts as missing.
                if ((value is string) && string.IsNullOrEmpty(value.ToString()))
                {
                    return defaultValue;
                }

                // An exact runtime type match is returned directly, for example a DWORD read as
                // int.
                if (value.GetType() == typeof(T))
                {
                    return (T)value;
                }

                // Convert.ChangeType handles primitive conversions, such as a DWORD 5 read as long
                // or the string "12" read as int. A string that does not parse throws and ends in
                // the catch block below.
                if ((value is IConvertible) && typeof(IConvertible).IsAssignableFrom(typeof(T)))
                {
                    return (T)Convert.ChangeType(value, typeof(T));
                }

                {
                    // TypeConverters are tried last: first the target type's converter reading
                    // from the value's type, then the value's own converter writing to the target
                    // type.
                    var typeConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T));
                    if (typeConverter != null && typeConverter.CanConvertFrom(value.GetType()))
                    {
                        return (T)typeConverter.ConvertFrom(value);
                    }

                    typeConverter = System.ComponentModel.TypeDescriptor.GetConverter(value);
                    if (typeConverter != null && typeConverter.CanConvertTo(typeof(T)))
                    {
                        return (T)typeConverter.ConvertTo(value, typeof(T));
                    }
                }

                return defaultValue;
            }
        }
        catch (Exception ex)
        {
            // Failures are logged and rethrown only when throwOnError is set.
            SourceLinkUtilities.LogException(ex, true);
            if (throwOnError)
            {
                throw;
            }
        }
        return defaultValue;
    }

    #endregion

    #region Logging Methods

    /// <summary>
    /// Outputs a string to the debugger. Uses string.Format if arguments are supplied.
    /// </summary>
    /// <param name="message"></param>
    /// <param name="arguments"></param>
    public static void LogDebug(string message, params object[] arguments)
    {
        // Format is applied only when arguments are given, so a message with literal braces and no
        // arguments is passed on unchanged instead of causing a FormatException.
        if (arguments == null || arguments.Length <= 0)
        {
            NativeMethods.OutputDebugString(string.Format("VASL: {0}", message));
        }
        else
        {
            NativeMethods.OutputDebugString(string.Format("VASL: {0}", string.Format(message, arguments)));
        }
    }

    /// <summary>
    ///  Output Error Messages.
    /// </summary>
    /// <param name="message"></param>
    /// <param name="arguments"></param>
    public static void LogError(string message, params object[] arguments)
    {
        string msg;

        // Same rule as LogDebug: without arguments, braces in the message are kept as written.
        if (arguments == null || arguments.Length <= 0)
        {
            msg = message;
        }
        else
        {
            msg = string.Format(message, arguments);
        }

        // Nothing is written when Logger.GetInstance() returns null.
        Logger.GetInstance()?.WriteToLog("ERROR: [SourceLinks] " + msg);
    }

    /// <summary>
    /// Returns a formatted Exception string.
    /// </summary>
    /// <param name="ex"></param>
    /// <param name="depth_limit"></param>
    /// <returns></returns>
    private static string FormattedException(Exception ex, int depth_limit = 5)
    {
        // Example: with the default limit of 5, an exception with seven nested inner exceptions
        // gives the outer one plus inner exceptions numbered 1 to 5; the last two are left out.
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("ERROR: [SourceLinks] Exception Caught:");
        sb.AppendLine(ex.Message);
        sb.AppendLine("Callstack:");
        sb.AppendLine(ex.StackTrace);
        ex = ex.InnerException;

        // Include up to depth_limit nested exceptions.
        for (int depth = 1; ex != null && depth <= depth_limit; ex = ex.InnerException, depth++)
        {
            sb.AppendLine(string.Format("Inner Exception [{0}]:", depth));
            sb.AppendLine(ex.Message);
            sb.AppendLine("Callstack:");
            sb.AppendLine(ex.StackTrace);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Outputs an exception as an error message to the log.
    /// </summary>
    /// <param name="ex"></param>
    /// <param name="notify"></param>
    public static void LogException(Exception ex, bool notify = true)
    {
        // Writes through the same null-tolerant logger as LogError, with at most five inner
        // exceptions.
        Logger.GetInstance()?.WriteToLog(FormattedException(ex, 5));
    }

    /// <summary>
    /// Outputs an exception to the debugger and as an error message to the log.
    /// </summary>
    /// <param name="ex"></param>
    public static void LogExceptionToDebugger(Exception ex)
    {
        // The debugger receives ex.ToString(), which includes the whole inner-exception chain,
        // while the log gets the depth-limited format.
        NativeMethods.OutputDebugString(ex.ToString());
        Logger.GetInstance()?.WriteToLog(FormattedException(ex, 5));
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Redacts guids from output.
    /// </summary>
    public static string MaskGuids(string data)
    {
        // Every substring in 8-4-4-4-12 hexadecimal form is replaced with the same fixed GUID, so
        // different GUIDs in the input can no longer be told apart in the output.
        return Regex.Replace(data, "[0-9A-Fa-f]{8}[-](?:[0-9A-Fa-f]{4}[-]){3}[0-9A-Fa-f]{12}", "11112222-3333-4444-5555-6666777788889999");
    }

    /// <summary>
    /// On each line, everything from the first Regex=" to the end of that line is replaced: `&lt;L
    /// Name="a" Regex="x+" Scope="b"/&gt;` becomes `&lt;L Name="a" Regex="REMOVED FOR AST"`. Lines
    /// are rejoined with Environment.NewLine, and a trailing line break in the input is dropped.
    /// </summary>
    public static string RemoveRegexAttributes(string data)
    {
        using (StringReader reader = new StringReader(data))
        {
            StringBuilder builder = new StringBuilder();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                int index = line.IndexOf("Regex=\"");
                if (index >= 0)
                {
                    line = line.Substring(0, index) + "Regex=\"REMOVED FOR AST\"";
                }
                // Peek returns -1 once the reader is exhausted, so the last line gets no line
                // break.
                if (reader.Peek() >= 0)
                {
                    builder.AppendLine(line);
                }
                else
                {
                    builder.Append(line);
                }
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// Appends useful debug information to string builder.
    /// </summary>
    public static void AppendListViewDump(HwListView listView, StringBuilder sb, uint indentLevel = 0)
    {
        // The count in the header includes items whose Tag is not HwLinkOptions, although only
        // HwLinkOptions items get a line, for example "Link: Enabled, scope, name, ReadOnly,
        // Selected".
        sb.AppendLine(SourceLinkUtilities.IndentText(string.Format("Items: {0}", listView.Items.Count), indentLevel));
        for (int i = 0; i < listView.Items.Count; i++)
        {
            ListViewItem item = listView.Items[i];
            HwLinkOptions link = item.Tag as HwLinkOptions;
            if (link != null)
            {
                var selected = (item.Selected ? ", Selected" : string.Empty);
                var ro = (link.ReadOnly ? ", ReadOnly" : string.Empty);
                sb.AppendLine(SourceLinkUtilities.IndentText(string.Format("Link: {0}, {1}, {2}{3}{4}", (link.Enabled ? "Enabled" : "Disabled"), link.Scope, link.Name, ro, selected), indentLevel));
            }
        }
    }

    /// <summary>
    /// Appends useful debug information to string builder.
    /// </summary>
    public static void AppendControlDump(Control control, StringBuilder sb, uint indentLevel = 0)
    {
        // Output relevant properties of a form or control for debugging purposes
        Type type = control.GetType();
        if (Logger.IsDevStudio())
        {
            // In this mode the reported type walks up the base classes to the first one whose full
            // name contains System.Windows.Forms, so a derived button is shown as Button.
            for (; type != null && !type.FullName.Contains("System.Windows.Forms"); type = type.BaseType) { }
        }
        // Lines look like `CheckBox, "Label", Checked, Enabled, Visible`.
        var debug = string.Format("{0}, \"{1}\"", type.Name, control.Text);

        {
            CheckBox checkBox = control as CheckBox;
            if (checkBox != null)
            {
                debug += string.Format(", {0}", checkBox.Checked ? "Checked" : "Unchecked");
            }
            else
            {
                RadioButton radioButton = control as RadioButton;
                if (radioButton != null)
                {
                    debug += string.Format(", {0}", radioButton.Checked ? "Checked" : "Unchecked");
                }
            }

            debug += string.Format(", {0}, {1}", (control.Enabled ? "Enabled" : "Disabled"), (control.Visible ? "Visible" : "Hidden"));
            sb.AppendLine(SourceLinkUtilities.IndentText(debug, indentLevel));
        }

        {
            // List views also dump their items, at the same indent level as the control line.
            HwListView listView = control as HwListView;
            if (listView != null)
            {
                SourceLinkUtilities.AppendListViewDump(listView, sb, indentLevel);
            }
        }

        // Children are dumped recursively one level deeper, so the indentation follows the control
        // tree.
        if (control.HasChildren)
        {
            foreach (Control child in control.Controls)
            {
                AppendControlDump(child, sb, indentLevel + 1);
            }
        }
    }

    /// <summary>
    /// Indent a string by the specified indentLevel with the specified indentString.
    /// </summary>
    /// <param name="message"></param>
    /// <param name="indentLevel"></param>
    /// <param name="indentString"></param>
    /// <returns></returns>
    public static string IndentText(string message, uint indentLevel = 1, string indentString = "\t")
    {
        // A level of 0 or an empty indentString returns message untouched.
        if (indentLevel == 0 || string.IsNullOrEmpty(indentString))
        {
            return message;
        }

        // 1 indent is about 20 characters per line
        var sb = new StringBuilder(message.Length + (indentString.Length * (int)indentLevel * 20));

        // The prefix is built inside sb and stays there, so the first line already starts
        // indented; indentString is then reused to hold the whole prefix.
        for (int i = 0; i < indentLevel; i++)
        {
            sb.Append(indentString);
        }

        indentString = sb.ToString();

        // lazy indent
        char lastChar = '\0';
        // do_indent marks that a line break was just written, and the prefix is added only when
        // another character follows. At level 1, "a\r\nb\n" becomes "\ta\r\n\tb\n" with no
        // dangling indent, and "a\n\nb" becomes "\ta\n\t\n\tb" because the empty line gets the
        // prefix before its own break.
        bool do_indent = false;
        for (int i = 0; i < message.Length; i++)
        {
            lastChar = message[i];
            if (lastChar == '\n')
            {
                if (do_indent)
                {
                    sb.Append(indentString);
                    do_indent = false;
                }
                sb.Append(lastChar);
                do_indent = true;
            }
            else if (lastChar == '\r')
            {
                if (do_indent)
                {
                    sb.Append(indentString);
                    do_indent = false;
                }
                sb.Append(lastChar);
                // A "\r\n" pair is copied together so that it counts as a single line break.
                if (i + 1 < message.Length && message[i + 1] == '\n')
                {
                    // handle \r\n
                    i++;
                    sb.Append(message[i]);
                }
                do_indent = true;
            }
            else
            {
                if (do_indent)
                {
                    sb.Append(indentString);
                    do_indent = false;
                }
                sb.Append(lastChar);
            }
        }

        return sb.ToString();
    }

    #endregion

    /// <summary>
    /// Owner handle for dialogs: the calling thread's active window, or the WPF application's main
    /// window when the thread has none. The handle is looked up again on each access.
    /// </summary>
    internal class ActiveWindowOwner : IWin32Window
    {
        #region IWin32Window Members

        public IntPtr Handle
        {
            get
            {
                var handle = SourceLinkUtilities.NativeMethods.GetActiveWindow();
                if (handle == IntPtr.Zero)
                {
                    handle = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;
                }
                return handle;
            }
        }

        #endregion
    }

    /// <summary>
    /// Computes a path on first use and caches it together with its directory, name and extension.
    /// The evaluator runs at most once, and a null or whitespace result is treated as a missing
    /// path, for which every getter returns its defaultValue.
    /// </summary>
    internal class LazyPathInfo
    {
        private string path;
        private string directory;
        private string extension;
        private string fileName;
        private Func<string> evaluator;

        public LazyPathInfo(Func<string> evaluator)
        {
            this.evaluator = evaluator;
        }

        private void Evaluate()
        {
            if (evaluator != null)
            {
                path = evaluator();
                // Clearing evaluator means later calls skip evaluation even when the result was
                // null, so a missing path is never retried.
                evaluator = null;
                if (string.IsNullOrWhiteSpace(path))
                {
                    path = null;
                }
            }
        }

        public string GetPath(string defaultValue = null)
        {
            Evaluate();
            return path ?? defaultValue;
        }

        public string GetDirectory(string defaultValue = null)
        {
            Evaluate();
            if (string.IsNullOrEmpty(path))
            {
                return defaultValue;
            }
            // Derived parts are cached only when they are non-empty. GetDirectoryName of a root
            // path such as "C:\" gives null, so it is computed again on each call and the default
            // is returned.
            if (string.IsNullOrEmpty(directory))
            {
                directory = Path.GetDirectoryName(path);
            }
            return directory ?? defaultValue;
        }

        public string GetFileNameWithoutExtension(string defaultValue = null)
        {
            Evaluate();
            if (string.IsNullOrEmpty(path))
            {
                return defaultValue;
            }
            if (string.IsNullOrEmpty(fileName))
            {
                // Only the last extension is removed: "C:\s\a.b.cpp" gives "a.b".
                fileName = Path.GetFileNameWithoutExtension(path);
            }
            return fileName ?? defaultValue;
        }

        public string GetExtension(string defaultValue = null)
        {
            Evaluate();
            if (string.IsNullOrEmpty(path))
            {
                return defaultValue;
            }
            if (string.IsNullOrEmpty(extension))
            {
                // The extension keeps its leading dot. A path without an extension gives an empty
                // string, which the final ?? does not replace with defaultValue.
                extension = Path.GetExtension(path);
            }
            return extension ?? defaultValue;
        }
    }
}
