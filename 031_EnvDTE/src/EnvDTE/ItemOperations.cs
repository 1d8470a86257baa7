/*
 * Automation interface obtained from _DTE.ItemOperations. Its Navigate call takes a URL and
 * options and returns a Window, and callers that omit them pass an empty string and
 * vsNavigateOptionsDefault.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace EnvDTE
{
    [ComImport, Guid("D5DBE57B-C074-4E95-B015-ABEEAA391693")]
    [TypeIdentifier]
    public interface ItemOperations
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Window Navigate([In, Optional, MarshalAs(UnmanagedType.BStr), DefaultParameterValue("")] string URL, [In, Optional, DefaultParameterValue(vsNavigateOptions.vsNavigateOptionsDefault)] vsNavigateOptions Options);
    }
}
