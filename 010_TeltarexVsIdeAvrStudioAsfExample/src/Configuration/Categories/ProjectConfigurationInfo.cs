/*
 * Contracts for entries in the keyword index: every entry has a settable Id key, and configuration
 * entries add a name, a device and a read-only classification.
 */
using System.Diagnostics.CodeAnalysis;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.Configuration.Categories
{
	public interface IProjectIdentifier
	{
		string Id { get; set; }

	}

	public interface IProjectConfigurationInfo:IProjectIdentifier
	{
		string Name { get; set; }

		string Device { get; set; }

		Classification Classification { get; }

	}

}
