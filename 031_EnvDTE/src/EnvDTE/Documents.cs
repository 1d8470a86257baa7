/*
 * Collection of open documents, obtained from _DTE.Documents, indexed through Item and enumerable
 * with foreach.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE
{
    [ComImport, Guid("9E2CF3EA-140F-413E-BD4B-7D46740CD2F4"), DefaultMember("Item")]
    [TypeIdentifier]
    public interface Documents : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM new-enumerator slot. The custom marshaler wraps the
        /// returned IEnumVARIANT as an IEnumerator, so foreach works over the COM collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Document Item([In, MarshalAs(UnmanagedType.Struct)] object index);
    }
}
