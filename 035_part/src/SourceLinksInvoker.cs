/*
 * Serves named automation commands for the source-links feature. Invoke maps a command string and
 * its argument array to a handler, and most handlers check the argument count, log a usage message
 * on a mismatch, and otherwise change link options, logging state or plugins, or write diagnostics
 * through Logger. One AstInvoker instance is kept in a static field that AcquireInstance creates
 * or drops. Several commands manage an _AST folder under the solution directory:
 * OverrideXmlSlnPath moves the solution path into a subfolder of it, CopyXmlSlnPathToOverridden
 * copies the original solution's .va SourceLinks folders there, and the read-only and delete
 * commands walk that tree changing file attributes. LocalTests finds TestBase subclasses by
 * reflection, runs each one and reports its result and captured log, while PluginTestCases applies
 * malformed XAML or regex setups to a newly loaded plugin by name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualStudio.Text.Tagging;
using VAOpsWinNet;
using TelvoVanSoftware.SourceLinks;

//################################################################################################################################################# AstInvoker
class AstInvoker : TelvoVanSoftware.VisualAssist.Interop.IMethodInvoker
{
    //##################################################################################################################### Singleton
    static AstInvoker sm_instance = null;

    /// <summary>
    /// Name of the folder, directly under the solution directory, that holds the per-test solution
    /// folders and is listed, locked or deleted by the XmlSln commands.
    /// </summary>
    const string c_szASTDirName = "_AST";

    #region Singleton
    /// <summary>
    /// Passing true creates the instance on first use and returns the same object on later calls;
    /// passing false drops the stored reference and returns null, so a later true call builds a
    /// fresh instance. Example: true, true, false, true returns A, A, null, then a new B.
    /// </summary>
    internal static AstInvoker AcquireInstance(bool p_bStart)
    {
        if (p_bStart)
        {
            if (sm_instance == null)
            {
                sm_instance = new AstInvoker();
            }
        }
        else
        {
            if (sm_instance != null)
            {
                sm_instance = null;
            }
        }

        return sm_instance;
    }
    #endregion
    //==================================================================================================================== Singleton

    //################################################################################################### IMethodInvoker
    #region IMethodInvoker

    public object Invoke(string p_szName, object[] p_volatileArgs)
    {
        // Each case passes the raw argument array on to a handler that checks its own argument
        // count; commands that take no arguments ignore the array.
        switch (p_szName)
        {
            case "LogLinks":
                LogLinks(p_volatileArgs);
                break;

            case "LogArgs":
                LogArgs(p_volatileArgs);
                break;

            case "Notify":
                Notify(p_volatileArgs);
                break;

            case "Set":
                Set(p_volatileArgs);
                break;

            case "LoadPlugin":
                LoadPlugin(p_volatileArgs);
                break;

            case "SetLinkProperty":
                SetLinkProperty(p_volatileArgs);
                break;

            case "LogLinkProperties":
                LogLinkProperties(p_volatileArgs);
                break;

            case "UpdatePrefs":
            {
                // The scope is disposed as soon as the options are reapplied, so the values it
                // sets hold only for the SetOptions call.
                using (IDisposable scope = PluginFactory.CreateScope(false, true))
                {
                    Logger.SetOptions(this, Logger.Options);
                }
            }
            break;

            case "LoadEnabledDefault":
            {
                using (IDisposable scope = PluginFactory.CreateScope(false, true))
                {
                    // Every valid link in the default-enabled option set is reset to its default
                    // setting values before the whole set is installed, so the logger gets
                    // defaults and not whatever state the shared set was left in.
                    HwOptions enabledAST = HwOptions.ASTEnabledDefaultOptions;
                    foreach (HwLinkOptions option in enabledAST.ValidLinksCopy)
                    {
                        option.LoadDefaultSettingValues();
                    }
                    Logger.SetOptions(this, enabledAST);
                }
            }
            break;

            case "OverrideXmlSlnPath":
                // Both steps run in this order: the solution path is redirected into the _AST
                // subfolder first, and then the whole _AST tree is cleared of read-only flags and
                // deleted.
                ASTOverrideXmlSlnPath(p_volatileArgs);
                ASTDeleteXmlSlnPath();
                break;
            case "CopyXmlSlnPathToOverridden":
                ASTCopyXmlSlnPathToOverridden(p_volatileArgs);
                break;
            case "LogXmlSlnPath":
                ASTLogXmlSlnPath();
                break;
            case "MakeXmlSlnReadOnly":
                // Only this command locks the tree; DeleteXmlSlnPath and OverrideXmlSlnPath unlock
                // it through MakeXmlSlnReadOnly(false) before deleting.
                MakeXmlSlnReadOnly(true);
                break;
            case "DeleteXmlSlnPath":
                ASTDeleteXmlSlnPath();
                break;

            case "LogPage":
                ASTLogPage();
                break;
            case "LogPageLinks":
                ASTLogPageLinks();
                break;
            case "LogSelectedLink":
                ASTLogSelectedLink();
                break;
            case "LogSelectedLinkPluginSettings":
                ASTLogSelectedLinkPluginSettings();
                break;

            case "LocalTests":
                LocalTests(p_volatileArgs);
                break;

            default:
            {
                // An unrecognised command name is reported but not thrown, and Invoke still
                // returns null as it does for every command.
                Logger.ErrorNagWholeLineCustomAssert(string.Format("Unknown SourceLinksAST invoker method: '{0}'", p_szName), true);
            }
            break;
        }

        return (null);
    }
    
    /// <summary>
    /// Only the first CategoryAttribute declared directly on the type counts, because inherited
    /// attributes are excluded; a type without one never matches. With the default case-insensitive
    /// invariant comparison, a category "Regex" matches an argument "regex".
    /// </summary>
    private static bool HasCategory(Type pType, string pszCategory, bool pbIgnoreCase = true)
    {
        object[] categoryAttributes = pType.GetCustomAttributes(typeof(CategoryAttribute), false);
        if ((null == categoryAttributes) || (1 > categoryAttributes.Length))
        {
            return (false);
        }

        CategoryAttribute categoryAttribute = categoryAttributes[0] as CategoryAttribute;
        if (null == categoryAttribute)
        {
            return (false);
        }

        StringComparison comparison = (pbIgnoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture);

        return string.Equals(categoryAttribute.Category, pszCategory, comparison);
    }

    /// <summary>
    /// Returns an empty string when the type has no DisplayNameAttribute of its own, so callers
    /// always get a string to build messages with.
    /// </summary>
    private static string GetDisplayName(Type pType)
    {
        object[] attributes = pType.GetCustomAttributes(typeof(DisplayNameAttribute), false);
        if ((null == attributes) || (1 > attributes.Length))
        {
            return (string.Empty);
        }

        DisplayNameAttribute displayNameAttribute = attributes[0] as DisplayNameAttribute;
        if (null == displayNameAttribute)
        {
            return (string.Empty);
        }

        return displayNameAttribute.DisplayName;
    }
    #endregion

    //==================================================================================================== IMethodInvoker

    private static string GetASTSlnDirPath()
    {
        // Joins whatever path SolutionPaths reports for the solution directory with the _AST
        // folder name; the result is built each time and never cached.
        return Path.Combine(SolutionPaths.Instance().GetSlnDirPath(), c_szASTDirName);
    }

    /// <summary>
    /// Returns the first link whose name equals the argument under the ordinal, case-sensitive
    /// string.Equals, skipping null entries; gives null when none matches, and callers then do
    /// nothing.
    /// </summary>
    HwLinkOptions GetLinkOptionByName(string pszLinkName)
    {
        foreach (HwLinkOptions iOptions in Logger.Options.AllLinksCopy)
        {
            if (null == iOptions)
            {
                continue;
            }

            if (iOptions.Name.Equals(pszLinkName))
            {
                return iOptions;
            }
        }

        return null;
    }
    private static HwOptionsCtrl FindOptionsControl()
    {
        // Scans the registered option pages in order and returns the content control of the first
        // HwOptionsPage that hosts an HwOptionsCtrl, or null if that page is not open.
        foreach (VaOpsPageBase pageBase in VaOpsPageBase.Pages)
        {
            HwOptionsPage page = pageBase as HwOptionsPage;
            if (null != page)
            {
                HwOptionsCtrl c = page.Content as HwOptionsCtrl;
                if (c != null)
                {
                    return c;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Writes the selected link's settings to the debug log, one per line, followed by its
    /// ReadOnly, Scope and Dirty state; nothing is logged when the options page is not found.
    /// </summary>
    private static void ASTLogSelectedLink()
    {
        HwOptionsCtrl optionsCtrl = FindOptionsControl();
        if (optionsCtrl != null)
        {
            ListViewItem selectedItem = optionsCtrl?.GetSelectedOption();
            if (selectedItem == null)
            {
                Logger.DebugHandleMsgFast("No link is selected!");
            }
            else
            {
                // The list item's Tag carries the link options object; an item with any other Tag
                // is passed over without a message.
                HwLinkOptions selectedOption = selectedItem.Tag as HwLinkOptions;
                if (selectedOption != null)
                {
                    StringBuilder op = new StringBuilder();
                    selectedOption.ForEachSetting(new SettingsStringWriter(op, "\r\n"), false);
                    op.AppendLine();
                    op.AppendLine(string.Format("ReadOnly: {0}", selectedOption.ReadOnly));
                    op.AppendLine(string.Format("Scope: {0}", selectedOption.Scope));
                    op.AppendLine(string.Format("Dirty: {0}", selectedOption.IsDirty));
                    // GUIDs are masked in the finished text so that logged output stays comparable
                    // across runs that generate new GUIDs.
                    Logger.DebugHandleMsgFast(SourceLinkUtilities.MaskGuids(op.ToString()));
                }
            }
        }
    }
    /// <summary>
    /// Logs the selected link's plugin settings path, shortened and GUID-masked, then the file's
    /// attributes and masked content; a link with no plugin settings path logs nothing after the
    /// selection check.
    /// </summary>
    private static void ASTLogSelectedLinkPluginSettings()
    {
        HwOptionsCtrl optionsCtrl = FindOptionsControl();
        if (optionsCtrl != null)
        {                
            ListViewItem selectedItem = optionsCtrl?.GetSelectedOption();
            if (selectedItem == null)
            {
                Logger.DebugHandleMsgFast("No link is selected!");
            }
            else
            {
                HwLinkOptions selectedOption = selectedItem.Tag as HwLinkOptions;
                if (selectedOption != null)
                {
                    string szPluginSettingsFile = selectedOption.PluginSettingsFile;
                    if (!string.IsNullOrEmpty(szPluginSettingsFile))
                    {                            
                        Logger.DebugHandleMsgFast(SourceLinkUtilities.MaskGuids(SourceLinkUtilities.ShortenPath(szPluginSettingsFile, 6)));

                        if (File.Exists(szPluginSettingsFile))
                        {                                
                            Logger.DebugHandleMsgFast(string.Format("Attributes: {0}", File.GetAttributes(szPluginSettingsFile)));

                            LogFile(szPluginSettingsFile);
                        }
                        else
                        {
                            Logger.DebugHandleMsgFast("File does not exist.");
                        }
                    }                        
                }
            }
        }
    }
    /// <summary>
    /// Dumps the whole options control tree into one string, starting at indent level 0, and logs
    /// it as a single message.
    /// </summary>
    private static void ASTLogPage()
    {
        HwOptionsCtrl optionsCtrl = FindOptionsControl();
        if (optionsCtrl != null)
        {
            StringBuilder builder = new StringBuilder();
            SourceLinkUtilities.AppendControlDump(optionsCtrl, builder, 0);
            Logger.DebugHandleMsgFast(builder.ToString());
        }
    }
    /// <summary>
    /// The list view is checked separately because the control can exist before its links list
    /// does.
    /// </summary>
    private static void ASTLogPageLinks()
    {
        HwOptionsCtrl optionsCtrl = FindOptionsControl();
        if ((optionsCtrl != null) && (optionsCtrl.LinksView != null))
        {
            StringBuilder builder = new StringBuilder();
            SourceLinkUtilities.AppendListViewDump(optionsCtrl.LinksView, builder, 0);
            Logger.DebugHandleMsgFast(builder.ToString());
        }
    }

    /// <summary>
    /// GUIDs are masked before regex attributes are removed, and every line of the result is
    /// indented by puIndent tabs; a missing file is skipped silently.
    /// </summary>
    private static void LogFile(string pszFile, uint puIndent = 0)
    {
        if (File.Exists(pszFile))
        {
            string text = SourceLinkUtilities.RemoveRegexAttributes(SourceLinkUtilities.MaskGuids(File.ReadAllText(pszFile)));
            Logger.DebugHandleMsgFast(SourceLinkUtilities.IndentText(text, puIndent, "\t"));
        }
    }
    /// <summary>
    /// Logs each entry of the folder as "name, attributes" at the current indent, prints the
    /// contents of .xml and .xsld files (extension compared case-insensitively) at that same
    /// indent, and recurses into subfolders one tab deeper. Example: _AST\Case1\links.xml logs
    /// "Case1, ..." at 0 tabs, then "links.xml, ..." and its text at 1 tab.
    /// </summary>
    private static void ListFiles(DirectoryInfo pDirInfo, uint puIndent = 0)
    {
        foreach (FileSystemInfo file in pDirInfo.EnumerateFileSystemInfos())
        {
            Logger.DebugHandleMsgFast(SourceLinkUtilities.IndentText(string.Format("{0}, {1}", SourceLinkUtilities.MaskGuids(file.Name), file.Attributes), puIndent, "\t"));

            // A FileSystemInfo is either a file or a folder, so for any entry at most one of the
            // two following blocks runs.
            if (file is FileInfo)
            {
                string extension = Path.GetExtension(file.FullName);
                if ((0 == string.Compare(".xsld", extension, true)) ||
                    (0 == string.Compare(".xml", extension, true))
                )
                {
                    LogFile(file.FullName, puIndent);
                }
            }

            DirectoryInfo dirInfo = file as DirectoryInfo;
            if (null != dirInfo)
            {
                ListFiles(dirInfo, puIndent + 1);
            }
        }
    }
    private static void ASTLogXmlSlnPath()
    {
        string szAstDir = GetASTSlnDirPath();

        // Lists the _AST tree from its root at indent level 0.
        ListFiles(new DirectoryInfo(szAstDir));
    }
    #region EnableDisableXmlSln
    /// <summary>
    /// Needs exactly one argument, the name of a subfolder of _AST; surrounding whitespace is
    /// trimmed, and a name that is empty after trimming leaves the solution path unchanged.
    /// </summary>
    private static void ASTOverrideXmlSlnPath(object[] pVolatileArgs)
    {
        string targetDirName = null;

        if (null != pVolatileArgs && 1 == pVolatileArgs.Length)
        {
            targetDirName = pVolatileArgs[0].ToString().Trim();
        }
        else
        {
            Logger.ErrorNagWholeLineCustomAssert("Invalid args count for SourceLinksAST:OverrideXmlSlnPath;[path]", true);
            return;
        }

        if (!string.IsNullOrEmpty(targetDirName))
        {
            // Example: argument " Case1 " points the solution file at <sln>\_AST\Case1\test.sln
            // and the solution folder at <sln>\_AST\Case1.
            string targetDir = Path.Combine(GetASTSlnDirPath(), targetDirName);
            SolutionPaths.OverrideSlnDirPath(Path.Combine(targetDir, "test.sln"), targetDir);
        }
    }
    private static void ASTCopyXmlSlnPathToOverridden(object[] pVolatileArgs)
    {
        // Without a prior override the source and destination below would resolve to the same
        // solution folder, so the command stops here.
        if (!SolutionPaths.IsSlnDirPathOverridden())
        {
            Logger.ErrorNagWholeLineCustomAssert("Solution directory is not overridden for AST!", true);
            return;
        }

        // Defaults to read-only when no single argument is given. bool.TryParse sets its output to
        // false on failure, so an argument such as "yes" turns read-only mode off, while "true" or
        // "True" keeps it on.
        bool isReadOnly = true;

        if (null != pVolatileArgs && 1 == pVolatileArgs.Length)
        {
            bool.TryParse(pVolatileArgs[0].ToString(), out isReadOnly);
        }

        // This copies from the original solution folder into the overridden test folder. It
        // needs a prior OverrideXmlSlnPath, which the check above enforces.
        string GetSLNDirPath = SolutionPaths.Instance().GetOriginalSlnDirPath();
        // After an override this is the test folder under _AST; the copy happens only when that
        // folder exists.
        string ASTSLNDirPath = SolutionPaths.Instance().GetSlnDirPath();
        if (Directory.Exists(ASTSLNDirPath))
        {
            // The shared and user SourceLinks folders are copied independently, each only if it
            // exists in the original solution.
            string szSrcXmlSlnPath = Path.Combine(GetSLNDirPath, ".va\\shared\\SourceLinks");
            if (Directory.Exists(szSrcXmlSlnPath))
            {
                string szDstXmlSlnPath = Path.Combine(ASTSLNDirPath, ".va\\shared\\SourceLinks");

                if (!isReadOnly)
                {
                    CopyDirectory(szSrcXmlSlnPath, szDstXmlSlnPath);
                }
                else
                {
                    CopyDirectory(szSrcXmlSlnPath, szDstXmlSlnPath, (FileSystemInfo pInfo) =>
                    {
                        // The callback also sees the destination folders, and folder attributes
                        // are left alone; only copied files are changed.
                        if (pInfo.Attributes.HasFlag(FileAttributes.Directory))
                        {                                
                            return;
                        }
                        if (!pInfo.Attributes.HasFlag(FileAttributes.ReadOnly))
                        {
                            // Copied shared files are marked read-only, which lets a test run
                            // against settings files that cannot be written.
                            pInfo.Attributes |= FileAttributes.ReadOnly;
                        }
                    });
                }
            }

            string szSrcXmlUserPath = Path.Combine(GetSLNDirPath, ".va\\user\\SourceLinks");
            if (Directory.Exists(szSrcXmlUserPath))
            {
                string szDstXmlUserPath = Path.Combine(ASTSLNDirPath, ".va\\user\\SourceLinks");

                if (!isReadOnly)
                {
                    CopyDirectory(szSrcXmlUserPath, szDstXmlUserPath);
                }
                else
                {
                    CopyDirectory(szSrcXmlUserPath, szDstXmlUserPath, (FileSystemInfo pInfo) =>
                    {
                        if (pInfo.Attributes.HasFlag(FileAttributes.Directory))
                        {                                
                            return;
                        }
                        if (pInfo.Attributes.HasFlag(FileAttributes.ReadOnly))
                        {
                            pInfo.Attributes &= ~FileAttributes.ReadOnly;
                        }
                    });
                }
            }
        }
    }
    /// <summary>
    /// Convenience overload that wraps both paths in DirectoryInfo objects; the destination does
    /// not need to exist.
    /// </summary>
    private static void CopyDirectory(string pszSourcePath, string pszDestPath, Action<FileSystemInfo> pfMethod = null)
    {
        CopyDirectory(new DirectoryInfo(pszSourcePath), new DirectoryInfo(pszDestPath), pfMethod);
    }

    private static void CopyDirectory(DirectoryInfo sourceDir, DirectoryInfo destinationDir, Action<FileSystemInfo> pfMethod = null)
    {
        // Create the destination directory
        DirectoryInfo dirInfo = Directory.CreateDirectory(destinationDir.FullName);
        // The callback receives the destination folder itself first, before any file inside it.
        if (null != pfMethod)
        {
            pfMethod(dirInfo);
        }

        // Get the files in the source directory and copy to the destination directory
        foreach (FileInfo file in sourceDir.GetFiles())
        {
            // Existing files in the destination are overwritten; the callback then receives the
            // copy, not the source file.
            FileInfo result = file.CopyTo(Path.Combine(destinationDir.FullName, file.Name), true);
            if (null != pfMethod)
            {
                pfMethod(result);
            }
        }

        {
            // Files are copied before subfolders. Each subfolder reaches the callback twice, once
            // here after it is created and once as the root of the recursive call, since creating
            // a folder that already exists returns it unchanged.
            foreach (DirectoryInfo subDir in sourceDir.GetDirectories())
            {
                DirectoryInfo subDirInfo = destinationDir.CreateSubdirectory(subDir.Name);
                if (null != pfMethod)
                {
                    pfMethod(subDirInfo);
                }

                CopyDirectory(subDir, subDirInfo, pfMethod);
            }
        }
    }

    /// <summary>
    /// Sets or clears the read-only flag on every file under _AST; folders are never touched, and a
    /// missing _AST folder is a no-op.
    /// </summary>
    private static void MakeXmlSlnReadOnly(bool pbReadOnly)
    {
        string szAstDir = GetASTSlnDirPath();
        if (Directory.Exists(szAstDir))
        {
            EditXmlSlnAttrs(szAstDir, pbReadOnly);
        }
    }
    private static void ASTDeleteXmlSlnPath()
    {
        // Read-only flags are cleared first because a recursive DirectoryInfo.Delete fails on
        // read-only files.
        MakeXmlSlnReadOnly(false);

        string szAstDir = GetASTSlnDirPath();
        if (Directory.Exists(szAstDir))
        {
            DirectoryInfo info = new DirectoryInfo(szAstDir);
            // The root folder's own attributes are reset too, since the recursive attribute pass
            // changes files only.
            info.Attributes = FileAttributes.Normal;
            info.Delete(true);
        }
    }
    #endregion //EnableDisableXmlSln

    #region ReadOnlyXmlSln
    /// <summary>
    /// The flag is wrapped in a struct and passed by reference through the recursion; nothing in
    /// the walk changes it, so every level applies the same setting.
    /// </summary>
    private static void EditXmlSlnAttrs(string pszDir, bool pbReadOnly)
    {
        ReadOnlyFlag args = new ReadOnlyFlag();
        args.ReadOnly = pbReadOnly;
        SetXmlSlnAttrsRecursivelyHelper(pszDir, ref args);
    }
    /// <summary>
    /// Walks files before subfolders, depth first, changing one attribute bit per file.
    /// </summary>
    private static void SetXmlSlnAttrsRecursivelyHelper(string pszDir, ref ReadOnlyFlag pRef)
    {
        string[] fileNames = Directory.GetFiles(pszDir);

        foreach (string fileName in fileNames)
        {
            if (pRef.ReadOnly)
            {
                // OR and AND-NOT keep the other attribute bits; Archive becomes Archive|ReadOnly
                // here, and Archive|ReadOnly becomes Archive in the branch below.
                File.SetAttributes(fileName, File.GetAttributes(fileName) | FileAttributes.ReadOnly);
            }
            else
            {
                File.SetAttributes(fileName, File.GetAttributes(fileName) & ~FileAttributes.ReadOnly);
            }
        }

        string[] subDirs = Directory.GetDirectories(pszDir);
        foreach (string subDir in subDirs)
        {
            SetXmlSlnAttrsRecursivelyHelper(subDir, ref pRef);
        }
    }
    struct ReadOnlyFlag
    {
        public bool ReadOnly;                        
    }

    #endregion //ReadOnlyXmlSln

    #region tests
    /// <summary>
    /// Needs exactly one argument, the test category; an empty string runs every test, and any
    /// other value runs only test types whose CategoryAttribute matches it, ignoring case.
    /// </summary>
    private void LocalTests(object[] pVolatileArgs)
    {
        string szTestsCategory = null;
        if ((null != pVolatileArgs) && (1 == pVolatileArgs.Length))
        {
            szTestsCategory = pVolatileArgs[0].ToString();
        }
        else
        {
            Logger.ErrorNagWholeLineCustomAssert("Invalid args count for SourceLinksAST:LocalTests;[Category]", true);
            return;
        }

        if (!string.IsNullOrEmpty(szTestsCategory))
        {
            Logger.ErrorNagWholeLineCustomAssert("Tests category: " + szTestsCategory, true);
        }

        bool bIsFirstTest = true;
        // Tests are found by reflection over this assembly, so any class derived from TestBase is
        // picked up without being registered.
        Type[] types = Assembly.GetExecutingAssembly().GetTypes();
        foreach (Type type in types)
        {
            if (type.IsSubclassOf(typeof(TestBase)))
            {
                if (string.IsNullOrEmpty(szTestsCategory) || HasCategory(type, szTestsCategory, true))
                {
                    // An empty line is logged between tests but not before the first one.
                    if (!bIsFirstTest)
                    {
                        Logger.ErrorNagWholeLineCustomAssert("", true);
                    }
                    else
                    {
                        bIsFirstTest = false;
                    }

                    TestBase obj = null;

                    try
                    {
                        // Each test needs a public parameterless constructor; a failure to
                        // construct is reported as a failed test like an exception from Run.
                        obj = (TestBase)Activator.CreateInstance(type);
                        obj.Run();

                        Logger.ErrorNagWholeLineCustomAssert("Test: " + (GetDisplayName(type) ?? "X") + " - OK", true);
                    }
                    catch (Exception e)
                    {
                        Logger.ErrorNagWholeLineCustomAssert("Test: " + (GetDisplayName(type) ?? "X") + " - **FAILED**", true);

                        // Error details are logged only when the top-level message is non-empty;
                        // inner exceptions are then logged line by line, their prefix growing one
                        // "- " per level. Example: an outer error with two nested inner exceptions
                        // logs the first inner's lines as "- text" and the second's as "- - text".
                        if (!string.IsNullOrEmpty(e.Message))
                        {
                            Logger.ErrorNagWholeLineCustomAssert("<Error>", true);
                            Logger.ErrorNagWholeLineCustomAssert(e.Message, true);

                            string szIndent = "- ";
                            Exception innerEception = e.InnerException;
                            while (null != innerEception)
                            {
                                using (StringReader reader = new StringReader(innerEception.Message))
                                {
                                    string line = reader.ReadLine();
                                    while (null != line)
                                    {                                            
                                        Logger.ErrorNagWholeLineCustomAssert(szIndent + line, true);

                                        line = reader.ReadLine();
                                    }
                                }

                                innerEception = innerEception.InnerException;
                                szIndent += "- ";
                            }
                            Logger.ErrorNagWholeLineCustomAssert("</Error>", true);
                        }
                    }
                    finally
                    {
                        // Runs after success and after failure, so a failing test still shows what
                        // it logged before throwing; nothing is printed when the test logged
                        // nothing or could not be constructed.
                        string szLog = null != obj ? obj.GetLog : null;
                        if (null != szLog)
                        {
                            Logger.ErrorNagWholeLineCustomAssert("<Log>", true);
                            Logger.ErrorNagWholeLineCustomAssert(szLog, true);
                            Logger.ErrorNagWholeLineCustomAssert("</Log>", true);
                        }
                    }
                }
            }
        }
    }    

    /// <summary>
    /// Base for LocalTests cases: a subclass puts its checks in Run, reports failure by throwing,
    /// and records progress through Log or LogInline, which LocalTests reads from GetLog after the
    /// run.
    /// </summary>
    internal abstract class TestBase
    {
        /// <summary>
        /// Built lazily, so it stays null until the first accepted log call, and GetLog then
        /// returns null.
        /// </summary>
        private StringBuilder m_log;

        public abstract void Run();

        /// <summary>
        /// Adds the text as a new line, putting a line break before every entry except the first.
        /// By default the call is ignored unless logging is on; pass false to log always. Null is
        /// recorded as "[Null]" and an empty string as "[Empty]".
        /// </summary>
        protected void Log(string pszText, bool pbOnlyWhenLogging = true)
        {
            if (!pbOnlyWhenLogging || Logger.IsLoggingEnabled())
            {
                if (null == m_log)
                {
                    m_log = new StringBuilder();
                }

                if (m_log.Length > 0)
                {
                    m_log.AppendLine();
                }

                if (null == pszText)
                {
                    m_log.Append("[Null]");
                }
                else if (0 == pszText.Length)
                {
                    m_log.Append("[Empty]");
                }
                else
                {
                    m_log.Append(pszText);
                }
            }
        }

        /// <summary>
        /// Same gate and null/empty markers as Log, but appends to the current line. Example:
        /// Log("a"), LogInline("b"), Log(null) gives "ab", a line break, then "[Null]".
        /// </summary>
        protected void LogInline(string pszText, bool pbOnlyWhenLogging = true)
        {
            if (!pbOnlyWhenLogging || Logger.IsLoggingEnabled())
            {
                if (null == m_log)
                {
                    m_log = new StringBuilder();
                }

                if (null == pszText)
                {
                    m_log.Append("[Null]");
                }
                else if (0 == pszText.Length)
                {
                    m_log.Append("[Empty]");
                }
                else
                {
                    m_log.Append(pszText);
                }
            }
        }

        /// <summary>
        /// Drops the whole buffer, so GetLog returns null again until the next accepted call.
        /// </summary>
        protected void ClearLog()
        {
            if (null != m_log)
            {
                m_log = null;
            }
        }

        public virtual string GetLog
        {
            get { return m_log?.ToString(); }
        }

        protected static bool IsLoggingEnabled
        {
            get { return Logger.IsLoggingEnabled(); }
        }
    }
    #endregion //tests        

    #region Set, Notify, Args
    /// <summary>
    /// Needs exactly three arguments: link name, a LinkSettings member name and the value, which is
    /// passed on as the raw object. An unknown link name does nothing; Enum.TryParse is
    /// case-sensitive here and also accepts numeric strings.
    /// </summary>
    void SetLinkProperty(object[] pVolatileArgs)
    {
        try
        {
            if ((null == pVolatileArgs) || (3 != pVolatileArgs.Length))
            {
                Logger.ErrorNagWholeLineCustomAssert("Invalid args count for SourceLinksAST:SetLinkProperty;[LinkName];[PropertyName];[Value]", true);
                return;
            }

            HwLinkOptions iLink = GetLinkOptionByName(Convert.ToString(pVolatileArgs[0]));
            if (iLink != null)
            {
                string propertyName = Convert.ToString(pVolatileArgs[1]);                    

                LinkSettings linkProperty;
                if (!Enum.TryParse(propertyName, out linkProperty))
                {
                    Logger.ErrorNagWholeLineCustomAssert(string.Format("Unknown Link property name: '{0}'", propertyName), true);
                    return;
                }

                iLink.SetLinkProperty(linkProperty, pVolatileArgs[2]);
            }

        }
        catch (Exception error)
        {
            Logger.ErrorNagWholeLineCustomAssert("SourceLinksAST:SetLinkProperty failed with exception:", true);
            Logger.ErrorNagWholeLineCustomAssert(error.ToString(), true);
        }
    }
    /// <summary>
    /// Writes to the debug channel, not the error channel the other handlers use. With only a link
    /// name it logs every LinkSettings value of that link; with more arguments it logs just the
    /// named properties, reporting and skipping unknown names.
    /// </summary>
    void LogLinkProperties(object[] pVolatileArgs)
    {
        try
        {
            if ((null == pVolatileArgs) || (1 > pVolatileArgs.Length))
            {
                Logger.DebugHandleMsgFast("Invalid args count for SourceLinksAST:LogLinkProperties;[LinkName];[<opt>Property1];...;[<opt>PropertyN]");
                return;
            }

            HwLinkOptions iLink = GetLinkOptionByName(Convert.ToString(pVolatileArgs[0]));
            if (iLink != null)
            {
                if (1 == pVolatileArgs.Length)
                {
                    // Enum.GetValues yields one entry per declared member, so members that share a
                    // numeric value are logged once each.
                    foreach (object enumValue in Enum.GetValues(typeof(LinkSettings)))
                    {
                        if (enumValue is LinkSettings linkProperty)
                        {
                            Logger.DebugHandleMsgFast(iLink.GetLinkPropertyValue(linkProperty, null));
                        }
                    }
                }
                else
                {
                    for (int i = 1; i < pVolatileArgs.Length; i++)
                    {
                        string propertyName = Convert.ToString(pVolatileArgs[i]);
                        LinkSettings linkProperty;
                        if (!Enum.TryParse(propertyName, out linkProperty))
                        {
                            Logger.DebugHandleMsgFast(string.Format("Unknown Link property name: '{0}'", propertyName));
                            continue;
                        }

                        Logger.DebugHandleMsgFast(iLink.GetLinkPropertyValue(linkProperty, null));
                    }
                }
            }
        }
        catch (Exception error)
        {
            Logger.DebugHandleMsgFast("SourceLinksAST:LogLinkProperties failed with exception:");
            Logger.DebugHandleMsgFast(error.ToString());
        }
    }

    /// <summary>
    /// Needs exactly three arguments: link name, plugin name and a PluginFlags member name. An
    /// unknown link or an empty plugin name does nothing, and an invalid flags name makes
    /// Enum.Parse throw, which the catch below logs.
    /// </summary>
    void LoadPlugin(object[] pVolatileArgs)
    {
        try
        {
            if ((null == pVolatileArgs) || (3 != pVolatileArgs.Length))
            {
                Logger.ErrorNagWholeLineCustomAssert("Invalid args count for SourceLinksAST:LoadPlugin;[LinkName];[PluginName];[PluginFlags]", true);
                return;
            }

            string szLinkName = Convert.ToString(pVolatileArgs[0]);

            HwLinkOptions opLink = null;
            // Same first-match, case-sensitive search as GetLinkOptionByName.
            foreach (HwLinkOptions opt in Logger.Options.AllLinksCopy)
            {
                if (null == opt)
                {
                    continue;
                }

                if (opt.Name.Equals(szLinkName))
                {
                    opLink = opt;
                    break;
                }
            }

            if (null != opLink)
            {
                string szPluginName = Convert.ToString(pVolatileArgs[1]);
                if (!string.IsNullOrEmpty(szPluginName))
                {
                    PluginFlags flags = (PluginFlags)Enum.Parse(typeof(PluginFlags), Convert.ToString(pVolatileArgs[2]));

                    PluginFactory iPluginFactory = null;
                    // The factory is built inside one scope and installed inside another with a
                    // different first argument; each scope is disposed before the next step
                    // starts.
                    using (IDisposable iForceNormalRegex = PluginFactory.CreateScope(true, null))
                    {
                        iPluginFactory = new PluginFactory(szPluginName, flags, PluginFactory.PluginKind.SendToDebugger);
                    }

                    using (IDisposable iForceNormalRegex = PluginFactory.CreateScope(false, null))
                    {
                        Logger.InstallPluginFactory(iPluginFactory, null);
                    }

                    // The link gets the resolved plugin name before the named test case runs, so a
                    // test case that edits the link's options applies to the updated link.
                    opLink.PluginName = PluginNameResolver.GetPluginName(szPluginName, null);
                    PluginTestCases.ApplyPluginTest(szPluginName, iPluginFactory, opLink);

                    Logger.ErrorNagWholeLineCustomAssert(string.Format("Loaded plugin '{0}' with flags '{1}' to link '{2}'", szPluginName, flags, szLinkName), true);
                }
            }
        }
        catch (Exception error)
        {
            Logger.ErrorNagWholeLineCustomAssert("SourceLinksAST:LoadPlugin failed with exception:", true);
            Logger.ErrorNagWholeLineCustomAssert(error.ToString(), true);
        }
    }
    /// <summary>
    /// The only notification is "Logging", which needs exactly two arguments; the value goes
    /// through Convert.ToBoolean, so a string argument must read True or False in any letter case.
    /// </summary>
    void Notify(object[] pVolatileArgs)
    {
        if ((null == pVolatileArgs) || (1 > pVolatileArgs.Length))
        {
            Logger.ErrorNagWholeLineCustomAssert("Invalid args count for SourceLinksAST:Notify;[Name];[Opt. Value1];...;[Opt. ValueN]", true);
            return;
        }

        string szLogProperty = Convert.ToString(pVolatileArgs[0]);
        if ("Logging" == szLogProperty)
        {
            if (2 == pVolatileArgs.Length)
            {
                Logger.SetLogging(Convert.ToBoolean(pVolatileArgs[1]));
            }
            else
            {
                Logger.ErrorNagWholeLineCustomAssert("Invalid args count for SourceLinksAST:Notify;Logging;[True/False]", true);
            }
        }
        else
        {
            Logger.ErrorNagWholeLineCustomAssert(string.Format("Unknown SourceLinksAST invoker notification: '{0}'", szLogProperty), true);
        }
    }
    /// <summary>
    /// Needs at least two arguments, but each known property then demands exactly two, so extra
    /// values are reported rather than ignored.
    /// </summary>
    void Set(object[] pVolatileArgs)
    {
        if ((null == pVolatileArgs) || (2 > pVolatileArgs.Length))
        {
            Logger.ErrorNagWholeLineCustomAssert("Invalid args count for SourceLinksAST:Set;[Name];[Value1];...;[ValueN]", true);
            return;
        }

        string szSetProperty = Convert.ToString(pVolatileArgs[0]);
        switch (szSetProperty)
        {
            case "EnableInPlainText":
                if (2 == pVolatileArgs.Length)
                {
                    Logger.Options.EnableInPlainText = Convert.ToBoolean(pVolatileArgs[1]);
                }
                else
                {
                    Logger.ErrorNagWholeLineCustomAssert("Invalid args count for SourceLinksAST:Set;EnableInPlainText;[True/False]", true);
                }
                break;

            case "MouseAction":
                if (2 == pVolatileArgs.Length)
                {
                    try
                    {
                        // The mouse action name is parsed case-sensitively; a bad name is caught
                        // and only the exception message is logged, leaving the current setting
                        // unchanged.
                        Logger.Options.MouseAction = (HwMouseAction)Enum.Parse(typeof(HwMouseAction), Convert.ToString(pVolatileArgs[1]));
                    }
                    catch (Exception error)
                    {
                        Logger.ErrorNagWholeLineCustomAssert(error.Message, true);
                    }
                }
                else
                {
                    Logger.ErrorNagWholeLineCustomAssert("Invalid args count for SourceLinksAST:Set;MouseAction;[DoubleClick/CtrlClick/AltClick]", true);
                }
                break;

            default:
                Logger.ErrorNagWholeLineCustomAssert(string.Format("Unknown SourceLinksAST invoker property: '{0}'", szSetProperty), true);
                break;
        }
    }
    /// <summary>
    /// Echoes each argument on its own line through Convert.ToString, which turns a null argument
    /// into an empty line.
    /// </summary>
    void LogArgs(object[] pVolatileArgs)
    {
        foreach (object arg in pVolatileArgs)
        {
            Logger.ErrorNagWholeLineCustomAssert(Convert.ToString(arg), true);
        }
    }

    /// <summary>
    /// Returns without a message when no tag source is active, before the arguments are even
    /// checked. Otherwise it registers a one-shot callback, so links are logged when the tag source
    /// next reports changed tags, not at the time of the call.
    /// </summary>
    void LogLinks(object[] pVolatileArgs)
    {
        TagSource tagSource = TagSource.GetActive();
        if (null == tagSource)
        {
            return;
        }

        if ((null == pVolatileArgs) || (2 > pVolatileArgs.Length))
        {
            Logger.ErrorNagWholeLineCustomAssert("Invalid args count for SourceLinksAST:LogLinks;[StartLine];[EndLine]", true);
            return;
        }

        // The range is half-open, so start 10 and end 12 log links on lines 10 and 11 only.
        int startLine = Convert.ToInt32(pVolatileArgs[0]);
        // Both bounds are captured by the callback below, so they keep the values given in this
        // call.
        int endLine = Convert.ToInt32(pVolatileArgs[1]);

        tagSource.SetTagsChangedCallback(OnTagsChanged);

        // Clearing the callback in finally makes it run for one batch of tags only, even when
        // logging a tag throws; the next LogLinks call must register it again.
        void OnTagsChanged(IEnumerable<ITagSpan<MarkerTag>> tags)
        {                    
            try
            {
                if (null == tags)
                {
                    return;
                }

                foreach (ITagSpan<MarkerTag> tagSpan in tags)
                {
                    MarkerContext context = tagSpan.Tag.Context();
                    if (context == null)
                    {
                        continue;
                    }
                    // Tags without a marker context are skipped, and the line test uses the
                    // context's own line number.
                    if ((context.Line >= startLine) && (context.Line < endLine))
                    {
                        Logger.ErrorNagWholeLineCustomAssert(PluginFactory.Clean(context.ToString()), true);
                    }
                }
            }
            finally
            {
                tagSource.SetTagsChangedCallback(null);
            }
        }
    }
    #endregion //Set, Notify, Args
}
//================================================================================================ AstInvoker



//################################################################################################################################################# PluginTestCases
internal class PluginTestCases
{
    #region FactoriesSetter

    /// <summary>
    /// Sets a bitmap callback that returns the first half of the XAML built from the heading and
    /// text markup, so every call hands back markup cut off partway through.
    /// </summary>
    private static void PluginBitmapCallbackBadXAML(PluginFactory lpInvoker)
    {
        Logger.DebugHandleMsgVerbose(true);

        string description =
        "<H1>HEADER1</H1><BR/>" +
        "<H2>HEADER2</H2><BR/>" +
        "<H3>HEADER3</H3><BR/>" +
        "<H4>HEADER4</H4><BR/>" +
        "<H5>HEADER5</H5><BR/>" +
        "<H6>HEADER6</H6><BR/>" +
        "<B>BOLD</B><BR/>" +
        "<STRONG>STRONG</STRONG><BR/>" +
        "<I>ITALIC</I><BR/>" +
        "<EM>EMPHASIZED</EM><BR/>" +
        "<U>UNDERLINED</U><BR/>" +
        "<DEL>DELETED</DEL><BR/>" +
        "<INS>INSERTED</INS><BR/>" +
        "<S>STRIKETHROUGH</S>";
        string xaml = PluginUtils.WrapMarkupInXAML(description);

        lpInvoker.BitmapCallback = (context) =>
        {
            return xaml.Substring(0, xaml.Length / 2);
        };
    }
    /// <summary>
    /// An unbalanced "(" is not a valid .NET regular expression, so the link is left with a pattern
    /// that cannot be compiled.
    /// </summary>
    private static void PluginBitmapCallbackBadRegex(HwLinkOptions pLinkOptions)
    {
        Logger.DebugHandleMsgVerbose(true);

        pLinkOptions.PluginRegex = "(";
    }

    /// <summary>
    /// The second assignment replaces the first, so the pattern left in place captures into a group
    /// named xxxxx and has no group called Value.
    /// </summary>
    private static void PluginBitmapCallbackRegexWithoutValue(HwLinkOptions pLinkOptions)
    {
        Logger.DebugHandleMsgVerbose(true);

        pLinkOptions.PluginRegex = @"(case|bug)[:=\s]+(?<Value>\w+)";
        pLinkOptions.PluginRegex = @"(case|bug)[:=\s]+(?<xxxxx>\w+)";
    }

    /// <summary>
    /// Only three plugin names set up a test case; any other name leaves the factory and link
    /// options unchanged after LoadPlugin.
    /// </summary>
    internal static void ApplyPluginTest(string pszPluginName, PluginFactory pFactory, HwLinkOptions pLinkOptions)
    {
        switch (pszPluginName)
        {
            case "BadXAML":
                PluginBitmapCallbackBadXAML(pFactory);
                break;

            case "BadRegex":
                PluginBitmapCallbackBadRegex(pLinkOptions);
                break;

            case "RegexWithoutValue":
                PluginBitmapCallbackRegexWithoutValue(pLinkOptions);
                break;
        }
    }

    #endregion //FactoriesSetter        
}
//================================================================================================ PluginTestCases
