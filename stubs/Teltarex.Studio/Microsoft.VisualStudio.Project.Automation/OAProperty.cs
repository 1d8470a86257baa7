// Stand-in for the IDE (Teltarex Studio host): one automation (EnvDTE) property, read and written through its owner.
using System;

namespace Microsoft.VisualStudio.Project.Automation
{
    public class OAProperty : EnvDTE.Property
    {
        private readonly Func<object> _get;
        private readonly Action<object> _set;

        public OAProperty(string name, Func<object> get, Action<object> set)
        {
            Name = name;
            _get = get;
            _set = set;
        }

        public string Name { get; }

        public object Value
        {
            get => _get();
            set
            {
                if (_set == null) throw new InvalidOperationException(Name + " is read-only.");
                _set(value);
            }
        }

        short EnvDTE.Property.NumIndices { get => throw NotAvailable(); }
        object EnvDTE.Property.Application { get => throw NotAvailable(); }
        EnvDTE.Properties EnvDTE.Property.Parent { get => throw NotAvailable(); }
        EnvDTE.Properties EnvDTE.Property.Collection { get => throw NotAvailable(); }
        object EnvDTE.Property.Object { get => throw NotAvailable(); set => throw NotAvailable(); }
        EnvDTE.DTE EnvDTE.Property.DTE { get => throw NotAvailable(); }
        object EnvDTE.Property.get_IndexedValue(object Index1, object Index2, object Index3, object Index4) => throw NotAvailable();
        void EnvDTE.Property.set_IndexedValue(object Index1, object Index2, object Index3, object Index4, object Val) => throw NotAvailable();

        void EnvDTE.Property.let_Value(object lppvReturn) => Value = lppvReturn;

        private static Exception NotAvailable() => new NotSupportedException("The stand-in project does not offer this member.");
    }
}
