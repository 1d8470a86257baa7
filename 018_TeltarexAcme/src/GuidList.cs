/*
 * Holds the GUID strings for the package, command set and tool-window persistence, plus the
 * command set as a parsed Guid.
 */
using System;
namespace Teltarex.Acme
{
	static class GuidList
	{
		public const string guidAcmePkgString = "482e8dae-ac65-4591-b4b5-a2c9a306f590";
		public const string guidAcmeCmdSetString = "7b54c382-f59e-4c64-8111-0fa9c3578e73";
		public const string guidToolWindowPersistanceString = "5f3c7be5-e7dc-4047-8a1b-80284454dcc7";

		public static readonly Guid guidAcmeCmdSet = new Guid(guidAcmeCmdSetString);
	}
}
