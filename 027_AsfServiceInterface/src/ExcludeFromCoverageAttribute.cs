/*
 * Marker attribute with no members, applicable to classes, methods and properties.
 */
using System;

namespace Asf.Service.Interface
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property)]
    public class ExcludeFromCoverageAttribute : Attribute
    {
    }
}
