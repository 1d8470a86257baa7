using EnvDTE80;
using System;
using System.ComponentModel.Design;
using System.IO;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Acme.Utils
{
    /// <summary>
    /// Acme utility class that deals with ACME project related helper methods.
    /// </summary>
    public static class AcmeProjectUtils
    {
        #region -- Private Member Variables --
        /// <summary>
        /// Stays null until SetServiceProvider is called, and the lookups below then find no DTE
        /// and return no project.
        /// </summary>
        private static IServiceProvider _serviceProvider = null;
        #endregion

        /// <summary>
        /// Sets the service provider used to reach the DTE.
        /// </summary>
        /// <param name="provider"></param>
        public static void SetServiceProvider(IServiceProvider provider)
        {
            _serviceProvider = provider;
        }

        /// <summary>
        /// Gets the selected project 
        /// </summary>
        /// <returns></returns>
        public static AcmeProject GetSelectedProject()
        {
            // This can wrap a null project, so callers should check IsACMEProject before using it.
            return new AcmeProject(GetFirstSelectedProject());
        }

        /// <summary>
        /// Attempts to identify the project the user wishes to operate on.
        /// This could be either to the project selected in the solution explorer or 
        /// the first project of the solution.
        /// </summary>
        /// <remarks>It is not guaranteed that this return anything at all</remarks>
        /// <returns></returns>
        public static EnvDTE.Project GetFirstSelectedProject()
        {
            EnvDTE.Project rc = null;

            // The null-conditional call allows the provider to be unset or the service to be
            // absent.
            DTE2 dte2 = _serviceProvider?.GetService(typeof(EnvDTE.DTE)) as DTE2;
            if (dte2 != null &&
                dte2.SelectedItems != null && dte2.SelectedItems.Count > 0)
            {
                // EnvDTE collections are 1-based, so Item(1) is the first selected item.
                EnvDTE.SelectedItem selItem = dte2.SelectedItems.Item(1);
                if (selItem?.Project != null)
                {
                    rc = selItem.Project;
                }
                else
                {
                    // just impose the first project found
                    foreach (EnvDTE.Project project in dte2.Solution.Projects)
                    {
                        // Returns the first project of the solution, and an empty solution returns
                        // null.
                        return project;
                    }
                }
            }
            return (rc);
        }


        public static AcmeProject GetProjectContainingSelectedItem()
        {
            EnvDTE.Project selectedProj = null;

            DTE2 dte2 = _serviceProvider?.GetService(typeof(EnvDTE.DTE)) as DTE2;
            if (dte2 != null &&
                dte2.SelectedItems != null && dte2.SelectedItems.Count > 0)
            {
                EnvDTE.SelectedItem selItem = dte2.SelectedItems.Item(1);
                if (selItem?.Project != null)
                {
                    selectedProj = selItem.Project;
                }
                else
                {
                    // When the selection has no project, the project is found by checking whether
                    // the item's first file lies under the project's directory.
                    foreach (EnvDTE.Project proj in dte2.Solution.Projects)
                    {
                        try
                        {
                            string projDir = Path.GetDirectoryName(proj.FullName);
                            // The trailing separator keeps a directory such as "Proj" from
                            // matching "Proj2". An entry without a full name, such as a solution
                            // folder, or an item without a ProjectItem or file names throws, and
                            // that entry is skipped.
                            if (selItem.ProjectItem.FileNames[1].Contains(projDir + "\\"))
                            {
                                selectedProj = proj;
                                break;
                            }  
                        }
                        catch
                        {

                        }
                    }
                }
            }
            // Always returns a wrapper, whose project is null when nothing matched.
            return new AcmeProject(selectedProj);
        }
    }

}
