/*
 * Turns a project's toolchain options into a flat list of ASF XML build and toolchain-config
 * elements. Each public Build method reads one area of the options, filters or reshapes the
 * values, and appends elements to one shared list that GetList returns. The areas are compiler,
 * assembler and preprocessing-assembler include paths, compiler defines, and linker libraries.
 * BuildOtherSettings serialises the whole options object to XML and emits one config element per
 * leaf value or list value. Before doing so it empties the six lists that the other methods cover,
 * and it puts them back in a finally block. An instance keeps accumulating across calls, so the
 * list holds whatever every call so far has added.
 */
using Teltarex.Studio.Library.Toolchain;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Fdk.Common;
using Fdk.DataProvider.DataModel.AsfXml;
using Microsoft.VisualStudio.Shell;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Fdk.MetaGenerator
{
	class ToolchainOptionsElementBuilder
	{
		private readonly ProjectToolchainOptions _projectToolchainOptions;
		private readonly IToolchain _toolchain;
		private readonly string _toolChainName;
		private string _outputDirectory;
		private ProjectFrameworkConfig _projectFrameworkConfig;
		/// <summary>
		/// Snapshots taken by BackupStandardSettings. A null means the list or its owner was
		/// absent, and RestoreStandardSettings then leaves that property untouched.
		/// </summary>
		private IList<string> _compilerIncludePaths;
		private IList<string> _compilerSymbolDefines;
		private IList<string> _assemblerIncludePaths;
		private IList<string> _preprocessingAssemblerIncludePaths;
		private IList<string> _linkerLibraries;
		private IList<string> _librarySearchPaths;

		/// <summary>
		/// Tags matched by GetToolchain. Each family has a base tag, a C tag and a C++ tag, and all
		/// three map to the same short name.
		/// </summary>
		public const string Avrgcc32ToolChain = "com.Teltarex.AVRGCC32";
		public const string Avrgcc32ToolChainC = "com.Teltarex.AVRGCC32.C";
		public const string Avrgcc32ToolChainCpp = "com.Teltarex.AVRGCC32.CPP";
		public const string Avrgcc8ToolChain = "com.Teltarex.AVRGCC8";
		public const string Avrgcc8ToolChainC = "com.Teltarex.AVRGCC8.C";
		public const string Avrgcc8ToolChainCpp = "com.Teltarex.AVRGCC8.CPP";
		public const string ArmGccToolChain = "com.Teltarex.ARMGCC";
		public const string ArmGccToolChainC = "com.Teltarex.ARMGCC.C";
		public const string ArmGccToolChainCpp = "com.Teltarex.ARMGCC.CPP";

		/// <summary>
		/// Shared output of every Build method, in the order the elements were added. GetList hands
		/// out this same list, not a copy.
		/// </summary>
		private List<IAsfXmlElement> _asfBuildElements = new List<IAsfXmlElement>();

		/// <summary>
		/// The constructor rejects an empty name, so through it this yields a family name such as
		/// "armgcc", or "Unknown" for an unrecognised tag.
		/// </summary>
		private string ToolchainName
		{
			get
			{
				if (!string.IsNullOrEmpty(_toolChainName))
				{
					return GetToolchain(_toolChainName);
				}
				return "";
			}
		}

		/// <summary>
		/// Maps a toolchain tag, base, C or C++ variant, to its short family name;
		/// "com.Teltarex.ARMGCC.CPP" gives "armgcc". Matching is exact and case-sensitive.
		/// </summary>
		public static string GetToolchain(string currentToolChainTag)
		{
			switch (currentToolChainTag)
			{
				case Avrgcc32ToolChain:
				case Avrgcc32ToolChainC:
				case Avrgcc32ToolChainCpp:
					return "avr32gcc";
				case Avrgcc8ToolChain:
				case Avrgcc8ToolChainC:
				case Avrgcc8ToolChainCpp:
					return "avrgcc";
				case ArmGccToolChain:
				case ArmGccToolChainC:
				case ArmGccToolChainCpp:
					return "armgcc";
				default:
					return "Unknown";
			}
		}

		/// <summary>
		/// Emits one include-path element per entry and drops a single leading parent-directory
		/// step. For example, "../src/inc" becomes "src/inc", and `..\..\x` becomes `..\x`.
		/// </summary>
		private void AddIncludePathBuildElement(IEnumerable<string> includePath)
		{
			if(includePath == null)
			{
				return;
			}	

			foreach (string item in includePath)
			{
				string value = item;
				if (item.StartsWith("..\\") || item.StartsWith("../"))
				{
					value = item.Substring(3);
				}
				AddAsfBuildElement(CreateAsfXmlBuildElement(AsfXmlBuildType.IncludePath, AsfXmlBuildSubType.None, "", value, ""));
			}
			
		}

		/// <summary>
		/// Splits each define at '=' into a name and a value, so "SPEED=8" gives name SPEED and
		/// value 8. A define with no '=', or with more than one, keeps its whole text as the name
		/// with an empty value, so "A=B=C" is stored under the name "A=B=C".
		/// </summary>
		private void AddDefinesBuildElement(IEnumerable<string> defines)
		{
			if (defines == null)
			{
				return;
			}
			foreach (string item in defines)
			{
				string[] array = item.Split(new char[1]
				{
					'='
				});
				string name;
				string value;
				if (array.Length == 2)
				{
					name = array[0];
					value = array[1];
				}
				else
				{
					name = item;
					value = string.Empty;
				}
				AddAsfBuildElement(CreateAsfXmlBuildElement(AsfXmlBuildType.Define, AsfXmlBuildSubType.None, name, value, ""));
			}
		}

		/// <summary>
		/// Library elements carry the toolchain family name and the given subtype, either User or
		/// Compiler from BuildLinkerLibraries.
		/// </summary>
		private void AddLibraryBuildElement(string library, AsfXmlBuildSubType subtype)
		{
			AddAsfBuildElement(CreateAsfXmlBuildElement(AsfXmlBuildType.Library, subtype, "", library, ToolchainName));
		}

		/// <summary>
		/// Null is how the config creators signal an empty value, so such options vanish here.
		/// Contains keeps out an element that compares equal to one already listed.
		/// </summary>
		private void AddAsfBuildElement(IAsfXmlElement element)
		{
			if (element == null)
			{
				return;
			}
			if (!_asfBuildElements.Contains(element))
			{
				_asfBuildElements.Add(element);
			}
		}

		/// <summary>
		/// Subtype, name and toolchain are set only when the subtype is not None and the strings
		/// are non-empty; otherwise the element keeps its own defaults.
		/// </summary>
		private IAsfXmlElement CreateAsfXmlBuildElement(AsfXmlBuildType type, AsfXmlBuildSubType subType, string name, string value, string toolchain)
		{
			AsfXmlBuildElement asfXmlBuildElement = new AsfXmlBuildElement(type, value);
			if (subType != AsfXmlBuildSubType.None)
			{
				asfXmlBuildElement.BuildSubType = subType;
			}
			if (!string.IsNullOrEmpty(name))
			{
				asfXmlBuildElement.BuildName = name;
			}
			if (!string.IsNullOrEmpty(toolchain))
			{
				asfXmlBuildElement.Toolchain = toolchain;
			}
			return asfXmlBuildElement;
		}

		/// <summary>
		/// Returns null for an empty value, which makes AddAsfBuildElement skip leaf options with
		/// no text.
		/// </summary>
		private IAsfXmlElement CreateAsfXmlToolchainConfigElement(string name, string value, string toolchain)
		{
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}
			AsfXmlToolchainConfigElement asfXmlToolchainConfigElement = new AsfXmlToolchainConfigElement();
			if (!string.IsNullOrEmpty(name))
			{
				asfXmlToolchainConfigElement.ConfigName = name;
			}
			asfXmlToolchainConfigElement.ConfigValue = value;
			if (!string.IsNullOrEmpty(toolchain))
			{
				asfXmlToolchainConfigElement.Toolchain = toolchain;
			}
			return asfXmlToolchainConfigElement;
		}

		/// <summary>
		/// Called once per Value child, so a list option holding three values yields three list
		/// elements that share one name.
		/// </summary>
		private IAsfXmlElement CreateAsfXmlToolchainConfigListElement(string name, string value, string toolchain)
		{
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}
			AsfXmlToolchainConfigListElement asfXmlToolchainConfigListElement = new AsfXmlToolchainConfigListElement();
			if (!string.IsNullOrEmpty(name))
			{
				asfXmlToolchainConfigListElement.ConfigName = name;
			}
			asfXmlToolchainConfigListElement.ConfigValue = value;
			if (!string.IsNullOrEmpty(toolchain))
			{
				asfXmlToolchainConfigListElement.Toolchain = toolchain;
			}
			return asfXmlToolchainConfigListElement;
		}

		/// <summary>
		/// Puts the snapshots back by assigning the copied lists to the option properties rather
		/// than refilling the emptied ones. A snapshot is non-null only when its owner existed at
		/// backup time.
		/// </summary>
		private void RestoreStandardSettings()
		{
			if (_compilerIncludePaths != null)
			{
                _projectToolchainOptions.CCompiler.IncludePaths = _compilerIncludePaths;
			}
			if (_compilerSymbolDefines != null)
			{
                _projectToolchainOptions.CCompiler.SymbolDefines = _compilerSymbolDefines;
			}
			if (_assemblerIncludePaths != null)
			{
				_projectToolchainOptions.Assembler.IncludePaths = _assemblerIncludePaths;
			}
			if (_preprocessingAssemblerIncludePaths != null)
			{
				_projectToolchainOptions.PreprocessingAssembler.IncludePaths = _preprocessingAssemblerIncludePaths;
			}
			if (_linkerLibraries != null)
			{
				_projectToolchainOptions.Linker.Libraries = _linkerLibraries;
			}
			if (_librarySearchPaths != null)
			{
				_projectToolchainOptions.Linker.LibrarySearchPaths = _librarySearchPaths;
			}
		}

		/// <summary>
		/// Copies each list into a new List so that the copy survives ClearStandardSettings, which
		/// empties the originals in place. A missing owner or list is recorded as null.
		/// </summary>
		private void BackupStandardSettings()
		{
			_compilerIncludePaths = (((object)_projectToolchainOptions.CCompiler != null && _projectToolchainOptions.CCompiler.IncludePaths != null) ? new List<string>(_projectToolchainOptions.CCompiler.IncludePaths) : null);
			_compilerSymbolDefines = (((object)_projectToolchainOptions.CCompiler != null && _projectToolchainOptions.CCompiler.SymbolDefines != null) ? new List<string>(_projectToolchainOptions.CCompiler.SymbolDefines) : null);
			_assemblerIncludePaths = (((object)_projectToolchainOptions.Assembler != null && _projectToolchainOptions.Assembler.IncludePaths != null) ? new List<string>(_projectToolchainOptions.Assembler.IncludePaths) : null);
			_preprocessingAssemblerIncludePaths = (((object)_projectToolchainOptions.PreprocessingAssembler != null && _projectToolchainOptions.PreprocessingAssembler.IncludePaths != null) ? new List<string>(_projectToolchainOptions.PreprocessingAssembler.IncludePaths) : null);
			_linkerLibraries = (((object)_projectToolchainOptions.Linker != null && _projectToolchainOptions.Linker.Libraries != null) ? new List<string>(_projectToolchainOptions.Linker.Libraries) : null);
			_librarySearchPaths = (((object)_projectToolchainOptions.Linker != null && _projectToolchainOptions.Linker.LibrarySearchPaths != null) ? new List<string>(_projectToolchainOptions.Linker.LibrarySearchPaths) : null);
		}

		/// <summary>
		/// Empties the lists in place, so their entries are absent from the text that
		/// BuildOtherSettings parses. The dedicated Build methods emit those values instead.
		/// </summary>
		private void ClearStandardSettings()
		{
			if ((object)_projectToolchainOptions.CCompiler != null && _projectToolchainOptions.CCompiler.IncludePaths != null)
			{
				_projectToolchainOptions.CCompiler.IncludePaths.Clear();
			}
			if ((object)_projectToolchainOptions.CCompiler != null && _projectToolchainOptions.CCompiler.SymbolDefines != null)
			{
				_projectToolchainOptions.CCompiler.SymbolDefines.Clear();
			}
			if ((object)_projectToolchainOptions.Assembler != null && _projectToolchainOptions.Assembler.IncludePaths != null)
			{
				_projectToolchainOptions.Assembler.IncludePaths.Clear();
			}
			if ((object)_projectToolchainOptions.PreprocessingAssembler != null && _projectToolchainOptions.PreprocessingAssembler.IncludePaths != null)
			{
				_projectToolchainOptions.PreprocessingAssembler.IncludePaths.Clear();
			}
			if ((object)_projectToolchainOptions.Linker != null && _projectToolchainOptions.Linker.Libraries != null)
			{
				_projectToolchainOptions.Linker.Libraries.Clear();
			}
			if ((object)_projectToolchainOptions.Linker != null && _projectToolchainOptions.Linker.LibrarySearchPaths != null)
			{
				_projectToolchainOptions.Linker.LibrarySearchPaths.Clear();
			}
		}

		/// <summary>
		/// Empty strings also raise ArgumentNullException here. A null projectFrameworkConfig is
		/// accepted.
		/// </summary>
		private ToolchainOptionsElementBuilder(ProjectToolchainOptions projectToolchainOptions, IToolchain toolchain, string toolchainName, string outputDirectory, ProjectFrameworkConfig projectFrameworkConfig)
		{
			if (projectToolchainOptions == null)
			{
				throw new ArgumentNullException("projectToolchainOptions");
			}
			if (toolchain == null)
			{
				throw new ArgumentNullException("toolchain");
			}
			if (string.IsNullOrEmpty(toolchainName))
			{
				throw new ArgumentNullException("toolchainName");
			}
			if (string.IsNullOrEmpty(outputDirectory))
			{
				throw new ArgumentNullException("outputDirectory");
			}
			_projectToolchainOptions = projectToolchainOptions;
			_toolchain = toolchain;
			_toolChainName = toolchainName;
			_outputDirectory = outputDirectory;
			_projectFrameworkConfig = projectFrameworkConfig;
		}

		/// <summary>
		/// A null info fails with NullReferenceException while its properties are read, before any
		/// argument check runs.
		/// </summary>
		public ToolchainOptionsElementBuilder(ProjectInfo info) : this(info.ToolchainOptions, info.Toolchain, info.ToolchainName, info.OutputDirectory, info.ProjectFrameworkConfig)
		{

		}

		/// <summary>
		/// Callers get the live list, so anything they change alters this builder's state.
		/// </summary>
		public IList<IAsfXmlElement> GetList()
		{
			return _asfBuildElements;
		}

		/// <summary>
		/// Excluded paths are removed first, then paths covered by device component includes, and
		/// the remaining paths are emitted in their original order.
		/// </summary>
		public void BuildCompilerIncludePath(List<string> includePathsToExclude, List<string> deviceComponentsIncludes)
		{
			if ((object)_projectToolchainOptions == null || (object)_projectToolchainOptions.CCompiler == null)
			{
				return;
			}
			IList<string> filteredIncludePaths = GetFilteredIncludePaths(_projectToolchainOptions.CCompiler.IncludePaths, includePathsToExclude);
			AddIncludePathBuildElement(FilterDeviceComponentIncludePaths(filteredIncludePaths,deviceComponentsIncludes));
		}

		/// <summary>
		/// Assembler paths pass only the exclusion filter, not the device-component filter.
		/// </summary>
		public void BuildAssemblerIncludePath(List<string> includePathsToExclude)
		{
			if ((object)_projectToolchainOptions == null || (object)_projectToolchainOptions.Assembler == null)
			{
				return;
			}
			IList<string> filteredIncludePaths = GetFilteredIncludePaths(_projectToolchainOptions.Assembler.IncludePaths, includePathsToExclude);
			AddIncludePathBuildElement(filteredIncludePaths);
		}

		public void BuildPreprocessingAssemblerIncludePath(List<string> includePathsToExclude, List<string> deviceComponentsIncludes)
		{
			if ((object)_projectToolchainOptions == null || (object)_projectToolchainOptions.PreprocessingAssembler == null)
			{
				return;
			}
			IList<string> filteredIncludePaths = GetFilteredIncludePaths(_projectToolchainOptions.PreprocessingAssembler.IncludePaths, includePathsToExclude);
			AddIncludePathBuildElement(FilterDeviceComponentIncludePaths(filteredIncludePaths, deviceComponentsIncludes));
		}

		/// <summary>
		/// Defines are emitted in option order, and a null list emits nothing.
		/// </summary>
		public void BuildCompilerSymbolDefines()
		{
			if ((object)_projectToolchainOptions == null || (object)_projectToolchainOptions.CCompiler == null)
			{
				return;
			}
			IList<string> symbolDefines = _projectToolchainOptions.CCompiler.SymbolDefines;
			AddDefinesBuildElement(symbolDefines);
		}

		public void BuildLinkerLibraries(IEnvDteProject project)
		{
			IEnumerable<string> userLibs = ToolchainHelper.GetUserLibs(_projectToolchainOptions, _outputDirectory);
			IEnumerable<string> compilerLibs = ToolchainHelper.GetCompilerLibs(_projectToolchainOptions, _outputDirectory);
			// With no project, the module list and the directory stay empty, so every user library
			// is named by its file name and none is filtered out.
			List<string > projectModules = new List<string>();
			string projectDirectory = string.Empty;
			if (project != null)
			{
				projectModules = project.ModuleFiles;
				projectDirectory = project.ProjectDirectory;
			}

			foreach (string item in userLibs)
			{
				string name;
				// Inside the project directory the name is the relative path: "C:\proj" with
				// "C:\proj\lib\libx.a" gives "lib\libx.a". Outside it, "D:\other\liby.a" gives
				// "liby.a".
				if (!string.IsNullOrEmpty(projectDirectory) && item.StartsWith(projectDirectory))
				{
					name = item.Replace(projectDirectory, "").Trim(new char[] { '\\', '/' });
				}
				else
				{
					name = System.IO.Path.GetFileName(item);
				}
				bool shouldAdd = true;
				
				foreach (string projectModule in projectModules)
				{
					// This is a case-sensitive substring test of the slash-normalised path against
					// each module entry as it stands. One match is enough to leave the library
					// out.
					if(item.Replace("\\","/").Contains(projectModule))
					{
						shouldAdd = false;
						break;
					}
				}
				if (shouldAdd)
				{
					AddLibraryBuildElement(name, AsfXmlBuildSubType.User);
				}
			}

			

			// Compiler libraries are added as given, with no renaming or module filtering.
			foreach (string compilerLib in compilerLibs)
			{
				AddLibraryBuildElement(compilerLib, AsfXmlBuildSubType.Compiler);
			}
		}

		/// <summary>
		/// RestoreStandardSettings runs in finally, so the lists are put back even when a provider
		/// check or the XML parse throws.
		/// </summary>
		public void BuildOtherSettings()
		{
			BackupStandardSettings();

			ClearStandardSettings();
			try
			{
				// This text is taken after clearing, so it holds none of the six lists' entries.
				string text = _projectToolchainOptions.ToString();
				// The method throws a plain Exception unless the toolchain's provider is a
				// ToolchainOptionsControlProvider with a non-null TemplateProvider.
				ToolchainOptionsControlProvider toolchainOptionsControlProvider = _toolchain.GetToolchainOptionsControlProvider() as ToolchainOptionsControlProvider;
				if ((object)toolchainOptionsControlProvider == null)
				{
					throw new Exception("ToolchainOptionsControlProvider is not of type ToolchainOptionsControlProvider. BuildOtherSettings failed");
				}
				if ((object)toolchainOptionsControlProvider.TemplateProvider == null)
				{
					throw new Exception("TemplateProvider is null. BuildOtherSettings failed");
				}
				XNamespace xmlns = XNamespace.None;
				// Descendants walks every element in document order, nested ones included, so each
				// element is visited once whatever its depth.
				IEnumerable<XElement> enumerable = XDocument.Parse(text).Descendants();
				foreach (XElement item in enumerable)
				{
					// An element with a ListValues child is a list option, and each Value under
					// that child becomes one list element named after the option. A ListValues
					// child without any Value children emits nothing.
					XElement xElement = item.Element(xmlns + "ListValues");
					if (xElement != null)
					{
						IEnumerable<XElement> listValues = xElement.Elements(xmlns + "Value");
						if (listValues.Any())
						{
							foreach (XElement value in listValues)
							{
								AddAsfBuildElement(CreateAsfXmlToolchainConfigListElement(item.Name.ToString(), value.Value, ToolchainName));
							}
						}
					}
					else if (!item.HasElements && item.Name != "ListValues" && item.Name != "Value")
					{
						// Only leaf elements reach here; ListValues and Value themselves are
						// skipped because their parent handles them. For example,
						// <Optimization>-O1</Optimization> gives name Optimization and value -O1,
						// while a leaf with empty text yields null and is dropped.
						AddAsfBuildElement(CreateAsfXmlToolchainConfigElement(item.Name.ToString(), item.Value, ToolchainName));
					}
				}
			}
			finally
			{
				RestoreStandardSettings();
			}
		}

		/// <summary>
		/// With no exclusions, the input list itself is returned; it may be null, and
		/// AddIncludePathBuildElement then skips it. Otherwise each path is lower-cased before the
		/// lookup, so "Inc/Foo" is dropped only when the exclusion list holds "inc/foo".
		/// </summary>
		private IList<string> GetFilteredIncludePaths(IList<string> toolChainIncludePaths, List<string> includePathsToExclude)
		{
			
			IList<string> list = new List<string>();
			if(includePathsToExclude.Count == 0)
			{
				return toolChainIncludePaths;
			}
			foreach (string toolchainIncludePath in toolChainIncludePaths)
			{
				if (!includePathsToExclude.Contains(toolchainIncludePath.ToLower()))
				{
					list.Add(toolchainIncludePath);
				}
			}
			return list;
		}

		/// <summary>
		/// A path is dropped only if it starts with the prefix tested below (in any case) and, once
		/// the prefix is trimmed, is a case-insensitive suffix of some component include. So the
		/// prefix followed by `dev\include` is dropped when a component include is
		/// `C:\packs\dev\include`, and every other path passes unchanged.
		/// </summary>
		private IEnumerable<string> FilterDeviceComponentIncludePaths(IEnumerable<string> incluePathsList, IEnumerable<string> deviceComponetIncludesList)
		{
			IList<string> list = new List<string>();
			if(!deviceComponetIncludesList.Any())
			{
				return incluePathsList;
			}
			foreach (string includePath in incluePathsList)
			{
				if (includePath.StartsWith("%24(PackRepoDir)\\", StringComparison.InvariantCultureIgnoreCase))
				{
					string newincludePath = PackageUtilities.TrimPrefix(includePath, "%24(PackRepoDir)\\", StringComparison.InvariantCultureIgnoreCase);
					if (deviceComponetIncludesList.Any(deviceComponetInclude => deviceComponetInclude.EndsWith(newincludePath, StringComparison.InvariantCultureIgnoreCase)))
					{
						continue;
					}
				}
				list.Add(includePath);
			}
			return list;
		}
	}
}
