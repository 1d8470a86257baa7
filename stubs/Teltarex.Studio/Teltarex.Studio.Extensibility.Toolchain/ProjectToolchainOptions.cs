// Stand-in for the IDE (Teltarex Studio host): a project's toolchain options (base class of the toolchains' options).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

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

        /// <summary>The options as XML: an element per option, list options as ListValues/Value.</summary>
        public override string ToString()
        {
            return ToXml(GetType().Name, this).ToString();
        }

        private static XElement ToXml(string name, object value)
        {
            var list = value as IEnumerable<string>;
            if (value is string || value == null || value.GetType().IsValueType)
            {
                return new XElement(name, value);
            }
            if (list != null)
            {
                return new XElement(name, new XElement("ListValues", list.Select(v => new XElement("Value", v))));
            }
            var dictionary = value as IDictionary<string, IList<string>>;
            if (dictionary != null)
            {
                return new XElement(name, dictionary.Select(p => ToXml(p.Key, p.Value)));
            }
            return new XElement(name, value.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0)
                .Select(p => ToXml(p.Name, p.GetValue(value))));
        }
    }
}
