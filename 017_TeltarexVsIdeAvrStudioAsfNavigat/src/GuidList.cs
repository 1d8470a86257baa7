/*
 * Holds the package and command-set GUID strings; guidAsfExplorerCmdSet is the parsed Guid that
 * command handlers compare with a command's CommandID.Guid.
 */
using System;
using System.Runtime.InteropServices;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator
{
	static class GuidList
	{
		public const string guidAsfExplorerPkgString = "7befd488-7989-4f23-bf53-e8ca5f74b54a";
		public const string guidAsfExplorerCmdSetString = "4d9998ad-7c6a-4e4e-9467-972823531fd9";
		public const string guidToolWindowPersistanceString = "d5cd0969-76e6-48a7-87cd-e8b58491c5c6";

		public static readonly Guid guidAsfExplorerCmdSet = new Guid(guidAsfExplorerCmdSetString);
	};
}
