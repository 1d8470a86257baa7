// Stand-in for the IDE (Teltarex Studio host): a project's toolchain options (base class of the toolchains' options).
using System.Collections.Generic;

namespace Teltarex.Studio.Extensibility.Toolchain
{
    public class ProjectToolchainOptions
    {
        public CCompilerOptions CCompiler { get; set; } = new CCompilerOptions();

        public CompilerOptions CppCompiler { get; set; }

        public AssemblerOptions Assembler { get; set; } = new AssemblerOptions();

        public PreprocessingAssemblerOptions PreprocessingAssembler { get; set; } = new PreprocessingAssemblerOptions();

        public IDictionary<string, IList<string>> CommonOptions { get; set; } = new Dictionary<string, IList<string>>();

        public LinkerOptions Linker { get; set; } = new LinkerOptions();

        public ArchiverOptions Archiver { get; set; } = new ArchiverOptions();
    }
}
