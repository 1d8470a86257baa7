using System;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Globals
{
	internal class AVRGCC32ProjectGuids
	{
		/// <summary>
		/// Initialized from the string constant below; static field initializers run in textual
		/// order, but a const is a compile-time value, so declaring it after this field is fine.
		/// </summary>
		public static readonly Guid GuidAvrGcc32CmdSet = new Guid(GuidAvrGcc32CmdSetString);

		//GUID for Command Set
		public const string GuidAvrGcc32CmdSetString = "D4431E38-0BEC-432d-8283-B3F4742792D7";

		/// <summary>
		/// Parsed from the factory string constant; a malformed string would make the type
		/// initializer throw on first access.
		/// </summary>
		public static readonly Guid GuidAvrGcc32Factory = new Guid(GuidAvrGcc32FactoryString);

		//GUID for project node factory
		public const string GuidAvrGcc32FactoryString = "08BAF4EB-D636-481f-81F2-7CEABD35EFA6";

		//GUID for project package
		public const string GuidAvrGcc32PkgString = "AC46FCFE-8C4B-406f-ABE6-A4D0B16B613D";
	}
}
