namespace EnvDTE
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// An embedded interop type; the GUID and DispIds must match the Visual Studio type library
    /// exactly, or COM calls bind to the wrong member.
    /// </summary>
    [
        ComImport(),
        DefaultMember("Name"),
        Guid("866311E6-C887-4143-9833-645F5B93F6F1"),
        TypeIdentifier()
    ]
    public interface Project
    {
        //
        // Summary:
        //     Returns or set the name of the Project.
        //
        // Returns:
        //     Returns a String containing the name of the Project.
        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0)][param: In, MarshalAs(UnmanagedType.BStr)] set; }

    }
}
