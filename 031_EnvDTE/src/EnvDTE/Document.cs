/*
 * COM automation interface for an open document, as returned by Documents.Item. TypeIdentifier
 * lets the runtime treat it as equivalent to any interface with the same GUID, and each call goes
 * through COM interop.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE
{
    [ComImport, DefaultMember("Name"), Guid("63EB5C39-CA8F-498E-9A66-6DD4A27AC95B")]
    [TypeIdentifier]
    public interface Document
    {
        [DispId(103)]
        string FullName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(103)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }

        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }

        /// <summary>
        /// Callers that omit Save get vsSaveChangesPrompt (3).
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(123)]
        void Close([In, Optional, DefaultParameterValue(vsSaveChanges.vsSaveChangesPrompt)] vsSaveChanges Save);
    }
}
