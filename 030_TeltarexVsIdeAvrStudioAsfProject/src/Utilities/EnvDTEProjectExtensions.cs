/*
 * Extension methods that let EnvDTE.Project callers reach AVR and ASF project data. Most of them
 * cast the project's Object to AvrProjectNode, wrap it in a new AsfProject and forward the call.
 * The device and toolchain lookups check the type first and return an empty string when it does
 * not match. HasAsfContent logs errors and swallows them. ContainsBoardIncludeFile searches the
 * project item tree recursively by file name.
 */
using System;
using System.Windows;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Teltarex.VsIde.AvrStudio.Utils;
using EnvDTE;
using Microsoft.VisualStudio.Project;

namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities
{
    public static class EnvDTEProjectExtensions
    {
        public static AsfDistribution GetAsfDistribution(this EnvDTE.Project project, string extensionId)
        {
            return project.GetProject().GetAsfDistribution(extensionId);
        }

        public static AsfDistribution GetAsfDistribution(this EnvDTE.Project project, string version, string extensionId)
        {
            return project.GetProject().GetAsfDistribution(version, extensionId);
        }

        public static string GetAppBuilderFrameworkConfigXml(this EnvDTE.Project project)
        {
            return project.GetProject().GetAppBuilderFrameworkConfigXml();
        }

        public static string GetAsfVersion(this EnvDTE.Project project)
        {
            return project.GetProject().GetAsfVersionText();
        }

        public static void SetAppBuilderFrameworkConfigXml(this EnvDTE.Project project, string xmlString)
        {
            project.GetProject().SetAppBuilderFrameworkConfigXml(xmlString);
        }

        public static ProjectFrameworkConfig GetProjectFrameworkConfig(this EnvDTE.Project project)
        {
            return project.GetProject().GetProjectFrameworkConfig();
        }

        public static void SetAsfVersion(this EnvDTE.Project project, string version)
        {
            project.GetProject().SetAsfVersionText(version);
        }

        public static AsfProject GetProject(this EnvDTE.Project project)
        {
            // Direct cast, so a project whose Object is another type throws InvalidCastException.
            // A new wrapper is built on every call, so callers share no state through it.
            return new AsfProject((AvrProjectNode) project.Object);
        }

        public static bool HasAsfContent(this EnvDTE.Project project)
        {
            try
            {
                // Any exception while reading the config, including the cast failing for a non-AVR
                // project, is logged at Debug level and reported as no ASF content.
                var projectFrameworkConfig = GetProjectFrameworkConfig(project);
                if (projectFrameworkConfig != null)
                {
                    // A config with zero selected options counts as having no ASF content.
                    if (projectFrameworkConfig.SelectedOptions.Count > 0)
                        return true;
                }
            }
            catch (Exception e)
            {
                Logger.LogMessage(
                    MessageCategory.Debug,
                    String.Format(Properties.Resources.CouldNotReadFromFrameworkConfigurationData, project.Name), e);
            }

            return false;
        }

        public static bool IsProjectUnloaded(this EnvDTE.Project project)
        {
            // will return true from EnvDTE if the project is no longer valid (e.g unloaded, not available ...)
            return project.Object == null
                   || project.DTE == null
                   || project.UniqueName == null;
        }

        public static bool ContainsBoardDefinition(this EnvDTE.Project project)
        {
            return project.GetProject().ContainsBoardDefinition();
        }

        public static bool IsFdkProject(this EnvDTE.Project project)
        {
            return project.GetProject().IsFdkProject();
        }

        public static bool ContainsBoardIncludeFile(this EnvDTE.Project project)
        {
            // Accumulator passed by ref through the recursive helper so that the search can stop
            // at the first match found at any depth.
            bool settings = false;

            if (project.ProjectItems != null)
            {
                ContainsBoardIncludeFile(project.ProjectItems, ref settings);
            }

            return settings;
        }

        public static string GetDeviceName(this EnvDTE.Project project)
        {
            // A null project, or one that is not an AVR project, gives an empty string instead of
            // throwing.
            if ((project != null) && (project.Object != null) && (project.Object is AvrProjectNode))
            {
                return (project.Object as AvrProjectNode).GetProjectPropertyDispatch("avrdevice");
            }

            return string.Empty;
        }

        public static string GetProjectPropertyDispatch(this AvrProjectNode projectNode, string propertyName)
        {
            var result = string.Empty;

            // The property read runs on the WPF application's dispatcher thread, and Invoke blocks
            // until it finishes; without a dispatcher the result stays empty.
            if (Application.Current.Dispatcher != null)
            {
                Application.Current.Dispatcher.Invoke(
                    new Action(() => { result = projectNode.GetProjectProperty(propertyName); }));
            }

            return result;
        }

        public static string GetToolchain(this EnvDTE.Project project)
        {
            if ((project != null) && (project.Object != null) && (project.Object is AvrProjectNode))
            {
                // The raw ToolchainName property is passed to ProjectUtilities.GetToolchain, which
                // produces the returned value.
                return
                    ProjectUtilities.GetToolchain(
                        (project.Object as AvrProjectNode).GetProjectPropertyDispatch("ToolchainName"));
            }

            return string.Empty;
        }

        public static string GetToolchainType(this EnvDTE.Project project)
        {
            if ((project != null) && (project.Object != null) && (project.Object is AvrProjectNode))
            {
                var projectNode = project.Object as AvrProjectNode;

                // Unlike GetToolchain and GetDeviceName, these reads call GetProjectProperty on
                // the calling thread rather than through the dispatcher.
                var toolchainName = projectNode.GetProjectProperty("ToolchainName");
                var service = ATServiceProvider.ToolchainService;

                if (service != null)
                {
                    var toolchainFlavor = projectNode.GetProjectProperty("ToolchainFlavour");

                    // An empty flavour, a missing service or an unknown toolchain all give an
                    // empty string rather than a type.
                    if (!String.IsNullOrEmpty(toolchainFlavor))
                    {
                        var tc = service.GetToolchain(toolchainName, toolchainFlavor);

                        if (tc != null)
                            return tc.Info.ToolchainType;
                    }
                }
            }

            return string.Empty;
        }

        private static void ContainsBoardIncludeFile(ProjectItems projectItems, ref bool boardIncludeFound)
        {
            // early return if it is found
            if (boardIncludeFound == true)
                return;

            if (projectItems != null)
            {
                // EnvDTE collections are 1-based, so the index runs from 1 to Count inclusive.
                for (int index = 1; index <= projectItems.Count; index++)
                {
                    var item = projectItems.Item(index);

                    // Case-insensitive whole-name comparison, so "Board.H" matches but "myboard.h"
                    // does not.
                    if (String.Compare(item.Name, "board.h", true) == 0
                        || String.Compare(item.Name, "conf_board.h", true) == 0)
                    {
                        boardIncludeFound = true;
                        return;
                    }

                    if (item.ProjectItems != null)
                    {
                        // Descends depth-first into items that have children; the check after the
                        // call stops the outer loop as soon as a nested match sets the flag.
                        ContainsBoardIncludeFile(item.ProjectItems, ref boardIncludeFound);

                        if (boardIncludeFound)
                            return;
                    }
                }
            }
        }
    }
}
