/*
 * Loads an example project's data from a project generator into this builder's collections, at
 * most once per successful call. It stores the generator and header template and calls
 * GetProjectData. It then loads the framework config and reads each export kind in a fixed order.
 * Compiler libraries, include paths and defines go into lists. Linker scripts, distribute files,
 * headers, compile files, assemblies, C sources and user libraries go into dictionaries keyed by
 * path, each value built by GetImportFileInfo. An error shows a message box and leaves whatever
 * was loaded so far.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement;
using Teltarex.VsIde.AvrStudio.Asf.Common;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration
{
	public partial class ExampleProjectActionBuilder
	{

		/// <summary>
		/// This method is called when example project is added in solution. It popultes the Actions Lists with files to be added and build settings to be modified.
		/// </summary>
		/// <param name="projectGenerator">Reference to ProjectGenerator interface provided in Teltarex.Studio.Services.Generation.ProjectGenerator namespace</param>
		public void LoadProjectData(IProjectGenerator projectGenerator, string asfHeaderTemplate)
		{
            // Repeat calls do nothing once loading has run. The flag is set only at the end, so a
            // call with a null generator leaves it unset and a later call can still load.
            if (_isProjectDataLoaded)
            {
                return;
            }

			if (projectGenerator == null)
			{
				return;
			}

			_projectGenerator = projectGenerator;
            _asfHeaderTemplate = asfHeaderTemplate;
			// Its return value is not used; it is called before any export is read.
			_projectGenerator.GetProjectData();

            LoadFrameworkConfig();

			try
			{
				dynamic exportedData = null;
				exportedData = _projectGenerator.GetBuildFromExport(BuildType.BuildCompilerLibrary);
				foreach (var data in exportedData)
				{
					if (data != null && !string.IsNullOrEmpty(data))
					{
						CompilerLibraries.Add(data);
					}
				}

				// Linker scripts and distribute files share the DistributeFiles dictionary, so a
				// later export with the same key overwrites an earlier entry.
				exportedData = _projectGenerator.GetBuildFromExport(BuildType.BuildLinkerScript);
				foreach (var data in exportedData)
				{
					if (data != null && !string.IsNullOrEmpty(data))
					{
						DistributeFiles[data.ToString()] = GetImportFileInfo(exportedData[data]);
					}
				}

				exportedData = _projectGenerator.GetBuildFromExport(BuildType.BuildDistributeFile);
				foreach (var data in exportedData)
				{
					if (data != null && !string.IsNullOrEmpty(data))
					{
						DistributeFiles[data.ToString()] = GetImportFileInfo(exportedData[data]);
					}
				}

                // The user distribute file export has its own try block, so if it fails the
                // remaining exports are still read.
                try
                {
                    exportedData = _projectGenerator.GetBuildFromExport(BuildType.BuildDistributeUserFile);
                    foreach (var data in exportedData)
                    {
                        if (data != null && !string.IsNullOrEmpty(data))
                        {
                            DistributeFiles[data.ToString()] = GetImportFileInfo(exportedData[data]);
                        }
                    }
                }
                catch {} // attempt to get, fail silently

				exportedData = _projectGenerator.GetBuildFromExport(BuildType.BuildHeader);
				foreach (var data in exportedData)
				{
					if (data != null && !string.IsNullOrEmpty(data))
					{
                        ImportFileInfo importFileInfo = GetImportFileInfo(exportedData[data]);
						BuildHeaders[data.ToString()] = importFileInfo;
						// For a custom distribution project that adds files as links, the
						// directory of a config header's element at index 2 is added to Include
						// once, with duplicates skipped.
						if (_isCustomDistributionProject && GlobalCanAddAsLink && IsConfigHeader(data) && exportedData[data][2] != null && !Include.Contains(Path.GetDirectoryName(exportedData[data][2])))
						{
							Include.Add(Path.GetDirectoryName(exportedData[data][2]));
						}
					}
				}

				exportedData = _projectGenerator.GetCompileFiles();
				foreach (var data in exportedData)
				{
					// A compile file key that is not a string holds a nested path-to-info
					// collection, which is flattened into CompilerFiles.
					if (!(data is string))
					{
						foreach (var filePath in exportedData[data])
						{
							if (!string.IsNullOrEmpty(filePath))
							{
								CompilerFiles[filePath.ToString()] = GetImportFileInfo(exportedData[data][filePath]);
							}
						}
						continue;
					}
					if (data != null && !string.IsNullOrEmpty(data))
					{
						CompilerFiles[data.ToString()] = GetImportFileInfo(exportedData[data]);
					}
				}

				exportedData = _projectGenerator.GetBuildFromExport(BuildType.BuildInclude);
				foreach (var data in exportedData)
				{
					if (data != null && !string.IsNullOrEmpty(data))
					{
						Include.Add(data);
					}
				}

				exportedData = _projectGenerator.GetBuildFromExport(BuildType.BuildAssembly);
				foreach (var data in exportedData)
				{
					if (data != null && !string.IsNullOrEmpty(data))
					{
						BuildAssemblies[data.ToString()] = GetImportFileInfo(exportedData[data]);
					}
				}

				exportedData = _projectGenerator.GetBuildFromExport(BuildType.BuildC);
				foreach (var data in exportedData)
				{
					if (data != null && !string.IsNullOrEmpty(data))
					{
						CSource[data.ToString()] = GetImportFileInfo(exportedData[data]);
					}
				}

				exportedData = _projectGenerator.GetBuildFromExport(BuildType.BuildDefine);
				foreach (var data in exportedData)
				{
					// Non-empty items pair up as name=value. For example, items "A", "1", "B" give
					// "A=1", and the leftover "B" is added alone after the loop.
					List<string> defineArray = new List<string>();
					foreach (var define in data)
					{
						if (define != null && !string.IsNullOrEmpty(define))
						{
							defineArray.Add(define);
						}

						if (defineArray.Count == 2 /*size of define*/)
						{
							Defines.Add(defineArray[0] + "=" + defineArray[1]);
							defineArray.Clear();
						}
					}
					defineArray.ForEach(Defines.Add); // add defines w/o a value like _DEBUG_ASSERT_ON, defines with a value add as (_DEBUG_ASSERT_ON=1)
				}
				exportedData = _projectGenerator.GetBuildFromExport(BuildType.BuildUserLibrary);
				foreach (var data in exportedData)
				{
					if (data != null && !string.IsNullOrEmpty(data))
					{
						UserLibraries[data.ToString()] = GetImportFileInfo(exportedData[data]);
					}
				}
			}
			catch (Exception e)
			{
				// An exception here ends loading of all exports that follow, while entries already
				// added stay in the collections.
				MessageBox.Show("Error during loading example project data " + e.Message);
			}
            // The flag is set even after an error, so partial data is never reloaded by a later
            // call.
            _isProjectDataLoaded = true;
		}
    }

}
