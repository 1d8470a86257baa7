/*
 * Automation interface for an IDE window, as returned by ItemOperations.Navigate.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE
{
    [ComImport, DefaultMember("Caption"), Guid("0BEAB46B-4C07-4F94-A8D7-1626020E4E53")]
    [TypeIdentifier]
    public interface Window
    {
        /// <summary>
        /// Caption is the DispId 0 default member, and its setter sends the new text to COM as a
        /// BSTR.
        /// </summary>
        [DispId(0)]
        string Caption { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [param: In, MarshalAs(UnmanagedType.BStr)]
        set; }

    }
}
