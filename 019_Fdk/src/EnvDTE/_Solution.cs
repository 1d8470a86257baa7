namespace EnvDTE
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The interface is dual, so members are called through their vtable slots: each _VtblGap
    /// member holds the slots of the Visual Studio members left out here, keeping Count, Close and
    /// Projects at their slots. Close defaults to not saving, so unsaved changes are lost unless
    /// true is passed.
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

        void _VtblGap1_3();

        //
        // Summary:
        //     Gets the number of projects in the solution. Read-only.
        //
        // Returns:
        //     The number of projects in the solution.
        [DispId(12)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(12)] get; }

        void _VtblGap2_5();

        //
        // Summary:
        //     Closes the solution.
        //
        // Parameters:
        //   SaveFirst:
        //     true to save the solution before closing.
        [MethodImpl(MethodImplOptions.InternalCall), DispId(18)]
        void Close([In] bool SaveFirst = false);

        void _VtblGap3_16();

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
