/*
 * Declares an enumerable COM collection, embedded by GUID, whose default member Item returns one
 * element.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    [Guid("8E2F1269-185E-43C7-8899-950AD2769CCF")]
    [TypeIdentifier]
    [ComImport]
    [DefaultMember("Item")]
    public interface ProjectItems : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ProjectItem Item([In][MarshalAs(UnmanagedType.Struct)] object index);
    }
}
