/*
 * COM automation interface for one item in a project, exposing its name, kind, file names and
 * child items. ProjectItems.Item and SelectedItem.ProjectItem return it.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE
{
    [ComImport, Guid("0B48100A-473E-433C-AB8F-66B9739AB620")]
    [TypeIdentifier]
    public interface ProjectItem
    {
        /// <summary>
        /// This indexed property is exposed to COM under the name FileNames, and the short index
        /// selects which file name comes back as a BSTR.
        /// </summary>
        [IndexerName("FileNames"), DispId(11)]
        string this[[In] short index] { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }

        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set; }

        [DispId(201)]
        string Kind { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(201)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }

        /// <summary>
        /// Child collection of this item, which lets callers walk the item tree level by level.
        /// </summary>
        [DispId(203)]
        ProjectItems ProjectItems { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(203)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

    }
}
