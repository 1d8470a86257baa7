// Stand-in for the IDE (Teltarex Studio host): property-name helper of the IDE's Utilities assembly.
using System;
using System.Linq.Expressions;

namespace Teltarex.VsIde.AvrStudio.Utils
{
    public static class PropertyNameExtensions
    {
        /// <summary>Name of the property the expression reads, e.g. p => p.IsVisible gives "IsVisible".</summary>
        public static string GetPropertyName<T, TProperty>(this T source, Expression<Func<T, TProperty>> property)
        {
            var body = property.Body as UnaryExpression;
            var member = (body != null ? body.Operand : property.Body) as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression does not read a property.", "property");
            }
            return member.Member.Name;
        }
    }
}
