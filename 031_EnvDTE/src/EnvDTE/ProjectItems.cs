/*
 * Collection of ProjectItem objects, reached from ProjectItem.ProjectItems, indexed through Item
 * and enumerable with foreach.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE
{
    [ComImport, Guid("8E2F1269-185E-43C7-8899-950AD2769CCF"), DefaultMember("Item")]
    [TypeIdentifier]
    public interface ProjectItems : IEnumerable
    {
        /// <summary>
        /// Item is the DispId 0 default member, and its index is marshaled as a VARIANT, so any
        /// boxed value can be passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ProjectItem Item([In, MarshalAs(UnmanagedType.Struct)] object index);

        /// <summary>
        /// DispId -4 is the COM enumerator slot, and the custom marshaler adapts IEnumVARIANT to
        /// IEnumerator.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
