namespace Fdk.Common.Globals
{
	using System;

	/// <summary>
	/// Each constant is a placeholder token, the key name wrapped in dollar signs, matched
	/// literally in manifest template text. Changing a value breaks any template that still uses
	/// the old token.
	/// </summary>
	public class FdkManifest
	{
		/// <summary>
		/// These are const, so their values are copied into calling code at compile time. A changed
		/// value reaches other assemblies only after they are rebuilt.
		/// </summary>
		public const string Identifier				= "$Identifier$";									//Unique identifier for the solution, according to Industry standards in the problem domain.
		public const string Name								= "$Name$";								//Name of the solution.
		public const string Author							= "$Author$";							//Author or company that published the solution.
		public const string Version							= "$Version$";							//Version of the solution.
		public const string PreviewImage				= "$PreviewImage$";				//The preview image which should be shown on the web.
		public const string GettingStartedGuide	= "$GettingStartedGuide$";	//The document that should be shown after import of the solution
		public const string Documentation				= "$Documentation$";			//URL to the online documentation. When set an online documentation tab is shown in Teltarex Studio.
		public const string Icon								= "$Icon$";								//The icon shown in Teltarex Studio when this is installed.
		public const string MoreInfoUrl					= "$MoreInfoUrl$";				//A link to more information on the deliverable. This link is shown in the Start Page of Teltarex Studio
		public const string InstalledByMsi			= "$InstalledByMsi$";			//If True, then the FDK will only be installed by an MSI, this allows you to add custom installations steps in the MSI.
		public const string AllUsers						= "$AllUsers$";						//If True, then the FDK was installed for all Windows users on the machine
		public const string Description					= "$Description$";				//Deliverable description for the solution.
		public const string License							= "$License$";						//License/EULA for the solution.
		public const string ShortName						= "$ShortName$";					//Name that would work in directory naming and such.
		public const string Org									= "$Org$";								//Publishing company.
		public const string Technologies				= "$Technologies$";				//Technology list for the solution.
		public const string Categories					= "$Categories$";					//Category identifiers for the solution.
		public const string Kits								= "$Kits$";								//Kits that the deliverable is meant to target.

	}


}
