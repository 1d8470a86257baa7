/*
 * Collection of Property objects, as returned by _Solution.Properties. Item is the default member
 * and takes its index as a VARIANT.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE
{
    [DefaultMember("Item"), ComImport, Guid("4CC8CCF5-A926-4646-B17F-B4940CAED472")]
    [TypeIdentifier]
    public interface Properties : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Property Item([In, MarshalAs(UnmanagedType.Struct)] object index);
    }
}
