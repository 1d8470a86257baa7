// Stand-in for the IDE (Teltarex Studio host): the properties of one AVR project configuration.
using System;
using System.Collections.Generic;
using System.Linq;
using Teltarex.Studio.Extensibility.Toolchain;

namespace Teltarex.VsIde.AvrStudio.Project.Management
{
    public class AvrProjectConfigProperties
    {
        public string Name { get; set; }

        private ProjectToolchainOptions _toolchainOptions;

        /// <summary>
        /// The configuration's toolchain options. As in the IDE, each read gives a new copy: a change
        /// is kept only when the options are assigned back.
        /// </summary>
        public ProjectToolchainOptions ToolchainOptions
        {
            get { return (ProjectToolchainOptions)Copy(_toolchainOptions); }
            set { _toolchainOptions = (ProjectToolchainOptions)Copy(value); }
        }

        public string PreBuildEventCommand { get; set; }

        public string PostBuildEventCommand { get; set; }

        public string OutputDirectory { get; set; }

        public string OutputFile { get; set; }

        public bool UsesExternalMakeFile { get; set; }

        private static object Copy(object source)
        {
            if (source == null || source is string || source.GetType().IsValueType)
            {
                return source;
            }
            var dictionary = source as IDictionary<string, IList<string>>;
            if (dictionary != null)
            {
                return dictionary.ToDictionary(p => p.Key, p => (IList<string>)p.Value.ToList());
            }
            var list = source as IList<string>;
            if (list != null)
            {
                return list.ToList();
            }
            object copy = Activator.CreateInstance(source.GetType());
            foreach (var property in source.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                property.SetValue(copy, Copy(property.GetValue(source)));
            }
            return copy;
        }
    }
}
