namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASfActionFilters
{
    #region using statements
    using Teltarex.Studio.Extensibility.Toolchain;
    using Teltarex.VsIde.AvrStudio.Project.Management;
    using Teltarex.VsIde.AvrStudio.Utils;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Threading;
    #endregion

    internal static class IncludePathFilterManager
    {
        /// <summary>
        /// Reads project settings on the WPF dispatcher thread and blocks until the check finishes.
        /// With no dispatcher it reports false.
        /// </summary>
        private static bool DoesConfigurationContainIncludeFolderPath(AvrProjectConfigProperties config, string includeFolderPath, bool is32BitToolchain)
        {
            bool containsInclude = false;
            if (Application.Current.Dispatcher != null)
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    containsInclude = ExecuteIncludeFolderPathCheckInDispatcher(config, includeFolderPath, is32BitToolchain);
                }));
            }
            return containsInclude;
        }

        /// <summary>
        /// Starts as true and fails if any present tool lacks the path. A tool whose options are
        /// null is ignored, so with no tools it returns true.
        /// </summary>
        private static bool ExecuteIncludeFolderPathCheckInDispatcher(AvrProjectConfigProperties config, string includeFolderPath, bool is32BitToolchain)
        {
            ProjectToolchainOptions toolchainOptions = config.ToolchainOptions;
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
            // The preprocessing assembler is only checked for 32-bit toolchains. An empty include
            // list there counts as a pass.
            if (is32BitToolchain && toolchainOptions.PreprocessingAssembler != null)
            {
                includePaths = toolchainOptions.PreprocessingAssembler.IncludePaths;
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
