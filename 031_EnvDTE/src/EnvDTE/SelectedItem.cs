/*
 * One entry in the current selection, returned by SelectedItems.Item. It exposes the selected
 * Project or ProjectItem and the entry's Name, which is the DispId 0 default member.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE
{
    [DefaultMember("Name"), Guid("049D2CDF-3731-4CB6-A233-BE97BCE922D3"), ComImport]
    [TypeIdentifier]
    public interface SelectedItem
    {
        [DispId(3)]
        Project Project { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// Project and ProjectItem are both marshaled as interface pointers, so either one may come
        /// back null.
        /// </summary>
        [DispId(4)]
        ProjectItem ProjectItem { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }

    }
}
