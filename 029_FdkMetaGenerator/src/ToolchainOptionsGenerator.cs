/*
 * Collects a project's toolchain data into a ProjectInfo and drives ToolchainOptionsElementBuilder
 * to produce element lists. Each Generate method creates a fresh builder, so lists from separate
 * calls never mix.
 */
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Fdk.DataProvider.DataModel.AsfXml;
using System.Collections.Generic;
namespace Fdk.MetaGenerator
{
	/// <summary>
	/// Carries the five values that the builder's constructor reads. That constructor rejects a
	/// null Toolchain or ToolchainOptions and an empty ToolchainName or OutputDirectory.
	/// </summary>
	public class ProjectInfo
	{
		public IToolchain Toolchain
		{
			get;
			set;
		}

		public ProjectToolchainOptions ToolchainOptions
		{
			get;
			set;
		}

		public string ToolchainName
		{
			get;
			set;
		}

		public string OutputDirectory
		{
			get;
			set;
		}

		public ProjectFrameworkConfig ProjectFrameworkConfig
		{
			get;
			set;
		}
	}
	class ToolchainOptionsGenerator
	{
		private ProjectInfo _projectInfo;
		private IEnvDteProject _project;
		public static ProjectInfo GetProejctInfo(IEnvDteProject project)
		{
			return new ProjectInfo()
			{
				Toolchain = project.Toolchain,
				ToolchainOptions = project.ToolchainOptions,
				ToolchainName = project.ToolchainName,
				OutputDirectory = project.OutputDirectory,
				ProjectFrameworkConfig = project.ProjectFrameworkConfig
			};

		}

		public ToolchainOptionsGenerator(IEnvDteProject project)
			: this(GetProejctInfo(project))
		{
			_project = project;
		}

		public ToolchainOptionsGenerator(ProjectInfo info)
		{
			_projectInfo = info;
		}

		public IList<IAsfXmlElement> GenerateAsfModuleElements()
		{
			ToolchainOptionsElementBuilder builder = new ToolchainOptionsElementBuilder(_projectInfo);
			builder.BuildOtherSettings();
			return builder.GetList();
		}

		public IList<IAsfXmlElement> GenerateAsfBuildTypeElements()
		{
			ToolchainOptionsElementBuilder builder = new ToolchainOptionsElementBuilder(_projectInfo);
			// _project is set only by the project-taking constructor, so these reads throw
			// NullReferenceException when this object was built from a ProjectInfo.
			List<string> _moduleIncludePath = _project.ModuleIncluepaths;
			List<string> _deviceComponentIncludeList = _project.DeviceComponentIncludeList;

			// This call order fixes the element order: include paths first, then libraries, then
			// defines.
			builder.BuildCompilerIncludePath(_moduleIncludePath, _deviceComponentIncludeList);
			builder.BuildAssemblerIncludePath(_moduleIncludePath);
			builder.BuildPreprocessingAssemblerIncludePath(_moduleIncludePath, _deviceComponentIncludeList);
			builder.BuildLinkerLibraries(_project);
			builder.BuildCompilerSymbolDefines();

			return builder.GetList();
		}

		/// <summary>
		/// Yields the same elements as GenerateAsfModuleElements, since both run only
		/// BuildOtherSettings.
		/// </summary>
		public IList<IAsfXmlElement> GenerateAsfProjectElements()
		{
			ToolchainOptionsElementBuilder builder = new ToolchainOptionsElementBuilder(_projectInfo);
			builder.BuildOtherSettings();
			return builder.GetList();
		}
	}
}
