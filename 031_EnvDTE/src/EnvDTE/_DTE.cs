/*
 * Root automation object giving access to the solution, open documents and item operations, plus
 * command execution and wizard launch. DTE2 extends it, and every member maps to a DispId and runs
 * through COM interop.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE
{
    [ComImport, DefaultMember("Name"), Guid("04A72314-32E9-48E2-9B87-A63603454F3E")]
    [TypeIdentifier]
    public interface _DTE
    {
        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }

        /// <summary>
        /// This uses the same DispId 209 as DTE2.Solution, which redeclares the property.
        /// </summary>
        [DispId(209)]
        Solution Solution { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(209)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        [DispId(220)]
        Documents Documents { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(220)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// CommandArgs is optional and defaults to an empty string when omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(222)]
        void ExecuteCommand([In, MarshalAs(UnmanagedType.BStr)] string CommandName, [In, Optional, MarshalAs(UnmanagedType.BStr), DefaultParameterValue("")] string CommandArgs);

        /// <summary>
        /// ContextParams is passed by reference as an object array. The result comes back as a
        /// 32-bit wizardResult, where wizardResultSuccess is -1.
        /// </summary>
        [DispId(232), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.I4)]
        wizardResult LaunchWizard([In, MarshalAs(UnmanagedType.BStr)] string VSZFile, [In] ref object[] ContextParams);

        [DispId(233)]
        ItemOperations ItemOperations { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(233)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

    }
}
