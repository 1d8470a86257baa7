/*
 * Collection of the current selection, obtained from DTE2.SelectedItems, indexed through Item and
 * counted by Count.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE
{
    [ComImport, Guid("6CAA67CF-43AE-4184-AAAB-0200DDF6B240"), DefaultMember("Item")]
    [TypeIdentifier]
    public interface SelectedItems : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        SelectedItem Item([In, MarshalAs(UnmanagedType.Struct)] object index);

        /// <summary>
        /// Count pairs with Item for index-based loops, with Item taking its index as a VARIANT.
        /// </summary>
        [DispId(1)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1)]
        get; }
    }
}
