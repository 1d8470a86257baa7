/*
 * Declares the COM help interface whose one call shows the help topic for an F1 keyword.
 */
namespace Microsoft.VisualStudio.VSHelp
{
    using System;
    using System.Runtime.InteropServices;

    [ComImport, Guid("4A791148-19E4-11D3-B86B-00C04F79F802")]
    public interface Help
    {
        [DispId(10)]
        void DisplayTopicFromF1Keyword([In, MarshalAs(UnmanagedType.BStr)] string pszKeyword);
    }
}
