/*
 * Declares the Visual Studio help COM interface so managed code can ask it to show the topic for
 * an F1 keyword.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Microsoft.VisualStudio.VSHelp
{
    [ComImport]
    [Guid("4A791148-19E4-11D3-B86B-00C04F79F802")]
    [TypeIdentifier]
    public interface Help
    {
        /// <summary>
        /// The keyword is passed to COM as a BSTR under dispatch ID 10.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        void DisplayTopicFromF1Keyword([In] [MarshalAs(UnmanagedType.BStr)] string pszKeyword);
    }
}
