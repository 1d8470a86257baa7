/*
 * Declares a COM interop view of a project that exposes only its Name, marshalled as a BSTR for
 * both reading and writing.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    [TypeIdentifier]
    [ComImport]
    [DefaultMember("Name")]
    [Guid("866311E6-C887-4143-9833-645F5B93F6F1")]
    public interface Project
    {
        /// <summary>
        /// DispId 0 together with DefaultMember makes Name the default property for late-bound
        /// callers.
        /// </summary>
        [DispId(0x0)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(0x0)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0x0)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }
}
