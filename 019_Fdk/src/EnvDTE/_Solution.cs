namespace EnvDTE
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Count, Close and Projects are bound by DispId only, so member order here does not matter,
    /// but each DispId must match the Visual Studio definition. Close defaults to not saving, so
    /// unsaved changes are lost unless true is passed.
    /// </summary>
    [
        ComImport(),
        DefaultMember("Item"),
        Guid("26F6CC4B-7A48-4E4D-8AF5-9E960232E05F"),
        TypeIdentifier()
    ]
    public interface _Solution : IEnumerable
    {
        //
        // Summary:
        //     Retrieves a specified object from a collection. Read-only.
        //
        // Parameters:
        //   index:
        //     Variant, specifies the index or name of the object to retrieve.
        //
        // Returns:
        //     An object.
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0)][return: MarshalAs(UnmanagedType.Interface)]
        Project Item([In, MarshalAs(UnmanagedType.Struct)] object index);

        //
        // Summary:
        //     Gets the number of projects in the solution. Read-only.
        //
        // Returns:
        //     The number of projects in the solution.
        [DispId(12)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(12)] get; }

        //
        // Summary:
        //     Closes the solution.
        //
        // Parameters:
        //   SaveFirst:
        //     true to save the solution before closing.
        [MethodImpl(MethodImplOptions.InternalCall), DispId(18)]
        void Close([In] bool SaveFirst = false);

        //
        // Summary:
        //     Gets the projects in the solution. Read-only.
        //
        // Returns:
        //     The collection of Project objects representing the projects in the solution.
        [DispId(41)]
        Projects Projects { [MethodImpl(MethodImplOptions.InternalCall), DispId(41)][return: MarshalAs(UnmanagedType.Interface)] get; }

    }
}
