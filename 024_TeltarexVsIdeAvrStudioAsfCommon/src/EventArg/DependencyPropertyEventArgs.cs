/*
 * Wraps a WPF DependencyPropertyChangedEventArgs, which is a struct, in an EventArgs subclass so
 * it can be passed through standard EventHandler events; the value is set once in the constructor.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Common.EventArg
{
	using System;
	using System.Windows;
	using global::Asf.Service.Interface;

	[ExcludeFromCoverage]
	public class DependencyPropertyEventArgs : EventArgs
	{
		// Property that points directly to DependencyPropertyChangedEventArgs
		public DependencyPropertyChangedEventArgs DependencyPropertyChangedEventArgs { get; private set; }

		public DependencyPropertyEventArgs(DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			DependencyPropertyChangedEventArgs = dependencyPropertyChangedEventArgs;
		}
	}
}
