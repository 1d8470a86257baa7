/*
 * Routes one key/value toolchain setting from an ASF project description into one section of a
 * ProjectToolchainOptions object: the C compiler, linker, assembler, preprocessing assembler,
 * archiver or common options. Each tool's Set method checks the key against that tool's fixed list
 * of known keys. An unknown key is stored verbatim in the tool's OtherProperties, and a known key
 * goes through a switch to a typed property. The armgcc, avrgcc and avr32gcc forms of one option
 * land on the same property. The methods share no state and take one setting per call, in any
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using Teltarex.Studio.Extensibility.Toolchain;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFToolchainSettings
{
	public static class AsfProjectToolchainPropertiesSetter
	{	
		/// <summary>
		/// Keys are matched exactly and case-sensitively, because List&lt;string&gt;.Contains uses
		/// default string equality. For example, "avrgcc.compiler.optimization.Level" is not in the
		/// list, so it ends up in OtherProperties rather than in OptimizationLevel.
		/// </summary>
		public static void SetCompilerProperties(ProjectToolchainOptions toolchainOptions,
			KeyValuePair<string, string> setting)
		{
			if (
				!GeneralizedCompilerProperties().Contains(setting.Key))
			{
				// The value is kept as a one-element array under its own key, so settings this
				// class has no typed property for are still carried into the options.
				toolchainOptions.CCompiler.OtherProperties[setting.Key] = new[] { setting.Value };
			}
			else
			{
				// The IncludePaths, DefSymbols and UndefSymbols keys are in the list but have no
				// case below. They therefore match nothing here and are neither assigned nor
				// stored by this method.
				switch (setting.Key)
				{
					case "armgcc.compiler.optimization.level":
					case "avrgcc.compiler.optimization.level":
					case "avr32gcc.compiler.optimization.level":
						// The text is copied unchanged, with no check that it names a valid
						// optimization level.
						toolchainOptions.CCompiler.OptimizationLevel = setting.Value;
						break;
					case "armgcc.compiler.optimization.DebugLevel":
					case "avrgcc.compiler.optimization.DebugLevel":
					case "avr32gcc.compiler.optimization.DebugLevel":
						toolchainOptions.CCompiler.DebugLevel = setting.Value;
						break;
					case "armgcc.compiler.warnings.WarningsAsErrors":
					case "avrgcc.compiler.warnings.WarningsAsErrors":
					case "avr32gcc.compiler.warnings.WarningsAsErrors":
						// Convert.ToBoolean accepts only "True" or "False" in any letter case,
						// with surrounding whitespace allowed. A value such as "1" or "yes" throws
						// FormatException, and null gives false.
						toolchainOptions.CCompiler.WarningsAsErrors = System.Convert.ToBoolean(setting.Value);
						break;
					case "armgcc.compiler.miscellaneous.Verbose":
					case "avrgcc.compiler.miscellaneous.Verbose":
					case "avr32gcc.compiler.miscellaneous.Verbose":
						// This uses the same Boolean parsing rules as WarningsAsErrors above, so
						// it fails on the same inputs.
						toolchainOptions.CCompiler.Verbose = System.Convert.ToBoolean(setting.Value);
						break;
					case "armgcc.compiler.miscellaneous.OtherFlags":
					case "avrgcc.compiler.miscellaneous.OtherFlags":
					case "avr32gcc.compiler.miscellaneous.OtherFlags":
						toolchainOptions.CCompiler.MiscellaneousSettings = setting.Value;
						break;
				}
			}
		}

		public static void SetLinkerProperties(ProjectToolchainOptions toolchainOptions,
			KeyValuePair<string, string> setting)
		{
			// Only the LinkerFlags keys have a typed target. The Libraries and LibrarySearchPaths
			// keys are listed but have no case, so this method neither stores nor assigns them.
			if (
				!GeneralizedLinkerProperties().Contains(setting.Key))
			{
				toolchainOptions.Linker.OtherProperties[setting.Key] = new[] { setting.Value };
			}
			else
			{
				switch (setting.Key)
				{
					case "armgcc.linker.miscellaneous.LinkerFlags":
					case "avrgcc.linker.miscellaneous.LinkerFlags":
					case "avr32gcc.linker.miscellaneous.LinkerFlags":
						toolchainOptions.Linker.MiscellaneousSettings = setting.Value;
						break;
				}
			}
		}

		public static void SetAssemblerProperties(ProjectToolchainOptions toolchainOptions,
			KeyValuePair<string, string> setting)
		{
			// The SuppressWarnings keys are listed only for armgcc and avr32gcc. An
			// avrgcc.assembler.general.SuppressWarnings key therefore goes to OtherProperties
			// instead of the Boolean property. The IncludePaths keys are listed but have no case.
			if (
				!GeneralizedAssemblerProperties().Contains(setting.Key))
			{
				toolchainOptions.Assembler.OtherProperties[setting.Key] = new[] { setting.Value };
			}
			else
			{
				switch (setting.Key)
				{
					case "armgcc.assembler.general.SuppressWarnings":
					case "avr32gcc.assembler.general.SuppressWarnings":
						// This parses the value with Convert.ToBoolean, so anything other than
						// "True" or "False" throws FormatException.
						toolchainOptions.Assembler.SupressWarnings = System.Convert.ToBoolean(setting.Value);
						break;
					case "armgcc.assembler.debugging.DebugLevel":
					case "avrgcc.assembler.debugging.DebugLevel":
					case "avr32gcc.assembler.debugging.DebugLevel":
						toolchainOptions.Assembler.DebugLevel = setting.Value;
						break;
					case "armgcc.assembler.general.AssemblerFlags":
					case "avrgcc.assembler.general.AssemblerFlags":
					case "avr32gcc.assembler.general.AssemblerFlags":
						toolchainOptions.Assembler.MiscellaneousSettings = setting.Value;
						break;
				}
			}
		}

		public static void SetPreprocessingAssemblerProperties(ProjectToolchainOptions toolchainOptions,
			KeyValuePair<string, string> setting)
		{
			// This list has no avrgcc keys, so every avrgcc.preprocessingassembler setting is
			// stored in OtherProperties.
			if (
				!GeneralizedPreprocessingAssemblerProperties()
					.Contains(setting.Key))
			{
				toolchainOptions.PreprocessingAssembler.OtherProperties[setting.Key] = new[] { setting.Value };
			}
			else
			{
				switch (setting.Key)
				{
					case "armgcc.preprocessingassembler.general.SuppressWarnings":
					case "avr32gcc.preprocessingassembler.general.SuppressWarnings":
						// Unlike the assembler case, this assigns the raw string with no Boolean
						// conversion, so any text is taken as it is.
						toolchainOptions.PreprocessingAssembler.SupressWarnings = setting.Value;
						break;
					case "armgcc.preprocessingassembler.debugging.DebugLevel":
					case "avr32gcc.preprocessingassembler.debugging.DebugLevel":
						toolchainOptions.PreprocessingAssembler.DebugLevel = setting.Value;
						break;
					case "armgcc.preprocessingassembler.general.AssemblerFlags":
					case "avr32gcc.preprocessingassembler.general.AssemblerFlags":
						toolchainOptions.PreprocessingAssembler.MiscellaneousSettings = setting.Value;
						break;
				}
			}
		}

		public static void SetArchiverProperties(ProjectToolchainOptions toolchainOptions,
			KeyValuePair<string, string> settings)
		{
			// There is no else here. An unlisted key is stored and then still reaches the switch,
			// but every case is a listed key, so it matches nothing and the outcome matches the
			// other methods.
			if (!GeneralizedArchiverProperties().Contains(settings.Key))
			{
				toolchainOptions.Archiver.OtherProperties[settings.Key] = new[] { settings.Value };
			}
			switch (settings.Key)
			{
				case "armgcc.archiver.general.ArchiverFlags":
				case "avrgcc.archiver.general.ArchiverFlags":
				case "avr32gcc.archiver.general.ArchiverFlags":
					toolchainOptions.Archiver.MiscellaneousSettings = settings.Value;
					break;
			}
		}

		public static void SetArmCommonProperties(ProjectToolchainOptions toolchainOptions,
			KeyValuePair<string, string> settings)
		{
			// Every key is accepted without filtering. The value is wrapped in a one-element
			// List<string> here rather than in an array.
			toolchainOptions.CommonOptions[settings.Key] = new List<string> { settings.Value };
		}

		/// <summary>
		/// These key lists are rebuilt on every call and searched linearly. Each list contains
		/// every key its switch handles, plus the keys this class treats as known but does not
		/// assign.
		/// </summary>
		private static IList<string> GeneralizedCompilerProperties()
		{
			return new List<string>()
			{
				"armgcc.compiler.directories.IncludePaths",
				"avrgcc.compiler.directories.IncludePaths",
				"avr32gcc.compiler.directories.IncludePaths",
				"armgcc.compiler.symbols.DefSymbols",
				"avrgcc.compiler.symbols.DefSymbols",
				"avr32gcc.compiler.symbols.DefSymbols",
				"armgcc.compiler.preprocessor.UndefSymbols",
				"avrgcc.compiler.preprocessor.UndefSymbols",
				"avr32gcc.compiler.preprocessor.UndefSymbols",
				"armgcc.compiler.optimization.level",
				"avrgcc.compiler.optimization.level",
				"avr32gcc.compiler.optimization.level",
				"armgcc.compiler.optimization.DebugLevel",
				"avrgcc.compiler.optimization.DebugLevel",
				"avr32gcc.compiler.optimization.DebugLevel",
				"armgcc.compiler.warnings.WarningsAsErrors",
				"avrgcc.compiler.warnings.WarningsAsErrors",
				"avr32gcc.compiler.warnings.WarningsAsErrors",
				"armgcc.compiler.miscellaneous.Verbose",
				"avrgcc.compiler.miscellaneous.Verbose",
				"avr32gcc.compiler.miscellaneous.Verbose",
				"armgcc.compiler.miscellaneous.OtherFlags",
				"avrgcc.compiler.miscellaneous.OtherFlags",
				"avr32gcc.compiler.miscellaneous.OtherFlags"
			};
		}

		private static IList<string> GeneralizedLinkerProperties()
		{
			return new List<string>()
			{
				"armgcc.linker.libraries.Libraries",
				"avrgcc.linker.libraries.Libraries",
				"avr32gcc.linker.libraries.Libraries",
				"armgcc.linker.libraries.LibrarySearchPaths",
				"avrgcc.linker.libraries.LibrarySearchPaths",
				"avr32gcc.linker.libraries.LibrarySearchPaths",
				"armgcc.linker.miscellaneous.LinkerFlags",
				"avrgcc.linker.miscellaneous.LinkerFlags",
				"avr32gcc.linker.miscellaneous.LinkerFlags"
			};
		}

		private static IList<string> GeneralizedAssemblerProperties()
		{
			return new List<string>()
			{
				"armgcc.assembler.general.IncludePaths",
				"avrgcc.assembler.general.IncludePaths",
				"avr32gcc.assembler.general.IncludePaths",
				"armgcc.assembler.general.SuppressWarnings",
				"avr32gcc.assembler.general.SuppressWarnings",
				"armgcc.assembler.debugging.DebugLevel",
				"avrgcc.assembler.debugging.DebugLevel",
				"avr32gcc.assembler.debugging.DebugLevel",
				"armgcc.assembler.general.AssemblerFlags",
				"avrgcc.assembler.general.AssemblerFlags",
				"avr32gcc.assembler.general.AssemblerFlags"
			};
		}

		private static IList<string> GeneralizedPreprocessingAssemblerProperties()
		{
			return new List<string>()
			{
				"armgcc.preprocessingassembler.general.IncludePaths",
				"avr32gcc.preprocessingassembler.general.IncludePaths",
				"armgcc.preprocessingassembler.general.SuppressWarnings",
				"avr32gcc.preprocessingassembler.general.SuppressWarnings",
				"armgcc.preprocessingassembler.debugging.DebugLevel",
				"avr32gcc.preprocessingassembler.debugging.DebugLevel",
				"armgcc.preprocessingassembler.general.AssemblerFlags",
				"avr32gcc.preprocessingassembler.general.AssemblerFlags"
			};
		}

		private static IList<string> GeneralizedArchiverProperties()
		{
			return new List<string>()
			{
				"armgcc.archiver.general.ArchiverFlags",
				"avrgcc.archiver.general.ArchiverFlags",
				"avr32gcc.archiver.general.ArchiverFlags"
			};
		}
	}
}
