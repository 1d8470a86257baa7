/*
 * Automation interface for the open solution. It indexes and enumerates projects, reports file
 * names and open state, exposes solution properties and closes the solution, and Solution2 extends
 * it.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE
{
    [ComImport, Guid("26F6CC4B-7A48-4E4D-8AF5-9E960232E05F"), DefaultMember("Item")]
    [TypeIdentifier]
    public interface _Solution : IEnumerable
    {
        /// <summary>
        /// Item is the DispId 0 default member, and its index is marshaled as a VARIANT and its
        /// result is a Project.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Project Item([In, MarshalAs(UnmanagedType.Struct)] object index);

        /// <summary>
        /// FileName (DispId 13) and FullName (DispId 28) are separate COM properties, each read as
        /// a BSTR.
        /// </summary>
        [DispId(13)]
        string FileName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(13)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }

        /// <summary>
        /// SaveFirst defaults to false, so calling Close() without an argument requests no save.
        /// </summary>
        [DispId(18), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Close([In, Optional, DefaultParameterValue(false)] bool SaveFirst);

        [DispId(19)]
        Properties Properties { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(19)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        [DispId(28)]
        string FullName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(28)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get; }

        [DispId(36)]
        bool IsOpen { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(36)]
        get; }

        /// <summary>
        /// Projects returns the collection that Projects.Item and its enumerator work over.
        /// </summary>
        [DispId(41)]
        Projects Projects { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(41)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }
    }
}
