namespace Fdk.Common.Globals
{
	/// <summary>
	/// The possible project types for FDK and Extensions.
	/// </summary>
	public enum ProjectTypes
	{
		/// <summary>
		/// An ASF Example Project.
		/// </summary>
		AsfExampleProject,
		/// <summary>
		/// An ASF Module.
		/// </summary>
		AsfModuleProject,
		/// <summary>
		/// A third-party Example Project.
		/// </summary>
		ThirdPartyExampleProject,
		/// <summary>
		/// A third-party Module.
		/// </summary>
		ThirdPartyModuleProject,
	}
}
