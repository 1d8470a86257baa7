/*
 * Extended root automation interface built on _DTE. It adds SelectedItems and redeclares Name and
 * Solution with the same DispIds.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE80
{
    [ComImport, DefaultMember("Name"), Guid("2EE1E9FA-0AFE-4348-A89F-ED9CB45C99CF")]
    [TypeIdentifier]
    public interface DTE2 : EnvDTE._DTE
    {
        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }

        /// <summary>
        /// The new modifier hides _DTE.Solution, and because both map to DispId 209, either one
        /// reaches the same COM property.
        /// </summary>
        [DispId(209)]
        new EnvDTE.Solution Solution { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(209)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// Returns the current selection collection.
        /// </summary>
        [DispId(213)]
        EnvDTE.SelectedItems SelectedItems { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(213)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }
    }
}
