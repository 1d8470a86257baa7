/*
 * COM automation interface for one project. Projects.Item, _Solution.Item and SelectedItem.Project
 * return it, and IAcmeProject.Project holds it. Each property is a DispId-mapped COM call through
 * interop with no managed body.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE
{
    [ComImport, DefaultMember("Name"), Guid("866311E6-C887-4143-9833-645F5B93F6F1")]
    [TypeIdentifier]
    public interface Project
    {
        /// <summary>
        /// DispId 0 makes Name the default member, matching the DefaultMember attribute, and the
        /// setter sends the new value to COM as a BSTR.
        /// </summary>
        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set; }

        [DispId(200)]
        DTE DTE { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(200)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// Object is marshaled as IDispatch, so its members are reached late-bound rather than
        /// through a declared interface.
        /// </summary>
        [DispId(205)]
        object Object { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(205)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get; }

        [DispId(209)]
        string FullName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(209)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }

    }
}
