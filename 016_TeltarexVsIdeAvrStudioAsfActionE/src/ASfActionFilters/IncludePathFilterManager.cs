/*
 * Decides whether an include folder is already present in a project's include path settings across
 * its build configurations. IsFolderPathInIncludePathSettings checks each configuration in turn,
 * marshalling each check onto the WPF application dispatcher, and combines the per-configuration
 * answers with the All or Any rule. The check itself compares the folder against the include lists
 * of the C compiler and assembler, and of the preprocessing assembler for the Avr32Gcc toolchain.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASfActionFilters
{
    #region using statements
    using Teltarex.Studio.Extensibility.Toolchain;
    using Teltarex.VsIde.AvrStudio.Project.Management;
    using Teltarex.VsIde.AvrStudio.Utils;
    using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Threading;
    #endregion

    internal static class IncludePathFilterManager
    {
        /// <summary>
        /// Whether the include path is set in every configuration of the project (All) or in at
        /// least one (Any). The reason tells that the path is already present, or that it is not.
        /// </summary>
        public static bool IsFolderPathInIncludePathSettings(string includeFolderPath, EnvDTE.Project project, IncludePathFilterType filterType, out string reason)
        {
            var projectNode = (AvrProjectNode)project.Object;
            bool is32BitToolchain = ProjectUtilities.GetToolchain(projectNode.GetProjectProperty("ToolchainName")) == "Avr32Gcc";
            var results = new List<bool>();
            foreach (var config in projectNode.ConfigurationManager.ProjectConfigurations)
            {
                results.Add(DoesConfigurationContainIncludeFolderPath((AvrProjectConfigProperties)config.ConfigurationProperties, includeFolderPath, is32BitToolchain));
            }
            // A project with no configurations gives false under both rules. Example: results
            // [true, false] give false under All and true under Any.
            bool isInSettings = results.Count > 0 && (filterType == IncludePathFilterType.All ? results.TrueForAll(r => r) : results.Contains(true));
            // The reason is filled either way, with the path and the
            // "compiler.directories.IncludePaths" setting name as format arguments.
            reason = string.Format(isInSettings ? Resources.IncludeFolderPathAlreadyPresentCannotAdd : Resources.IncludePathNotPresentCannotRemove, includeFolderPath, "compiler.directories.IncludePaths");
            return isInSettings;
        }

        private static bool DoesConfigurationContainIncludeFolderPath(AvrProjectConfigProperties config, string includeFolderPath, bool is32BitToolchain)
        {
            bool containsInclude = false;
            // Invoke runs the check synchronously on the dispatcher's thread and waits for it. If
            // there is no dispatcher, the configuration counts as not containing the path.
            if (Application.Current.Dispatcher != null)
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    containsInclude = ExecuteIncludeFolderPathCheckInDispatcher(config, includeFolderPath, is32BitToolchain);
                }));
            }
            return containsInclude;
        }

        private static bool ExecuteIncludeFolderPathCheckInDispatcher(AvrProjectConfigProperties config, string includeFolderPath, bool is32BitToolchain)
        {
            ProjectToolchainOptions toolchainOptions = config.ToolchainOptions;
            // Starts true and is cleared by any checked section lacking the path, so a
            // configuration with none of these sections counts as containing it.
            bool containsInclude = true;
            IList<string> includePaths = null;
            if (toolchainOptions.CCompiler != null)
            {
                includePaths = toolchainOptions.CCompiler.IncludePaths;
                if (!DirectoryHelper.DirectoryPathInList(includeFolderPath, includePaths))
                {
                    containsInclude = false;
                }
            }
            if (toolchainOptions.Assembler != null)
            {
                includePaths = toolchainOptions.Assembler.IncludePaths;
                if (!DirectoryHelper.DirectoryPathInList(includeFolderPath, includePaths))
                {
                    containsInclude = false;
                }
            }
            if (is32BitToolchain && toolchainOptions.PreprocessingAssembler != null)
            {
                includePaths = toolchainOptions.PreprocessingAssembler.IncludePaths;
                // An empty preprocessing assembler list is not held against the configuration,
                // unlike the C compiler and assembler lists.
                if (includePaths.Count > 0 && !DirectoryHelper.DirectoryPathInList(includeFolderPath, includePaths))
                {
                    containsInclude = false;
                }
            }
            return containsInclude;
        }

        private delegate bool FilterFunc<out TSource>(Func<TSource, bool> predicate);
    }
}
