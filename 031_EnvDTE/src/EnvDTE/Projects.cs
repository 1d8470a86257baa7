/*
 * Collection of Project objects, returned by _Solution.Projects, indexed through Item and
 * enumerable with foreach over the solution's projects.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE
{
    [ComImport, Guid("E3EC0ADD-31B3-461F-8303-8A5E6931257A"), DefaultMember("Item")]
    [TypeIdentifier]
    public interface Projects : IEnumerable
    {
        /// <summary>
        /// Item is the DispId 0 default member, and it takes its index as a VARIANT and returns a
        /// Project interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Project Item([In, MarshalAs(UnmanagedType.Struct)] object index);

        /// <summary>
        /// The custom marshaler turns the COM IEnumVARIANT behind DispId -4 into an IEnumerator.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
