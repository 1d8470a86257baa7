/*
 * Extended solution interface built on _Solution. It redeclares Item with the same DispId 0 and
 * adds GetProjectTemplate.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE80
{
    [DefaultMember("Item"), Guid("FA238614-FBB1-4314-A7F7-49AE8BB6C6BA"), ComImport]
    [TypeIdentifier]
    public interface Solution2 : EnvDTE._Solution
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new EnvDTE.Project Item([In, MarshalAs(UnmanagedType.Struct)] object index);

        /// <summary>
        /// Takes a template name and a language, both passed as BSTRs, and returns the result as a
        /// BSTR string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(103)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetProjectTemplate([MarshalAs(UnmanagedType.BStr)] string TemplateName, [MarshalAs(UnmanagedType.BStr)] string Language);
    }
}
