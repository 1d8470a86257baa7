namespace EnvDTE
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Item takes a variant, so either a one-based index or a project name can be passed; the
    /// interface GUID must not change.
    /// </summary>
    [
        ComImport(),
        Guid("E3EC0ADD-31B3-461F-8303-8A5E6931257A"),
        DefaultMember("Item"),
        TypeIdentifier()
    ]
    public interface Projects : IEnumerable
    {
        //
        // Summary:
        //     Retrieves a specified object from a collection.  Read-only.
        //
        // Parameters:
        //   index:
        //     Specifies the index or name of the object to retrieve.
        //
        // Returns:
        //     An object.
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)][return: MarshalAs(UnmanagedType.Interface)]
        Project Item([In, MarshalAs(UnmanagedType.Struct)] object index);
        /// <summary>
        /// DispId -4 is the COM enumerator slot; the custom marshaler turns the returned
        /// enumeration into a .NET IEnumerator so foreach works over the projects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)][return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
