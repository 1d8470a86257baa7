/*
 * Single automation property whose Value can be both read and written. DispId 0 and DefaultMember
 * make Value the default member.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE
{
    [ComImport, Guid("7B988E06-2581-485E-9322-04881E0600D0"), DefaultMember("Value")]
    [TypeIdentifier]
    public interface Property
    {
        /// <summary>
        /// Value travels as a VARIANT, so callers convert the returned object to the type they
        /// expect.
        /// </summary>
        [DispId(0)]
        object Value { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.Struct)]
        get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [param: In, MarshalAs(UnmanagedType.Struct)]
        set; }

    }
}
