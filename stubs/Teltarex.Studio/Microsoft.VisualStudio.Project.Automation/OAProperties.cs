// Stand-in for the IDE (Teltarex Studio host): the automation (EnvDTE) properties of a project or item.
using System;
using System.Collections;
using System.Linq;

namespace Microsoft.VisualStudio.Project.Automation
{
    public class OAProperties : EnvDTE.Properties
    {
        private readonly OAProperty[] _properties;

        public OAProperties(params OAProperty[] properties)
        {
            _properties = properties;
        }

        public int Count => _properties.Length;

        public IEnumerator GetEnumerator() => _properties.GetEnumerator();

        /// <summary>The property at the 1-based index, or the property with the name.</summary>
        public EnvDTE.Property Item(object index)
        {
            var property = index is int ? _properties[(int)index - 1] : _properties.FirstOrDefault(p => p.Name == (string)index);
            if (property == null)
            {
                throw new ArgumentException("No property " + index);
            }
            return property;
        }

        object EnvDTE.Properties.Application { get => throw NotAvailable(); }
        object EnvDTE.Properties.Parent { get => throw NotAvailable(); }
        EnvDTE.DTE EnvDTE.Properties.DTE { get => throw NotAvailable(); }

        private static Exception NotAvailable() => new NotSupportedException("The stand-in project does not offer this member.");
    }
}
